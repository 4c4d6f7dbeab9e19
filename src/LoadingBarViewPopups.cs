/*
 * Loading bar for popups that blocks input through InputManager while shown. It keeps its parent
 * across scene loads and can show a percentage next to a description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBarViewPopups: LoadingBarView
{

	private static LoadingBarViewPopups _popupInstance;

	[SerializeField]
	private Text m_textDescription;

	[SerializeField]
	private Text m_textLoadingPercents;

	private bool blockedInput;

	public void Awake()
	{
		DontDestroyOnLoad(transform.parent);
		blockedInput = false;

		_popupInstance = this;
		foreach (Image item in m_Indicators)
		{
			Color tmpColor = item.color;
			tmpColor.a = 0;
			item.color = tmpColor;
		}

	}

	public static LoadingBarViewPopups InstancePopup
	{
		get
		{
			return _popupInstance;
		}
	}

	private void OnDestroy()
	{
		StopAllCoroutines();

		// Re-enables input if the bar is destroyed while still blocking it, so input isn't left
		// disabled.
		if (blockedInput)
			InputManager.Instance.EnableInput();

	}

	public override void Show()
	{
		// A nested Show only adds to the count, so input is disabled once, on the first Show.
		if (IsShown)
		{
			++ShownCount;
			return;
		}

		blockedInput = true;
		InputManager.Instance.DisableInput();
		base.Show();
		gameObject.SetActive(true);
	}

	public void ShowLoadingPercents(int percent)
	{
		m_textDescription.gameObject.SetActive(true);
		m_textLoadingPercents.gameObject.SetActive(true);

		m_textLoadingPercents.text = string.Format("{0}%", percent);
	}
	public void HideLoadingPercents()
	{
		m_textDescription.gameObject.SetActive(false);
		m_textLoadingPercents.gameObject.SetActive(false);
	}

	public void SetDescription(string description)
	{
		m_textDescription.text = description;
	}

	public override void Hide()
	{

		if (!IsShown)
			return;


		--ShownCount;

		// Input returns only when the last matching Hide brings the count to zero.
		if (IsShown)
			return;

		StopAllCoroutines();
		gameObject.SetActive(false); 
		InputManager.Instance.EnableInput();
		blockedInput = false;
	}

 
}
