/*
 * Keeps a pickup's z inside the lava border, switches it off once it is 10 units behind the
 * camera, and opens a bike's ability panel when a kinematic bike in ability phase 1 comes close.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ability_activator :  MonoBehaviour 
{


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
		
        // Clamps z to [-border + 1, border - 1]; with border 10, z 12 becomes 9 and z -12 becomes
        // -9.
        if (transform.position.z > G.MAP.LAVA.border - 1f)
            transform.position = new Vector3(transform.position.x,transform.position.y, G.MAP.LAVA.border - 1f);
        if (transform.position.z < -G.MAP.LAVA.border + 1f)
            transform.position = new Vector3(transform.position.x,transform.position.y,-G.MAP.LAVA.border + 1f);

        if (transform.position.x + 10f < G.camT.position.x) {
            gameObject.active = false;
            return;
        }

        
        foreach (bike b in G.PL.players)
        {
            // Checking that the panel is inactive keeps show and the effect from firing again on
            // every frame while the bike stays in range.
            if(b.RBmoto.isKinematic && b.ABILITY_PHASE == 1)
            if ((transform.position - b.transform.position).magnitude < 1.1f && !b.ABILITY_ABL.gameObject.active)
            {


                b.ABILITY_ABL.show();
                G.GAME.add_effect("add_score_ground", transform.position, 1, 3);
            }
        }

    }
}
