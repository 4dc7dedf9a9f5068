/*
 * Sets a 60 fps target and caps deltaTime just under 0.05 s. While shake decays at 2 per second,
 * it jitters the object randomly around its start position.
 */
using UnityEngine;

public class set_fps : MonoBehaviour {
	public float shake = 0F;
	public int fps = 60;
	Vector3 start_pos = new Vector3(0,0,0);
	void Awake () {
		Application.targetFrameRate = fps;
		Time.maximumDeltaTime = (1F/20F)-0.0001F;

		start_pos = transform.localPosition;
	}
	
	void Update () 
	{
		if (shake > 0) {
			shake = Mathf.Clamp(shake - Time.deltaTime*2F,0,10);
			float amplitude = 1.25F;
			Vector3 NEWPOS = start_pos + new Vector3(Random.Range(-amplitude,amplitude),Random.Range(-amplitude,amplitude),Random.Range(-amplitude,amplitude))*Mathf.Clamp01(shake);
			transform.localPosition = Vector3.Lerp(transform.localPosition,NEWPOS,Time.deltaTime*10F);
		}
	}
}
