/*
 * Stores progress, audio and language settings, coins and keys in PlayerPrefs and mirrors the
 * stored values to a cloud save. load_all runs at Start and again whenever the cloud controller
 * raises OnLoadSnapshot, reading each area from PlayerPrefs into the game state. Saving writes
 * PlayerPrefs first. SaveToCloud builds its snapshot from those PlayerPrefs entries rather than
 * from the live fields, so it must follow the writes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class save_load : MonoBehaviour {
	private save_cloud_controller _cloudController;
	private bool launch_counted;
    void Awake ()
	{
		// The controller is added at runtime on this object, and load_all is subscribed before
		// Start runs the first load.
		_cloudController = gameObject.AddComponent<save_cloud_controller>();
		_cloudController.OnLoadSnapshot += load_all;
	}

	// Use this for initialization
	void Start () {
		load_all();
	}
	
	public void load_all()
	{
		load_progress();
		load_sets();
		load_coins_and_keys();

		load_language();
	}

	public void save_all()
	{
		save_progress();
		save_sets();

		save_coins_and_keys();

		save_language();
		SaveToCloud();
	}

	public void SaveToCloud()
    {
		// Only keys already present in PlayerPrefs get IsValueSetup. Coins and keys travel as
		// their cur_hash and scene_build entries, and Dictionary.Add throws if two characters
		// share a name.
		CloudSaveSnapshot snapshot = new CloudSaveSnapshot();
        if (PlayerPrefs.HasKey("cur_hash"))
			snapshot.CoinsHash = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("cur_hash")};
        if (PlayerPrefs.HasKey("scene_build"))
			snapshot.KeysHash = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("scene_build")};
        if (PlayerPrefs.HasKey("cur_player"))
			snapshot.CurrentPlayer = PlayerPrefs.GetString("cur_player");
        if (PlayerPrefs.HasKey("best"))
			snapshot.BestScore = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("best")};
        if (PlayerPrefs.HasKey("chest_cur"))
			snapshot.ChestCur = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("chest_cur")};
        if (PlayerPrefs.HasKey("chest_key"))
			snapshot.ChestKey = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("chest_key")};
        if (PlayerPrefs.HasKey("chest_score"))
			snapshot.ChestScore = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("chest_score")};
        if (PlayerPrefs.HasKey("intsAD_enable"))
			snapshot.AdsState = new SnapshotValue<int> {IsValueSetup = true, Value = PlayerPrefs.GetInt("intsAD_enable")};

		snapshot.CharactersMap = new Dictionary<string, CharacterState>();
		foreach (G._characters character in G.GAME.ALL_CHARS) {
			
            snapshot.CharactersMap.Add(character.name, new CharacterState {IsOpened = character.opened, IsWinned = character.winned});
		}
        StartCoroutine(DelayedSave(snapshot));
    }

	/// <summary>
	/// Sends the snapshot 0.1 s later through a coroutine, so this object must stay active until
	/// then.
	/// </summary>
	private IEnumerator DelayedSave(CloudSaveSnapshot snapshot)
   {
       yield return new WaitForSeconds(0.1f);
       _cloudController.UpdateSave(snapshot);
   }

	public void save_language()
	{
		PlayerPrefs.SetInt("selected_lang",G.LOC.selected_lang);
	}

	public void load_language()
	{
		// A stored choice wins; otherwise a lang_on_start of -1 means the system language, and any
		// other value is used as given.
		if(PlayerPrefs.HasKey("selected_lang"))
		{
			G.LOC.selected_lang = PlayerPrefs.GetInt("selected_lang");
			
		}
		else 
		{
			if(G.DBG.lang_on_start == -1)
			{
				G.LOC.set_systemLanguage();
			}
			else G.LOC.selected_lang = G.DBG.lang_on_start;
		}
	}

	public void save_sets()
	{
		save_bool("enable_music",G.GAME.audio.enable_music);
		save_bool("enable_sound",G.GAME.audio.enable_sound);
	}

	void load_sets()
	{
		// Missing keys leave the current audio flags as they are; apply_audio_set runs either way.
		if(PlayerPrefs.HasKey("enable_music"))
		{
			G.GAME.audio.enable_music =load_bool("enable_music");
		}

		if(PlayerPrefs.HasKey("enable_sound"))
		{
			G.GAME.audio.enable_sound =load_bool("enable_sound");
		}

		G.GAME.apply_audio_set();
	}

	public void save_progress()
	{
		PlayerPrefs.SetString("cur_player",G.PL.cur_player);
		PlayerPrefs.SetInt("best",G.PL.best);
		PlayerPrefs.SetInt("chest_cur",G.PL.chest_cur);
		PlayerPrefs.SetInt("chest_key",G.PL.chest_key);
		PlayerPrefs.SetInt("chest_score",G.PL.chest_score);

		// Only 1s are written and no key is removed, so a character once saved as opened or winned
		// stays so in PlayerPrefs.
		foreach(G._characters character in G.GAME.ALL_CHARS)
		{
			if(character.opened)
			{
				PlayerPrefs.SetInt(character.name, 1);
			}
			if(character.winned)
			{
				PlayerPrefs.SetInt(character.name +"_winned", 1);
			}
		}

		save_bool("intsAD_enable",G.PL.intsAD_enable);
		PlayerPrefs.SetInt("intsAD_culldown",G.PL.intsAD_culldown);
		print("SAVE PROGRESS");
		SaveToCloud();

	}

	public void load_progress()
	{
		if(PlayerPrefs.HasKey("intsAD_enable"))
		{
			G.PL.intsAD_enable = load_bool("intsAD_enable");
		}

		if(PlayerPrefs.HasKey("intsAD_culldown"))
		{
			G.PL.intsAD_culldown = PlayerPrefs.GetInt("intsAD_culldown");
		}

		if (PlayerPrefs.HasKey ("intsAD_session")) {
			G.PL.intsAD_session = PlayerPrefs.GetInt ("intsAD_session");
		}

		// Counts app launches up to 1000, once a launch: a later load from the cloud save does not
		// count. It is incremented before indexing so the index is never below 0 after a load.
		if (G.PL.intsAD_session < 1000 && !launch_counted) {
			G.PL.intsAD_session++;
			PlayerPrefs.SetInt ("intsAD_session", G.PL.intsAD_session);
		}
		launch_counted = true;

		// Launch 5 with 3 session entries uses entry 2; the counter is then reset to that entry's
		// max_culldown.
		int session_index = G.PL.intsAD_session-1;
		if (session_index >= G.PL.intsAD_sessions.Count) {
			session_index = G.PL.intsAD_sessions.Count-1;
		}

		G.PL.intsAD_culldown = G.PL.intsAD_sessions[session_index].max_culldown;

		if(PlayerPrefs.HasKey("cur_player")) 
		{
			G.PL.cur_player = PlayerPrefs.GetString("cur_player");	
		}

		if(PlayerPrefs.HasKey("best")) 
		{
			G.PL.best = PlayerPrefs.GetInt("best");
			G.PL.old_best = G.PL.best;
		}

		if(PlayerPrefs.HasKey("chest_cur")) 
		{
			G.PL.chest_cur =PlayerPrefs.GetInt("chest_cur");
		}

		if(PlayerPrefs.HasKey("chest_key")) 
		{
			G.PL.chest_key =PlayerPrefs.GetInt("chest_key");
		}

		if(PlayerPrefs.HasKey("chest_score")) 
		{
			G.PL.chest_score =PlayerPrefs.GetInt("chest_score");
		}

		// chest_cur must be a valid index into SCORE_CHESTS; the need is stored in G.cod form like
		// the other counters.
		G.PL.chest_score_need = G.cod(G.GAME.SCORE_CHESTS[G.PL.chest_cur].score_need);

		foreach(G._characters character in G.GAME.ALL_CHARS)
		{
			// The first character of CHARS[0] and of CHARS_BOSS[0] are always opened; for the rest
			// only the presence of the key counts, not its value.
			if(character != G.GAME.CHARS[0].CHARS[0] && character != G.GAME.CHARS_BOSS[0].CHARS[0])
			{
				if(PlayerPrefs.HasKey(character.name)) 
				{
					character.opened = true;
				}
				else character.opened = false;
			}
			else character.opened = true;

			if(PlayerPrefs.HasKey(character.name +"_winned")) 
			{
				character.winned = true;
			}
			else character.winned = false;
		}

	}

	public void save_coins_and_keys()
	{
		// Coins and keys are also written in G.decod form, but load_coins_and_keys reads only
		// cur_hash and scene_build, field*5 plus an offset; coins 20 gives 213, and (213-113)/5
		// gives 20 back.
		PlayerPrefs.SetInt("keys",G.decod(G.PL.keys));
		PlayerPrefs.SetInt("coins",G.decod(G.PL.coins));


		PlayerPrefs.SetInt("cur_hash",G.PL.coins*5+113);
		PlayerPrefs.SetInt("scene_build",G.PL.keys*5+117);
	}

	public void load_coins_and_keys()
	{
		if(PlayerPrefs.HasKey("cur_hash")) 
		{
			G.PL.coins = (PlayerPrefs.GetInt("cur_hash")-113)/5;
		}

		if(PlayerPrefs.HasKey("scene_build")) 
		{
			G.PL.keys = (PlayerPrefs.GetInt("scene_build")-117)/5;
		}
		G.PL.update_coins_TXT();
	}

	public void save_bool(string Pname, bool prop)
	{
		PlayerPrefs.SetInt(Pname,bool2int(prop));
	}

	public bool load_bool(string Pname)
	{
		// A missing key reads as 0 and so as false; any nonzero value is true.
		return int2bool(PlayerPrefs.GetInt(Pname));
	}

	int bool2int(bool B)
	{
		if (B)
		{
			return 1;
		}
		else return 0;
	}
	
	bool int2bool(int I)
	{
		if (I == 0)
		{
			return false;
		}
		else return true;
	}

}
