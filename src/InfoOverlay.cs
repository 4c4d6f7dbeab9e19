/*
 * Shows a modal overlay in one of three modes: a waiting spinner with no close button, a dialog
 * with a close button, or a message that hides itself after a timeout. Every mode goes through
 * show, which plays the appear animation only when the object was inactive. Every close goes
 * through hide, whose animation callback deactivates the object. While the close button is hidden,
 * Update counts the time shown and forces a hide once timeoutForAutoClose has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using rg;

public class InfoOverlay : MonoBehaviour 
{

	//Controls
	public GameObject closeBtn = null;
	public GameObject waitWheel = null;
	public UILabel mainMessage = null;
	/// <summary>
	/// Seconds, counted only while the close button is hidden, so dialog mode never closes itself.
	/// </summary>
	public float timeoutForAutoClose = 20.0F;

	private float timeOnShow = 0.0F;
	/// <summary>
	/// Set when Update starts an auto-close, so it is not requested again every frame until the
	/// hide animation's callback clears it.
	/// </summary>
	private bool requestedHide = false;

	// Use this for initialization
	void Start () 
	{
		UIPlayTween closeBtnTween = closeBtn.GetComponent(typeof(UIPlayTween)) as UIPlayTween;
		// The close button's tween finishing, not the click itself, triggers hide, so the button's
		// own animation plays first.
		closeBtnTween.onFinished.Add(new EventDelegate(onCloseBtn)); 
	}

	void Update()
	{
		if (gameObject.activeSelf && !closeBtn.activeSelf)
		{
			timeOnShow += Time.deltaTime;
			if (timeOnShow > timeoutForAutoClose && !requestedHide)
			{
				requestedHide = true;
				hide();
			}

		}
	}

	void onCloseBtn()
	{
		hide();
	}

	public void setWaiting()
	{
		show();
		waitWheel.SetActive(true);
		closeBtn.SetActive(false);
		mainMessage.gameObject.SetActive(true);
		mainMessage.text = Loc.Get("MSG_WAITING");
	}

	public void setDialogMode(string message)
	{
		show();
		waitWheel.SetActive(false);
		closeBtn.SetActive(true);
		mainMessage.text = message;
	}

	public void setMessageAndHide(string message, float timeout = 3.0F)
	{
		show();
		waitWheel.SetActive(false);
		closeBtn.SetActive(false);
		mainMessage.text = message;
		StartCoroutine(hideAfterTime(timeout));
	}

	IEnumerator hideAfterTime(float t)
	{
		yield return new WaitForSeconds(t);
		hide();
	}

	public void show()
	{
		// Returning early keeps an overlay that is already visible from replaying its appear
		// animation and from resetting its auto-close timer.
		if (gameObject.activeSelf)return;
		gameObject.SetActive(true);
		// Each showing counts its own time to the auto-close.
		timeOnShow = 0.0F;
		StartCoroutine(gameObject.GetComponent<Animation>().Play("wait_overlay_appear", false, delegate() {}));
	}

	public void hide()
	{
		if (!gameObject.activeSelf) return;
		//hide with animation
		StartCoroutine(gameObject.GetComponent<Animation>().Play("wait_overlay_hide", false, delegate() {
			gameObject.SetActive(false);
			requestedHide = false;
		}));
	}

	//refreshes panel in which overlay is placed, so any widgets are repositioned to real pixels
	//used for the menu screen, because firs time Widgets inside the panel is invalid because panel is invisible or not rendered
	public void refreshPanel()
	{
		UIPanel panel = GetComponent(typeof(UIPanel)) as UIPanel;
		panel.Invalidate(true);
	}

}
