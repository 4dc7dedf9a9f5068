/*
 * Spins the object on all three axes at a fixed rate, building the Euler angles up each frame in
 * world space.
 */
using UnityEngine;

public class abltH_bullet : MonoBehaviour
{
	private Vector3 ang = default(Vector3);

	private Vector3 ang_vel = new Vector3(270f, 440f, 30f);

	private void LateUpdate()
	{
		ang += ang_vel * Time.deltaTime;
		base.transform.eulerAngles = ang;
	}
}
