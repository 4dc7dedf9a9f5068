/*
 * Drives a hovering copter ability that follows its bike and fires homing shots. Update positions
 * and tilts the copter from the bike's offset. While no bullet is live, LateUpdate picks a target
 * each frame and fires when it has one. Once a bullet is live it moves and checks hits against
 * skeletons, the solo boss and the other player, then ends with effects. The ability_bike_link on
 * the same object supplies the bike, the remaining time and the pop-in phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class ablt_copter : MonoBehaviour
{
	private ability_bike_link ABL;

	private Transform root;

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

	private void Awake()
	{
		ABL = GetComponent<ability_bike_link>();
		root = base.transform.GetChild(0);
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
			bullet.gameObject.active = false;
		}
	}

	private void Update()
	{
		if (ABL && ABL.BIKE)
		{
			foreach (Transform item in vint)
			{
				item.localEulerAngles = new Vector3(0f, Mathf.Repeat(Time.time * 1500f, 360f), 0f);
			}
			Vector3 pos = base.transform.position;
			// The tilt eases toward fifteen times the bike's z offset, clamped to ±3, giving at
			// most ±45 degrees.
			Xeuler = Mathf.Lerp(Xeuler, Mathf.Clamp(ABL.BIKE.transform.position.z - pos.z, -3f, 3f) * 15f, Time.deltaTime * 7.5f);
			// Unlike the cannon, Zmove accumulates: tilt clamped to ±5 adds up to 125 per second,
			// and the total is held within ±45.
			Zmove = Mathf.Clamp(Zmove + Mathf.Clamp(Xeuler, -5f, 5f) * 25f * Time.deltaTime, -45f, 45f);
			root.eulerAngles = new Vector3(Xeuler, 0f, 0f);
			// Rounds the clamped negation of PL1_front to 0 or 1; a value of -0.5 or lower gives
			// index 1.
			int frontIndex = Mathf.RoundToInt(Mathf.Clamp01(0f - G.PL.PL1_front));
			int playerIndex = G.PL.players.IndexOf(ABL.BIKE);
			float sideOffset = 2.5f;
			// The bike matching that index puts its copter 1.5 behind on x; the other bike's
			// copter sits 2.5 ahead.
			if (frontIndex == playerIndex)
			{
				sideOffset = -1.5f;
			}
			pos = new Vector3(Mathf.Lerp(pos.x, ABL.BIKE.transform.position.x + sideOffset, Time.deltaTime * 8f), Mathf.Lerp(pos.y, 1f, Time.deltaTime * 4f), pos.z + Zmove * 0.1f * Time.deltaTime);
			base.transform.position = pos;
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
			// While idle, the shot origin is reset to the copter's position every frame so it is
			// current when firing.
			b_pos = base.transform.position;
			b_from = b_pos;
			// 8 is both the skeleton search radius and the no-target marker checked before firing.
			float nearest = 8f;
			foreach (Transform target in G.MAP.OBJS.skeletons)
			{
				if (!target.gameObject.active)
				{
					continue;
				}
				float dist = (target.position - b_pos).magnitude;
				if (dist < nearest)
				{
					nearest = dist;
					b_to = target.position;
					// Skeleton shots fly straight at a fixed point without the world-speed carry,
					// at 1.5 times the speed.
					b_move = false;
				}
			}
			// An active kinematic boss within 12 units overrides any skeleton target.
			if (G.MAP.OBJS.SOLO_BOSS.gameObject.active && G.MAP.OBJS.SOLO_BOSS.RBmoto.isKinematic && (G.MAP.OBJS.SOLO_BOSS.transform.position - b_pos).magnitude < 12f)
			{
				nearest = 0f;
				b_to = G.MAP.OBJS.SOLO_BOSS.transform.position;
				b_move = true;
			}
			if (G.PL.players.Count > 1)
			{
				int targetIndex = 1 - ABL.BIKE.player;
				// A kinematic opponent overrides both skeleton and boss targets regardless of
				// distance.
				if (G.PL.players[targetIndex].RBmoto.isKinematic)
				{
					nearest = 0f;
					b_to = G.PL.players[targetIndex].transform.position;
					b_move = true;
				}
			}
			// Fires only after the pop-in has finished and when a target was found; otherwise the
			// scan repeats next frame.
			if (nearest < 8f && ABL.show_phase >= 1f)
			{
				bullet.position = b_from;
				b_life = 1f;
				b_dist = 0f;
				bullet.gameObject.active = true;
				G.GAME.add_effect("bullet_glow", b_pos, 2, 2f);
				G.GAME.play_sound("energy_gun", multiplay: true, randomize_speed: true);
			}
			return;
		}
		// At 0.4 per second the bullet lives at most 2.5 seconds.
		b_life -= Time.deltaTime * 0.4f;
		// The target point is fixed at firing time, so the shot does not follow a moving target.
		Vector3 step = (b_to - b_from).normalized * Time.deltaTime * 7f;
		if (b_move)
		{
			b_pos += new Vector3(G.PL.SPEED * G.PL.global_SPEED, 0f, 0f) * Time.deltaTime;
		}
		else
		{
			// Skeleton shots travel 10.5 units per second instead of 7.
			step *= 1.5f;
		}
		b_pos += step;
		bullet.position = new Vector3(b_pos.x, 0.5f, b_pos.z);
		b_dist += step.magnitude;
		// The shot ends 0.5 units past the distance to its target; a skeleton 6 units away ends it
		// after 6.5 units of aimed travel.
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
