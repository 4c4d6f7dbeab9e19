/*
 * Flaps a bat's wings by showing one frame from each wing list at a time and stepping to the next
 * frame every 0.05 seconds, forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatAnimationController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] wingsRight;
    [SerializeField]
    private GameObject[] wingsLeft;

    private int curWing;
    private int lastWing;

    void Start()
    {
        curWing = 0;
        // lastWing starts one behind curWing. With three frames, the first step shows 0 and hides
        // 2, and the next shows 1 and hides 0. wingsLeft needs at least as many entries as
        // wingsRight.
        lastWing = wingsRight.Length - 1;

        StartCoroutine(RunAnimation());
    }

    IEnumerator RunAnimation()
    {
        while (true)
        {
            wingsRight[lastWing].SetActive(false);
            wingsRight[curWing].SetActive(true);

            wingsLeft[lastWing].SetActive(false);
            wingsLeft[curWing].SetActive(true);

            ++lastWing;
            ++curWing;

            if (lastWing == wingsRight.Length) lastWing = 0;
            if (curWing == wingsRight.Length) curWing = 0;

            yield return new WaitForSeconds(0.05f);
        }
    }
}
