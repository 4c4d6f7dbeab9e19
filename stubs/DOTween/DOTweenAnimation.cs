// Stand-in for DOTween Pro's DOTweenAnimation component (the tween set up in the inspector).
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    /// <summary>Stand-in for DOTween Pro's animation types (those the scenes set up).</summary>
    public enum DOTweenAnimationType
    {
        None,
        Scale
    }

    /// <summary>
    /// Stand-in for DOTween Pro's DOTweenAnimation: the serialized fields describe one tween of this
    /// GameObject (Scale to endValueV3; None only takes its time). The tween is created paused in
    /// Awake, targets the GameObject and plays in Start when autoPlay. It is never killed on
    /// completion, so DORewind and tween.Restart can replay it; like DOTween, playing a completed
    /// tween does nothing.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1f;
        public bool autoPlay = true;
        public Vector3 endValueV3;
        public UnityEvent onComplete = new UnityEvent();

        /// <summary>The tween built from the fields (after Awake).</summary>
        [System.NonSerialized]
        public Tween tween;

        private void Awake()
        {
            tween = animationType == DOTweenAnimationType.Scale
                ? transform.DOScale(endValueV3, duration)
                : DOTweenComponent.Add(new Tween(gameObject, duration, () => t => { }));
            tween.target = gameObject;
            tween.id = id;
            tween.autoKill = false;
            tween.isPlaying = false;
            tween.onComplete = () => onComplete?.Invoke();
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
