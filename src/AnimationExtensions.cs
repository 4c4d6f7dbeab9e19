/*
 * Extension helpers that start Animator states or legacy Animation clips. The IEnumerator
 * overloads do nothing until StartCoroutine drives them, and they report the end of play through
 * an optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AnimationExtensions {

    /// <summary>
    /// Plays the state on the object's Animator; an object without one is left untouched.
    /// </summary>
    public static void AnimatorPlayState(this GameObject gameObject, string stateName)
    {
        Animator animator = gameObject.GetComponent(typeof(Animator)) as Animator;
        if (animator != null)
        {
            animator.Play(stateName);
        }
        
    }

    /// <summary>
    /// Run with StartCoroutine. Waits one frame, then the layer 0 state length in scaled time; with
    /// no Animator it ends without calling onComplete.
    /// </summary>
    public static IEnumerator AnimatorPlayState(this GameObject gameObject, string stateName, Action onComplete)
    {
        Animator animator = gameObject.GetComponent(typeof(Animator)) as Animator;
        if (animator != null)
        {
            animator.Play(stateName);
            // Play takes effect on the next animator update, so the state info is read a frame on.
            yield return null;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            yield return new WaitForSeconds(info.length);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// The unscaled branch drives the clip by hand from real time, so it keeps moving when
    /// Time.timeScale is 0. The scaled branch only starts the clip and never calls onComplete.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        if (!useTimeScale)
        {
            AnimationState state = animation[clipName];
            bool hasAnim = true;
            float t = 0f;
            float t0 = 0f;
            float dt = 0f;
            float tn = 0f;
            animation.Play(clipName);
            t0 = Time.realtimeSinceStartup;
            while (hasAnim)
            {
                tn = Time.realtimeSinceStartup;
                // Each frame adds the real seconds since the previous frame. For a 2 s clip
                // sampled every 0.5 s, t reaches 2 on the fourth pass, giving normalizedTime 1.
                dt = tn - t0;
                t0 = tn;
                t = t + dt;
                state.normalizedTime = t / state.length;
                animation.Sample();
                if (t >= state.length)
                {
                    // A looping clip restarts from 0 and this loop never ends, so onComplete is
                    // reached only for non-looping wrap modes.
                    if (state.wrapMode != WrapMode.Loop)
                    {
                        hasAnim = false;
                    } else
                    {
                        t = 0;
                    }
                }
                yield return GlobalActions._waitForEndOfFrame;
            }
            yield return null;
            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            animation.Play(clipName);
        }
        yield break;
    }

}
