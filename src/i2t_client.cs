/*
 * Places icon objects over chosen characters of a UI Text and rebuilds them whenever the shown
 * string changes. Each pass lays out the text with a TextGenerator and hides all cached icons.
 * Then, for each character with an icon entry, it reuses a cached icon or instantiates one from
 * the i2t_prefs group picked by GROUP and caches it. Entries marked hide_latter make their
 * character transparent by wrapping it in colour tags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class i2t_client : MonoBehaviour {
	public Text source_text;
	string text = string.Empty;
	internal bool	use_cache = true;
	public List<i2t_prefs._ico> cache_ICO = new List<i2t_prefs._ico>();
	/// <summary>
	/// Holds the target characters of cache_ICO at the same positions. An entry is blanked once
	/// used, so a repeated character takes another cached icon or a new one.
	/// </summary>
	List<string> cache_index = new List<string>();
	public int GROUP;
	List<int> to_hide = new List<int>();

	void Start () {
		if (!source_text) {
			if (GetComponent<Text>()) {
				source_text = GetComponent<Text>();
			}
		}
	}

	void LateUpdate () {
		// Runs only when the string differs from the last one processed.
		if (text != source_text.text) {
			update_icos();
		}
	}

	public void update_icos () {
		text = source_text.text;
		if (to_hide.Count > 0) {to_hide = new List<int>();}

		TextGenerator CACHE_TEXT_GENERATOR = new TextGenerator(text.Length);
		Vector2 text_size = source_text.gameObject.GetComponent<RectTransform>().rect.size;
		CACHE_TEXT_GENERATOR.Populate(text, source_text.GetGenerationSettings(text_size));

		if (cache_ICO.Count > 0) {
			cache_index = new List<string>();
			foreach (i2t_prefs._ico ico in cache_ICO) {
				cache_index.Add(ico.target_char);
				ico.prefab.active = false;
			}
		}

		for (int i = 0; i < text.Length; i++) {
			int index = cache_index.IndexOf(text[i].ToString());
			if (index < 0) {
				index = i2t_prefs.S.GROUP[GROUP].index.IndexOf(text[i].ToString());
				use_cache = false;
			} else {
				use_cache = true;
			}

			if (index > -1) {
				int next = i+1;
				if (next <= text.Length && next > 0) {
					// Character i is taken to own vertices 4i to 4i+3, so i = 2 gives V = 8. The
					// average of those four vertices is the quad's centre.
					int V = next * 4 - 4;
					if (V < CACHE_TEXT_GENERATOR.vertexCount) {
						Vector3 original = (CACHE_TEXT_GENERATOR.verts[V].position+CACHE_TEXT_GENERATOR.verts[V+1].position+CACHE_TEXT_GENERATOR.verts[V+2].position+CACHE_TEXT_GENERATOR.verts[V+3].position)/4;
						// Clearing text makes the next LateUpdate retry the whole pass.
						if (original.y > 100000 || original.y < -100000 || original.x > 100000 || original.x < -100000) {text = "";return;}

						RectTransform  RT;
						bool depending;
						float multiplay;
						if (use_cache) {
							RT = cache_ICO[index].prefab.GetComponent<RectTransform>();
							depending = cache_ICO[index].font_size_depends;
							multiplay = cache_ICO[index].font_size_multiplay;
							cache_index[index] = string.Empty;
							cache_ICO[index].prefab.active = true;
							if (cache_ICO[index].hide_latter) {to_hide.Add(i);}
						} else {
							RT = Instantiate(i2t_prefs.S.GROUP[GROUP].ICO[index].prefab, transform).GetComponent<RectTransform>();
							depending = i2t_prefs.S.GROUP[GROUP].ICO[index].font_size_depends;
							multiplay = i2t_prefs.S.GROUP[GROUP].ICO[index].font_size_multiplay;
							if (i2t_prefs.S.GROUP[GROUP].ICO[index].hide_latter) {to_hide.Add(i);}
						}

						if (depending) {
							Vector2 REC = new Vector2(CACHE_TEXT_GENERATOR.verts[V+1].position.x - CACHE_TEXT_GENERATOR.verts[V].position.x , CACHE_TEXT_GENERATOR.verts[V].position.y - CACHE_TEXT_GENERATOR.verts[V+2].position.y);
							// The icon is made square from the larger quad side, so a quad 20 wide
							// and 30 high gives 30 by 30. That size is multiplied by the
							// multiplier and divided by the canvas scaleFactor.
							if (REC.x > REC.y) {REC = new Vector2(REC.x , REC.x);} else {REC = new Vector2(REC.y , REC.y);}
							RT.sizeDelta = REC*multiplay/i2t_prefs.S.CANVAS.scaleFactor;
						}
						RT.position = source_text.transform.position;
						RT.localPosition = new Vector3(RT.localPosition.x , RT.localPosition.y , 0) + original/i2t_prefs.S.CANVAS.scaleFactor;

						if (!use_cache) {
							i2t_prefs._ico ICO = new i2t_prefs._ico();
							ICO.prefab = RT.gameObject;
							ICO.target_char = i2t_prefs.S.GROUP[GROUP].ICO[index].target_char;
							ICO.font_size_depends = i2t_prefs.S.GROUP[GROUP].ICO[index].font_size_depends;
							ICO.font_size_multiplay = i2t_prefs.S.GROUP[GROUP].ICO[index].font_size_multiplay;
							ICO.hide_latter = i2t_prefs.S.GROUP[GROUP].ICO[index].hide_latter;
							// New icons are added to cache_ICO but not to cache_index, so they can
							// be reused only from the next pass.
							cache_ICO.Add(ICO);
						}
					}
				}
			}
		}

		if (to_hide.Count > 0) {
			int plus = 0;
			for (int i = 0; i < to_hide.Count; i++) {
				// The opening tag is 17 characters, so plus 18 puts the closing tag just after the
				// hidden character, and the running total of 25 covers both tags. For index 3, the
				// opening tag goes at 3 and the closing tag at 21.
				source_text.text = source_text.text.Insert(to_hide[i] + plus , "<color=#FFFFFF00>"); plus += 18;
				source_text.text = source_text.text.Insert(to_hide[i] + plus , "</color>"); plus += 7;
			}
			// Storing the tagged string keeps LateUpdate from rerunning for this edit.
			text = source_text.text;
		}
	}
}
