/*
 * Drives one frozen line part's visuals: a countdown digit chosen from a set of objects, a short
 * shake tween on the ice effect, and a melting animation or an instant hide.
 */
using UnityEngine;
using DG.Tweening;

public class FrozenLineEventController : GridEventController
{

    [SerializeField]
    private GameObject[] numbers;
    [SerializeField]
    private GameObject effect;

    private static readonly Vector3[] SHAKE_PATH = new Vector3[]
    {
        new Vector3(0.01f,0.01f, GridEvent.DEPTH),
        new Vector3(0.02f,0.01f, GridEvent.DEPTH),
        new Vector3(0.03f,0,     GridEvent.DEPTH),
        new Vector3(0.01f,-0.01f,GridEvent.DEPTH),
        new Vector3(-0.01f, -0.03f,   GridEvent.DEPTH),
        new Vector3(0,0,    GridEvent.DEPTH)
    };

    private const float SHAKE_DURATION = 0.75f;

    public void SetNumber(int num)
    {
        if (numbers == null)
        {
            return;
        }

        // Counts above the number of digit objects clamp to the last one. For example, num 3
        // activates only numbers[2], and 0 or less hides them all.
        num = num > numbers.Length ? numbers.Length : num;

        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i].SetActive(num > 0 ? i == (num - 1) : false);
        }
    }

    public void ShakeIce()
    {
        effect.transform.DOLocalPath(GetShakePath(), SHAKE_DURATION, PathType.Linear, PathMode.Full3D, 10);
    }

    public Vector3[] GetShakePath()
    {
        return SHAKE_PATH;
    }

    public void IceMelting(bool isAnimated = true)
    {
        if (!isAnimated)
        {
            effect.SetActive(false);
        }
        else
        {
            // Plays the tween with id Ice_melting on the first DOTweenAnimation found on this
            // object or its children.
            GetComponentInChildren<DOTweenAnimation>().DOPlayById("Ice_melting");
        }
    }

    public void ShowIce()
    {
        effect.SetActive(true);
        GetComponentInChildren<DOTweenAnimation>().DORewind();
    }

}
