/*
 * Shows a bubble at a biker. show picks a frame and starts the clock, then LateUpdate grows the
 * bubble along animation curves, holds it, shrinks it and hides the object. Meanwhile it follows
 * the biker and turns to the camera's yaw.
 */
using UnityEngine;
using System;

public class emoji : MonoBehaviour {

public bike BIKER;
public Transform BIKERT;
float phase;
float timer;

public AnimatedUV AUV;
public Transform rootT;
public Transform buble_mesh_T;
internal bool reset_bubble;

/// <summary>
/// Random.Range with ints excludes its upper bound, so mode 0 picks frames 1 to 4, mode 1 frames 1
/// to 5, mode 2 frames 7 to 15, and mode 3 always frame 6.
/// </summary>
public void show(int mode){
	if (mode==0) AUV.setframe(UnityEngine.Random.Range(1,5));
	if (mode==1) AUV.setframe(UnityEngine.Random.Range(1,6));
	if (mode==2) AUV.setframe(UnityEngine.Random.Range(7,16));
	if (mode==3) AUV.setframe(6);
	phase = 0;
	timer = 0.5f;
	// Modes 2 and 3 start the clock at 0.5 s, so they stay on screen half a second less.
	if (mode<2) timer=0;
	update_phase();
	phase = 0;
	gameObject.active = true;
}

void LateUpdate () {
	timer+=Time.deltaTime;
	if (timer>2.5f && phase==0) gameObject.active=false;
	update_phase();
	transform.eulerAngles = new Vector3(0,G.camT.eulerAngles.y,0);
	if (reset_bubble) reset_bubble_pos();
}

public void reset_bubble_pos(){
	reset_bubble = false;
	buble_mesh_T.localPosition = new Vector3(0,5.26f,-2.46f);
	buble_mesh_T.localEulerAngles = new Vector3(45,0,0);
}

void update_phase(){
	if (phase<1 && G.GAME && timer<2.5f || phase>0 && G.GAME && timer>2.5f) {
		rootT.transform.localScale = new Vector3(G.GAME.curves.emoji_x.Evaluate(phase),G.GAME.curves.emoji_y.Evaluate(phase),G.GAME.curves.emoji_y.Evaluate(phase));
		if (timer<2) phase = Mathf.Clamp01(phase+Time.unscaledDeltaTime*3);
		if (timer>2) phase = Mathf.Clamp01(phase-Time.unscaledDeltaTime*6);		
	}
	if (BIKER) {
		transform.position = BIKERT.position;
	}
}
}
