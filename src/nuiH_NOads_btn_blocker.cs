using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each frame the button is enabled only while a rewarded ad is ready.
/// </summary>
public class nuiH_NOads_btn_blocker : MonoBehaviour {
	internal Button BTN;
	
	private void Start() {
		BTN = GetComponent<Button>();
	}
	
	private void Update() {
		if (BTN) {
			BTN.interactable = G.ADS.IsRewardReady();
		}
	}
}
