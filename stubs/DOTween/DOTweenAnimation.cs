// Stand-in for DOTween Pro's DOTweenAnimation component (the tween set up in the inspector).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Stand-in for DOTween Pro's animation types (those the scenes set up).</summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Scale,
        Color,
        Fade
    }

    /// <summary>
    /// Stand-in for DOTween Pro's DOTweenAnimation: the serialized fields describe one tween of this
    /// GameObject (its transform, or the colour of its tk2dSprite or UI Graphic; None only
    /// takes its time). The tween is
    /// created paused in Awake, targets the GameObject and plays in Start when autoPlay. It is never
    /// killed on completion, so DORewind and tween.Restart can replay it; like DOTween, playing a
    /// completed tween does nothing.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1f;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool isRelative;
        public bool autoPlay = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        public UnityEvent onComplete = new UnityEvent();

        /// <summary>The tween built from the fields (after Awake).</summary>
        [NonSerialized]
        public Tween tween;

        private void Awake()
        {
            Transform tr = transform;
            Func<Action<float>> startup;
            switch (animationType)
            {
                case DOTweenAnimationType.None:
                    startup = () => t => { };
                    break;
                case DOTweenAnimationType.Move:
                    startup = () =>
                    {
                        Vector3 start = tr.position;
                        Vector3 end = isRelative ? start + endValueV3 : endValueV3;
                        return t => tr.position = Vector3.LerpUnclamped(start, end, t);
                    };
                    break;
                case DOTweenAnimationType.LocalMove:
                    startup = () =>
                    {
                        Vector3 start = tr.localPosition;
                        Vector3 end = isRelative ? start + endValueV3 : endValueV3;
                        return t => tr.localPosition = Vector3.LerpUnclamped(start, end, t);
                    };
                    break;
                case DOTweenAnimationType.Scale:
                    startup = () =>
                    {
                        Vector3 start = tr.localScale;
                        Vector3 end = isRelative ? start + endValueV3 : endValueV3;
                        return t => tr.localScale = Vector3.LerpUnclamped(start, end, t);
                    };
                    break;
                default:
                    startup = () =>
                    {
                        tk2dSprite sprite = GetComponent<tk2dSprite>();
                        Graphic graphic = GetComponent<Graphic>();
                        Color start = sprite != null ? sprite.color : graphic.color;
                        Color end = endValueColor;
                        if (animationType == DOTweenAnimationType.Fade)
                        {
                            end = start;
                            end.a = endValueFloat;
                        }
                        return t =>
                        {
                            Color c = Color.LerpUnclamped(start, end, t);
                            if (sprite != null)
                            {
                                sprite.color = c;
                            }
                            else
                            {
                                graphic.color = c;
                            }
                        };
                    };
                    break;
            }
            tween = new Tweener(gameObject, duration, startup);
            tween.id = id;
            tween.loops = loops;
            tween.loopType = loopType;
            tween.autoKill = false;
            tween.isPlaying = false;
            tween.onComplete = () => onComplete?.Invoke();
            DOTweenComponent.Add(tween);
        }

        private void Start()
        {
            if (autoPlay)
            {
                tween.Play();
            }
        }

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }

        /// <summary>Plays every tween of this GameObject.</summary>
        public void DOPlay()
        {
            foreach (Tween t in DOTweenComponent.Find(gameObject, null))
            {
                t.Play();
            }
        }

        /// <summary>Plays the tweens of this GameObject whose id matches.</summary>
        public void DOPlayById(string id)
        {
            foreach (Tween t in DOTweenComponent.Find(gameObject, id))
            {
                t.Play();
            }
        }

        /// <summary>Pauses every tween of this GameObject.</summary>
        public void DOPause()
        {
            foreach (Tween t in DOTweenComponent.Find(gameObject, null))
            {
                t.Pause();
            }
        }

        /// <summary>Rewinds every tween of this GameObject to its start, paused.</summary>
        public void DORewind()
        {
            foreach (Tween t in DOTweenComponent.Find(gameObject, null))
            {
                t.Rewind();
            }
        }
    }
}
