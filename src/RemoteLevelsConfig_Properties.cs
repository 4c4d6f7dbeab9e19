/*
 * Declares the state shared by the RemoteLevelsConfig parts: the singleton, the loading bar,
 * Inspector-set strings that build the server URL and file names, and the flags that coordinate
 * the update coroutines.
 */
using UnityEngine;

public partial class RemoteLevelsConfig
{
    #region Fields
    
    #region Private static fields
    private static RemoteLevelsConfig instance = null;
    #endregion

    #region Private fields
    private LoadingBarViewPopups loadingBar;
    #endregion

    #region Public fields
    public string url = "";
    public string chinaUrl = "";
    public string levelsPrefixName = "";
    public string levelsIdFormat = "";
    public string levelsSuffixName = "";
    public string versionFilename = "";
    public string token = "";
    public string zipName = "";
    public int levelsToLoad = 0;
    #endregion

    #region Private fields
    /// <summary>
    /// Starts true so Update begins the first run; IsUpdateStarted reports its negation.
    /// </summary>
    private bool isUpdateCompleted = true;
    /// <summary>
    /// Set by WaitForRemoteConfigCoroutine when its wait ends; CheckInternetCoroutine waits for it.
    /// </summary>
    private bool isWaitCoroutineCompleted = false;
    private bool isInited = false;

    private bool isZipDownloadStarted = false;
    #endregion
    #endregion

    #region Properties

    #region Static properties
    public static RemoteLevelsConfig Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    #region Public properties
    public bool IsUpdateStarted
    {
        get
        {
            return !isUpdateCompleted;
        }
    }

    public string CurrentLevelsUrl
    {
        get
        {
            return chinaUrl;
        }
    }
    #endregion

    #endregion

}
