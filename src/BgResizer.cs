using UnityEngine;

public class BgResizer : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Camera cam = Camera.main;
        LogLog.Log("Main Cam aspect = " + cam.aspect);
        // Only landscape screens scale up, uniformly by the aspect, so 16:9 gives 1.78; portrait
        // keeps its scale.
        if (cam.aspect > 1)
        {
            transform.localScale = new Vector3(cam.aspect, cam.aspect, cam.aspect);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
