/*
 * Each frame, a player whose RBmoto is kinematic, whose culldown_timer is spent and who is within
 * 1.1 units on the ground plane gets oiled set to 1. The sound plays only when oiled was below
 * 0.7. The slick deactivates once it is 15 units behind the camera.
 */
using UnityEngine;

public class oil : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        foreach (bike PL in G.PL.players)
        {
            if (PL.RBmoto.isKinematic && PL.culldown_timer <= 0)
            {
                if ((new Vector2(transform.position.x, transform.position.z) - new Vector2(PL.transform.position.x, PL.transform.position.z)).magnitude < 1.1f)
                {
                    if (PL.oiled < 0.7f)
                    {
                        G.GAME.play_sound("oil",true,true);
                    }
                    PL.oiled = 1;                                        
                }
            }
        }

        if (transform.position.x + 15 < G.camT.position.x)
        {
            gameObject.SetActive(false);
        }
    }
}
