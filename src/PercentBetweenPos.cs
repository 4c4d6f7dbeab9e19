/*
 * Drives a scale curve or DOTween animations from the vertical position of a followed transform.
 * upY and downY are fractions of the canvas height converted into world y bounds, recomputed only
 * when the canvas pixel height changes. Each Update maps the followed y to a fraction between the
 * bounds. It then either sets a uniform scale from curveScale or seeks the tweens to that fraction
 * of their duration. Start takes the canvas from MapManager, so that manager must already exist.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class PercentBetweenPos : MonoBehaviour
{

    public enum SETTER_STATE_TYPE
    {
        SETTER_STATE_SCALE_CURVE_TYPE = 0,
        SETTER_STATE_TWEEN_TYPE = 1
    }

    public SETTER_STATE_TYPE type = SETTER_STATE_TYPE.SETTER_STATE_SCALE_CURVE_TYPE;

    public Canvas canv;

    public Transform followObjTr;

    public float upY = 0;
    public float downY = 0;


    public AnimationCurve curveScale;

    public DOTweenAnimation tweenAnim;
    public List<DOTweenAnimation> tweenAnimArray;

    private RectTransform myRectTr;

    private float downYPosition;
    private float upYPosition;
    private float diffPosition;
    private float currentHeight;
    private float timeTween = 1f;

    private bool lastUpdate;
    private bool isAbove;

    private float timeC = 0;

    // Use this for initialization
    void Start()
    {
        myRectTr = GetComponent<RectTransform>();
        canv = MapManager.Instance.canv;
        CalculateUpDownPosition();

        if(type == SETTER_STATE_TYPE.SETTER_STATE_TWEEN_TYPE)
        {
            if (tweenAnim != null)
            {
                // Reads the duration of the single tween, or of the first list entry when
                // tweenAnim is unset. That one duration is then used to seek every tween.
                timeTween = tweenAnim.tween.Duration();
            }
            else
            {
                timeTween = tweenAnimArray[0].tween.Duration();
            }
        }
    }
    //--------------------------------------------------------------------------

    /*
     * высчитка границ относительно канваса
     */
    private void CalculateUpDownPosition()
    {
        if (currentHeight != canv.pixelRect.height)
        {
            currentHeight = canv.pixelRect.height;

            float localHeight = currentHeight;

            float magicOffsetPosY = 0;
            if (canv.scaleFactor != canv.transform.localScale.x)
            {
                localHeight = localHeight / (canv.scaleFactor / canv.transform.localScale.x);
                magicOffsetPosY = 0.5f * localHeight;
            }
            // Uses the same conversion as MapManager.Update. For example, localHeight 9.6, an
            // offset of 4.8, downY 0.2 and upY 0.8 give bounds of -2.88 and 2.88.
            downYPosition = downY * localHeight - magicOffsetPosY;
            upYPosition = upY * localHeight - magicOffsetPosY;

            diffPosition = upYPosition - downYPosition;
        }
    }
    //--------------------------------------------------------------------------

    // Update is called once per frame
    void Update ()
    {
        CalculateUpDownPosition();

        float curY = followObjTr.position.y - downYPosition;
        // The fraction is 1 at the lower bound and 0 at the upper bound, and it is not clamped.
        // With the bounds above, y 0 gives 0.5 and y 4 gives about -0.19.
        float percentBetweenPos = 1 - curY / diffPosition;

        if(type == SETTER_STATE_TYPE.SETTER_STATE_SCALE_CURVE_TYPE)
        {
            float curF = curveScale.Evaluate(percentBetweenPos);
            Vector3 localScale = myRectTr.localScale;
            localScale.x = curF;
            localScale.y = curF;
            localScale.z = curF;

            myRectTr.localScale = localScale;
        }
        else if (type == SETTER_STATE_TYPE.SETTER_STATE_TWEEN_TYPE)
        {
            float timeTweenAnim = timeTween * percentBetweenPos;

            // A non-empty list takes priority, and tweenAnim is used only when the list is null or
            // empty.
            if (tweenAnimArray != null && tweenAnimArray.Count > 0)
            {
                for (int i = 0; i < tweenAnimArray.Count; i++)
                    tweenAnimArray[i].tween.Goto(timeTweenAnim);

            }
            else
                tweenAnim.tween.Goto(timeTweenAnim);
        }
    }

}
