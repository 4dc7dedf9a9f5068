/*
 * Holds the language tables and the labels that read them. Each language is a text asset of
 * ID;text lines, and localization keeps the selected one split into lines. Every get_string
 * registers with it, so a language change rewrites all live labels.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class get_string : MonoBehaviour {
	[Tooltip("n> - абзац; s> - пробел; если ID начинается с $ - вставить как стринг")]
    public List<string> ID = new List<string>();	
	void Start(){
	G.LOC.texts.Add(this);
	GET();
	}

	public void set_ID( List<string> newID) {
		ID = newID;
		GET();
	}
	/// <summary>
	/// Builds the text from the ID list: s&gt; adds a space, n&gt; a newline, an item starting with
	/// $ is inserted without the $, and any other non-empty item is looked up. For example, ["$Lv",
	/// "s&gt;", "level"] gives "Lv " plus the translation of level.
	/// </summary>
	public void GET(){
		string _text = string.Empty;

		if (ID.Count>0) {
		foreach(string item in ID)
		{
			if (item!="n>" && item!="s>") {
				if (item.Length>0 && item.Substring(0,1)=="$") _text += item.Substring(1,item.Length-1);
				else if (item.Length>0) _text += G.LOC.find_string(item);
			}
			if (item=="s>") _text+=" ";
			if (item=="n>") _text+="\n";
		}
		}

		TextMesh mesh = this.transform.GetComponent<TextMesh>();
		if (mesh) mesh.text = _text;
		Text text = this.transform.GetComponent<Text>();
		if (text) text.text = _text;
	}

	public void update(){set_ID ( ID );}

}

public class localization : MonoBehaviour {

public List<get_string> texts = new List<get_string>();
public TextAsset[] all;
public int selected_lang = 0;
internal String[] text;
int old_selected_lang;

void Awake () {
	old_selected_lang = selected_lang;
	set_lang();
}

void Update(){
		if (old_selected_lang != selected_lang) {
			// An index past the last language is rejected and the previous one restored.
			if (selected_lang<all.Length) {
			old_selected_lang = selected_lang;
			set_lang();
			update_texts();
			}
			else selected_lang = old_selected_lang;
		}
}

public void update_texts(){
			// Drops entries whose components have been destroyed before refreshing the rest.
			texts.RemoveAll(item => item == null);
			foreach (get_string T in texts) {
				T.GET();
			}
}


/// <summary>
/// Returns the second field of the first line whose first field equals ID. A missing ID or an empty
/// translation yields "$" plus the ID, so the gap shows on screen.
/// </summary>
public string find_string (string ID) {
		string _text = ("$"+ID);
		foreach (string line in text) {
			string[] values = line.Split(";".ToCharArray());
     	if (values[0]==ID) {
       				if (values[0]==ID & values[1]!=string.Empty) {
					_text = values[1];
				}
			break;
			}
		}
	return(_text);
}

public string find_string_in_lang (string ID, int I) {
		string result = ("$"+ID);
			if (I<all.Length) {
			string[] LOC = all[I].text.Split("\n".ToCharArray());
			foreach (string line in LOC) {
			string[] values = line.Split(";".ToCharArray());
     			if (values[0]==ID) {
       				if (values[0]==ID & values[1]!=string.Empty) {
					result = values[1];
				}
			break;
				}
			}
		}
	return(result);
}

public void set_lang_N(int N){
	selected_lang = N;
	if (old_selected_lang != selected_lang) {
		old_selected_lang = selected_lang;
		set_lang();
		update_texts();
		G.SL.save_language();
	}

}

public void set_lang(){if (all.Length>0) text = all[selected_lang].text.Split("\n".ToCharArray());}

public void next_lang(){
selected_lang++;
	if (selected_lang>=all.Length) selected_lang = 0;
	set_lang_N(selected_lang);
}

public void set_systemLanguage() {
	for(int i=0; i<all.Length;i++)
	{
	// Picks the first language whose systemLanguage entry matches the platform language's name;
	// with no match, the selection is left unchanged.
	if (Application.systemLanguage.ToString().Trim()==find_string_in_lang("systemLanguage",i).Trim()) {selected_lang=i; set_lang_N(i); return;}
	}
}
}
