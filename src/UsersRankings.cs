/*
 * Shows a ranking list from App42 Game results in an NGUI table, with a friends view and a world
 * view. Both Game objects are set from outside. While lastMode is NONE, Update polls every frame;
 * once the current mode's Game is present, it rebuilds the list and records that mode so the list
 * is not rebuilt again. The mode buttons and OnEnable reset lastMode to force a refill, and
 * waitingObject shows while data is absent and the matching Wait flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp.game;

public class UsersRankings : MonoBehaviour {
	public bool WaitForFriends = false;
	public bool WaitForGlobals = false;

	public GameObject userItemPrefab;

	public Mode currentMode = Mode.FRIENDS;
	public Mode lastMode;

	public GameObject[] buttons;
	public GameObject waitingObject;

	public enum Mode { FRIENDS, WORLD, NONE };
	
	/* internal vars */
	private Transform root_list;
	private UITable rootTable;
	
	/* To be initialized from outside */
	Game gameWorld;
	Game gameFriends;


	public Game GameFriends {
		get {
			return this.gameFriends;
		}
		set {
			gameFriends = value;
		}
	}
	public Game GameWorld {
		get {
			return this.gameWorld;
		}
		set {
			gameWorld = value;
		}
	}

	/// <summary>
	/// The list is always cleared first, so passing null just empties it. Scores appear as absolute
	/// values, so a stored -1500 shows as 1500, and entries without a profile appear as Anonymous.
	/// </summary>
	public void fillFromApp42Game(Game g){
		clearChildsInTransform (root_list);
		if (g == null)
			return;
		IList<Game.Score> scoreList = g.GetScoreList();
		foreach (Game.Score s in scoreList) {
			int score = Mathf.Abs((int)s.GetValue());
			string usename = "Anonymous";
			string iconUrl = null;
			if(s.facebookProfile!=null){
				usename = s.facebookProfile.name;
				iconUrl = s.facebookProfile.picture;
			}
			this.createUserItem(usename, score, iconUrl);
		}
		rootTable.Reposition ();
		rootTable.repositionNow = true;
	}

	public void btnShowWorld(){
		//UI signal, clear friends
		if (currentMode==Mode.FRIENDS)
			fillFromApp42Game (null);
		
		// The list is cleared only when leaving friends; in every case, setting lastMode to NONE
		// makes the next Update rebuild the list for the new mode.
		currentMode = Mode.WORLD;
		lastMode = Mode.NONE;

		this.animateModeButtons ();
	}

	public void btnShowFriends(){
		//UI signal, clear world
		if (currentMode==Mode.WORLD)
			fillFromApp42Game (null);

		currentMode = Mode.FRIENDS;
		lastMode = Mode.NONE;

		this.animateModeButtons ();
	}
	
	void Awake () {
		// Needs a child named root_list carrying a UITable, and an assigned waitingObject; without
		// them, these lines throw.
		this.root_list = transform.Find("root_list");
		this.rootTable = this.root_list.GetComponent(typeof(UITable)) as UITable;

		this.lastMode = Mode.NONE;
		waitingObject.SetActive (false);
	}

	/// <summary>
	/// Each time the panel is enabled, it returns to the friends view and refills on the next
	/// Update.
	/// </summary>
	void OnEnable(){
		LogLog.Warning ("enabling user rankings");
		this.lastMode = Mode.NONE;
		this.currentMode = Mode.FRIENDS;
		this.animateModeButtons ();
		waitingObject.SetActive (false);
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (this.lastMode == Mode.NONE) {
			switch (currentMode) {
				case Mode.FRIENDS:
					if(this.gameFriends!=null){
						this.fillFromApp42Game(gameFriends);
						this.lastMode = Mode.FRIENDS;
						waitingObject.SetActive(false);
					}else{
						if(WaitForFriends){
							waitingObject.SetActive(true);
						}else{
							waitingObject.SetActive(false);
						}
					}
					break;
				case Mode.WORLD:
					if(this.gameWorld!=null){
						this.fillFromApp42Game(gameWorld);
						this.lastMode = Mode.WORLD;
						waitingObject.SetActive(false);
					}else{
						if(WaitForGlobals){
							waitingObject.SetActive(true);
						}else{
							waitingObject.SetActive(false);
						}
					}
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// The prefab must have children named name, score and icon, holding UILabel, UILabel and
	/// UITexture; the scale is reset to 1 after parenting.
	/// </summary>
	void createUserItem(string userName, int userScore, string pictureUrl){
		GameObject neuUserItem = (GameObject)Instantiate (this.userItemPrefab);
		neuUserItem.transform.parent = this.root_list;
		neuUserItem.transform.localScale = new Vector3 (1, 1, 1);
		UILabel uiName = neuUserItem.transform.Find ("name").GetComponent (typeof(UILabel)) as UILabel;
		UILabel uiScore = neuUserItem.transform.Find ("score").GetComponent (typeof(UILabel)) as UILabel;
		UITexture uiTexture = neuUserItem.transform.Find ("icon").GetComponent (typeof(UITexture)) as UITexture;
		uiName.text = userName;
		uiScore.text = userScore.ToString();
		this.StartCoroutine(dlAndAssignIcon(pictureUrl, uiTexture));
	}

	private void clearChildsInTransform(Transform root){
		foreach (Transform child in root) {
			Destroy (child.gameObject);
		}
	}

	IEnumerator dlAndAssignIcon(string iconUrl, UITexture destTex){
		// A null or empty URL leaves the icon untouched. A cached texture skips the download, and
		// a fresh one is cached only when a destination exists. After a failed download, tex stays
		// null, so the icon is set to null.
		if (iconUrl != null && iconUrl != "") {
			Texture2D tex = IconsCache.get(iconUrl);
			if(tex==null){
				WWW iconWww = new WWW (iconUrl);
				yield return iconWww;
				if(iconWww.error==null || iconWww.error==""){
					LogLog.Log ("Set profile icon for url:" + iconUrl);
					if(destTex!=null){						
						tex = iconWww.texture;
						IconsCache.addIcon(iconUrl, iconWww.texture);
					}else{
						LogLog.Warning ("Missing destination texture for url:" + iconUrl);
					}
				}else{
					LogLog.Warning ("Could not download user profile icon: " + iconWww.error + "url:" + iconUrl);
				}
			}
			
			//always assign texture
			if(destTex!=null){
				destTex.mainTexture = tex;
			}else{
				LogLog.Warning ("Missing destination texture for url:" + iconUrl);
			}
		}
	}

	void animateModeButtons(){
		// Buttons are matched by a lower-case name containing friends or world. The matching
		// button pulses, and the rest stop and go back to scale 1 so no half-finished pulse
		// remains.
		string whosAnim = this.currentMode.ToString ().ToLower ();
		foreach (GameObject button in this.buttons) {
			if(button.name.ToLower().Contains(whosAnim)){
				button.GetComponent<Animation>().Play("scale_pulse_normal");
			}else{
				button.GetComponent<Animation>().Stop ();
				button.transform.localScale = new Vector3(1,1,1);
			}
		}
	}
}
