/*
 * Drives the single-player HUD: player 0's decoded score with an effect at ABIL, a megabomb badge,
 * and coin pickups that play an effect and change the coin count. Entering from SOLOMOD_menu
 * resets the badge, reports an arcade start, and switches to "duel" music only while the main
 * track plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiG_GAME_SOLO : MonoBehaviour
{
	
	public Text score;
	public Transform coin;
	public Transform ABIL;

	public GameObject megabomb;
	public Text megabomb_txt;

	public void OnEnable()
	{
		update_score(0);
		if ((G.NUI.last_group == "SOLOMOD_menu"))
		{
			update_megabomb(0);
			G.DEV2DEV.arcade_game_start(G.LOC.find_string_in_lang(G.PL.players[0].name.Replace("_1", string.Empty), 0));

			if(G.GAME.audio.MusicSource.clip == G.GAME.audio.MusicMain)
			{
				G.GAME.request_change_music("duel");
			}
		}
	}

	public void update_score(int SC)
	{
		score.text = G.decod(G.PL.players[0].score).ToString();
		G.GAME.add_score_effect(SC, ABIL.position);
	}

	public void update_megabomb(int MB)
	{
		megabomb.active = false;
		if (MB > 0)
		{
			megabomb.active = true;
			megabomb_txt.text = MB.ToString();
		}
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	public void add_coin(int C)
	{
		G.GAME.add_effect("add_coin", coin.position, 1, 0);
		G.PL.change_coins_count(C);
	}
}
