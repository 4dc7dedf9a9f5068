using UnityEngine;

/// <summary>
/// Forest decor. A hit knocks the tree over toward the hitter's heading; the push (force) starts at
/// 1 and eases to 0, and the trunk's tilt follows it back up.
/// </summary>
public class tree : MonoBehaviour {

	public Transform trunk; // the part that tilts, pivoting at the tree's foot
	public float max_tilt = 60; // tilt in degrees at force 1
	public float force; // push of the last hit, 1 when hit, easing to 0 (below 0.01 at rest)
	float yaw;

	void OnEnable(){
		force = 0;
		trunk.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Y is a yaw whose forward is the way the tree falls (bike.angle_move + 90 is the bike's
	/// heading).
	/// </summary>
	public void set_root(float Y){
		yaw = Y;
		force = 1;
	}

	void Update(){
		if (force > 0) {
			force = Mathf.Lerp(force, 0, Time.deltaTime * 2);
			if (force < 0.01f) force = 0;
			// The tilt is taken about the horizontal axis across the fall direction, in the tree's
			// own frame, so the trunk keeps its yaw.
			float local_yaw = yaw - transform.eulerAngles.y;
			trunk.localRotation = Quaternion.Euler(0, local_yaw, 0) * Quaternion.Euler(force * max_tilt, 0, 0) * Quaternion.Euler(0, -local_yaw, 0);
		}
	}
}
