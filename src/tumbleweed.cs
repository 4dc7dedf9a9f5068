using UnityEngine;

/// <summary>
/// Sand decor. Once pushed it rolls by veloc, which eases toward veloc_go, and spins as it rolls.
/// Enabling it again stops it.
/// </summary>
public class tumbleweed : MonoBehaviour {

	public Transform ball; // the visible weed, spun as it rolls
	public float radius = 0.5f; // rolling radius of the ball
	public Vector3 veloc;
	public Vector3 veloc_go;
	float roll;

	void OnEnable(){
		veloc = Vector3.zero;
		veloc_go = Vector3.zero;
		roll = 0;
		ball.localRotation = Quaternion.identity;
	}

	void Update(){
		veloc = Vector3.Lerp(veloc, veloc_go, Time.deltaTime * 2);
		if (veloc.magnitude > 0.01f) {
			transform.position += veloc * Time.deltaTime;
			// It turns about the axis across its way, by the distance over the radius.
			roll = Mathf.Repeat(roll + veloc.magnitude * Time.deltaTime / radius * Mathf.Rad2Deg, 360);
			float way = Mathf.Atan2(veloc.x, veloc.z) * Mathf.Rad2Deg;
			ball.rotation = Quaternion.Euler(0, way, 0) * Quaternion.Euler(roll, 0, 0);
		}
	}
}
