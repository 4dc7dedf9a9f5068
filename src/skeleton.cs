using UnityEngine;
using System.Collections;

/// <summary>
/// A skeleton standing on the track. A riding bike that runs into it, or an ability, kills it for
/// score; it then drops its flag and, when the build queue allows coins, a coin to collect.
/// </summary>
public class skeleton : MonoBehaviour {

	public flag FLAG; // the flag it carries (a child; map destroys it on most skeletons)
	public Transform coin; // the coin it drops (a child, hidden until the kill)
	public bool magnet_coin; // set by the magnet while it pulls the coin

	Vector3 flag_pos;
	Quaternion flag_rot;
	Vector3 coin_pos;
	Quaternion coin_rot;
	Vector3 coin_veloc;

	void Awake(){
		if (FLAG) {
			flag_pos = FLAG.transform.localPosition;
			flag_rot = FLAG.transform.localRotation;
		}
		coin_pos = coin.localPosition;
		coin_rot = coin.localRotation;
	}

	/// <summary>
	/// Placing it again puts its flag back in its hand and its coin away.
	/// </summary>
	void OnEnable(){
		if (FLAG) {
			FLAG.transform.parent = transform;
			FLAG.transform.localPosition = flag_pos;
			FLAG.transform.localRotation = flag_rot;
			FLAG.reset();
		}
		coin.parent = transform;
		coin.localPosition = coin_pos;
		coin.localRotation = coin_rot;
		coin.gameObject.active = false;
		magnet_coin = false;
	}

	void Update(){
		// Switched off once 10 units behind the camera, like the pickups.
		if (transform.position.x + 10 < G.camT.position.x) { gameObject.active = false; return; }
		foreach (bike BB in G.PL.players) {
			if (BB.RBmoto.isKinematic && near(BB.transform.position, transform.position)) {
				BB.add_combo_sound();
				kill(BB.veloc.normalized);
				break;
			}
		}
	}

	static bool near(Vector3 a, Vector3 b){
		return (new Vector2(a.x, a.z) - new Vector2(b.x, b.z)).magnitude < 1;
	}

	public void kill(Vector3 direction){
		Vector3 pos = transform.position;
		G.GAME.add_effect("skeleton_head", pos + new Vector3(0, 0.35f, 0), 1, 0);
		G.GAME.add_effect("skeleton_body", pos + new Vector3(0, 0.35f, 0), 1, 0);
		G.GAME.add_effect("skeleton_parts", pos + new Vector3(0, 0.35f, 0), 6, 0);

		if (FLAG) {
			FLAG.transform.parent = transform.parent;
			FLAG.Veloc = direction;
			FLAG.phase = 0.01f;
		}

		if (G.MAP.cur_build_map_queue.enable_coins) {
			// The coin lives on after the skeleton is gone, so the map runs it.
			coin.parent = transform.parent;
			coin.position = new Vector3(pos.x, 0.5f, pos.z);
			coin_veloc = new Vector3(direction.x * 2, 4, direction.z * 2);
			magnet_coin = false;
			coin.gameObject.active = true;
			G.MAP.StartCoroutine(coin_life(pos));
		}

		gameObject.active = false;
	}

	/// <summary>
	/// The dropped coin jumps out and spins; a riding bike within a unit takes it. It goes when the
	/// skeleton is placed again (or parked by the map) or once 10 units behind the camera.
	/// </summary>
	IEnumerator coin_life(Vector3 place){
		while (coin.gameObject.active) {
			if (transform.position != place || coin.position.x + 10 < G.camT.position.x) {
				coin.gameObject.active = false;
				break;
			}
			// The magnet moves a pulled coin itself.
			if (!magnet_coin) {
				coin_veloc.y -= Time.deltaTime * 15;
				coin.position += coin_veloc * Time.deltaTime;
				if (coin.position.y < 0.5f) {
					coin.position = new Vector3(coin.position.x, 0.5f, coin.position.z);
					coin_veloc = Vector3.zero;
				}
			}
			coin.rotation = Quaternion.Euler(0, Mathf.Repeat(Time.time * 360, 360), 0) * coin_rot;
			foreach (bike BB in G.PL.players) {
				if (BB.RBmoto.isKinematic && near(BB.transform.position, coin.position)) {
					take_coin();
					break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// The nearest bike gets the coin: it counts in its run, and in a solo run it goes to the
	/// player's coins.
	/// </summary>
	public void take_coin(){
		coin.gameObject.active = false;
		magnet_coin = false;
		bike taker = null;
		foreach (bike BB in G.PL.players) {
			if (!taker || (BB.transform.position - coin.position).magnitude < (taker.transform.position - coin.position).magnitude) taker = BB;
		}
		taker.coins++;
		G.NUI.add_score_txt(1, coin.position, true);
		if (G.NUI.cur_group == "GAME_SOLO") G.GAME_SOLO.add_coin(1);
	}
}
