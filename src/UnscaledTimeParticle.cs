/*
 * Keeps the sibling ParticleSystem animating while time scale is nearly zero by stepping it with
 * unscaled time, and removes itself if none exists.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
	public ParticleSystem PS;

	private void Start()
	{
		PS = GetComponent<ParticleSystem>();
		if (!PS)
		{
			Object.Destroy(this);
		}
	}

	private void Update()
	{
		if (Time.timeScale < 0.01f)
		{
			PS.Simulate(Time.unscaledDeltaTime, withChildren: true, restart: false);
		}
	}
}
