/*
 * Wraps static calls into a Java game-center class for achievements, leaderboard scores,
 * dashboards and logout. Awake creates that class reference and sets the static Instance only when
 * GConst.UseNearMe is set.
 */
using UnityEngine;

public class NearMeHandler : MonoBehaviour {
	const string appName = "Muffin Knight";
	const string appId = "YOUR_APP_ID";
	const string appKey = "YOUR_APP_KEY";
	const string appSecret = "YOUR_APP_SECRET";
	AndroidJavaClass javaClass;

	static NearMeHandler instance = null;
	public static NearMeHandler Instance { get { return instance; } }
	
	void Awake() {
		// Without GConst.UseNearMe, Instance stays null and javaClass is never created, so every
		// method here would throw if reached.
		if(GConst.UseNearMe) {
			instance = this;
			javaClass = new AndroidJavaClass("com.nearme.gamecenter.api.OppoUnity");
		}
	}
	
	public void Initialize() {
		DebugMuffin.LogBari("nearMe Start");
		javaClass.CallStatic("initialize", appName, appId, appKey, appSecret);
		DebugMuffin.LogBari("nearMe initialized");
	}
	
	public void UnlockAchievement(string achId) {
		javaClass.CallStatic("unlockAchievement", achId);
	}
	
	public void PostLeaderboardScore(string leadId, int score) {
		javaClass.CallStatic("submitScore", leadId, score);
	}
	
	public void ShowDashboard() {
		javaClass.CallStatic("openDashboard");
	}
	
	public void ShowAchievements() {
		javaClass.CallStatic("openAchievements");
	}
	
	public void ShowLeaderboards() {
		javaClass.CallStatic("openLeaderboards");
	}
	
	public void LogoutUser() {
		javaClass.CallStatic("logoutUser");
	}
}
