// Stand-in for DOTween's Transform shortcuts (DOLocalMove, DOScale, DOShakePosition, DOLocalPath).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Stand-in for DOTween's path types (only Linear is used).</summary>
    public enum PathType
    {
        Linear
    }

    /// <summary>Stand-in for DOTween's path modes (orientation is not applied).</summary>
    public enum PathMode
    {
        Full3D
    }

    /// <summary>Stand-in for DOTween's shortcut extensions on Transform.</summary>
    public static class ShortcutExtensions
    {
        private static readonly System.Random s_Random = new System.Random(1);

        /// <summary>Moves localPosition to endValue.</summary>
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return t => target.localPosition = Vector3.LerpUnclamped(start, endValue, t);
            }));
        }

        /// <summary>Scales localScale to endValue.</summary>
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(start, endValue, t);
            }));
        }

        /// <summary>Scales localScale uniformly to endValue.</summary>
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Shakes localPosition: vibrato * duration random offsets of up to strength (fading out),
        /// each turned from the previous direction by up to randomness degrees; ends where it began.
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            var tween = new Tween(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                int count = Math.Max(2, (int)(vibrato * duration));
                var points = new Vector3[count + 1];
                points[0] = start;
                float angle = (float)s_Random.NextDouble() * 360f;
                for (int i = 1; i < count; i++)
                {
                    float magnitude = strength * (1f - (i - 1) / (float)count);
                    float rad = angle * Mathf.Deg2Rad;
                    points[i] = start + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * magnitude;
                    angle = angle - 180f + ((float)s_Random.NextDouble() * 2f - 1f) * randomness;
                }
                points[count] = start;
                return t =>
                {
                    float f = Mathf.Clamp01(t) * count;
                    int i = Math.Min((int)f, count - 1);
                    target.localPosition = Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
                };
            });
            tween.linearEase = true;
            return DOTweenComponent.Add(tween);
        }

        /// <summary>
        /// Moves localPosition from where it is through the waypoints along straight lines at
        /// constant speed (Linear path; the resolution only matters for curved paths).
        /// </summary>
        public static Tween DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            return DOTweenComponent.Add(new Tween(target, duration, () =>
            {
                var points = new Vector3[path.Length + 1];
                points[0] = target.localPosition;
                Array.Copy(path, 0, points, 1, path.Length);
                var lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                }
                float total = lengths[points.Length - 1];
                return t =>
                {
                    float d = t * total;
                    int i = 1;
                    while (i < points.Length - 1 && lengths[i] < d)
                    {
                        i++;
                    }
                    float segment = lengths[i] - lengths[i - 1];
                    float f = segment > 0 ? (d - lengths[i - 1]) / segment : 1f;
                    target.localPosition = Vector3.LerpUnclamped(points[i - 1], points[i], f);
                };
            }));
        }
    }
}
