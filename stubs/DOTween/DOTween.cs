// Stand-in for DOTween (DG.Tweening): tweens and sequences that interpolate over game time, fire their
// callbacks in order, and are killed when their target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only five of DOTween's eases.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        Linear,
        InSine,
        InCubic,
        OutCubic
    }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal object target;
        internal bool killed;
        internal Sequence parent;

        /// <summary>Puts the tween at the given time of its current loop.</summary>
        internal abstract void Goto(float position);

        internal abstract void Rewind();

        internal void Complete()
        {
            Goto(duration);
            onComplete?.Invoke();
            killed = true;
        }

        internal static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InSine: return 1 - MathF.Cos(k * MathF.PI / 2);
                case Ease.InCubic: return k * k * k;
                case Ease.OutCubic: return 1 - (1 - k) * (1 - k) * (1 - k);
                default: return k * (2 - k);
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _begin;
        private readonly Action<float> _apply;
        private bool _begun;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _begin = begin;
            _apply = apply;
        }

        internal override void Goto(float position)
        {
            if (target is Object o && o == null)
                return;
            if (!_begun)
            {
                _begun = true;
                _begin();
            }
            _apply(Evaluate(ease, duration <= 0 ? 1 : Mathf.Clamp01(position / duration)));
        }

        internal override void Rewind() { }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        /// <summary>Callbacks that fired and tweens that reached their end in this loop.</summary>
        private readonly HashSet<int> _fired = new HashSet<int>();
        private float _lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.parent = this;
                duration = Math.Max(duration, at + tween.duration);
            }
            _items.Add((at, tween, callback));
        }

        internal void Append(Tween tween)
        {
            _lastStart = duration;
            Add(duration, tween, null);
        }

        internal void Join(Tween tween) => Add(_lastStart, tween, null);

        internal void AppendInterval(float interval) => duration += interval;

        internal void AppendCallback(TweenCallback callback) => Add(duration, null, callback);

        /// <summary>
        /// The sequence's own ease is never applied to position here, so SetEase on a Sequence has
        /// no effect, unlike DOTween, which eases the whole sequence's timeline.
        /// </summary>
        internal override void Goto(float position)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var (at, tween, callback) = _items[i];
                if (position + 1e-6f < at)
                    continue;
                if (_fired.Contains(i))
                    continue;
                if (tween == null)
                {
                    _fired.Add(i);
                    callback();
                    continue;
                }
                tween.Goto(Math.Min(position - at, tween.duration));
                if (position - at >= tween.duration)
                    _fired.Add(i);
            }
        }

        internal override void Rewind() => _fired.Clear();
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => Register(new Sequence());

        internal static T Register<T>(T tween) where T : Tween
        {
            active.Add(tween);
            return tween;
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var tween in active.ToArray())
            {
                if (tween.killed || tween.parent != null)
                    continue;
                if (tween.target is Object o && o == null)
                {
                    tween.killed = true;
                    continue;
                }
                tween.elapsed += deltaTime;
                while (!tween.killed)
                {
                    tween.Goto(Math.Min(tween.elapsed, tween.duration));
                    if (tween.elapsed < tween.duration)
                        break;
                    tween.completedLoops++;
                    if ((tween.loops < 0 || tween.completedLoops < tween.loops) && tween.duration > 0)
                    {
                        tween.elapsed -= tween.duration;
                        tween.Rewind();
                        continue;
                    }
                    tween.onComplete?.Invoke();
                    tween.killed = true;
                }
            }
            active.RemoveAll(t => t.killed || t.parent != null);
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var tween in active.ToArray())
            {
                if (tween.killed || tween.parent != null || !ReferenceEquals(tween.target, target))
                    continue;
                if (complete)
                    tween.Complete();
                tween.killed = true;
                count++;
            }
            return count;
        }

        internal static void Clear() => active.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Append(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Join(t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AppendCallback(callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AppendInterval(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>For a coroutine to yield: ends when the tween completes or is killed.</summary>
        public static System.Collections.IEnumerator WaitForCompletion(this Tween t)
        {
            while (!t.killed)
                yield return null;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
                return;
            if (complete)
                t.Complete();
            t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener To<T>(object target, float duration, Func<T> getter, Action<T> setter, Func<T, float, T> value)
        {
            T start = default;
            return DOTween.Register(new Tweener(target, duration, () => start = getter(), k => setter(value(start, k))));
        }

        private static Tweener Vector(Transform t, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end) =>
            To(t, duration, getter, setter, (s, k) => Vector3.LerpUnclamped(s, end, k));

        /// <summary>An offset that swings vibrato times and dies out by the end, on top of the start value.</summary>
        private static Vector3 Swing(Vector3 amount, int vibrato, float k, bool shake) =>
            shake
                ? new Vector3(amount.x * MathF.Sin(k * vibrato * MathF.PI * 2), amount.y * MathF.Cos(k * vibrato * MathF.PI * 2) * MathF.Sin(k * MathF.PI),
                    amount.z * MathF.Sin(k * vibrato * MathF.PI * 2 + 1)) * (1 - k)
                : amount * (MathF.Sin(k * vibrato * MathF.PI) * (1 - k));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.position, v => t.position = v, endValue);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z),
                (s, k) => s + (endValue - s) * k);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            To(t, duration, () => t.rotation, v => t.rotation = v, (s, k) => Quaternion.SlerpUnclamped(s, endValue, k));

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            To(t, duration, () => t.localRotation, v => t.localRotation = v, (s, k) => Quaternion.SlerpUnclamped(s, endValue, k));

        /// <summary>
        /// randomness, snapping and fadeOut are ignored here. The shake is a fixed sine pattern
        /// that always dies out, whereas DOTween shakes in random directions shaped by randomness
        /// and keeps full strength to the end when fadeOut is false.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, (s, k) => s + Swing(strength, vibrato, k, true)).SetEase(Ease.Linear);

        /// <summary>
        /// randomness and fadeOut are ignored here as well, giving the same fixed pattern that
        /// always dies out.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool fadeOut = true) =>
            To(t, duration, () => t.localRotation, v => t.localRotation = v,
                (s, k) => s * Quaternion.Euler(Swing(strength, vibrato, k, true))).SetEase(Ease.Linear);

        /// <summary>
        /// elasticity and snapping are ignored here, whereas DOTween uses elasticity for how far
        /// the punch swings back past the start.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1,
            bool snapping = false) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, (s, k) => s + Swing(punch, vibrato, k, false)).SetEase(Ease.Linear);

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, duration, () => t.localRotation, v => t.localRotation = v,
                (s, k) => s * Quaternion.Euler(Swing(punch, vibrato, k, false))).SetEase(Ease.Linear);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, (s, k) => s + Swing(punch, vibrato, k, false)).SetEase(Ease.Linear);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            To(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, (s, k) => (Vector2)Vector3.LerpUnclamped(s, endValue, k));

        public static Tweener DOFloat(this Material m, float endValue, int nameID, float duration) =>
            To(m, duration, () => m.GetFloat(nameID), v => m.SetFloat(nameID, v), (s, k) => s + (endValue - s) * k);

        public static Tweener DOFloat(this Material m, float endValue, string name, float duration) =>
            m.DOFloat(endValue, Shader.PropertyToID(name), duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            To(g, duration, () => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), (s, k) => s + (endValue - s) * k);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
