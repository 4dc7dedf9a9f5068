/*
 * Each LateUpdate puts this object just above ground under from_obj's x and z, rotated -90 on x.
 */
using UnityEngine;

public class shadow : MonoBehaviour {

	public GameObject from_obj;
	Transform T;
	void Awake () {   
		if (from_obj) 
		{
			T = from_obj.transform;
		}
	}
	void LateUpdate () {
		if (from_obj) 
		{
			transform.position = new Vector3(T.position.x,0.025F,T.position.z);
			transform.eulerAngles = new Vector3(-90,0,0);
		}
	}
}
