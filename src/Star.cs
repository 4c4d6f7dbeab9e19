/*
 * Star image that plays its DOTween animation when displayed; DisplayDuration exposes that tween's
 * duration.
 */
using UnityEngine;
using DG.Tweening;

public class Star : BaseImageDisplayerElement
{

	[SerializeField]
	private DOTweenAnimation tween;

	public float DisplayDuration
	{
		get { return tween.duration; }
	}

	public override void Display()
	{
		if (!activeImg.enabled)
		{
			activeImg.enabled = true;
		}
		tween.DOPlay();
	}

}
