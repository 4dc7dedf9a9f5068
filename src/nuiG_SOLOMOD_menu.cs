/*
 * Prepares the solo menu each time StartThis runs. It counts unlocked non-boss characters against
 * the total for the shop label, and turns on the alert, with NUIP animating, when any locked one
 * is affordable. It then tears down existing players and the map, adds the current character and
 * sets the "solo" build queue ("boss_test" in that debug mode). Finally it resets the game and
 * shows the decoded best score.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class nuiG_SOLOMOD_menu : MonoBehaviour
{
	public GameObject Alert_GO;
	public nui_part NUIP;
	public Text best_txt;
	public Text shop_indicator;

	public void StartThis()
	{
		bool have_free = false;
		int charCount = 0;
		int total = 0;

		foreach (G._characters ch in G.GAME.ALL_CHARS)
		{
			if (!ch.is_boss)
			{
				if (ch.opened)
				{
					charCount++;
				} else if ((ch.MAIN_CH == null) || ((ch.MAIN_CH != null) && ch.MAIN_CH.opened))
				{
					if (ch.key_lock > 0)
					{
						if ((ch.key_lock > 0) && (ch.key_lock <= G.decod(G.PL.keys)))
						{
							have_free = true;
						}
					}
					else
					{
						if ((ch.cost > 0) && (ch.cost <= G.decod(G.PL.coins)))
						{
							have_free = true;
						}
					}
				}
				total++;
			}
		}

		shop_indicator.text = charCount + "/" + total;

		Alert_GO.active = have_free;
		if (!have_free)
		{
			NUIP.speed = 0;
		} else
		{
			NUIP.speed = 1;
		}

        // press on BACK button
        if (G.NUI.last_group == "PAUSE")
		{
			G.PL.reset_GAME();
			Time.timeScale = 1;
			G.MAP.exit_map();
			G.MAP.assign_build_queue_name("solo");
			if (G.DBG.boss_test)
			{
				G.MAP.assign_build_queue_name("boss_test");
			}
		}

		if (G.PL.players.Count > 0)
		{
			G.MAP.exit_map();
			G.PL.reset_GAME();
			foreach (bike player in G.PL.players)
			{
				Destroy(player.gameObject);
			}
			G.PL.players = new List<bike>();
		}

		if (G.PL.cur_player != string.Empty)
        {
            G.GAME.add_char(G.PL.cur_player);
        }
        G.MAP.assign_build_queue_name("solo");
        if (G.DBG.boss_test)
        {
            G.MAP.assign_build_queue_name("boss_test");
        }
        G.PL.reset_GAME();
		
		best_txt.text = "BEST\n<size=25>" + G.decod (G.PL.best) + "</size>";
	}

	private void Update()
	{
	}
}
