/*
 * Wraps the DevToDev analytics SDK. Each public method packs its arguments into a
 * CustomEventParams under fixed keys and sends one named custom event. The character-shop report
 * also records an in-app purchase. Two pieces of state carry over between calls: the last
 * coin-shop source, which is stamped onto later item events, and a countdown that delays the
 * language report.
 */
using UnityEngine;
using DevToDev;

public class dev2dev_my_controller : MonoBehaviour {

/// <summary>
/// Seconds left before the language report is sent; zero or below means no report is pending.
/// </summary>
private float report_language_timer;

/// <summary>
/// Source given to the latest open_coin_shop call. It stays empty until the shop is first opened,
/// and item_tap and item_purchaise send it as their source.
/// </summary>
public string open_coin_shop_reason = string.Empty;

/// <summary>
/// Sends an event with no parameters, and prints it to the console only when the debug analytics
/// log flag is on.
/// </summary>
public void CustomEvent( string eventName ) {
DevToDev.Analytics.CustomEvent (eventName);
if (G.DBG.analitic_log_enable) print (">>> CustomEvent: "+eventName);
}
/// <summary>
/// Each call restarts the three second delay, so several language switches inside it produce a
/// single report carrying the language chosen last.
/// </summary>
public void request_report_language(){report_language_timer = 3;}

void Update(){
 if (report_language_timer>0) {
   // Unscaled time keeps the countdown running while timeScale is zero.
   report_language_timer-=Time.unscaledDeltaTime;
   if (report_language_timer<=0) {
    CustomEventParams eventParams = new CustomEventParams();
    eventParams.AddParam("selected language", G.LOC.find_string ("locID"));
    DevToDev.Analytics.CustomEvent ("Language switch", eventParams);}}
}

/////////////////////////////////// KEY EVENTS

public void report_game_start(string mode){
     CustomEventParams eventParams = new CustomEventParams();
     eventParams.AddParam("mode", mode);
     DevToDev.Analytics.CustomEvent  ("Game start", eventParams);
}

/// <summary>
/// The source is stored before the event is sent, so item taps and purchases that follow are
/// credited to this shop visit.
/// </summary>
public void open_coin_shop(string reason){
     open_coin_shop_reason = reason;
	 CustomEventParams eventParams = new CustomEventParams();
     eventParams.AddParam("source", reason);
     DevToDev.Analytics.CustomEvent  ("Store open", eventParams);
}

public void item_tap(string item){
     CustomEventParams eventParams = new CustomEventParams();
     eventParams.AddParam("item", item);
	 eventParams.AddParam("source", open_coin_shop_reason);
     DevToDev.Analytics.CustomEvent  ("Item tap", eventParams);
}

public void item_purchaise(string item){
     CustomEventParams eventParams = new CustomEventParams();
     eventParams.AddParam("item", item);
	 eventParams.AddParam("source", open_coin_shop_reason);
     DevToDev.Analytics.CustomEvent  ("Purchase", eventParams);
}

public void extra_life(string reason){
     CustomEventParams eventParams = new CustomEventParams();
     eventParams.AddParam("source", reason);
     DevToDev.Analytics.CustomEvent  ("Extra life", eventParams);
}

public void death(string reason, string score, string coins, string character){
		CustomEventParams eventParams = new CustomEventParams();
		eventParams.AddParam("reason", reason);
		eventParams.AddParam("score", score);
     	eventParams.AddParam("coins", coins);
     	eventParams.AddParam("character", character);
		DevToDev.Analytics.CustomEvent ("death", eventParams);
}

public void ability_activate(string AB){
	    CustomEventParams eventParams = new CustomEventParams();
		eventParams.AddParam("ability", AB);
     	DevToDev.Analytics.CustomEvent  ("Сharacter skill activation", eventParams);
}

public void golden_chest_open(int size){
	    CustomEventParams eventParams = new CustomEventParams();
		eventParams.AddParam("size", size);
     	DevToDev.Analytics.CustomEvent  ("Golden chest open", eventParams);
}

public void blue_key_earning(string source, int count){
	    CustomEventParams eventParams = new CustomEventParams();
		eventParams.AddParam("source", source);
		eventParams.AddParam("count", count);
     	DevToDev.Analytics.CustomEvent  ("Blue key earning", eventParams);
}

public void do_not_miss_tap(string app_name){
	CustomEventParams eventParams = new CustomEventParams();
	eventParams.AddParam("game", app_name);
	DevToDev.Analytics.CustomEvent  ("Do not miss tap", eventParams);
}

public void game_start(string mode){
	CustomEventParams eventParams = new CustomEventParams();
	eventParams.AddParam("mode", mode);
	DevToDev.Analytics.CustomEvent  ("Game start", eventParams);
}

public void duel_start(string player1, string player2, string outcome){
	CustomEventParams eventParams = new CustomEventParams();
	// Both names are joined into one parameter with an underscore, so "A" and "B" become "A_B".
	eventParams.AddParam("players", player1 + "_" + player2);
	eventParams.AddParam("outcome", outcome);
	DevToDev.Analytics.CustomEvent  ("Duel start", eventParams);
	}

public void arcade_game_start(string CHAR){
	CustomEventParams eventParams = new CustomEventParams();
	eventParams.AddParam("character", CHAR);
	DevToDev.Analytics.CustomEvent  ("Arcade game start", eventParams);
}

/// <summary>
/// Treats suit index 0 as the base character and any higher index as a suit. The currency is keys
/// when that entry's key_lock is above zero, and coins otherwise.
/// </summary>
public void analitic_purchase_report(int char_group, int char_suit){
	string event_string = "Character purchase";
	CustomEventParams eventParams = new CustomEventParams();
	// Names are read from language 0 rather than the selected language, so reports read the same
	// whatever language the player uses.
	eventParams.AddParam("character", G.LOC.find_string_in_lang(G.GAME.CHARS[char_group].name,0));
	string cost_type = "coins";
	if (G.GAME.CHARS[char_group].CHARS[char_suit].key_lock>0) cost_type = "keys";
	// Example: group 2, suit 0, key_lock 0 and cost 500 give the event "Character purchase" with
	// sum "500 coins", plus an in-app purchase of one item in "Characters" priced 500 coins.
	if (char_suit>0) {
		event_string = "Suit purchase";
     	eventParams.AddParam("suit", G.LOC.find_string_in_lang(G.GAME.CHARS[char_group].CHARS[char_suit].name,0));
     	DevToDev.Analytics.InAppPurchase(G.LOC.find_string_in_lang(G.GAME.CHARS[char_group].CHARS[char_suit].name,0),"Suits",1,

G.GAME.CHARS[char_group].CHARS[char_suit].cost,cost_type);
	} else {
DevToDev.Analytics.InAppPurchase(G.LOC.find_string_in_lang(G.GAME.CHARS[char_group].name,0), "Characters",1,

G.GAME.CHARS[char_group].CHARS[char_suit].cost,cost_type);
	}
     	if (G.GAME.CHARS[char_group].CHARS[char_suit].key_lock>0) {
		eventParams.AddParam("sum", G.GAME.CHARS[char_group].CHARS[char_suit].key_lock.ToString() + " keys");
    } else {
		eventParams.AddParam("sum", G.GAME.CHARS[char_group].CHARS[char_suit].cost.ToString() + " coins");
	}

	// The source comes from the current UI group: the duel player-select screen counts as duel,
	// and any other screen counts as arcade.
	if (G.NUI.cur_group=="PVP_select_player") {
		eventParams.AddParam("source", "duel");
	} else {
		eventParams.AddParam("source", "arcade");
	}
     	DevToDev.Analytics.CustomEvent  (event_string, eventParams);
}

public void video(string reason, string app){
	CustomEventParams eventParams = new CustomEventParams();
	eventParams.AddParam("reason", reason);
	eventParams.AddParam("app", app);
	DevToDev.Analytics.CustomEvent  ("Video", eventParams);
}

public void arcade_kill_boss(int LVL){
	CustomEventParams eventParams = new CustomEventParams();
	eventParams.AddParam("level", LVL);
	DevToDev.Analytics.CustomEvent  ("Arcade kill boss", eventParams);
}

/////////////////////////////////// KEY EVENTS

}//class
