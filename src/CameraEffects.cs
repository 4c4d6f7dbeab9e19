/*
 * Drives the camera blur through named Animation clips, picking the lighter clips when the shared
 * static simplifedBlur flag is set, and hides the child black overlay on wake.
 */
using UnityEngine;
using System.Collections;

public class CameraEffects : MonoBehaviour 
{
    private Blur cameraBlur;
    GameObject blackOverlay;

    const float EFFECT_BLUR_SIZE = 4f;

    string blurFadeInAnim = "blur_fade_in";
    string blurFadeOutAnim = "blur_fade_out";
    string simpleFadeInAnim = "sblur_fade_in";
    string simpleFadeOutAnim = "sblur_fade_out";

    public static bool simplifedBlur = false;

	void Awake ()
	{
		blackOverlay = transform.Find ("black_overlay").gameObject;
		blackOverlay.SetActive (false);
	}

    void Start()
    {
        cameraBlur = GetComponent(typeof(Blur)) as Blur;
    }


    public void enableBlur()
    {
        StartCoroutine(GetComponent<Animation>().Play(simplifedBlur ? simpleFadeInAnim : blurFadeInAnim, false, null));
    }

    public void disableBlurSmooth(float time)
    {
        GetComponent<Animation>().Play(simplifedBlur ? simpleFadeOutAnim : blurFadeOutAnim);
    }

    /// <summary>
    /// Lowers blurSize linearly from 4 to 0 over t seconds, then disables the blur. With t of 2,
    /// after 1 second it is 4 × 1 / 2 = 2. A t of zero or less does nothing.
    /// </summary>
    IEnumerator fadeOutBlurInTime(float t)
    {
        if (t > 0)
        {


            float tc = t;
            while (tc > 0)
            {
                tc -= Time.deltaTime;
                cameraBlur.blurSize = EFFECT_BLUR_SIZE * tc / t;
                yield return GlobalActions._waitForEndOfFrame;
            }
            cameraBlur.blurSize = 0f;
            cameraBlur.enabled = false;
        }
    }




}
