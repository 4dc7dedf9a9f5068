/*
 * Runs the two-player duel HUD. StartThis spawns up to two chosen characters, prepares controls,
 * the map and the score labels. Update then waits for either player to reach goal_score with
 * differing scores. At that point it records the winner, reports the result, freezes both scores
 * and shows FIN. After that, each frame lowers Time.timeScale by the real elapsed time until it
 * reaches zero, then switches to the PVP_WINNER group. The per-player lists are indexed 0 and 1,
 * so they need two entries each.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class nuiG_GAME_PVP : MonoBehaviour
{
	public List<Text> scores = new List<Text>();
	public GameObject CONDITION;
	public bool wait_CONDITION;
	public List<Transform> ABILS = new List<Transform>();
	public int goal_score = 300;
	private float pause_time_scale = 1;

	public bike winner;

	public GameObject FIN;

	public List<GameObject> megabomb = new List<GameObject>();
	public List<Text> megabomb_txt = new List<Text>();

	public void OnEnable()
	{
		if (G.NUI.last_group == "SOLOMOD_menu")
		{
			update_megabomb(0, 0);
			update_megabomb(0, 1);
		}
	}

	public void update_megabomb(int MB, int player)
	{
		// The badge is hidden first, so a count of zero or less leaves it off; only a positive
		// count shows it with the number.
		megabomb[player].active = false;
		if (MB > 0)
		{
			megabomb[player].active = true;
			megabomb_txt[player].text = MB.ToString();
		}
	}

	public void update_score (int PL, int SC)
	{
		scores [PL].text = G.decod (G.PL.players [PL].score).ToString();
		G.GAME.add_score_effect (SC, ABILS [PL].position);
	}

	public  void StartThis ()
	{
		CONDITION.active = false;
		// Setup runs only while no players exist; otherwise the call just hides CONDITION.
		if (G.PL.players.Count == 0)
		{
			// CONDITION is shown later by Update, on the first frame the fader's object is
			// inactive.
			wait_CONDITION = true;
			FIN.active = false;
			winner = null;
			pause_time_scale = 1;
			if (G.PL.cur_players.Count > 0)
			{
				G.GAME.add_char (G.PL.cur_players[0]);
			}
			if (G.PL.cur_players.Count > 1)
			{
				G.GAME.add_char (G.PL.cur_players[1]);
			}
			G.PL.set_cam_offset ();
			G.CONTROL.prepare_control ();
			G.MAP.assign_build_queue_name ("pvp");
			G.PL.reset_GAME ();
			this.update_score (0, 0);
			this.update_score (1, 0);

			G.DEV2DEV.game_start("duel");
		}
	}

	void Update ()
	{
		if (wait_CONDITION && !G.FADER.gameObject.active)
		{
			wait_CONDITION = false;
			CONDITION.active = true;
		}
		if (!winner)
		{
			if (G.decod (G.PL.players [0].score) >= goal_score || G.decod (G.PL.players [1].score) >= goal_score)
			{
				// A winner is picked only when the two stored scores differ; with equal scores the
				// check simply repeats next frame.
				if (G.PL.players [0].score != G.PL.players [1].score)
				{
					string winner_info = "victory";
					if (G.PL.players [0].score > G.PL.players [1].score)
					{
						winner = G.PL.players [0];
					} else
					{
						winner_info = "defeat";
						winner = G.PL.players [1];
					}

					G.GAME.request_change_music (string.Empty);
					string player2_name = G.LOC.find_string_in_lang(G.PL.players [1].name.Replace ("_1", string.Empty), 0);
					// For a bot whose name has no "_1", the label becomes the lookup of the part
					// before the first underscore plus the lookup of the full name in parentheses,
					// e.g. "x_y" gives lookup("x") + "(" + lookup("x_y") + ")".
					if (G.PL.players [1].BOT && G.PL.players [1].name == G.PL.players [1].name.Replace ("_1", string.Empty))
					{
						player2_name = G.LOC.find_string_in_lang (G.PL.players [1].name.Split('_')[0], 0) + "(" + player2_name + ")";
					}
					G.DEV2DEV.duel_start (
						G.LOC.find_string_in_lang(G.PL.players [0].name.Replace ("_1", string.Empty), 0),
						player2_name,
						winner_info
					);

					G.PL.players [0].hold_score = true;
					G.PL.players [1].hold_score = true;
					G.NUI.screen_holder.active = true;
					FIN.active = true;
					G.GAME.play_sound ("fin_pvp");
				}
			}
		} else
		{
			// unscaledDeltaTime ignores timeScale, so the slowdown from 1 to 0 takes about one
			// real second, dropping roughly 0.0167 per frame at 60 fps.
			Time.timeScale = Mathf.Clamp (Time.timeScale - Time.unscaledDeltaTime, 0, 1);
			if (Time.timeScale == 0)
			{
				G.NUI.show_group ("PVP_WINNER");
				G.NUI.screen_holder.active = false;
			}
		}
	}
}
