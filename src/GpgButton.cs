/*
 * Sets up Play Games with saved games on start, signs out any current user, waits one unscaled
 * second, then authenticates again. It passes the result to EventManager.PushAuthResult.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GpgButton : MonoBehaviour
{
	private IEnumerator _logout;
	// Use this for initialization
	void Start ()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		ChangeAccount();	

	}
	
	public void ChangeAccount()
	{
		// A non-null _logout means a cycle is running, so repeated calls do nothing until
		// OnAuthResult clears it.
		if(_logout != null)
		{
			return;
		}

		_logout = LogoutCoroutine();

		StartCoroutine(_logout);
	}

	private IEnumerator LogoutCoroutine()
	{
		if(PlayGamesPlatform.Instance != null && PlayGamesPlatform.Instance.IsAuthenticated())
		{
			((PlayGamesPlatform)Social.Active).SignOut();
			// Marks an account switch; save_cloud_controller reads this flag and then deletes keys
			// missing from the cloud.
			PlayerPrefs.SetInt("acc_change",1);

			yield return new WaitForSecondsRealtime(1);
		}

		PlayGamesPlatform.Instance.Authenticate(OnAuthResult, false);		
	}

	private void OnAuthResult(bool isSuccess)
	{
		_logout = null;
		if (isSuccess) {
			Debug.Log ("Local user's email is " + ((PlayGamesLocalUser)Social.localUser).Email);
		}
		EventManager.PushAuthResult(isSuccess);		
	}
}
