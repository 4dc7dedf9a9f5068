/*
 * Runs a scrolling carousel of character groups for solo play or for either duel player.
 * load_chars must run first: it takes the normal or boss list and creates one item manager per
 * group along offset, so NSIMS[i] belongs to CHARS[i]. OnEnable removes existing bikes, picks the
 * starting group and suit unless it is coming back from the coin shop, and places root on cur.
 * Update steers the ScrollRect toward cur and, while the pointer is held, lets dragging change
 * cur. update_NSIMS refreshes this shop's items and those of the paired shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class nuiG_shop : MonoBehaviour {
	public ScrollRect SR;
	public RectTransform root;
	private float size;
	public Vector3 offset = new Vector3(600,0,0);
	public Vector2 CHRGsize = new Vector2(1400,800);
	public int cur;
	public int old_cur;
	public Transform anchor;
	public float color_Xoffset = -300;
	public bool flip_hero_model;
	public bool INFO_MODEL_flip;
	[Tooltip("0 - solomod, 1 - p1 in duel, 2 - p2 in duel")]
	public int player;
	public bool BOSS_list;
	public List<G._characters_group> CHARS = new List<G._characters_group>();
	internal List<nuiH_shop_item_manager> NSIMS = new List<nuiH_shop_item_manager>();
	
	public nuiG_shop other_player;
	
	// Use this for initialization
	private void Start () {
	
	}
	
	private void OnEnable () {
		// Coming back from the coin shop keeps the players and the current selection as they were.
		if (G.NUI.last_group != "COIN_SHOP") {
			foreach (bike PLAYER in G.PL.players) {
				Destroy(PLAYER.gameObject);
			}
			G.PL.players = new List<bike>();
			
			if (player > 0) {
				// In a duel, this player's chosen character is cleared first.
				G.PL.cur_players[player-1] = string.Empty;
				
				if (G.NUI.last_group == "main_menu" && player == 1) {
					cur = 0;
					for (int i=0; i<CHARS.Count; i++) {
						NSIMS[i].select_suit(0);
					}
				}
				
				if (BOSS_list) {
					int set_cur = 0;
					int set_sel = 0;
					// The last opened character in list order wins, and group 0, suit 0 is used if
					// none is opened.
					for (int j=0; j<CHARS.Count; j++) {
						for (int z=0; z<CHARS[j].CHARS.Count; z++) {
							if (CHARS[j].CHARS[z].opened) {
								set_cur = j;
								set_sel = z;
							}
						}
					}
					cur = set_cur;
					NSIMS[cur].select_suit(set_sel);
				}
			} else {
				for (int i=0; i<CHARS.Count; i++) {
					NSIMS[i].select_suit(0);
					
					if (player == 0) {
						for (int j=0; j<CHARS[i].CHARS.Count; j++) {
							// If no character's name matches cur_player, cur stays unchanged and
							// every group stays at suit 0.
							if (CHARS[i].CHARS[j].name == G.PL.cur_player) {
								cur = i;
								NSIMS[i].select_suit(j);
							}
						}
					}
				}
			}
		}
		
		// For example, with offset (600, 0), five groups and cur 2, root x becomes 1500 − 1200 =
		// 300.
		Vector2 SET = offset * CHARS.Count * 0.5f - offset * cur;
		root.localPosition = SET;
		SR.velocity = new Vector2(1f, 1f); 
		
		update_NSIMS();
	}
	
	private void Update () {
		// The anchor stays within 1 unit of root and snaps back onto it when the pointer is
		// released, so it only differs from root during a drag.
		anchor.localPosition = new Vector3(Mathf.Clamp(anchor.localPosition.x, root.localPosition.x - 1f, root.localPosition.x + 1f),
		Mathf.Clamp(anchor.localPosition.y, root.localPosition.y - 1f, root.localPosition.y + 1f), 0);
		if (!Input.GetMouseButton(0)) { anchor.localPosition = root.transform.localPosition; }
		
		int pos = CHARS.Count/2 - Mathf.RoundToInt((root.localPosition - offset * 0.5f - 0.55f * offset * (anchor.localPosition - root.localPosition).magnitude *
		Mathf.Sign(anchor.localPosition.x - root.localPosition.x) * Mathf.Sign(anchor.localPosition.y - root.localPosition.y)).magnitude / size * Mathf.Sign(root.localPosition.x - offset.x * 0.5f) * Mathf.Sign(root.localPosition.y - offset.y * 0.5f))-1;
		
		// The index worked out from root's position is clamped to a valid group.
		if (pos < 0) {pos = 0;}
		if (pos >= CHARS.Count) {pos = CHARS.Count-1;}
		
		// SET is the distance to the position root is steered to, offset × (count/2 − cur − 0.5).
		// With offset (600, 0), five groups and cur 2 that is x = 0.
		Vector2 SET = -root.transform.localPosition + offset * CHARS.Count * 0.5f - (offset * cur + offset * 0.5f);
		// cur only follows the drag while the pointer is held and root is more than 50 units from
		// cur's position.
		if (SET.magnitude > 50f && Input.GetMouseButton(0)) {
			cur = pos;
		}
		// Velocity is first damped and then pulled toward 15 × SET, using the fixed timestep, so
		// the step per frame does not depend on frame rate.
		SR.velocity = Vector2.Lerp(SR.velocity, new Vector2(0f, 0f), Time.fixedDeltaTime * 25f);
		SR.velocity = Vector2.Lerp(SR.velocity, SET * 15f, Time.fixedDeltaTime * 20f);
	}
	
	public void update_NSIMS() {
		foreach (nuiH_shop_item_manager item in NSIMS) {
			item.update_manager();
		}
		if (other_player) {
			foreach (nuiH_shop_item_manager item in other_player.NSIMS) {
				item.update_manager();
			}
		}
	}
	
	public void load_chars() {
		if (BOSS_list) {
			CHARS = G.GAME.CHARS_BOSS;
		} else {
			CHARS = G.GAME.CHARS;
		}
		int i_size = 0;
		
		// size is the length of one step along offset, and clamping offset to ±1 gives the
		// direction of that step.
		size = new Vector2(offset.x, offset.y).magnitude;
		
		root.sizeDelta = new Vector2(Mathf.Clamp(offset.x, -1f, 1f), Mathf.Clamp(offset.y, -1f, 1f)) * CHARS.Count * size;
		
		// offst is half the strip minus one item, taken before the overrides below. With offset
		// (600, 0) and five groups the strip is 3000 wide, offst is 1200, and items land at −1200,
		// −600, 0, 600 and 1200, centred on root.
		Vector3 offst = new Vector3(root.sizeDelta.x - offset.x, root.sizeDelta.y - offset.y, 0)*0.5f;
		
		if (offset.x == 0f) {
			root.sizeDelta = new Vector2(400f, root.sizeDelta.y) + new Vector2(0f, 80f);
		}
		if (offset.y == 0f) {
			root.sizeDelta = new Vector2(root.sizeDelta.x, 600f);
		}
		
		for (int i=0; i<CHARS.Count; i++) {
			GameObject ITEM = GameObject.Instantiate(G.NUI.SHOPS.NUIprefab, new Vector3(0,0,0), Quaternion.identity);
			nuiH_shop_item_manager NSIM = ITEM.GetComponent<nuiH_shop_item_manager>();
			if (INFO_MODEL_flip) {
				NSIM.INFO_MODEL_flip();
			}
			
			if (flip_hero_model) {
				NSIM.model_x_scale = -1;
			}
			
			NSIM.color_Xoffset = color_Xoffset;
			NSIM.main_root = root;
			NSIM.thisRT.sizeDelta = CHRGsize;
			ITEM.transform.parent = root;
			ITEM.transform.localEulerAngles = new Vector3(0,0,0);
			ITEM.transform.localPosition = (offset * i_size) - offst;
			ITEM.transform.localScale = new Vector3(1,1,1);
			
			// The manager's links and INFO are set before start_manager runs.
			NSIM.SHOP = this;
			NSIM.INFO.player = player;
			NSIM.INFO.char_group = i;
			NSIM.INFO.char_suit = 0;
			
			NSIM.start_manager();
			
			NSIMS.Add(NSIM);
			
			i_size++;
		}
	}
}
