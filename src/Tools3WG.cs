using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Static helpers (held by no object): canvas groups shown and hidden by alpha, children found by
/// name, button actions, gauge fractions, and the semicolon sheets shipped in StreamingAssets.
/// </summary>
public static class Tools3WG
{
    // Pending hides of ShowThenHideCanvasGroup, killed when the group is shown or hidden again.
    private static Dictionary<CanvasGroup, Tween> hideTweens = new Dictionary<CanvasGroup, Tween>();

    /// <summary>
    /// Makes the group opaque, interactable and a raycast target; setActiveTrue also activates its
    /// object first.
    /// </summary>
    public static void ShowMeThatFuckingCanvas(this CanvasGroup cg, bool setActiveTrue = true)
    {
        if (cg == null) return;
        KillPendingHide(cg);
        if (setActiveTrue) cg.gameObject.SetActive(true);
        SetShown(cg, true);
    }

    /// <summary>
    /// Hides by alpha only, so the object stays findable by GameObject.Find; setActiveTrue also
    /// activates it (a panel that starts inactive becomes findable).
    /// </summary>
    public static void HideMeThatFuckingCanvas(this CanvasGroup cg, bool setActiveTrue = true)
    {
        if (cg == null) return;
        KillPendingHide(cg);
        if (setActiveTrue) cg.gameObject.SetActive(true);
        SetShown(cg, false);
    }

    /// <summary>
    /// Shows the CanvasGroup of go; interactable false shows it without taking clicks.
    /// </summary>
    public static void ShowMeCanvasFromGameObject(GameObject go, bool setActiveTrue, bool interactable)
    {
        CanvasGroup cg = GetCanvasFromGameObject(go);
        ShowMeThatFuckingCanvas(cg, setActiveTrue);
        SetCanvasGroupInteraction(cg, interactable);
        SetCanvasGroupRaycastable(cg, interactable);
    }

    public static void HideMeCanvasFromGameObject(GameObject go, bool setActiveTrue)
    {
        HideMeThatFuckingCanvas(GetCanvasFromGameObject(go), setActiveTrue);
    }

    /// <summary>
    /// Shows the group, keeps it for showTime seconds, then fades it out over fadeTime (0 hides at
    /// once). A new call restarts the wait.
    /// </summary>
    public static void ShowThenHideCanvasGroup(this CanvasGroup cg, float showTime, float fadeTime)
    {
        if (cg == null) return;
        ShowMeThatFuckingCanvas(cg, true);
        hideTweens[cg] = DOTween.To(() => cg.alpha, a => cg.alpha = a, 0f, fadeTime).SetDelay(showTime).OnComplete(() =>
        {
            hideTweens.Remove(cg);
            SetShown(cg, false);
        });
    }

    private static void KillPendingHide(CanvasGroup cg)
    {
        Tween t;
        if (hideTweens.TryGetValue(cg, out t))
        {
            hideTweens.Remove(cg);
            t.Kill();
        }
    }

    private static void SetShown(CanvasGroup cg, bool shown)
    {
        cg.alpha = shown ? 1f : 0f;
        cg.interactable = shown;
        cg.blocksRaycasts = shown;
    }

    public static void SetCanvasGroupInteraction(CanvasGroup cg, bool interactable)
    {
        if (cg != null) cg.interactable = interactable;
    }

    public static void SetCanvasGroupRaycastable(CanvasGroup cg, bool raycastable)
    {
        if (cg != null) cg.blocksRaycasts = raycastable;
    }

    /// <summary>
    /// The CanvasGroup of the active object with that name, or null.
    /// </summary>
    public static CanvasGroup GetCanvasFromGameObject(string name)
    {
        return GetCanvasFromGameObject(GameObject.Find(name));
    }

    public static CanvasGroup GetCanvasFromGameObject(GameObject go)
    {
        return go != null ? go.GetComponent<CanvasGroup>() : null;
    }

    /// <summary>
    /// Depth-first search of every descendant, active or not; null when none has that name.
    /// </summary>
    public static GameObject FindChildFromGameObject(GameObject parent, string name)
    {
        if (parent == null) return null;
        Transform t = parent.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.name == name) return child.gameObject;
            GameObject found = FindChildFromGameObject(child.gameObject, name);
            if (found != null) return found;
        }
        return null;
    }

    public static Button GetButtonFromChildGameObject(GameObject parent, string name)
    {
        GameObject child = FindChildFromGameObject(parent, name);
        return child != null ? child.GetComponent<Button>() : null;
    }

    public static Image GetImageFromChildGameObject(GameObject parent, string name)
    {
        GameObject child = FindChildFromGameObject(parent, name);
        return child != null ? child.GetComponent<Image>() : null;
    }

    public static Text GetTextFromChildGameObject(GameObject parent, string name)
    {
        GameObject child = FindChildFromGameObject(parent, name);
        return child != null ? child.GetComponent<Text>() : null;
    }

    /// <summary>
    /// Replaces the button's listeners with action(arg).
    /// </summary>
    public static void AssignButtonAction(Button bt, UnityAction<object> action, object arg = null)
    {
        if (bt == null) return;
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(() => action(arg));
    }

    /// <summary>
    /// Gauge fill for value out of max, from 0 to 1; e.g. 3 lives of 5 give 0.6.
    /// </summary>
    public static float PercentToDisplay(float max, float value)
    {
        if (max <= 0) return 0;
        return Mathf.Clamp01(value / max);
    }

    /// <summary>
    /// Rows of a semicolon-separated sheet shipped in StreamingAssets, blank lines skipped; none
    /// when the file is missing.
    /// </summary>
    public static List<string[]> ReadSheet(string fileName)
    {
        List<string[]> rows = new List<string[]>();
        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        if (!File.Exists(path))
        {
            Debug.LogError("Missing sheet " + path);
            return rows;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            if (line.Trim() != string.Empty) rows.Add(line.Split(';'));
        }
        return rows;
    }
}
