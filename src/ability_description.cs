/*
 * Fills and shows an ability info panel. show_abbil builds an id list for the text component, sets
 * the icon whose name matches the kind and activates the panel; hide_this deactivates it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;


public class ability_description : MonoBehaviour {
	
	public Image IMG;
	
	public get_string TXT_GS;
	

	
	public void show_abbil(ability.KIND KIND)
    {

        // Entries mix lowercase and suffixed ids, "n>" and "s>" markers and "$"-prefixed literals,
        // read in this order by set_ID.
        List<string> ids = new List<string>();
		
		ids.Add(KIND.ToString().ToLower());
		ids.Add("n>");
		ids.Add(KIND.ToString()+"_info_full");
			ids.Add("n>");
		ids.Add("n>");
        ids.Add("lvl");
	     ids.Add("$1 - ");
         // Reads steps[0] to steps[2], so the ability's steps must hold at least three values.
         ids.Add("$"+G.ABLT.get_ABLT(KIND).steps[0].ToString());
		ids.Add("s>");
		ids.Add("sec");
		ids.Add("n>");
        ids.Add("lvl");
		ids.Add("$2 - ");
        ids.Add("$"+G.ABLT.get_ABLT(KIND).steps[1].ToString());
		ids.Add("s>");
		ids.Add("sec");
		ids.Add("n>");
        ids.Add("lvl");
		ids.Add("$3 - ");
        ids.Add("$" + G.ABLT.get_ABLT(KIND).steps[2].ToString());
		ids.Add("s>");
		ids.Add("sec");
		
		TXT_GS.set_ID(ids);
		
		// Compares KIND.ToString() with _a.name exactly, case included; if nothing matches, the
		// previous sprite stays.
		foreach(ability._abilities _a in G.ABLT.ABLTS)
		if(KIND.ToString() == _a.name){
		IMG.sprite = _a.ICO;
		
		
		break;
		}
		
		
		gameObject.active = true;
		
	
	
	}
	
	
	public void hide_this(){
	
	gameObject.active = false;
									
	
	}

}
