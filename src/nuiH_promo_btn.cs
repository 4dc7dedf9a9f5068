using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A main menu button for one of the maker's other games: shows its icon and opens its link.
/// </summary>
public class nuiH_promo_btn : MonoBehaviour {

	public Image ico; // image that shows the promo's icon
	G._promo_ico PROMO;

	public void set_promo(G._promo_ico P){
		PROMO = P;
		ico.sprite = P.ico;
	}

	/// <summary>
	/// The button's onClick.
	/// </summary>
	public void click(){
		G.DEV2DEV.do_not_miss_tap(PROMO.ico.name);
		G.GAME.open_promo_link(PROMO.ico.name);
	}
}
