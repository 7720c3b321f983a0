// Stand-in for the DG.Tweening library (not its code): the one tween the scripts use, run on the frame loop.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Moves anchoredPosition.x linearly to endValue over duration seconds of scaled time.
        public static void DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float startValue = target.anchoredPosition.x, elapsed = 0;
            Engine.Every(dt =>
            {
                elapsed += dt;
                target.anchoredPosition = new Vector2(Mathf.Lerp(startValue, endValue, elapsed / duration), target.anchoredPosition.y);
                return elapsed < duration;
            });
        }
    }
}
