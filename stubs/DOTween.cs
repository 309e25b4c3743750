// Stand-in for DOTween (DG.Tweening): a tween takes its start value on its first step, interpolates to the end value over its
// duration as the host's frames advance, and calls OnComplete at the end; Complete jumps to the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal bool complete;
        internal TweenCallback onComplete;

        internal virtual void Goto(float time, bool withCallbacks)
        {
            elapsed = Mathf.Min(time, duration);
            if (elapsed >= duration && !complete)
            {
                complete = true;
                if (withCallbacks) onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> start;
        private Action<float> apply;

        // start reads the start value and gives the setter for a fraction 0..1 of the way.
        internal Tweener(float duration, Func<Action<float>> start)
        {
            this.duration = duration;
            this.start = start;
        }

        internal override void Goto(float time, bool withCallbacks)
        {
            if (apply == null) apply = start();
            // Progress here is linear in time; DOTween itself eases tweens with OutQuad unless
            // told otherwise.
            apply(duration <= 0 ? 1 : Mathf.Min(time, duration) / duration);
            base.Goto(time, withCallbacks);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Mathf.Max(duration, atPosition + t.duration);
            return this;
        }

        internal override void Goto(float time, bool withCallbacks)
        {
            foreach (var item in items.Where(i => time >= i.Key && !i.Value.complete))
                item.Value.Goto(time - item.Key, withCallbacks);
            base.Goto(time, withCallbacks);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (var t in active.ToArray())
                if (!t.complete)
                    t.Goto(t.elapsed + dt, true);
            active.RemoveAll(t => t.complete);
        }

        internal static void KillAll()
        {
            foreach (var t in active)
                t.complete = true;
            active.Clear();
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(new Tweener(duration, () => { float from = getter(); return k => setter(from + (endValue - from) * k); }));

        public static Sequence Sequence() => Add(new Sequence());
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween => t;

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static bool IsPlaying(this Tween t) => !t.complete;

        public static bool IsComplete(this Tween t) => t.complete;

        public static void Complete(this Tween t, bool withCallbacks = true)
        {
            if (!t.complete) t.Goto(t.duration, withCallbacks);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, whereas in DOTween true makes the tween snap the moved values
        /// to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Add(new Tweener(duration, () => { var from = target.position; return k => target.position = Vector3.Lerp(from, endValue, k); }));

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Add(new Tweener(duration, () =>
            {
                var from = target.eulerAngles;
                return k => target.rotation = Quaternion.Euler(Mathf.LerpAngle(from.x, endValue.x, k), Mathf.LerpAngle(from.y, endValue.y, k), Mathf.LerpAngle(from.z, endValue.z, k));
            }));

        // Shakes around the start position, weakening, and ends on it.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f) =>
            DOTween.Add(new Tweener(duration, () =>
            {
                var from = target.transform.position;
                return k => target.transform.position = from + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength * (1 - k);
            }));

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            DOTween.Add(new Tweener(duration, () =>
            {
                float from = target.color.a;
                return k => { var c = target.color; c.a = Mathf.Lerp(from, endValue, k); target.color = c; };
            }));

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            DOTween.Add(new Tweener(duration, () => { float from = target.volume; return k => target.volume = Mathf.Lerp(from, endValue, k); }));
    }
}
