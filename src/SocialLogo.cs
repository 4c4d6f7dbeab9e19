/*
 * Shows logo only on the clicksToLogo-th click; every other click, later ones included, hides it.
 */
using UnityEngine;

public class SocialLogo : MonoBehaviour {
	public GameObject logo;
	public int clicksToLogo;

	private int cnt;

	void Start () {
		this.cnt = 0;
	}
	
	public void OnMouseDown(){
		cnt++;
		if(logo!=null && cnt==clicksToLogo){
			logo.SetActive(true);
		}else if(logo!=null){
			logo.SetActive(false);
		}
	}
}
