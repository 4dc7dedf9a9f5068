/*
 * Plays a scale bounce on a UI element. press records the starting scale on first use, sets phase
 * to 1 and optionally plays a click. Update then runs phase down to 0, and set_scale multiplies
 * the recorded scale by the curve chosen in CURVE at that phase. OnEnable resets phase and, once a
 * scale exists, reapplies the curve's value at 0.
 */
using UnityEngine;

public class nuiH_button_anim : MonoBehaviour
{
    public float phase;
    public _curve CURVE;

    Vector3 start_scale;
    /// <summary>
    /// OnEnable calls set_scale only after this is true, since start_scale stays a zero vector
    /// until the first press.
    /// </summary>
    bool scale_captured = false;
    public bool scale_press = true;
    public bool sound_click = true;
    
    public enum _curve
    {
        btn,
        shop_manager,
        new_best,
    };
    public float time_scale = 1;

    void OnEnable()
    {
        phase = 0;
        if (scale_captured) set_scale();
    }
    public void press()
    {
        // With scale_press off, a press still records the scale and plays the click but gives no
        // bounce.
        if (scale_press) phase = 1;
        if (!scale_captured)
        {
            scale_captured = true;
            start_scale = transform.localScale;
        }
        if (sound_click) G.GAME.click_sound();
    }
    // Update is called once per frame
    void Update ()
    {
        if (phase > 0)
        {
            // Uses unscaledDeltaTime, so the decay does not follow the frame rate or a pause; a btn
            // press lasts about 1/3 second per time_scale.
            if (CURVE == _curve.btn) phase = Mathf.Clamp01(phase - Time.unscaledDeltaTime*3*time_scale);
            if (CURVE == _curve.shop_manager) phase = Mathf.Clamp01(phase - Time.unscaledDeltaTime*2*time_scale);
            if (CURVE == _curve.new_best) phase = Mathf.Clamp01(phase - Time.unscaledDeltaTime*1*time_scale);
            set_scale();
        }
    }

    void set_scale()
    {
        if (CURVE == _curve.btn) transform.localScale = start_scale * G.GAME.curves.NUIh_btn_scale.Evaluate(phase);
        if (CURVE == _curve.shop_manager) transform.localScale = start_scale * G.GAME.curves.NUIh_shop_manager_scale.Evaluate(phase);
        if (CURVE == _curve.new_best) transform.localScale = start_scale * G.GAME.curves.new_best.Evaluate(phase);
    }
}
