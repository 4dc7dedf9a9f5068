/*
 * prepare_control hides every panel in P, then shows the panel at each non-bot player's index, so
 * P needs at least as many entries as there are players.
 */
using System.Collections.Generic;
using UnityEngine;

public class nuiG_control : MonoBehaviour
{
	public List<GameObject> P = new List<GameObject>();
	
	public void prepare_control ()
	{
		foreach (GameObject p in P)
		{
			p.active = false;
		}
		for (int i = 0; i < G.PL.players.Count; i++)
		{
			if (!G.PL.players [i].BOT)
			{
				P [i].active = true;
			}
		}
	}

	void Start ()
	{

	}
	
	void Update ()
	{

	}
}
