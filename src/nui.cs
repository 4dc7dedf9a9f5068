/*
 * Drives the UI screens: each screen is a child nui_group of nui_groups_root, and show_group or
 * previous_group set cur_group, keep a short history and call show_cur, which ends the old group
 * and shows the one with that name. next_game_end picks one post-round screen per call from PvP
 * results, best score, rank, chest progress and a cached photo offer, and finally fades to a menu.
 * add_score_txt recycles a pool of floating score labels. Each frame, Update spreads those labels
 * apart and then forwards the frame to the current group's update_event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class nui : MonoBehaviour
{
    [Serializable]
    public class _post
    {
        public Image black;
        public Image glow;
    }

    public List<Text> add_scores_txt = new List<Text>();
    public Transform add_score_root;
    /// <summary>
    /// Last pool slot used; add_score_txt advances it before use and wraps it to 0.
    /// </summary>
    public int add_scores_cur;

    public string start_from_group = "main_menu";
    public string cur_group = "";
    public string last_group = "";
    /// <summary>
    /// Group names shown, oldest first, at most ten; after any change its last entry equals
    /// cur_group.
    /// </summary>
    public List<string> history = new List<string>();

    [Space(10)]
    public GameObject wait_pur;
    public GameObject screen_holder;
    public Transform nui_groups_root;
    public List<nui_group> nui_groups;
    public nui_group cur_group_S;

    public _post post;

    [Serializable]
    public class _shops
    {
        public GameObject NUIprefab;
        public List<nuiG_shop> ALL;
    }

    public _shops SHOPS;
    public GameObject NUIcoinshop_item;

    public void click_sound()
    {

    }

    public void print_version(Text T)
    {

    }

    public void next_game_end()
    {
        if (G.PL.players.Count > 1)
            next_game_pvp_end();
        else
            next_game_solo_dead();
    }

    public void next_game_pvp_end()
    {
        // Unlocks happen only when player 1 is a bot outscored by player 0, and only the first
        // time that bot is beaten.
        if (G.PL.players[1].BOT && G.PL.players[0].score > G.PL.players[1].score)
        {
            G._characters bot = G.GAME.get_CHAR(G.PL.players[1].name);
            if (!bot.winned)
            {
                bot.winned = true;
                G.SL.save_progress();
                // Opens at most one character per call: the first unopened one whose win_char
                // names this bot.
                foreach (G._characters ch in G.GAME.ALL_CHARS)
                {
                    if (ch.win_char == bot.name && !ch.opened)
                    {
                        ch.opened = true;
                        G.SL.save_progress();
                        G.NUIG_NEWBOSS.prepare_screen(ch);
                        G.NUI.show_group("PVP_NEW_BOSS");
                        return;
                    }
                }
            }
        }

        if (cur_group == "PVP_WINNER")
        {
            if (G.NUIG_PHOTOS.cached())
            {
                G.NUI.show_group("PHOTOS_OFFER");
                return;
            }
        }

        if (!G.FADER.gameObject.active)
        {
            G.PL.show_intsAD("pvp");
            G.FADER.show_group("PVP_select_player");
        }
    }

    /// <summary>
    /// Each branch shows one screen and returns, so successive calls step through extra life, new
    /// best, rank change, score chest, photo offer and the solo menu. State changed by one step
    /// lets the next call pass it.
    /// </summary>
    public void next_game_solo_dead()
    {
        if (cur_group == "GAME_SOLO")
        {
            if (G.camT.position.x > 75f && G.PL.players[0].EXTRALIFES < 2)
            {
                G.NUI.show_group("EXTRALIFE");
                return;
            }
        }

        // Once best is stored, score no longer exceeds it, so this branch fails on the next call;
        // old_best keeps the earlier value for the rank check.
        if (G.decod(G.PL.players[0].score) > 0 && G.PL.players[0].score > G.PL.best)
        {
            G.GAME.request_change_music("");
            G.PL.old_best = G.PL.best;
            G.PL.best = G.PL.players[0].score;
            G.SL.save_progress();
            G.LB.ReportBestScore();
            G.NUI.show_group("NEW_BEST");
            return;
        }

        if (G.LS.get_rank(G.decod(G.PL.old_best)) != G.LS.get_rank(G.decod(G.PL.best)))
        {
            G.NUI.show_group("LOCAL_SCORE_MAIN");
            return;
        }

        // Banks the round score into the chest and resets player 0's score with G.cod(0). Progress
        // is saved only while still short of chest_score_need, and the total is clamped to it.
        if (G.decod(G.PL.players[0].score) > 0 || G.PL.chest_score == G.PL.chest_score_need)
        {
            G.GAME.request_change_music("");
            G.PL.chest_score_old = G.PL.chest_score;
            G.PL.chest_score += G.decod(G.PL.players[0].score);
            G.PL.players[0].score = G.cod(0);
            if (G.PL.chest_score < G.PL.chest_score_need)
                G.SL.save_progress();
            if (G.PL.chest_score > G.PL.chest_score_need)
            {
                G.PL.chest_score = G.PL.chest_score_need;
            }
            // Shown for a gain over 25, or when G.decod of the total exceeds three quarters of
            // G.decod of the need; e.g. with a need of 100, old 10 plus a round of 30 is a gain of
            // 30, so it shows.
            if (G.PL.chest_score - G.PL.chest_score_old > 25 || G.decod(G.PL.chest_score) > G.decod(G.PL.chest_score_need) * 0.75f)
            {
                G.NUI.show_group("SCORE_CHEST");
                return;
            }
        }

        // Skipped when the offer is already current, so that call falls through to the menu.
        if (cur_group != "PHOTOS_OFFER")
            if (G.NUIG_PHOTOS.cached())
            {
                G.GAME.request_change_music("");
                G.NUI.show_group("PHOTOS_OFFER");
                return;
            }

        if (!G.FADER.gameObject.active)
        {
            if (G.PL.players[0].RBmoto.isKinematic)
                G.PL.show_intsAD("now");
            else
                G.PL.show_intsAD("smp");

            G.FADER.show_group("SOLOMOD_menu");
        }
    }

    public void hide_GO(GameObject GO)
    {
        GO.SetActive(false);
    }

    void Awake()
    {
        wait_pur.SetActive(false);
        G.ABD.hide_this();
        G.BOSS_HOW2OPEN.SetActive(false);
        G.NUIG_PHOTOS.SSHOT.cam.gameObject.SetActive(false);
        G.NUIG_PHOTOS.SSHOT.pano.gameObject.SetActive(false);
        G.unlock_new_char.gameObject.SetActive(false);

        screen_holder.SetActive(false);
        // Groups and labels must be direct children of their roots; child order is the search
        // order in show_cur and the pool order.
        foreach (Transform CH in nui_groups_root)
        {
            nui_groups.Add(CH.GetComponent<nui_group>());
        }
        foreach (Transform CH in add_score_root)
        {
            add_scores_txt.Add(CH.GetComponent<Text>());
        }

        load_shops();
    }

    void load_shops()
    {
        foreach (nuiG_shop GG in SHOPS.ALL)
        {
            GG.load_chars();
        }
    }

    void Start ()
    {
        show_group(start_from_group);
    }

    internal float shop_start_from_side = 1f;

    void Update ()
    {
        // A label TT less than 30 units above an active TS and within 50 horizontally is pushed to
        // exactly 30 above it; e.g. TS at y 100 and TT at 110, 20 apart in x, moves TT to 130.
        foreach (Transform TS in add_score_root)
        {
            if (TS.gameObject.active)
            {
                foreach (Transform TT in add_score_root)
                {
                    if (TS != TT)
                    {
                        if (TT.gameObject.active)
                        {
                            if (TS.localPosition.y < TT.localPosition.y)
                            {
                                if (TS.localPosition.y + 30 > TT.localPosition.y)
                                {
                                    if (Mathf.Abs(TS.localPosition.x - TT.localPosition.x) < 50)
                                    {
                                        TT.localPosition = new Vector3(TT.localPosition.x, TS.localPosition.y + 30, TT.localPosition.z);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        if (cur_group_S)
        {
            cur_group_S.update_event.Invoke();
        }
	}
		
    public void previous_group()
    {
        // Needs two entries: the current one is dropped and the new last entry is shown without
        // being appended again.
        if (history.Count > 1)
        {
            last_group = cur_group;
            history.RemoveAt(history.Count-1);
            cur_group = history[history.Count - 1];
            show_cur();
        }
    }

    public void show_group(string name)
    {
        // Asking for the current group does nothing, so there is no duplicate entry and no
        // repeated events.
        if (cur_group != name)
        {
            last_group = cur_group;
            cur_group = name;
            history.Add(name);
            if (history.Count > 10)
            {
                history.RemoveAt(0);
            }
            show_cur();
        }
    }

    public void unlock_new_char(G._characters CH)
    {
        G.unlock_new_char.prepare_screen(CH);
        G.unlock_new_char.gameObject.SetActive(true);
    }

    public void hide_in_menu_ps()
    {
        foreach (ParticleSystem PS in G.GAME.effects.hide_in_menu_PS)
        {
            PS.Clear();
        }
    }	

    public void add_score_txt(int ADD,Vector3 pos,bool coinmod)
    {
        // With three labels the index runs 1, 2, 0, 1, so the oldest label is the one reused.
        add_scores_cur++;
        if(add_scores_cur>=add_scores_txt.Count)
        {
            add_scores_cur = 0;
        }

        if (coinmod)
        {
            if (ADD > 1)
            {
                add_scores_txt[add_scores_cur].text = "© " + ADD;
                add_scores_txt[add_scores_cur].color = new Color(1,0.86f,0.16f);
            }
            else
            {
                add_scores_txt[add_scores_cur].text = "+©";
                add_scores_txt[add_scores_cur].color = Color.white;
            }
        }
        else
        {
            add_scores_txt[add_scores_cur].text = "+" + ADD;
            add_scores_txt[add_scores_cur].color = Color.white;
        }
        // Turned off here and on again below, so a reused label reruns its enable handlers even if
        // it is still visible.
        add_scores_txt[add_scores_cur].gameObject.SetActive(false);

        // Projects a point one unit above the world position to the screen, then onto the label's
        // rect plane; on failure the label keeps its last position.
        Vector2 V2 = RectTransformUtility.WorldToScreenPoint(Camera.main, pos + new Vector3(0, 1, 0));
        Vector3 resultPosition;
        bool success = RectTransformUtility.ScreenPointToWorldPointInRectangle(add_scores_txt[add_scores_cur].rectTransform, V2, Camera.main, out resultPosition);
        if (success)
            add_scores_txt[add_scores_cur].rectTransform.position = resultPosition + new Vector3(0,UnityEngine.Random.Range(-0.5f, 0.5f), 0);

        add_scores_txt[add_scores_cur].gameObject.SetActive(true);
    }

    void show_cur()
    {
        if (cur_group_S)
        {            
            cur_group_S.end_event.Invoke();
        }
        cur_group_S = null;
        foreach (nui_group GG in nui_groups)
        {
            GG.hide();
        }
        // The first group named cur_group is shown; with no match nothing is visible and
        // cur_group_S stays null.
        foreach (nui_group GG in nui_groups)
        {
            if (GG.name == cur_group)
            {
                cur_group_S = GG;
                GG.show();
                break;
            }
        }
    }
}
