/*
 * Satisfies IHeroAnimationController with no animation: it always reports idle and ignores idle
 * and movement requests.
 */
using UnityEngine;
using rg;


public class RocketHeroAnimationController : MonoBehaviour, IHeroAnimationController
{    

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool IsInIdle()
	{
		return true;
	}

	public void StartIdle(){}

	public void StartMovement(bool isUp){}
}
