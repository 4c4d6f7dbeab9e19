/*
 * Keeps the player's saved progress, currency, purchases and settings in one lazily created
 * instance that Json.NET writes to, and reads from, a file under the app's persistent data path.
 * Get builds a default instance and lets Load swap it for the deserialized save, which also
 * applies the audio mutes, theme and language. Get then counts the launch and saves. Many methods
 * that change state end with Save, which rewrites the whole object, unless the caller passes
 * doSave false. Static fields such as CurrentLevelId, CurrentWorldId and CurrentTheme hold session
 * state kept outside the saved object, and LevelStat records per-level bests inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using rg;
using SmartLocalization;
using UnityEngine;
using Random = System.Random;

public class GameData
{

	/// <summary>
	/// Sets the defaults a new player starts with. Json.NET also runs this constructor before
	/// filling in a loaded save. So every load resets the shared CurrentWorldId to 1 and gets a
	/// fresh worldsConfig and generator, neither of which is stored.
	/// </summary>
	public GameData()
	{
        // Starts at 1 so that Get treats an instance with no save behind it as the first launch.
        launches = 1;
		vibrationEnabled = 1;
		tileTransparency = 100;
		gamesPlayed = 0;
		unlockedAllPackes = 0;
		unlockedEverything = 0;
		levelsVersion = 0;
		LastLocalNotificationId = 0;
	    boostersBoughtCnt = 0;

      
        isTutorialStarted = false;

		languageCode = "en";
		// The system language replaces "en" only when the localization library reports it as
		// supported; a null result keeps English.
		SmartCultureInfo systemSupportedLanguage = LanguageManager.Instance.GetSupportedSystemLanguage();
		if (systemSupportedLanguage != null) {
			languageCode = systemSupportedLanguage.languageCode;
		}
		
		levelsStatPassed = new Dictionary<int, LevelStat>();
        lastUnlockLevelId = 0;


        levelsPassed = new List<string>();

	    purchasedThemes = new List<string>();
		beststats = new Dictionary<string, int>();
		unlockedPacks = new List<int>();
        // Level files bundled with the app; GetLevelMap falls back to them when the remote config
        // has no level.
        worldsConfig = Resources.Load("mapworlds") as GameDataRes;
		CurrentWorldId = 1;

		PlayerLives = new LivesManager();
        lastUserFbProfile = null;
		unlockedBoostersList = new Dictionary<EBoosterType, bool>();
		isNoAds = false;
        lastScoreCarrot = 0;
        currentMap = null;

        sfxEnabled = 1;
        musicEnabled = 1;
        unlockedAllPackes = 0;
        unlockedAllThemes = 0;
        disabledAds = 0;
        // One-slot array backing Carrots; only index 0 is ever read or written.
        currency = new double[1];

        isMapLoadingProcessChecking = false;

        tutorialUsedEnemies = new Dictionary<EnemyType, bool>();
        tutorialUsedEffectors = new Dictionary<MapLineEffectors, bool>();
        tutorialSteps = new List<TutorialStep>();

        lastCalculatedWinBonus = 0;
        currentWinBonusLevel = 0;
        receivedBonusesFromLevels = new List<int>();

        generator = new Random();

	    ExtraMovesBank = 0;
        
        interstitialsWatchedCnt = 0;
        rewardedWatchedCnt = 0;

        isPurchasedSomething = false;

        // Skipped when no stats panel instance exists.
        if (StatsPanelView.Instance != null)
        {
            StatsPanelView.Instance.UpdateAllInfo();
        }

    }

    
    public static string DATA_FILE = "data_block_003";

	/// <summary>
	/// Backing field for Get; Reset nulls it to force a reload from disk.
	/// </summary>
	protected static GameData instance;
	/// <summary>
	/// Session-wide theme; only activeTheme is persisted, and Load sets this from it.
	/// </summary>
	public static string CurrentTheme = GameSettings.DefaultTheme;
    public static string PreviousTheme = null;

	public static bool TryThemeMode = false;

    /// <summary>
    /// Идентификатор текщего мира, куда игрок входит при нажатии на кнопку "Играть"
    /// </summary>
    public static int CurrentWorldId;
    /// <summary>
    /// Содержит в себе все конфигурации игры 
    /// </summary>
    [NonSerialized] private GameDataRes worldsConfig;

	public int save_version = 0;

	public int launches;
	/// <summary>
	/// NonSerialized, so Json.NET skips it; the field initializer and the constructor give each
	/// loaded object a new one.
	/// </summary>
	[NonSerialized]
	public Random generator = new Random();
	/// <summary>
	/// lastLevelId starts different from currentLevelId, so the first GetCurrentMap call always
	/// loads a map instead of returning the empty cache.
	/// </summary>
	private static int currentLevelId = -1;
    private static int lastLevelId = -2;
    

	public static int CurrentLevelId
	{
		get {
			return currentLevelId;
		}
		set {
			currentLevelId = value; 
		}
	}

	/// <summary>
	/// Cleared to null and saved by ResetCurrentGame.
	/// </summary>
	public int[] currentMap;
	private GameMap currentCachedMap;
	// sound
	public int sfxEnabled;
	/// <summary>
	/// Like sfxEnabled, 0 means off and any other value means on; Load applies both flags to
	/// MasterAudio.
	/// </summary>
	public int musicEnabled;

    public int vibrationEnabled;

    public int tileTransparency;
	
	public int LastLocalNotificationId = 0;
	
	public string activeTheme;
	/// <summary>
	/// Purchase flags count as set when above 0; through the Is... properties, unlockedEverything
	/// also implies the packs and themes flags.
	/// </summary>
	public int unlockedAllPackes;
	public int unlockedEverything;
	public int unlockedAllThemes;
	public int disabledAds = 0;
	
	public string languageCode;
	
	public int gamesPlayed = 0;
	public int levelsCleared;
	public int totalPlayedTime;
	public DateTime lastTime;
	public int levelsVersion;
	
	
	public int stars;
	
	/// <summary>
	/// Raised by DisableAds after disabledAds is already 1.
	/// </summary>
	public event System.Action OnDisabledAd;
	
	public bool later;
	public DateTime laterTime;
	

    public bool isNoAds;

    public int lastScoreCarrot;
    public long boostersBoughtCnt;
    public DateTime firstLaunchDate;
    public List<TutorialStep> tutorialSteps;
    public bool isTutorialStarted;


    /// <summary>
    /// Static, so it is never written into the save.
    /// </summary>
    public static string DeviceId
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    /// <summary>
    /// Listener called after each carrot change; JsonIgnore keeps the delegate out of the save.
    /// </summary>
    [JsonIgnore]
    public UnityEngine.Events.UnityAction OnCarrotsChanged = null;

    public int interstitialsWatchedCnt;
    public int rewardedWatchedCnt;
    public bool isPurchasedSomething;

    #region LevelsStats

    /// <summary>
    /// True once the Finished step is recorded, whatever other steps are absent.
    /// </summary>
    public bool IsTutorialPassed
    {
        get { return tutorialSteps.Contains(TutorialStep.Finished); }
    }
    /// <summary>
    /// Per-level bests keyed by level id; GetTotalScore sums their best scores.
    /// </summary>
    public Dictionary<int, LevelStat> levelsStatPassed;

    /// <summary>
    /// One past the highest level id passed so far; SetLevelPassedStat raises it.
    /// </summary>
    public int lastUnlockLevelId = 0;
    public int lastOpenedLevelId = 1;


    #endregion

    #region TutorialFlags

    public Dictionary<EnemyType, bool> tutorialUsedEnemies;

    /// <summary>
    /// Replaces a null field lazily, which a save holding null for it can leave after load.
    /// </summary>
    public Dictionary<EnemyType, bool> TutorialUsedEnemies
    {
        get
        {
            if (tutorialUsedEnemies == null)
                tutorialUsedEnemies = new Dictionary<EnemyType, bool>();

            return tutorialUsedEnemies;
        }
    }

    /// <summary>
    /// Checks only that the key is present, so a stored value of false still counts as used.
    /// </summary>
    public bool HasTutorialUsedEnemy(EnemyType type)
    {
        foreach (var tutorialUsedEnemy in TutorialUsedEnemies)
        {
            if (tutorialUsedEnemy.Key == type)
                return true;
        }
        return false;
    }

    public Dictionary<MapLineEffectors, bool> tutorialUsedEffectors;

    public Dictionary<MapLineEffectors, bool> TutorialUsedEffectors
    {
        get
        {
            if (tutorialUsedEffectors == null)
                tutorialUsedEffectors = new Dictionary<MapLineEffectors, bool>();

            return tutorialUsedEffectors;
        }
    }

    /// <summary>
    /// As with enemies, key presence alone counts, whatever bool is stored.
    /// </summary>
    public bool HasTutorialUsedEffector(MapLineEffectors type)
    {
        foreach (var tutorialUsedEffector in TutorialUsedEffectors)
        {
            if (tutorialUsedEffector.Key == type)
                return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Список бустеров и их разблокированность пользователем. Больше не резервируем, 
    /// т.к. они могут комбинироваться, и какие-то из них можно разблокировать
    /// </summary>

    public Dictionary<EBoosterType, bool> unlockedBoostersList; 


    public Dictionary<EBoosterType, bool> UnlockedBoosters
    {
        get
        {
            if (unlockedBoostersList == null)
            {
                unlockedBoostersList = new Dictionary<EBoosterType, bool>();
            }

            return unlockedBoostersList;
        }
    }

    /// <summary>
    /// Key presence means unlocked, even when the stored value is false.
    /// </summary>
    public bool HasUnlockedBooster(EBoosterType type)
    {
        foreach (var unlockedBooster in UnlockedBoosters)
        {
            if (unlockedBooster.Key == type)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Пройденные бонус уровни
    /// </summary>
    public int lastCalculatedWinBonus;
    /// <summary>
    /// One-based level number chosen by UpdateWinBonus that pays a bonus carrot; it is compared
    /// with levelId + 1.
    /// </summary>
    public int currentWinBonusLevel;
    /// <summary>
    /// Список бонус уровней, которые уже взяты
    /// </summary>
    public List<int> receivedBonusesFromLevels = null;


	/// <summary>
	/// Clamps negatives to 0, so setting -3 stores 0; writes to the public extraMovesBank field
	/// skip this check.
	/// </summary>
	public int ExtraMovesBank {
		get {
			return extraMovesBank;
		}
		set {
			extraMovesBank = (value >= 0) ? value : 0;
		}
	}

    #region Unlock Worlds Packs

    /// <summary>
    /// Разблокированные мир идентификаторы, т.е. те, за которые заплатили.
    /// </summary>
    public List<int> unlockedPacks = null;
    public List<string> purchasedThemes = null;

    #endregion

    public List<string> levelsPassed;


	public int extraMovesBank = 0;
	public Dictionary<string, int> beststats;

	public LivesManager PlayerLives = null;

    public bool pushRegistered;
    public FBUserProfile lastUserFbProfile;
    public bool firstTimeFBBonusReceived = false;

    private bool isMapLoadingProcessChecking = false;

	/// <summary>
	/// Block size for UpdateWinBonus: one bonus level is drawn inside each block of this many
	/// levels.
	/// </summary>
	public int LastCalculatedWinBonusStep
	{
		get 
		{ 
			return Constants.kLastCalculatedWinBonusStep;
		}
	}

	/// <summary>
	/// Caps the balance at 999999. Holding 999990 and receiving 20, 999999 - 20 = 999979 is below
	/// the balance, so the balance becomes 999999 instead of 1000010. Saves before notifying
	/// listeners.
	/// </summary>
	public void ReceiveCarrots (double carrots)
	{
		if (999999 - carrots < Carrots) {
			Carrots = 999999;
		} else {
			Carrots += carrots;
		}
		Save ();

        if (OnCarrotsChanged != null)
        {
            OnCarrotsChanged();
        }
	}

	/// <summary>
	/// Refuses without change when the balance would go negative: holding 5, spending 7 returns
	/// false, while spending exactly 5 leaves 0 and succeeds.
	/// </summary>
	public bool SpendCarrots (double carrots)
	{
		if (Carrots - carrots < 0) {
			return false;
		}
		Carrots -= carrots;

        Save();

        if (OnCarrotsChanged != null)
        {
            OnCarrotsChanged();
        }

        return true;
	}

	/// <summary>
	/// Ads count as off after a direct purchase or after any of the unlock bundles.
	/// </summary>
	public bool IsDisabledAds
	{
		get {
			return (disabledAds > 0) 
				|| IsUnlockedEverything ||
				IsUnlockedAllThemes ||
				IsUnlockedAllPacks;
		}
		
		
	}

	
	
	public bool IsUnlockedEverything
	{
		get {
			return (unlockedEverything > 0);
		}
		
		
	}



	public bool IsUnlockedAllPacks
	{
		get {
			return (unlockedAllPackes > 0) || IsUnlockedEverything;
		}
		
		
	}


	
	public bool IsUnlockedAllThemes
	{
		get {
			return (unlockedAllThemes > 0) || IsUnlockedEverything;
		}		
	}

    /// <summary>
    /// Bonus numbers are one-based, so level id 9 matches currentWinBonusLevel 10. Each bonus pays
    /// once because every paid number is listed in receivedBonusesFromLevels.
    /// </summary>
    public bool IsCarrotEarned(int levelId)
    {
        if (receivedBonusesFromLevels == null)
        {
            receivedBonusesFromLevels = new List<int>();
        }
        return currentWinBonusLevel == levelId + 1 && !receivedBonusesFromLevels.Contains(levelId + 1);
    }

    /// <summary>
    /// Also true while a tutorial manager exists and its BonusCarrot step is not completed,
    /// regardless of score.
    /// </summary>
    public bool IsScoreCarrotEarned
    {
        get
        {
            return (TutorialManager.Instance != null && !TutorialManager.Instance.IsStepCompleted(TutorialStep.BonusCarrot)) || (lastScoreCarrot < Constants.kLastBonusCarrotScore && NextBonusCarrotScore < GetTotalScore() && NextBonusCarrotScore != Constants.kNoBonusCarrotScore);
        }
    }

    /// <summary>
    /// Начисляет пользователю все заработанные очки, которые он еще не получил
    /// Возращает кол-во начисленных очков за сцет
    /// Начисление идет через ReceiveCarrots, если он мнового перейдет за границу
    /// </summary>
    /// <returns>Кол-во ачисленных очков за счет</returns>
    public int UpdateScoreCarrotEarned()
    {
        var carrotCount = 0;
        // Grants one carrot for each threshold the total score has passed. A jump of score can pay
        // out several carrots at once, and each carrot saves the file. Only the score part of
        // IsScoreCarrotEarned counts here: its open BonusCarrot tutorial step would never end the
        // loop.
        while (lastScoreCarrot < Constants.kLastBonusCarrotScore && NextBonusCarrotScore < GetTotalScore() && NextBonusCarrotScore != Constants.kNoBonusCarrotScore)
        {
            // Thresholds double. With first threshold F and a total score of 5F, the loop passes
            // F, 2F and 4F and pays 3 carrots. It stops at lastScoreCarrot 4F because the next
            // threshold, 8F, is not below the score. A score equal to a threshold does not count.
            if (lastScoreCarrot == 0)
                lastScoreCarrot += Constants.kFirstBonusCarrotScore;
            else
                lastScoreCarrot *= 2;

            ReceiveCarrots(1);
            carrotCount++;
        }
        return carrotCount;
    }

    /// <summary>
    /// Schedule: F first, then twice the last paid threshold, then kNoBonusCarrotScore once the
    /// last threshold has been reached.
    /// </summary>
    public int NextBonusCarrotScore
    {
        get
        {
            if (lastScoreCarrot == 0)
                return Constants.kFirstBonusCarrotScore;
            else if (lastScoreCarrot < Constants.kLastBonusCarrotScore)
                return lastScoreCarrot * 2;
            else
                return Constants.kNoBonusCarrotScore;
        }
    }

    /// <summary>
    /// Uses the static CurrentLevelId.
    /// </summary>
    public void UpdateWinBonus()
    {
        UpdateWinBonus(CurrentLevelId);
    }

    /// <summary>
    /// Пересчитывает бонус уровни за текущий уровень
    /// В результате  получится, что бонусы будут на всех уровнях кратных
    /// LastCalculatedWinBonusStep
    /// </summary>
    /// <param name="levelId">Идентификатор уровня</param>
    public void UpdateWinBonus(int levelId)
    {
        // Advances in blocks of step S until the block covers levelId + 1, saving after each
        // block. Next(S - 1) + 1 yields 1 to S - 1 inside the block. With S of 10, reaching level
        // id 12 from 0 takes two passes and ends with a bonus in 11 to 19, overwriting the first
        // block's pick.
        while (lastCalculatedWinBonus < levelId + 1)
        {
            lastCalculatedWinBonus += LastCalculatedWinBonusStep;
            currentWinBonusLevel = generator.Next(LastCalculatedWinBonusStep - 1) + 1 +
                                   (lastCalculatedWinBonus - LastCalculatedWinBonusStep);
            Save();
        }
    }

    public void TryToGiveBonusCarrot()
    {
        TryToGiveBonusCarrot(CurrentLevelId);
    }

    /// <summary>
    /// Records the level before ReceiveCarrots saves, so that save already holds it; IsCarrotEarned
    /// has created the list if it was null.
    /// </summary>
    public void TryToGiveBonusCarrot(int levelId)
    {
        if (IsCarrotEarned(levelId))
        {
            receivedBonusesFromLevels.Add(levelId + 1);
            ReceiveCarrots(1);
        }
    }

    /// <summary>
    /// Backed by currency[0]; inside this class only ReceiveCarrots and SpendCarrots assign it.
    /// </summary>
    public double Carrots
    {
        get { return currency[0]; }
        private set { currency[0] = value; }
    }

    public double[] currency = new double[1];

    /// <summary>
    /// Discards the instance and calls Get. Get reloads from disk and, as on any start, counts a
    /// launch, sends the launch event and saves.
    /// </summary>
    public static void Reset()
    {
        instance = null;
        Get();
    }

    /// <summary>
    /// Returns null for a level that has never been passed.
    /// </summary>
    public LevelStat GetLevelStat(int levelId)
    {
        LevelStat levelstat = null;
        bool exist = levelsStatPassed.ContainsKey(levelId);

        if (exist)
        {
            levelstat = levelsStatPassed[levelId];
        }
        return levelstat;
    }

    /// <summary>
    /// Keeps the better of the old and new results through UpdateStat, and passing the frontier
    /// level unlocks the next one. With lastUnlockLevelId 3, passing level 3 sets it to 4 and
    /// returns true, while replaying level 1 returns false.
    /// </summary>
    public bool SetLevelPassedStat(int levelId, int stars, int score, int moves, bool doSave = true)
    {
        LevelStat levelstat = null;
        bool exist = levelsStatPassed.ContainsKey(levelId);
        bool unlockedNew = false;
        if (exist)
        {
            levelstat = levelsStatPassed[levelId];
            levelstat.UpdateStat(stars, score, moves);

            levelsStatPassed[levelId] = levelstat;
        }
        else
        {
            levelstat = new LevelStat(levelId, stars, score, moves);
            levelsStatPassed.Add(levelId, levelstat);
        }

        if (levelId >= lastUnlockLevelId)
        {
            lastUnlockLevelId = levelId + 1;
            unlockedNew = true;
        }
        if (doSave)
            Save();
        return unlockedNew;
    }


    /// <summary>
    /// Adds every passed level's best score, so a replay raises the total only by beating a best.
    /// </summary>
    public int GetTotalScore()
    {
        var totalScore = 0;
        foreach (var keyValuePair in levelsStatPassed)
        {
            totalScore += keyValuePair.Value.BestScore;
        }

        return totalScore;
    }

    /// <summary>
    /// Returns the cached map while CurrentLevelId is unchanged, unless reload is true. The cache
    /// field belongs to the instance, while lastLevelId is static.
    /// </summary>
    public GameMap GetCurrentMap(bool reload = false)
    {
        if ( (lastLevelId == currentLevelId) && (currentCachedMap != null) && (!reload))
            return currentCachedMap;
        currentCachedMap = GetLevelMap(CurrentLevelId);
        lastLevelId = currentLevelId;
        return currentCachedMap;
    }

    /// <summary>
    /// Remote levels come first. The bundled fallback searches the world given by the static
    /// CurrentWorldId and indexes its maps by levelId. An id past the end leaves levelFile null, so
    /// reading its text throws and the catch returns null.
    /// </summary>
    public GameMap GetLevelMap(int levelId)
    {
        GameMap currentMap = RemoteLevelsConfig.Instance.GetLevel(levelId);
        if (currentMap == null)
        {
            Debug.LogWarning("We are trying to load old maps! ");
            var worldOfMaps = worldsConfig.worlds.Find(m => (m.id == CurrentWorldId));
            if (worldOfMaps != null)
            {
                TextAsset levelFile = null;
                if (levelId < worldOfMaps.maps.Count)
                {
                    levelFile = worldOfMaps.maps[levelId];
                }
                try
                {
                    currentMap = JsonConvert.DeserializeObject<GameMap>(levelFile.text);
                    if (currentMap != null)
                    {
                        currentMap.id = levelId;
                    }
                    return currentMap;
                }
                catch (Exception e)
                {
                    Debug.LogError("Load error: " + e);
                    return null;
                }
            }
        }
        // Stamps the requested id on the map, overriding any id it came with.
        currentMap.id = levelId;
        return currentMap;
        

    }

    public WorldOfMaps GetCurrentWorld()
    {
        return worldsConfig.worlds.Find(m => (m.id == CurrentWorldId));
    }

    public GameDataRes GetWorldsConfig()
    {
        return worldsConfig;
    }

    public int GetTotalLevelsInWorld(int worldId)
    {
        return worldsConfig.worlds.Find(m => (m.id == worldId)).maps.Count;
    }

    /// <summary>
    /// Counts entries with the prefix "worldId_"; the underscore stops world 1 from matching
    /// "11_5".
    /// </summary>
    public int GetPassedLevelsInWorld(int worldId)
    {
        var worlds = levelsPassed.FindAll(a => (a.StartsWith(String.Format("{0}_", worldId))));
        if (worlds != null && worlds.Count > 0)
        {
            return worlds.Count;
        }
        return 0;
    }

    /// <summary>
    /// Определяет по первому уровню мира, цветной ли он
    /// </summary>
    /// <param name="worldId">Мир чек которого нужно проверить</param>
    /// <returns></returns>
    public bool IsWorldColored(int worldId)
    {
        // Reads only the world's first map. A parse failure logs the error, rebuilds the singleton
        // through Reset and reports the world as not colored.
        var levelFile = worldsConfig.worlds.Find(m => m.id == worldId).maps[0];
        try
        {
            var map = JsonConvert.DeserializeObject<GameMap>(levelFile.text);
            return map.isColored;
        }
        catch (Exception e)
        {
            Debug.LogError("Load error: " + e);
            Reset();
            return false;
        }
    }

    /// <summary>
    /// Finds the next level of a world that is absent from levelsPassed, scanning from after
    /// startToLook and wrapping to 0; startToLook itself is never tested. With 5 levels, passed
    /// {0,1,3} and start 1, it returns 2. With passed {0,1,2,4} and start 3, it scans 4, 0, 1 and
    /// 2, meets 3 and returns -1.
    /// </summary>
    public int GetNextUnfinishedLevel(int worldId, int startToLook)
    {
        LogLog.Log("Get next unfinished for world=" + worldId + " start=" + startToLook);
        List<string> passedMaps =
            levelsPassed.FindAll(m => (m.StartsWith(string.Format("{0}_", worldId))));


        List<int> nums = new List<int>(passedMaps.Count);
        foreach (string passedMap in passedMaps)
        {
            int num;
            // Takes the text after the first underscore, so "2_14" yields 14; entries that do not
            // parse are logged and skipped.
            if (Int32.TryParse(passedMap.Substring(passedMap.IndexOf("_") + 1), out num))
            {
                nums.Add(num);
            }
            else
            {
                Debug.LogError("Could not parse item:[" + passedMap + "] for the passed levels in the world: " + worldId);
            }
        }


        int current = startToLook+1;
        int total = GetTotalLevelsInWorld(worldId);
        int found = -1;
        while (true)
        {

            // The wrap comes before the stop check, so a start of total - 1 goes straight to level
            // 0. The loop ends only by finding a level or by meeting startToLook again, so
            // startToLook must lie in 0 to total - 1.
            if (current >= total)
            {
                current = 0;
            }
            if (current == startToLook)
            {
                break;
            }
            if (nums.Contains(current))
            {
                current++;
            }
            else
            {
                found = current;
                break;
            }
        }

        return found;
    }

    public string GetWorldName(int worldId)
    {
        return worldsConfig.worlds.Find(m => (m.id == worldId) ).name;
    }

    /// <summary>
    /// True once UnlockLevel has recorded "worldId_levelId" in levelsPassed, the same list that
    /// feeds the passed counts.
    /// </summary>
    public bool IsLevelUnlocked(int worldId, int levelId)
    {
        return (levelsPassed.FindIndex(a => (a == string.Format("{0}_{1}", worldId, levelId))) >= 0);
    }
	
	/// <summary>
	/// Worlds not in GameSettings.LockedPacks are never locked. Listed worlds open through
	/// unlock-everything, unlock-all-packs, or their own entry in unlockedPacks.
	/// </summary>
	public bool IsWorldLocked(int worldId)
	{
		List<int> ids = new List<int>(GameSettings.LockedPacks);
		if (ids.Contains(worldId)) {
			if (unlockedEverything > 0 || unlockedAllPackes > 0) {
				return false;
			} else  if (unlockedPacks.Contains(worldId)) {
				return false;
            }
			return true;
		}
		return false;
	}

    /// <summary>
    /// Adds the world once and saves only then; true means it was newly unlocked.
    /// </summary>
    public bool UnlockWorldId(int worldId)
    {
        if (!unlockedPacks.Contains(worldId))
        {
            unlockedPacks.Add(worldId);
            Save();
            return true;
        }
        return false;
    }

	public void UnlockAllWorlds()
	{
		unlockedAllPackes = 1;
		Save();
	}
	
	/// <summary>
	/// Only the first call builds state. Load's result replaces the constructor default when the
	/// save parses. A missing save keeps launches at 1, so that start is tracked as the first,
	/// grants one carrot and is dated; any later start reports the stored count.
	/// </summary>
	public static GameData Get()
	{
		if (instance == null)
        {


            instance = new GameData();
            instance = instance.Load();
            if (instance.launches == 1)
            {
                GameAnalytics.Instance.TrackFirstLaunch();

                // ReceiveCarrots saves here before firstLaunchDate is set; the save below stores
                // the date.
                instance.ReceiveCarrots(1);
                instance.firstLaunchDate = DateTime.Now;
            }else
            {
                GameAnalytics.Instance.TrackEvent("Launch", new Dictionary<string, object>()
                {
                    {
                        "Count", instance.launches
                    }
                });
            }

            // Counted after the check, so a first install saves launches 2 and the next start
            // reports Launch with Count 2.
            instance.launches++;
            instance.Save();
		    GameAnalytics.Instance.StartSession();

        }
		return instance;
	}

    /// <summary>
    /// Serializes the whole object with default Json.NET settings on each call; nothing is batched.
    /// </summary>
    public void Save()
    {
        string jsonData = JsonConvert.SerializeObject(this);
        string path = GetSavePath();
        // The new text is written to a temp file that then replaces the old file in one step, so a
        // write that fails or a kill in between leaves the old save whole.
        string tempPath = path + ".tmp";
        File.WriteAllText(tempPath, jsonData);
        if (File.Exists(path))
        {
            File.Replace(tempPath, path, null);
        }
        else
        {
            File.Move(tempPath, path);
        }
    }
	
    /// <summary>
    /// Returns either this default object or a new deserialized one, so callers must keep the
    /// return value, as Get does.
    /// </summary>
    public GameData Load()
    {
        DateTime loadStart = DateTime.UtcNow;
        string result = null;
        var path = GetSavePath();
        
        if (File.Exists(path))
        {
            result = File.ReadAllText(path);
        }

	    // Prints the save only when it is under 600 characters.
	    if (result != null && result.Length < 600)
	    {
		    LogLog.Log("Load game data:" + result);
	    }
	    else
	    {
		    LogLog.Log("Load is too long");
	    }
        // A missing save or blank text keeps the constructor defaults, still applying their
        // language code.
        if (result == null || result.Trim() == "")
        {
            LanguageManager lManager = LanguageManager.Instance;
			if (languageCode != null) {
				lManager.ChangeLanguage(languageCode);
			}
            return this;
        }
        else
        {
            GameData obj;
            try
            {
                // Json.NET runs the constructor first, then overwrites the members found in the
                // text; members absent from an older save keep their constructor values.
                obj = JsonConvert.DeserializeObject<GameData>(result);
	            if (MasterAudio.Instance != null)
	            {
					MasterAudio.MixerMuted = (obj.sfxEnabled == 0);
					MasterAudio.PlaylistsMuted = (obj.musicEnabled == 0);
	            }
			// A saved theme is restored only while it is still owned; otherwise both the saved
			// theme and the session theme fall back to the default.
			if (obj.activeTheme != "" && obj.activeTheme != null && obj.IsThemePurchased(obj.activeTheme)) {
					CurrentTheme = obj.activeTheme;
            } else
            {
                obj.activeTheme = GameSettings.DefaultTheme;
                CurrentTheme = GameSettings.DefaultTheme;
            }
                LanguageManager lManager = LanguageManager.Instance;
                if (obj.languageCode != null)
                {
                    lManager.ChangeLanguage(obj.languageCode);
                }
				//do update lives immidiatly
				obj.PlayerLives.UpdateLives();
            }
            catch (Exception e)
            {
                // Any exception, during parsing or in the steps after it, drops the loaded object
                // and returns the defaults, which Get then saves over the file.
                Debug.LogError("Load error: " + e);
                return this;
            }
			DateTime loadEnd = DateTime.UtcNow;
	        // Length counts UTF-16 characters, hence the times 2 for a byte estimate.
	        LogLog.Log("Loading took:" + (loadEnd - loadStart).TotalMilliseconds + " size=" + (result.Length * 2) + " bytes");
            return obj;
        }
    }

    public static string GetSavePath()
    {
        var saveStr = Application.persistentDataPath;

        saveStr += "/" + Constants.kSavesFileName;

        return saveStr;
    }

    /// <summary>
    /// Stored in UTC.
    /// </summary>
    public void SaveCurrentTimeLikeLast()
    {
        lastTime = DateTime.UtcNow;
        Save();
    }

    public void ResetCurrentGame()
    {
        currentMap = null;
        Save();
    }

    /// <summary>
    /// Sets the flag and raises OnDisabledAd without saving; its public callers save afterwards.
    /// </summary>
    private void DisableAds()
    {
        disabledAds = 1;
        if (OnDisabledAd != null)
        {
            OnDisabledAd();
        }
    }

    /// <summary>
    /// movesCount here counts non-empty cells, those not equal to -1. Score = cells * width *
    /// height * (4 * three-star limit - limit of the earned star - moves made) / 10, floored, and 0
    /// if negative. With 6 cells on a 3x3 board, a three-star limit of 5 and three stars earned in
    /// 5 moves, 6 * 9 * (20 - 5 - 5) / 10 = 54.
    /// </summary>
    public int GetLevelScore()
    {
        GameMap currMap = GetCurrentMap();
        int movesCountForStar = currMap.MovesForStar[GetLevelStarIndex()];

        var movesCount = 0;
        foreach (var i in currMap.mapArray)
        {
            if (i != -1)
            {
                movesCount++;
            }
        }

        // The product is integer arithmetic; only the final division by 10.0f is fractional.
        float score = movesCount * currMap.width * currMap.height * (4 * currMap.MovesForStar[Constants.kThreeStarIndex] - movesCountForStar - GameManager.Instance.MovesCount) / 10.0f;
        int res = Mathf.FloorToInt(score);

        res = (res < 0)?0:res;
        
        return res;
    }

    public int GetLevelStarIndex()
    {
        GameMap currMap = GetCurrentMap();
        int movesCount = GameManager.Instance.MovesCount;
        int currStar;

        // The thresholds are upper limits on moves. With a three-star limit of 5 and a two-star
        // limit of 8, 7 moves gives the two-star index and 9 moves gives the one-star index.
        if (movesCount <= currMap.MovesForStar[Constants.kThreeStarIndex])
        {
            currStar = Constants.kThreeStarIndex;
        }

        else if (movesCount <= currMap.MovesForStar[Constants.kTwoStarIndex])
        {
            currStar = Constants.kTwoStarIndex;
        }

        else
        {
            currStar = Constants.kOneStarIndex;
        }

        return currStar; // теперь index
    }

    public int GetLevelStars()
    {
        return GetLevelStarIndex() + 1; // call plus 1
    }

    public double GetCoinsFromScore(int score)
    {
        return score;
    }

    /// <summary>
    /// Records "worldId_levelId" once; when it is already present, it returns false and nothing is
    /// saved.
    /// </summary>
    public bool UnlockLevel(int worldId, int levelId, bool doSave = true)
    {
        var content = levelsPassed.Find( a => (a == string.Format("{0}_{1}", worldId, levelId) ));
        if (content == null)
        {
            levelsPassed.Add(string.Format("{0}_{1}", worldId, levelId));
            if (doSave)
                Save();
            return true;
        }
        LogLog.Log("world=" + worldId + " level=" + levelId + " is already passed");
        return false;
    }

    /// <summary>
    /// Lower is better for both bests: moves are stored under "bm_w_l" and seconds under "bt_w_l".
    /// A tie also rewrites the value.
    /// </summary>
    public void SetLevelStats(int worldId, int levelId, int moves, int secondsTime, bool doSave = true)
    {
        var moveskeyName = String.Format("bm_{0}_{1}", worldId, levelId);
        var secondskeyName = String.Format("bt_{0}_{1}", worldId, levelId);
        if (beststats.ContainsKey(moveskeyName))
        {
            int currMoves = beststats[moveskeyName];
            if (moves <= currMoves)
            {
                beststats[moveskeyName] = moves;
            }
        }
        else
        {
            beststats.Add(moveskeyName, moves);
            // levelsCleared grows only the first time a level's moves key appears, so replays are
            // not recounted.
            levelsCleared++;
        }

        // Play time accumulates on every call, replays included.
        totalPlayedTime += secondsTime;

        if (beststats.ContainsKey(secondskeyName))
        {
            int currSecs = beststats[secondskeyName];
            if (secondsTime <= currSecs)
            {
                beststats[secondskeyName] = secondsTime;
            }
        }
        else
        {
            beststats.Add(secondskeyName, secondsTime);
        }
        
        if (doSave)
            Save();
    }

    /// <summary>
    /// Looks up the record with the static world and level ids; -1 means no record.
    /// </summary>
    public int GetCurrentBestMoves()
    {
        var moveskeyName = String.Format("bm_{0}_{1}", CurrentWorldId, CurrentLevelId);
        if (beststats.ContainsKey(moveskeyName))
        {
            return beststats[moveskeyName];
        }
        return -1;
    }

	public void UnlockAllThemes()
	{
		unlockedAllThemes = 1;
		DisableAds();
		Save ();
	}
	
	
	
	public bool IsAllThemesUnlocked() 
	{ 
		return unlockedAllThemes > 0; 
	}
	
	/// <summary>
	/// Either unlock bundle makes any theme id count as purchased.
	/// </summary>
	public bool IsThemePurchased(string themeId)
	{
		if (unlockedEverything > 0 || unlockedAllThemes > 0) {
			return true;
		}
		return purchasedThemes.Exists(m => (themeId == m));
	}


	public void PurchasedTheme(string themeId)
	{
		if (!purchasedThemes.Exists(m => (themeId == m))) {
			purchasedThemes.Add(themeId);
			Save();
		}
	}
	
	/// <summary>
	/// Copies the session theme into the saved field; Load restores it only while it is still
	/// purchased.
	/// </summary>
	public void SaveCurrentThemeSet() 
	{
		activeTheme = CurrentTheme;
		Save();
	}
	
	public void DoDisableAds()
	{
		DisableAds();
		Save();
	}
	
	/// <summary>
	/// DisableAds raises OnDisabledAd before the unlock flags are set, so handlers see only the ad
	/// flag changed.
	/// </summary>
	public void DoUnlockEverything()
	{
		DisableAds();
		unlockedAllThemes = 1;
		unlockedAllPackes = 1;
		unlockedEverything = 1;
		Save();
	}
	
	/// <summary>
	/// Applies the mute at once; Load reapplies the saved flag to MasterAudio on the next start.
	/// </summary>
	public void SetMusicEnabled(bool enabled)
	{

		musicEnabled = (enabled)?1:0;
		MasterAudio.PlaylistsMuted = !enabled;
		Save();
	}
	
	public bool IsMusicEnabled 
	{
		get {
			return (musicEnabled != 0);
		}		
	}
	
	public void SetSFXEnabled(bool enabled)
	{
		sfxEnabled = (enabled)?1:0;
		MasterAudio.MixerMuted = !enabled;
		Save();
	}
	
	public bool IsSFXEnabled 
	{
		get {
			return (sfxEnabled != 0);
		}		
	}

    /// <summary>
    /// Only stored; nothing here acts on the device.
    /// </summary>
    public void SetVibrationEnabled(bool enabled)
    {
        vibrationEnabled = (enabled) ? 1 : 0;
        Save();
        
    }

    public bool IsVibrationEnabled
    {
        get
        {
            return (vibrationEnabled != 0);
        }
    }
}

/// <summary>
/// Pairs a world id with a level id; the parameterless constructor sets both to -1.
/// </summary>
[Serializable]
public class LevelInfo
{
	public int worldId;
	public int levelId;

	public LevelInfo()
	{
		this.worldId = -1;
		this.levelId = -1;
	}

	public LevelInfo(int aWorldId, int aLevelId)
	{
		this.worldId = aWorldId;
		this.levelId = aLevelId;
	}
}


/// <summary>
/// Best results for one level. The private fields are written under their JsonProperty names while
/// the matching getters are JsonIgnore'd, so each value is stored once and read back into its
/// field.
/// </summary>
[Serializable]
public class LevelStat
{
    [JsonProperty("LevelId")]
    int levelId = -1;

    [JsonProperty("BestStars")]
    int bestStars = 0;

    [JsonProperty("BestScore")]
    int bestScore = 0;

    [JsonProperty("BestMoves")]
    int bestMoves = 0;

    public LevelStat() 
    {
        this.levelId = -1;
        this.bestStars = 0;
        this.bestScore = 0;
        this.bestMoves = 0;
    }

    public LevelStat(int levelId, int bestStars, int bestScore, int bestMoves)
    {
        this.levelId = levelId;
        this.bestStars = bestStars;
        this.bestScore = bestScore;
        this.bestMoves = bestMoves;
    }

    [JsonIgnore]
    public int LevelId
    {
        get { return levelId; }
    }

    [JsonIgnore]
    public int BestStars
    {
        get { return bestStars; }
    }

    [JsonIgnore]
    public int BestScore
    {
        get { return bestScore; }
    }

    [JsonIgnore]
    public int BestMoves
    {
        get { return bestMoves; }
    }

    /// <summary>
    /// Keeps the best of each value: the most stars, the highest score and the fewest moves. A
    /// stored (2, 300, 12) updated with (3, 250, 10) becomes (3, 300, 10).
    /// </summary>
    public void UpdateStat(int stars, int score, int moves)
    {
        if(this.bestStars < stars)
        {
            this.bestStars = stars;
        }

        if (this.bestScore < score)
        {
            this.bestScore = score;
        }

        if(this.bestMoves > moves)
        {
            this.bestMoves = moves;
        }
    }

}
