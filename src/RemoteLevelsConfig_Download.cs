/*
 * Checks the level server's version number and, when it is higher than the stored one, downloads a
 * zip of levels into the temporary cache and extracts it into persistent data, where GetLevel
 * later reads each level as JSON. UpdateAllLevels starts StartUpdateProcess, which waits for a
 * URL, starts the no-internet check, polls each frame for the asynchronous version reply and then
 * runs LoadAndCacheLevels. The flags isUpdateCompleted, isInited and isZipDownloadStarted are
 * shared with the loading bar and no-internet coroutines, which read them to decide when to hide
 * the bar or end the run.
 */
using System.Collections;
using System.Net;
using System.Text;
using Ionic.Zip;
using Newtonsoft.Json;
using UnityEngine;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Reflection;

public partial class RemoteLevelsConfig
{
    #region Public methods
    public void UpdateAllLevels()
    {
        // Both coroutines run side by side; the loading bar one stays up until isUpdateCompleted
        // turns true. The update is started by name, so the no-internet check can stop it.
        StartCoroutine("StartUpdateProcess");
        StartCoroutine(StartShowingLoadingBar());
    }

	/// <summary>
	/// Rejects at once on a host name mismatch or an absent certificate. For other policy errors,
	/// the chain is rebuilt for each status entry other than RevocationStatusUnknown, with online
	/// revocation checks over the whole chain, a one-minute fetch timeout, and unknown revocation
	/// ignored for the authority and end certificates; any failed rebuild makes the result false.
	/// With no errors it returns true.
	/// </summary>
	public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		bool isOk = true;
		if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) {
			return false;
		}
		if (sslPolicyErrors != SslPolicyErrors.None) {
			for (int i = 0; i < chain.ChainStatus.Length; i++) {
				if (chain.ChainStatus [i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {
					chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
					chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
					chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown | X509VerificationFlags.IgnoreEndRevocationUnknown;
					bool chainIsValid = chain.Build ((X509Certificate2)certificate);
					if (!chainIsValid) {
						isOk = false;
					}
				}
			}
		}
		return isOk;
	}
    #endregion

    #region Private Methods
    private IEnumerator StartUpdateProcess()
    {
        // Cleared before the first yield, so Update, which starts a run only while
        // isUpdateCompleted is true, does not start a second one next frame.
        isUpdateCompleted = false;
        isZipDownloadStarted = false;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Both are set so Update stops starting runs and the loading bar coroutine hides the
            // bar.
            isUpdateCompleted = true;
            isInited = true;

            //no internet connection got:
            if (NoInternetConnectionView.Instance != null)
            {
                NoInternetConnectionView.Instance.Show();
            }

            yield break;
        }

        loadingBar = LoadingBarViewPopups.InstancePopup;
        yield return WaitForRemoteConfigCoroutine();

        // Check internet connection:
        StartCoroutine(CheckInternetCoroutine());

        bool isVersionCheckWasCompleted = false;
        bool isVersionCheckFailed = false;
        int serverVersion = 0;

        // Set on ServicePointManager, so it applies to every later HTTPS request that class
        // handles in the process, not only this client.
        System.Net.ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;

        var client = new WebClient();
        // The handler only writes the captured locals that the loop below polls each frame.
        client.DownloadStringCompleted += (sender, e) =>
        {
            try
            {
                serverVersion = int.Parse(e.Result);
            }
            catch (FormatException exc)
            {
                Debug.LogWarning(exc.Message);
                // With -1, the download below runs only if the stored version is below -1;
                // otherwise the run ends as completed.
                serverVersion = -1;
            }
            catch (TargetInvocationException exc)
            {
                // A network error or timeout, which Result throws wrapped.
                Debug.LogWarning(exc.InnerException.Message);
                isVersionCheckFailed = true;
            }

            isVersionCheckWasCompleted = true;
        };

        client.DownloadStringAsync(new System.Uri(CurrentLevelsUrl + versionFilename));
        Debug.LogFormat("Attempt to connect to server with levels. URL: {0}{1}", CurrentLevelsUrl, versionFilename);

        while (!isVersionCheckWasCompleted)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }

        // A failed request leaves the run to the no-internet check, which shows its notice and
        // ends the run once its grace period is over.
        if (isVersionCheckFailed)
        {
            yield break;
        }

        // Example: with stored 3 and server 4, the value 4 is saved before the download starts;
        // equal versions skip the download.
        if (serverVersion > GameData.Get().levelsVersion)
        {
            GameData.Get().levelsVersion = serverVersion;
            GameData.Get().Save();

            yield return StartCoroutine("LoadAndCacheLevels");
        }

        Debug.Log("Levels loading process was completed!");

        isUpdateCompleted = true;
        isInited = true;
    }

    private IEnumerator LoadAndCacheLevels()
    {
        var zipPath = PathToTempFile + zipName;
        if (System.IO.File.Exists(zipPath))
        {
            System.IO.File.Delete(zipPath);
        }

        bool isZipDownloaded = false;
        bool isZipDownloadFailed = false;
        int downloadProgress = 0;
        var client = new WebClient();
        client.DownloadProgressChanged += (o, args) =>
         {
             // Marks the download as started only once an earlier event has reported a nonzero
             // percentage; the no-internet check shows its notice if this stays false.
             if (downloadProgress != 0)
             {
                 isZipDownloadStarted = true;
             }
             downloadProgress = args.ProgressPercentage;
         };

        client.DownloadFileCompleted += (o, args) =>
        {
            // Set on error too, so the wait below always ends; a failed or cancelled download is
            // not opened.
            isZipDownloaded = true;
            isZipDownloadFailed = args.Error != null || args.Cancelled;

            if (args.Error != null)
            {
                if (!string.IsNullOrEmpty(args.Error.ToString()))
                {
                    Debug.LogErrorFormat("Error during zip download process: {0}", args.Error);
                }
                else
                {
                    Debug.LogWarning("Zip was downloaded!");
                }
            }
            else
            {
                Debug.Log("Zip was downloaded!");
            }
        };

        client.DownloadFileAsync(new System.Uri(CurrentLevelsUrl + zipName), zipPath);

        while (!isZipDownloaded)
        {
            loadingBar.ShowLoadingPercents(downloadProgress);
            yield return GlobalActions._waitForEndOfFrame;
        }

        if (isZipDownloadFailed)
        {
            loadingBar.HideLoadingPercents();
            yield break;
        }

        ZipFile zip = new ZipFile(zipPath);
        // Every entry is checked before anything is written, so one entry that resolves outside
        // PathToFile abandons the whole zip.
        foreach (ZipEntry entry in zip.Entries)
        {
            if (!IsInsideFolder(PathToFile, entry.FileName))
            {
                Debug.LogErrorFormat("Zip entry {0} points outside of the levels folder, extraction was skipped!", entry.FileName);
                zip.Dispose();
                loadingBar.HideLoadingPercents();
                yield break;
            }
        }

        int extractProgress = 0;
        bool extractionDone = false;
        zip.ExtractProgress += (o, args) =>
        {
            if (args.EntriesTotal != 0)
            {
                // Example: 3 of 12 entries extracted gives 300 / 12 = 25 percent; the check avoids
                // dividing by zero.
                extractProgress = (args.EntriesExtracted*100)/args.EntriesTotal;
            }

            if (args.EventType == ZipProgressEventType.Extracting_AfterExtractAll)
            {
                extractionDone = true;
            }
            else if (args.EventType == ZipProgressEventType.Error_Saving)
            {
                extractionDone = true;
                Debug.LogError("Some error occured during zip extraction!");
            }
        };

        zip.ExtractAll(PathToFile, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
        // Waits until the handler reports the end of extraction or a save error; both set
        // extractionDone.
        while (!extractionDone)
        {
            loadingBar.ShowLoadingPercents(extractProgress);
            yield return GlobalActions._waitForEndOfFrame;
        }

        zip.Dispose();

        Debug.Log("Levels were extracted from zip !");
        loadingBar.HideLoadingPercents();
    }
    #endregion

    #region Public methods
    public GameMap GetLevel(int levelId)
    {
        var path = "";
        path =  PathToFile + GetLevelsFileName(levelId);
		Debug.LogFormat("<color=yellow> path to file: {0} </color>", path);
        if (!System.IO.File.Exists(path))
        {
            return null;
        }

        Debug.LogFormat("Attempt to load level {0} from cache...", levelId + 1);
        var levelData = System.IO.File.ReadAllText(path);
        return levelData != null ? JsonConvert.DeserializeObject<GameMap>(levelData) : null;
    }

    public string GetLevelsFileName(int levelId)
    {
        StringBuilder builder = new StringBuilder(levelsPrefixName);
        // Level ids are zero-based and file numbers one-based: with prefix "L", format "{0:D3}"
        // and suffix ".json", levelId 4 gives "L005.json".
        builder.Append(string.Format(levelsIdFormat, levelId+1));
        builder.Append(levelsSuffixName);

        return builder.ToString();
    }
    #endregion

    #region Private Methods
    private static bool IsInsideFolder(string baseFolder, string entryName)
    {
        try
        {
            // The trailing separator makes a sibling such as "levels2" fail the prefix test
            // against "levels". GetFullPath resolves "..", so an entry like "../x.json" ends
            // outside the base and returns false, as does a rooted entry, which Combine returns
            // unchanged.
            string fullBase = System.IO.Path.GetFullPath(baseFolder).TrimEnd('/', '\\') + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(fullBase, entryName));
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }
        catch (ArgumentException)
        {
            // Paths with invalid characters count as outside.
            return false;
        }
    }

    private string PathToTempFile
    {
        get
        {
            // Ends with "/" so file names can be appended directly.
            return Application.temporaryCachePath + "/";
        }
    }

    private string PathToFile
    {
        get
        {
            return Application.persistentDataPath + "/";
        }
    }
    #endregion
}
