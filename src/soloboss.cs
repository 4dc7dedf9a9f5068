using UnityEngine;

/// <summary>
/// Bomb dropping of the solo boss. Sits on the boss bike (bike.SOLOBOSS); once the bike has reached
/// its spot ahead of the camera (dropping) and while it rides, it drops queues of bombs from the
/// pool toward the player. The last bomb of a queue carries the player bomb to throw back.
/// </summary>
public class soloboss : MonoBehaviour {

	public bool dropping;
	public int max_queue_length;
	public float max_aim_timer;
	public float max_wait_timer;
	public int megabombs_count;

	bike BIKE;
	bomb_soloboss held; // bomb in the boss's hands, not dropped yet
	int queue_pos; // bombs of the current queue already prepared
	int megabombs_left;
	float aim_timer;
	float wait_timer;

	void Awake(){
		BIKE = GetComponent<bike>();
	}

	public void reset(){
		dropping = false;
		held = null;
		queue_pos = 0;
		megabombs_left = 0;
		aim_timer = 0;
		wait_timer = 0;
	}

	/// <summary>
	/// A hit by a thrown bomb or a bullet; the bike's kill takes a heart or kills the boss and
	/// gives the scores.
	/// </summary>
	public void bang_soloboss(){
		BIKE.kill("bomb");
	}

	void Update(){
		if (!dropping) return;
		if (!BIKE.RBmoto.isKinematic) {
			// A bomb still in the hands of a crashed boss falls where it is.
			if (held) {
				held.drop(held.transform.position.z);
				held = null;
			}
			return;
		}
		if (G.DBG.autokill_boss) {
			bang_soloboss();
			return;
		}

		if (held) {
			held.transform.position = transform.position + new Vector3(0,1.5f,0);
			aim_timer -= Time.deltaTime;
			if (aim_timer <= 0) {
				held.drop(G.PL.players[0].transform.position.z);
				held = null;
				queue_pos++;
				if (queue_pos >= max_queue_length) {
					queue_pos = 0;
					wait_timer = max_wait_timer;
				}
			}
			return;
		}

		if (wait_timer > 0) {
			wait_timer -= Time.deltaTime;
			return;
		}

		if (queue_pos == 0) megabombs_left = megabombs_count;
		bool last = queue_pos >= max_queue_length - 1;
		// The megabombs are spread at random over the other places of the queue; the last bomb
		// carries the player bomb unless that one is still in play.
		bool mega = !last && Random.Range(0, max_queue_length - 1 - queue_pos) < megabombs_left;
		if (mega) megabombs_left--;
		held = G.MAP.get_bomb_soloboss();
		held.prepare_bomb(transform.position + new Vector3(0,1.5f,0), last && !G.MAP.OBJS.BOMB.enabled, mega);
		aim_timer = max_aim_timer;
	}
}
