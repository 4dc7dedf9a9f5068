/*
 * Pulls hearts, skeleton coins and takeable boss bombs across the ground plane toward a magnet
 * ability on its bike. Each object is pulled harder the nearer it lies ahead on x; objects up to 2
 * units behind get the full strength. Particle emission is switched on only in frames where
 * something was pulled.
 */
using UnityEngine;

public class ablt_magnet : MonoBehaviour
{
	private ability_bike_link ABL;

	private Transform root;

	public ParticleSystem PS1;

	public ParticleSystem PS2;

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
		// Emission starts off and is decided by the first Update.
		PS1.enableEmission = false;
		PS2.enableEmission = false;
	}

	private void add_magnet_effect(Vector3 pos)
	{
		G.GAME.add_effect("sparcles_magnet", pos, 1, 3f);
		G.GAME.add_effect("glow_magnet", pos, 1, 2f);
	}

	private void Update()
	{
		bool attracting = false;
		foreach (heart3d heart in G.MAP.OBJS.HEARTS3D)
		{
			// Skips hearts already tied to a bike and hearts more than 2 units behind the magnet.
			if (heart.gameObject.active && !heart.BIKE && base.transform.position.x - 2f < heart.transform.position.x)
			{
				// Pull speed is 7 minus the distance ahead: a heart 3 units ahead moves at 4 units
				// per second, and one behind moves at the full 7.
				float pull = 7f - Mathf.Clamp(heart.transform.position.x - base.transform.position.x, 0f, 100f);
				if (pull > 0f)
				{
					Vector3 dir = (base.transform.position - heart.transform.position).normalized;
					// The y component is dropped so objects slide along the ground at their own
					// height.
					dir = new Vector3(dir.x, 0f, dir.z);
					heart.transform.position += dir * pull * Time.deltaTime;
					attracting = true;
					// The integer range excludes 4, so sparkles appear in about one frame in four.
					if (Random.Range(0, 4) == 0)
					{
						add_magnet_effect(heart.transform.position);
					}
				}
			}
		}
		foreach (Transform skeletonTr in G.MAP.OBJS.skeletons)
		{
			skeleton skel = skeletonTr.GetComponent<skeleton>();
			if (!skel.coin.gameObject.active || !(base.transform.position.x - 2f < skeletonTr.position.x))
			{
				continue;
			}
			// Coins get a 10-unit reach and a pull of 10 minus their distance ahead.
			float coinPull = 10f - Mathf.Clamp(skel.coin.transform.position.x - base.transform.position.x, 0f, 100f);
			if (!(coinPull > 0f))
			{
				continue;
			}
			skel.magnet_coin = true;
			Vector3 coinDir = (base.transform.position - skel.coin.transform.position).normalized;
			coinDir = new Vector3(coinDir.x, 0f, coinDir.z);
			skel.coin.transform.position += coinDir * coinPull * Time.deltaTime;
			attracting = true;
			if (Random.Range(0, 4) == 0)
			{
				add_magnet_effect(skel.coin.transform.position);
			}
			// Measured after this frame's move: within 1 unit the pull exceeds 9 and the coin is
			// collected.
			coinPull = 10f - (base.transform.position - skel.coin.transform.position).magnitude;
			if (coinPull > 9f)
			{
				skel.take_coin();
			}
		}
		foreach (bomb_soloboss bomb in G.MAP.OBJS.SOLOBOMBS)
		{
			if (bomb.takeble && base.transform.position.x - 2f < bomb.transform.position.x)
			{
				float bombPull = 10f - Mathf.Clamp(bomb.transform.position.x - base.transform.position.x, 0f, 100f);
				if (bombPull > 0f)
				{
					Vector3 bombDir = (base.transform.position - bomb.transform.position).normalized;
					// Bombs are pulled mostly sideways on z, at 1.5 times the base rate, and only
					// at 0.3 times along x.
					bombDir = new Vector3(bombDir.x * 0.3f, 0f, bombDir.z * 1.5f);
					bomb.transform.position += bombDir * bombPull * Time.deltaTime;
					if (Random.Range(0, 4) == 0)
					{
						add_magnet_effect(bomb.transform.position);
					}
					attracting = true;
				}
			}
		}
		PS1.enableEmission = attracting;
		PS2.enableEmission = attracting;
	}
}
