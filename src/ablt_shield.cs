/*
 * Keeps the bike in its protected cooldown state for as long as the shield is active and spins the
 * shield model at 100 degrees per second.
 */
using UnityEngine;

public class ablt_shield : MonoBehaviour
{
	private ability_bike_link ABL;

	public Transform shield;

	private void Awake()
	{
		ABL = GetComponent<ability_bike_link>();
	}

	private void OnEnable()
	{
	}

	private void LateUpdate()
	{
		// Both values are set every frame, so protection lasts while the object is active and then
		// runs down from 1.
		ABL.BIKE.culldown_timer = 1f;
		ABL.BIKE.culldown_hold_blinking = 2;
		shield.localEulerAngles = new Vector3(0f, Mathf.Repeat(Time.time * 100f, 360f), 0f);
	}
}
