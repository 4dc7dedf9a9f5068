/*
 * Shows progress toward a score chest, with scores stored encoded and read through G.decod. In
 * simple mode OnEnable draws chest_score over chest_score_need once and turns updating off.
 * Otherwise it draws the old score and picks a coins or key prize. Update then waits briefly and
 * counts the bar from chest_score_old up to chest_score with particles and rising ticks. After a
 * hold it either hides the bar and zooms the panel when chest_score equals chest_score_need, or
 * moves to the next game. next_btn skips the count or starts the chest animation; the public
 * open_chest_sounds, add_coin_txt and fin_animation cover the opening and its reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiH_chest_progress : MonoBehaviour
{
    public bool simple;
    public Transform progress_bar;
    public Text TXT;
    /// <summary>
    /// Count-up progress from 0 to 1.
    /// </summary>
    internal float phase = 0;
    /// <summary>
    /// Rises to 1 as a delay before counting starts, then falls back to 0 as a hold once counting
    /// ends.
    /// </summary>
    internal float phase_wait = 0;

    [Header("if not simple")]
    public nui_part NUIpart;
    public Transform progress_prts_transform;
    int old_shown_score;

    public Animator ANIM;
    public GameObject PB;
    public Image fon;
    /// <summary>
    /// Becomes 1 when next_btn starts the chest animation, so a second press cannot restart it.
    /// </summary>
    int open_phase;
    public nuiH_button_anim btnanim;

    public GameObject PRIZE_coins;
    public GameObject PRIZE_key;

    /// <summary>
    /// Limits progressor ticks to one per 0.05 seconds of unscaled time.
    /// </summary>
    float tick_cooldown;

    /// <summary>
    /// When false, Update does nothing. Simple mode clears it, and so does moving on to the next
    /// game.
    /// </summary>
    private bool update_enable = true;

    // Use this for initialization
    void Start () 
    {
        // The animator runs on unscaled time, so it keeps playing even when the game's time scale
        // is 0.
        if (ANIM) ANIM.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    void OnEnable() 
    {
        G.GAME.play_sound("throw");
        float _val = 0;
        open_phase = 0;
        phase = 0;

        phase_wait = 0;
        update_enable = true;
        // Requiring a positive chest_score_need keeps the ratio below from dividing by zero.
        if (simple && G.PL && G.decod(G.PL.chest_score_need) > 0)
        {
            _val = (float)G.decod(G.PL.chest_score) / G.decod(G.PL.chest_score_need);
            progress_bar.localScale = new Vector3(_val, 1, 1);
            TXT.text = G.decod(G.PL.chest_score).ToString() + "/" + G.decod(G.PL.chest_score_need).ToString();
            update_enable = false;
        }

        if (!simple && G.PL && G.decod(G.PL.chest_score_need)>0)
        {
            PRIZE_key.SetActive(false);
            PRIZE_coins.SetActive(true);
            // The key prize is offered only while chest_key is 0, and only if unopened characters
            // need more keys than the player holds or the key limit is off. For example, key_lock
            // values 2 and 3 need 5, so a player holding 4 keys gets the key.
            if (G.PL && G.PL.chest_key == 0)
            {
                int _keys = 0;
                foreach (G._characters CH in G.GAME.ALL_CHARS)
                {
                    if (!CH.opened && CH.key_lock > 0) _keys += CH.key_lock;
                }
                if (_keys>G.decod(G.PL.keys) || !G.PL.keys_limit_enable)
                {
                    PRIZE_key.SetActive(true);
                    PRIZE_coins.SetActive(false);
                }
            }
            transform.localScale = new Vector3(1, 1, 1);

            // Without a nui_part the panel is put back at the origin, undoing the move toward
            // (0,-30,0) from an earlier finished chest.
            if (!NUIpart) transform.localPosition = new Vector3(0, 0, 0);
            _val = (float)G.decod(G.PL.chest_score_old) / G.decod(G.PL.chest_score_need);
            old_shown_score = G.decod(G.PL.chest_score_old);
            progress_bar.localScale = new Vector3(_val, 1, 1);
            TXT.text = G.decod(G.PL.chest_score_old).ToString() + "/" + G.decod(G.PL.chest_score_need).ToString();
        }

        if (fon) fon.color = new Color(fon.color.r, fon.color.g, fon.color.b, 0);
        if (PB) PB.SetActive(true);
        if (ANIM) ANIM.Play("chest_closed", 0, 0);

    }

    public void open_chest_sounds()
    {
        G.GAME.play_sound("chest_open");
        if (PRIZE_coins.activeSelf)
        {
            G.GAME.play_sound("coins_planty");
        }
        else
        {
            G.GAME.play_sound("get_key");
        }
    }

	void Update ()
	{
	    if (update_enable)
	    {
	        // The background spins at 10 degrees per second.
	        if (!simple) fon.transform.localEulerAngles = new Vector3(0, 0, Mathf.Repeat(Time.unscaledTime * 10, 360));
            if (!simple && !NUIpart || (!simple && NUIpart && NUIpart.phase == 1))
	        {
	            // The delay before counting lasts 0.2 seconds.
	            if (phase == 0) phase_wait = Mathf.Clamp01(phase_wait + Time.unscaledDeltaTime*5);

                if (phase < 1 && phase_wait == 1)
	            {
	                // The count itself takes half a second.
	                phase = Mathf.Clamp01(phase + Time.unscaledDeltaTime*2);
	                if (phase == 1 && G.PL.chest_score_need == G.PL.chest_score)
	                {
	                    btnanim.press();
                        G.GAME.add_effect("progress_prts_fin", progress_prts_transform.position, 10, 1);
                        G.GAME.play_sound("fin_progressor");
                    }

	                // The shown score is interpolated and rounded; for example, old 40, new 60 and
	                // phase 0.5 give 50.
	                int shown_score = Mathf.RoundToInt(Mathf.Lerp(G.decod(G.PL.chest_score_old),
	                    G.decod(G.PL.chest_score), phase));
	                float _val = (float) shown_score/G.decod(G.PL.chest_score_need);

	                tick_cooldown -= Time.unscaledDeltaTime;
	                if (old_shown_score != shown_score)
	                {
	                    G.GAME.add_effect("progress_prts", progress_prts_transform.position, 2, 0.1f);
	                    if (tick_cooldown < 0)
	                    {
	                        // Tick pitch rises from 0.65 on an empty bar to 1.3 on a full one.
	                        float futurePitch = 0.65f + _val*0.65f;
	                        G.GAME.play_sound_speed("progressor", futurePitch);
	                        tick_cooldown = 0.05f;
	                    }
	                }

	                old_shown_score = shown_score;
	                progress_bar.localScale = new Vector3(_val, 1, 1);
	                TXT.text = shown_score.ToString() + "/" + G.decod(G.PL.chest_score_need).ToString();
	            }

	            if (phase == 1 && G.PL.chest_score_need == G.PL.chest_score)
	            {
	                // Holds for one second after the count before the zoom starts.
	                phase_wait = Mathf.Clamp01(phase_wait - Time.unscaledDeltaTime*1);
	                if (phase_wait == 0)
	                {
	                    PB.gameObject.SetActive(false);

	                    // Eases toward 1.1 scale, 30 units lower and a background alpha of 0.925,
	                    // at rate 10 per second.
	                    transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1.1f, 1.1f, 1),
	                        Time.unscaledDeltaTime*10);
	                    transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, -30, 0),
	                        Time.unscaledDeltaTime*10);
	                    fon.color = Color.Lerp(fon.color, new Color(fon.color.r, fon.color.g, fon.color.b, 0.925f),
	                        Time.unscaledDeltaTime*10);
	                }
	            }

	            if (phase == 1 && G.PL.chest_score_need != G.PL.chest_score)
	            {
	                phase_wait = Mathf.Clamp01(phase_wait - Time.unscaledDeltaTime*1);

	                if (phase_wait == 0)
	                {
	                    // Advances only while SCORE_CHEST is still the current group, then stops
	                    // updating so the call is made once.
	                    if (G.NUI.cur_group == "SCORE_CHEST")
	                    {
	                        G.NUI.next_game_solo_dead();
	                        update_enable = false;
	                    }
	                }
	            }
	        }
	    }
	}

    public void fin_animation()
    {
        // Reports the required score before it is replaced below.
        G.DEV2DEV.golden_chest_open(G.decod(G.PL.chest_score_need));
        // chest_key cycles 3, 2, 1, 0 and wraps back to 3, so the key prize is considered on one
        // chest in four.
        G.PL.chest_key--;
        if (G.PL.chest_key < 0) G.PL.chest_key = 3;

        if (PRIZE_coins.active)
        {
            // A coins prize moves to the next chest tier, clamped to the last SCORE_CHESTS entry.
            G.PL.chest_cur++;
            if (G.PL.chest_cur >= G.GAME.SCORE_CHESTS.Count) G.PL.chest_cur = G.GAME.SCORE_CHESTS.Count - 1;
        }
        else
        {
            G.PL.change_keys_count(1);
        }
        // The next target comes from the current tier. The score resets to an encoded 0, and
        // progress is saved last.
        G.PL.chest_score_need = G.cod(G.GAME.SCORE_CHESTS[G.PL.chest_cur].score_need);
        G.PL.update_coins_TXT();
        G.PL.chest_score = G.cod(0);
        G.NUI.next_game_solo_dead();
        G.SL.save_progress();
    }

    public void add_coin_txt()
    {
        if (PRIZE_coins.active)
        {
            G.GAME.add_coin_TXT(transform.position, new Vector3(0, 200, -200), G.GAME.SCORE_CHESTS[G.PL.chest_cur].reward, 50, false);   
        }
        else
        {
            G.DEV2DEV.blue_key_earning("chest",1);
        }
    }

    public void next_btn()
    {
        // A press during counting jumps phase to 0.99, so the next frame finishes the count.
        if (!simple && phase > 0 && phase < 0.99f)
        {
            phase = 0.99f;
            return;
        }

        // If the chest is not full, this goes straight to the next game.
        if (G.PL.chest_score_need != G.PL.chest_score)
        {
            G.NUI.next_game_solo_dead();
            return;
        }

        if (phase == 1 && G.PL.chest_score_need == G.PL.chest_score && open_phase==0)
        {
            ANIM.Play("chest_animation", 0, 0);
            open_phase = 1;
        }

      

    }
}
