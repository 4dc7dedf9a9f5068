/*
 * Shows a turn sign before the camera reaches a given x and then adds the turn angle to the camera
 * angle once, after which the object switches itself off.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiG_turning : MonoBehaviour {
	
	public float turn_after;
	public float turn_to;
	public Transform sign;
	
	// Use this for initialization
	private void Start () {
	
	}
	
	public void start_turn_to(float to, float after) {
		turn_after = after;
		turn_to = to;
		
		// The sign is mirrored by the direction of turn_to.
		sign.localScale = new Vector3(0.5f * Mathf.Sign(turn_to), 0.5f, 0.5f);
		
		if (turn_after > 0) {
			gameObject.active = true;
		}
	}
	
	// Update is called once per frame
	private void Update () {
		float dist_to_turn = turn_after - G.camT.position.x;
		
		
		if (G.NUI.cur_group == "GAME_SOLO" || G.NUI.cur_group == "GAME_PVP") {
			// During a game the sign is shown only while the distance is between 1 and 4, between
			// 7 and 10, or over 13 units, so it flashes as the camera gets closer.
			if (dist_to_turn > 1f && dist_to_turn < 4f || dist_to_turn > 7f && dist_to_turn < 10f ||  dist_to_turn > 13f) {
				sign.gameObject.active = true;
			} else {
				sign.gameObject.active = false;
			}
		} else {
			sign.gameObject.active = false;
		}
		
		// turn_after is set to 0 after the turn, so the angle is added only once.
		if (dist_to_turn < 0f && turn_after > 0f) {
			G.PL.cam_ang += turn_to;
			turn_after = 0f;
			gameObject.active = false;
		}
		if (turn_after == 0f) {
			gameObject.active = false;
		}
	}
}
