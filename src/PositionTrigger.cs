using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

/*
 * запуск событий в месте перемещения объекта
 * followObjTr - объекд за которым будем след€ть
 * onScreenPos - ниж€€ граница триггера на экране
 * offScreenPos - верхн€€ граница триггера на экране
 * tweenAnim - список комопнентов DOTween
 * childrenTweens - список компонентов DOTween; GameObjects которых будут не активны при запуске и перевод€ткс€ в активное состо€ние при запуске триггера
 */
public class PositionTrigger : MonoBehaviour {

    public List<DOTweenAnimation> childrenTweens;

    public Canvas canv;

    public Transform followObjTr;

    public float onScreenPos = 0.5f;
    public float offScreenPos = 0.5f;

    public DOTweenAnimation tweenAnim;

    private float offScreenPosition;
    private float onScreenPosition;

    private float currentHeight;
    private float localHeight;

    private bool isActive = false;

    private float timeC = 0;

    // Use this for initialization
    void Start () {
        canv = MapManager.Instance.canv;

        CalculateOnOffPosition();
    }

    // Update is called once per frame
    void Update()
    {
        CalculateOnOffPosition();

        if (isActive)
        {
            // Once active, it ends when the object goes above the off line or more than two view
            // heights below the on line.
            if (followObjTr.position.y > offScreenPosition || followObjTr.position.y < (onScreenPosition - localHeight - localHeight))
            {
                FinishEvent();
            }
        }
        else
        {
            // Starts when the object drops below the on line. isActive stops a restart every
            // frame.
            if (followObjTr.position.y < onScreenPosition)
            {
                StartEvent();
            }
        }
    }
    //--------------------------------------------------------------------------

    /*
     * высчитка границ относительно канваса
     */
    private void CalculateOnOffPosition()
    {
        // Same conversion as PercentBetweenPos, redone only when the canvas pixel height changes.
        if(currentHeight != canv.pixelRect.height)
        {
            currentHeight = canv.pixelRect.height;

            localHeight = currentHeight;

            float magicOffsetPosY = 0;
            if (canv.scaleFactor != canv.transform.localScale.x)
            {
                localHeight = localHeight / (canv.scaleFactor / canv.transform.localScale.x);
                magicOffsetPosY = 0.5f * localHeight;
            }
            // Both lines are fractions of the converted height, shifted down by half a height when
            // the canvas is rescaled.
            onScreenPosition = onScreenPos * localHeight - magicOffsetPosY;
            offScreenPosition = offScreenPos * localHeight - magicOffsetPosY;
        }
    }
    //--------------------------------------------------------------------------

    /*
     * запуск анимации DOTween и GameObjects
     */
    public void StartEvent()
    {
        for (int i = 0; i < childrenTweens.Count; i++)
        {
            childrenTweens[i].tween.Restart();
        }
        tweenAnim.tween.Restart();
        isActive = true;
    }
    //--------------------------------------------------------------------------

    /*
     * просто перевод в начальные позиции анимаций DOTween и GameObjects
     */
    public void FinishEvent()
    {
        for (int i = 0; i < childrenTweens.Count; i++)
        {
            childrenTweens[i].tween.Pause();
            // Pausing at time 0 leaves each tween on its first frame, ready for the next Restart.
            childrenTweens[i].tween.Goto(0);
        }
        tweenAnim.tween.Pause();
        tweenAnim.tween.Goto(0);
        isActive = false;
    }
}
