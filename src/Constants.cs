/*
 * Holds shared compile-time settings: storage key names, scene identifiers, life limits and timers
 * in seconds, notification and comeback schedules, star indices, booster prices, bonus score
 * bounds and the save file name.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// Constants.
/// </summary>
public static class Constants
{
    #region Public and serialized fields
    /// <summary>
    /// The key for memory access to store information about music state.
    /// </summary>
    public const string kMusicStateKey = "MusicState";

    /// <summary>
    /// The key for memory access to store information about sound state.
    /// </summary>
    public const string kSoundStateKey = "SoundState";

    /// <summary>
    /// The key for memory access to store information about tutorial state.
    /// </summary>
    public const string kTutorStateKey = "TutorialState";

    /// <summary>
    /// Start position for popup that is not visible on a screen
    /// </summary>
    public const float kDefaultPopupPopupPosition = 2000f;
    #endregion
    #region scenes names enum
    /// <summary>
    /// Members take the values 0, 1 and 2 in declaration order, so reordering them changes their
    /// integer values.
    /// </summary>
    public enum SceneNames
    {
        Start,
        MapScene,
        InGame
    }
    #endregion

    public const int kMaximumConstantLivesCount = 5;
    public const int kMaximumConstantBonusLivesCount = 3;
    public const int kMaximumTemporaryLivesCount = 2;
    /// <summary>
    /// Seconds: 20 * 60 = 1200, twenty minutes.
    /// </summary>
    public const double kDefaultLifeRefillTime = 20 * 60;
    /// <summary>
    /// Seconds: 24 * 60 * 60 = 86400, one day; the next constant uses the same figure.
    /// </summary>
    public const double kDefaultTempLifeDuration = 24 * 60 * 60;
    public const double kDefaultUnlimitedLivesDuration = 24 * 60 * 60;
    public const double kMaximumCarrots = 999999;

    /// <summary>
    /// 5 constant plus 2 temporary gives 7; the bonus-lives count is not part of this sum.
    /// </summary>
    public const int kMaximumOverallLivesCount = Constants.kMaximumConstantLivesCount +
        Constants.kMaximumTemporaryLivesCount;

    /// <summary>
    /// 3, 6 and 12 hours in seconds.
    /// </summary>
    public static readonly int[] kPushUnlimLivesTimeLeft = new int[]
    {
        k3HoursSeconds,
        k6HoursSeconds,
        k12HoursSeconds
    };

    public static readonly int[] kComeBackDays = new int[]
    {
        1,
        2,
        3,
        7,
        14
    };

    public static readonly int[] kComeBackMinutes = new int[]
    {
        90,
        240,
    };

    public static readonly int[] kAdsWatchedAchieved = new int[]
    {
        1,
        5,
        10,
        15,
        30
    };

    /// <summary>
    /// Zero-based positions for the one-, two- and three-star entries, 0 to 2.
    /// </summary>
    public const int kOneStarIndex = 0;
    public const int kTwoStarIndex = 1;
    public const int kThreeStarIndex = 2;
    public const float kExtraMoveScoreDecreaseRatio = 0.05f;
    public const float kRefillStep = 1.0f;
    public const float kRefillSavePeriod = 5.0f;
    public const int kLastCalculatedWinBonusStep = 10;
    public const int kBonusCarrotsCount = 1;
    public const int kExtraMovesCount = 5;
    public const int kFountainChance = 30;

    /// <summary>
    /// Hours on a 24-hour clock, bounding a window from 8 to 20 alongside kHoursInDay.
    /// </summary>
    public const int kPushLowerHourLimit = 8;
    public const int kPushHigherHourLimit = 20;
    public const int kHoursInDay = 24;

    public const int kUndoBoosterPrice = 1;
    public const int kDemolisherBoosterPrice = 1;
    public const int kChameleonBoosterPrice = 1;

    public const float kSplashSeconds = 2.0f;
    public const int kRateUsLevel = 20;

    /// <summary>
    /// 3 * 60 * 60 = 10800, 6 hours = 21600 and 12 hours = 43200 seconds. kPushUnlimLivesTimeLeft
    /// above can name them before their declaration because constants are resolved at compile time.
    /// </summary>
    public const int k3HoursSeconds = 3 * 60 * 60;
    public const int k6HoursSeconds = 6 * 60 * 60;
    public const int k12HoursSeconds = 12 * 60 * 60;

    public const int kFirstBonusCarrotScore = 100;
    public const int kLastBonusCarrotScore = 3276800;

    /// <summary>
    /// -1 is outside the range from kFirstBonusCarrotScore (100) to kLastBonusCarrotScore.
    /// </summary>
    public const int kNoBonusCarrotScore = -1;

    public const int kUndoMinLevel = 3;
    public const int kFreeLifeAdPeriodMin = 10;

    /// <summary>
    /// 9 / 16 = 0.5625; this is float division because both operands are float literals.
    /// </summary>
    public const float kAspectRatio_9_16 = 9.0f/16.0f;

    public const float kTilesSpeedMultiplier = 10.0f;
    public const string kSavesFileName = "elemSaveFile.ele";

    public const int kFirstLaunch = 2;
}
