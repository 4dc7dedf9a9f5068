/*
 * Extra-life pickup. While free, it hides once ten units behind the camera. The first player
 * within 1.2 units who has room takes it: the heart joins that bike's HEARTS, pops to size 3, then
 * settles while its glow grows.
 */
using UnityEngine;
using System;

public class heart3d : MonoBehaviour {

public bike BIKE;
public Transform glow;
public float size = 2;

public void reset(){
	size = 2;
	this.BIKE = null;
	this.transform.localScale = new Vector3(size,size,size);
	this.glow.localScale = new Vector3(1,1,1);
	gameObject.active = true;
}
	
void Update () {
		if (!BIKE) {
		 if (this.transform.position.x + 10 < G.camT.position.x) { gameObject.active = false; return; }
     		 foreach (bike BB in G.PL.players) 
		     {
		       if ((BB.transform.position-this.transform.position).magnitude<1.2f && BB.HEARTS.Count<BB.MAX_HEARTS) {
				this.BIKE = BB;
				BB.HEARTS.Add(this);
				this.size = 3;
				this.transform.localScale = new Vector3(size,size,size);
				G.GAME.play_sound("take_heart",true, true);
		    if (G.NUI.cur_group=="GAME_SOLO") G.DEV2DEV.extra_life("arcade"); else G.DEV2DEV.extra_life("duel");
				break;
			  }
		     }
		} else {
		float minsize=1.3f;
		if (size>minsize) {
			size = Mathf.Lerp(size, 1, Time.deltaTime*5);
			// The clamp stops shrinking at 1.3, so the glow ends at scale 1.7 (3 - 1.3); while
			// size is 2 or more, the glow stays at 1.
			size = Mathf.Clamp(size,minsize,5);
			this.transform.localScale = new Vector3(size,size,size);
			float mul = Mathf.Clamp(3-size,1,5);
			this.glow.localScale = new Vector3(mul,mul,mul);
		}
		}
	}
}
