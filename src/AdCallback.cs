/*
 * Tracks whether an ad of one format is loaded. The SDK callbacks store or clear the ad only when
 * the reported format matches, and Run plays the stored ad once.
 */
using UnityEngine;
using UnityEngine.UI;
using FyberPlugin;

public class AdCallback : RequestCallback
{

	public bool IsAvailable() { return _adUnit != null; }
	
	public void OnAdAvailable(Ad ad) {
		if(ad.AdFormat == _trackedAd) {
			_adUnit = ad;
		}
	}
	
	public void OnAdNotAvailable(AdFormat adFormat) {
		if(adFormat == _trackedAd) {
			_adUnit = null;
		}
	}
	
	public void OnRequestError(RequestError error) {
		Debug.Log("AD_CALLBACK ERR::"+error.Description);
	}

	private Ad _adUnit;
	private AdFormat _trackedAd;

	public AdCallback(AdFormat format) { _trackedAd = format; }

	public bool Run()
	{
		if (_adUnit == null)
		{
			Debug.LogFormat("ad {0} unavailable", _trackedAd.ToString());
            return false;
		}

        if (_trackedAd == AdFormat.INTERSTITIAL)
            G.DEV2DEV.CustomEvent("Interstitial display");


        _adUnit.Start();
		
		// Dropping the ad after Start means a fresh request must succeed before Run returns true
		// again.
		_adUnit = null;

        return true;

    }
}
