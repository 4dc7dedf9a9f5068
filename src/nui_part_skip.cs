/*
 * Jumps every listed part to set_phase when the first part's phase lies strictly between
 * if_phase_more_than and set_phase, so a skip never moves a part backward.
 */
using UnityEngine;
using System.Collections.Generic;

public class nui_part_skip : MonoBehaviour
{
    public List<nui_part> PARTS = new List<nui_part>();
    public float if_phase_more_than;
    public float set_phase;

    public void skip()
    {
        if (PARTS.Count > 0 && PARTS[0].phase > if_phase_more_than && PARTS[0].phase < set_phase)
        {
            foreach (nui_part part in PARTS)
            {
                part.phase = set_phase;
            }
        }
    }
}
