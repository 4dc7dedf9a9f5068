/*
 * Takes up to three in-game snapshots and shows them as a gallery. shot renders a second camera
 * into the render texture at SSHOT.curRT, marks the PHOTOS entry with the same index as cached,
 * and steps curRT round 0, 1, 2. When the panel is enabled, the cached photos fall in one after
 * another. Once the fall ends, a tapped photo is enlarged and can be saved as a PNG and shared.
 * clear_cache resets the flags and the slot counter.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class nuiG_photos : MonoBehaviour {
	public NativeShare NShare;
	internal Texture2D screenShot;
	[Serializable]
	public class _photos {
		public bool cache;
		public GameObject BTN;
		public GameObject root;
		public Transform PH;
		public Transform PH_shadow;
		public Vector3 pos_from;
		public Vector3 pos_to;
		public Vector3 ang_from;
		public Vector3 ang_to;
	}
	public int photo_count;
	public RectTransform ROOT;
	public List<_photos> PHOTOS = new List<_photos>();
	
	public void clear_cache() {
		foreach (var p in PHOTOS) {
			p.cache = false;
		}
		SSHOT.curRT = 0;
		SSHOT.prepare_shot_float = 0f;
		SSHOT.prepare_shot_mode = string.Empty;
	}
	
	[Serializable]
	public class _screenshot {
		public Camera cam;
		public int curRT;
		public Transform pano;
		public List<RenderTexture> RTS = new List<RenderTexture>();
		public float prepare_shot_float;
		public string prepare_shot_mode = string.Empty;
	}
	public _screenshot SSHOT;
	
	/// <summary>
	/// Only half of the calls store anything, and the stored mode and timer overwrite any earlier
	/// ones.
	/// </summary>
	public void prepare_shot(string mode, float timer) {
		if (UnityEngine.Random.Range(0, 2) == 0) {
			SSHOT.prepare_shot_float = timer;
			SSHOT.prepare_shot_mode = mode;
		}
	}
	
	public bool check_no_raycast(Vector3 pos) {
		// The ray stops 0.7 units short of pos, so colliders right at the target are ignored and
		// only something between camera and target blocks the shot.
		if (Physics.Raycast(SSHOT.cam.transform.position, (pos - SSHOT.cam.transform.position).normalized, (SSHOT.cam.transform.position - pos).magnitude - 0.7f)) {
			return false;
		}
        return true;
	}
	
	public void shot(string mode) {
		SSHOT.cam.targetTexture = SSHOT.RTS[SSHOT.curRT];
		bool do_shot = false;
		
		if (mode == "player_focus_0" || mode == "player_focus_1") {
			// The player index is the digit after "player_focus_", so these two modes pick player
			// 0 or 1.
			int i = int.Parse(mode.Replace("player_focus_", string.Empty));
			SSHOT.cam.transform.eulerAngles = G.cam.eulerAngles - new Vector3(UnityEngine.Random.Range(0, 40), UnityEngine.Random.Range(40, 40), 0f);
			SSHOT.cam.transform.position = G.PL.players[i].transform.position + new Vector3(0f, 0.75f, 0f);
			pano2pos(SSHOT.cam.transform.position.x);
			// Backing off along the camera's own forward axis after the rotation keeps the player
			// centred at a distance of 5 to 15 units.
			SSHOT.cam.transform.Translate(Vector3.forward * -UnityEngine.Random.Range(5, 16));
			do_shot = true;
			// Players more than 6 units off the track centre in z, or hidden behind a collider,
			// give no shot.
			if (Mathf.Abs(G.PL.players[i].transform.position.z) > 6f) {
				do_shot = false;
			}
			if (do_shot) {
				do_shot = check_no_raycast(G.PL.players[i].transform.position + new Vector3(0f, 0.1f, 0f));
			}
		}
		
		if (mode == "player_vs_boss") {
			if (UnityEngine.Random.Range(0, 2) == 0) {
				SSHOT.cam.transform.position = G.PL.players[0].transform.position + new Vector3(0f, UnityEngine.Random.Range(0.5f, 1.0f), 0f);
				SSHOT.cam.transform.LookAt(G.MAP.OBJS.SOLO_BOSS.transform.position + new Vector3(0f, UnityEngine.Random.Range(0f, 0.5f), 0f));
			} else {
				SSHOT.cam.transform.position = G.MAP.OBJS.SOLO_BOSS.transform.position + new Vector3(0f, UnityEngine.Random.Range(0.5f, 1.0f), 0f);
				SSHOT.cam.transform.LookAt(G.PL.players[0].transform.position + new Vector3(0f, UnityEngine.Random.Range(0f, 0.5f), 0f));
			}
			pano2pos((G.PL.players[0].transform.position.x + G.MAP.OBJS.SOLO_BOSS.transform.position.x) * 0.5f);
			SSHOT.cam.transform.Translate(Vector3.forward * -UnityEngine.Random.Range(3.0f, 5f));
			// sign is -1 or +1 because Range(0, 2) yields 0 or 1. It shifts the camera 0.75 units
			// to one side and turns it 10 degrees back the other way.
			float sign = UnityEngine.Random.Range(0, 2) * 2 - 1;
			SSHOT.cam.transform.Translate(Vector3.left * -0.75f * sign);
			SSHOT.cam.transform.eulerAngles -= new Vector3(0, 10, 0) * sign;
			do_shot = true;
		}
		
		if (mode == "pl_vs_pl") {
			if (UnityEngine.Random.Range(0, 2) == 0) {
				SSHOT.cam.transform.position = G.PL.players[0].transform.position + new Vector3(0f, UnityEngine.Random.Range(0.5f, 1.0f), 0f);
				SSHOT.cam.transform.LookAt(G.PL.players[1].transform.position + new Vector3(0f, UnityEngine.Random.Range(0f, 0.5f), 0f));
			} else {
				SSHOT.cam.transform.position = G.PL.players[1].transform.position + new Vector3(0f, UnityEngine.Random.Range(0.5f, 1.0f), 0f);
				SSHOT.cam.transform.LookAt(G.PL.players[0].transform.position + new Vector3(0f, UnityEngine.Random.Range(0f, 0.5f), 0f));
			}
			pano2pos((G.PL.players[0].transform.position.x + G.PL.players[1].transform.position.x) * 0.5f);
			SSHOT.cam.transform.Translate(Vector3.forward * -UnityEngine.Random.Range(3.0f, 5f));
			float sign = UnityEngine.Random.Range(0, 2) * 2 - 1;
			SSHOT.cam.transform.Translate(Vector3.left * -0.75f * sign);
			SSHOT.cam.transform.eulerAngles -= new Vector3(0, 10, 0) * sign;
			do_shot = true;
		}
		
		if (do_shot) {
			foreach (var p in G.PL.players) {
				// Each emotion bubble is put 1.5 units above its rider and turned so it faces away
				// from the camera before rendering.
				p.EMO.buble_mesh_T.position = p.RBbiker.transform.position + new Vector3(0f, 1.5f, 0f);
				p.EMO.buble_mesh_T.LookAt(p.EMO.buble_mesh_T.position + (p.EMO.buble_mesh_T.position - SSHOT.cam.transform.position).normalized * 10f);
				p.EMO.reset_bubble = true;
			}
			PHOTOS[SSHOT.curRT].cache = true;
			// pano is active only for the duration of the manual Render.
			SSHOT.pano.gameObject.active = true;
			SSHOT.cam.Render();
			SSHOT.pano.gameObject.active = false;
		}
		// curRT advances even when no shot was taken, and then that slot keeps its earlier image
		// and cache flag.
		SSHOT.curRT++;
		if (SSHOT.curRT > 2) { SSHOT.curRT = 0; }
	}
	
	private void pano2pos(float x) {
		SSHOT.pano.transform.position = new Vector3(x, 0f, 0f);
	}
	
	public bool cached() {
		foreach (var p in PHOTOS) {
			if (p.cache) {
				return true;
			}
		}
		return false;
	}
	
	private void OnDisable() {
		shareGO.active = false;
		unselect.interactable = false;
		IMG_SELECTED.raycastTarget = false;
	}
	
	public Transform ROOT_SELECTED;
	public Image IMG_SELECTED;
	public Button unselect;
	
	private float phase;
	private void OnEnable() {
		phase = 0f;
		shareGO.active = false;
		selected_photo = null;
		update_falling();
		unselect.interactable = false;
		IMG_SELECTED.raycastTarget = false;
		photo_count = 0;
		
		// Every photo gets fresh random start and end poses, starting tilted and 5 units nearer
		// the viewer in z, and ending flat apart from a small roll.
		foreach (var p in PHOTOS) {
			if (p.cache) {
				p.BTN.active = true;
				photo_count++;
			} else {
				p.BTN.active = false;
			}
			p.pos_from = new Vector3(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-20f, 20f), -5f);
			p.pos_to = new Vector3(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-20f, 20f), 0);
			p.ang_from = new Vector3(UnityEngine.Random.Range(-45f, 45f), UnityEngine.Random.Range(-45f, 45f), UnityEngine.Random.Range(-20f, 20f));
			p.ang_to = new Vector3(0, 0, UnityEngine.Random.Range(-10f, 10f));
		}
		// The strip widens by 200 for each cached photo, so three cached photos give a width of
		// 600.
		ROOT.sizeDelta = new Vector2(photo_count * 200, 250);
	}
	
	private void Update() {
		if (phase < 1f) {
			// Unscaled time keeps the fall running while timeScale is 0. At 3 per second, phase
			// reaches 1 in about a third of a second.
			phase = Mathf.Clamp01(phase + Time.unscaledDeltaTime * 3f);
			update_falling();
		} else {
			// Once the fall is done, the unselect button, the enlarged image's raycast and the
			// share object are enabled only while a photo is selected.
			unselect.interactable = PHOTOS.IndexOf(selected_photo) > -1;
			IMG_SELECTED.raycastTarget = unselect.interactable;
			shareGO.active = unselect.interactable;
			update_photos();
		}
	}
	
	public void update_photos() {
		// Each frame moves 20 × deltaTime of the remaining way. The selected photo heads to
		// ROOT_SELECTED at scale 400 and upright, the others back to their own pose at scale 200.
		float SPEED = 20f;
		foreach (var p in PHOTOS) {
			if (p == selected_photo) {
				p.PH.position = Vector3.Lerp(p.PH.position, ROOT_SELECTED.position, Time.unscaledDeltaTime * SPEED);
				p.PH.localEulerAngles = Quaternion.Lerp(Quaternion.Euler(p.PH.localEulerAngles), Quaternion.Euler(new Vector3(0,0,0)), Time.unscaledDeltaTime * SPEED).eulerAngles;
				p.PH.localScale = Vector3.Lerp(p.PH.localScale, new Vector3(400f,400f,1f), Time.unscaledDeltaTime * SPEED);
			} else {
				p.PH.localPosition = Vector3.Lerp(p.PH.localPosition, p.pos_to, Time.unscaledDeltaTime * SPEED);
				p.PH.localEulerAngles = Quaternion.Lerp(Quaternion.Euler(p.PH.localEulerAngles), Quaternion.Euler(p.ang_to), Time.unscaledDeltaTime * SPEED).eulerAngles;
				p.PH.localScale = Vector3.Lerp(p.PH.localScale, new Vector3(200f,200f,1f), Time.unscaledDeltaTime * SPEED);
			}
		}
	}
	
	public void update_falling() {
		foreach (var p in PHOTOS) {
			// Each photo is revealed a third of the way later than the one before it. At phase
			// 0.5, photo 1 gives (0.5 − 0.33) × 3 = 0.51 and is shown, while photo 2 gives a
			// negative value, clamps to 0 and stays hidden. Position, angle and scale follow the
			// overall phase, not local_phase.
			float local_phase = Mathf.Clamp01((phase - PHOTOS.IndexOf(p) * 0.33f) * 3f);
			
			p.root.active = (local_phase != 0f);
			
			p.PH.localPosition = Vector3.Lerp(p.pos_from, p.pos_to, phase);
			p.PH.localEulerAngles = Vector3.Lerp(p.ang_from, p.ang_to, phase);
			p.PH.localScale = Vector3.Lerp(new Vector3(250f,250f,1f), new Vector3(200f,200f,1f), phase);
		}
	}
	
	/// <summary>
	/// The shadows are updated after Update has moved the photos, so each shadow copies this
	/// frame's pose, offset by (-15, -15, 25). The selected photo has no shadow.
	/// </summary>
	private void LateUpdate() {
		foreach (var p in PHOTOS) {
			p.PH_shadow.gameObject.active = (p != selected_photo);
			p.PH_shadow.localPosition = p.PH.localPosition + new Vector3(-15f, -15f, 25f);
			p.PH_shadow.localEulerAngles = p.PH.localEulerAngles;
			p.PH_shadow.localScale = p.PH.localScale;
		}
	}
	
	internal _photos selected_photo;
	public GameObject shareGO;
	public void select_PHOTO(int I) {
		// Passing -1 clears the selection.
		if (I == -1) {
			G.GAME.play_sound("throw", true, true);
			selected_photo = null;
			return;
		}
		G.DEV2DEV.CustomEvent("Picture tap");
		// A photo can only be selected once the fall has finished.
		if (phase == 1f) {
			G.GAME.play_sound("throw", true, true);
			selected_photo = PHOTOS[I];
		}
	}
	
	public void share_selected_photo() {
		G.DEV2DEV.CustomEvent("Share tap");
		// The selected photo's index picks both the render texture and the file name, so sharing
		// the same slot again overwrites its file.
		int I = PHOTOS.IndexOf(selected_photo);
		string FILE_NAME = "hellrider_"+I.ToString()+".png";
		
		// ReadPixels reads from the active render texture, so the slot's texture has to be set
		// active first.
		RenderTexture.active = SSHOT.RTS[I];
		// The texture of the previous share is released before a new one is made.
		if (screenShot != null) Destroy(screenShot);
		screenShot = new Texture2D(SSHOT.RTS[I].width, SSHOT.RTS[I].height);
		screenShot.ReadPixels(new Rect(0, 0, SSHOT.RTS[I].width, SSHOT.RTS[I].height), 0, 0);
		screenShot.Apply();
		byte[] bytes = screenShot.EncodeToPNG();
		
		File.WriteAllBytes(Application.persistentDataPath+"/"+FILE_NAME, bytes);
		
		// The file is written in the editor as well, but the share sheet is opened only outside
		// it.
		if (!Application.isEditor) {
			NShare.Share("#hellrider", Application.persistentDataPath+"/"+FILE_NAME, string.Empty, string.Empty);
		}
	}
}
