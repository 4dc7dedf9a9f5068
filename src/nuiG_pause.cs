using UnityEngine;
using UnityEngine.UI;

public class nuiG_pause : MonoBehaviour {
	private float delay_unpause;
	
	public void enable_pause(bool ENABLE) {
		delay_unpause = 0f;
	    if (ENABLE) {
			// The menu is hidden only on the first pause, so a repeated pause does not hide it
			// again.
			if (Time.timeScale > 0f) {
				G.NUI.hide_in_menu_ps();
			}
			Time.timeScale = 0f;
		} else {
			Time.timeScale = 1f;
		}
	}
	
	public void _delay_unpause(float F) {
		delay_unpause = F;
	}
	
	public void back_to_menu() {
		if (G.PL.players.Count > 1) {
			G.PL.show_intsAD("now");
			G.FADER.show_group("PVP_select_player");
		}
		else {
			G.NUI.next_game_solo_dead();
		}
	}
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
		if (delay_unpause > 0f) {
			// Uses unscaledDeltaTime because deltaTime is zero while timeScale is 0, so the countdown
			// still runs during the pause.
			delay_unpause -= Time.unscaledDeltaTime;
			if (delay_unpause < 0f) {
				delay_unpause = 0f;
				Time.timeScale = 1f;
			}
		}
	}
}
