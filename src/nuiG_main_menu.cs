/*
 * Prepares the main menu: it shuffles the shared promo icon list, gives the icons to the promo
 * buttons in order, and destroys every player bike left over from a game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class nuiG_main_menu : MonoBehaviour {
	public List<nuiH_promo_btn> promo = new List<nuiH_promo_btn>();
	
	public void StartThis() {
		G.GAME.promo_ico = ShuffleNPBList(G.GAME.promo_ico);
		for (int i=0; i<promo.Count; i++) {
			if (i < G.GAME.promo_ico.Count) {
				promo[i].set_promo(G.GAME.promo_ico[i]);
			}
		}
		foreach (bike PLAYER in G.PL.players) {
			Destroy(PLAYER.gameObject);
		}
		G.PL.players = new List<bike>();
	}
	
	private void Update () {
		
	}
	
	public List<G._promo_ico> ShuffleNPBList(List<G._promo_ico> source){
		List<G._promo_ico> randomList = new List<G._promo_ico>();
		int count = source.Count;
		for(int i = 0; i < count; i++)
		{
		
			// Each pass moves a random remaining element into the new list, so source ends empty.
			// StartThis keeps the icons by storing the returned list.
			int randomIndex = Random.Range(0,source.Count);
			randomList.Add(source[randomIndex]); //add it to the new, random list
			source.RemoveAt(randomIndex); //remove to avoid duplicates

		}
		return randomList; //return the new random list
	}
}
