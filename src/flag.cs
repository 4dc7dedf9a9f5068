/*
 * Animates a flag. At phase 0 its texture scrolls endlessly. Setting phase between 0 and 1 plays a
 * one-way drop lasting about a third of a second, and the flag then holds still until phase
 * returns to 0.
 */
using UnityEngine;
 
public class flag : MonoBehaviour {

public MeshRenderer MR;
public Vector3 Veloc;
public Transform flagT;
internal float phase;

void OnEnable(){
	phase = 0;
}

void Update () {
	if (phase==0) MR.material.SetTextureOffset ("_MainTex", new Vector2(Mathf.Repeat (Time.time * -0.75f, 1f),0));
	if (phase>0 && phase<1) {
		phase = Mathf.Clamp01(phase+ Time.deltaTime*3);
		MR.material.SetTextureOffset ("_MainTex", new Vector2(phase*1.25f,0));
		flagT.localEulerAngles = new Vector3(-26-phase*70,-90,0);
		flagT.localPosition = new Vector3(0.28f,0.63f-phase*0.25f,-0.24f);
		transform.position+=Veloc*2*Time.deltaTime;
	}
}

public void reset(){
	flagT.localEulerAngles = new Vector3(-26,-90,0);
	flagT.localPosition = new Vector3(0.28f,0.63f,-0.24f);
	phase = 0;
}

}
