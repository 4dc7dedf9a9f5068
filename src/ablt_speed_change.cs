/*
 * While active, shifts the shared speed modifier by 1.5 up or down each frame and spawns a
 * matching trail effect every 0.1 seconds.
 */
using UnityEngine;

public class ablt_speed_change : MonoBehaviour
{
	public bool change_2_speed_up;

	private float eff_timer;

	private void Start()
	{
	}

	private void Update()
	{
		eff_timer -= Time.deltaTime;
		if (eff_timer < 0f)
		{
			if (change_2_speed_up)
			{
				G.GAME.add_effect("speed_up", base.transform.position, 1, 2f);
			}
			else
			{
				G.GAME.add_effect("speed_down", base.transform.position, 1, 2f);
			}
			// At 0.1 seconds apart this gives about ten effects per second, whatever the frame
			// rate.
			eff_timer = 0.1f;
		}
		if (change_2_speed_up)
		{
			// The change is applied every frame, not scaled by time.
			G.PL.global_SPEED_modify += 1.5f;
		}
		else
		{
			G.PL.global_SPEED_modify -= 1.5f;
		}
	}
}
