// Replacement for the DOTween plug-in: the tween objects (Tween, Tweener, Sequence), their settings
// and the easing curves.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timed change. Its clock starts after the delay; at the end it sets the end value exactly and then
    /// runs OnComplete once. A killed tween stops where it is and never completes unless killed with complete.
    /// </summary>
    public abstract class Tween
    {
        private const float Epsilon = 1e-5f;

        internal object id;
        internal object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool isActive = true;
        internal bool isNested;
        private float _position;

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object unityObject && unityObject == null; }
        }

        public void Kill(bool complete = false)
        {
            if (isActive && complete)
            {
                GoTo(float.MaxValue);
            }
            isActive = false;
        }

        /// <summary>Tweens are never paused here: true until the tween completes or is killed.</summary>
        public bool IsPlaying()
        {
            return isActive;
        }

        internal void Advance(float deltaTime)
        {
            _position += deltaTime;
            GoTo(_position);
        }

        /// <summary>Shows the state at this time since the start (delay included); completes when it reaches the end.</summary>
        internal void GoTo(float position)
        {
            float time = position - delay;
            if (!isActive || time < 0f)
            {
                return;
            }
            bool done = time >= duration - Epsilon;
            Apply(done ? duration : time, done);
            if (done && isActive)
            {
                isActive = false;
                onComplete?.Invoke();
            }
        }

        internal abstract void Apply(float time, bool done);
    }

    /// <summary>Changes one value from the value it reads when it starts (after its delay) to its end value.</summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float, bool>> _startup;
        private Action<float, bool> _apply;

        private Tweener(Func<Action<float, bool>> startup)
        {
            _startup = startup;
        }

        internal static Tweener Create<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            Tweener tweener = new Tweener(() =>
            {
                T start = getter();
                return (eased, done) => setter(done ? endValue : lerp(start, endValue, eased));
            });
            tweener.target = target;
            tweener.duration = duration;
            return tweener;
        }

        internal override void Apply(float time, bool done)
        {
            if (TargetDestroyed)
            {
                return;
            }
            if (_apply == null)
            {
                _apply = _startup();
            }
            _apply(done ? 1f : Easing.Evaluate(ease, time / duration), done);
        }
    }

    /// <summary>A timeline of tweens placed at positions; it completes when its last tween has.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _children = new List<KeyValuePair<float, Tween>>();

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.isNested = true;
            int index = _children.FindIndex(child => child.Key > atPosition);
            _children.Insert(index < 0 ? _children.Count : index, new KeyValuePair<float, Tween>(atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.delay + tween.duration);
            return this;
        }

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        internal override void Apply(float time, bool done)
        {
            foreach (KeyValuePair<float, Tween> child in _children)
            {
                child.Value.GoTo(done ? float.MaxValue : time - child.Key);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.id = id;
            return tween;
        }

        /// <summary>Unscaled time is the same as scaled time here (Time.timeScale is always 1), so nothing changes.</summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    internal static class Easing
    {
        private const float Overshoot = 1.70158f;

        /// <summary>Eased progress for a linear progress t in 0..1 (Back curves leave 0..1 on the way).</summary>
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + u * u * ((Overshoot + 1f) * u + Overshoot);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
