/*
 * Restyles one button icon for the interactable or not-interactable state by color, by sprite or
 * by both, as the serialized mode picks. Unlike the base class, it shows and hides by activating
 * the image's game object rather than enabling the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonIcon:BaseImageDisplayerElement
{
	[SerializeField]
	private IconChangeMode stateChangeMode;

	[SerializeField]
	private Sprite interactableSprite;

	[SerializeField]
	private Sprite notInteractableSprite;

	[SerializeField]
	private Color interactableColor;

	[SerializeField]
	private Color notInteractableColor;

	[SerializeField]
	private bool alwaysVisible = false;


	public bool IsEnabled
	{
		get
		{
			// Reads activeInHierarchy, so this is false while any parent is inactive, even after
			// Display.
			return activeImg.gameObject.activeInHierarchy;
		}
	}

	public void SetInteractbleState(bool newState)
	{
		switch (stateChangeMode) 
		{
		case IconChangeMode.Color:
			activeImg.color = newState ? interactableColor : notInteractableColor;
			break;
		case IconChangeMode.Sprite:
			activeImg.sprite = newState ? interactableSprite : notInteractableSprite;
			break;
		case IconChangeMode.SpriteAndColor:
			activeImg.sprite = newState ? interactableSprite : notInteractableSprite;
			activeImg.color = newState ? interactableColor : notInteractableColor;

			break;
		// Any other mode value leaves the image unchanged.
		default:
			break;
		}
	}

	public override void Display()
	{
		if (!activeImg.gameObject.activeInHierarchy)
		{
			activeImg.gameObject.SetActive(true);
		}
	}

	public override void Hide()
	{
		// The icon's own flag, so a hide under an inactive parent still holds once it is active.
		if (activeImg.gameObject.activeSelf && !alwaysVisible)
		{
			activeImg.gameObject.SetActive(false);
		}
	}
	 
}
