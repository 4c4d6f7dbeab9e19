/*
 * Moves a UI element repeatedly between two tracked transforms. Each cycle is a linear move at
 * speed progress units per second, then a pause of timeOut seconds, then a restart from fromObj.
 * Both end points are re-read every frame, so moving targets are followed. Nothing moves until
 * StartMove runs, which Start calls when autoStart is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveAnim : MonoBehaviour
{
    public bool autoStart = false;
    public float speed = 0.5f;
    public float timeOut = 1f;

    private float timeCounter = 0f;
    private float timeOutCounter = 0f;

    public RectTransform fromObj;
    public RectTransform finishObj;

    private RectTransform myRectTr;

    private Vector3 fromPoint;
    private Vector3 finishPoint;

    private MoveAnimState animState = MoveAnimState.MOVE_ANIM_NONE_STATE;

    private enum MoveAnimState
    {
        MOVE_ANIM_NONE_STATE = 0,
        MOVE_ANIM_MOVE_STATE,
        MOVE_ANIM_TIMEOUT_STATE
    }

    private void Start()
    {
        myRectTr = GetComponent<RectTransform>();

        fromPoint = fromObj.position;
        finishPoint = finishObj.position;

        if (autoStart)
        {
            StartMove();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        fromPoint = fromObj.position;
        finishPoint = finishObj.position;

        if (animState == MoveAnimState.MOVE_ANIM_MOVE_STATE)
        {
            // When progress reaches 1, it resets to 0 before the lerp, so during the pause the
            // element sits at fromPoint. With speed 0.5, each move takes about 2 seconds.
            if(timeCounter >= 1f)
            {
                timeCounter = 0f;
                animState = MoveAnimState.MOVE_ANIM_TIMEOUT_STATE;
            }

            Vector3 position = Vector3.Lerp(fromPoint, finishPoint, timeCounter);
            timeCounter += Time.deltaTime * speed;

            myRectTr.position = position;
        }
        else if (animState == MoveAnimState.MOVE_ANIM_TIMEOUT_STATE)
        {
            timeOutCounter += Time.deltaTime;

            if (timeOutCounter >= timeOut)
            {
                timeOutCounter = 0f;
                animState = MoveAnimState.MOVE_ANIM_MOVE_STATE;
            }
        }
    }

    public void StartMove()
    {
        timeCounter = 0f;
        timeOutCounter = 0f;
        animState = MoveAnimState.MOVE_ANIM_MOVE_STATE;
    }
}
