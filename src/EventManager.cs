using UnityEngine;
using System;

/// <summary>
/// Passes the sign-in result from whoever signed in (GpgButton, Leaderboards) to those waiting for
/// it (save_cloud_controller).
/// </summary>
public class EventManager : MonoBehaviour {

	public static event Action<bool> OnAuthResult;

	public static void PushAuthResult(bool isSuccess){
		if (OnAuthResult != null) OnAuthResult(isSuccess);
	}
}
