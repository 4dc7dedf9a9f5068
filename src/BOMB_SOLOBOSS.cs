/*
 * Places a bomb for the solo boss fight and, once dropped, arcs it toward a target z. It ends when
 * it passes in front of the first player or when its two-second timer runs out. prepare_bomb must
 * run before drop. A takeable bomb only carries the pickup bomb (G.MAP.OBJS.BOMB) along until
 * someone owns it, and it never explodes itself. A non-takeable bomb detonates with radius 1.25.
 */
using UnityEngine;

public class bomb_soloboss : MonoBehaviour {

	public bool megabomb;
	public MeshRenderer megabombMR;
	bool droped;
	private float z_to;
	internal float y_spd;
	internal bool takeble;

	public GameObject root;

	private float bang_timer=0;

	public void prepare_bomb(Vector3 pos,bool T,bool Mbomb) {
		if(T)G.NUIG_PHOTOS.prepare_shot("player_vs_boss",Random.Range(.05f,.3f));
		megabomb=Mbomb;
		droped=false;
		this.transform.position=pos;
		droped = false;
		this.gameObject.active=true;
		scale=0.1f;
		// Starts at 0.1 and grows 10 per second in Update, reaching full size in about 0.09 s.
		this.transform.localScale=new Vector3(scale,scale,scale);
		takeble = T;
		// root is shown only for the non-takeable bomb.
		root.gameObject.active = !takeble;
		if (takeble) {
			G.MAP.OBJS.BOMB.reset_bomb();
			G.MAP.OBJS.BOMB.gameObject.active=true;
			G.MAP.OBJS.BOMB.transform.position=this.transform.position;
		}
		bang_timer=2;
	}

	public void drop(float Z) {
		G.GAME.play_sound("throw", true, true);
		z_to=Z; droped=true;
		// y_spd drops 5 per second while y moves 5·y_spd per second, so the bomb rises for 0.2 s,
		// about 0.5 units, and then falls, clamped to 0..10.
		y_spd=1;
	}

	float scale=0.1f; // начальный размер бомбы
	void Update() {
		if(megabomb){
			megabombMR.transform.localScale=new Vector3(1.1f,1.1f,1.1f)+new Vector3(0.1f*Mathf.Sin(Time.time*10+2f),0.1f*Mathf.Sin(Time.time*10),0.1f);
			megabombMR.material.SetColor ("_TintColor", Color.Lerp(new Color(.5f,.5f,.5f),new Color(1,0.35f,0.35f),Mathf.Abs(Mathf.Sin(Time.time*5+51)))); 
		}else if(megabombMR.transform.localScale.x!=1){
			megabombMR.transform.localScale=new Vector3(1,1,1);
			megabombMR.material.SetColor ("_TintColor", new Color(.5f,.5f,.5f)); 
		}
		
		if (takeble && !G.MAP.OBJS.BOMB.owner) {
			G.MAP.OBJS.BOMB.transform.position=this.transform.position;
		}
		if (scale < 1) {
			scale = Mathf.Clamp01(scale + Time.deltaTime * 10);
			this.transform.localScale=new Vector3(scale,scale,scale);
		}
		if (droped) {
			bang_timer-=Time.deltaTime; // в любом случае бомба взрывается по таймеру
			y_spd-=Time.deltaTime*5;
			float to_y=this.transform.position.y+y_spd*Time.deltaTime*5;
			to_y=Mathf.Clamp(to_y,0,10);
			// z eases toward z_to by a fraction of Time.deltaTime*3 each frame.
			this.transform.position = Vector3.Lerp(new Vector3(this.transform.position.x,to_y,this.transform.position.z), new Vector3(this.transform.position.x,to_y,z_to),Time.deltaTime*3);
			// Crossing 0.5 units ahead of players[0] ends the bomb: only a non-takeable one
			// explodes, and both are hidden.
			if (G.PL.players.Count>0 && this.transform.position.x < G.PL.players[0].transform.position.x+.5f){ // вперед решетки
					if(!takeble){ // подорван
						G.PL.bang(this.transform.position, 1.25f, megabomb); // в круг
					}
					this.gameObject.active=false;
					
				}else
					if(bang_timer<0&&!takeble){ // взорвана таймаутом
						G.PL.bang(this.transform.position, 1.25f, megabomb); // в круг
						this.gameObject.active=false;
					}
		}
		
	}
	float MBmulty(){if(megabomb)return G.PL.megabomb_range*0.9f;else return 1;}
}
