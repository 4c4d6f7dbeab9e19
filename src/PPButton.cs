/*
 * Button wrapper that keeps its icons and caption in step with the Button's interactable flag, and
 * can set the caption while showing or hiding every icon.
 */
using UnityEngine;
using UnityEngine.UI;
	
public class PPButton:MonoBehaviour
{
	[SerializeField]
	protected Button button;
	public bool Interactable
	{
		get
		{
			return button.interactable;
		}
		set
		{
			button.interactable = value;
			// Setting this property restyles icons and caption through ChangeState; writing
			// button.interactable directly would skip that step.
			ChangeState(value);
		}
	}

	[SerializeField]
	protected ButtonText buttonCaption;

	[SerializeField]
	protected ButtonIcon[] icons;

	protected virtual void ChangeState(bool newState)
	{
		int iconsAmount = icons.Length;
		for (int i = 0; i < iconsAmount; i++)
		{
			icons[i].SetInteractbleState(newState);
		}
		if (buttonCaption != null)
		{
			buttonCaption.SetInteractbleState(newState);
		}
	}

	public virtual void SetCaption(string caption, bool hideIcon = false)
	{
		if (buttonCaption == null)
		{
			Debug.LogWarning("Missing reference on button text component");
			return;
		}
		buttonCaption.Text = caption;
		// With the default hideIcon of false, every icon is displayed.
		SwitchIconDisplay(hideIcon);	
	}

	private void SwitchIconDisplay(bool hide)
	{
		if (hide)
		{
			for (int i = 0; i < icons.Length; i++) 
			{
				icons[i].Hide();
			}
		}
		else
		{
			for (int i = 0; i < icons.Length; i++) 
			{
				icons[i].Display();
			}
		}
	}
}
