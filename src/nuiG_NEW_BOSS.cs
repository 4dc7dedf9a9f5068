/*
 * Presents a newly reached character. prepare_screen clears ROOT, sets the localised name and
 * places a scaled, disabled copy of the character's prefab at ROOT's origin, resetting phase.
 * Update spins the background at 10 degrees per real second and plays the chest sound once, as
 * phase crosses 0.55 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiG_NEW_BOSS : MonoBehaviour
{
	public Transform ROOT;
	public Transform rotatable_fon;
	public Text name;
	private float phase;

	public void prepare_screen(G._characters CHAR)
	{
		
		G.GAME.play_sound ("fin_progressor");

		foreach (Transform child in ROOT)
		{
			Destroy (child.gameObject);
		}

		if (name)
		{
			name.text = G.LOC.find_string (CHAR.name.Replace ("_1", string.Empty));
		}

		// new character
		GameObject npc = Instantiate(CHAR.GO, ROOT);
		npc.transform.localScale = new Vector3(1, 1, 1) * npc.GetComponent<bike>().scale;
		npc.transform.localEulerAngles = new Vector3();
		npc.transform.localPosition = new Vector3();
		npc.GetComponent<bike>().enabled = false;
		phase = 0;
	}

	private void Update()
	{
		if (rotatable_fon)
		{
			rotatable_fon.localEulerAngles = new Vector3 (0, 0, Mathf.Repeat (Time.unscaledTime * 10, 360));
			if (phase < 0.55f)
			{
				phase += Time.unscaledDeltaTime;
				if (phase >= 0.55f)
				{
					G.GAME.play_sound_speed ("chest_open", 1.5F);
				}
			}
		}
	}
}
