/*
 * Moves the object's local position along a fixed linear diamond path that starts and ends at the
 * origin. The tween starts in Start, takes duration seconds per lap and repeats without end.
 */
using UnityEngine;
using DG.Tweening;

public class HeroBodyController : MonoBehaviour 
{
	public float duration = 1f;

	public HeroBodyController()
	{
	}

	// Use this for initialization
	void Start () 
	{
		DoMovement ();
	}

	private void DoMovement()
	{
		// Since the path ends where it starts, each repeat continues seamlessly.
		this.transform.DOLocalPath (movement, duration, PathType.Linear, PathMode.Full3D, 10).SetLoops (-1);
	}

	private static readonly Vector3[] movement = new Vector3[]
	{
		new Vector3 (0f, 0f),
		new Vector3 (50f, 50f),
		new Vector3 (100f, 100f), 
		new Vector3 (150f, 50f), 
		new Vector3 (200f, 0f), 
		new Vector3 (150f, -50f), 
		new Vector3 (100f, -100f), 
		new Vector3 (50f, -50f), 
		new Vector3 (0f, 0f), 
	};
}
