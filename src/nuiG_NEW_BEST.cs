/*
 * Shows the new best score, then presses the button and advances to the post-death flow one real
 * second after its part animation completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiG_NEW_BEST : MonoBehaviour
{
	public nui_part NUIpart;
	public nuiH_button_anim btnANIM;
	private float phase = 0;

	public Text best;

	private void OnEnable()
	{
		G.GAME.play_sound ("new_best");
		phase = 0;
		if (G.PL)
		{
			best.text = G.decod (G.PL.best).ToString ();
		}
	}

	private void Update()
	{
		if (((NUIpart.phase == 1) && (phase < 1)) || ((phase > 0) && (phase < 1)))
		{
			if (phase == 0)
			{
				btnANIM.press();
			}
			phase = Mathf.Clamp(phase + Time.unscaledDeltaTime, 0, 1);
			if (phase == 1)
			{
				G.NUI.next_game_solo_dead();
			}
		}
	}

	public void set_phase_end()
	{
		// This skips ahead only past halfway, leaving 0.01 so the next Update reaches 1 and
		// advances.
		if (NUIpart.phase > 0.5f)
		{
			phase = 0.99f;
		}
	}
}
