/*
 * Animates a hint finger from the show and press flags, which callers must set every frame because
 * Update clears both at its end. Pressing slides the finger up from 30 units below within about
 * 1/15 second and shows point only when fully pressed. Showing fades the finger in fast; hiding
 * lowers alpha at 2 per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiH_finger : MonoBehaviour
{
    public GameObject point;
    public Image fingerIM;
    public Transform fingerT;
    public bool show;
    public bool press;
    public float show_phase;
    public float press_phase;
    
    void OnEnable()
    {
        show_phase = 0;
        press_phase = 0;
    }

    // Update is called once per frame
    void Update()
    {
        fingerT.localPosition = new Vector3(0,-30,0)*(1 - press_phase);
        
        if(press_phase==1)point.SetActive(true);
        else point.SetActive(false);

        if (press)
        {
            press_phase = Mathf.Clamp01(press_phase + Time.deltaTime*15);
        }
        else
        {
            press_phase = Mathf.Clamp01(press_phase - Time.deltaTime*15);
        }

        if (show)
        {
            if (show_phase < 2) show_phase = Mathf.Clamp(show_phase + Time.deltaTime*7, 0, 1.05f);
        }
        else
        {
            // show_phase keeps falling to -1, so a finger shown again stays invisible for about
            // 0.14 seconds first.
            if (show_phase > -1) show_phase -= Time.deltaTime*2;
        }
        fingerIM.color = new Color(1,1,1, Mathf.Clamp01(show_phase));

        press = false;
        show = false;
    }
}
