// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, RectTransform,
// Canvas, CanvasGroup) and the immediate-mode GUI: components keep their state and raise their events;
// host side, Selectable.Press clicks a control as a user would, GUI.Drawn lists the last OnGUI pass and
// GUI.Press queues a click on an OnGUI button by its label.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // Listeners added or removed during Invoke take effect from the next Invoke.
        protected Delegate[] Snapshot()
        {
            return calls.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in Snapshot()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c.Equals(call)); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Snapshot()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        // True when no enabled group on t or above it (up to one that ignores its parents) fails the test.
        internal static bool Allow(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!test(g)) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        /// <summary>Host side: how visible go is on screen, 0 when inactive, under a disabled Canvas
        /// or a group with alpha 0, else the product of the groups' alphas.</summary>
        public static float VisibleAlpha(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return 0f;
            float a = 1f;
            bool groups = true;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled) return 0f;
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (!groups || g == null || !g.enabled) continue;
                a *= g.alpha;
                groups = !g.ignoreParentGroups;
            }
            return a;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // The rectangle in local space: the anchors' share of the parent's size plus sizeDelta,
        // placed around the pivot.
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform p = parent as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size.x += pr.width * (anchorMax.x - anchorMin.x);
                    size.y += pr.height * (anchorMax.y - anchorMin.y);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The pivot's position relative to its anchor reference point in the parent's rectangle.
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect pr = p.rect;
            float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
            float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }
    }

    /// <summary>Immediate-mode GUI: calls made from OnGUI are recorded for the host.</summary>
    public static class GUI
    {
        static readonly List<string> drawn = new List<string>();
        static readonly List<string> pressed = new List<string>();
        static int drawnFrame = -1;

        /// <summary>Host side: what OnGUI drew in the current (after Engine.Step: the last) frame, as
        /// "Label: text" and "Button: text"; empty when nothing was drawn in that frame.</summary>
        public static List<string> Drawn
        {
            get
            {
                if (drawnFrame != Time.frameCount) { drawn.Clear(); drawnFrame = Time.frameCount; }
                return drawn;
            }
        }

        static GUI()
        {
            Engine.Resetting += () => { drawn.Clear(); drawnFrame = -1; pressed.Clear(); };
        }

        /// <summary>Host side: the next GUILayout.Button drawn with this label returns true once.</summary>
        public static void Press(string label)
        {
            pressed.Add(label);
        }

        internal static void Record(string kind, string text)
        {
            Drawn.Add(kind + ": " + text);
        }

        internal static bool Clicked(string text)
        {
            Record("Button", text);
            return pressed.Remove(text);
        }

        public static void Label(Rect position, string text) { Record("Label", text); }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.Record("Label", text); }
        public static bool Button(string text) { return GUI.Clicked(text); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // Unity's rule: interactable itself and allowed by every CanvasGroup above.
        public virtual bool IsInteractable()
        {
            return interactable && CanvasGroup.Allow(transform, g => g.interactable);
        }

        /// <summary>Host side: a user's click. Acts and returns true only when the control is active,
        /// enabled, interactable and under no CanvasGroup that turns off interaction or raycasts.</summary>
        public bool Press()
        {
            if (!Reachable()) return false;
            Click();
            return true;
        }

        protected bool Reachable()
        {
            return IsActive() && IsInteractable() && CanvasGroup.Allow(transform, g => g.blocksRaycasts);
        }

        protected virtual void Click() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        protected override void Click() { onClick.Invoke(); }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float _value;

        public float value
        {
            get { return _value; }
            set { value = Mathf.Clamp01(value); if (value == _value) return; _value = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        Vector2 _position = new Vector2(0f, 1f);

        public Vector2 normalizedPosition
        {
            get { return _position; }
            set
            {
                value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (value == _position) return;
                _position = value;
                // The content's hidden part slides past the viewport: x 0 shows its left end, y 1 its top.
                if (content != null)
                {
                    RectTransform v = viewport != null ? viewport : transform as RectTransform;
                    Rect view = v != null ? v.rect : new Rect(0f, 0f, 0f, 0f);
                    Rect c = content.rect;
                    content.anchoredPosition = new Vector2(-value.x * Mathf.Max(0f, c.width - view.width),
                        (1f - value.y) * Mathf.Max(0f, c.height - view.height));
                }
                if (horizontalScrollbar != null) horizontalScrollbar.value = value.x;
                if (verticalScrollbar != null) verticalScrollbar.value = value.y;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _position.x; }
            set { normalizedPosition = new Vector2(value, _position.y); }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent;
        public int characterLimit;
        string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (value == _text) return;
                _text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Host side: the user types s and ends the edit (false, nothing done, when the field
        /// cannot be reached as for Press).</summary>
        public bool Type(string s)
        {
            if (!Reachable()) return false;
            text = s;
            onEndEdit.Invoke(text);
            return true;
        }
    }
}
