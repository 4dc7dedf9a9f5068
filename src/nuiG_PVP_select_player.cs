/*
 * Manages the duel character-select screen. Side buttons open one shop line, and back either
 * closes the open line (clearing player 2's choice) or returns to the main menu. StartThis clears
 * the map, destroys existing players and resets the ready flags. Update starts the duel through
 * the fader once every player_ready entry is true, then clears the flags so the transition is
 * requested once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class nuiG_PVP_select_player : MonoBehaviour
{
	[System.Serializable]
	public class _right
	{
		public List<GameObject> lines = new List<GameObject>(); // vehicles shop lines
		public List<GameObject> btns = new List<GameObject>();
	}

	public GameObject ico_home;
	public GameObject ico_back;

	public _right RIGHT;

	public nuiG_shop LEFT_LINE;
	public List<bool> player_ready = new List<bool>();

	public void select_line(int line)
	{
		nuiG_shop shop = RIGHT.lines[line].GetComponent<nuiG_shop>();
		// Opening a line resets its selection to the first character and each character's suit to
		// 0.
		shop.cur = 0;
		for (int j = 0; j < shop.CHARS.Count; j++)
		{
			shop.NSIMS[j].select_suit(0);
		}
		RIGHT.lines[line].active = true;
		foreach (GameObject btn in RIGHT.btns)
		{
			btn.active = false;
		}
		ico_home.active = false;
		ico_back.active = true;
	}

	public void mark_player_ready(int PL)
	{
		player_ready[PL] = true;
	}

	public void back ()
	{
		// A hidden first button means a line is open, so back closes it instead of leaving the
		// screen.
		if (!RIGHT.btns[0].gameObject.active)
		{
			G.PL.cur_players[1] = string.Empty;
			foreach (GameObject btn in RIGHT.btns)
			{
				btn.active = true;
			}
			foreach (GameObject line in RIGHT.lines)
			{
				line.active = false;
				line.GetComponent<nuiG_shop>().update_NSIMS();
			}
			ico_home.active = true;
			ico_back.active = false;
		} else
		{
			G.NUI.show_group("main_menu");
		}
	}

	public void StartThis()
	{
		G.PL.reset_GAME();
		Time.timeScale = 1;
		G.MAP.exit_map();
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

		for (int i = 0; i < player_ready.Count; i++)
		{
			player_ready[i] = false;
		}
	}

	private void Update()
	{
		bool all_ready = true;
		for (int i = 0; i < player_ready.Count; i++)
		{
			if (!player_ready[i])
			{
				all_ready = false;
				break;
			}
		}

		if (all_ready)
		{
			G.FADER.show_group("GAME_PVP");
			for (int i = 0; i < player_ready.Count; i++)
			{
				player_ready[i] = false;
			}
		}
	}
}
