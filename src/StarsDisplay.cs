/*
 * Reveals stars one after another, waiting each star's tween duration, then waits an extra delay
 * and invokes an optional callback. Disabling the component stops the sequence and calls HideAll.
 */
using System;
using UnityEngine;
using System.Collections;

public class StarsDisplay : BaseImageDisplayController
{
	private Coroutine displayAnimationRoutine;

	public void Display(int starsToDisplay, float delayBeforeCallback = 0f, Action onDisplayFinished = null)
	{
		// The count is clamped to the element range: for example, 5 with 3 elements shows 3, and
		// -1 shows none.
		if (starsToDisplay > elems.Length)
			starsToDisplay = elems.Length;
		else if (starsToDisplay < 0)
			starsToDisplay = 0;

		for (int i = starsToDisplay; i < elems.Length; i++) 
		{
			elems[i].Hide();
		}

		displayAnimationRoutine = StartCoroutine(DisplayAnimation(starsToDisplay, delayBeforeCallback, onDisplayFinished));
	}

	protected override void OnDisable()
	{
		if (displayAnimationRoutine != null)
		{
			StopCoroutine(displayAnimationRoutine);
			displayAnimationRoutine = null;
		}
		HideAll();
	}

	private IEnumerator DisplayAnimation(int starsToDisplay, float delayBeforeCallback, Action onDisplayFinished)
	{
		for (int i = 0; i < starsToDisplay; i++)
		{
			elems[i].Display();
			// Each element is cast to Star to read its tween duration.
			yield return new WaitForSeconds(((Star)elems[i]).DisplayDuration);
		}
		yield return new WaitForSeconds(delayBeforeCallback);
		if (onDisplayFinished != null)
			onDisplayFinished();
		yield break;
	}
}
