// A small replacement of DOTween written for this project: the shortcut methods that src/ calls on
// Transform, RectTransform, Camera, SpriteRenderer and UI Text. Each tween's target is the object the
// shortcut was called on, which DOKill uses. The X/Y variants change only that axis and leave the
// others as they are at each step.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DOMove, like its other move and DOAnchorPos shortcuts, also takes an
            // optional snapping flag that rounds values to whole numbers; this stub has no such
            // flag.
            return TweenRunner.Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        // Transform: rotation (euler angles, per axis)

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenRunner.RotationTween(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenRunner.RotationTween(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // Transform: scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        /// <summary>Scales all three axes to the same value.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);
        }

        /// <summary>Kills every running tween of this transform; returns how many.</summary>
        public static int DOKill(this Transform target)
        {
            // DOTween's DOKill is defined on any Component and takes an optional complete flag
            // that completes the tweens before killing them. This stub has DOKill only for
            // Transform and SpriteRenderer, and it only kills.
            return TweenRunner.KillTarget(target);
        }

        // RectTransform

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        // Camera

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);
        }

        // SpriteRenderer

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return TweenRunner.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens the alpha only.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        /// <summary>Kills every running tween of this renderer; returns how many.</summary>
        public static int DOKill(this SpriteRenderer target)
        {
            return TweenRunner.KillTarget(target);
        }

        // UI Text

        /// <summary>Tweens the alpha only.</summary>
        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return TweenRunner.FloatTween(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }
    }
}
