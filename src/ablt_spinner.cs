/*
 * Drives a spinning-blade ability centred on its bike. It spins up over a third of a second,
 * scales sound with spin speed, and shows a trail at full speed. Every blade within 1 unit of an
 * object acts on it: skeletons die, scenery of four themes is broken, toppled or pushed aside,
 * falling boss bombs are knocked toward the lava edge, and a vulnerable opponent is killed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ablt_spinner : MonoBehaviour
{
	private ability_bike_link ABL;

	public List<Transform> blades = new List<Transform>();

	private float speed;

	private float ANG;

	public GameObject trail;

	public AudioSource AS;

	private void Awake()
	{
		ABL = GetComponent<ability_bike_link>();
	}

	private void OnEnable()
	{
		AS.volume = 0f;
		speed = 0f;
		ANG = 0f;
		trail.active = false;
	}

	private void LateUpdate()
	{
		ANG += Time.deltaTime * speed;
		// ANG grows by the current speed per second, so at full speed the spinner turns 750
		// degrees per second.
		base.transform.eulerAngles = new Vector3(0f, Mathf.Repeat(ANG * 750f, 360f), 0f);
		if (speed < 1f)
		{
			// Speed reaches 1 after about 0.33 s, and the trail is turned on at that moment.
			speed = Mathf.Clamp01(speed + Time.deltaTime * 3f);
			if (speed >= 1f)
			{
				trail.active = true;
			}
		}
		if (G.GAME.audio.enable_sound)
		{
			AS.volume = speed * 0.7f;
		}
		else
		{
			AS.volume = 0f;
		}
		// Pitch follows spin speed, so the sound rises as the blades speed up.
		AS.pitch = speed;
		float radius = 1f;
		foreach (Transform blade in blades)
		{
			foreach (Transform skeletonTr in G.MAP.OBJS.skeletons)
			{
				if (!skeletonTr.gameObject.active)
				{
					continue;
				}
				if ((skeletonTr.position - blade.position).magnitude < radius)
				{
					ABL.BIKE.add_combo_sound();
					skeletonTr.GetComponent<skeleton>().kill(ABL.BIKE.veloc.normalized);
				}
			}
			// Decor lists are read by theme index: 2 as ice, 0 as trees, 1 as tumbleweeds and 3 as
			// rigidbodies.
			foreach (obj iceDecor in G.MAP.color_themes[2].decors.T)
			{
				if (iceDecor.gameObject.active && (iceDecor.transform.position - blade.position).magnitude < radius)
				{
					ice iceObj = iceDecor.GetComponent<ice>();
					// Only ice that is not already dead is broken; it is pushed 5 units per second
					// away from the blade.
					if (iceObj.dead == 0f)
					{
						G.GAME.add_effect("hit_small", (iceDecor.transform.position + blade.position) * 0.5f, 1, 2f);
						iceObj.kill((iceDecor.transform.position - blade.position).normalized * 5f);
					}
				}
			}
			foreach (obj treeDecor in G.MAP.color_themes[0].decors.T)
			{
				if (treeDecor.gameObject.active && (treeDecor.transform.position - blade.position).magnitude < radius)
				{
					tree treeObj = treeDecor.GetComponent<tree>();
					// A tree is toppled only when nearly still, at the bike's steering angle plus
					// 90 degrees.
					if (treeObj.force < 0.01f)
					{
						treeObj.set_root(ABL.BIKE.angle_move + 90f);
					}
				}
			}
			foreach (obj weedDecor in G.MAP.color_themes[1].decors.T)
			{
				if (weedDecor.gameObject.active && (weedDecor.transform.position - blade.position).magnitude < radius)
				{
					tumbleweed weed = weedDecor.GetComponent<tumbleweed>();
					// The tumbleweed is sent along z at 5 units per second away from the spinner's
					// centre line.
					weed.veloc = new Vector3(0f, 0f, Mathf.Sign(weedDecor.transform.position.z - base.transform.position.z) * 5f);
					weed.veloc_go = weed.veloc;
				}
			}
			foreach (obj bodyDecor in G.MAP.color_themes[3].decors.T)
			{
				if (bodyDecor.gameObject.active && (bodyDecor.transform.position - blade.position).magnitude < radius)
				{
					Rigidbody body = bodyDecor.GetComponent<Rigidbody>();
					// The burst appears only if the body was nearly still, so a body already
					// flying is not marked again each frame.
					if (body.velocity.magnitude < 1f)
					{
						G.GAME.add_effect("hit_small", (bodyDecor.transform.position + blade.position) * 0.5f, 1, 2f);
					}
					body.velocity = new Vector3(0f, 0f, Mathf.Sign(bodyDecor.transform.position.z - base.transform.position.z) * 10f);
				}
			}
			foreach (bomb_soloboss bomb in G.MAP.OBJS.SOLOBOMBS)
			{
				// Only bombs that are falling and not yet takeable are knocked away.
				if (!bomb.takeble && bomb.y_spd < 0f && (bomb.transform.position - blade.position).magnitude < radius)
				{
					float border = G.MAP.LAVA.border;
					if (bomb.transform.position.z < base.transform.position.z)
					{
						// Bombs on the low-z side of the spinner are sent to the negative lava
						// border, others to the positive one.
						border *= -1f;
					}
					bomb.drop(border);
				}
			}
			// Skips the opponent check when there is no second player, or when the opponent is
			// blinking or not kinematic.
			if (G.PL.players.Count <= 1 || G.PL.players[1 - ABL.BIKE.player].culldown_hold_blinking != 0 || !G.PL.players[1 - ABL.BIKE.player].RBmoto.isKinematic)
			{
				continue;
			}
			bike opponent = G.PL.players[1 - ABL.BIKE.player];
			if ((opponent.transform.position - blade.position).magnitude < radius)
			{
				opponent.kill(string.Empty);
			}
		}
	}
}
