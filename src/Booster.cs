/*
 * Drives the booster lifecycle through the shared GameManager state. Activate deactivates any
 * other active booster and returns its Price in carrots, then runs the subclass Preparation. On
 * success it registers itself as the active booster and tells InputManager to release game moves.
 * DoEvent runs the effect, then clears that state, destroys the booster and reports use to
 * analytics.
 */
using UnityEngine;
using rg;

public abstract class Booster
{
	//Variables
    
    UnityEngine.GameObject go = null;
	public UnityEngine.GameObject GO
	{
		get {
			return gameObjectRef;
		}
		set {
			gameObjectRef = value;
		}
	}
	private UnityEngine.GameObject gameObjectRef;

	public GameGrid Grid
	{
		get {
			return grid;
		}
		protected set {
			grid = value;
		}
	}
	private GameGrid grid;

	public GameMap Map
	{
		get {
			return map;
		}
		protected set {
			map = value;
		}
	}
	private GameMap map;

	public EBoosterType Type
	{
		get {
			return type;
		}
		protected set {
			type = value;
		}
	}
	private EBoosterType type;

	public bool IsActiveObjectNeeded
	{
		get {
			return isActiveObjectNeeded;
		}
		protected set {
			isActiveObjectNeeded = value;
		}
	}
	private bool isActiveObjectNeeded;

	protected UnityEngine.GameObject prefab;

	private bool needActiveObject = false;

	public virtual int Price
	{
		get {
			return price;
		}
		set {
			price = value;
		}
	}
	private int price;

	//Functions
	public bool Activate() //Activate the booster
	{
    	// Re-activating the booster that is already active skips the refund, so its price is not
    	// returned twice.
    	if(GameManager.Instance.ActiveBooster != this) {
    		if(GameManager.Instance.ActiveBooster != null) {
        		GameData.Get().ReceiveCarrots(GameManager.Instance.ActiveBooster.Price);
        		GameManager.Instance.ActiveBooster.Deactivate();
        	}
	    }
        if(Preparation()) {
        	GameManager.Instance.ActiveBooster = this;
			InputManager.Instance.InformToReleaseGameMoves(true);
        	return true;
        }
        else
		{
         	// If this booster was already active and preparation fails, this clears it from
         	// GameManager.
         	this.Deactivate();
         	return false;
		}
	}

	public virtual void Deactivate() //Deactivate the booster
	{
		// Guarded so a booster that is not active cannot clear another booster's state.
		if(GameManager.Instance.ActiveBooster == this) {
       		GameManager.Instance.ActiveBooster = null;
       		GameManager.Instance.ActiveObject = null;
       		InputManager.Instance.InformToReleaseGameMoves(false);
       	}
	}

	public void DoEvent()
	{
		this.DoEventImpl();
		// Runs after the effect, so GameManager still holds this booster while DoEventImpl
		// executes.
		this.Deactivate();
		this.DestroyBooster();
		rg.GameAnalytics.Instance.UseBooster(this.Type);
	}
	
	protected abstract bool Preparation(); //Do some preparation, if needed by the booster
	protected abstract void DoEventImpl(); //Do the booster
    public abstract bool IsEnabled(); //Is the booster available for activating?
	
	protected virtual void DestroyBooster()
	{
	}
   
}
