/*
 * Builds an endless track ahead of the camera in 20-unit stretches and recycles pooled props onto
 * it. Each LateUpdate snaps the lava to the camera. Whenever the camera enters a new stretch, it
 * moves a ground tile forward and runs build_map, update_oils, update_way and
 * check_ability_activator. build_map walks a named queue of stretch types, counting stretches per
 * entry in BMM.step, and posts string requests to build_requests. check_requests serves one
 * request per frame, placing skeletons, obstacles, bombs and decor on the path points update_way
 * just laid. reset_map parks pooled objects at x=-20 and restores the wide lava border.
 */
using UnityEngine;
using System.Collections.Generic;
public class map : MonoBehaviour {
	/// <summary>
	/// Index of the current solo boss. It rises when a boss1 entry is cleared, is seeded from the
	/// debug start value on reset, and scales decor, obstacle and oil counts in single-player.
	/// </summary>
	public int cur_boss;
	/// <summary>
	/// Number of add_loot calls left before loot may spawn; loot spawns only when this is below 1.
	/// </summary>
	public int loot_culldown;
	public Transform help_box;
	[System.Serializable]
	public class _lava{
		public Transform root;
		public List<Transform> GO=new List<Transform>();
		public List<Transform> GOadd=new List<Transform>();
		[Header("2.4f / 4.2f / 6f")]
		public float border=6;
		/// <summary>
		/// Target half-width chosen by turn entries; request and oil counts shrink when it is below
		/// 5 and again below 3.
		/// </summary>
		public float set_border=6;
		/// <summary>
		/// Camera x that must be passed before border moves toward set_border, so a width change
		/// starts inside the stretch where the turn was built.
		/// </summary>
		public float border_Xafter;
	}
	/// <summary>
	/// Index into cur_build_map_queue.queue of the entry being built; wraps to 0 after the last
	/// entry.
	/// </summary>
	public int build_map_queue_state;
	public _build_map_queue cur_build_map_queue=new _build_map_queue();
	public List<_build_map_queue> build_map_queues=new List<_build_map_queue>();
	public _build_map_manager BMM=new _build_map_manager();
	[System.Serializable]
	public class _build_map_queue{
		public string name=string.Empty;
		public bool enable_coins=true;
		/// <summary>
		/// Entry names handled by build_map are bomb_pvp, core_pvp, skeletons, turn and boss1; any
		/// other name ends build_map for that stretch with nothing posted.
		/// </summary>
		public List<string> queue=new List<string>();
	}
	[System.Serializable]
	public class _build_map_manager{
		/// <summary>
		/// Stretches built for the current entry, raised at the start of each build_map pass; a
		/// fresh manager starts at 0, so the first pass sees 1.
		/// </summary>
		public int step;
		/// <summary>
		/// Start x of the stretch being built: camera x snapped to a multiple of 20 plus 10. For
		/// example, camera at 42 gives 50, and update_way's first point lands at 50.5.
		/// </summary>
		public float buildX;
	}
	[System.Serializable]
	public class _way{
		public GameObject prefab;
		public Transform root;
		/// <summary>
		/// Pool of 40 path points from load_ways, used as two groups of 20 that update_way fills in
		/// turn.
		/// </summary>
		public List<Transform> all=new List<Transform>();
		public int cur;
		/// <summary>
		/// Running lateral offset of the path; it carries over between stretches so consecutive
		/// groups join up.
		/// </summary>
		public float Zpos;
		/// <summary>
		/// Current slope in [-1,1], added to Zpos per point and turned into a yaw of ang*-45
		/// degrees.
		/// </summary>
		public float ang;
		public int flip_timer;
		/// <summary>
		/// Steering sign, ±1, that ang moves toward by 0.6 per point.
		/// </summary>
		public float ang_cor=-1;
		/// <summary>
		/// Group of 20 laid last (0 or 1); check_requests offsets point indices by 20*cur_group.
		/// </summary>
		public int cur_group;
		public List<Transform> last=new List<Transform>();
		public List<Transform> last_diagonal=new List<Transform>();
		public List<Transform> last_shaped=new List<Transform>();
	}
	[System.Serializable]
	public class _objects{
		public List<Transform> trails=new List<Transform>();
		public Material[] coinMATS;
		public loot megabomb;
		public GameObject EMOJI;
		public obj turn_block;
		public List<obj> universal=new List<obj>();
		public List<Transform> skeletons=new List<Transform>();
		public Transform root;
		public GameObject skeleton_prefab;
		public int cur_skeleton;
		public bomb BOMB;
		public List<bomb_soloboss> SOLOBOMBS=new List<bomb_soloboss>();
		public int CUR_SOLOBOMB;
		public Transform speed_up;
		public GameObject oil_prefab;
		public bike SOLO_BOSS;
		public Transform[] ability_activator;
		/// <summary>
		/// Cycles 0 to 3 in check_ability_activator; only 1 and 3 place an activator.
		/// </summary>
		internal int cur_ability_activator;
		public _decor oils=new _decor();
		public List<heart3d> HEARTS3D=new List<heart3d>();
	}
	[System.Serializable]
	public class _color_theme{
		public string name=string.Empty;
		public GameObject decor_prefab;
		public _decor decors=new _decor();
		public Color ground=Color.white;
	}
	[System.Serializable]
	public class _decor{
		/// <summary>
		/// Ring pool: cur is the last index used in T, and max is both the pool size filled by
		/// load_objects and the wrap bound.
		/// </summary>
		public int cur;
		public int max=8;
		public List<obj> T=new List<obj>();
	}
	[Header("GROUND")]
	public List<Transform> GROUND=new List<Transform>();
	public List<Material> GROUNDmr=new List<Material>();
	public Material GROUNDmr_FB;
	public Material dirt;
	Color dirt_color;
	Color old_dirt_color;
	float dirt_color_phase=1;
	float dirt_update_x;
	public List<string> build_requests=new List<string>();
	public TextMesh GROUND_txt;
	int cur_W;
	/// <summary>
	/// Theme whose ground color is in effect; set to next_color_theme each time a ground tile moves
	/// forward.
	/// </summary>
	public int prew_color_theme;
	/// <summary>
	/// Theme chosen by the latest turn; new decor, walls and the forward ground color use it.
	/// </summary>
	public int next_color_theme;
	[Space(10)]
	public List<Transform> walls=new List<Transform>();
	public List<_color_theme> color_themes=new List<_color_theme>();
	
	[Header("LAVA")]
	public _lava LAVA=new _lava();
	[Header("WAY")]
	public _way WAY=new _way();
	[Header("OBJECTS")]
	public _objects OBJS=new _objects();
	/// <summary>
	/// load_ways and load_objects create the pooled clones that reset_map then parks and
	/// deactivates.
	/// </summary>
	void Start () {
		load_ways();
		load_objects();

		reset_map();
	}
	/// <summary>
	/// Serves only the first request per call and then removes it, so a batch from build_map is
	/// spread over the following frames. Since the batch is posted in LateUpdate after this call,
	/// serving starts the next frame, when the WAY.all indices offset by 20*cur_group point into
	/// the group just laid.
	/// </summary>
	void check_requests(){
		if(build_requests.Count>0){
			if(build_requests[0]=="speed_up"){
				OBJS.speed_up.gameObject.active=true;
				// Point 5 of the newest group; for example, cur_group 1 uses WAY.all[25].
				OBJS.speed_up.transform.position=WAY.all[5+20*WAY.cur_group].position;
				// Six attempts, each taking the first universal obstacle more than 10 units behind
				// the camera and calling add on it. Any that ends more than 2 units past the
				// speed-up is parked back at x=-20.
				for(int i=0;i<6;i++){
					foreach(var item in OBJS.universal){
						if(item.transform.position.x+10<G.camT.position.x){
							item.add();
							if(item.transform.position.x-2>OBJS.speed_up.transform.position.x){
								item.transform.position=new Vector3(-20,0,0);
							}
							break;
						}
					}
				}
			}
			if(build_requests[0]=="add_bomb_pvp"){
				OBJS.BOMB.reset_bomb();
				OBJS.BOMB.gameObject.active=true;
				// Same placement loop as speed_up, tied to the bomb on point 7 of the newest
				// group.
				OBJS.BOMB.transform.position=WAY.all[7+20*WAY.cur_group].position;
				for(int i=0;i<6;i++){
					foreach(var item in OBJS.universal){
						if(item.transform.position.x+10<G.camT.position.x){
							item.add();
							if(item.transform.position.x-2>OBJS.BOMB.transform.position.x){
								item.transform.position=new Vector3(-20,0,0);
							}
							break;
						}
					}
				}
			}
			if(build_requests[0]=="skeletons" || build_requests[0]=="skeletons_half"){
				for(int i=0;i<20;i++){
					// The full request fills points 2-6 and 12-16 of the group (10 skeletons); the
					// half request fills only 2-6 (5).
					if( (i>=2 && i<7) || (i>=12 && i<17  && build_requests[0]!="skeletons_half") ){
						add_skeleton(WAY.all[i+20*WAY.cur_group].position);
					}
				}
			}
			if(build_requests[0]=="zone_decor"){
				// Multiplayer gets 1 to 4 pieces, since the int Random.Range upper bound is
				// exclusive.
				int add=Random.Range(1,5);

				if(G.PL.players.Count==1){
					// In single-player the cap grows with the boss index up to 5. Boss 0 gives
					// Range(1,2), exactly 1 piece; a border under 5 then subtracts 1, and under 3
					// subtracts 3 in total, floored at 0.
					int max_c=cur_boss+2;
					if(max_c>5){
						max_c=5;
					}
					add=Random.Range(1,max_c);
					if(LAVA.set_border<5){
						add--;
					}
					if(LAVA.set_border<3){
						add-=2;
					}
					if(add<0){
						add=0;
					}
				}

				// Advances the next theme's decor ring before each add, so once max is reached the
				// oldest piece is reused.
				for(int i=0;i<add;i++){
					color_themes[next_color_theme].decors.cur++;
					if(color_themes[next_color_theme].decors.cur>=color_themes[next_color_theme].decors.max){
			       			color_themes[next_color_theme].decors.cur=0;
			      		}
			        		color_themes[next_color_theme].decors.T[color_themes[next_color_theme].decors.cur].add();
				}
			}
			if(build_requests[0]=="walls"){
				// Single-player obstacle count rises with cur_boss and falls as the border
				// narrows; for example, boss 0 gives 0-2, 0-1 below border 5, and none below 3.
				if(G.PL.players.Count==1){
					if(cur_boss==0){
						int add=Random.Range(0,3);
						if(LAVA.set_border<5){
							add=Random.Range(0,2);
						}
						if(LAVA.set_border<3){
							add=0;
						}
						for(int i=0;i<add;i++){
							add_universal();
						}
					}
					if(cur_boss==1){
						int add=Random.Range(1,4);
						if(LAVA.set_border<5){
							add=Random.Range(0,3);
						}
						if(LAVA.set_border<3){
							add=0;
						}
						for(int i=0;i<add;i++){
							add_universal();
						}
					}
					if(cur_boss==2){
						int add=Random.Range(1,5);
						if(LAVA.set_border<5){
							add=Random.Range(0,4);
						}
						if(LAVA.set_border<3){
							add=Random.Range(0,2);
						}
						for(int i=0;i<add;i++){
							add_universal();
						}
					}
					if(cur_boss==3){
						int add=Random.Range(2,6);
						if(LAVA.set_border<5){
							add=Random.Range(1,5);
						}
						if(LAVA.set_border<3){
							add=Random.Range(0,3);
						}
						for(int i=0;i<add;i++){
							add_universal();
						}
					}
					if(cur_boss>3){
						int add=Random.Range(3,8);
						if(LAVA.set_border<5){
							add=Random.Range(2,6);
						}
						if(LAVA.set_border<3){
							add=Random.Range(0,4);
						}
						for(int i=0;i<add;i++){
							add_universal();
						}
					}
				}else{
					// Multiplayer ignores the boss index: 1-3, then 0-2 below border 5, then 0-1
					// below 3.
					int add=Random.Range(1,4);
					if(LAVA.set_border<5){
						add=Random.Range(0,3);
					}
					if(LAVA.set_border<3){
						add=Random.Range(0,2);
					}
					for(int i=0;i<add;i++){
						add_universal();
					}
				}
			}
			build_requests.RemoveAt(0);
		}
	}
	/// <summary>
	/// Only acts when some player is in ability phase 1 with a kinematic body and a hidden ability
	/// object.
	/// </summary>
	public void check_ability_activator(){
		bool activate=false;
		foreach(var item in G.PL.players){
			if(item.ABILITY_PHASE==1 && item.RBmoto.isKinematic==true && item.ABILITY_ABL.gameObject.active==false){
				activate=true;
				break;
			}
		}
		if(!activate){
			return;
		}
		float posX=Mathf.Round(G.camT.position.x*0.05f)*20+10;
		// The counter runs 1,2,3,0. Placement happens on every second call that gets here, and
		// (cur-1)/2 maps 1 to index 0 and 3 to index 1, alternating the two activators.
		OBJS.cur_ability_activator++;
		if(OBJS.cur_ability_activator>3){
			OBJS.cur_ability_activator=0;
		}
		if(OBJS.cur_ability_activator!=0 && OBJS.cur_ability_activator!=2){
			if(posX+20>G.camT.position.x+5){
				OBJS.ability_activator[(OBJS.cur_ability_activator-1)/2].gameObject.active=true;
				// Placed 22 units ahead, one unit inside the set_border line on the +z side.
				OBJS.ability_activator[(OBJS.cur_ability_activator-1)/2].position=new Vector3(posX+22,0,LAVA.set_border-1);
			}
		}
	}
	/// <summary>
	/// Called by build_map when an entry ends. Spawns a heart or the megabomb with even odds, 22
	/// units ahead at a random z one unit inside set_border. A cooldown of 2 means two calls only
	/// count down and the third spawns. If no heart is free, nothing appears but the cooldown still
	/// resets.
	/// </summary>
	public void add_loot(){
		if(loot_culldown<1){
			if(Random.Range(0,2)==0){
				add_heart3d(new Vector3(BMM.buildX+22,0,Random.Range(-LAVA.set_border+1,LAVA.set_border-1)));
				loot_culldown=Random.Range(2,5);
				if(G.DBG.offten_loot){
					loot_culldown=1;
				}
			}else{
				OBJS.megabomb.show(new Vector3(BMM.buildX+22,0,Random.Range(-LAVA.set_border+1,LAVA.set_border-1)));
				loot_culldown=Random.Range(2,5);
				if(G.DBG.offten_loot){
					loot_culldown=1;
				}
			}
		}else{
			loot_culldown--;
		}
	}
	/// <summary>
	/// Runs once per new stretch and does nothing while the queue is empty. Each loop pass bumps
	/// step for the current entry. The entry either returns after posting its requests, or ends
	/// early with continue. In that case next_build_map_queue_state has replaced BMM, so the next
	/// entry starts at step 1 within the same stretch.
	/// </summary>
	public void build_map(){
		if(cur_build_map_queue.queue.Count>0){
			while(true){
				// Recomputed every pass because next_build_map_queue_state replaces BMM, zeroing
				// buildX.
				BMM.buildX=Mathf.Round(G.camT.position.x*0.05f)*20+10;

				BMM.step++;
				if(cur_build_map_queue.queue[build_map_queue_state]=="bomb_pvp"){
					if(BMM.step==1){
						build_requests.Add("zone_decor");
						build_requests.Add("add_bomb_pvp");
						// A bomb round resets any border narrower than 5.5 to the full 6.
						if(LAVA.set_border<5.5f){
							LAVA.set_border=6;
						}
					}
					// The bomb entry repeats until the bomb has been taken or has fallen more than
					// 10 units behind the camera. Then it moves on and builds the next entry in
					// the same pass, where the loop raises step from 0 to 1 so that entry starts
					// at its first step.
					if(BMM.step>1){
						if(OBJS.BOMB.gameObject.active==false || OBJS.BOMB.transform.position.x<G.camT.position.x-10){
							next_build_map_queue_state();
							continue;
						}
						build_requests.Add("zone_decor");
						build_requests.Add("skeletons");
					}
				}
				if(cur_build_map_queue.queue[build_map_queue_state]=="core_pvp"){
					// One random branch runs steps 1, 2 and optionally 3. The other jumps from 1
					// to 4 via step+=2 and runs 4 and optionally 5. Either way the entry lasts two
					// or three stretches.
					if(BMM.step==1){
						if(Random.Range(0,2)==0){
							build_requests.Add("skeletons");
							build_requests.Add("zone_decor");
							build_requests.Add("walls");
						}else{
							build_requests.Add("zone_decor");
							build_requests.Add("speed_up");
							// Step becomes 3, so the next pass increments it to 4.
							BMM.step+=2;return;
						}
					}
					if(BMM.step==2){
						build_requests.Add("zone_decor");
						build_requests.Add("speed_up");
						// One chance in three to end here after two stretches.
						if(Random.Range(0,3)==0){
							add_loot();
							next_build_map_queue_state();return;
						}
					}
					if(BMM.step==3){
						build_requests.Add("skeletons_half");
						build_requests.Add("zone_decor");
						build_requests.Add("walls");
						add_loot();
						next_build_map_queue_state();return;
					}
					if(BMM.step==4){
						if(Random.Range(0,2)==0){
							build_requests.Add("skeletons");
							build_requests.Add("zone_decor");
							build_requests.Add("walls");
						}else{
							build_requests.Add("skeletons_half");
							build_requests.Add("zone_decor");
							build_requests.Add("walls");
							add_loot();
							next_build_map_queue_state();return;
						}
					}
					if(BMM.step==5){
						build_requests.Add("zone_decor");
						build_requests.Add("speed_up");
						add_loot();
						next_build_map_queue_state();return;
					}
				}
				// Two stretches: full skeletons first, then half skeletons with loot, each with
				// decor and walls.
				if(cur_build_map_queue.queue[build_map_queue_state]=="skeletons"){
					if(BMM.step==2){
						build_requests.Add("skeletons_half");
						add_loot();
					}else{
						build_requests.Add("skeletons");
					}
					build_requests.Add("zone_decor");
					build_requests.Add("walls");
					
					
					if(BMM.step==2){
						next_build_map_queue_state();
						return;
					}
				}
				if(cur_build_map_queue.queue[build_map_queue_state]=="turn"){
					// Counts visible changes. If neither the border nor the camera angle changes,
					// the entry ends with continue and the next entry builds this stretch.
					int changes=0;
					float prew=LAVA.set_border;
					// From a border above 3 the new width is 6, 4.2 or 2.4; multiplayer and
					// single-player before boss 2 draw only 6 or 4.2. From 3 or less it becomes 6
					// or 4.2.
					if(LAVA.set_border>3){
						int rnd=Random.Range(0,3);
						if(G.PL.players.Count>1 || (G.PL.players.Count==1 && G.MAP.cur_boss<2)){
							rnd=Random.Range(0,2);  
						}
						LAVA.set_border=6;
						if(rnd==1){LAVA.set_border=4.2f;}
						if(rnd==2){LAVA.set_border=2.4f;}
					}else{
						int rnd=Random.Range(0,2);
						LAVA.set_border=6;
						if(rnd==1){LAVA.set_border=4.2f;}
					}
					
					// When boss1 comes next, the width is held at 6 if either the old or the new
					// value is under 5.5.
					if(next_build_map_queue_name()=="boss1"){
						if(prew<5.5f || LAVA.set_border<5.5f){
							LAVA.set_border=6;
						}
					}
					if(prew!=LAVA.set_border){
						changes++;
					}

					// The lava starts easing to the new width once the camera passes 3 units into
					// this stretch.
					LAVA.border_Xafter=BMM.buildX+3;

					// Advances the theme by 1 to 4, or pins the debug zone, then wraps by
					// subtracting the theme count once.
					next_color_theme+=Random.Range(1,5);
					if(G.DBG.hold_zone>-1){
						next_color_theme=G.DBG.hold_zone;
					}
					if(next_color_theme>=color_themes.Count){
						next_color_theme-=color_themes.Count;
					}

					// The dirt tint fades to the new theme once the camera passes 6 units into
					// this stretch; see Update.
					request_update_color(BMM.buildX+6);

					if(G.DBG.hold_cam_angle==false){
						// Random.Range(-2,3) yields -2 to 2, clamped to -1..1. Turns of -90 and
						// +90 degrees each have chance 2/5, and no turn has 1/5.
						float newAng=Mathf.Clamp(Random.Range(-2,3),-1,1)*90;
						if(newAng!=0){
							changes++;
							G.TURNING.start_turn_to(newAng,BMM.buildX+6);		
							OBJS.turn_block.pos_to(new Vector3(BMM.buildX+20,0,0));
						}
					}

					next_build_map_queue_state();
					if(changes==0){
						continue;
					}
					return;
				}
				if(cur_build_map_queue.queue[build_map_queue_state]=="boss1"){
					build_requests.Add("zone_decor");
					// The first stretch shows the boss number on the ground, puts the solo boss 5
					// units in, and restarts it.
					if(BMM.step==1){
						show_GROUND_txt(BMM.buildX+5);
						OBJS.SOLO_BOSS.transform.position=new Vector3(BMM.buildX+5,0,0);
						OBJS.SOLO_BOSS.restart(true);
						OBJS.SOLO_BOSS.gameObject.active=true;
						OBJS.SOLO_BOSS.set_SOLOBOSS();
					}
					// Repeats every stretch until the boss body is non-kinematic and the bomb is
					// over 10 units behind the camera. Then cur_boss rises and the next entry
					// builds in this stretch.
					if(BMM.step>1 && OBJS.SOLO_BOSS.RBmoto.isKinematic==false){
						if(G.MAP.OBJS.BOMB.transform.position.x+10<G.camT.position.x){
							cur_boss++;
							next_build_map_queue_state();
							continue;
						}
					}
					return;
				}
				// Reached by entries that posted their requests for this stretch, and by unknown
				// names.
				return;
			}
		}
	}
	/// <summary>
	/// Reuses the first universal obstacle more than 10 units behind the camera, including parked
	/// ones at x=-20 once the camera is past x=-10. Nothing is added if none qualifies. update_way
	/// reshuffles the list every stretch, so the pick varies.
	/// </summary>
	void add_universal(){
		foreach(var item in OBJS.universal){
			if(item.transform.position.x+10<G.camT.position.x){
				item.add();
				break;
			}
		}
	}
	void load_ways(){
		// The 40 points form the two groups update_way alternates between.
		for(int i=0;i<40;i++){
			GameObject clone=Instantiate(WAY.prefab,new Vector3(0,0,0),Quaternion.identity);
			WAY.all.Add(clone.transform);
			clone.transform.parent=WAY.root;
		}
	}
	void load_objects(){
		for(int i=0;i<OBJS.oils.max;i++){
			GameObject clone=Instantiate(OBJS.oil_prefab,new Vector3(0,0,0),Quaternion.identity);
			OBJS.oils.T.Add(clone.GetComponent<obj>());
			clone.SetActive(false);
			clone.transform.parent=transform;
		}
		for(int th=0;th<color_themes.Count;th++){
			for(int dec=0;dec<color_themes[th].decors.max;dec++){
				GameObject clone=Instantiate(color_themes[th].decor_prefab,new Vector3(0,0,0),Quaternion.identity);
				clone.name=color_themes[th].decor_prefab.name;
				color_themes[th].decors.T.Add(clone.GetComponent<obj>());
				clone.SetActive(false);
				clone.transform.parent=transform;
			}
		}
		for(int i=0;i<20;i++){
			GameObject clone=Instantiate(OBJS.skeleton_prefab,new Vector3(0,0,0),Quaternion.identity);
			OBJS.skeletons.Add(clone.transform);
			clone.transform.parent=OBJS.root;
			// Only clones 4, 9, 14 and 19 keep their FLAG. Skeletons are always placed in runs of
			// 5, so cur_skeleton stays a multiple of 5 and each run ends on a flagged skeleton.
			if(!(i==4 ||i==9 || i==14 ||i==19)){
				Destroy(clone.GetComponent<skeleton>().FLAG.gameObject);
			}
			clone.SetActive(false);
		}
	}
	void add_skeleton(Vector3 pos){
		if(OBJS.cur_skeleton>=OBJS.skeletons.Count){
			OBJS.cur_skeleton=0;
		}
		// Keeps the point's x and z at a height of 0.6 and turns it to the camera yaw.
		OBJS.skeletons[OBJS.cur_skeleton].position=new Vector3(pos.x,0.6f,pos.z);
		OBJS.skeletons[OBJS.cur_skeleton].eulerAngles=new Vector3(0,G.PL.cam_ang,0);
		OBJS.skeletons[OBJS.cur_skeleton].gameObject.active=true;
		OBJS.cur_skeleton++;
	}
	void LateUpdate () {
		check_requests();
		
		// Snaps the lava root to the multiple of 20 nearest the camera x.
		float posX=Mathf.Round(G.camT.position.x*0.05f)*20;
		
		

		LAVA.root.position=new Vector3(posX,0.1f,0);


		// Eases at 1 unit/s; each clamp stops at set_border, so border cannot overshoot.
		if(G.camT.position.x>LAVA.border_Xafter){
			if(LAVA.border<LAVA.set_border){
				LAVA.border=Mathf.Clamp(LAVA.border+Time.deltaTime,2.4f,LAVA.set_border);
			}
			if(LAVA.border>LAVA.set_border){
				LAVA.border=Mathf.Clamp(LAVA.border-Time.deltaTime,LAVA.set_border,6);
			}
		}
		
		for(int i=0;i<2;i++){
			// i=0 gives -1 and i=1 gives +1, so at border 6 the lava sits at z=-8 and z=+8.
			LAVA.GO[i].localPosition=new Vector3(0,0,(LAVA.border+2)*(i*2-1));
			LAVA.GOadd[i].localPosition=Vector3.Lerp(LAVA.GOadd[i].localPosition,new Vector3(0,-0.05f,(LAVA.border+1.85f)*(i*2-1)),Time.deltaTime*1.5f);
		}
		
		float posX_ground=G.camT.position.x-10;
		float posX_multipleof20=Mathf.Round(posX_ground*0.05f)*20;
		// Alternates between 0 and 1 every 20 units, using two tiles in turn. For example, camera
		// x 42 gives posX_ground 32 and multiple 40; Repeat gives 0.8, which rounds to tile 1, and
		// that tile moves to x 60.
		int cur_ground=Mathf.RoundToInt(Mathf.Repeat(posX_ground*0.025f,1));
		
		
		if(posX_multipleof20>posX_ground){
			int prew_grid_pos=Mathf.RoundToInt(GROUND[cur_ground].position.x);
			GROUND[cur_ground].position=new Vector3(posX_multipleof20+20,0,0);

			// The tile's x changes only on the frame it leaps forward, so the steps below run once
			// per stretch. Requests posted by build_map are served from the next frame, after
			// update_way here has laid the group they index.
			if(prew_grid_pos!=Mathf.RoundToInt(GROUND[cur_ground].position.x)){
				build_map();
				update_oils();
				update_way();
				check_ability_activator();
				// The moved tile blends from the previous theme's ground color to the new one, and
				// then the new theme is committed.
				GROUNDmr_FB.SetColor("_Color2",color_themes[prew_color_theme].ground);
				GROUNDmr[cur_ground].SetColor("_Color1",color_themes[prew_color_theme].ground);
				GROUNDmr[cur_ground].SetColor("_Color2",color_themes[next_color_theme].ground);
				prew_color_theme=next_color_theme;
			}
		}
	}
	
	/// <summary>
	/// Called by turn. Update starts the fade from the current tint once the camera passes X.
	/// </summary>
	public void request_update_color(float X){
		dirt_update_x=X;
		dirt_color_phase=0;
		old_dirt_color=dirt.GetColor("_TintColor");
		
	}
	void update_oils(){
		float posX=Mathf.Round(G.camT.position.x*0.05f)*20+10;
		// Multiplayer gets 0 to 3 slicks. Single-player caps at min(cur_boss+1,5), minus 1 under
		// border 5 and 3 in total under 3, with the bound exclusive; boss 0 gives Range(0,1), so
		// none.
		int cnt=Random.Range(0,4);

		if(G.PL.players.Count==1){
			int max_c=cur_boss+1;
			if(max_c>5){
				max_c=5;
			}
			if(LAVA.set_border<5){
				max_c--;
			}
			if(LAVA.set_border<3){
				max_c-=2;
			}
			if(max_c<0){
				max_c=0;
			}
			cnt=Random.Range(0,max_c);
		}

		
		// At most half the pool, so one call never reuses a slick it just placed.
		if(cnt>OBJS.oils.max/2){cnt=OBJS.oils.max/2;}
		for(int i=0;i<cnt;i++){
	        OBJS.oils.cur++;
	        if(OBJS.oils.cur>=OBJS.oils.max){
	        	OBJS.oils.cur=0;
	       	}
	        // Spread 2 to 17 units into the stretch and ±6 in z, laid flat at one of four diagonal
	        // yaws.
	        OBJS.oils.T[OBJS.oils.cur].transform.position=new Vector3(posX+2+Random.Range(0,16),0.02f,Random.Range(-6f,6f));
	        OBJS.oils.T[OBJS.oils.cur].transform.eulerAngles=new Vector3(90,45+(Random.Range(0,4)*90),0);
	        OBJS.oils.T[OBJS.oils.cur].gameObject.active=true;
		}
	}
	/// <summary>
	/// Lays one 20-point group per stretch as a random walk in z, and reshuffles universal for
	/// add_universal.
	/// </summary>
	void update_way(){
		OBJS.universal=ShuffleOList(OBJS.universal);
		WAY.last=new List<Transform>();
		WAY.last_diagonal=new List<Transform>();
		WAY.last_shaped=new List<Transform>();
		WAY.cur_group++;
		if(WAY.cur_group>1){
			WAY.cur_group=0;
		}
		float posX=Mathf.Round(G.camT.position.x*0.05f)*20;
		for(int i=0;i<20;i++){
			WAY.cur=i+WAY.cur_group*20;
			if(WAY.cur>=WAY.all.Count){
	        	WAY.cur=0;
	        }
	        WAY.flip_timer--;
			if(WAY.flip_timer<1){
				WAY.flip_timer=Random.Range(3,10);
				WAY.ang_cor*=-1;
			}
			// Within 2 units of either set_border edge, steering points back inward and the next
			// flip is held off for at least 5 points.
			if(WAY.Zpos>LAVA.set_border-2){
				WAY.ang_cor=-1;
				if(WAY.flip_timer<5){
					WAY.flip_timer=5;
				}
			}
			if(WAY.Zpos<-LAVA.set_border+2){
				WAY.ang_cor=1;
				if(WAY.flip_timer<5){
					WAY.flip_timer=5;
				}
			}
			
			// Example: ang 0 with ang_cor 1 becomes 0.6 and then 1 (clamped from 1.2), so Zpos
			// grows by 0.6 and then by 1.
			WAY.ang=Mathf.Clamp(WAY.ang+WAY.ang_cor*0.6f,-1,1);
			WAY.Zpos+=WAY.ang;
	        // Points are 1 unit apart, starting 0.5 past BMM.buildX.
	        WAY.all[WAY.cur].position=new Vector3(posX+10.5f+i,0,WAY.Zpos);
	        WAY.all[WAY.cur].eulerAngles=new Vector3(0,WAY.ang*-45,0);
	        // Even i from 4 to 18 gives 8 candidates. Steep ones (|ang|>0.75) also go to
	        // last_diagonal, shallow ones (|ang|<0.5) also go to last_shaped, and all go to last.
	        if(i>2 && i<19 && i%2==0){
				if(WAY.ang<-0.75f || WAY.ang>0.75f){
					WAY.last_diagonal.Add(WAY.all[WAY.cur]);
				}
				if(WAY.ang>-0.5f & WAY.ang<0.5f){
					WAY.last_shaped.Add(WAY.all[WAY.cur]);
				}
				WAY.last.Add(WAY.all[WAY.cur]);
	        }
		}
		WAY.last=ShuffleTList(WAY.last);
		WAY.last_shaped=ShuffleTList(WAY.last_shaped);
		WAY.last_diagonal=ShuffleTList(WAY.last_diagonal);
	}
	void Update () {
		// Runs while a fade is pending and the camera is past dirt_update_x, taking about one
		// second. prew_color_theme already holds the new theme, because LateUpdate commits it in
		// the frame the turn is built.
		if(dirt_color_phase<1){
			if(dirt_update_x<G.camT.position.x){
				dirt_color_phase=Mathf.Clamp01(dirt_color_phase+Time.deltaTime);
				dirt_color=Color.Lerp(old_dirt_color,color_themes[prew_color_theme].ground,dirt_color_phase);
				dirt.SetColor("_TintColor",dirt_color);
			}
		}
	}
	/// <summary>
	/// An empty queue makes build_map do nothing until assign_build_queue_name picks one.
	/// </summary>
	public void exit_map(){
		BMM=new _build_map_manager();
		cur_build_map_queue=new _build_map_queue();
	}
	/// <summary>
	/// First inactive trail, or null when all are in use.
	/// </summary>
	public Transform get_trail(){
		foreach(var trail in OBJS.trails){
			if(trail.gameObject.active==false){
				return trail;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns null and places nothing when every heart is active.
	/// </summary>
	public heart3d add_heart3d(Vector3 pos){
		foreach(var heart in OBJS.HEARTS3D){
			if(heart.gameObject.active==false){
				heart.transform.position=new Vector3(pos.x,0.75f,pos.z);
				heart.reset();
				return heart;
			}
		}
		return null;
	}
	void show_GROUND_txt(float x){
		GROUND_txt.transform.position=new Vector3(x,0,0);
		GROUND_txt.transform.eulerAngles=new Vector3(90,0,-G.PL.cam_ang+45);
		GROUND_txt.text=G.LOC.find_string("boss")+" "+(cur_boss+1);
		GROUND_txt.gameObject.SetActive(true);
	}
	public void reset_map(){
		GROUND_txt.gameObject.SetActive(false);
		loot_culldown=Random.Range(0,3);
		cur_boss=G.DBG.start_from_boss;
		OBJS.megabomb.gameObject.SetActive(false);
		
		foreach(var ch in OBJS.ability_activator){
			ch.gameObject.SetActive(false);
		}
		foreach(var heart in OBJS.HEARTS3D){
			heart.gameObject.SetActive(false);
		}

		foreach(var solo_bomb in OBJS.SOLOBOMBS){
			solo_bomb.gameObject.SetActive(false);
		}
		OBJS.SOLO_BOSS.reset();
		OBJS.SOLO_BOSS.gameObject.SetActive(false);
		
		
		for(int th=0;th<color_themes.Count;th++){
			foreach(var decor in color_themes[th].decors.T){
				decor.gameObject.SetActive(false);
			}
		}
		foreach(var oil in OBJS.oils.T){
			oil.gameObject.SetActive(false);
		}
		OBJS.speed_up.gameObject.SetActive(false);
		OBJS.BOMB.enabled=false;
		OBJS.BOMB.transform.position=new Vector3(-20,0,0);
		foreach(var trail in OBJS.trails){
			trail.gameObject.SetActive(false);
		}
		foreach(var sk in OBJS.skeletons){
			sk.position=new Vector3(-20,0,0);
			sk.gameObject.SetActive(false);
			flag fl=sk.GetComponent<skeleton>().FLAG;
			// Only flagged skeletons get their FLAG reparented back; the others lost it in
			// load_objects and test false.
			if(fl){
				fl.transform.parent=sk;
			}
		}
		OBJS.turn_block.transform.position=new Vector3(-20,0,0);
		foreach(var un in OBJS.universal){
			un.transform.position=new Vector3(-20,0,0);
		}
		foreach(var way in WAY.all){
			way.position=new Vector3(-20,0,0);
		}
		// At -1, LateUpdate's easing is not held back before the first turn.
		LAVA.border_Xafter=-1;
		

		next_color_theme=prew_color_theme;
		for(int i=0;i<G.MAP.GROUND.Count;i++){
			GROUND[i].position=new Vector3(i*-20,0,0);
			GROUNDmr[i].SetColor("_Color1",color_themes[prew_color_theme].ground);
			GROUNDmr[i].SetColor("_Color2",color_themes[prew_color_theme].ground);
		}

		GROUNDmr_FB.SetColor("_Color2",color_themes[prew_color_theme].ground);
		dirt_update_x=0;
		dirt_color_phase=1;
		dirt_color=color_themes[prew_color_theme].ground;
		old_dirt_color=dirt_color;
		dirt.SetColor("_TintColor",dirt_color);
		
		
		LAVA.border=6;
		LAVA.set_border=6;
		for(int i=0;i<2;i++){
			LAVA.GO[i].localPosition=new Vector3(0,0,(LAVA.border+2)*(i*2-1));
			LAVA.GOadd[i].localPosition=new Vector3(0,-0.05f,(LAVA.border+1.85f)*(i*2-1));
			LAVA.GO[i].gameObject.SetActive(false);
			LAVA.GO[i].gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Sets the width at once, unlike turn, whose change LateUpdate eases.
	/// </summary>
	public void lava_border_to(float LB){
		
		LAVA.border=LB;
		LAVA.set_border=LB;
		
		for(int li=0;li<2;li++){
			LAVA.GO[li].localPosition=new Vector3(0,0,(LAVA.border+2)*(li*2-1));
			LAVA.GOadd[li].localPosition=new Vector3(0,-0.05f,(LAVA.border+1.85f)*(li*2-1));
		}
	}
	
	/// <summary>
	/// An unknown name leaves the current queue and state unchanged.
	/// </summary>
	public void assign_build_queue_name(string build_queue_name){
		foreach(var item in build_map_queues){
			if(item.name==build_queue_name){
				cur_build_map_queue=item;
				build_map_queue_state=0;
				BMM=new _build_map_manager();
				return;
			}
		}
	}
	/// <summary>
	/// Peeks at the following entry with wrap-around, returning an empty string for an empty queue;
	/// turn uses it to keep a boss1 stretch wide.
	/// </summary>
	public string next_build_map_queue_name(){
		if(cur_build_map_queue.queue.Count>0){
			int next_state=build_map_queue_state+1;
			if(next_state>=cur_build_map_queue.queue.Count){next_state=0;}
			return cur_build_map_queue.queue[next_state];
		}else{
			return string.Empty;
		}
	}
	/// <summary>
	/// Also replaces BMM, so the next entry restarts at step 0 and buildX must be recomputed.
	/// </summary>
	public void next_build_map_queue_state(){
		build_map_queue_state++;
		if(build_map_queue_state>=cur_build_map_queue.queue.Count){
			build_map_queue_state=0;
		}
		BMM=new _build_map_manager();
	}
	/// <summary>
	/// Moves the next 5 walls in the ring to random spots in the current stretch, tinted with the
	/// new theme's ground color.
	/// </summary>
	public void build_walls(){
		for(int i=0;i<5;i++){
			cur_W++;
			if(cur_W>=walls.Count){
				cur_W=0;
			}
			walls[cur_W].position=new Vector3(BMM.buildX+Random.Range(0f,20f),0,Random.Range(-6f,6f));
			walls[cur_W].GetComponent<MeshRenderer>().material.SetColor("_Color",G.MAP.color_themes[next_color_theme].ground);
		}
	}
	
	/// <summary>
	/// Empties source as it draws: each pick removes a random remaining item, giving a uniform
	/// random order. Callers keep the returned list.
	/// </summary>
	public List<Transform> ShuffleTList(List<Transform> source) {
        List<Transform> list = new List<Transform>();
        int end = source.Count;
        for (int i = 0; i < end; i++) {
            int index = Random.Range(0, source.Count);
            list.Add(source[index]);
            source.RemoveAt(index);
        }
        return list;
    }
    public List<obj> ShuffleOList(List<obj> source) {
        List<obj> list = new List<obj>();
        int end = source.Count;
        for (int i = 0; i < end; i++) {
            int index = Random.Range(0, source.Count);
            list.Add(source[index]);
            source.RemoveAt(index);
        }
        return list;
    }
    /// <summary>
    /// Packs the path point nearest X along x into a Vector3: x is its z, y its yaw and z the x
    /// distance. Returns (0,0,100) when no point is closer than 100; ties keep the first point
    /// found.
    /// </summary>
    public Vector3 get_way_zad(float X){
    	Vector3 V=new Vector3(0,0,100);
    	float dist=100;
    	float item_dist=100;
    	
    	foreach(var item in WAY.all){
			item_dist=Mathf.Abs(item.position.x-X);
			if(item_dist<dist){
				dist=item_dist;
				V=new Vector3(item.position.z,item.eulerAngles.y,dist);
			}
		}
		return V;
    }
    /// <summary>
    /// Nearest path point within 5 units of X along x, or null.
    /// </summary>
    public Transform get_way_T_restart(float X){
    	float dist=5;
    	float item_dist=100;
    	Transform retT=null;
    	foreach(var item in WAY.all){
			item_dist=Mathf.Abs(item.position.x-X);
			if(item_dist<dist){
				dist=item_dist;
				retT=item;
			}
		}
		return retT;
    }
    /// <summary>
    /// Advances before returning, so from index 0 the first call yields SOLOBOMBS[1]; the index
    /// wraps at Count.
    /// </summary>
    public bomb_soloboss get_bomb_soloboss(){
   		OBJS.CUR_SOLOBOMB++;
   		if(OBJS.CUR_SOLOBOMB>=OBJS.SOLOBOMBS.Count){
   			OBJS.CUR_SOLOBOMB=0;
   		}
   		return OBJS.SOLOBOMBS[OBJS.CUR_SOLOBOMB];
    }
}
