/*
 * Sets up and animates one coin shop entry for the G._coinshop in TARGET_CS. start_this writes the
 * reward text and colour, shows either the ad button or the purchase button, tints the background
 * and instantiates the item prefab under root into pref_t, which Update relies on. Update tilts
 * the prefab and slides the colour panel based on position, and toggles promo. After each enable
 * it fills the price from G.IAP once. press_purchase either plays a rewarded ad or starts a
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;
public class nuiH_coinshop_item_manager : MonoBehaviour
{
    public Transform main_root;
    public RectTransform thisRT;
    public G._coinshop TARGET_CS;
    public Text reward_txt;
    public GameObject BTN_ads;
    public GameObject BTN_purchase;
    public Text purchase_cost;
    public nuiH_NOads_btn_blocker BTN_blocker;
    public Transform color;
    public Transform root;
    public Transform pref_t;
    public string IAP_name = string.Empty;
    public bool get_cost;
    public GameObject promo;
    public float color_Xoffset = -300;

    public void OnEnable()
    {
        get_cost = true;
    }

    public void start_this()
    {
        if (TARGET_CS.key_reward)
        {
            reward_txt.text = "+ ① " + TARGET_CS.reward.ToString();
            reward_txt.color = new Color(0.4f, 0.913f, 0.956f, 1.000f);
        }
        else
        {
            reward_txt.text = "+ © " + TARGET_CS.reward.ToString();
            reward_txt.color = new Color(1, 0.768f, 0.086f, 1);
        }

        BTN_purchase.SetActive(!TARGET_CS.ads_unlock);
        BTN_ads.SetActive(TARGET_CS.ads_unlock);
        // The blocker is enabled only for ad items; purchase items get their button made
        // interactable directly.
        BTN_blocker.enabled = TARGET_CS.ads_unlock;

        if (!TARGET_CS.ads_unlock)
        {
            BTN_blocker.GetComponent<Button>().interactable = true;
        }

        color.GetComponent<Image>().color = TARGET_CS.back_color;
        pref_t = Instantiate(TARGET_CS.prefab, root).transform;
        pref_t.localPosition = new Vector3(0, 0, TARGET_CS.pref_y_offset);
        pref_t.localScale = new Vector3(TARGET_CS.pref_scale, TARGET_CS.pref_scale, TARGET_CS.pref_scale);
        pref_t.localEulerAngles = new Vector3(0, 0, 0);

        // Update overwrites this every frame with its own condition.
        promo.SetActive(!TARGET_CS.ads_unlock);
    }

    private void Update()
    {
        promo.SetActive(G.PL.intsAD_enable && TARGET_CS.disable_intsAD);

        // Positions are scaled by 0.025; for example, a combined x+y of 400 gives 10, which moves
        // the colour panel 150 units right of color_Xoffset and tilts the prefab by -30 degrees.
        Vector3 _pos = (main_root.localPosition + transform.localPosition) * 0.025f;
        color.localPosition = new Vector3(color_Xoffset + (_pos.x + _pos.y) * 15, 0, 200);
        pref_t.localEulerAngles = new Vector3(0, 0, (_pos.x + _pos.y) * -3);
        if (get_cost)
        {
            // The price text stays unchanged when the store returns an empty string, and the store
            // is asked only once per enable.
            if (G.IAP.get_product_cost(IAP_name) != string.Empty)
            {
                purchase_cost.text = G.IAP.get_product_cost(IAP_name);
            }

            get_cost = false;
        }
    }

    public void press_purchase()
    {
        G.DEV2DEV.item_tap(IAP_name);
        if (TARGET_CS.ads_unlock) G.ADS.show_rewarded("add_coins_4_ads");
        else  G.IAP.Purchase(IAP_name);
    }
}
