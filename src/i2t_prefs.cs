/*
 * Holds the shared icon groups and the Canvas whose scaleFactor scales icon layout. Both are
 * reached through the static S, which Awake sets and application focus restores if it is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class i2t_prefs : MonoBehaviour {
	public Canvas CANVAS;
	[System.Serializable]
	public class _ico {
		public GameObject prefab;
		public bool hide_latter;
		public string target_char = string.Empty;
		public bool font_size_depends = true;
		public float font_size_multiplay = 1;
	}
	[System.Serializable]
	public class _ico_group {
		public List<_ico> ICO = new List<_ico>();
		internal List<string> index = new List<string>();
	}
	public List<_ico_group> GROUP = new List<_ico_group>();
	public static i2t_prefs S;

	public void set_static () {
		S = this;
	}

	private void Awake () {
		if (!CANVAS) {
			GameObject CANVAS_GO = GameObject.Find("Canvas");
			if (CANVAS_GO) {
				CANVAS = CANVAS_GO.GetComponent<Canvas>();
			}
			if (!CANVAS) {print("Can't find Canvas!");}
		}
		set_static();
		// Fills each group's index in step with its ICO list, so one IndexOf position addresses
		// both. A duplicate target_char resolves to the first entry.
		foreach (_ico_group I in GROUP) foreach (_ico i in I.ICO) {
			I.index.Add(i.target_char);
		}
	}

	private void OnApplicationFocus () {
		if (!S) {set_static();}
	}
}
