/*
 * Sets a roughly ten-second deadline for the level update. After the URL wait ends, it waits up to
 * ten one-second steps; if the update is still running while offline or before any zip progress,
 * it shows the no-internet notice, marks the run done and stops both update coroutines. The URL
 * wait itself polls up to 40 times at 0.25 seconds, ten seconds in all, and ends the run the same
 * way.
 */
using System.Collections;
using UnityEngine;

public partial class RemoteLevelsConfig
{
    #region Properties
    public bool IsInitialized
    {
        get
        {
            return isInited;
        }
    }
    #endregion

    #region NoInternet connection
    private IEnumerator CheckInternetCoroutine()
    {
        while (!isWaitCoroutineCompleted)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }

        // Leaves early once the update completes; for example, finishing after 3 seconds skips the
        // remaining seven waits.
        for (int i = 0, iMax = 10; (i < iMax) && !isUpdateCompleted; i++)
        {
            yield return GlobalActions._wait1Second;
        }

        if (!isUpdateCompleted && ((Application.internetReachability == NetworkReachability.NotReachable) || !isZipDownloadStarted))
        {
            NoInternetConnectionView.Instance.Show();

            isUpdateCompleted = true;
            isInited = true;

            // Both were started by name, so they stop by name.
            StopCoroutine("StartUpdateProcess");
            StopCoroutine("LoadAndCacheLevels");
        }

        yield break;
    }

    private IEnumerator WaitForRemoteConfigCoroutine()
    {
        isWaitCoroutineCompleted = false;
        int maximalTimeout = 40, currentTimeout = 0;

        while (string.IsNullOrEmpty(CurrentLevelsUrl) && (currentTimeout < maximalTimeout))
        {
            currentTimeout++;

            yield return GlobalActions._wait0dot25Second;
        }


        if (currentTimeout >= maximalTimeout)
        {
            // No URL came: the run ends here with the notice, as when the no-internet check fires,
            // since that check is started only after this wait.
            NoInternetConnectionView.Instance.Show();
            isUpdateCompleted = true;
            isInited = true;

            StopCoroutine("StartUpdateProcess");
            StopCoroutine("LoadAndCacheLevels");
        }

        isWaitCoroutineCompleted = true;

        yield break;
    }
    #endregion
}
