/*
 * Drives a hovering cannon ability that flies beside its bike, swings its head between two end
 * angles and fires a bullet along the x axis at each end. Update positions the body and head and
 * launches the bullet; LateUpdate moves the live bullet, checks hits against skeletons, the solo
 * boss and the other player, and ends it with effects. The ability_bike_link on the same object
 * supplies the bike, the remaining time and the pop-in phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class ablt_cannon : MonoBehaviour
{
	private ability_bike_link ABL;

	private Transform root;

	private Transform head;

	public List<Transform> vint = new List<Transform>();

	private float Xeuler;

	private float Zmove;

	public Transform bullet;

	public Vector3 b_from;

	public Vector3 b_pos;

	public Vector3 b_to;

	private float b_dist;

	private float b_life;

	private bool b_move;

	private float Z_ANG;

	private void Awake()
	{
		ABL = GetComponent<ability_bike_link>();
		root = base.transform.GetChild(0);
		head = base.transform.GetChild(0).GetChild(0);
	}

	private void OnDisable()
	{
		// A positive timer means the ability was switched off early rather than timing out, so a
		// small burst marks its disappearance.
		if (ABL.timer > 0f)
		{
			G.GAME.add_effect("hit_small", root.position, 2, 1f);
		}
	}

	private void OnEnable()
	{
		// On the first activation ABL may not be wired to a bike yet, so the reset is skipped.
		if (ABL && ABL.BIKE)
		{
			base.transform.position = ABL.BIKE.transform.position;
			Zmove = 0f;
			Xeuler = 0f;
			Z_ANG = 0f;
			bullet.gameObject.active = false;
			head.localEulerAngles = new Vector3(0f, Z_ANG, 0f);
		}
	}

	private void Update()
	{
		if (ABL && ABL.BIKE)
		{
			foreach (Transform item in vint)
			{
				// Rotors spin at 1500 degrees per second from global time, so every rotor shares
				// the same angle.
				item.localEulerAngles = new Vector3(0f, Mathf.Repeat(Time.time * 1500f, 360f), 0f);
			}
			Vector3 pos = base.transform.position;
			// The tilt follows the bike's z offset minus a small share of its steering angle; the
			// offset is clamped to ±3, so tilt tops out at ±45 degrees.
			Xeuler = Mathf.Lerp(Xeuler, Mathf.Clamp(ABL.BIKE.transform.position.z - pos.z - ABL.BIKE.angle_move * 0.025f, -3f, 3f) * 15f, Time.deltaTime * 10f);
			// Zmove lags behind three times the tilt and drives the slow z drift applied further
			// down.
			Zmove = Mathf.Lerp(Zmove, Xeuler * 3f, Time.deltaTime * 10f);
			root.eulerAngles = new Vector3(Xeuler, 0f, 0f);
			// Rounds the clamped negation of PL1_front to 0 or 1; a value of -0.5 or lower gives
			// index 1, anything above gives 0.
			int frontIndex = Mathf.RoundToInt(Mathf.Clamp01(0f - G.PL.PL1_front));
			int playerIndex = G.PL.players.IndexOf(ABL.BIKE);
			float sideOffset = 2.5f;
			// The bike matching that index puts its cannon 1.5 behind on x; the other bike's
			// cannon sits 2.5 ahead.
			if (frontIndex == playerIndex)
			{
				sideOffset = -1.5f;
			}
			pos = new Vector3(Mathf.Lerp(pos.x, ABL.BIKE.transform.position.x + sideOffset, Time.deltaTime * 8f), Mathf.Lerp(pos.y, 1.25f, Time.deltaTime * 4f), pos.z + Zmove * 0.1f * Time.deltaTime);
			base.transform.position = pos;
			// The head swings at 500 degrees per second toward -180 when the offset is positive
			// and toward 0 when it is negative, staying within that range.
			Z_ANG = Mathf.Clamp(Z_ANG - Mathf.Sign(sideOffset) * Time.deltaTime * 500f, -180f, 0f);
			head.localEulerAngles = new Vector3(0f, Z_ANG, 0f);
			// One bullet at a time, only after the pop-in has finished, and only when the head is
			// within one degree of an end angle.
			if (!bullet.gameObject.active && ABL.show_phase >= 1f && (Z_ANG < -179f || Z_ANG > -1f))
			{
				// With a negative offset Clamp01(1.5) is 1, so the bullet starts 0.5 further along
				// x.
				b_pos = base.transform.position + new Vector3(0.5f * Mathf.Clamp01(0f - sideOffset), 0f, 0f);
				b_from = b_pos;
				// The target lies 10 units away on x, opposite the sign of the offset: an offset
				// of 2.5 fires toward -x, one of -1.5 fires toward +x.
				b_to = b_from - new Vector3(10f, 0f, 0f) * Mathf.Sign(sideOffset);
				G.GAME.add_effect("bullet_glow", b_pos, 2, 2f);
				G.GAME.play_sound("energy_gun", multiplay: true, randomize_speed: true);
				bullet.position = b_from;
				b_life = 1f;
				b_dist = 0f;
				b_move = true;
				bullet.gameObject.active = true;
			}
		}
		else
		{
			base.gameObject.active = false;
		}
	}

	private void LateUpdate()
	{
		if (!bullet.gameObject.active)
		{
			return;
		}
		// At 0.4 per second the bullet lives at most 2.5 seconds.
		b_life -= Time.deltaTime * 0.4f;
		// The bullet covers 7 units per second toward its target.
		Vector3 step = (b_to - b_from).normalized * Time.deltaTime * 7f;
		if (b_move)
		{
			// The bullet is also carried along x by the world speed, so it keeps pace with the
			// scrolling scene.
			b_pos += new Vector3(G.PL.SPEED * G.PL.global_SPEED, 0f, 0f) * Time.deltaTime;
		}
		else
		{
			step *= 1.5f;
		}
		b_pos += step;
		bullet.position = new Vector3(b_pos.x, 0.5f, b_pos.z);
		// Only the aimed step is counted, so the world-speed carry does not use up range.
		b_dist += step.magnitude;
		// The bullet ends once it has travelled 0.5 units past the start-to-target length; here
		// that is 10.5 units, about 1.5 s at 7 per second.
		if (b_dist - 0.5f > (b_from - b_to).magnitude)
		{
			b_life = 0f;
		}
		// Hits are measured from a point at height 0 under the bullet.
		Vector3 hitPos = new Vector3(b_pos.x, 0f, b_pos.z);
		float hitRadius = 1f;
		foreach (Transform skeletonTr in G.MAP.OBJS.skeletons)
		{
			if (!skeletonTr.gameObject.active)
			{
				continue;
			}
			// There is no break, so every active skeleton within 1 unit dies in the same frame.
			if ((skeletonTr.position - hitPos).magnitude < hitRadius)
			{
				ABL.BIKE.add_combo_sound();
				b_life = 0f;
				skeletonTr.GetComponent<skeleton>().kill(ABL.BIKE.veloc.normalized);
			}
		}
		hitRadius = 1.15f;
		// The boss can be hit only while its body is kinematic and its cooldown has run out.
		if (G.MAP.OBJS.SOLO_BOSS.gameObject.active && G.MAP.OBJS.SOLO_BOSS.RBmoto.isKinematic && G.MAP.OBJS.SOLO_BOSS.culldown_timer <= 0f && (hitPos - G.MAP.OBJS.SOLO_BOSS.transform.position).magnitude < hitRadius)
		{
			b_life = 0f;
			G.MAP.OBJS.SOLO_BOSS.SOLOBOSS.bang_soloboss();
			if (G.MAP.OBJS.SOLO_BOSS.RBmoto.isKinematic)
			{
				ABL.BIKE.add_score(G.GAME.get_score("hit_soloboss_by_copter"));
			}
		}
		hitRadius = 1.15f;
		if (G.PL.players.Count > 1)
		{
			// This assumes player indices are 0 and 1, so the opponent is the other one.
			int enemyIndex = 1 - ABL.BIKE.player;
			if (G.PL.players[enemyIndex].RBmoto.isKinematic && G.PL.players[enemyIndex].culldown_timer <= 0f && (hitPos - G.PL.players[enemyIndex].transform.position).magnitude < hitRadius)
			{
				ABL.BIKE.add_score(100);
				b_life = 0f;
				G.PL.players[enemyIndex].kill(string.Empty);
			}
		}
		if (b_life <= 0f)
		{
			bullet.gameObject.active = false;
			G.GAME.add_effect("bullet_prts", new Vector3(b_pos.x, 0.1f, b_pos.z), 10, 1f);
			G.GAME.add_effect("bullet_glow", new Vector3(b_pos.x, 0.1f, b_pos.z), 2, 2f);
			G.GAME.add_effect("bullet_trail", new Vector3(b_pos.x, 0.02f, b_pos.z), 1, 0f);
			G.PL.bullet_hit(hitPos);
		}
	}
}
