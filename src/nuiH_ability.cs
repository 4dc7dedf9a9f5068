/*
 * Drives one player's ability button. It binds once to the bike at index player in G.PL.players
 * and takes its icon from the G.ABLT.ABLTS entry whose name matches the bike's ABILITY_KIND. Each
 * frame it makes the button interactable and pulsing only while ABILITY_PHASE is 1 and the ability
 * object is inactive. While that object is active, AB_go2 shows the remaining timer; otherwise
 * AB_go1 scrolls a charge texture. Until a bike is bound, Update keeps retrying the binding.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiH_ability : MonoBehaviour
{
    public Image AB_im;
    public GameObject AB_go1;
    public MeshRenderer AB_mr1;
    public GameObject AB_go2;
    public MeshRenderer AB_mr2;
    [Range(0,1)]
    public int player;
    public bike B;
    public Button BTN;
    public Image BTN_im;
    float Yphase;
    void OnEnable() {
        activate();
    }
    void activate()
    {
        // Binding happens only while B is still unset and only once that player slot exists, so
        // the icon lookup runs a single time per bike.
        if (G.PL.players.Count>player && !B)
        {
            AB_go1.SetActive(true);
            AB_go2.SetActive(false);
            this.B = G.PL.players[player];
            this.Yphase = 0;
            foreach (ability._abilities a in G.ABLT.ABLTS)
            {
                if (a.name == this.B.ABILITY_KIND.ToString())
                {
                    AB_im.sprite = a.ICO;
                    break;
                }
            }
        }
       
    }
    public void activate_ability()
    {
        if (B.ABILITY_ABL) B.ABILITY_ABL.show();
    }
	// Update is called once per frame
	void Update ()
	{
	    if (B)
	    {
            BTN.interactable = (B.ABILITY_PHASE == 1)&&(!B.ABILITY_ABL.gameObject.activeSelf);
            if (BTN.interactable)
            {
                // Spawns the ready effect on about half of the frames, chosen at random, half a
                // unit above the bike.
                if (Random.Range(0, 2) == 0) G.GAME.add_effect("ability_ready", B.transform.position + new Vector3(0, 0.5f, 0), 1, 2);
                // Scale pulses between 0.925 and 1.075 at 6 radians per second.
                float _size = 1 + Mathf.Sin(Time.time*6)*0.075f;
                transform.localScale = new Vector3(_size, _size, _size);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
            }
            if (B.ABILITY_ABL.gameObject.activeSelf)
            {
                AB_go1.SetActive(false);
                AB_go2.SetActive(true);
                // The offset runs from 0 with a full timer to 1 as the timer reaches 0; for
                // example, timer 3 of max 4 gives 0.25. Yphase is then zeroed so the charge bar
                // eases in from 0 after the ability ends.
                Yphase = 1-(B.ABILITY_ABL.timer / B.ABILITY_ABL.max_timer());
                Vector2 offsetY = new Vector2(0, Yphase);
                AB_mr2.material.SetTextureOffset("_MainTex", offsetY);
                Yphase = 0;
            }
            else
            {
                AB_go1.SetActive(true);
                AB_go2.SetActive(false);
                // Eases the vertical offset toward -0.05 at phase 0 or -0.885 at phase 1, at rate
                // 5 per second.
                Yphase = Mathf.Lerp(Yphase, -0.05f - B.ABILITY_PHASE * 0.835f, Time.deltaTime * 5);

                // The horizontal scroll wraps within 0 to 0.5. It moves 0.25 units per second at
                // phase 0 and 0.5 at phase 1.
                Vector2 offsetX = new Vector2(Mathf.Repeat(Time.time * 0.5f * (0.5f + B.ABILITY_PHASE*0.5f), 0.5f), Yphase);
                AB_mr1.material.SetTextureOffset("_MainTex", offsetX);
            }

            BTN_im.raycastTarget = BTN.interactable;
        }
        else
	    {
	        activate();
	    }
	}
}
