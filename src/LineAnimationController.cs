using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves a sweeping line effect: a dummy marker steps cell by cell while the main effect travels
/// the whole height.
/// </summary>
public class LineAnimationController : MonoBehaviour {

    public delegate void AfterMoveAction();

    public const int DEPTH = -2;

    public const float EPS = 0.0001f;

    /// <summary>
    /// Shared factor turning tile scale into sprite scale for board hazards.
    /// </summary>
    public const float SCALE_MULTIPLIER = 35.0f;

    [SerializeField] private GameObject mainEffectRoot;
    [SerializeField] private GameObject mainEffect;
    [SerializeField] private GameObject lineEffectDummy;
    [SerializeField] private float movementDuration;

    private float depth;

    private float height = 0.0f;

    private AfterMoveAction lastAction = null;

    void Awake() {
        depth = DEPTH;
    }

    /// <summary>
    /// Also rescales the effect to match the current tile size.
    /// </summary>
    public void SetLineEffectStartPos(Vector3 pos) {
        pos.z = depth;
        gameObject.transform.localPosition = pos;
        gameObject.transform.localScale = GameGrid.Instance.GetTilesScale() * SCALE_MULTIPLIER;
    }

    public void OverrideDepth(float newDepth) {
        depth = newDepth;
    }
    
    /// <summary>
    /// Action runs only after the tween completes, which lets callers chain steps.
    /// </summary>
    public void MoveEffectDummy(Vector3 pos, AfterMoveAction action = null) {
        pos.z = depth;
        lineEffectDummy.transform.DOLocalMove(pos, movementDuration).OnComplete(() => {
            if (action != null) {
                action();
            }
        });
    }

    /// <summary>
    /// Instantly snaps both parts back and calls the action right away; otherwise tweens them,
    /// skipping the main effect when it is being destroyed, and the action runs once after the
    /// main effect's move or shrink, or else the dummy's return.
    /// </summary>
    public void ReturnEffect(Vector3 startPos, bool isForDestroy, bool isInstantly = true, AfterMoveAction action = null) {
        lastAction = action;
        startPos.z = depth;
        if (isInstantly) {
            lineEffectDummy.transform.localPosition = startPos;
            mainEffectRoot.transform.localPosition = startPos;
            if (lastAction != null) {
                lastAction();
                lastAction = null;
            }
        } else {
            // When the main effect is skipped for destroy, its shrink may have ended already, so
            // the dummy's return runs the stored action if nothing has yet.
            MoveEffectDummy(startPos, () => {
                if (isForDestroy && lastAction != null) {
                    lastAction();
                    lastAction = null;
                }
            });
            if (!isForDestroy) {
                MoveMainEffect(startPos, isForDestroy, lastAction);
            }
        }
    }

    public void SetHeight(int h) {
        height = h;
    }

    /// <summary>
    /// Duration grows with height, e.g. a 0.2 duration and height 9 gives 1.8 seconds; a height of
    /// zero or less skips the move and the action never fires.
    /// </summary>
    public void MoveMainEffect(Vector3 pos, bool isForDestroy, AfterMoveAction action = null) {
        lastAction = action;
        if (height <= 0.0f) {
            return;
        }
        pos.z = depth;

        mainEffectRoot.transform.DOLocalMove(pos, movementDuration * height).OnComplete(() => {
            if (!isForDestroy) { 
                if (lastAction != null) {
                    lastAction();
                    lastAction = null;
                }
            } else {
                // When destroying, the main effect shrinks to zero after arriving, and the action
                // fires only after that.
                Vector3 endScale = Vector3.zero;
                endScale.z = depth;
                mainEffect.transform.DOScale(endScale, movementDuration).OnComplete(() => {
                    if (lastAction != null) {
                        lastAction();
                        lastAction = null;
                    }
                });
            }
        });
    }
}
