// Stand-in for DOTween (DG.Tweening): a small working replacement. A tween moves a Text's or Image's
// colour, alpha or fill from where it is to its end value over its duration as frames pass.
// DOTweenAnimation, DOTween Pro's inspector-made tween, is a plain stand-in: its effects are not played.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal Component target;
        internal float duration;
        internal float elapsed;
        internal Action<float> apply;
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay() { }
        public void DOPause() { }
        public void DORestart() { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween To(Component target, float duration, Action<float> apply)
        {
            Tween t = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (!t.target)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                t.apply(t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration));
                if (t.elapsed >= t.duration) tweens.Remove(t);
            }
        }

        internal static void Reset() { tweens.Clear(); }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return DOTween.To(target, duration, p => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(start, endValue, p)));
        }

        public static Tween DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = target.color;
            return DOTween.To(target, duration, p => target.color = Color.Lerp(start, endValue, p));
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = target.fillAmount;
            return DOTween.To(target, duration, p => target.fillAmount = Mathf.Lerp(start, endValue, p));
        }

        /// <summary>Rewinds the target's tweens to their start and plays them again.</summary>
        public static int DORestart(this Component target, bool includeDelay = false)
        {
            List<Tween> own = DOTween.tweens.Where(t => t.target == target).ToList();
            foreach (Tween t in own)
            {
                t.elapsed = 0;
                t.apply(0);
            }
            return own.Count;
        }

        /// <summary>Stops the target's tweens, at their end when complete is true.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> own = DOTween.tweens.Where(t => t.target == target).ToList();
            foreach (Tween t in own)
            {
                if (complete) t.apply(1);
                DOTween.tweens.Remove(t);
            }
            return own.Count;
        }

        public static int DOComplete(this Component target) { return target.DOKill(true); }
    }
}
