/*
 * Drives one rider, either player or bot, and uses the kinematic state of RBmoto to tell riding
 * from crashed. While riding, Update steers the bike in a zigzag between headings of +45 and -45
 * degrees and moves it along z by angle_move/45*SPEED. It also applies invulnerability
 * ("culldown"), oil and the lava border, and for bots it calls control_bot. kill either spends a
 * heart or turns both rigidbodies dynamic to throw the bike and rider, and restart_timer then
 * leads back to restart. add_score applies score_modifer and fills ABILITY_PHASE, and set_SOLOBOSS
 * or rnd_SOLOBOSS give a boss bot its bomb settings and hearts.
 */
using UnityEngine;
using System.Collections.Generic;

public class bike : MonoBehaviour {
	/// <summary>
	/// Applied uniformly to localScale in Start.
	/// </summary>
	public float scale = 1f;
	/// <summary>
	/// Set to 1 by restart and counted down to 0 in Update.
	/// </summary>
	internal float aftercrash;
	public int megabomb;
	internal bool hold_score;
	public int EXTRALIFES;
	public ability.KIND ABILITY_KIND;
	public int ABILITY_LVL;
	public ability_bike_link ABILITY_ABL;
	public float ABILITY_PHASE;
	public List<heart3d> HEARTS = new List<heart3d>();
	/// <summary>
	/// Overwritten by set_SOLOBOSS and rnd_SOLOBOSS, which spawn this many hearts.
	/// </summary>
	internal int MAX_HEARTS = 3;
	public int score;
	public int coins;
	/// <summary>
	/// Multiplies positive scores only; Update resets it to 1 when score_modifer_timer, counted in
	/// frames, runs out.
	/// </summary>
	public int score_modifer = 1;
	internal int score_modifer_timer;
    public float X;
    public bool BOT;
	public soloboss SOLOBOSS;

	/// <summary>
	/// Target heading, kept at +45 or -45; switch_angle negates it.
	/// </summary>
	internal float angle = -45f;
	internal float bot_after_aim_drift;
	/// <summary>
	/// Smoothed yaw used only for the visible rotation.
	/// </summary>
	float angle_go1;
	float z_angle;
	/// <summary>
	/// Real movement heading, which ramps toward the sign of angle and is clamped to [-45, 45]; +45
	/// moves the bike toward -z.
	/// </summary>
	public float angle_move;
    internal float SPEED;
    internal Vector3 veloc = new Vector3();
	/// <summary>
	/// Index into G.PL.players, where -1 skips UI updates; 1 - player is read as the opponent,
	/// which assumes indices 0 and 1.
	/// </summary>
	internal int player = -1;
	public Rigidbody RBmoto;
	public Rigidbody RBbiker;
    public Transform bikerplace;
	public BoxCollider BCmoto;
	public bool aim_drift;
	/// <summary>
	/// Frame counter; while above 0, switch_angle does not flip the heading and a drifting bike
	/// keeps at least 0.5 s of invulnerability.
	/// </summary>
	public int aim_drift_hold;
	public bomb BOMB;
    float restart_timer;

	/// <summary>
	/// Invulnerability in seconds; while above 0, walls and lava do not kill.
	/// </summary>
	internal float culldown_timer;
	/// <summary>
	/// Frames during which blinking is suppressed and all renderers stay on.
	/// </summary>
	internal int culldown_hold_blinking;
	public List<MeshRenderer> MRskin = new List<MeshRenderer>();

	public emoji EMO;
	int combo_sound;
	float combo_sound_clear;

	/// <summary>
	/// Remaining oiled time; it slows turning and adds a wobble to the yaw.
	/// </summary>
	public float oiled;

	[System.Serializable]
	public class _wheel
	{
		public Transform T;
		internal Transform trailT;
		public bool dirt = true;
		public bool trail = true;
	}
	public List<_wheel> wheels = new List<_wheel>();

	[System.Serializable]
	public class _body_prts
	{
		public string name = "";
		public float timer;
		public int max_rnd = 1;
		public float z_depth;
		public int count;
	}
	public _body_prts body_prts;

	/// <summary>
	/// Calls restart first, then overrides its restart-point heading with a fixed -45 and clears
	/// culldown, so unlike a plain restart the bike starts without invulnerability.
	/// </summary>
	public void reset()
	{
		restart(false);

		angle = -45f;
		angle_go1 = angle;
		z_angle = 0f;
		angle_move = angle;
		SPEED = 0f;
		
		aim_drift = false;
		aim_drift_hold = 0;

        BOMB = null;
		veloc = new Vector3();

		restart_timer = 0f;

		culldown_timer = 0f;

		foreach (MeshRenderer R in MRskin)
			R.enabled = true;
    }

	/// <summary>
	/// Only ever extends the timer: with 1.2 left, set_culldown(0.3) leaves 1.2.
	/// </summary>
	public void set_culldown(float set_to)
	{
		if (culldown_timer < set_to)
			culldown_timer = set_to;
	}

	void Awake()
	{
		// score starts through G.cod, and kill reads it back through G.decod.
		score = G.cod(G.DBG.bikers_score_on_start);
	}
	
	void Start()
	{
		if (!BOT)
			megabomb = G.DBG.megabomb_onstart;
		// A change of 0 only pushes the current count to the UI.
		change_megabomb_count(0);

		transform.localScale = new Vector3(1f, 1f, 1f) * scale;

		GameObject _emoji = Instantiate(G.MAP.OBJS.EMOJI, new Vector3(), Quaternion.identity);
		EMO = _emoji.GetComponent<emoji>();
		EMO.BIKER = this;
		EMO.BIKERT = RBbiker.transform;
		// Kept hidden until EMO.show is called.
		EMO.gameObject.active = false;

        transform.eulerAngles = new Vector3(0f, angle, 0f);
        angle_go1 = angle;
        angle_move = angle;

		foreach (_wheel W in wheels)
		{
			if (W.trail)
			{
				// The map may return no trail, so every later use checks trailT.
				W.trailT = G.MAP.get_trail();
				if (W.trailT)
				{
					W.trailT.position = new Vector3(W.T.position.x, 0.05f, W.T.position.z);
					W.trailT.GetComponent<TrailRenderer>().Clear();
					W.trailT.gameObject.active = true;
				}
			}
		}
    }

	/// <summary>
	/// Has two modes: while drifting with a live bomb the bot only aims and throws; otherwise it
	/// picks a target heading from the path, obstacle probes and the lava border, and flips when
	/// that differs from angle.
	/// </summary>
	void control_bot()
	{
		if (aim_drift && aim_drift_hold > 0 && BOMB && BOMB.gameObject.active)
		{
			if (BOMB.bomb_phase > 0.1f)
			{
				// Aims at the opponent shifted along z by angle_move*0.04, so an opponent with
				// angle_move 45 is led by 1.8 units.
				Vector3 vect = transform.position - (G.PL.players[1 - player].transform.position - new Vector3(0, 0, G.PL.players[1 - player].angle_move * 0.04f));
				float angle_vect = Mathf.Atan2(vect.x, vect.z) * Mathf.Rad2Deg - 90f;

				float fi = (BOMB.arrow.eulerAngles.y - 180 - angle_vect) * Mathf.Deg2Rad;
				float cosf = Mathf.Cos(fi);
				// cos > 0.965 means the arrow is within about 15 degrees of the target; even then
				// there is only a 1-in-10 chance per frame to flip, which throws the bomb.
				if (cosf > 0.965f)
				{
					if (UnityEngine.Random.Range(0, 10) == 0)
						switch_angle();
				}
			}
		}
        else
        {
			// A boss keeps station 4 units ahead of the camera; speed changes by up to 2 per
			// second, with full correction once it is more than 0.25 units off.
			if (SOLOBOSS)
			{
				float BOT_OFFSET = 4f;
				float offx = transform.position.x - (G.camT.position.x + BOT_OFFSET);
				SPEED -= Time.deltaTime * 2f * Mathf.Clamp(offx * 4f, -1f, 1f);
				// Inside 1 unit it eases toward the global speed and starts dropping.
				if (Mathf.Abs(offx) < 1f)
				{
					SPEED = Mathf.Lerp(SPEED, G.PL.global_SPEED, Time.deltaTime * 2f);
					SOLOBOSS.dropping = true;
				}

				SPEED = Mathf.Clamp(SPEED, 2f, 8f);
				transform.position += new Vector3(1f, 0, 0) * SPEED * Time.deltaTime;

				// If it gets more than 10 units ahead, it is snapped back to exactly that limit.
				if (offx > 10f)
					transform.position = new Vector3(G.camT.position.x + BOT_OFFSET + 10f, 0, transform.position.z);

				// Deactivated once it is 13 units behind the camera or has fallen below y = -1.
				if (transform.position.x < G.camT.position.x - 13f || transform.position.y < -1f)
				{
					gameObject.active = false;
				}
			}

            float target_angle = angle;
            // The path is sampled 3.5 units ahead; azim.x is compared to the bike's z, and
            // steering from it applies only when azim.z < 5.
            Vector3 azim = G.MAP.get_way_zad(transform.position.x + 3.5f);
            if (azim.z < 5f)
            {
                if (azim.x < transform.position.z && angle < 0f)
                    target_angle = 45f;
                if (azim.x > transform.position.z && angle > 0f)
                    target_angle = -45f;
            }

			// While drifting the bot heads the opposite way, then probes for obstacles for 3
			// seconds.
			if (aim_drift)
            {
				target_angle = -angle;
				bot_after_aim_drift = 3f;
            }

			if (bot_after_aim_drift > 0f)
			{
                bot_after_aim_drift -= Time.deltaTime;

                RaycastHit hit;
                float RZ_dist = 1000f;
                float LZ_dist = 1000f;
                float check_angle = 45f;
                // At check_angle 45 dir is about (0.707, 0, -0.707), the path taken with heading
                // +45; a hit within 2.5 units records RZ_dist, and 1000 stays as the no-hit value.
                Vector3 dir = new Vector3(Mathf.Sin((check_angle + 90f) * Mathf.Deg2Rad), 0f, Mathf.Cos((check_angle + 90f) * Mathf.Deg2Rad));
				if (Physics.SphereCast(new Vector3(transform.position.x, 0.5f, transform.position.z), 0.4f, dir, out hit, 2.5f))
					RZ_dist = hit.distance;
				G.MAP.help_box.transform.position = transform.position + dir * 2f;

                check_angle = -45f;
                // At -45 dir is about (0.707, 0, 0.707), the path for heading -45.
                dir = new Vector3(Mathf.Sin((check_angle + 90f) * Mathf.Deg2Rad), 0f, Mathf.Cos((check_angle + 90f) * Mathf.Deg2Rad));
                if (Physics.SphereCast(new Vector3(transform.position.x, 0.5f, transform.position.z), 0.4f, dir, out hit, 2.5f))
                    LZ_dist = hit.distance;
                                                                 
				// If both paths are blocked, it takes the one whose obstacle is farther: RZ nearer
				// gives -45.
				if (RZ_dist < 500f && LZ_dist < 500f)
				{
					if (RZ_dist < LZ_dist)
						target_angle = -45f;
					else
						target_angle = 45f;
				}
                else
                {
                    // If only one path is blocked, it takes the other; with no hits the target is
                    // unchanged.
                    if (RZ_dist < 500f)
                        target_angle = -45f;
                    if (LZ_dist < 500f)
                        target_angle = 45f;
                }
            }

            // Within 1.5 units of the lava border this overrides everything: at positive z, +45
            // turns the bike toward -z, back to the middle.
            if (Mathf.Abs(transform.position.z) > G.MAP.LAVA.border - 1.5f)
            {
                target_angle = Mathf.Sign(transform.position.z) * 45f;
            }

            // Targets are always +-45, so any real difference exceeds 5 and causes a flip.
            if (Mathf.Abs(target_angle - angle) > 5f)
                switch_angle();
        }
	}

    void Update()
    {
		if (aftercrash > 0f)
		{
			aftercrash -= Time.deltaTime;
			if (aftercrash < 0f) aftercrash = 0f;
		}

		if (Input.GetKeyDown(KeyCode.LeftShift) && G.DBG.use_hotkeys && !BOT)
		{
			ABILITY_PHASE = 1f;
			ABILITY_ABL.show();
		}

		if (Input.GetKeyDown(KeyCode.Keypad0) && G.DBG.use_hotkeys && !BOT)
		{
			add_score(1000);
		}

        // Kinematic means riding; kill makes it dynamic on a crash.
        if (RBmoto.isKinematic)
        {
			// Effects spawn on about half the frames, and oiled drops only on those frames, so it
			// lasts about twice its value in seconds.
			if (oiled > 0f)
			if (Random.Range(0, 2) == 0)
			if (Time.timeScale > 0f)
			{
				G.GAME.add_effect("oil_dirt", new Vector3(transform.position.x, 0.02f, transform.position.z), 1);
				G.GAME.add_effect("oil_prts", new Vector3(transform.position.x, 0.02f, transform.position.z), 1);

				oiled -= Time.deltaTime;

				if (oiled < 0f)
					oiled = 0f;
			}
				

			if (BOT)
				control_bot();

			if (Mathf.Abs(angle_move - angle) > 0.1f)
			{
				if (Time.timeScale > 0f)
				if (oiled <= 0f)
				if (SPEED > 1f)
				foreach (_wheel W in wheels)
				{
					if (W.dirt)
						G.GAME.add_effect("dirt", new Vector3(W.T.position.x, 0f, W.T.position.z), 1);
				}
			}

			// The countdown pauses while G.PL.GO is false; blinking uses sin(time*50), a period of
			// about 0.126 s, and stays solid in slow motion below 0.3 time scale.
			if (culldown_timer > 0f)
			{
				if (G.PL.GO)
					culldown_timer -= Time.deltaTime;

				if (culldown_timer > 0f && G.PL.GO && culldown_hold_blinking == 0)
				{
					foreach (MeshRenderer R in MRskin)
					{
						if (Mathf.Sin(Time.time * 50f) > 0f || Time.timeScale < 0.3f)
							R.enabled = true;
						else
							R.enabled = false;
					}
				}
				else
				foreach (MeshRenderer R in MRskin)
					R.enabled = true;
			}

			if (culldown_hold_blinking > 0)
				culldown_hold_blinking--;

			// The y of 1 adds upward lift; veloc is used only as the launch velocity when kill
			// crashes the bike.
			veloc = new Vector3(Mathf.Cos(angle_move * Mathf.Deg2Rad) * SPEED, 1, -Mathf.Sin(angle_move * Mathf.Deg2Rad) * SPEED);

			if (aim_drift)
			{
				if (aim_drift_hold > 0)
					set_culldown(0.5f);

                if (BOMB)
                {
                    G.PL.players_distance = 4f;
					G.PL.cam_offset = 1f;
					G.PL.hold_cam_offset = true;
				}
			}

			// With invulnerability, the heading is forced back inward and culldown is extended
			// instead of killing.
			if (Mathf.Abs(transform.position.z) > G.MAP.LAVA.border) 
			{
				if (culldown_timer > 0f)
				{
					angle = Mathf.Sign(transform.position.z) * 45f;
					set_culldown(0.25f);
				}
				else
				{
					kill("lava");
					// Rewards the opponent only if kill really crashed the bike, not when a heart
					// absorbed the hit.
					check_add_opponent_score();
				}
			}


			// A full swing from -45 to 45 takes 90/142, about 0.63 s, or 1.125 s when oiled.
			if (oiled > 0f)
				angle_move = Mathf.Clamp(angle_move + Mathf.Sign(angle) * Time.deltaTime * 80f, -45f, 45f);
			else
				angle_move = Mathf.Clamp(angle_move + Mathf.Sign(angle) * Time.deltaTime * 142f, -45f, 45f);

			// Drifting aims the visible yaw at twice the heading with a 10-degree wobble; oil adds
			// a 30-degree wobble.
			if (aim_drift)
				angle_go1 = Mathf.Lerp(angle_go1, angle * 2f + Mathf.Sin(Time.time * 10) * 10, Time.deltaTime * 7.5f);
			else if (oiled > 0f)
				angle_go1 = Mathf.Lerp(angle_go1, angle + Mathf.Sin(Time.time * 7.5f) * 30, Time.deltaTime * 7.5f);
			else
				angle_go1 = Mathf.Lerp(angle_go1, angle, Time.deltaTime * 7.5f);
            // The lean is half the gap between the movement heading and the target heading, so it
            // fades as the turn completes.
            z_angle = Mathf.Lerp(z_angle, (angle_move - angle) * 0.5f, Time.deltaTime * 10f);
            transform.eulerAngles = new Vector3(z_angle, angle_go1, 0f);

			// While drifting, angle points back toward z = 0 and angle_move eases to 0 near the
			// centre line: the lerp factor is 0.5 at |z| = 0.1 and 0 from |z| = 0.2.
			if (aim_drift)
			{
				if (transform.position.z > 0f)
					angle = 45f;
				else
					angle = -45f;
				angle_move = Mathf.Lerp(angle_move, 0f, Mathf.Clamp01(1f - Mathf.Abs(transform.position.z * 5f)));
			}

			// Only z changes here; angle_move 45 with SPEED 4 moves 4 units per second toward -z.
			transform.position -= new Vector3(0, 0, angle_move / 45f * SPEED) * Time.deltaTime;
        }
        else
        {
			// A crashed boss leaves a corpse that player 0 can collect within 1 unit, or that
			// burns in the lava, for score.
			if (SOLOBOSS && RBbiker.gameObject.active)
			{
				if ((RBbiker.transform.position - G.PL.players[0].transform.position).magnitude < 1f
					|| Mathf.Abs(RBbiker.transform.position.z) > G.MAP.LAVA.border)
				{
					G.GAME.add_effect("skeleton_head", RBbiker.transform.position + new Vector3(0, 0.35f, 0), 1);
					G.GAME.add_effect("skeleton_body", RBbiker.transform.position + new Vector3(0, 0.35f, 0), 1);
					G.GAME.add_effect("skeleton_parts", RBbiker.transform.position + new Vector3(0, 0.35f, 0), 6);

					RBbiker.gameObject.active = false;
					G.GAME.add_effect("hit_small", RBbiker.transform.position + new Vector3(0, 0.35f, 0), 2, 1f);

					G.PL.players[0].add_score(G.GAME.get_score("hit_soloboss_corpse"));
					G.GAME.play_sound("kill_skelet");
				}
			}
            
			// Solo bosses never restart; in PvP the bike restarts, and in the solo game the UI is
			// told the player died.
			restart_timer -= Time.deltaTime;
			if (restart_timer < 0f)
			if (!SOLOBOSS)
			{
				if (G.PL.players.Count > 1)
					restart(false);
				else if (G.NUI.cur_group == "GAME_SOLO")
					G.NUI.next_game_solo_dead();
			}
        }

		if (aim_drift_hold > 0)
			aim_drift_hold--;

		// combo_sound_clear starts at 1 and drains at 2 per second, so kills must come within 0.5
		// s to chain.
		if (combo_sound_clear > 0f)
		{
			combo_sound_clear -= Time.deltaTime * 2f;
			if (combo_sound_clear <= 0f)
			{
				combo_sound = 0;
				combo_sound_clear = 0f;
			}
		}

		if (score_modifer_timer > 0)
		{
			score_modifer_timer--;
			if (score_modifer_timer <= 0)
				score_modifer = 1;
		}
    }

    /// <summary>
    /// Hearts form a chain: the first sits 0.8 behind the bike in x and each next one 0.4 behind
    /// the one before, with x following faster than z so they swing behind sideways.
    /// </summary>
    void LateUpdate()
    {
        for (int IX = 0; IX < HEARTS.Count; IX++)
        {
            Vector3 vpos = HEARTS[IX].transform.position;

            Vector3 vbasepos = transform.position - new Vector3(0.8f, 0f, 0f);
			if (IX > 0)
				vbasepos = HEARTS[IX - 1].transform.position - new Vector3(0.4f, 0f, 0f);

            HEARTS[IX].transform.position = new Vector3(Mathf.Lerp(vpos.x, vbasepos.x, Time.deltaTime * 10f), 0.65f, Mathf.Lerp(vpos.z, vbasepos.z, Time.deltaTime * 4f));
        }

		// Trails follow the wheels only while riding and stay where they are after a crash.
		if (RBmoto.isKinematic)
		{
			foreach (_wheel W in wheels)
			{
				if (W.trailT)
				{
					W.trailT.position = new Vector3(W.T.position.x, 0.05f, W.T.position.z);
					W.trailT.gameObject.active = true;
				}
			}
		}

		// Each frame has a 1-in-max_rnd chance to emit, so max_rnd 8 fires on about 12.5% of
		// frames.
		if (body_prts.timer > 0f)
		{
			if (Time.timeScale > 0f)
			{
				body_prts.timer -= Time.deltaTime;
				if (Random.Range(0, body_prts.max_rnd) == 0)
					G.GAME.add_effect(body_prts.name, transform.position, body_prts.count, body_prts.z_depth);
			}
		}
	}

	public void set_body_prts(string name, float timer, int max_rnd, float z_depth, int count)
	{
		body_prts.name = name;
		body_prts.timer = timer;
		body_prts.max_rnd = max_rnd;
		body_prts.z_depth = z_depth;
		body_prts.count = count;
	}

	/// <summary>
	/// Each chained kill raises the pitch by 0.15; the fifth, at pitch 1.75, adds a bonus of 5 and
	/// a photo, and the count keeps rising afterwards.
	/// </summary>
	public void add_combo_sound()
	{
		combo_sound++;
		combo_sound_clear = 1f;
		G.GAME.play_sound_speed("kill_skelet", 1f + combo_sound * 0.15f);

		if (combo_sound == 5)
		{
			add_score(1);
			add_score(5);	//BONUS
			G.GAME.play_sound("combo");

			G.NUIG_PHOTOS.prepare_shot("player_focus_" + player, Random.Range(0.2f, 0.5f));
		}
		else
			add_score(1);
	}

    /// <summary>
    /// While aim_drift_hold &gt; 0 the heading is not flipped, but a held bomb is still thrown.
    /// </summary>
    public void switch_angle()
    {
		if (aim_drift_hold == 0)
		{
	        if (aim_drift)
			{
				// Ending a drift first resets angle_move to the current heading, so the new turn
				// ramps from that side.
				angle_move = angle;
		        aim_drift = false;
			}
			
	        // The sound plays only when the bike is less than 10 units ahead of the camera.
	        if (transform.position.x - 10f < G.camT.position.x)
				G.GAME.play_sound("switch_angle", true, true);

	        angle *= -1f;
        }

        if (BOMB)
            BOMB._throw();
    }

	/// <summary>
	/// Later tiers overwrite earlier ones, so the highest cur_boss threshold reached wins; integer
	/// Random.Range excludes its max. With cur_boss 6 and queue length 7, RoundToInt(6*0.6) = 4
	/// gives 0..3 megabombs. restart replaces HEARTS with an empty list, so hearts spawned here
	/// survive only if this runs after restart.
	/// </summary>
	public void set_SOLOBOSS()
	{
		int maxLen = G.MAP.cur_boss + 4;
		if (maxLen > 9)
			maxLen = 9;

		SOLOBOSS.max_queue_length = UnityEngine.Random.Range(2, maxLen);
		SOLOBOSS.max_aim_timer = UnityEngine.Random.Range(0.25f, 0.6f);
		SOLOBOSS.max_wait_timer = UnityEngine.Random.Range(0.25f, 1f);
		SOLOBOSS.megabombs_count = 0;

		if (G.MAP.cur_boss > 2)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(0, Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1) * 0.3f));
		if (G.MAP.cur_boss > 5)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(0, Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1) * 0.6f));
		if (G.MAP.cur_boss > 8)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(0, Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1) * 0.8f));
		if (G.MAP.cur_boss > 10)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(0, Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1)));
		if (G.MAP.cur_boss > 12)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1) * 0.2f), SOLOBOSS.max_queue_length - 1);
		if (G.MAP.cur_boss > 15)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1) * 0.3f), SOLOBOSS.max_queue_length - 1);
		if (G.MAP.cur_boss > 20)
			SOLOBOSS.megabombs_count = UnityEngine.Random.Range(Mathf.RoundToInt((SOLOBOSS.max_queue_length - 1) * 0.5f), SOLOBOSS.max_queue_length - 1);

		MAX_HEARTS = 0;
        // Range(0, 2) yields 0 or 1 heart; from cur_boss 26 there are always 3.
        if (G.MAP.cur_boss > 0)
			MAX_HEARTS = UnityEngine.Random.Range(0, 2);
        if (G.MAP.cur_boss > 2)
			MAX_HEARTS = UnityEngine.Random.Range(0, 3);
		if (G.MAP.cur_boss > 4)
			MAX_HEARTS = UnityEngine.Random.Range(0, 4);
		if (G.MAP.cur_boss > 10)
			MAX_HEARTS = UnityEngine.Random.Range(1, 4);
		if (G.MAP.cur_boss > 15)
			MAX_HEARTS = UnityEngine.Random.Range(2, 4);
		if (G.MAP.cur_boss > 25)
			MAX_HEARTS = 3;
		if (MAX_HEARTS > 0)
		{
			for (int q = 0; q < MAX_HEARTS; q++)
			{
				heart3d HT = G.MAP.add_heart3d(transform.position);
				HT.BIKE = this;
				HEARTS.Add(HT);
			}
		}
    }
	/// <summary>
	/// Untiered version: queue 2..7, megabombs 0..queue-2, hearts 0..3.
	/// </summary>
	public void rnd_SOLOBOSS()
	{
		SOLOBOSS.max_queue_length = UnityEngine.Random.Range(2, 8);
		SOLOBOSS.max_aim_timer = UnityEngine.Random.Range(0.25f, 0.6f);
		SOLOBOSS.max_wait_timer = UnityEngine.Random.Range(0.25f, 1f);
		SOLOBOSS.megabombs_count = UnityEngine.Random.Range(0, SOLOBOSS.max_queue_length-1);

		MAX_HEARTS = UnityEngine.Random.Range(0, 4);
		if (MAX_HEARTS > 0)
		{
			for (int q = 0; q < MAX_HEARTS; q++)
			{
				heart3d HT = G.MAP.add_heart3d(transform.position);
				HT.BIKE = this;
				HEARTS.Add(HT);
			}
		}
	}

	/// <summary>
	/// Revives the bike as kinematic with a trigger collider, gives it 1 s of invulnerability, and
	/// places it at the restart point unless ignor_pos is set.
	/// </summary>
	public void restart(bool ignor_pos)
    {
		HEARTS = new List<heart3d>();

        BOMB = null;
        RBbiker.gameObject.active = true;
		aftercrash = 1f;

		if (EMO)
			EMO.gameObject.active = false;

		if (SOLOBOSS)
			SOLOBOSS.reset();

        z_angle = 0f;
        bot_after_aim_drift = 0f;
        aim_drift_hold = 0;
        aim_drift = false;
        oiled = 0f;

        RBmoto.isKinematic = true;
		BCmoto.isTrigger = true;
        RBmoto.velocity = new Vector3();
        RBmoto.angularVelocity = new Vector3();

		culldown_timer = 1f;

		Transform PT = G.MAP.get_way_T_restart(X);
		if (PT)
		{
	        if (!ignor_pos)
	            transform.position = PT.position;
	        // Yaw comes in 0..360, so 315 becomes -45; Mathf.Sign of 0 is 1, so a yaw of 0 gives
	        // heading +45.
	        float angle = PT.eulerAngles.y;
	        if (angle > 90)
	            angle -= 360;
			
	        this.angle = 45f * Mathf.Sign(angle);
	        this.angle_go1 = angle;
	        this.angle_move = angle;
		} else
		{
			// Without a restart point, angle stays as it was.
			if (!ignor_pos)
				transform.position = new Vector3(-10, 0, 0);
		}

        RBbiker.isKinematic = true;
        // Re-parents the rider that kill detached.
        RBbiker.transform.parent = bikerplace;
        RBbiker.transform.localPosition = new Vector3();
        RBbiker.transform.localEulerAngles = new Vector3();

		foreach (_wheel W in wheels)
		{
			if (W.trailT)
			{
				W.trailT.position = new Vector3(W.T.position.x, 0.05f, W.T.position.z);
				W.trailT.GetComponent<TrailRenderer>().Clear();
			}
		}
    }

	/// <summary>
	/// A rider still parented goes with this object; only a detached, crashed rider needs its own
	/// Destroy.
	/// </summary>
	void OnDestroy()
    {
		if (EMO)
			Destroy(EMO.gameObject);
		if (ABILITY_ABL)
			Destroy(ABILITY_ABL.gameObject);

		foreach (_wheel W in wheels)
		{
			if (W.trailT)
				W.trailT.gameObject.active = false;
		}

		if (RBbiker)
		if (!RBbiker.transform.parent)
			Destroy(RBbiker.gameObject);
    }

	/// <summary>
	/// Only a riding, non-boss bike reacts, and objects named "ground" are ignored. Trees are
	/// rooted even during invulnerability, which only grows to at least 0.3 s.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.name != "ground")
		if (RBmoto.isKinematic)
		if (!SOLOBOSS)
        {
            tree T = other.GetComponent<tree>();
            if (T)
			{
                T.set_root(angle_move + 90f);
            }

			if (culldown_timer <= 0f)
			{
				if (other.gameObject.name == "forest")
					kill("tree");
				else if (other.gameObject.name == "cactus")
					kill("cactus");
				else
					kill("wall");

				check_add_opponent_score();
			}
			else
				set_culldown(0.3f);
        }
	}
	/// <summary>
	/// Awards 50 to the opponent only when there are two players and this bike is actually crashed.
	/// </summary>
	void check_add_opponent_score()
	{
		if (G.PL.players.Count > 1)
		if (!RBmoto.isKinematic)
		{
			G.PL.players[1 - player].add_score(50);
		}
	}

	/// <summary>
	/// C may be negative; the UI is updated only for indexed players.
	/// </summary>
	public void change_megabomb_count(int C)
	{
		megabomb += C;

		if (G.NUI.cur_group == "GAME_SOLO")
		if (player > -1)
			G.GAME_SOLO.update_megabomb(megabomb);
		if (G.NUI.cur_group == "GAME_PVP")
		if (player > -1)
			G.GAME_PVP.update_megabomb(megabomb, player);
	}

    /// <summary>
    /// Ability gain is clamp(SC*0.2, 5, 50) percent: 10 points add 0.05, 100 add 0.20, 500 add 0.5;
    /// even a negative SC adds 0.05.
    /// </summary>
    public void add_score(int SC)
    {
		if (!hold_score)
        {
			if (SC > 0)
			SC *= score_modifer;

			if (SC > 2)
				G.NUI.add_score_txt(SC, transform.position, false);

            score += SC;

            if (G.NUI.cur_group == "GAME_SOLO")
            if (player > -1)
                G.GAME_SOLO.update_score(SC);
            if (G.NUI.cur_group == "GAME_PVP")
            if (player > -1)
                G.GAME_PVP.update_score(player, SC);

			if (ABILITY_PHASE < 1f)
			{
				ABILITY_PHASE = Mathf.Clamp01(ABILITY_PHASE +  Mathf.Clamp(SC * 0.2f, 5f, 50f) * 0.01f);
				// Clamp01 returns exactly 1, so this fires once when the bar fills.
				if (ABILITY_PHASE == 1f) EMO.show(3);
			}
        }
    }

    /// <summary>
    /// Does nothing unless riding; in god mode player 0 never dies, and a lava hit only turns it
    /// inward.
    /// </summary>
    public void kill(string reason)
    {
        if (RBmoto.isKinematic)
        {
			if (G.PL.players.Count > 0)
			if (G.PL.players[0] == this)
			if (G.DBG.god)
			{
				if (Mathf.Abs(transform.position.z) > G.MAP.LAVA.border)
					angle = Mathf.Sign(transform.position.z) * 45f;

				return;
			}

			G.GAME.add_effect("hit", transform.position, 1, 3f);
			// A heart absorbs the hit: 2 s of invulnerability and a heart particle trail, and the
			// first heart in the chain is removed.
			if (HEARTS.Count > 0)
			{
				if (SOLOBOSS)
					G.PL.players[0].add_score(G.GAME.get_score("hit_soloboss"));
				
				G.GAME.add_effect("use_heart3d", HEARTS[0].transform.position, 10, 5f);
				set_culldown(2f);
				set_body_prts("heart3d_trail", 2f, 8, 2f, 1);

				HEARTS[0].gameObject.active = false;
				HEARTS.RemoveAt(0);

				G.GAME.play_sound("crash_small", true, true);
			}
			else
			{
				if (SOLOBOSS)
				{
					//добавляем очки
					int bsc = G.MAP.cur_boss;
					// Indices past the table reuse the last entry: cur_boss 12 with 10 entries
					// uses index 9.
					if (bsc >= G.GAME.BOSS_SCORES.Count)
						bsc = G.GAME.BOSS_SCORES.Count - 1;
					G.PL.players[0].add_score(G.GAME.BOSS_SCORES[bsc]);

					G.DEV2DEV.arcade_kill_boss(G.MAP.cur_boss + 1);
				}
				else
				if (G.PL.players.Count == 1)
				{
					G.DEV2DEV.death(reason, G.decod(score).ToString(), coins.ToString(), G.LOC.find_string_in_lang(name.Replace("_1", ""), 0));
				}

				G.NUIG_PHOTOS.prepare_shot("player_focus_" + player, Random.Range(0.2f, 1.5f));
				EMO.show(2);
				if (ABILITY_ABL)
					ABILITY_ABL.gameObject.active = false;

				G.GAME.play_sound("crash");

				foreach (MeshRenderer R in MRskin)
					R.enabled = true;
				
				RBmoto.isKinematic = false;
				BCmoto.isTrigger = false;
				// The bike flies off at veloc and the rider at 1.5 times that, each with a random
				// spin of up to 90 per axis.
				RBmoto.velocity = veloc * 1f;
				RBmoto.angularVelocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 90;

				RBbiker.transform.parent = null;
				RBbiker.isKinematic = false;
				RBbiker.velocity = veloc * 1.5f;
				RBbiker.angularVelocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 90;

				restart_timer = 1.5f;
				// Clamp01 maps PL1_front -1 to index 0 and 1 to index 1: with 1, a crash at index
				// 1 flips it to -1, and then a crash at index 0 flips it back.
				if (G.PL.players.IndexOf(this) == Mathf.Clamp01(G.PL.PL1_front))
					G.PL.PL1_front *= -1f;

				// Stopping G.PL.GO also freezes culldown countdowns.
				if (G.NUI.cur_group == "GAME_SOLO")
				if (!SOLOBOSS)
					G.PL.GO = false;
			}
        }
    }
}
