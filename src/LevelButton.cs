/*
 * Shows a level button whose frame colour, and optionally its checkmark, reflect whether the level
 * is passed. It also switches itself off while it is far from the vertical centre. Each frame,
 * Update reads the world y of the cached transform. Leaving the -1..1 band disables the widget and
 * deactivates every child, and coming back into the band turns them all on again.
 */
using UnityEngine;

public class LevelButton: MonoBehaviour
{
	
	public int levelId;
	
	public bool showCheckmark = false;
	public Color passedColor;
	public Color notPassedColor;
	public UISprite sprFrame;
	public UISprite sprCheckmark;
	public UILabel lblNumber;
	private UIRoot uiRoot;
	private float uiRootHeight;
	private float uiRootHeightHalf;
	
	private UIWidget thisWidget = null;
	private Transform cachedTransform = null;
	
	/// <summary>
	/// The widget and transform are cached once here because Update reads them every frame.
	/// </summary>
	void Awake()
	{
		thisWidget = this.GetComponent(typeof(UIWidget)) as UIWidget;
		cachedTransform = this.transform;
	}
	
	/// <summary>
	/// The checkmark follows passed only when showCheckmark is set. The frame colour always follows
	/// passed.
	/// </summary>
	public void setPassed(bool passed)
	{
		if (showCheckmark) {
			if (passed)
				sprCheckmark.gameObject.SetActive(true);
			else
				sprCheckmark.gameObject.SetActive(false);
		} else {
				
		}
		if (passed) {
			sprFrame.color = passedColor;
		} else {
			sprFrame.color = notPassedColor;
		}
	}
	
	void Update()
	{
		Vector3 position = cachedTransform.position;
		
		// A world y above 1 or below -1 (for example 1.3 or -2) counts as off screen, while
		// exactly 1 or -1 still counts as visible.
		if (position.y > 1f || position.y < -1f) {
			// The first child's active flag records the current state, so the toggle runs once per
			// transition instead of every frame. This needs at least one child, because
			// GetChild(0) throws on a childless transform.
			if (cachedTransform.GetChild(0).gameObject.activeSelf) {
				//самое главное - не даем update всего виджета, когда он скрыт. это значительно снижает лаги при скроллинге
				thisWidget.enabled = false;
				foreach(Transform child in transform) {
					child.gameObject.SetActive(false);
			    }
			}
			
		} else {
			if (!cachedTransform.GetChild(0).gameObject.activeSelf) {
				thisWidget.enabled = true;
				foreach(Transform child in transform) {
					child.gameObject.SetActive(true);
			    }
			}
		}
	}
	
	public void setNumber(int num)
	{
		lblNumber.text = string.Format("{0}", num);
	}
	
	public void setUiRoot(UIRoot uiRoot)
	{
		this.uiRoot = uiRoot;
		uiRootHeight = uiRoot.manualHeight;
		uiRootHeightHalf = uiRootHeight * 0.5f;
		
	}
	
	private void xxOnBecameVisible()
	{
		this.enabled = true;
		gameObject.SetActive(true);
	}

	private void xxOnBecameInvisible()
	{
		this.enabled = false;
		gameObject.SetActive(false);
	}
}
