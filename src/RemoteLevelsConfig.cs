/*
 * Persists across scene loads as the shared instance; each frame starts a level update while none
 * runs and setup is unfinished.
 */
using UnityEngine;

public partial class RemoteLevelsConfig : MonoBehaviour
{
    #region Unity API
    private void Start()
    {
        DontDestroyOnLoad(this);

        instance = this;
    }

    private void Update()
    {
        if (!isInited && isUpdateCompleted)
        {
            UpdateAllLevels();
        }
    }
    #endregion
}
