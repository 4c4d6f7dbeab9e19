using UnityEngine;

/// <summary>
/// A hero animation controller that does nothing and always reports idle.
/// </summary>
public class BalloonHeroAnimationController : MonoBehaviour, IHeroAnimationController
{
	public BalloonHeroAnimationController()
	{}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Always idle, so StartMovement is the only call it can get.
	/// </summary>
	public bool IsInIdle()
	{
		return true;
	}

	public void StartIdle()
	{
	}

	public void StartMovement(bool isUp) 
	{
	}
}
