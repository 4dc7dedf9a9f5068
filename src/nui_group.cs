/*
 * Shows and hides a set of UI objects as one screen for nui to switch between. show activates
 * every element, sets nui_element status to true, invokes start_event and applies pause_control.
 * hide clears status on objects with nui_element and deactivates the rest directly. Every group
 * starts hidden from Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class nui_group : MonoBehaviour
{
    public enum _pause_control
    {
        none, pause, unpause, delay_unpause
    }

    public List<GameObject> nui_elements;

    public UnityEvent start_event;
    public UnityEvent update_event;
    public UnityEvent end_event;
    public _pause_control pause_control;

    void Awake()
    {
        hide();
    }

    void Update()
    {

    }

    public void show()
    {
        foreach (GameObject TS in nui_elements)
        {
            nui_element nuis = TS.GetComponent<nui_element>();
            if (nuis)
            {
                nuis.status = true;
            }
            TS.SetActive(true);
        }
        start_event.Invoke();
        if (pause_control == _pause_control.pause)
        {
            G.NUIG_PAUSE.enable_pause(true);
        }
        if (pause_control == _pause_control.unpause)
        {
            G.NUIG_PAUSE.enable_pause(false);
        }
        // delay_unpause acts only while Time.timeScale is below 1, requesting the unpause with
        // 0.3.
        if (pause_control == _pause_control.delay_unpause)
        {
            if (Time.timeScale < 1)
            {
                G.NUIG_PAUSE._delay_unpause(0.3f);
            }
        }
    }

    public void hide()
    {
        foreach (GameObject TS in nui_elements)
        {
            nui_element nuis = TS.GetComponent<nui_element>();
            // Objects with nui_element are not deactivated here; their own Update turns them off
            // on a later frame because status is false.
            if (nuis)
            {
                nuis.status = false;
            }
            else
            {
                TS.SetActive(false);
            }            
        }
    }
}
