/*
 * Shows a newly gained character. prepare_screen plays a sound, destroys everything under ROOT and
 * instantiates the character's prefab there at its bike scale with zero position and rotation. It
 * then disables the bike component so its script does not run.
 */
using UnityEngine;

public class nuiH_new_char : MonoBehaviour
{
    public Transform ROOT;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void prepare_screen(G._characters CHAR)
    {
        G.GAME.play_sound("fin_progressor");
        foreach (Transform T in ROOT)
        {
            Destroy(T.gameObject);
        }
        GameObject bike = Instantiate(CHAR.GO, ROOT);
        bike.transform.localScale = new Vector3(1, 1, 1)*bike.GetComponent<bike>().scale;
        bike.transform.localEulerAngles = new Vector3(0, 0, 0);
        bike.transform.localPosition = new Vector3(0, 0, 0);
        bike.GetComponent<bike>().enabled = false;
    }
}
