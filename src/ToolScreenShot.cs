using UnityEngine;

public class ToolScreenShot : MonoBehaviour
{
	int screenNum = 0;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			Debug.Log("ScreenShot");
			// Three shots per press with supersize factors 0, 1 and 2. Key L also switches
			// language in HiResScreenShots.
			ScreenCapture.CaptureScreenshot("screenshot_" + screenNum++ +" 0.png",0);
			ScreenCapture.CaptureScreenshot("screenshot_" + screenNum++ +" 1.png",1);
			ScreenCapture.CaptureScreenshot("screenshot_" + screenNum++ +" 2.png",2);
		}
	}
}
