// Stand-in for DOTween (DG.Tweening): a tween reaches its end value at once, and OnComplete runs
// as soon as it is set.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener { }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration) { target.color = endValue; return new Tweener(); }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { target.localScale = endValue; return new Tweener(); }
        public static Tweener OnComplete(this Tweener t, TweenCallback action) { action(); return t; }
    }
}
