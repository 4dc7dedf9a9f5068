using UnityEngine;

public class NUI_fader : MonoBehaviour {
	internal float phase;
	public Transform cells;
	float x_stagger;
	public string fade2group = "";
	public void show_group(string GROUP)
	{
		fade2group = GROUP;
		phase = 0;
		gameObject.active = true;
		// Starts the cell strip off screen at y 7300.
		cells.localPosition = new Vector3(x_stagger*40F,7300,0);
		G.NUI.screen_holder.active = true;

		if ((GROUP == "main_menu" && G.GAME.audio.MusicSource.clip != G.GAME.audio.MusicMain) 
		|| (GROUP == "PVP_select_player" && G.PL.players.Count == 2)) {
			G.GAME.request_change_music("main");
		}

		if (GROUP == "GAME_PVP") {
			G.GAME.request_change_music("duel");
		}

		if (GROUP == "SOLOMOD_menu") {
			if (G.GAME.audio.request_change_phase > 0 || !G.GAME.audio.MusicSource.isPlaying || G.camT.position.x > 50) {
				G.GAME.request_change_music("duel");
			}
		}
	}

	void Update() 
	{
		if (phase < 1) {
			float prev_phase = phase;
			// Uses unscaledDeltaTime, so the fade takes about 0.67 s of real time, also while the
			// game is paused.
			phase+=Time.unscaledDeltaTime*1.5F;

			// The target group is swapped in once, when the phase crosses the midpoint and the
			// screen is covered.
			if (prev_phase <= 0.5F && phase >= 0.5F) {
				G.NUI.show_group(fade2group);
			}

			if (phase >= 1) {
				fade2group = "";

				G.NUI.screen_holder.active = false;
				gameObject.active = false;
			}
			float LOC_Y = (phase-0.5F)*2F*730F;
			// Snaps to 25-unit steps, and x_stagger alternates 0 and 1 per step to give a 40-unit
			// horizontal stagger.
			LOC_Y = Mathf.RoundToInt(LOC_Y/25F)*25;
			x_stagger = Mathf.Repeat(Mathf.RoundToInt(LOC_Y/25F),2);


			cells.localPosition = new Vector3(x_stagger*40F,LOC_Y,0);
		}
	}
}
