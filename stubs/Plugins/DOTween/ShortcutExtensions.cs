// Replacement for the DOTween plug-in: the shortcut tweens on engine objects that the scripts call.
// Each one reads its start value when it starts (after its delay) and has its object as target (DOKill).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut wraps a getter and setter of one engine property in a linearly interpolated
    /// Tweener and registers it with DOTween, which then advances it once a frame.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, alpha => target.alpha = alpha, endValue, duration);
        }

        /// <summary>Fades the colour's alpha and keeps its current red, green and blue.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, alpha =>
            {
                Color color = target.color;
                color.a = alpha;
                target.color = color;
            }, endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Float(target, () => target.GetFloat(property), value => target.SetFloat(property, value), endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Vector2Tween(target, () => target.anchoredPosition, position => target.anchoredPosition = position, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Float(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Vector2Tween(target, () => target.sizeDelta, size => target.sizeDelta = size, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(Tweener.Create(target, () => target.localScale, scale => target.localScale = scale, endValue, duration, (a, b, e) => a + (b - a) * e));
        }

        /// <summary>Kills the running tweens whose target is this component.</summary>
        public static void DOKill(this Component target)
        {
            // This stub returns nothing and takes no complete argument, unlike DOTween, whose
            // DOKill returns the number of tweens killed and can complete them first.
            DOTween.Kill(target);
        }

        private static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return DOTween.Add(Tweener.Create(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e));
        }

        private static Tweener Vector2Tween(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return DOTween.Add(Tweener.Create(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e));
        }
    }
}
