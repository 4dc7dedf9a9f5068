using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ice decor. kill breaks it: the pieces fly off by the given velocity, the collider goes off and
/// it hides after a moment. Enabling it again makes it whole.
/// </summary>
public class ice : MonoBehaviour {

	public List<Transform> pieces = new List<Transform>(); // the parts that fly apart (children)
	public float dead; // 0 while whole, then the seconds since it broke

	List<Vector3> pieces_pos = new List<Vector3>();
	List<Quaternion> pieces_rot = new List<Quaternion>();
	List<Vector3> pieces_veloc = new List<Vector3>();
	Collider COL;

	void Awake(){
		COL = GetComponent<Collider>();
		foreach (Transform P in pieces) {
			pieces_pos.Add(P.localPosition);
			pieces_rot.Add(P.localRotation);
			pieces_veloc.Add(Vector3.zero);
		}
	}

	void OnEnable(){
		dead = 0;
		COL.enabled = true;
		for (int i = 0; i < pieces.Count; i++) {
			pieces[i].localPosition = pieces_pos[i];
			pieces[i].localRotation = pieces_rot[i];
		}
	}

	public void kill(Vector3 velocity){
		// Counting starts just above 0, so dead is no longer 0 from here on.
		dead = 0.001f;
		COL.enabled = false;
		for (int i = 0; i < pieces.Count; i++) {
			pieces_veloc[i] = velocity + new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(2f, 4f), Random.Range(-1.5f, 1.5f));
		}
	}

	void Update(){
		if (dead > 0) {
			dead += Time.deltaTime;
			for (int i = 0; i < pieces.Count; i++) {
				pieces_veloc[i] -= new Vector3(0, 15, 0) * Time.deltaTime;
				pieces[i].position += pieces_veloc[i] * Time.deltaTime;
				pieces[i].localRotation = pieces[i].localRotation * Quaternion.Euler(360 * Time.deltaTime, 180 * Time.deltaTime, 0);
			}
			if (dead > 1) gameObject.active = false;
		}
	}
}
