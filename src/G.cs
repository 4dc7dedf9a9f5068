/*
 * Central scene component that holds the game's configuration lists (character groups, bosses,
 * shop items, costs, scores, audio, effects) and publishes its scene references as static fields,
 * so other scripts reach them as G.X. Awake orders the character groups by queue, flattens every
 * regular and boss character into ALL_CHARS, runs set_all and collects the particle systems. Start
 * then shuffles the duel playlist and starts the main track. Update runs the music fade requested
 * through request_change_music and handles Escape. The other methods look up characters, costs and
 * scores by name, spawn character prefabs into PL.players, emit named effects and play sounds on
 * the first idle AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class G : MonoBehaviour 
{
	//-------------------------------------
	//curves
	[System.Serializable]
	public class _curves
	{
		public AnimationCurve		speed;
		public AnimationCurve		take_bomb;
		public AnimationCurve		NUIh_btn_scale;
		public AnimationCurve		NUIh_shop_manager_scale;
		public AnimationCurve		ability_show;
		public AnimationCurve		new_best;
		public AnimationCurve		emoji_y;
		public AnimationCurve		emoji_x;
	}
	public _curves curves;
	//-------------------------------------
	//sound volumes
	[System.Serializable]
	public class _audio_nui
	{
		public GameObject	sound_on;
		public GameObject	sound_off;
		public GameObject	music_on;
		public GameObject	music_off;
	}
	[System.Serializable]
	public class _audio
	{
		public _audio_nui	audio_nui;
		public AudioSource[] 				Asource;
		public List<AudioClip> 				Aclip = new List<AudioClip>();
		public List<AudioClip> 				Music = new List<AudioClip>();
		public AudioClip 					MusicMain;
		/// <summary>
		/// Index of the next duel track in Music. Update advances it after each duel track starts
		/// and wraps it to 0 at the end of the list.
		/// </summary>
		public int 							cur_Music;
		public bool							enable_sound = true;
		public bool							enable_music = true;
		/// <summary>
		/// Fade progress for a pending music change. It is 1 right after a request, counts down to
		/// 0 in Update, and stays 0 when no change is pending.
		/// </summary>
		public float						request_change_phase;
		/// <summary>
		/// Target of the pending change. Update acts on "main" and "duel"; any other value just
		/// stops the music when the fade ends.
		/// </summary>
		public string						request_change_mode = "";
		public AudioSource 					MusicSource;
		/// <summary>
		/// Volume used while music is enabled; both apply_audio_set and the fade in Update scale
		/// from it.
		/// </summary>
		public float 						music_volume = 0.8f;
	}
	public _audio audio;
	//-------------------------------------
	//monetisation
	[System.Serializable]
	public class _promo_ico
	{
		public Sprite ico;
		public string ios_link;
		public string android_link;

	}
	[System.Serializable]
	public class _coinshop
	{
		public string 			name = ">name";
		public int				reward = 100;
		public bool				key_reward;
		public GameObject		prefab;
		public float			pref_scale = 1f;
		public float			pref_y_offset = 1f;
		public Color			back_color = Color.white;
		[TooltipAttribute("награда за рекламу")]
		public bool				ads_unlock;
		[TooltipAttribute("покупка отключает всплывающую рекламу")]
		public bool				disable_intsAD;
	}
	//-------------------------------------
	//special effects
	[System.Serializable]
	public class _effects
	{
		public Transform								root;
		/// <summary>
		/// Filled in Awake from the children of root; add_effect looks entries up here by
		/// GameObject name.
		/// </summary>
		public List<ParticleSystem>						PS = new List<ParticleSystem>();
		public List<ParticleSystem>						hide_in_menu_PS = new List<ParticleSystem>();
	}
	public _effects effects;
	//-------------------------------------
	//characters
	[System.Serializable]
	public class _characters
	{
		public string 			name = ">name";
		public GameObject		GO;
		public bool 			NEW;
		public bool				opened;
		public Color			shop_color;
		[TooltipAttribute("персонаж покупается за деньги (можно комбинировать с lvl_lock)")]
		public int				cost = 10;
		[TooltipAttribute("другой персонаж, которого нужно открыть, чтобы получить этого")]
		public string			win_char = "";
		public bool				winned;
		[Header ("Blockers")]
		[TooltipAttribute("Количество необходимых ключей для разблокировки персонажа.")]
		public int key_lock;
		public bool is_boss;
		/// <summary>
		/// Set in Awake on every character after the first in its group, pointing at that group's
		/// first character; the first entry of each group keeps null.
		/// </summary>
		internal _characters	MAIN_CH;
	}
	[System.Serializable]
	public class _characters_group
	{
		/// <summary>
		/// Sort key for CHARS. Awake clamps it to 0..10000 and orders the groups ascending; groups
		/// with equal queue keep their list order.
		/// </summary>
		public int 						queue;
		public string 					name = ">name";
		public ability.KIND				ABILITY;
		public Color					lable_color = Color.black;
		public List<_characters>		CHARS = new List<_characters>();
	}
	public List<_characters_group>			CHARS = new List<_characters_group>();
	public List<_characters_group>			CHARS_BOSS = new List<_characters_group>();
	//-------------------------------------
	//inventory
	public List<_promo_ico> 				promo_ico = new List<_promo_ico>();
	public List<_coinshop> 					COINSHOP = new List<_coinshop>();
	/// <summary>
	/// Filled in Awake with every regular character followed by every boss character; add_char
	/// instantiates from it by name.
	/// </summary>
	public List<_characters> 				ALL_CHARS = new List<_characters>();
	[System.Serializable]
	public class _costs
	{
		public string		name;
		public int			cost;
	}
	public List<_costs>						COSTS = new List<_costs>();
	public List<_costs>						SCORES = new List<_costs>();
	//-------------------------------------
	//bosses
	public List<int>						BOSS_SCORES = new List<int>();
	//-------------------------------------
	//chests
	[System.Serializable]
	public class _score_chests
	{
		public int		score_need = 100;
		public int		reward = 100;
	}
	public List<_score_chests>				SCORE_CHESTS = new List<_score_chests>();
	//-------------------------------------
	//shares
	[System.Serializable]
	public class _shares
	{
		public G				GAME;
		public player			PL;
		public Transform		camT;
		public Transform		cam;
		public map				MAP;
		public nui				NUI;
		public NUI_fader		FADER;
		public nuiG_control		CONTROL;
		public nuiG_turning		TURNING;
		public Canvas			CANVAS;
		public nuiG_GAME_SOLO	GAME_SOLO;
		public nuiG_GAME_PVP	GAME_PVP;
		public save_load		SL;
		public debug			DBG;
		public ability			ABLT;
		public ads				ADS;
		public nuiG_local_score		LS;
		public Text				add_coin_txt;
		public localization		LOC;
		public nuiG_NEW_BOSS		NUIG_NEWBOSS;
		public set_fps			SET_FPS;
		public nuiG_photos		NUIG_PHOTOS;
		public ability_description	ABD;
		public GameObject		GLOW;
		public nuiG_pause		NUIG_PAUSE;
		public GameObject		BOSS_HOW2OPEN;
		public Purchaser		IAP;
		public Leaderboards		LB;
		public nuiG_NEW_BOSS	unlock_new_char;
		public dev2dev_my_controller	DEV2DEV;
	}
	/// <summary>
	/// Inspector-assigned references that set_all copies into the static fields below.
	/// </summary>
	public _shares	shares;
	//-------------------------------------
	//all shares
	public static G				GAME;
	public static player		PL;
	public static Transform 	camT;
	public static Transform 	cam;
	public static map			MAP;
	public static nui			NUI;
	public static NUI_fader		FADER;
	public static nuiG_control	CONTROL;
	public static nuiG_turning	TURNING;
	public static Canvas		CANVAS;
	public static nuiG_GAME_SOLO	GAME_SOLO;
	public static nuiG_GAME_PVP		GAME_PVP;
	public static save_load			SL;
	public static debug				DBG;
	public static ability			ABLT;
	public static ads				ADS;
	public static nuiG_local_score	LS;
	public static Text				add_coin_txt;
	public static localization		LOC;
	public static nuiG_NEW_BOSS		NUIG_NEWBOSS;
	public static set_fps			SET_FPS;
	public static nuiG_photos		NUIG_PHOTOS;
	public static ability_description	ABD;
	public static GameObject			GLOW;
	public static nuiG_pause			NUIG_PAUSE;
	public static GameObject			BOSS_HOW2OPEN;
	public static Purchaser				IAP;
	public static Leaderboards			LB;
	public static nuiG_NEW_BOSS			unlock_new_char;
	public static dev2dev_my_controller	DEV2DEV;
	//---------------------------------------------------------------
	public void set_all()
	{
		// Copies each reference from shares into its matching static field. Awake calls this
		// before DEV2DEV is used, and OnApplicationFocus calls it again if G.GAME is null.
		GAME = shares.GAME;
		PL = shares.PL;
		camT = shares.camT;
		cam = shares.cam;
		MAP = shares.MAP;
		NUI = shares.NUI;
		FADER = shares.FADER;
		CONTROL = shares.CONTROL;
		TURNING = shares.TURNING;
		CANVAS = shares.CANVAS;
		GAME_SOLO = shares.GAME_SOLO;
		GAME_PVP = shares.GAME_PVP;
		SL = shares.SL;
		DBG = shares.DBG;
		ABLT = shares.ABLT;
		LS = shares.LS;
		add_coin_txt = shares.add_coin_txt;
		LOC = shares.LOC;
		ADS = shares.ADS;
		NUIG_NEWBOSS = shares.NUIG_NEWBOSS;
		SET_FPS = shares.SET_FPS;
		NUIG_PHOTOS = shares.NUIG_PHOTOS;
		ABD = shares.ABD;
		GLOW = shares.GLOW;
		NUIG_PAUSE = shares.NUIG_PAUSE;
		BOSS_HOW2OPEN = shares.BOSS_HOW2OPEN;
		IAP = shares.IAP;
		LB = shares.LB;
		unlock_new_char = shares.unlock_new_char;
		DEV2DEV = shares.DEV2DEV;
	}
	//////ACTIONS
	//---------------------------------------------------------------
	public void request_change_music(string mode)
	{
		// Only a request made while no fade is running restarts the fade at 1. A request during a
		// fade just replaces the mode, so the fade is not lengthened.
		if(audio.request_change_phase == 0) audio.request_change_phase = 1;
		audio.request_change_mode = mode;
	}
	void Awake()
	{
		// Groups are rebuilt into new_chars in ascending queue order before anything else reads
		// CHARS.
		List<_characters_group> new_chars = new List<_characters_group>();
		int count = 0;
		foreach(var chars in CHARS)
		{
			// The ordering loop walks count upward from 0, so clamping keeps every queue value
			// within the range it will reach.
			if(chars.queue < 0) chars.queue = 0;
			if(chars.queue > 10000) chars.queue = 10000;
		}
		// Because i is reset to 0 on each pass, only the break ends this loop. Each pass adds the
		// groups whose queue equals count, then raises count. Example: queues 2, 0, 1 give the
		// order second, third, first after three passes. An empty CHARS breaks on the first pass.
		for(int i = 0; i < 3; i++)
		{
			i = 0;
			for(int n = 0; n < CHARS.Count; n++)
			{
				if(CHARS[n].queue == count)new_chars.Add(CHARS[n]);
			}
			count++;
			if(CHARS.Count == new_chars.Count) break;
		}
		CHARS = new_chars;
		//////////	add all characters to "ALL_CHARS" variable
		for(int i = 0; i < CHARS.Count; i++)
		for(int c = 0; c < CHARS[i].CHARS.Count; c++)
		{
			// Characters are added in group order, and every one after the first is linked to its
			// group's first character.
			ALL_CHARS.Add(CHARS[i].CHARS[c]);
			if(c > 0)
			CHARS[i].CHARS[c].MAIN_CH = CHARS[i].CHARS[0];
		}
		//////////	add all bosses to "ALL_CHARS" variable
		for(int i = 0; i < CHARS_BOSS.Count; i++)
		for(int c = 0; c < CHARS_BOSS[i].CHARS.Count; c++)
		{
			// Bosses come after all regular characters, so a name search over ALL_CHARS meets a
			// regular character before a boss of the same name.
			ALL_CHARS.Add(CHARS_BOSS[i].CHARS[c]);
			if(c > 0)
			CHARS_BOSS[i].CHARS[c].MAIN_CH = CHARS_BOSS[i].CHARS[0];
		}
		//////////	''G'' packet
		set_all();
		//////////	effects initialization
		foreach(Transform child in effects.root)
		effects.PS.Add(child.GetComponent<ParticleSystem>());
		// Emission is switched off, so these systems only produce particles through the Emit calls
		// in add_effect.
		foreach(ParticleSystem p in effects.PS)
		p.enableEmission = false;
		///////////	DEV2DEV
		DEV2DEV.CustomEvent("App launch");
	}
	//---------------------------------------------------------------
	public void switch_sound()
	{
		// The toggle is shown on the indicators through apply_audio_set and then stored with
		// SL.save_sets; switch_music below works the same way.
		audio.enable_sound = !audio.enable_sound;
		apply_audio_set();
		SL.save_sets();
	}
	public void switch_music()
	{
		audio.enable_music = !audio.enable_music;
		apply_audio_set();
		SL.save_sets();
	}
	public void apply_audio_set()
	{
		// Each on/off pair shows exactly one of its two objects. Muting music sets the music
		// source volume to 0 instead of stopping it, so the track keeps playing silently.
		audio.audio_nui.music_on.active = audio.enable_music;
		audio.audio_nui.music_off.active = !audio.enable_music;
		audio.audio_nui.sound_on.active = audio.enable_sound;
		audio.audio_nui.sound_off.active = !audio.enable_sound;
		if(!audio.enable_music) audio.MusicSource.volume = 0;
		else audio.MusicSource.volume = audio.music_volume;
	} 
	//---------------------------------------------------------------
	void OnApplicationFocus()
	{
		// Rebuilds the static references when focus returns and G.GAME has become null.
		if(!GAME)
		{
			set_all();
		}
	}
	//---------------------------------------------------------------
	void Start () 
	{		
		DevToDev.Analytics.SetActiveLog(true);
		// ShuffleAClipList empties the list it receives, so the shuffled result has to be assigned
		// back to Music.
		audio.Music = ShuffleAClipList(audio.Music);
		// Start always opens with the main track. Calling apply_audio_set before Play sets the
		// volume to 0 when music is off.
		audio.MusicSource.clip = audio.MusicMain;
		apply_audio_set();
		audio.MusicSource.Play();
		DevToDev.Analytics.StartSession();
	}
	//---------------------------------------------------------------
	void Update () 
	{
		///////////		global MISICS
		if(audio.request_change_phase > 0)
		{
			// Unscaled time keeps the fade speed independent of Time.timeScale. Going from 1 to 0
			// takes about one second.
			audio.request_change_phase = Mathf.Clamp01(audio.request_change_phase - Time.unscaledDeltaTime);
			if(GAME.audio.enable_music)
			audio.MusicSource.volume = Mathf.Clamp01(audio.request_change_phase - 0.2f) * 1.25f * audio.music_volume;
			if(audio.request_change_phase <= 0)
			{
				// When the fade ends, the current clip stops before the next one is chosen.
				audio.MusicSource.Stop();
				if(audio.request_change_mode == "main")
				{
					if(GAME.audio.enable_music) audio.MusicSource.volume = audio.music_volume;
					audio.MusicSource.clip = audio.MusicMain;
					audio.MusicSource.Play();
				}
				if(audio.request_change_mode == "duel")
				{
					if(GAME.audio.enable_music) audio.MusicSource.volume = audio.music_volume;
					// Duel mode plays the next track of the shuffled playlist, then moves
					// cur_Music forward with wrap-around.
					audio.MusicSource.clip = audio.Music[audio.cur_Music];
					audio.MusicSource.Play();
					audio.cur_Music++; if(audio.cur_Music >= audio.Music.Count) audio.cur_Music = 0;
				}
			}
		}
		///////////
		if(Input.GetKeyDown(KeyCode.Escape))
		if(NUI.cur_group == "SOLOMOD_menu"
		|| NUI.cur_group == "main_menu"
		|| NUI.cur_group == "PAUSE"
		|| NUI.cur_group == "GAME_SOLO"
		|| NUI.cur_group == "GAME_PVP")
		NUI.show_group("EXIT_CONFIRM");
		else if(NUI.cur_group == "EXIT_CONFIRM")
		NUI.previous_group();
	}
	//---------------------------------------------------------------
	public void add_effect(string name, Vector3 pos, int count, float zdepth = 0f)
	{
		// Emits count particles from the first effect whose name matches, after moving it zdepth
		// units from pos toward the camera. Example: pos 10 units from the camera with zdepth 2
		// emits 8 units from it. Unknown names do nothing.
		foreach(ParticleSystem p in effects.PS)
		{
			if(p.name == name)
			{
				p.transform.position = pos + (cam.position - pos).normalized * zdepth;
				p.Emit(count);
				return;
			}
		}
	}
	public void add_effect(string name, int count)
	{
		// Same lookup, but the effect emits at wherever it currently is.
		foreach(ParticleSystem p in effects.PS)
		{
			if(p.name == name)
			{				
				p.Emit(count);
				return;
			}
		}
	}
	//---------------------------------------------------------------
	public void add_char(string NAME)
	{
		// char_is_group records the index of the group holding NAME, and boss records whether that
		// group is in CHARS_BOSS.
		int char_is_group = 0;
		bool boss = false;
		int ability_lvl = 0;
		bool found = false;
		// The !found condition stops the outer loop, because break only leaves the inner one. Boss
		// groups are searched only when no regular character matched.
		for(int c = 0; c < GAME.CHARS.Count && !found; c++)
		for(int cc = 0; cc < GAME.CHARS[c].CHARS.Count; cc++)
		{
			if(GAME.CHARS[c].CHARS[cc].name == NAME)
			{char_is_group = c; found = true; break;}
		}		
		for(int c = 0; c < GAME.CHARS_BOSS.Count && !found; c++)
		for(int cc = 0; cc < GAME.CHARS_BOSS[c].CHARS.Count; cc++)
		{
			if(GAME.CHARS_BOSS[c].CHARS[cc].name == NAME)
			{
				char_is_group = c;
				boss = true;
				found = true;
				break;
			}
		}
		// The ability level is the number of opened characters in the found group; for example, a
		// group of three with two opened gives level 2. A name found in no group never matches in
		// ALL_CHARS below, so nothing is spawned.
		if(boss)
		{
			for(int c = 0; c < GAME.CHARS_BOSS[char_is_group].CHARS.Count; c++)
			{
				if(GAME.CHARS_BOSS[char_is_group].CHARS[c].opened)
				ability_lvl++;
			}
		}
		else
		{
			for(int c = 0; c < GAME.CHARS[char_is_group].CHARS.Count; c++)
			{
				if(GAME.CHARS[char_is_group].CHARS[c].opened)
				ability_lvl++;
			}
		}

		foreach(_characters ch in ALL_CHARS)
		{
			if(ch.name == NAME)
			{
				// The prefab spawns at the origin. Its player index is its position in PL.players,
				// and ABLT.load_ability is called after the ability kind and level are set.
				GameObject new_GO = Instantiate(ch.GO, new Vector3(0,0,0), Quaternion.identity);
				new_GO.name = NAME;
				bike bi = new_GO.GetComponent<bike>();
				PL.players.Add(bi);
				bi.player = PL.players.IndexOf(bi);
				if(boss)bi.ABILITY_KIND = GAME.CHARS_BOSS[char_is_group].ABILITY;
				else bi.ABILITY_KIND = GAME.CHARS[char_is_group].ABILITY;
				bi.ABILITY_LVL = ability_lvl;
				ABLT.load_ability(bi);
				break;
			}
		}
	}
	//---------------------------------------------------------------
	public void play_sound_volume(string name, float V)
	{
		///////////////
		if(audio.enable_sound)
		foreach(AudioClip AC in audio.Aclip)
		{
			// Plays the first clip with this name on the first idle AudioSource. If every source
			// is busy, the sound is dropped; with sound disabled or an unknown name, nothing
			// happens.
			if(AC.name == name)
			{
				foreach(AudioSource AS in audio.Asource)
				{
					if(!AS.isPlaying)
					{
						AS.clip = AC;
						AS.Play();
						AS.volume = V;
						AS.pitch = 1;
						return;
					}
				}
				// Stops after the first matching clip, so later clips with the same name are never
				// tried.
				return;
			}
		}
		///////////////
	}
	//---------------------------------------------------------------
	public void play_sound_speed(string name, float S)
	{
		///////////////
		if(audio.enable_sound)
		foreach(AudioClip AC in audio.Aclip)
		{
			// Same pool search as play_sound_volume, with volume fixed at 1 and pitch set to S.
			if(AC.name == name)
			{
				foreach(AudioSource AS in audio.Asource)
				{
					if(!AS.isPlaying)
					{
						AS.clip = AC;
						AS.Play();
						AS.volume = 1;
						AS.pitch = S;
						return;
					}
				}
				return;
			}
		}
		///////////////
	}
	//---------------------------------------------------------------
	public void play_sound(string name)
	{
		// Default: overlapping copies allowed and fixed pitch.
		play_sound(name, true, false);
	}
	//---------------------------------------------------------------
	public void play_AC(AudioClip AC)
	{
		// Plays the given clip directly, with no name lookup, at volume 1 and pitch 1. It is
		// dropped when no source is idle.
		if(audio.enable_sound)
		{
			foreach(AudioSource AS in audio.Asource)
			{
				if(!AS.isPlaying)
				{
					AS.clip = AC;
					AS.Play();
					AS.volume = 1;
					AS.pitch = 1;
					return;
				}
			}
		}
	}
	//---------------------------------------------------------------
	public void play_sound(string name, bool multiplay, bool randomize_speed)
	{
		///////////////
		if(audio.enable_sound)
		/////////////
		{
			bool can_play = true;
			//если разрешено играть несколько одинаковых звуков одновременно
			if(!multiplay)
			foreach(AudioSource AS in audio.Asource)
			{
				// With multiplay off, the call is skipped if any source started a clip of this
				// name less than 0.1 s ago, so rapid repeated calls don't stack.
				if(AS.isPlaying && AS.clip.name == name && AS.time < 0.1f)
				{can_play = false; break;}
			}
			///////////////
			if(can_play)
			foreach(AudioClip AC in audio.Aclip)
			{
				if(AC.name == name)
				{
					foreach(AudioSource AS in audio.Asource)
					{
						if(!AS.isPlaying)
						{
							AS.clip = AC;
							AS.Play();
							AS.volume = 1;
							if(randomize_speed)
							AS.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
							else AS.pitch = 1;
							return;
						}
					}
					return;
				}
			}
			///////////////
		}
	}
	//--------------------------------------------------------------
	public static int cod(int I){return I + 133;}
	//--------------------------------------------------------------
	public static int decod(int I){return I - 133;}
	//--------------------------------------------------------------
	public void click_sound()
	{
		// Plays "btn_menu" with the default play_sound settings.
		play_sound("btn_menu");
	}
	//---------------------------------------------------------------
	public void add_score_effect(int count, Vector3 pos)
	{
		// A count of 1 emits add_score_small; 2 or more emits add_score_big; zero or negative
		// shows nothing. Each emits one particle at pos with no camera offset.
		if(count > 0)
		{
			if(count < 2)add_effect("add_score_small", pos, 1, 0);
			else add_effect("add_score_big", pos, 1, 0);
		}
	}
	//---------------------------------------------------------------
	public void add_coin_TXT(Vector3 pos, Vector3 offset, int count, int size, bool key_reward)
	{
		if(count > 0)
		{
			// Deactivating and then reactivating the parent makes it go through activation again,
			// even when it was already visible.
			add_coin_txt.transform.parent.gameObject.active = false;
			add_coin_txt.transform.parent.gameObject.active = true;
			// key_reward selects keys or coins; the popup text and the balance change both use the
			// same count.
			if(!key_reward)
			{
				add_coin_txt.text = "+ © " + count;
				PL.change_coins_count(count);
			}
			else
			{
				add_coin_txt.text = "+ ① " + count;
				PL.change_keys_count(count);
			}
			add_coin_txt.fontSize = size;
			// The world position is set first, and then offset is added in the parent's local
			// space.
			add_coin_txt.transform.parent.transform.position = pos;
			add_coin_txt.transform.parent.transform.localPosition += offset;
		}
	}
	//---------------------------------------------------------------
	public int get_CHAR_INT(string name, bool boss)
	{
		// Returns the index of the group that contains name, in CHARS or CHARS_BOSS. An unknown
		// name returns 0, the same as the first group.
		if(!boss)
		{
			foreach(_characters_group charS in CHARS)
			{
				foreach(_characters ch in charS.CHARS)
				{
					if(ch.name == name)
					{
						return CHARS.IndexOf(charS);
					}
				}
			}
		}
		else
		{
			foreach(_characters_group charS in CHARS_BOSS)
			{
				foreach(_characters ch in charS.CHARS)
				{
					if(ch.name == name)
					{
						return CHARS_BOSS.IndexOf(charS);
					}
				}
			}
		}
		return 0;
	}
	//---------------------------------------------------------------
	public int get_SUIT_INT(string name, bool boss)
	{
		// Returns the character's index inside its group. An unknown name returns 0, the same as
		// the group's first character.
		if(!boss)
		{
			foreach(_characters_group charS in CHARS)
			{
				foreach(_characters ch in charS.CHARS)
				{
					if(ch.name == name)
					{
						return charS.CHARS.IndexOf(ch);
					}
				}
			}
		}
		else
		{
			foreach(_characters_group charS in CHARS_BOSS)
			{
				foreach(_characters ch in charS.CHARS)
				{
					if(ch.name == name)
					{
						return charS.CHARS.IndexOf(ch);
					}
				}
			}
		}
		return 0;
	}
	//---------------------------------------------------------------
	public _characters get_CHAR(string name)
	{
		// Regular groups are searched before boss groups. Returns null when no character has this
		// name.
		foreach(_characters_group charS in CHARS)
		{
			foreach(_characters ch in charS.CHARS)
			{
				if(ch.name == name)
				{
					return (ch);
				}
			}
		}
		foreach(_characters_group charS in CHARS_BOSS)
		{
			foreach(_characters ch in charS.CHARS)
			{
				if(ch.name == name)
				{
					return (ch);
				}
			}
		}
		return null;
	}
	//---------------------------------------------------------------
	public int get_cost(string name)
	{
		// The first entry with a matching name wins; unknown names give 999999999.
		foreach(_costs c in COSTS)
		{
			if(c.name == name)
			return c.cost;
		}
		return 999999999;
	}
	//---------------------------------------------------------------
	public int get_score(string name)
	{
		// Unknown names give 0.
		foreach(_costs c in SCORES)
		{
			if(c.name == name)
			return c.cost;
		}
		return 0;
	}
	//---------------------------------------------------------------
	public List<int> ShuffleIntList(List<int> source)
    {
		// Each step takes a random remaining element and removes it from source, so source ends
		// empty and output holds the same elements in random order. Example: [a,b,c] with r=1
		// takes b, then picks from [a,c].
		List<int> output = new List<int>();
		int count = source.Count;
        for (int i = 0; i < count; i++)
        {
			int r = UnityEngine.Random.Range(0, source.Count);
			output.Add(source[r]);
			source.RemoveAt(r);
        }
		return output;
    }
	//---------------------------------------------------------------
	public List<AudioClip> ShuffleAClipList(List<AudioClip> source)
    {
		// Same draw-and-remove shuffle for audio clips; the caller's list is emptied.
		List<AudioClip> output = new List<AudioClip>();
		int count = source.Count;
        for (int i = 0; i < count; i++)
        {
			int r = UnityEngine.Random.Range(0, source.Count);
			output.Add(source[r]);
			source.RemoveAt(r);
        }
		return output;
    }
	//---------------------------------------------------------------
	public void open_promo_link(string name)
	{
		// Matched by the icon sprite's name. The Android link is preferred, and the iOS link is
		// used when the Android one is empty; only the first match opens.
		foreach(_promo_ico p in promo_ico)
		{
			if(name == p.ico.name)
			{
				string new_adress = p.android_link;
				if(new_adress == string.Empty) new_adress = p.ios_link;
				Application.OpenURL(new_adress);
				break;
			}
		}
	}
	//---------------------------------------------------------------
	public void exit_game()
	{
		Application.Quit();
	}
	//--------------------------------------------------------------
}
