/*
 * Wraps Unity's Social API in one shared object reached through Instance. Initialize installs the
 * ID tables and authenticates the local user, and the other methods then post scores and
 * achievement progress. IDs known to be done are kept in completedAchievements so they are not
 * reported again. Play counts and streak timestamps live in PlayerPrefs under keys prefixed with
 * the local user id, so each user on the device keeps separate progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class PlatformSocial {
	public delegate void PlatformSocialActivated(bool result);

	public bool getAuthinticate {
		get { return Social.localUser.authenticated; }
	}

	protected static PlatformSocial _instance;
	public static PlatformSocial Instance(){
		if (_instance == null)
			_instance = new PlatformSocial ();

		return _instance;
	}

	private List<string> completedAchievements;
	private Dictionary<string, IAchievement> achievementsCache;

	private int numberMap=0;
	private int defaultLeaderboardId=0;
	private int leaderBoardMode5x5=1;

	/// <summary>
	/// These are placeholders until Initialize swaps in the ID tables; indices such as
	/// achievements[8], used by the tracking methods, exist only after that swap.
	/// </summary>
	protected string[] leaderboard = new string[1];
	protected string[] achievements = new string[7];

	private string[] LEADERBOARD_ANDROID = new string[] {
		"LEADERBOARD_ID_1", //3x3
		"LEADERBOARD_ID_2", //4x4
		"LEADERBOARD_ID_3", //5x5
		"LEADERBOARD_ID_4", //6x6
		"LEADERBOARD_ID_5", //7x7
		"LEADERBOARD_ID_6", //8x8
		"LEADERBOARD_ID_7", //9x9
		"LEADERBOARD_ID_8" //10x10
	};
	
	private string[] ACHIEVEMENTS_ANDROID = new string[] {
		"ACHIEVEMENT_ID_1", //fp
		"ACHIEVEMENT_ID_2", //fp
		"ACHIEVEMENT_ID_3", //fp
		"ACHIEVEMENT_ID_4", //days
		"ACHIEVEMENT_ID_5", //days
		"ACHIEVEMENT_ID_6", //days
		"ACHIEVEMENT_ID_7", //days
		"ACHIEVEMENT_ID_8", //2048 tile
		"ACHIEVEMENT_ID_9" //4096 tile
	};


	protected PlatformSocial(){
		this.completedAchievements = new List<string>();
		this.achievementsCache = new Dictionary<string, IAchievement>();
	}

	/// <summary>
	/// The callback gets the authentication result, true or false, before achievements load; the
	/// loaded achievements are only counted in the log.
	/// </summary>
	public void Initialize(PlatformSocialActivated callback){
		this.leaderboard = LEADERBOARD_ANDROID;
		this.achievements = ACHIEVEMENTS_ANDROID;

		Social.localUser.Authenticate((bool r)=>{
			LogLog.Log("Result of user authenticate = "+r);
			if (callback!=null)
				callback(r);

			if (r) {
				LogLog.Log("Auth user id="+Social.localUser.id);
				
				Social.LoadAchievements((IAchievement[] achiev)=>{
					LogLog.Log("GPGUI: Loaded Achievements: "+achiev.Length);
				});
			}
		});
	}

	private void syncScores(){
	}

	public void RegisterGameFinishStat(int levelsCleared, int totalPlayTime){
		if (Social.localUser.authenticated) {
			// Levels cleared go to the first leaderboard and total play time to the second.
			Social.ReportScore(levelsCleared, this.leaderboard[0], (bool r)=>{
				LogLog.Log("Result of post levels cleared = " + r);
			});
			Social.ReportScore(totalPlayTime, this.leaderboard[1], (bool r)=>{
				LogLog.Log("Result of post total time = " + r);
			});
		}
	}
	
	public void ShowLeaderboardUI(){
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
		}
	}
	public void ShowAchivementsUI(){
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		}
	}

	private void syncAchievements(){
		// Completed achievements join completedAchievements once, and each achievement is cached
		// by id without replacing an earlier entry.
		Social.LoadAchievements((IAchievement[] cache)=>{
			LogLog.Log("Got "+cache.Length+" achievements");
			foreach(IAchievement a in cache){
				if(a.completed && !this.completedAchievements.Contains(a.id)){
					LogLog.Log("Add completed achievement with id: "+a.id);
					this.completedAchievements.Add(a.id);
				}
				if(!this.achievementsCache.ContainsKey(a.id)){
					this.achievementsCache.Add(a.id, a);
				}
			}
		});
	}

	

	private bool isAchievementCompleted(string id){
		return this.completedAchievements.Exists(e => e==id);
	}

	/// <summary>
	/// The per-user counter is incremented and saved first, then thresholds of 10, 100 and 500 each
	/// unlock one achievement; for example, the tenth call reports achievements[0]. The ID is added
	/// to completedAchievements inside the callback, so until that runs, a later call can report it
	/// again.
	/// </summary>
	public void trackFinishPlay(){
		if (!Social.localUser.authenticated)
			return;
		string userId = Social.localUser.id;
		string key = userId+"_finishplay";
		int fpCounter = PlayerPrefs.GetInt(key, 0);
		fpCounter++;
		PlayerPrefs.SetInt(key, fpCounter);
		PlayerPrefs.Save();
		if(fpCounter>=10 && !isAchievementCompleted(this.achievements[0])){
			Social.ReportProgress(achievements[0], 100, (bool r)=>{
				this.completedAchievements.Add(this.achievements[0]);
				LogLog.Log("GPGUI: trackFinishPlay "+r);
			});
		}
		if(fpCounter>=100 && !isAchievementCompleted(this.achievements[1])){
			Social.ReportProgress(achievements[1], 100, (bool r)=>{
				this.completedAchievements.Add(this.achievements[1]);
				LogLog.Log("GPGUI: trackFinishPlay "+r);
			});
		}		
		if(fpCounter>=500 && !isAchievementCompleted(this.achievements[2])){
			Social.ReportProgress(achievements[2], 100, (bool r)=>{
				this.completedAchievements.Add(this.achievements[2]);
				LogLog.Log("GPGUI: trackFinishPlay "+r);
			});
		}

		this.trackDaysPlaying(this.achievements[3], 1);
		this.trackDaysPlaying(this.achievements[4], 9);
		this.trackDaysPlaying(this.achievements[5], 99);
		this.trackDaysPlaying(this.achievements[6], 364);

	}

	/// <summary>
	/// Tracks a play streak with two saved Unix-second timestamps per achievement: streak start and
	/// last play. A gap of over 48 hours restarts both; otherwise last play moves forward, and the
	/// streak completes once more than days*86400 seconds have passed since the start. With days=1,
	/// a first call at t stores t twice; a call at t+30h has a gap under 48h, and 30h exceeds 24h,
	/// so progress 100 is reported.
	/// </summary>
	private void trackDaysPlaying(string achId, int days){
		if (this.isAchievementCompleted (achId)) {
			return;
		}
		try {
			string userId = Social.localUser.id;
			string keyTrackDaysSinceStart = userId+"_tdst_"+achId;
			string keyTrackDaysLastStart = userId+"_tdlst_"+achId;
			TimeSpan t = (DateTime.UtcNow - new DateTime(1970, 1, 1));
			double newSeconds = t.TotalSeconds;

			string sDayStart = PlayerPrefs.GetString(keyTrackDaysSinceStart, "");
			double dayStart = 0;
			string sLastDayPlayed = PlayerPrefs.GetString(keyTrackDaysLastStart, "");
			double lastDayPlayed = 0;

			if(sDayStart!="")
				dayStart = double.Parse(sDayStart);
			if(sLastDayPlayed!="")
				lastDayPlayed = double.Parse(sLastDayPlayed);

			// A missing key reads as empty and leaves the value at 0, so the first call only
			// starts the streak.
			if(dayStart==0 || lastDayPlayed==0){
				PlayerPrefs.SetString(keyTrackDaysSinceStart, newSeconds.ToString());
				PlayerPrefs.SetString(keyTrackDaysLastStart, newSeconds.ToString());
				PlayerPrefs.Save();
				return;
			}else{
				if(newSeconds-lastDayPlayed>48*60*60){
					PlayerPrefs.SetString(keyTrackDaysSinceStart, newSeconds.ToString());
					PlayerPrefs.SetString(keyTrackDaysLastStart, newSeconds.ToString());
					PlayerPrefs.Save();
					return;
				}else{
					// A play within 48 hours keeps the streak and becomes the last-play time.
					PlayerPrefs.SetString(keyTrackDaysLastStart, newSeconds.ToString());
					PlayerPrefs.Save();
					if((newSeconds-dayStart)>days*24*60*60){
						Social.ReportProgress(achId, 100, (bool r)=>{
							LogLog.Log("Report completed id="+achId+" = "+r);
							// The ID is marked completed only after a successful report, so a
							// failed report is retried on a later play.
							if(r)
								this.completedAchievements.Add(achId);
						});
						return;
					}
				}
			}
		} catch (Exception x) {
			LogLog.Error("Unable to track dayslong achievement id="+achId+" for a reason: "+x.ToString());
		}
	}

	/// <summary>
	/// Reports without an authentication check and marks the ID completed when the callback runs,
	/// whatever the result.
	/// </summary>
	public void trackTile2048(){
		Social.ReportProgress(achievements[7], 100, (bool r)=>{
			this.completedAchievements.Add(this.achievements[7]);
			LogLog.Log("PlatformSocial: track 2048 tile = "+r);
		});
	}
	public void trackTile4096(){
		Social.ReportProgress(achievements[8], 100, (bool r)=>{
			this.completedAchievements.Add(this.achievements[8]);
			LogLog.Log("PlatformSocial: track 4096 tile = "+r);
		});
	}
}
