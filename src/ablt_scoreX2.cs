/*
 * Doubles the bike's score while active by setting its score modifier to 2 each frame, and pulses
 * the visual between 0.9 and 1.1 scale.
 */
using UnityEngine;

public class ablt_scoreX2 : MonoBehaviour
{
	private ability_bike_link ABL;

	private Transform root;

	private void Awake()
	{
		ABL = GetComponent<ability_bike_link>();
		root = base.transform.GetChild(0);
	}

	private void Update()
	{
		if (ABL && ABL.BIKE)
		{
			float scale = 1f + Mathf.Sin(Time.time * 10f) * 0.1f;
			root.localScale = new Vector3(scale, scale, scale);
			ABL.BIKE.score_modifer = 2;
			// Setting both values every frame keeps the modifier refreshed for as long as the
			// ability runs.
			ABL.BIKE.score_modifer_timer = 2;
		}
	}
}
