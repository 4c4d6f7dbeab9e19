/*
 * Wraps one Text as a button caption: it exposes the string, tints it by interactable state and
 * shows or hides it by enabling the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonText:MonoBehaviour
{
	[SerializeField]
	private Text buttonText;

	[SerializeField]
	private Color interactableColor;

	[SerializeField]
	private Color notInteractableColor;

	public bool IsEnabled
	{
		get
		{
			return buttonText.enabled;
		}
	}
	public string Text
	{
		get 
		{
			return buttonText.text;
		}
		set
		{
			buttonText.text = value;
		}
	}

	public void SetInteractbleState(bool newState)
	{
		// Only the color follows the state; the text and sprite stay as they are.
		buttonText.color = newState ? interactableColor : notInteractableColor;
	}

	public void Display()
	{
		if (!buttonText.enabled)
		{
			buttonText.enabled = true;
		}
	}

	public void Hide()
	{
		if (buttonText.enabled)
		{
			buttonText.enabled = false;
		}
	}

}
