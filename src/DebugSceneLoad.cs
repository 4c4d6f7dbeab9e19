using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugSceneLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The scene "start" must be in the build settings to load.
    /// </summary>
    public void GoToStart()
    {
        SceneManager.LoadScene("start");
    }
}
