/*
 * Animates an object's local position, scale and z rotation from curves sampled at phase, which
 * runs from 0 to 1 on unscaled time, so it keeps running when Time.timeScale is 0. The starting
 * transform is captured once in Start. After that, enabling or disabling resets phase to 0 and
 * reapplies the pose, so each enable replays the animation.
 */
using UnityEngine;

public class nui_part : MonoBehaviour
{
    public float phase;
    public float speed = 1;
    public bool ignore_move;
    public Vector3 start_pos;
    public AnimationCurve Xmove;
    public AnimationCurve Ymove;

    public bool ignore_scale;
    private Vector3 start_scale;
    public AnimationCurve Xscale;
    public AnimationCurve Yscale;
    public bool scale_Y_by_X;

    public bool ignore_angle;
    private Vector3 start_angle;
    public AnimationCurve angle;

    private bool start_prop;

    public bool hide_on_end;
    public bool loop;

    public bool use_startpos = true;

    // Use this for initialization
    void Start()
    {
        get_start_prop();
    }

    void OnEnable()
    {
        if (start_prop)
        {
            phase = 0;
            update_prop();
        }
    }

    void OnDisable()
    {
        if (start_prop)
        {
            phase = 0;
            update_prop();
        }
    }

    void get_start_prop()
    {
        if (!start_prop)
        {
            if (scale_Y_by_X)
            {
                Yscale = Xscale;
            }
            start_pos = transform.localPosition;
            start_scale = transform.localScale;
            start_angle = transform.localEulerAngles;
            phase = 0;
            start_prop = true;
            update_prop();
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (phase < 1)
        {
            // With speed 2 a full run takes half a second.
            phase = Mathf.Clamp01(phase + Time.unscaledDeltaTime * speed);
            update_prop();

            // Without hide_on_end or loop, phase stays at 1 and Update stops applying curves.
            // Deactivating calls OnDisable, which snaps the object back to its phase 0 pose.
            if (phase == 1)
            {
                if (hide_on_end)
                {
                    gameObject.SetActive(false);
                }
                if (loop)
                {
                    // A loop restarts from 0; the pose is applied from the next frame on.
                    phase = 0;
                }
            }
        }
	}

    void update_prop()
    {
        if (!ignore_move)
        {
            if (use_startpos)
            {
                transform.localPosition = start_pos + new Vector3(Xmove.Evaluate(phase), Ymove.Evaluate(phase), 0);
            }
            else
            {
                // Without use_startpos the curves act as velocities added on each call, so the
                // object drifts rather than returning to start_pos.
                transform.localPosition += new Vector3(Xmove.Evaluate(phase), Ymove.Evaluate(phase), 0) * Time.unscaledDeltaTime;
            }
        }
        if (!ignore_scale)
        {
            transform.localScale = start_scale + new Vector3(Xscale.Evaluate(phase), Yscale.Evaluate(phase), 0);
        }
        if (!ignore_angle)
        {
            transform.localEulerAngles = new Vector3(start_angle.x, start_angle.y, start_angle.z + angle.Evaluate(phase));
        }
    }
}
