// Stand-in for DOTween (DG.Tweening): tweens of position, rotation, scale, fill, slider value and delayed calls, advanced by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Same names and order as DOTween's enum, so a serialized value means the same ease.
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    public enum RotateMode { Fast, FastBeyond360 }

    // One running tween: waits its delay, then takes its start value and moves to the end value
    // over its duration (loops restart from the start value); a delayed call is a tween with no value.
    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;                     // < 0: forever
        internal Ease ease = Ease.OutQuad;          // DOTween's default ease
        internal bool unscaled, killed;
        internal Func<Action<float>> begin;         // reads the start value, returns the setter for an eased 0..1 position
        internal Action<float> apply;
        internal TweenCallback onStep, onComplete;
        internal GameObject link;                   // killed once this object is destroyed

        public Tween SetEase(Ease e) { ease = e; return this; }
        /// <summary>
        /// Loops always restart from the start value because this stub takes no LoopType argument.
        /// DOTween also offers Yoyo and Incremental loops, with Restart as its default.
        /// </summary>
        public Tween SetLoops(int count) { loops = count == 0 ? 1 : count; return this; }
        public Tween SetDelay(float seconds) { delay = seconds; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween SetLink(GameObject gameObject) { link = gameObject; return this; }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { Start(); apply?.Invoke(1f); }
            killed = true;
            TweenManager.Remove(this);
            if (complete) Finish();
        }

        void Start() { if (apply == null && begin != null) apply = begin(); }

        internal void Tick(float dt)
        {
            if ((target is UnityEngine.Object o && o == null) || (!ReferenceEquals(link, null) && link == null)) { killed = true; TweenManager.Remove(this); return; }
            elapsed += dt;
            if (elapsed < delay) return;
            Start();
            float time = elapsed - delay, p = 1f;
            bool done;
            if (duration <= 0f) done = loops >= 0;
            else
            {
                int cycle = (int)(time / duration);
                done = loops >= 0 && cycle >= loops;
                if (!done) p = (time - cycle * duration) / duration;
            }
            apply?.Invoke(done ? 1f : Easing.Evaluate(ease, p));
            if (!done) return;
            killed = true;
            TweenManager.Remove(this);
            Finish();
        }

        void Finish()
        {
            Invoke(onStep);
            Invoke(onComplete);
        }

        static void Invoke(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.Log("DOTween: an error inside a tween callback was taken care of: " + e); }
        }
    }

    // Holds the running tweens; steps them on each engine frame and drops them all when the engine is reset.
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameTick += Tick;
            Engine.Cleared += tweens.Clear;
        }

        internal static Tween Add(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tween { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (ReferenceEquals(t.target, target) && !t.killed) { t.Kill(complete); n++; }
            return n;
        }

        static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())   // tweens made during this frame start on the next one
                if (!t.killed) t.Tick(t.unscaled ? unscaledDeltaTime : deltaTime);
        }
    }

    internal static class Easing
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease e, float t)
        {
            if (e == Ease.Unset) e = Ease.OutQuad;
            // The Flash, InFlash, OutFlash and InOutFlash eases run linearly in this stub. In
            // DOTween they flash back and forth between the start and end values.
            if (e < Ease.InSine || e > Ease.InOutBounce) return t;   // Linear and the Flash eases
            int family = (e - Ease.InSine) / 3, kind = (e - Ease.InSine) % 3;
            if (kind == 0) return In(family, t);
            if (kind == 1) return 1f - In(family, 1f - t);
            // InOutBack here mirrors the InBack curve with the same 1.70158 overshoot. DOTween
            // scales the overshoot by 1.525 for InOutBack, so that curve overshoots more there
            // than in this stub.
            return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
        }

        // The "In" curve of each family (Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce).
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 1: case 2: case 3: case 4: return (float)Math.Pow(t, family + 1);
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case 7:
                    if (t <= 0f || t >= 1f) return t;
                    return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075f) * 2 * Math.PI / 0.3f));
                case 8: return t * t * ((Back + 1f) * t - Back);
                default: return 1f - OutBounce(1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }

    internal static class TweenMath
    {
        internal static float F(float a, float b, float p) => a + (b - a) * p;
        internal static Vector3 V(Vector3 a, Vector3 b, float p) => new Vector3(F(a.x, b.x, p), F(a.y, b.y, p), F(a.z, b.z, p));

        // Euler angles: Fast takes the shortest way round on each axis, FastBeyond360 goes the whole way.
        internal static Vector3 AngleTarget(Vector3 start, Vector3 end, RotateMode mode) =>
            mode == RotateMode.FastBeyond360 ? end
                : new Vector3(start.x + Short(end.x - start.x), start.y + Short(end.y - start.y), start.z + Short(end.z - start.z));

        static float Short(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = TweenManager.Add(null, delay, null);
            t.onStep = callback;
            t.unscaled = ignoreTimeScale;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
            TweenManager.Add(t, duration, () => { var s = t.position; return p => t.position = TweenMath.V(s, end, p); });

        public static Tween DOMoveX(this Transform t, float end, float duration) =>
            TweenManager.Add(t, duration, () =>
            {
                float s = t.position.x;
                return p => { var v = t.position; t.position = new Vector3(TweenMath.F(s, end, p), v.y, v.z); };
            });

        public static Tween DOMoveY(this Transform t, float end, float duration) =>
            TweenManager.Add(t, duration, () =>
            {
                float s = t.position.y;
                return p => { var v = t.position; t.position = new Vector3(v.x, TweenMath.F(s, end, p), v.z); };
            });

        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration) =>
            TweenManager.Add(t, duration, () => { var s = t.localPosition; return p => t.localPosition = TweenMath.V(s, end, p); });

        public static Tween DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            TweenManager.Add(t, duration, () =>
            {
                var s = t.eulerAngles;
                var to = TweenMath.AngleTarget(s, end, mode);
                return p => t.eulerAngles = TweenMath.V(s, to, p);
            });

        public static Tween DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            TweenManager.Add(t, duration, () =>
            {
                var s = t.localEulerAngles;
                var to = TweenMath.AngleTarget(s, end, mode);
                return p => t.localEulerAngles = TweenMath.V(s, to, p);
            });

        public static Tween DOScale(this Transform t, float end, float duration) =>
            TweenManager.Add(t, duration, () =>
            {
                var s = t.localScale;
                return p => t.localScale = TweenMath.V(s, new Vector3(end, end, end), p);
            });

        public static int DOKill(this Component target, bool complete = false) => TweenManager.KillTarget(target, complete);
    }

    public static class DOTweenModuleUI
    {
        public static Tween DOFillAmount(this Image target, float end, float duration) =>
            TweenManager.Add(target, duration, () => { float s = target.fillAmount; return p => target.fillAmount = TweenMath.F(s, end, p); });

        public static Tween DOValue(this Slider target, float end, float duration) =>
            TweenManager.Add(target, duration, () => { float s = target.value; return p => target.value = TweenMath.F(s, end, p); });

        public static Tween DOAnchorPos(this RectTransform target, Vector2 end, float duration) =>
            TweenManager.Add(target, duration, () =>
            {
                var s = target.anchoredPosition;
                return p => target.anchoredPosition = new Vector2(TweenMath.F(s.x, end.x, p), TweenMath.F(s.y, end.y, p));
            });
    }
}
