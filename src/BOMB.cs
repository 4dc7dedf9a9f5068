/*
 * Drives a pickup bomb through three phases: it lies idle until a player rides within 1.3 units,
 * then it is held and aimed above its owner, then after _throw it flies until it hits a bike or
 * the solo boss or runs out of time. Update handles pickup, carrying and flight. LateUpdate draws
 * the aim arrow and detonates a held bomb whose aim timer expires. bomb_phase counts aim time
 * while held and flight time after the throw, and _throw resets it between the two. reset_bomb
 * puts the object back into the idle phase.
 */
using UnityEngine;

public class bomb : MonoBehaviour {
	
	public bool megabomb;
	public MeshRenderer megabombMR;
	public bike owner; // байкер, который поднял бомбу
	public bike old_owner; // байкер, который поднял бомбу	
	/// <summary>
	/// Pickup progress from 0 to 1. It rises 1.75 per second, so the bomb reaches its owner in
	/// about 0.57 s; aiming and throwing both wait until it passes 0.99.
	/// </summary>
	private float owner_phase;
	
	/// <summary>
	/// True from a throw until the blast; it selects the flight branch in Update.
	/// </summary>
	private bool dropped;
	
//стрелка
	public Transform arrow;
	/// <summary>
	/// Start point of the pickup lerp, taken where the bomb lay at the moment it was picked up.
	/// </summary>
	private Vector3 place;
	private float bomb_arrow_size = 0f; // размер увеличивается после получения бомбы
	public MeshRenderer arrowMR;
	public float bomb_direct = 0; // направление бомбы +(180 и -180)

	public float bomb_phase=0; // фаза движения бомбы

	public ParticleSystem sparcle;
	public Transform bomb_arrow;
	
	public Transform meshT;
	public MeshRenderer meshMR;
	void Start() {
		arrow.gameObject.active=false;
		place = this.transform.position;
		sparcle.enableEmission = false;
		if (bomb_arrow) bomb_arrow.gameObject.SetActive(false);
	}
//UPDATE----------------------------------------------------------------

	
	void Update () {
		if(megabomb){
			// Megabomb pulses x and y scale between 1.0 and 1.2, slightly out of step, with z
			// fixed at 1.2, and swings the tint from grey to red.
			megabombMR.transform.localScale=new Vector3(1.1f,1.1f,1.1f)+new Vector3(0.1f*Mathf.Sin(Time.time*10+2f),0.1f*Mathf.Sin(Time.time*10),0.1f);
			megabombMR.material.SetColor ("_TintColor", Color.Lerp(new Color(.5f,.5f,.5f),new Color(1,0.35f,0.35f),Mathf.Abs(Mathf.Sin(Time.time*5+51)))); 
		}else if(megabombMR.transform.localScale.x!=1){
			megabombMR.transform.localScale=new Vector3(1,1,1);
			megabombMR.material.SetColor ("_TintColor", new Color(.5f,.5f,.5f)); 
		}
		
		if (owner) {
			// Re-asserted every frame so the owner stays in aim-drift mode for as long as the bomb
			// is carried.
			owner.aim_drift = true;
			owner.aim_drift_hold = 3;
			owner_phase=Mathf.Clamp01(owner_phase+Time.deltaTime*1.75f);
			// Blends from place to a point about 1 unit above the owner, bobbing by ±0.2, weighted
			// by the take_bomb curve.
			this.transform.position = Vector3.Lerp(place,owner.transform.position+new Vector3(0,1f+Mathf.Sin(Time.time*4)*0.2f,0), G.GAME.curves.take_bomb.Evaluate (owner_phase));
		} else if (!dropped) {
			// ищем забирающего бомбу
			if(!bomb_arrow.gameObject.active) bomb_arrow.gameObject.SetActive(true);
			foreach (bike p in G.PL.players) {
				// The first player in list order who is closer than 1.3, has a kinematic RBmoto
				// and has aftercrash at zero takes the bomb.
				if ((p.transform.position - this.transform.position).magnitude < 1.3f && p.RBmoto.isKinematic && p.aftercrash==0){ // кто забрал и в руках
					bomb_arrow.gameObject.SetActive(false);
					owner=p; owner.BOMB = this;

					// Holding a megabomb charge upgrades this bomb and spends one charge.
					megabomb=owner.megabomb>0;
					if(megabomb)owner.change_megabomb_count(-1);
					
					owner.aim_drift = true;
					owner.aim_drift_hold = 3;
					owner.set_culldown(1);
					
					sparcle.enableEmission=true;
					G.GAME.play_sound("take_bomb", true, true);
					place = this.transform.position;
					
					// The player whose index equals RoundToInt(Clamp01(-PL1_front)) starts aiming
					// at 0 degrees and the other at 180. For example, PL1_front of -1 gives index
					// 1, and any positive value gives index 0.
					if(G.PL.players.IndexOf(owner)==Mathf.RoundToInt( Mathf.Clamp01(-G.PL.PL1_front))) bomb_direct=0;else bomb_direct=180;
					break;
				}
			}
			// An untaken bomb more than 10 units behind the camera is parked at (-20,0,0) and
			// disabled.
			if (this.transform.position.x+10 < G.camT.position.x) {
				this.transform.position = new Vector3(-20,0,0);
				this.enabled=false;
			}
		} else {
		//подлетает бомба байкеру
			this.transform.position=new Vector3(this.transform.position.x,Mathf.Max(this.transform.position.y-Time.deltaTime,0.2f),this.transform.position.z); // всегда летят вниз
			this.transform.position +=	new Vector3(G.PL.SPEED*G.PL.global_SPEED,0,0) * Time.deltaTime; // добавляем скорость игрока
			
			// Heading is the arrow's yaw, frozen at its last aimed value because LateUpdate stops
			// steering the arrow once there is no owner. Yaw 0 moves along +x and 90 along -z, at
			// 14 units per second.
			this.transform.position +=	new Vector3(Mathf.Cos (arrow.eulerAngles.y * Mathf.Deg2Rad),0,-Mathf.Sin(arrow.eulerAngles.y * Mathf.Deg2Rad))  * Time.deltaTime * 14; // двигаем в зависимости от направления стрелки

			G.PL.hold_cam_offset=true;
			// в каждом кадре проверка ближайших
				bool hited=false; // несколько фаер проверок
				foreach (bike b in G.PL.players){ // проверяем каждый байк на попадание
					// Tripling the x gap makes the hit radius 1.5 across the track but only 0.5
					// along x, both scaled by MBmulty. Bikes whose culldown_timer is above zero
					// are skipped.
					if((new Vector3((this.transform.position.x-b.transform.position.x)*3f,0,this.transform.position.z-b.transform.position.z)).magnitude < 1.5f*MBmulty()&&b.culldown_timer<=0){ // в байкера
						hited=true;
						
						old_owner.EMO.show(1);
						G.NUIG_PHOTOS.prepare_shot("player_focus_"+Random.Range(0,2),Random.Range(.2f,.5f));
						break;
					}
				}
				// The boss is tested only when no bike was hit, and a megabomb calls bang_soloboss
				// twice.
				if (!hited && G.MAP.OBJS.SOLO_BOSS.gameObject.active && G.MAP.OBJS.SOLO_BOSS.RBmoto.isKinematic){ // в байкера
					if((new Vector3((this.transform.position.x-G.MAP.OBJS.SOLO_BOSS.transform.position.x)*3f,0,this.transform.position.z-G.MAP.OBJS.SOLO_BOSS.transform.position.z)).magnitude < 1.5f*MBmulty()){ // в попавшие в фаер
						hited=true;
						
						old_owner.EMO.show(1);
						G.MAP.OBJS.SOLO_BOSS.SOLOBOSS.bang_soloboss();
						if(megabomb)G.MAP.OBJS.SOLO_BOSS.SOLOBOSS.bang_soloboss();
					}
				}
			bomb_phase+=Time.deltaTime;
			// Once bomb_phase passes 1, that is after 1 s of flight, the bomb explodes even
			// without a hit.
			if (bomb_phase > 1 || hited) { // бомба может лететь в байкера бесконечно долго, затем безусловный взрыв и исчезновение
				
				G.PL.bang(this.transform.position, 1.5f, megabomb); // в круг
				this.transform.position = new Vector3(-20,0,0);
				this.enabled=false;
			}
			
		}	
	}

	public void reset_bomb() {
		megabomb=false;
		place = this.transform.position;
		arrow.gameObject.active=false;
		bomb_phase=0;
		dropped = false;
		sparcle.enableEmission = false;
		this.enabled=true;
		
		owner_phase=0;
		bomb_arrow_size=0;
		// Size 0 makes LateUpdate regrow the marker at 5 per second up to 4.5, which takes about
		// 0.9 s.
		bomb_arrow.localScale=new Vector3(bomb_arrow_size,bomb_arrow_size,bomb_arrow_size);
	}
	
	public void _throw () {
		if (owner)
		if (Mathf.Abs(owner.transform.position.z) < 0.15f&&owner_phase>0.99f&&bomb_phase>.05f) {
				G.GAME.play_sound("throw", true, true);
				owner.BOMB = null;
				owner.aim_drift_hold = 0;
				owner.aim_drift = false;
				owner.angle_move = owner.angle;
				owner.angle *= -1;
				owner.set_culldown(0.75f);
				old_owner = owner;
				owner = null; // отдали
				dropped = true;
				arrow.gameObject.active=false;
				bomb_phase = 0;
			G.PL.hold_cam_offset = true;
		}
	}

	/// <summary>
	/// Blast and hit radius multiplier: megabomb_range for a megabomb, otherwise 1.
	/// </summary>
	float MBmulty(){if(megabomb)return G.PL.megabomb_range;else return 1;}
	void LateUpdate(){ // для избежания визуальной задержки при движении байка
		
		
		if (bomb_arrow) {
			bomb_arrow.localPosition=new Vector3(0,2+Mathf.Sin(Time.time*3)*0.15f,-2);
			bomb_arrow.localEulerAngles=new Vector3(-90,Mathf.Repeat(Time.time*90,360),0);
			if (bomb_arrow_size<4.5f) {
				bomb_arrow_size+=Time.deltaTime*5;
				if(bomb_arrow_size>4.5f)bomb_arrow_size=4.5f;
				bomb_arrow.localScale=new Vector3(bomb_arrow_size,bomb_arrow_size,bomb_arrow_size);
			}
		}
	
		// Hidden every frame and shown again only while the aiming conditions below hold.
		arrow.gameObject.active=false;
		if (owner) { // стрелка - стрелковое(^_^)   
			if (Mathf.Abs(owner.transform.position.z) < 0.15f&&owner_phase>0.99f) {
				// bomb_direct slides toward 0 or 180 at 500 degrees per second, so switching sides
				// takes about 0.36 s.
				if(G.PL.players.IndexOf(owner)==Mathf.RoundToInt( Mathf.Clamp01(-G.PL.PL1_front))) bomb_direct=Mathf.Clamp(bomb_direct-Time.deltaTime*500,0,180); else bomb_direct=Mathf.Clamp(bomb_direct+Time.deltaTime*500,0,180);
				arrow.gameObject.active=true;
				arrow.position = owner.transform.position;
				bomb_phase += Time.deltaTime * 0.08f;
				arrowMR.material.SetTextureOffset("_MainTex",new Vector2(bomb_phase,0));
				// The arrow sweeps ±50 degrees around bomb_direct as bomb_phase grows.
				arrow.eulerAngles = new Vector3(0, bomb_direct +Mathf.Sin (bomb_phase*30)*50, 0);
				
				// At 0.08 per second this limit comes after about 5.1 s of aiming, and the bomb
				// then blows up in the owner's hands.
				if (bomb_phase > 0.41f) { // выбрасываем в конце таймера
					
					owner.BOMB = null;
					owner.aim_drift_hold = 0;
					owner.aim_drift = false;
					owner.culldown_timer = 0;
					owner = null; // отдали
					bomb_phase = 0;

					G.PL.bang(this.transform.position, 1.5f, megabomb); // в круг
					this.transform.position = new Vector3(-20,0,0);
					this.enabled=false;
				}
			}
		}
	}
}
