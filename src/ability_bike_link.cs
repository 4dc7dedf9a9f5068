/*
 * Runs the lifetime of one ability instance attached to a bike. show starts it: the duration comes
 * from the level-indexed steps list, the object scales up from zero along a curve, and it follows
 * the bike each frame. The ability-specific components on the same object read timer and
 * show_phase from here. When the timer runs out the object deactivates itself, which resets the
 * bike's ability phase in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ability_bike_link : MonoBehaviour
{
	internal bike BIKE;

	internal float timer;

	internal GameObject rootGO;

	/// <summary>
	/// Runs from 0 to 1 while the pop-in animation plays; several abilities wait for it to reach 1
	/// before firing.
	/// </summary>
	internal float show_phase;

	internal List<float> steps = new List<float>();

	public bool in_bike_pos = true;

	public void show()
	{
		G.GAME.play_sound("take_box", multiplay: true, randomize_speed: true);
		BIKE.set_culldown(1f);
		// The timer is set before activation, so the OnEnable and OnDisable handlers of sibling
		// components already see the new duration.
		timer = max_timer();
		base.gameObject.active = true;
		rootGO.active = true;
		show_phase = 0f;
		base.transform.localScale = Vector3.zero;
        G.DEV2DEV.ability_activate(BIKE.ABILITY_KIND.ToString());
	}

	public float max_timer()
	{
		// Level 1 reads steps[0]; a level of 0 or past the list end throws.
		return steps[BIKE.ABILITY_LVL - 1];
	}

	public void OnDisable()
	{
		if (BIKE)
		{
			BIKE.ABILITY_PHASE = 0f;
		}
	}

	private void Awake()
	{
		// The first child is the visual part that blinks while the parent stays active.
		rootGO = base.transform.GetChild(0).gameObject;
	}

	private void Update()
	{
		if (show_phase < 1f)
		{
			// At 7 per second the pop-in lasts about 0.14 s.
			show_phase = Mathf.Clamp01(show_phase + Time.deltaTime * 7f);
			float scale = G.GAME.curves.ability_show.Evaluate(show_phase);
			base.transform.localScale = new Vector3(scale, scale, scale);
		}
		if (!G.DBG.infinity_abilities)
		{
			timer -= Time.deltaTime;
		}
		if (timer < 0f)
		{
			base.gameObject.active = false;
		}
		// From 2.1 s down to 0, rootGO is hidden in seven 0.15 s windows spaced 0.3 s apart,
		// making the ability flash before it ends.
		if (!(timer < 2.1f))
		{
			return;
		}
		if ((timer > 0.15f && timer < 0.3f) || (timer > 0.45f && timer < 0.6f) || (timer > 0.75f && timer < 0.9f) || (timer > 1.05 && timer < 1.2f) || (timer > 1.35f && timer < 1.5f) || (timer > 1.65f && timer < 1.8f) || (timer > 1.95f && timer < 2.1f))
		{
			rootGO.active = false;
		}
		else
		{
			rootGO.active = true;
		}
	}

	private void LateUpdate()
	{
		if (in_bike_pos)
		{
			base.transform.position = BIKE.transform.position;
		}
	}
}
