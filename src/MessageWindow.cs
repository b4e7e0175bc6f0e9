/*
 * Drives a single message panel through static references, so any code can call ShowMessage
 * without holding the component. InitThis caches the panel's CanvasGroup, its title and message
 * texts, and the continue and home buttons found among its children. It runs on Start and again
 * after each scene load. ShowMessage hides the buttons, fills the texts, shows the panel and binds
 * the callback to the continue button, then reveals that button. HideMessage hides the continue
 * button and the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageWindow : MonoBehaviour
{
	public static CanvasGroup MessageCG = null;

	public static Text TitleTxt;

	public static Text MsgTxt;

	public static Button BtBt;

	public static Text BtTxt;

	public static GameObject BtObj;

	public static CanvasGroup BtObjCg;

	public static GameObject BtHomeObj;

	public static CanvasGroup BtHomeCg;

	/// <summary>
	/// Set by InitThis and cleared before each re-initialisation; the retry coroutine waits on it.
	/// </summary>
	public static bool isInited;

	public static MessageWindow instance;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		if (!isInited)
		{
			InitThis();
		}
	}

	public void InitThis()
	{
		MessageCG = GetComponent<CanvasGroup>();
		TitleTxt = Tools3WG.GetTextFromChildGameObject(gameObject, "TitleTxt");
		MsgTxt = Tools3WG.GetTextFromChildGameObject(gameObject, "Message");
		BtObj = Tools3WG.FindChildFromGameObject(gameObject, "BtContinue");
		if (BtObj)
		{
			BtObjCg = BtObj.GetComponent<CanvasGroup>();
		}
		BtHomeObj = Tools3WG.FindChildFromGameObject(gameObject, "BtHome");
		if (BtHomeObj)
		{
			BtHomeCg = BtHomeObj.GetComponent<CanvasGroup>();
		}
		BtBt = BtObj.GetComponent<Button>();
		BtTxt = Tools3WG.GetTextFromChildGameObject(BtObj, "Text");
		isInited = true;
	}

	public static bool ShowMessage(string title, string msg, UnityEngine.Events.UnityAction<object> action, string btText)
	{
		if (BtObjCg)
		{
			Tools3WG.HideMeThatFuckingCanvas(BtObjCg, setActiveTrue: false);
		}
		if (BtHomeObj)
		{
			Tools3WG.HideMeThatFuckingCanvas(BtHomeCg, setActiveTrue: false);
		}
		if (TitleTxt != null)
		{
			TitleTxt.text = title;
		}
		if (MsgTxt != null)
		{
			MsgTxt.text = msg;
		}
		if (BtTxt != null)
		{
			BtTxt.text = btText;
		}
		if (MessageCG != null)
		{
			Tools3WG.ShowMeThatFuckingCanvas(MessageCG, false);
		}
		if (BtBt != null)
		{
			Tools3WG.AssignButtonAction(BtBt, action, null);
		}
		// Only the exact text RESTART takes the delayed path. Invoke calls InstanceShowContinueBt
		// by name, after two seconds, on the instance last set in Awake. That method also shows
		// the home button and runs the ad check.
		if (btText == "RESTART")
		{
			instance.Invoke("InstanceShowContinueBt", 2f);
		}
		else
		{
			ShowContinueBt();
		}
		// Returns whether InitThis has run, not whether the panel was actually shown.
		return isInited;
	}

	public static void ShowContinueBt()
	{
		if (BtObjCg)
		{
			Tools3WG.ShowMeThatFuckingCanvas(BtObjCg, true);
		}
	}

	public void InstanceShowContinueBt()
	{
		Debug.Log("ok");
		if (BtObjCg)
		{
			BtObjCg.alpha = 1f;
			BtObjCg.interactable = true;
			BtObjCg.blocksRaycasts = true;
		}
		if (BtHomeCg)
		{
			BtHomeCg.alpha = 1f;
			BtHomeCg.interactable = true;
			BtHomeCg.blocksRaycasts = true;
		}
		AdmobManager.instance.CheckShowingAd();
		Debug.Log("showing ad here");
	}

	public static void HideMessage(object arg = null)
	{
		if (MessageCG != null)
		{
			if (BtObjCg)
			{
				Tools3WG.HideMeThatFuckingCanvas(BtObjCg, setActiveTrue: false);
			}
			Tools3WG.HideMeThatFuckingCanvas(MessageCG, setActiveTrue: false);
		}
	}

	private void OnLevelWasLoaded()
	{
		// Cleared first, so the static references are rebuilt from this scene's objects.
		isInited = false;
		InitThis();
		if (GlobalsSingleton.Instance.HasDisconnectFromGame)
		{
			GlobalsSingleton.Instance.HasDisconnectFromGame = false;
			// The coroutine waits for initialisation, then shows a No Network message whose button
			// simply hides the panel.
			StartCoroutine("RetryAfterMessageWindowsIsInited");
		}
	}

	private System.Collections.IEnumerator RetryAfterMessageWindowsIsInited()
	{
		yield return new WaitUntil(() => isInited == true);
		ShowMessage("No Network", TranslateManager.Instance.GameTexts[23], HideMessage, "OK");
	}
}
