/*
 * Runs a level. It ramps a start-up phase into a forward speed, moves the camera transform along x
 * and smooths the camera yaw. In LateUpdate it places each bike relative to the camera and turns
 * two-bike rams and bomb hits into kills and score. Targets such as cam_ang, cam_offset,
 * players_distance, PL1_front and global_SPEED_modify are written directly and then followed
 * through chained Lerp stages, so a reset must snap every stage or the change glides in. It also
 * holds coins, keys, chest and best-score progress, and decides from per-session settings and two
 * cooldowns when an interstitial may be shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class player : MonoBehaviour {
	[Header("progress")]
	public int coins;

	public int keys;

	public int chest_score;
	internal int chest_score_old;
	public int chest_score_need;
	public int chest_cur;

	public int best;
	internal int old_best;
	
	[Tooltip("0 - standart")]
	public int intsAD_session = 0;

	[Header("other")]

	[Tooltip("ограничить максимально возможное кол-во добываемых ключей максимально необходимым кол-вом для открытия всех персов")]
	public bool keys_limit_enable;

	public List<Text> coins_TXT = new List<Text>();
	public List<Text> keys_coins_TXT = new List<Text>();



	public int chest_key = 3;

	public bool intsAD_enable = true;

	/// <summary>
	/// Games left before the next interstitial; show_intsAD lowers it and shows an ad once it drops
	/// below 1.
	/// </summary>
	public int intsAD_culldown = 3;

	/// <summary>
	/// Real-time seconds before another interstitial is allowed; Update counts it down and
	/// show_intsAD needs it at exactly 0.
	/// </summary>
	public float intsAD_time_culldown = 1;


	[System.Serializable] 
	public class _intsAD_sessions
	{
		public bool enable = true;
		public bool show_when_abort_game = true;
		public int max_culldown = 4;
		public int pvp_step = 2; // на сколько пропускается показ интерстишля при пвп

		public float max_time_culldown = 60; // мин. время между показом
	}
	/// <summary>
	/// Indexed by intsAD_session minus one, clamped to the last entry, so every later session
	/// reuses the final settings; an empty list cannot be indexed.
	/// </summary>
	public List<_intsAD_sessions> intsAD_sessions = new List<_intsAD_sessions>();

	public List<bike> players;

	public string cur_player = "";
	public List<string> cur_players = new List<string>();

	[Header("sets")]
	public float megabomb_range = 2.5F;

	//хранилища значений сдвигов
	internal float PL1_front = 1;
	/// <summary>
	/// Three smoothing stages chase PL1_front (+1 or -1); pos_players uses the third, so a flip
	/// glides over several frames instead of jumping.
	/// </summary>
	float PL1_front_phase1 = 1;
	float PL1_front_phase2 = 1;
	float PL1_front_phase3 = 1;

	internal float cam_offset = 2;
	float cam_offset1 = 2;
	float cam_offset2 = 2;


	internal float players_distance = 2.5F;
	float players_distance1 = 2.5F;
	float players_distance2 = 2.5F;

	internal float global_SPEED = 5;

	internal bool GO;
	/// <summary>
	/// Start-up ramp in 0..1, rising 1 per second while GO and falling while not; it is the input
	/// to the speed curve.
	/// </summary>
	internal float GO_phase;

	internal float SPEED;

	bool ARENA_MOD = false;

	internal bool hold_cam_offset = false;

	/// <summary>
	/// Awake stores the counters after passing them through G.cod, so each label shows them through
	/// G.decod.
	/// </summary>
	public void update_coins_TXT()
	{
		foreach (Text A in coins_TXT) {
			A.text = "© "+G.decod(coins);
		}
		foreach (Text A in keys_coins_TXT) {
			A.text = "① "+ G.decod(keys) + "  © "+ G.decod(coins);
		}
	}

	/// <summary>
	/// The start sound plays only on a false-to-true change, so repeated enable_GO(true) calls stay
	/// silent.
	/// </summary>
	public void enable_GO(bool BG)
	{
		if (!GO) {
			if (BG) {
				G.GAME.play_sound("start_moto");
			}
		}
		GO = BG;
	}

	/// <summary>
	/// Seeds best and coins from G.DBG, then passes every progress counter through G.cod; old_best
	/// is copied afterwards so both are in the same form.
	/// </summary>
	void Awake()
	{
		best = G.DBG.start_best;

		coins = G.DBG.start_vs_coins;

		coins = G.cod (coins);
		keys = G.cod (keys);
		chest_score = G.cod (chest_score);
		chest_score_need = G.cod (chest_score_need);
		best = G.cod (best);

		old_best = best;

		update_coins_TXT ();
	}

	internal float cam_ang;
	float cam_ang1;
	float cam_ang2;
	float cam_ang3;

	internal float global_SPEED_modify;

	void Start()
	{
		ARENA_MOD = false;
		if (players.Count > 0) {
			ARENA_MOD = true;
		}

		// Random.Range with int bounds excludes 4, so the start yaw is 0, 90, 180 or 270; every
		// stage starts there, so nothing turns on the first frame.
		cam_ang = Random.Range(0,4)*90;
		cam_ang1 = cam_ang;
		cam_ang2 = cam_ang1;
		cam_ang3 = cam_ang2;
		G.camT.eulerAngles = new Vector3(0,cam_ang,0);
	}

	void Update() 
	{
		// Counts down in unscaled time, so a paused game still runs out the ad cooldown; it is
		// clamped at 0 because show_intsAD tests for exactly 0.
		if (intsAD_time_culldown > 0) {
			intsAD_time_culldown = Mathf.Clamp(intsAD_time_culldown-Time.unscaledDeltaTime,0,60);
		}

		// A pending screenshot waits prepare_shot_float seconds of scaled time, then fires once
		// and clears the timer.
		if (G.NUIG_PHOTOS.SSHOT.prepare_shot_float > 0)
		{
			G.NUIG_PHOTOS.SSHOT.prepare_shot_float -= Time.deltaTime;
			if (G.NUIG_PHOTOS.SSHOT.prepare_shot_float <= 0)
			{
				G.NUIG_PHOTOS.SSHOT.prepare_shot_float = 0;
				G.NUIG_PHOTOS.shot(G.NUIG_PHOTOS.SSHOT.prepare_shot_mode);
			}
		}

		// Three chained Lerps at rate 6 ease the yaw toward cam_ang; pos_players compares the last
		// stage with cam_ang to detect a turn in progress.
		cam_ang1 = Mathf.Lerp(cam_ang1,cam_ang,Time.deltaTime*6F);
		cam_ang2 = Mathf.Lerp(cam_ang2,cam_ang1,Time.deltaTime*6F);
		cam_ang3 = Mathf.Lerp(cam_ang3,cam_ang2,Time.deltaTime*6F);

		G.camT.eulerAngles = new Vector3(0,cam_ang3,0);

		if (Input.GetKeyDown(KeyCode.LeftControl)) {
			G.NUIG_PHOTOS.shot("player_bang_boss");
		}

		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			cam_ang+=90;
			cam_timer = 20;
		}

		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			cam_ang-=90;
			cam_timer = 20;
		}

		// GO_phase takes one second to go from 0 to 1, and SPEED is the speed curve at that point;
		// the camera then advances SPEED*global_SPEED units per second along x.
		if (GO) {
			GO_phase = Mathf.Clamp01(GO_phase+Time.deltaTime);
			SPEED = G.GAME.curves.speed.Evaluate(GO_phase);
		}
		else {
			GO_phase = Mathf.Clamp01(GO_phase-Time.deltaTime);
			SPEED = G.GAME.curves.speed.Evaluate(GO_phase);
		}
		G.camT.position += new Vector3(SPEED*global_SPEED,0,0)*Time.deltaTime;

		// The target is clamped to 3.5..6.5 and reset to 5 at the end of each Update, so other
		// code must set it every frame to hold a change; global_SPEED follows at 1 unit per
		// second, e.g. from 5 to 6.5 in 1.5 s.
		global_SPEED_modify = Mathf.Clamp(global_SPEED_modify,3.5F,6.5F);


		if (global_SPEED < global_SPEED_modify) {
			global_SPEED = Mathf.Clamp(global_SPEED + Time.deltaTime,global_SPEED,global_SPEED_modify);
		}
		if (global_SPEED > global_SPEED_modify) {
			global_SPEED = Mathf.Clamp(global_SPEED - Time.deltaTime,global_SPEED_modify,global_SPEED);
		}

		// Above speed 6 with a nearly full ramp, each frame has a 1 in 5 chance of adding a speed
		// effect.
		if (global_SPEED > 6 && GO_phase > 0.9F && Random.Range(0,5) == 0) {
			G.GAME.add_effect("speed",1);
		}


		global_SPEED_modify = 5F;
	}

	internal float cam_timer = 0;

	/// <summary>
	/// Places each bike at camera x plus or minus the smoothed gap, minus the smoothed offset. With
	/// camera x 10, front phase 1, gap 2.5 and offset 2, bike 0 sits at 10-2.5-2=5.5 and bike 1 at
	/// 10+2.5-2=10.5; Space flips PL1_front and the two swap places over the smoothing.
	/// </summary>
	void pos_players()
	{
		players_distance1 = Mathf.Lerp(players_distance1,players_distance,Time.deltaTime*3);
		players_distance2 = Mathf.Lerp(players_distance2,players_distance1,Time.deltaTime*3);

		cam_offset1 = Mathf.Lerp(cam_offset1,cam_offset,Time.deltaTime*3);
		cam_offset2 = Mathf.Lerp(cam_offset2,cam_offset1,Time.deltaTime*3);

		if (Input.GetKeyDown(KeyCode.Space)) {
			PL1_front*=-1;
		}

		PL1_front_phase1 = Mathf.Lerp(PL1_front_phase1,PL1_front,Time.deltaTime*4);
		PL1_front_phase2 = Mathf.Lerp(PL1_front_phase2,PL1_front_phase1,Time.deltaTime*4);
		PL1_front_phase3 = Mathf.Lerp(PL1_front_phase3,PL1_front_phase2,Time.deltaTime*4);

		for (int a = 0; a < players.Count; a++) {

			float arena_a = -1F;
			if (a>0) {
				arena_a = 1F;

			}

			players[a].X = G.camT.position.x + ((PL1_front_phase3*arena_a)*players_distance2)-cam_offset2;
			// Only bikes with a kinematic RBmoto are moved and checked; the rest keep their own
			// position.
			if (players[a].RBmoto.isKinematic) {
				if (Mathf.Abs(cam_ang3-cam_ang) > 5 && GO) {
					players[a].aim_drift = true;
					players[a].aim_drift_hold = 3;
				}

				// The bike whose side equals PL1_front is the one moving forward during a swap.
				// While its second stage is more than 0.25 from the target it gets a 0.5 cooldown,
				// and past 0.1 it can ram the rival.
				if (arena_a == PL1_front) {
					float arena_distance = Mathf.Abs(PL1_front_phase2-PL1_front);
					if (arena_distance > 0.25F) {
						players[a].set_culldown(0.5f);
					}


					if (arena_distance > 0.1F && players.Count > 1) {
						// A ram needs the rival within 1 unit, off cooldown and kinematic; after
						// kill, a rival that is still kinematic scores hit_rival, otherwise
						// kill_rival.
						if ( ((players[a].transform.position - players[1-a].transform.position).magnitude) < 1 ) {

							if (players[1-a].culldown_timer <= 0 && players[1-a].RBmoto.isKinematic) {
								players[1-a].kill("");

								if (players[1-a].RBmoto.isKinematic) {
									players[a].add_score(G.GAME.get_score("hit_rival"));
								}
								else {
									players[a].add_score(G.GAME.get_score("kill_rival"));
								}
							}
						}
					}
				}

				players[a].transform.position = new Vector3(players[a].X,players[a].transform.position.y,players[a].transform.position.z);

				players[a].SPEED = SPEED*global_SPEED;
			}
		}
		// Unless other code sets hold_cam_offset during the frame, the gap and offset targets
		// return to their defaults here; the flag is then cleared, so it must be set again every
		// frame.
		if (!hold_cam_offset) {
			players_distance = 2.5F;
			cam_offset = 2;
			if (players.Count == 1) {
				cam_offset = 1;
			}
		}
		hold_cam_offset = false;
	}

	/// <summary>
	/// Runs after Update has moved the camera, so the bikes are placed against this frame's camera
	/// position.
	/// </summary>
	void LateUpdate()
	{
		pos_players();
	}

	/// <summary>
	/// Ignored unless the clicked bike is kinematic; the first click starts the run and later
	/// clicks call switch_angle.
	/// </summary>
	public void player_click(int PLAYER)
	{
		if (players[PLAYER].RBmoto.isKinematic) {
			if (!GO) {
				GO = true;
				G.GAME.play_sound("start_moto");
			}
			else {
				players[PLAYER].switch_angle();
			}
		}
	}

	public void bullet_hit(Vector3 pos)
	{
		G.GAME.play_sound("shot_missing",true,true);
		// The dirt effect sits at height 0 under the hit's x and z.
		pos = new Vector3(pos.x,0,pos.z);
		G.GAME.add_effect("dirt",pos,5,0F);
	}

	public void bang(Vector3 pos,float range,bool megabomb)
	{
		if (megabomb) {
			G.GAME.play_sound("bangX2",true,true);
		}
		else {
			G.GAME.play_sound("bang",true,true);
		}


		// A megabomb scales the radius by megabomb_range read through G.PL; with 2.5, a radius of
		// 2 becomes 5.
		if (megabomb) {
			range *= G.PL.megabomb_range;
		}
		

		for (int a = 0; a < G.PL.players.Count; a++) {
			if ( ((pos - G.PL.players[a].transform.position).magnitude) < range) {
				// Only off-cooldown kinematic bikes are hit, and a megabomb calls kill twice on
				// the same bike. The other bike, b = 1 - a, scores hit_rival if the victim is
				// still kinematic, else kill_rival.
				if (G.PL.players[a].culldown_timer <= 0 && G.PL.players[a].RBmoto.isKinematic) {
					

					G.PL.players[a].kill("bomb");

					if (megabomb) {
						G.PL.players[a].kill("bomb");
					}
				
					if (G.PL.players.Count > 1) {
						int b = 1-a;
						if (G.PL.players[a].RBmoto.isKinematic) {
							G.PL.players[b].add_score(G.GAME.get_score("hit_rival"));
						}
						else {
							G.PL.players[b].add_score(G.GAME.get_score("kill_rival"));
						}
					}
				}
			}
		}

		if (megabomb) {
			G.GAME.add_effect("blacker",pos,1,3F);
			G.GAME.add_effect("megabang_trail",new Vector3(pos.x,0.05F,pos.z),1,0F);
			G.GAME.add_effect("bang",pos,30,5);
			G.GAME.add_effect("megabang",pos,50,5);
			G.GAME.add_effect("megabang_glow",pos,3,10);
			G.GAME.add_effect("megabang_radial_glow",pos,5,6);

			G.SET_FPS.shake = 1;

		}
		else {
			G.GAME.add_effect("bang_trail",new Vector3(pos.x,0.05F,pos.z),1,0F);
			G.GAME.add_effect("bang",pos,30,2);
			G.GAME.add_effect("bang_glow",pos,4,3);

			G.SET_FPS.shake = 0.5F;
		}

	}

	public void set_cam_offset()
	{
		cam_offset = 2;
		if (players.Count == 1) {
			cam_offset = 1;
		}
	}

	/// <summary>
	/// Snaps every smoothing stage to its target so the new run starts without a glide, then resets
	/// each bike and clears all particle systems.
	/// </summary>
	public void reset_GAME()
	{
		G.TURNING.gameObject.active = false;
		G.NUIG_PHOTOS.clear_cache();
		G.MAP.reset_map();

		GO = false;
		GO_phase = 0;
		SPEED = 0;

		G.camT.position = new Vector3(0,0,0);
		PL1_front = 1;
		PL1_front_phase1 = 1;
		PL1_front_phase2 = 1;
		PL1_front_phase3 = 1;
		hold_cam_offset = false;

		set_cam_offset();
		cam_offset1 = cam_offset;
		cam_offset2 = cam_offset;

		players_distance = 2.5F;
		players_distance1 = 2.5F;
		players_distance2 = 2.5F;

		cam_ang = Random.Range(0,4)*90;
		cam_ang1 = cam_ang;
		cam_ang2 = cam_ang;
		cam_ang3 = cam_ang;

		G.camT.eulerAngles = new Vector3(0,cam_ang3,0);
		cam_timer = 0;

		foreach (bike A in players) {
			A.reset();
		}

		foreach (ParticleSystem A in G.GAME.effects.PS) {
			A.Clear();
		}
	}

	/// <summary>
	/// Sets the yaw with no smoothing by writing the target and all three stages.
	/// </summary>
	public void set_angle(float angle)
	{
		cam_ang = angle;
		cam_ang1 = cam_ang;
		cam_ang2 = cam_ang;
		cam_ang3 = cam_ang;
		G.camT.eulerAngles = new Vector3(0,cam_ang3,0);
	}

	public void set_rnd_angle()
	{
		cam_ang = Random.Range(0,4)*90;
		cam_ang1 = cam_ang;
		cam_ang2 = cam_ang;
		cam_ang3 = cam_ang;
		G.camT.eulerAngles = new Vector3(0,cam_ang3,0);
	}

	public void change_keys_count(int C)
	{
		keys+=C;
		G.SL.save_coins_and_keys();

		G.PL.update_coins_TXT();
	}

	public void change_coins_count(int C)
	{
		G.GAME.play_sound("coin_single",true,true);
		coins+=C;
		G.SL.save_coins_and_keys();

		G.PL.update_coins_TXT();
	}

	/// <summary>
	/// Adds a life to bike 0, restarts it, plays the heart effects and returns the UI to the
	/// GAME_SOLO group.
	/// </summary>
	public void add_extra_life()
	{
		G.GAME.play_sound("use_heart");
		G.PL.players[0].EXTRALIFES++;
		G.PL.players[0].restart(false);

		G.GAME.add_effect("use_heart3d",G.PL.players[0].transform.position,10,5);
		G.PL.players[0].set_body_prts("heart3d_trail",2,8,2,1);

		G.NUI.show_group("GAME_SOLO");
	}

	/// <summary>
	/// Only the first COINSHOP entry with a matching name is granted; a pack with disable_intsAD
	/// also turns off interstitials and saves progress.
	/// </summary>
	public void purchase_product(string PACK)
	{
		G.DEV2DEV.item_purchaise(PACK);

		foreach (G._coinshop A in G.GAME.COINSHOP) {
			if (A.name == PACK) {
				
				G.GAME.play_sound("coins_planty");
				G.GLOW.active = true;
				G.GAME.add_coin_TXT(G.GLOW.transform.position,new Vector3(0,0,-100),A.reward,50,A.key_reward);
			
				if (A.key_reward) {
					G.DEV2DEV.blue_key_earning("store",A.reward);
				}

				if (A.disable_intsAD) {
					intsAD_enable = false;
					G.SL.save_progress();
				}

				return;
			}
		}

	}

	public void show_intsAD(string MOD)
	{
		// The session entry is intsAD_session minus one, clamped to the last; session 7 with 3
		// entries uses entry 2.
		int A = intsAD_session-1;
		if (A >= intsAD_sessions.Count) {
			A = intsAD_sessions.Count-1;
		}

		if (intsAD_enable && intsAD_sessions[A].enable) {
			// "now" shows an ad at once if one is ready, the session allows it and the time
			// cooldown is over, then raises the game counter to at least pvp_step.
			if (MOD == "now") {
				if (G.ADS.IsInterstitialReady () && intsAD_sessions[A].show_when_abort_game && intsAD_time_culldown == 0) {
					intsAD_time_culldown = intsAD_sessions[A].max_time_culldown;
					G.ADS.show_interstitital ();

					if (intsAD_culldown <= intsAD_sessions[A].pvp_step) {
						intsAD_culldown = intsAD_sessions[A].pvp_step;
					}

					print ("show_interstitital >now");
				}
			} else {
				// Other modes count down, pvp by pvp_step and any other by 1; below 1 an ad is
				// shown and the counter refills. With max 4 and step 2, two pvp games go 4, 2, 0
				// and show an ad.
				if (MOD == "pvp") {
					intsAD_culldown -= intsAD_sessions[A].pvp_step;
				} else {
					intsAD_culldown--;
				}

				if (intsAD_culldown < 1 && G.ADS.IsInterstitialReady () && intsAD_time_culldown == 0) {
					intsAD_time_culldown = intsAD_sessions[A].max_time_culldown;
					G.ADS.show_interstitital ();
					intsAD_culldown = intsAD_sessions[A].max_culldown;
					print ("show_interstitital >" + MOD);
				}
			}
		}
	}
}
