/*
 * Shows the settings popup, where on/off toggle pairs mirror the music, sound and vibration flags
 * kept in GameData. PreviewSetup copies the stored flags into both toggles of each pair, then
 * hooks only the On toggles to handlers that write the flag back. The popup also offers quitting
 * through a confirm screen and restoring purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class SettingsScreenView : BasePopupView
{
    [SerializeField]
    private Toggle m_MusicOnToggle = null;
    [SerializeField]
    private Toggle m_SoundOnToggle = null;
    [SerializeField]
    private Toggle m_VibrationOnToggle = null;
    [SerializeField]
    private Toggle m_MusicOffToggle = null;
    [SerializeField]
    private Toggle m_SoundOffToggle = null;
    [SerializeField]
    private Toggle m_VibrationOffToggle = null;


    /// <summary>
    /// The stored int flag reads as on only when it equals 1, so 0 or any other value, such as 2,
    /// shows as off.
    /// </summary>
    private bool MusicState
    {
        get { return GameData.Get().musicEnabled == 1; }
        set { GameData.Get().SetMusicEnabled(value); }
    }

    private bool SoundState
    {
        get { return GameData.Get().sfxEnabled == 1; }
        set { GameData.Get().SetSFXEnabled(value); }
    }

    private bool VibrationState
    {
        get { return GameData.Get().vibrationEnabled == 1; }
        set { GameData.Get().SetVibrationEnabled(value); }
    }


    public override ScreenType Type
    {
        get { return ScreenType.Settings; }
    }


    public void OnMusicStateChange (bool state)
    {
        // Toggle events are ignored while the popup is not active in the hierarchy, and nothing is
        // written when the flag already holds the requested value.
        if (gameObject.activeInHierarchy && MusicState != state)
        {
            MusicState = state;
        }
    }

    public void OnSoundStateChange (bool state)
    {
        if (gameObject.activeInHierarchy && SoundState != state)
        {
            SoundState = state;
        }
    }

    public void OnVibrationStateChange (bool state)
    {
        if (gameObject.activeInHierarchy && VibrationState != state)
        {
            VibrationState = state;
        }
    }

	protected override void PreviewSetup ()
	{
        base.PreviewSetup ();

        // Listeners are cleared first so that repeated previews do not stack duplicate handlers.
        // The isOn writes below run with no handler attached, so they do not write back to
        // GameData.
        m_MusicOnToggle.onValueChanged.RemoveAllListeners ();
        m_SoundOnToggle.onValueChanged.RemoveAllListeners ();
        m_VibrationOnToggle.onValueChanged.RemoveAllListeners ();
        m_MusicOnToggle.isOn = MusicState;
        m_SoundOnToggle.isOn = SoundState;
        m_VibrationOnToggle.isOn = VibrationState;
        m_MusicOffToggle.isOn = !MusicState;
        m_SoundOffToggle.isOn = !SoundState;
        m_VibrationOffToggle.isOn = !VibrationState;
        m_MusicOnToggle.onValueChanged.AddListener (OnMusicStateChange);
        m_SoundOnToggle.onValueChanged.AddListener (OnSoundStateChange);
        m_VibrationOnToggle.onValueChanged.AddListener (OnVibrationStateChange);
	}

	public void ApplicationQuit()
	{
		// The assignment expression stores the quit lambda in ConfirmAction and also passes that
		// same lambda as the argument.
		UIViewManager.Instance.PrepareConfirmView(true, Loc.Get("CONFIRM_QUIT"), UIViewManager.Instance.ConfirmAction = () => Application.Quit());
		UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
	}

	public void RestorePurchases()
	{
		Purchaser.Instance.RestorePurchases();
	}

    public override void Close ()
    {
        base.Close ();
        // If no object carries this tag, closing still completes and no button is touched.
        GameObject go = GameObject.FindGameObjectWithTag ("MapPane_SettingsButton");
        if (go != null)
        {
            go.GetComponent<Button> ().interactable = true;
        }
    }

    public override void SafeClose ()
    {
        Close ();
    }

}
