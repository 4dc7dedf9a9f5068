using UnityEngine;

/// <summary>
/// The sign shown while the store answers. It hides itself when timer runs out (unscaled time), so
/// a store that never answers cannot block the screen.
/// </summary>
public class wait_purchaise : MonoBehaviour {

	public float timer;

	void Update(){
		timer -= Time.unscaledDeltaTime;
		if (timer <= 0) gameObject.active = false;
	}
}
