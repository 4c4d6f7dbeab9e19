/*
 * Base for UI elements that are shown or hidden by toggling the enabled flag of one serialized
 * image; subclasses override Display and Hide to change how.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseImageDisplayerElement : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected Image activeImg;

	[SerializeField]
	protected Image placeholderImg;

	#endregion

	#region Base methods

	public virtual void Display()
	{
		if (!activeImg.enabled)
		{
			activeImg.enabled = true;
		}
	}

	public virtual void Hide()
	{
		if (activeImg.enabled)
		{
			activeImg.enabled = false;
		}
	}

	#endregion

}
