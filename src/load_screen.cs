/*
 * Fades the image alpha from 1 to 0 over one second of game time, then loads the GAME scene once.
 */
using UnityEngine;
using UnityEngine.UI;

public class load_screen : MonoBehaviour {
	
public Image IMG;

public float A = 1;

void Update(){
     	IMG.color = new Color(IMG.color.r,IMG.color.g,IMG.color.b,A);   
	if (A>0) {
	   A = Mathf.Clamp01(A-Time.deltaTime);
	   if (A==0) Application.LoadLevel("GAME");	
	}
}

}
