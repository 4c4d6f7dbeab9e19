/*
 * Ties one booster button to its booster logic and carrot price. Awake picks the logic from the
 * serialized type, shows the price and wires the click. A start coroutine then waits for the game
 * managers, subscribes ResolveEnabledStatus to move-complete and booster-completed events, and
 * registers with InputManager. A click either cancels the active booster with a refund, or
 * activates it and charges carrots only when activation succeeds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoosterController : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text m_priceTextField;
	[SerializeField]
	private EBoosterType m_boosterType = EBoosterType.Unknown;

    /// <summary>
    /// While true, the button stays non-interactable whatever the logic reports; only the
    /// two-argument ResolveEnabledStatus with swapHoldStatus true changes it.
    /// </summary>
    private bool m_isHoldDisabled = false;

    private Booster _booster;

    private void Awake()
    {
        // Every listed type costs 1 carrot; Unknown or unlisted types return here, leaving Logic
        // null, the price text untouched and no click listener.
        switch(this.m_boosterType)
        {
            case EBoosterType.FrostX1:
                this.Logic = new FrostX1Booster();
                this.Logic.Price = 1;
                break;
            case EBoosterType.Chameleon:
                this.Logic = new ChameleonBooster();
                this.Logic.Price = 1;
                break;
            case EBoosterType.Demolisher:
                this.Logic = new DemolisherBooster();
                this.Logic.Price = 1;
                break;
            case EBoosterType.Undo:
                this.Logic = new UndoBooster();
                this.Logic.Price = 1;
                break;
            default:
                return;
        }

        if (this.m_priceTextField == null)
        {
            m_priceTextField = gameObject.GetComponentInChildren<UnityEngine.UI.Text>();
        }

        if (this.m_priceTextField != null)
        {
            if(this.Logic != null)
            {
                this.m_priceTextField.text = this.Logic.Price.ToString();
            }
        }

        // The listener goes on the first Button in this object or its children, whereas
        // ResolveEnabledStatus toggles the Button on this object.
        gameObject.GetComponentInChildren<Button>().onClick.AddListener(OnBoosterClick);
        this.m_isHoldDisabled = false;
    }

    private void Start()
    {
        StartCoroutine(InitAtStartCoroutine());
    }

    private IEnumerator InitAtStartCoroutine()
    {
        while (true)
        {
            // Checked once per end of frame; the subscriptions and registration happen once, then
            // the status is resolved after one more wait.
            if(GameManager.Instance != null && GameGrid.Instance != null && GameManager.Instance.gTimer != null)
            {
                GameGrid.Instance.OnMoveComplete += this.ResolveEnabledStatus;
                GameManager.Instance.onBoosterCompletedEvent += this.ResolveEnabledStatus;
                InputManager.Instance.RegisterBooster(this);

                yield return GlobalActions._wait1Second;

                ResolveEnabledStatus();
                yield break;
            }
            yield return GlobalActions._waitForEndOfFrame;
        }
    }

    public void ResolveEnabledStatus()
    {
        this.ResolveEnabledStatus(false, false);
    }

    /// <summary>
    /// Example: ResolveEnabledStatus(true) sets the hold and disables the button; later no-argument
    /// calls keep the hold, so the button stays disabled until ResolveEnabledStatus(false) clears
    /// it.
    /// </summary>
    public void ResolveEnabledStatus(bool disableAnyway, bool swapHoldStatus = true)
    {
        if(swapHoldStatus)
        {
            this.m_isHoldDisabled = disableAnyway;
        }
        bool isEnabled = this.m_isHoldDisabled ? false : this.IsEnabled;
        this.GetComponent<Button>().interactable = isEnabled;
    }

    public bool IsActive
    {
        get 
        {
            if (this.Logic == null)
            {
                return false;
            }
            return (GameManager.Instance.ActiveBooster == this.Logic);
        }       
    }

    public Booster Logic
    {
        get
        {
            return this._booster;
        }
        set
        {
            this._booster = value;
        }
    }

	public EBoosterType Type
	{
		get
		{
			return this.m_boosterType;
		}
	}

    public void OnBoosterClick()
    {
        if(!this.IsEnabled || GameManager.Instance.CurrentState != GameManager.State.RUNNING)
        {
            return;
        }

        // This tutorial step is registered before the carrot balance is checked.
        if(   this.Type == EBoosterType.Demolisher
           && TutorialManager.Instance != null
           && TutorialManager.Instance.IsStepCompleted(TutorialStep.ActivateBomb) == false)
        {
            TutorialManager.Instance.RegisterStep(TutorialStep.ActivateBomb, stepOneTime: false);
        }

        if (this.Logic == null)
        {
            throw new System.NotImplementedException("No logic for booster type " + this.m_boosterType);
        }
        else if(this.IsActive)
        {
            // Clicking the active booster cancels it and refunds its price.
            SFX.ClickMenu();
            this.Logic.Deactivate();
            GameData.Get().ReceiveCarrots(this.Logic.Price);
            ResolveEnabledStatus();
        }
        else if(GameData.Get().Carrots - this.Logic.Price >= 0)
        {
			// Example: 1 carrot and price 1 give 0, which passes; 0 carrots give -1 and the click
			// does nothing. Carrots are spent only if Activate returns true.
			if(this.Logic.Activate())
			{
				GameData.Get().SpendCarrots(this.Logic.Price);
                if(StatsPanelView.Instance != null)
                {
                    StatsPanelView.Instance.DoCarrotAnimation(this.gameObject);
                }
                ResolveEnabledStatus();
			}
            return;
        }        
    }

    /// <summary>
    /// False when Awake set no logic for this type (Unknown or unlisted).
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return Logic != null && Logic.IsEnabled();
        }
    }

    private void OnDestroy()
    {
        InputManager.Instance.UnRegisterBooster(this);
    }
}
