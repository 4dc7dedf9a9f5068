/*
 * Shows two indicator objects that track whether the ads component reports rewarded and
 * interstitial ads as ready, and quits on Escape. It also exposes methods that print a string and
 * send a named custom event through the imported Analytics class.
 */
using DevToDev;
using UnityEngine;

public class _fyber_test2 : MonoBehaviour
{
	public GameObject rwrd_ready;

	public GameObject ints_ready;

	public ads ADS;

	private void Start()
	{
		print("START");
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		// Readiness is polled every frame, so the indicators switch on and off as soon as the ads
		// state changes.
		rwrd_ready.active = ADS.IsRewardReady();
		ints_ready.active = ADS.IsInterstitialReady();
	}

	public void PRINT_DBG(string S)
	{
		print(S);
	}

	public void AN_CustomEvent(string eventName)
	{
		Analytics.CustomEvent(eventName);
	}
}
