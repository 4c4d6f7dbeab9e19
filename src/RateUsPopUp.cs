/*
 * Shows the rate-us popup: the player picks 1 to 5 stars, and Confirm opens the store page for
 * more than 3 stars or a feedback form otherwise. The popup then saves and closes after a short
 * wait. Later stores when the player postponed and closes at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopUp : BasePopupView {

	[SerializeField] List<Image> starButtons;
	[SerializeField] Sprite starSprite;
	[SerializeField] Button confirmButton;

    private bool onPause;

    public override ScreenType Type { get { return ScreenType.RateUs; } }

	protected override void PreviewSetup()
	{
		base.PreviewSetup ();
        onPause = false;
		InputManager.Instance.AddButtonToDisabledList ( confirmButton);
	}

    public void SetStars(int value)
    {
        // Lights the first value stars out of five, and expects at least five images in the list.
        // Example: value 3 sets indices 0 to 2 and clears 3 and 4.
        for (int i = 0; i < 5; i++)
        {
            if (i < value)
            {
                starButtons[i].overrideSprite = starSprite;
            }
            else
            {
                starButtons[i].overrideSprite = null;
            }
        }

        GameData.Get().stars = value;
       	
		// Confirm is usable only after at least one star is chosen.
		confirmButton.interactable = value > 0;
    }

    public void Confirm()
    {
        try
        {
            if (GameData.Get().stars > 3)
            {
                Application.OpenURL(RemoteConfig.Instance.googleStoreURL);
            }
            else
            {
                Application.OpenURL(RemoteConfig.Instance.googleFormURL);
            }
        }
        catch (Exception ex)
        {
            // A failed URL open is only logged, so the save and close still happen.
            Debug.LogError("Application.OpenURL failed due to " + ex.ToString());
        }
        GameData.Get().Save();

        StartCoroutine(CloseCoroutine());
    }

    public void Later()
    {
        GameData.Get().later = true;
        GameData.Get().laterTime = System.DateTime.Now;

        Close();
    }

    public static bool AttemptToShow()
    {
        return false;
    }

    IEnumerator CloseCoroutine()
    {
        // Waits three seconds, then waits again while the app is paused, for example while the
        // opened page is in front. Only then does the popup close.
        yield return GlobalActions._wait3Seconds;
        while(onPause)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }

        Close();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    private void OnApplicationPause(bool pause)
    {
        onPause = pause;
    }
}
