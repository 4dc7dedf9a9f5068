/*
 * Animates the duel results screen on unscaled time, so it runs while the game sits at timeScale
 * zero. OnEnable resets counters, text and layout, and spawns display copies of both players'
 * characters. Update fades the background to 0.7 alpha and waits about 0.67 s. It then counts both
 * scores up with a rising tick, picks the higher one as winner and starts end_delay. end_delay
 * sequences the sound at 0.6 s, the winner text at 0.65 s and the next button at 1.25 s, while the
 * players slide and scale into place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class nuiG_PVP_WINNER : MonoBehaviour
{
	public GameObject next_btn;
	public Image BACKGROUND;
	public GameObject WINNER_TXT_GO;

	public List<GameObject> winner_t_go = new List<GameObject>();

	public List<Transform> pl_T = new List<Transform>();
	public List<Transform> pl_ROOT = new List<Transform>();
	public List<nuiH_button_anim> pl_btn_anim = new List<nuiH_button_anim>();

	public List<Text> scores_txt = new List<Text>();
	public List<int> scores_int = new List<int>();

	private float start_delay = 0;
	private float end_delay = 0;

	/// <summary>
	/// -1 means no winner yet, and it stays -1 when the final counts are equal.
	/// </summary>
	private int winner = -1;
	private float pitch_rise = 0;
	private float tick_cooldown = 0;

	private void OnEnable()
	{
		// Setup runs only when this is the current group; enabling under another group leaves the
		// previous state in place.
		if (G.NUI && G.NUI.cur_group == "PVP_WINNER")
		{
			pitch_rise = 0;
			tick_cooldown = 0;
			G.NUI.hide_in_menu_ps();

			next_btn.active = false;

			BACKGROUND.color = new Color(BACKGROUND.color.r, BACKGROUND.color.g, BACKGROUND.color.b, 0);

			start_delay = 0;
			end_delay = 0;

			scores_int[0] = 0;
			scores_int[1] = 0;
			scores_txt[0].text = "0";
			scores_txt[1].text = "0";

			WINNER_TXT_GO.gameObject.active = false;

			winner = -1;
			winner_t_go[0].active = false;
			winner_t_go[1].active = false;

			pl_btn_anim[0].gameObject.active = true;
			pl_btn_anim[1].gameObject.active = true;

			// Player 0 is mirrored on x; the layout code later reads the signs of scale and
			// position, so each side keeps its facing.
			pl_T[0].transform.localScale = new Vector3(-1, 1, 1);
			pl_T[1].transform.localScale = new Vector3(1, 1, 1);

			// Old models are replaced only when pl_ROOT[0] already has a child. Each root's first
			// child is destroyed, and the new prefab is found by matching the player's name in
			// ALL_CHARS.
			if ((pl_ROOT[0].childCount > 0) && G.PL)
			{
				Destroy(pl_ROOT[0].GetChild(0).gameObject);
				Destroy(pl_ROOT[1].GetChild(0).gameObject);
				for (int i = 0; i < 2; i++)
				{
					foreach (G._characters ch in G.GAME.ALL_CHARS)
					{
						if (ch.name == G.PL.players[i].name)
						{
							// new character
							GameObject npc = Instantiate(ch.GO, pl_ROOT[i]);
							npc.transform.localScale = new Vector3(1, 1, 1) * npc.GetComponent<bike>().scale;
							npc.transform.localEulerAngles = new Vector3();
							npc.transform.localPosition = new Vector3();
							npc.GetComponent<bike>().enabled = false;
							break;
						}
					}
				}
			}
		}
	}

	public void press_next()
	{
		next_btn.active = false;
		G.NUI.next_game_pvp_end();
	}

	private void Update()
	{
		if (G.NUI.cur_group == "PVP_WINNER")
		{
			// backgraund opacity
			if (BACKGROUND.color.a < 0.7f)
			{
				float bg_opacity = Mathf.Clamp(BACKGROUND.color.a + (Time.unscaledDeltaTime * 2), 0, 0.7f);
				BACKGROUND.color = new Color(BACKGROUND.color.r, BACKGROUND.color.g, BACKGROUND.color.b, bg_opacity);
			}


			// This reaches 1 after 1/1.5 ≈ 0.67 s of real time; score counting waits for it.
			start_delay = Mathf.Clamp01(start_delay + (Time.unscaledDeltaTime * 1.5f));

			if ((start_delay == 1) && (end_delay == 0) && G.PL)
			{
				// SCORE ANIM
				bool counting_done = true;

				for (int i = 0; i < 2; i++)
				{
					// Counts up by 10 each frame and clamps to the real score; counting_done stays
					// true only when both counters have reached their targets.
					scores_int[i] = scores_int[i] + 10;
					if (scores_int[i] > G.decod (G.PL.players[i].score))
					{
						scores_int[i] = G.decod (G.PL.players[i].score);
					} else
					{
						counting_done = false;
					}
					scores_txt[i].text = scores_int[i].ToString();
				}

				// With equal counts neither branch sets winner, so no button is pressed. Setting
				// end_delay to 0.01 starts the closing sequence and stops this counting block from
				// running again.
				if (counting_done)
				{
					if (scores_int[0] > scores_int[1])
					{
						winner = 0;
					}
					if (scores_int[0] < scores_int[1])
					{
						winner = 1;
					}
					if (winner > -1)
					{
						pl_btn_anim[winner].press();
					}
					end_delay = 0.01f;

				} else
				{
					pitch_rise = pitch_rise + Time.unscaledDeltaTime;
					if (pitch_rise > 1.5f)
					{
						pitch_rise = 1.5f;
					}
					tick_cooldown = tick_cooldown - Time.unscaledDeltaTime;
					if (tick_cooldown < 0)
					{
						// The tick sound repeats every 0.05 s, with its pitch rising from 0.65 to
						// 2.15 as pitch_rise caps at 1.5.
						G.GAME.play_sound_speed("progressor", 0.65f + pitch_rise);
						tick_cooldown = 0.05f;
					}
				}
			}

			if (end_delay > 0)
			{
				float prev_end = end_delay;
				end_delay = end_delay + Time.unscaledDeltaTime;

				// Each stage fires once, on the frame end_delay crosses its threshold, by
				// comparing the previous value with the new one.
				if ((end_delay >= 1.25f) && (prev_end <= 1.25f))
				{
					next_btn.active = true;
				}

				if ((end_delay >= 0.6f) && (prev_end <= 0.6f))
				{
					G.GAME.play_sound("new_best");
				}

				if (end_delay >= 0.65f)
				{
					if (prev_end <= 0.65f)
					{
						WINNER_TXT_GO.gameObject.active = true;
						winner_t_go[winner].active = true;
						pl_btn_anim[0].gameObject.active = false;
						pl_btn_anim[1].gameObject.active = false;
					}
					if (end_delay >= 0.65f)
					{
						if (winner > -1)
						{
							float target_scale = 1.2f;
							// The winner eases toward x = ±10, y = -20 at scale 1.2, and the loser
							// toward x = ±550 at 0.7, each keeping its side's sign; a lerp factor
							// of 10×delta settles within a fraction of a second.
							pl_T[winner].transform.localPosition = Vector3.Lerp(pl_T[winner].transform.localPosition, new Vector3(10 * Mathf.Sign(pl_T[winner].transform.localPosition.x), -20, 0), Time.unscaledDeltaTime * 10);
							pl_T[winner].transform.localScale = Vector3.Lerp(pl_T[winner].transform.localScale, new Vector3(target_scale * Mathf.Sign(pl_T[winner].transform.localScale.x), target_scale, target_scale), Time.unscaledDeltaTime * 10);

							// This gives the other index of the pair: 0 gives 1, and 1 gives 0.
							int loser = winner + 1;
							if (loser > 1)
							{
								loser = 0;
							}
							target_scale = 0.7f;

							pl_T[loser].transform.localPosition = Vector3.Lerp(pl_T[loser].transform.localPosition, new Vector3(550 * Mathf.Sign(pl_T[loser].transform.localPosition.x), -20, 0), Time.unscaledDeltaTime * 10);
							pl_T[loser].transform.localScale = Vector3.Lerp(pl_T[loser].transform.localScale, new Vector3(target_scale * Mathf.Sign(pl_T[loser].transform.localScale.x), target_scale, target_scale), Time.unscaledDeltaTime * 10);
						}
						else
						{
							// On a tie, both players move to x = ±200 without rescaling.
							pl_T[0].transform.localPosition = Vector3.Lerp(pl_T[0].transform.localPosition, new Vector3(200 * Mathf.Sign(pl_T[0].transform.localPosition.x), 0, 0), Time.unscaledDeltaTime * 10);
							pl_T[1].transform.localPosition = Vector3.Lerp(pl_T[1].transform.localPosition, new Vector3(200 * Mathf.Sign(pl_T[1].transform.localPosition.x), 0, 0), Time.unscaledDeltaTime * 10);
						}
					}
				}
			}


			for (int i = 0; i < 2; i++)
			{
				// Yaw falls as a player moves out from the centre: x = ±10 gives 58°, ±200 gives
				// 20°, and ±550 gives -50°.
				pl_ROOT[i].localEulerAngles = new Vector3(  0, (60 - Mathf.Abs(pl_T[i].transform.localPosition.x) / 5), 0);
			}
		}
	}
}
