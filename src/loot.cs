/*
 * Pickup box placed at ground level. While free, it hides ten units behind the camera. The first
 * kinematic player within 1.1 units with fewer than three megabombs takes it, and the box then
 * flies to that player and shrinks away.
 */
using UnityEngine;
 
public class loot : MonoBehaviour {

public enum loot_type {megabomb}

public loot_type type;

Transform TAKER;
float phase;

public void show(Vector3 pos){
	this.transform.position = new Vector3(pos.x,0,pos.z);
	gameObject.active = true;
	TAKER = null;
	this.transform.localScale = new Vector3(1,1,1);
	phase=0;
}

void Update () {
	 if (this.transform.position.x + 10 < G.camT.position.x) { gameObject.active = false; return; }

	 if (!TAKER) {
     		 foreach (bike BB in G.PL.players) 
		     {
			if (BB.RBmoto.isKinematic) {
		       if ((this.transform.position-BB.transform.position).magnitude<1.1f) {
				if (this.type==loot_type.megabomb && BB.megabomb<3) {
				       BB.change_megabomb_count( 1);
				       TAKER = BB.transform;
				       G.GAME.add_effect("take_megabomb", BB.transform.position,1,4);
				       }
				if (TAKER) {
				       G.GAME.play_sound("take_box",true, true);
				       this.transform.localScale = new Vector3(1.35f,1.35f,1.35f) ;
				       break;
				       }
			}
		      }
		     }
	 }
	else {
	// The lerp factor grows with phase, so the box speeds up as it closes in; phase passes 0.5
	// after about 0.17 s and the object hides.
	phase+=Time.deltaTime*3;
	transform.position = Vector3.Lerp(transform.position, TAKER.position +new Vector3(0,0.5f,0),Time.deltaTime* 15* phase );
	transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0,0,0),Time.deltaTime* 15* phase );
	if (phase>0.5) gameObject.active = false;
	}
}
}
