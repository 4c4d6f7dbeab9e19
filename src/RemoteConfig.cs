/*
 * Holds tunable store links and life, ad and tile-speed values, published through a static
 * Instance that the latest component sets in Awake.
 */
using UnityEngine;

public class RemoteConfig : MonoBehaviour
{
    public string googleFormURL = "";
    public string googleStoreURL = "";
    public string appleStoreURL = "";
    public int periodFreeLifeForAdMin = Constants.kFreeLifeAdPeriodMin;
    public int lifeRefillTimeMin = 10;
    public float tilesSpeedMultiplier = Constants.kTilesSpeedMultiplier;
    /// <summary>
    /// Converts minutes to seconds, so the default of 10 gives 600.
    /// </summary>
    public int LifeRefillTime {
        get { return lifeRefillTimeMin * 60; }
	}
    static RemoteConfig instance = null;
    public static RemoteConfig Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }
}
