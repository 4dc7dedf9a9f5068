/*
 * Holds test settings set in the inspector. Only hold_zone is read here: Start copies it into the
 * map's next and previous color themes. load_scene switches scenes by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class debug : MonoBehaviour {
	public int bikers_score_on_start=0; // очков у игрока изначально
	public bool boss_test=false;
	public bool use_hotkeys=false;
	[Tooltip("hold_zone=-1 дебаг отключен\n0 - лес\n1 - песок\n2 - лёд\n3 - кактусы\n4 - ад")]
	public int hold_zone=-1;
	[Tooltip("-1 - автовыбор, >-1 - выбор указаного")]
	public int lang_on_start=-1;
	public List<GameObject> GOS_2_hide=new List<GameObject>();
	public bool god=false;
	public bool infinity_abilities=false;
	public bool autokill_boss=false;
	public int start_from_boss=0;
	public int start_vs_coins=0;
	public int megabomb_onstart=0;
	public bool hold_cam_angle=false;
	public bool offten_loot=false;
	public bool analitic_log_enable=false;
	public int start_best=0;
	void Start () {
		// -1 leaves both themes alone; any value from 0 up sets both to the same zone.
		if(hold_zone>-1){
			G.MAP.next_color_theme = hold_zone;
			G.MAP.prew_color_theme = hold_zone;
		}
	}
	public void load_scene(string NAME) {
		Application.LoadLevel(NAME);
	}


	void Update () {
		
	}
}
