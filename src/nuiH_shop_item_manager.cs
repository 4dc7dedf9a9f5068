/*
 * Drives one shop card for a character group with up to three suits. start_manager scales the
 * card's model and suit buttons. update_manager rebuilds the model, name and ability texts, suit
 * buttons and accept button for the selected suit. select_this acts on the accept button by
 * choosing the suit, unlocking it with keys or coins, or opening the coin shop. Update tracks the
 * card's scroll offset to move the colour panel, turn the model and gate input. For the mirrored x
 * offset to apply, INFO_MODEL_flip has to run before start_manager, which reads IM_flip.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class nuiH_shop_item_manager : MonoBehaviour {
	public nuiH_button_anim BTNanim;
	public RectTransform thisRT;
	public Transform model_root;
	public Transform turn_table;
	public Transform character;
	public Transform joystick;
	public Transform main_root;
	public Transform color;
	public CanvasGroup CG;
	public Transform MODEL_T;
	public Transform GRID_T;
	public int build_map_queue_state;
	public float color_Xoffset = -300;
	public float model_x_scale = 1;

	[System.Serializable]
	public class _flip {
		public Image MASK;
		public Image border;
		public Image button;
		public Sprite FMASK;
		public Sprite Fborder;
	}
	public _flip FLIP = new _flip();
	/// <summary>
	/// This is 1 normally and -1 after INFO_MODEL_flip, and it mirrors the model's x offset in
	/// start_manager.
	/// </summary>
	float IM_flip = 1;
	float _sc;

	public nuiG_shop SHOP;

	[System.Serializable]
	public class _INFO {
		public List<GameObject> suit_selected = new List<GameObject>();
		public List<GameObject> locks = new List<GameObject>();
		public List<Image> suit_colors = new List<Image>();
		public List<Button> suit_btns = new List<Button>();
		public List<Image> ico = new List<Image>();
		public int char_group;
		public int char_suit;
		public int player;
		public get_string name_GS;
		public get_string ability_txt_GS;
		public Image ability_ico;
		public Image color;
		public Image lable_color;
	}
	public _INFO INFO = new _INFO();


	[System.Serializable]
	public class _ACCEPT {
		public Color btn_green;
		public Color btn_blue;
		public Color btn_grey;
		public Image img;
		public Button btn;
		public GameObject _select;
		public GameObject _selected;
		public GameObject _unavailable;
		public GameObject _purchaise;
		public Text _purchaise_txt;
		public RectTransform _purchaiseRT;
		public GameObject _win;
		public GameObject _achieve;
		public Text _achieve_txt;
	}
	public _ACCEPT ACCEPT = new _ACCEPT();

	public void start_manager () {
		// Mathf.Lerp clamps its factor, so widths of 800 or less give 0.7 and widths of 1400 or
		// more give 1. A width of 1100 gives t = 0.5 and a scale of 0.85.
		_sc = Mathf.Lerp(0.7f , 1 , (thisRT.sizeDelta.x-800)/(1400-800));
		model_root.localScale = new Vector3(_sc * model_x_scale ,_sc,_sc);
		model_root.localPosition = new Vector3(40 * IM_flip,0,-300);
		INFO.lable_color.color = SHOP.CHARS[INFO.char_group].lable_color;

		for (int i = 0; i < 3; i++) {
			// Suit buttons show only when the group has more than one suit. Slots beyond the suit
			// count, or every slot of a single-suit group, are hidden.
			if (SHOP.CHARS[INFO.char_group].CHARS.Count > i && SHOP.CHARS[INFO.char_group].CHARS.Count > 1) {
				INFO.suit_colors[i].color = SHOP.CHARS[INFO.char_group].CHARS[i].shop_color;
				INFO.ico[i].transform.localScale = new Vector3(_sc,_sc,_sc);
			} else {
				INFO.suit_btns[i].gameObject.active = false;
			}
		}
	}


	void hide_accept_btns () {
		// The chained assignment switches all six accept variants off before one is picked.
		ACCEPT._achieve.active =
		ACCEPT._select.active =
		ACCEPT._selected.active =
		ACCEPT._purchaise.active =
		ACCEPT._unavailable.active =
		ACCEPT._win.active = false;
	}

	string get_HEX (Color C) {
		// Each channel is scaled to 0–255 and truncated, and alpha is dropped. For example, (1,
		// 0.5, 0) gives 255, 127, 0 and "FF7F00", which is used in the suit name's colour tag.
		byte R = (byte)(C.r*255);
		byte G = (byte)(C.g*255);
		byte B = (byte)(C.b*255);

		return R.ToString("X2")+G.ToString("X2")+B.ToString("X2");
	}

	public void mark_bike (bike B , bool open) {
		Color C = Color.white;
		if (!open) {C = Color.black;}

		foreach (MeshRenderer MR in B.MRskin) {
			MR.material.SetColor("_TintColor" , C);
		}
	}

	public void update_manager () {
		if (character) {
			// The prefab name is compared with the instance name. The replacement is renamed to
			// the prefab name so later calls match while the suit stays the same.
			if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].GO.name != character.gameObject.name) {
				Destroy(character.gameObject);
				character = Instantiate(SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].GO).transform;
				character.name = SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].GO.name;
				character.parent = turn_table;
				character.localScale = Vector3.one * character.GetComponent<bike>().scale;
				character.localEulerAngles = Vector3.zero;
				character.localPosition = Vector3.zero;
				character.GetComponent<bike>().enabled = false;
			}
			mark_bike(character.GetComponent<bike>() , SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].opened);
		} else {
			character = Instantiate(SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].GO).transform;
			character.parent = turn_table;
			character.localScale = Vector3.one * character.GetComponent<bike>().scale;
			character.localEulerAngles = Vector3.zero;
			character.localPosition = Vector3.zero;
			character.GetComponent<bike>().enabled = false;
			mark_bike(character.GetComponent<bike>() , SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].opened);
		}

		List<string> NAME = new List<string>();
		NAME.Add(SHOP.CHARS[INFO.char_group].name.ToLower());
		// Suit 0 shows only the group name. Other suits add the suit name at size 55 in the suit's
		// shop colour.
		if (INFO.char_suit > 0) {
			NAME.Add("n>");
			NAME.Add("$<size="+55+">");
			NAME.Add("$<color=#"+get_HEX(SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].shop_color)+">");
			NAME.Add(SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].name.ToLower());
			NAME.Add("$</color>");
			NAME.Add("$</size>");
		} else {
			NAME.Add("n>");
		}
		INFO.name_GS.set_ID(NAME);
		INFO.color.color = SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].shop_color;

		for (int i = 0; i < SHOP.CHARS[INFO.char_group].CHARS.Count; i++) {
			// A suit unlocked by another character opens here once that character is marked
			// winned, and progress is saved.
			if (SHOP.CHARS[INFO.char_group].CHARS[i].win_char != string.Empty &&
				SHOP.CHARS[INFO.char_group].CHARS[i].opened == false &&
				G.GAME.get_CHAR(SHOP.CHARS[INFO.char_group].CHARS[i].win_char).winned
			) {
				SHOP.CHARS[INFO.char_group].CHARS[i].opened = true;
				G.SL.save_progress();
			}
			// The INFO lists are indexed by suit number, so each needs at least as many entries as
			// the group has suits. The current suit's button is white and not interactable, and
			// the others are black.
			INFO.suit_btns[i].interactable = i != INFO.char_suit;
			if (i == INFO.char_suit) {
				INFO.suit_btns[i].GetComponent<Image>().color = Color.white;
			} else {
				INFO.suit_btns[i].GetComponent<Image>().color = Color.black;
			}
			INFO.locks[i].active = !SHOP.CHARS[INFO.char_group].CHARS[i].opened;
			INFO.suit_selected[i].active = (i == INFO.char_suit);
		}

		ACCEPT.img.color = ACCEPT.btn_grey;
		hide_accept_btns();

		if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].opened) {
			// Player 0 is the single-player choice held in cur_player, while players 1 and 2 use
			// cur_players[0] and [1]. A suit that is already chosen shows blue and disabled.
			if (
				(INFO.player != 0 && G.PL.cur_players[INFO.player-1] == SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].name) ||
				(G.PL.cur_player == SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].name && INFO.player == 0)
			) {
				ACCEPT.img.color = ACCEPT.btn_blue;
				ACCEPT.btn.interactable = false;
				ACCEPT._selected.active = true;
			} else if (INFO.player == 0) {
				ACCEPT.img.color = ACCEPT.btn_green;
				ACCEPT.btn.interactable = true;
				ACCEPT._select.active = true;
			} else if (G.PL.cur_players[1-(INFO.player-1)] == SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].name) {
				ACCEPT.img.color = ACCEPT.btn_grey;
				ACCEPT.btn.interactable = false;
				ACCEPT._unavailable.active = true;
			} else {
				ACCEPT.img.color = ACCEPT.btn_green;
				ACCEPT.btn.interactable = true;
				ACCEPT._select.active = true;
			}
		} else {
			hide_accept_btns();
			// A key price takes precedence over a coin price, which takes precedence over a win
			// condition. Key and coin prices are enabled for suit 0, or for other suits once suit
			// 0 is opened. Otherwise the button is grey and a second line shows the localised
			// group name.
			if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].key_lock > 0) {
				if (INFO.char_suit == 0 || SHOP.CHARS[INFO.char_group].CHARS[0].opened) {
					ACCEPT._achieve_txt.text = "①" + " " + SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].key_lock;
					ACCEPT.img.color = ACCEPT.btn_green;
					ACCEPT.btn.interactable = true;
				} else {
					ACCEPT.img.color = ACCEPT.btn_grey;
					ACCEPT.btn.interactable = false;
					ACCEPT._achieve_txt.text = "①"+" "+SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].key_lock+"\n"+"<size=35>®"+" "+G.LOC.find_string(SHOP.CHARS[INFO.char_group].name)+"</size>";
				}
				ACCEPT._achieve.active = true;
			} else if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].cost > 0) {
				if (INFO.char_suit == 0 || SHOP.CHARS[INFO.char_group].CHARS[0].opened) {
					ACCEPT.img.color = ACCEPT.btn_green;
					ACCEPT._purchaise_txt.text = "©"+" "+SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].cost;
					// The height is -80 for the one-line price and -40 when the second line is
					// added.
					ACCEPT._purchaiseRT.sizeDelta = new Vector2(ACCEPT._purchaiseRT.sizeDelta.x , -80);
					ACCEPT.btn.interactable = true;
				} else {
					ACCEPT._purchaiseRT.sizeDelta = new Vector2(ACCEPT._purchaiseRT.sizeDelta.x , -40);
					ACCEPT.btn.interactable = false;
					ACCEPT.img.color = ACCEPT.btn_grey;
					ACCEPT._purchaise_txt.text = "©"+" "+SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].cost + "\n"+"<size=35>®"+" "+G.LOC.find_string(SHOP.CHARS[INFO.char_group].name)+"</size>";
				}
				ACCEPT._purchaise.active = true;
			} else if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].win_char != string.Empty) {
				ACCEPT.img.color = ACCEPT.btn_green;
				ACCEPT.btn.interactable = true;
				ACCEPT._win.active = true;
			}
		}

		// The ability level is the count of opened suits in the group.
		int Nlvl = 0;
		for (int i = 0; i < SHOP.CHARS[INFO.char_group].CHARS.Count; i++) {
			if (SHOP.CHARS[INFO.char_group].CHARS[i].opened) {Nlvl++;}
		}

		NAME = new List<string>();
		NAME.Add(SHOP.CHARS[INFO.char_group].ABILITY.ToString().ToLower());
		if (Nlvl > 0) {
			NAME.Add("s>");
			NAME.Add("lvl");
			NAME.Add("$"+Nlvl);
		}
		NAME.Add("n>");
		NAME.Add(SHOP.CHARS[INFO.char_group].ABILITY.ToString()+"_info");
		if (Nlvl > 0) {
			NAME.Add("n>");
			// steps is indexed by level minus one, so level 1 reads steps[0]. The Nlvl > 0 guard
			// keeps the index from reaching -1.
			NAME.Add("$(" + G.ABLT.get_ABLT(SHOP.CHARS[INFO.char_group].ABILITY).steps[Nlvl - 1]);
			NAME.Add("s>");
			NAME.Add("sec");
			NAME.Add("$)");
		}
		INFO.ability_txt_GS.set_ID(NAME);
		foreach (ability._abilities A in G.ABLT.ABLTS) {
			// The icon is matched by comparing the ability's string with each entry's name.
			// Without a match, the sprite stays unchanged.
			if (SHOP.CHARS[INFO.char_group].ABILITY.ToString() == A.name) {
				INFO.ability_ico.sprite = A.ICO;
				break;
			}
		}
	}

	public void select_suit (int S) {
		// Choosing the suit already shown does nothing.
		if (INFO.char_suit != S) {
			INFO.char_suit = S;
			update_manager();
		}
	}

	public void show_description () {
		G.GAME.click_sound();
		G.ABD.show_abbil(SHOP.CHARS[INFO.char_group].ABILITY);
	}

	public void select_this () {
		if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].opened) {
			if (INFO.player == 0) {
				G.PL.cur_player = SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].name;
				G.SL.save_progress();
			} else {
				G.PL.cur_players[INFO.player-1] = SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].name;
				// The duel starts once both slots hold a name. The player choices made in this
				// branch are not saved here.
				if (G.PL.cur_players[0] != string.Empty && G.PL.cur_players[1] != string.Empty) {
					G.FADER.show_group("GAME_PVP");
				}
			}
		} else {
			// update_manager sets _win only for suits opened by a win condition, so it must have
			// run for the current suit.
			if (ACCEPT._win.active) {
				G.BOSS_HOW2OPEN.active = true;
			} else {
				if (SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].key_lock > 0) {
					// If there are enough decoded keys, the purchase spends the price, opens the
					// suit, plays sound, reports to analytics and saves. With too few keys, the
					// coin shop opens with a label chosen by the current NUI group and
					// shop_start_from_side set to -1.
					if (G.decod(G.PL.keys) >= SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].key_lock) {
						BTNanim.press();
						G.PL.change_keys_count(-SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].key_lock);
						G.PL.update_coins_TXT();
						SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].opened = true;
						G.GAME.play_sound("purchase");
						G.GLOW.active = true;

						G.NUI.unlock_new_char(SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit]);
						G.DEV2DEV.analitic_purchase_report(INFO.char_group , INFO.char_suit);
						G.SL.save_progress();
					} else {
						if (G.NUI.cur_group == "PVP_select_player") {
							G.DEV2DEV.open_coin_shop("duel purchase");
						} else {
							G.DEV2DEV.open_coin_shop("arcade purchase");
						}
						G.NUI.shop_start_from_side = -1;
						G.NUI.show_group("COIN_SHOP");
					}
				} else if (G.decod(G.PL.coins) >= SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].cost) {
					BTNanim.press();
					G.PL.change_coins_count(-SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].cost);
					G.PL.update_coins_TXT();
					SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit].opened = true;
					G.SL.save_progress();
					G.GAME.play_sound("purchase");
					G.GLOW.active = true;

					G.NUI.unlock_new_char(SHOP.CHARS[INFO.char_group].CHARS[INFO.char_suit]);
					G.DEV2DEV.analitic_purchase_report(INFO.char_group , INFO.char_suit);
				} else {
					if (G.NUI.cur_group == "PVP_select_player") {
						G.DEV2DEV.open_coin_shop("duel purchase");
					} else {
						G.DEV2DEV.open_coin_shop("arcade purchase");
					}
					G.NUI.show_group("COIN_SHOP");
				}
			}
		}
		// Runs on every path, after any change of selection or unlock.
		SHOP.update_NSIMS();
	}

	public void INFO_MODEL_flip () {
		// Detaching and re-attaching makes MODEL_T the last child of GRID_T, moving it to the end
		// of the sibling order.
		MODEL_T.parent = null;
		MODEL_T.parent = GRID_T;
		color.localEulerAngles = new Vector3(0,0,45);
		FLIP.MASK.sprite = FLIP.FMASK;
		FLIP.border.sprite = FLIP.Fborder;
		IM_flip = -1;
	}

	private void Awake () {
		
	}

	private void Update () {
		if (main_root) {
			// card_offset is the card's offset from centre, in units of 40. Past a magnitude of 1
			// (over 40 units) the card stops taking input, so only the centred card is clickable.
			Vector3 card_offset = (main_root.localPosition+transform.localPosition) / 40;
			// For example, card_offset.x = 0.5 with y = 0 shifts the colour panel 100 units from
			// color_Xoffset.
			color.localPosition = new Vector3(color_Xoffset + (card_offset.x+card_offset.y*model_x_scale)*200 , 0 , 200);
			if (card_offset.magnitude > 1) {
				CG.interactable = false;
				CG.blocksRaycasts = false;
			} else {
				CG.interactable = true;
				CG.blocksRaycasts = true;
			}
			if (character) {
				// The yaw follows the joystick's x position, signed by model_x_scale, plus 5
				// degrees per unit of card offset, so an offset of 0.5 adds 2.5 degrees.
				character.localEulerAngles = new Vector3(0 , -joystick.localPosition.x*model_x_scale + (card_offset.x+card_offset.y)*5 , 0);
			}
		}
	}
}
