/*
 * Plays a two-stage show or hide animation of the enemy, its hole and its hands, then runs an
 * optional callback. PlayAnimation starts a coroutine that waits for any running animation,
 * disables input and starts stage one. Show2Step and DoAfterShow, or DoAfterHide and HideCallback,
 * carry it on, and the finishing step runs the callback, clears isAnimationPlaying and re-enables
 * input. A watchdog forces the next stage if the same sequence is still playing after a fixed
 * wait.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class HiddenEnemyController : MonoBehaviour {
    public delegate void AfterAnimationAction();

    [SerializeField] private GameObject enemy;
    [SerializeField] private GameObject hole;
    [SerializeField] private GameObject[] hands;

    private AfterAnimationAction lastCallBack = null;
    private bool isHide = false;
    private bool isAnimationPlaying = false;

    private bool isHideStep2Started = false;
    private bool isShowStep2Started = false;
    private int sequenceCount = 0;

    public void PlayAnimation(bool hide, AfterAnimationAction action = null) {
        StartCoroutine(PlayAnimationCoroutine(hide, action));
    }

    private IEnumerator PlayAnimationCoroutine(bool hide, AfterAnimationAction action) {
        // Polls every frame so requests run one after another instead of sharing lastCallBack and
        // the stage flags.
        while (isAnimationPlaying) {
            yield return GlobalActions._waitForEndOfFrame;
        }
        InputManager.Instance.DisableInput();
        isHide = hide;
        SFX.EnemyUp();
        DOTweenAnimation tweenAnim = enemy.GetComponent<DOTweenAnimation>();
        lastCallBack = action;
        isAnimationPlaying = true;
        if (!hide) {
            // Showing opens the hole first, and only when that tween completes does it start the
            // hands and the enemy's show tween.
            hole.transform.DOScale(1.0f, 0.25f).OnComplete(() => {
                Show2Step();
            });
        } else {
            tweenAnim.DOPlayById("Enemy_Hide");
        }
        yield return CheckCoroutine();
    }

    /// <summary>
    /// Second hide stage. All hand tweens share cnt, so with three hands the third completion makes
    /// it 3 and starts the single hole tween that leads to HideCallback.
    /// </summary>
    public void DoAfterHide() {
        isHideStep2Started = true;
        int cnt = 0;
        foreach (var i in hands) {
            i.transform.DOScale(0.0f, 0.25f).OnComplete(() => {
                ++cnt;
                if (cnt == hands.Length) {
                    hole.transform.DOScale(0.0f, 0.25f).OnComplete(() => {
                        HideCallback();
                    });
                }
            });
        }
    }

    private void HideCallback() {
        if (lastCallBack != null) {
            lastCallBack();
            lastCallBack = null;
        }
        isAnimationPlaying = false;
        isHideStep2Started = false;
        InputManager.Instance.EnableInput();
    }

    private void Show2Step() {
        isShowStep2Started = true;
        DOTweenAnimation tweenAnim = enemy.GetComponent<DOTweenAnimation>();
        foreach (var i in hands) {
            i.transform.DOScale(1.0f, 0.25f);
        }
        tweenAnim.DOPlayById("Enemy_Show");
    }

    public void DoAfterShow() {
        if (lastCallBack != null) {
            lastCallBack();
            lastCallBack = null;
        }
        isAnimationPlaying = false;
        isShowStep2Started = false;
        InputManager.Instance.EnableInput();
    }

    private IEnumerator CheckCoroutine() {
        // Each watchdog takes a fresh number, so any later PlayAnimation call makes this one
        // stale.
        int sequence = ++sequenceCount;
        yield return GlobalActions._wait5Seconds;
        // Only the sequence this watchdog was started for, not a later one.
        if (isAnimationPlaying && sequence == sequenceCount) {
            Debug.LogWarning("Attention! Something stops animation from playing");
            // Resumes from the stage the flags show was reached: a stalled first stage gets its
            // second one, and a stalled second stage gets the finishing step.
            if (isHide) {
                if (isHideStep2Started) {
                    HideCallback();
                } else {
                    DoAfterHide();
                }
            } else {
                if (isShowStep2Started) {
                    DoAfterShow();
                } else {
                    Show2Step();
                }
            }
        }
    }
}
