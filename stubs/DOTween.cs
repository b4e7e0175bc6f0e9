// Stand-in for DOTween (DG.Tweening): a tween runner on the engine's frame loop. A hidden object kept
// across scenes advances every tween by Time.deltaTime in its Update; tweens capture their start value
// when they start (after any delay), ease, loop, complete with OnComplete, and die with their target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear, InQuad, OutQuad, InOutQuad, Flash
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum RotateMode
    {
        Fast, FastBeyond360
    }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, delayElapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, started;
        internal Func<Action<float>> setup;   // called when the tween starts: captures the start value
        Action<float> apply;                  // sets the tweened value for an eased fraction

        internal void Update(float dt)
        {
            if (!active)
                return;
            if (target is UnityEngine.Object o && o == null)
            {
                active = false;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                    return;
                dt = delayElapsed - delay;
            }
            if (!Start())
                return;
            elapsed += dt;
            while (elapsed >= duration)
            {
                if (duration <= 0 || (loops >= 0 && completedLoops + 1 >= loops))
                {
                    Complete();
                    return;
                }
                completedLoops++;
                elapsed -= duration;
            }
            Set(elapsed / duration);
        }

        // A getter or setter that fails (its object is gone) kills the tween, as DOTween's safe mode does.
        bool Set(float t)
        {
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
                t = 1 - t;
            try
            {
                apply(Eased(t));
                return true;
            }
            catch (Exception)
            {
                active = false;
                return false;
            }
        }

        bool Start()
        {
            if (!started)
            {
                started = true;
                try
                {
                    apply = setup();
                }
                catch (Exception)
                {
                    active = false;
                }
            }
            return active;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.Linear:
                // Flash eases linearly in this stub; in DOTween, Flash makes the value flash back
                // and forth instead of moving evenly.
                case Ease.Flash: return t;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        void Complete()
        {
            if (!Start())
                return;
            if (loops > 0)
                completedLoops = loops - 1;
            elapsed = duration;
            bool ok = Set(1);
            active = false;
            if (ok)
                onComplete?.Invoke();
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
                return;
            if (complete)
                Complete();
            active = false;
        }

        public float ElapsedPercentage(bool includeLoops = true)
        {
            if (duration <= 0)
                return started ? 1 : 0;
            if (!includeLoops || loops < 0)
                return elapsed / duration;
            return (completedLoops * duration + elapsed) / (loops * duration);
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        static DOTween()
        {
            Engine.Resetting += () => { tweens.Clear(); runner = null; };
        }

        internal static Tweener Add(object target, float duration, Func<Action<float>> setup)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            var t = new Tweener { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
                t.Update(dt);
            tweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(null, duration, () => { float s = getter(); return f => setter(s + (endValue - s) * f); });
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(null, duration, () => { Vector3 s = getter(); return f => setter(s + (endValue - s) * f); });
        }

        /// <summary>Kills every tween (without completing them unless asked) and returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active)
                {
                    t.Kill(complete);
                    n++;
                }
            tweens.RemoveAll(t => !t.active);
            return n;
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>loops = -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, bool snapping = false)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 s = get(), e = end(s);
                return f =>
                {
                    Vector3 v = s + (e - s) * f;
                    set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
                };
            });
        }

        // Moves one axis (0 x, 1 y) of a position and leaves the others to whatever else moves them.
        static Tweener Axis(Transform target, float duration, bool local, int axis, float endValue, bool snapping)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 p = local ? target.localPosition : target.position;
                float s = axis == 0 ? p.x : p.y;
                return f =>
                {
                    float a = s + (endValue - s) * f;
                    if (snapping)
                        a = Mathf.Round(a);
                    Vector3 v = local ? target.localPosition : target.position;
                    if (axis == 0)
                        v.x = a;
                    else
                        v.y = a;
                    if (local)
                        target.localPosition = v;
                    else
                        target.position = v;
                };
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, s => endValue, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, false, 0, endValue, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, false, 1, endValue, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, true, 0, endValue, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, true, 1, endValue, snapping);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, s => new Vector3(endValue, endValue, endValue));
        }

        /// <summary>Fast takes the shortest way to the end angles; FastBeyond360 turns through the
        /// whole difference of the Euler angles, so +360 is a full turn.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, duration, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, duration, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, mode);
        }

        static Tweener Rotate(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, RotateMode mode)
        {
            return Vector(target, duration, get, set, s => mode == RotateMode.FastBeyond360 ? endValue
                : s + new Vector3(Shortest(s.x, endValue.x), Shortest(s.y, endValue.y), Shortest(s.z, endValue.z)));
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        /// <summary>Shakes the scale around its value at the start by up to strength in a new random
        /// direction vibrato times a second, fading to nothing when fadeOut is set; it ends where it
        /// started.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // The randomness argument is ignored here, so each shake takes a fully random
            // direction; DOTween uses randomness to limit how far the direction may change between
            // shakes.
            var rnd = new System.Random();
            Tweener t = DOTween.Add(target, duration, () =>
            {
                Vector3 s = target.localScale, offset = Vector3.zero;
                int shake = -1;
                return f =>
                {
                    int n = (int)(f * duration * vibrato);
                    if (f >= 1)
                        offset = Vector3.zero;
                    else if (n != shake)
                    {
                        shake = n;
                        var dir = new Vector3((float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1);
                        offset = dir * strength;
                        if (fadeOut)
                            offset *= 1 - f;
                    }
                    target.localScale = s + offset;
                };
            });
            return t.SetEase(Ease.Linear);
        }
    }

    public static class ShortcutExtensionsUI
    {
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return DOTween.Add(target, duration, () => { float s = target.fillAmount; return f => target.fillAmount = s + (endValue - s) * f; });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float s = target.color.a;
                return f => { Color c = target.color; c.a = s + (endValue - s) * f; target.color = c; };
            });
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return DOTween.Add(target, duration, () => { Color s = target.color; return f => target.color = Color.Lerp(s, endValue, f); });
        }
    }
}
