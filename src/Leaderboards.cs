/*
 * Signs in to Google Play Games and serves a single leaderboard. On the Windows editor, the
 * Windows player and the macOS editor, GC_on is off, so no initialization, login, score report or
 * leaderboard UI happens. Awake configures and activates the Play Games platform, Start logs in,
 * and ProcessAuthentication records the result and passes it to EventManager.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class Leaderboards : MonoBehaviour {
	private bool log_in;
	public string leaderboardID_ios;
	public string leaderboardID_android;
	bool test_mod = false;
	bool GC_on = true;

	private void Awake()
	{
		// Turns off every Play Games call on these desktop platforms.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor) GC_on = false;
		if (GC_on && !test_mod)
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
		}
	}
	// Use this for initialization
	void Start () {
		if (GC_on && !test_mod)
			login();
	}

	void playAuthenticate(bool success)
	{
		Debug.Log("Authentication result " + success);
	}

	void ProcessAuthentication(bool success)
	{
		if (success) {
			log_in = true;
			Debug.Log ("Authenticated");
		} else {
			Debug.Log ("Failed to authenticate");
		}
		EventManager.PushAuthResult(success);
	}

	public void ReportBestScore()
	{
		if(GC_on && !test_mod)
		{
			// The Android leaderboard ID is used on every platform.
			string leaderboardID = leaderboardID_android;

			if (Social.localUser.authenticated == false)
			{
				return;
			}

			// Reports only when signed in, and passes PL.best through G.decod first.
			int scoreToPost = G.decod(G.PL.best);

			Debug.Log("Reporting score " + scoreToPost + " on leaderboard " + leaderboardID);
			Social.ReportScore(scoreToPost, leaderboardID, (bool success) => {
				Debug.Log(success ? "Reported score successfully" : "Failed to report score");
			});
		}
	}

	public void login()
	{
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	public void login_out()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
	}

	public void open_leaderboards()
	{
		if(GC_on && !test_mod)
		{
			// When not signed in, this starts a login instead of opening the UI.
			if(Social.Active.localUser.authenticated)
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID_android);
			}
			else login();
		}
	}
}
