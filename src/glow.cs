/*
 * Fades an image from a warm tint to black over 0.8 s of unscaled time, then deactivates it; each
 * enable restarts the fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class glow : MonoBehaviour {

public Image IMG;
float phase;

void OnEnable(){
     phase = 0.8f;
	 update_img();
}

void Update () {
		phase = Mathf.Clamp01(phase-Time.unscaledDeltaTime);
		update_img();
}

void update_img(){
		IMG.color = new Color(phase,phase*(0.5f+phase*0.5f),phase*phase);
		if (phase==0) gameObject.active = false;
}

}
