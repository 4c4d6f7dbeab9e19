// Stand-in for DOTween's tk2d module shortcut (DOColor on a tk2d sprite).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Stand-in for DOTween's tk2d shortcuts.</summary>
    public static class ShortcutExtensionsTk2d
    {
        /// <summary>Tweens the sprite's colour to endValue.</summary>
        public static Tween DOColor(this tk2dSprite target, Color endValue, float duration)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                Color start = target.color;
                return t => target.color = Color.LerpUnclamped(start, endValue, t);
            }));
        }
    }
}
