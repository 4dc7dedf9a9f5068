/*
 * Scrolls the texture of this object's mesh renderer over time and can also add a smoothed random
 * drift to its local position and z rotation.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;





public class autoscrooll :  MonoBehaviour 
{

	public Vector2 speed = new Vector2(0,1);
	
	Vector3 start_pos;
	public Vector3 shake_range;
	public Vector3 shake_follow;
	
	public bool unscaled;
	public bool smooth_shake;
	public bool angleR;

	float ANG_FOLOW;
	float ANG_FOLOW2;
	float STRT_ANG;

	SkinnedMeshRenderer SMR;
	MeshRenderer MR;

	// Use this for initialization
	void Start () 
	{
		
		// The start position and z angle are the fixed bases that the shake and rotation offsets
		// are measured from.
		start_pos = transform.localPosition;
		
		shake_follow = start_pos;
		
		
		STRT_ANG = transform.localEulerAngles.z;
		
		
		if(transform.GetComponent<SkinnedMeshRenderer>())
		SMR = transform.GetComponent<SkinnedMeshRenderer>();
		
		
		if(transform.GetComponent<MeshRenderer>())
		MR = transform.GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		float offset = 0;
		
		if(unscaled)
		offset = Time.unscaledTime; else	
		offset = Time.time;
		
		if(smooth_shake){
		
		// New random targets within ±shake_range are eased into shake_follow, and the position
		// eases toward that, so the jitter is smoothed twice.
		shake_follow = Vector3.Lerp(shake_follow,start_pos+new Vector3(shake_range.x * UnityEngine.Random.Range(-1f,1f),
		shake_range.y * UnityEngine.Random.Range(-1f,1f),
		shake_range.z * UnityEngine.Random.Range(-1f,1f)),Time.deltaTime);
		
		transform.localPosition = Vector3.Lerp(transform.localPosition,shake_follow,Time.deltaTime);
		
		
		}
		
		if(angleR){
		
		// Two chained lerps toward a random angle in [-50, 50) at rate 2 per second make a slow
		// wobble around STRT_ANG.
		ANG_FOLOW = Mathf.Lerp(ANG_FOLOW, UnityEngine.Random.Range(-50,50),Time.deltaTime * 2);
		ANG_FOLOW2 = Mathf.Lerp(ANG_FOLOW2,ANG_FOLOW,Time.deltaTime * 2);
		
		
		transform.localEulerAngles = new Vector3(0,0,STRT_ANG + ANG_FOLOW2);
		
		}
		
		
		// Mathf.Repeat wraps the offset into [0, 1); with speed.y 1 at time 2.3 the y offset is
		// 0.3.
		if(SMR)
		SMR.material.SetTextureOffset ("_MainTex",new Vector2 (Mathf.Repeat (offset * speed.x,1), Mathf.Repeat (offset * speed.y,1)));
		
		if(MR)
		MR.material.SetTextureOffset ("_MainTex",new Vector2 (Mathf.Repeat (offset * speed.x,1), Mathf.Repeat (offset * speed.y,1)));
		
		
	}
	
	
}
