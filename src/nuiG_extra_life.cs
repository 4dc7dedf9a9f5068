/*
 * Offers an extra life during a five-second countdown. A rising tick plays whenever the rounded
 * time changes, and the post-death flow starts once the timer passes zero. The price comes from
 * the next extra_life_N cost key. Buying either spends the coins and adds the life, or opens the
 * coin shop when coins fall short.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiG_extra_life : MonoBehaviour
{
    public GameObject add4ad;
    public GameObject add4coin;

    public Text TIMERtxt;
    public Text cost;

    private int oldT;

    private float timer;
    private bool ON;

    private void OnEnable()
    {
        timer = 5;
        oldT = (int)timer;
        ON = true;
        TIMERtxt.gameObject.active = true;
        if (G.PL)
        {
            cost.text = "© " + G.GAME.get_cost("extra_life_" + (G.PL.players[0].EXTRALIFES + 1).ToString());
            // The ad option is offered only before any extra life has been used.
            add4ad.active = (G.PL.players[0].EXTRALIFES == 0);
        }
    }

    public void hold_timer()
    {
        TIMERtxt.gameObject.active = false;
    }

    private void Update()
    {
        if (ON)
        {
            // hold_timer hides the text, which freezes the countdown here while later checks still
            // use the last value.
            if (TIMERtxt.gameObject.active)
            {
                timer = timer - Time.unscaledDeltaTime;
                if (Mathf.RoundToInt(timer) != oldT)
                {
                    // Pitch climbs 0.05 per elapsed second, e.g. 1.0 when the timer is at 3.
                    G.GAME.play_sound_speed("extralife_offer",0.9f + ((5 - timer) * 0.05f));
                    oldT = Mathf.RoundToInt(timer);
                }
            }
            TIMERtxt.text = Mathf.RoundToInt(Mathf.Clamp(timer, 0, 100)).ToString();

            if (timer < 0)
            {
                G.NUI.next_game_solo_dead();
                ON = false;
            }
        }
    }

    public void skip()
    {
        // One second is subtracted before rounding, e.g. 3.4 becomes 2.
        timer = Mathf.Round(timer - 1);
    }

    public void try_to_buy_extralife()
    {
        int price = G.GAME.get_cost("extra_life_" + (G.PL.players[0].EXTRALIFES + 1).ToString());
        if (G.decod(G.PL.coins) < price)
        {
            G.NUI.show_group("COIN_SHOP");
            G.DEV2DEV.open_coin_shop("life");
        }
        else
        {
            G.PL.change_coins_count(-price);
            G.PL.add_extra_life();
            G.DEV2DEV.extra_life(price.ToString() + " coins");
            DevToDev.Analytics.InAppPurchase("extra life", "special", 1, price, "coins");
        }
    }
}
