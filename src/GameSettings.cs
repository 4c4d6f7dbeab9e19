using UnityEngine;

public class GameSettings {
    public static string[] Themes = new string[]{"metal", "paper", "wood", "fabric", "carbon", "fall", "stones", "bricks"};
    public static string DefaultTheme = "wood";

    public static int[] LockedPacks = new int[] {3, 4, 6, 7, 8};

    public static string App42ClientApiKey = "YOUR_APP42_API_KEY";
    public static string App42ClientSecretKey = "YOUR_APP42_SECRET_KEY";
	public static string App42GameName = "default_game";
	public static bool App42EnableDebugLog = false;
	public static string App42GameScoreDbName = "gamescoresdb";
	public static string App42UsersCollection = "USERS_DATA";

	public static string FacebookGameShareURL = "https://apps.facebook.com/sample_game/";
	public static string FacebookGameSharePicture = "https://cdn.game.example/share_picture.png";

    public static string IOS_ADMOB_TOP_BANNER = "YOUR_ADMOB_TOP_BANNER_ID";
    public static string IOS_ADMOB_BOTTOM_BANNER = "YOUR_ADMOB_BOTTOM_BANNER_ID";

	#if ZENNEREL_PRODUCTION
    public static bool PRODUCTION_BUILD = true;
	#else
	public static bool PRODUCTION_BUILD = false;
	#endif



	public static string PUSH_APP_ID = "YOUR_PUSH_APP_ID";
	public static string PUSH_APP_ID_ANDROID = "YOUR_PUSH_APP_ID_ANDROID";
}
