using UnityEngine;

/// <summary>
/// Has no fields and an empty Start, so it has no runtime effect.
/// </summary>
public class GameGUICamConfig : MonoBehaviour {

	// Use this for initialization
	void Start () {
    }
}
