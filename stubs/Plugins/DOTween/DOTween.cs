// Replacement for the DOTween plug-in: the static entry (To, Sequence, Kill) that keeps the running
// tweens and advances them once a frame, after the scripts' updates (Host.AfterUpdate).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The easing curves the scripts name. Tweeners ease with OutQuad unless SetEase says otherwise.</summary>
    public enum Ease
    {
        InOutSine,
        OutQuad,
        InCubic,
        OutCubic,
        InBack,
        OutBack
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            Host.AfterUpdate += Update;
            Host.Cleared += _tweens.Clear;
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(Tweener.Create(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>Kills the running tweens that have this id or this target; with complete they first jump to their end and complete.</summary>
        public static void Kill(object targetOrId, bool complete = false)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.isActive && !tween.isNested && (Equals(tween.id, targetOrId) || ReferenceEquals(tween.target, targetOrId)))
                {
                    tween.Kill(complete);
                }
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        /// <summary>Advances every running top-level tween by this frame's time; tweens made by the callbacks of this pass start next frame.</summary>
        private static void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.isActive || tween.isNested)
                {
                    continue;
                }
                if (tween.TargetDestroyed)
                {
                    // The target's object is gone: the tween dies quietly, without completing.
                    tween.isActive = false;
                    continue;
                }
                tween.Advance(Time.deltaTime);
            }
            _tweens.RemoveAll(tween => !tween.isActive || tween.isNested);
        }
    }
}
