/*
 * Waits each frame until the UI view manager exists, shows its loading bar, then hides it once
 * isUpdateCompleted turns true, whichever coroutine sets it.
 */
using System.Collections;
using UnityEngine;

public partial class RemoteLevelsConfig
{
    private IEnumerator StartShowingLoadingBar()
    {
        while (UIViewManager.Instance == null)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }

        UIViewManager.Instance.ShowLoadingBar();
        
        while (!isUpdateCompleted)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }

        UIViewManager.Instance.HideLoadingBar();
    }
}
