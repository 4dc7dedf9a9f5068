/*
 * Plays a finger hint alongside animation A. Once FADER.phase reaches 1 it shows GO, keeps the
 * finger visible while GO is hidden or the clip is playing, and presses the finger for 0.15
 * seconds after each time listed in finger_time.
 */
using UnityEngine;
using System.Collections.Generic;

public class nuiH_control_helper : MonoBehaviour
{
    public NUI_fader FADER;
    public Animation A;
    public nuiH_finger FINGER;
    public GameObject GO;
    public List<float> finger_time = new List<float>();

    void Start()
    {
        A["Take 001"].speed = 0.8f;
    }

    void OnEnable()
    {
        GO.SetActive(false);
    }

    void OnDisable()
    {
        GO.SetActive(false);
    }

    void Update()
    {
        if (FADER.phase >= 1 & !GO.activeSelf) GO.SetActive(true);

        if (!GO.activeSelf || A.isPlaying)
        {
            FINGER.show = true;
        }

        for (int i = 0; i < finger_time.Count; i++)
        {
            if (A["Take 001"].time>finger_time[i] && A["Take 001"].time<finger_time[i]+0.15f)
            {
                FINGER.press = true;
                break;
            }
        }
    }
}
