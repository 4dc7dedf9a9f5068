/*
 * Shows a ladder of score ranks with a marker line for the player's best score. On enable the
 * marker is put on the rank the score reaches, and every rank line lying below it shows a check
 * mark instead of its required score. In the "LOCAL_SCORE_MAIN" group the marker starts at the
 * rank of old_best, and Update slides it up to the rank of best, paying each crossed rank's
 * reward. At the end Update copies best into old_best, saves, and shows btn and GLOBAL_SCORE
 * again. activate must fill each rank's text references before any of this.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class nuiG_local_score : MonoBehaviour {
	public GameObject btn;
	private bool activated;
	
	[System.Serializable]
	public class _rank {
		public string name;
		public int need_score;
		public Transform line;
		public get_string rank_txtGS;
		public Text score_txt;
		
		public int reward;
		public bool key_reward;
	}
	public List<_rank> RANKS = new List<_rank>();
	
	private float move_speed;
	public Transform you_line;
	public Text you_line_score;
	public nuiH_button_anim you_line_BTN;
	public nui_part nuiPART;
	public Button GLOBAL_SCORE;
	
	/// <summary>
	/// The body runs only once. Each rank line must hold the score Text as child 0 and the
	/// get_string as child 1, and both are read by update_ranks_txt, OnEnable and Update.
	/// </summary>
	private void activate() {
		if (!activated) {
			foreach (_rank RR in RANKS) {
				RR.rank_txtGS = RR.line.GetChild(1).GetComponent<get_string>();
				RR.score_txt = RR.line.GetChild(0).GetComponent<Text>();
			}
			update_ranks_txt();
			activated = true;
		}
	}
	private void OnEnable() {
		activate();
		// Update only climbs while btn is hidden, and it shows btn again once the marker reaches
		// its target.
		btn.active = false;
		you_line_score.text = G.decod(G.PL.best).ToString();
		move_speed = 0f;
		if (G.NUI.cur_group == "LOCAL_SCORE") {
			int rank = get_rank(G.decod(G.PL.best));
			you_line.localPosition = RANKS[rank].line.localPosition;
			foreach (_rank RR in RANKS) {
				if (you_line.localPosition.y > RR.line.localPosition.y) {
					RR.score_txt.text = ("✔");
				} else {
					RR.score_txt.text = RR.need_score.ToString();
				}
			}
		}
		if (G.NUI.cur_group == "LOCAL_SCORE_MAIN") {
			GLOBAL_SCORE.interactable = false;
			// Starting at the old best's rank lets Update climb from there to the new best's rank.
			int rank = get_rank(G.decod(G.PL.old_best));
			you_line.localPosition = RANKS[rank].line.localPosition;
			foreach (_rank RR in RANKS) {
				if (you_line.localPosition.y > RR.line.localPosition.y) {
					RR.score_txt.text = ("✔");
				} else {
					RR.score_txt.text = RR.need_score.ToString();
				}
			}
		}
	}
	
	private void Update () {
	    if (G.NUI.cur_group == "LOCAL_SCORE_MAIN") {
			
			if (nuiPART.phase == 1f) {
				int rank = get_rank(G.decod(G.PL.best));
				if (you_line.localPosition.y <= RANKS[rank].line.localPosition.y && !btn.active) {
					float set_y = you_line.localPosition.y;
					
					if (you_line_BTN.phase == 0) {
						// The marker only moves while the button animation's phase is 0.
						// move_speed ramps from 0 to 1 at 1.5 per second, so the full 250 units
						// per second is reached after about 0.67 s.
						you_line.localPosition += new Vector3(0f, 250f, 0f) * Time.unscaledDeltaTime * move_speed;
						move_speed = Mathf.Clamp01(move_speed + Time.unscaledDeltaTime * 1.5f);
					}
					
					if (you_line.localPosition.y > RANKS[rank].line.localPosition.y) {
						you_line.localPosition = RANKS[rank].line.localPosition;
						
						G.PL.old_best = G.PL.best;
						G.SL.save_progress();
						GLOBAL_SCORE.interactable = true;
						
						btn.active = true;
					}
					foreach (_rank RR in RANKS) {
						// A rank counts as crossed when its line was more than 1 unit above the
						// marker before this frame's move and is now within 1 unit of it or below.
						// The marker snaps onto that line, the reward is paid, and move_speed
						// drops to 0 so the climb pauses and speeds up again. On the next frame
						// set_y already sits on that line, so the same rank is not paid twice.
						if (set_y < RR.line.localPosition.y-1f) {
							if (you_line.localPosition.y >= RR.line.localPosition.y-1f) {
								you_line_BTN.press();
								you_line.localPosition = RR.line.localPosition;
								G.GAME.add_coin_TXT(RR.line.position, new Vector3(0f,0f,0f), RR.reward, 30, RR.key_reward);
								if (RR.key_reward) {
									G.DEV2DEV.blue_key_earning("rank", RR.reward);
									
									G.GAME.play_sound("purchase");
								}
								move_speed = 0f;
							}
						}
						if (you_line.localPosition.y > RR.line.localPosition.y) {
							RR.score_txt.text = ("✔");
						} else {
							RR.score_txt.text = RR.need_score.ToString();
						}
					}
				}
			}
		}
	}
	
	private void update_ranks_txt() {
		// Places count down from 10, so the first rank is shown as 10 and, with ten ranks, the
		// last as 1.
		int place = 10;
		foreach (_rank RR in RANKS) {
			List<string> rank_txtGS_STR = new List<string>();
			rank_txtGS_STR.Add("$"+place.ToString()+". ");
			rank_txtGS_STR.Add(RR.name);
			RR.rank_txtGS.set_ID(rank_txtGS_STR);
			RR.score_txt.text = "- "+RR.need_score;
			place--;
		}
	}
	
	/// <summary>
	/// Treats need_score as ascending thresholds and returns the last rank whose threshold s
	/// reaches, or 0 below the first. With thresholds 0, 100, 500, s = 250 gives 1 and s = 600
	/// gives 2.
	/// </summary>
	public int get_rank(int s) {
		int rank = 0;
		for (int i=0; i<RANKS.Count; i++) {
			if (s < RANKS[i].need_score) {
				return rank;
			}
			rank = i;
		}
		return RANKS.Count-1;
	}
	
	public void next() {
		G.NUI.next_game_solo_dead();
	}
}
