// The GAME scene's UI, built in code the way the Unity inspector would have set it: the Canvas with nui and every
// screen group, the overlays (HUD), the shop-card and coin-shop-tile templates, and the language files.
// Click paths are object names joined by '/', e.g. Canvas/main_menu/solo.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        /// <summary>
        /// Builds the whole UI tree in one pass, then stores the key components in g.shares at the
        /// end. Every lambda below runs later on a click or an event, not during this build. The
        /// build order therefore only matters for sibling order, for the order of each group's
        /// nui_elements, and for the listener order on each button.
        /// </summary>
        static void BuildUi(G g)
        {
            // Both components are read once into locals so the click lambdas below capture these
            // references. They do not re-read g.shares on each click.
            player PL = g.shares.PL;
            dev2dev_my_controller DEV = g.shares.DEV2DEV;

            // ---------------------------------------------------------------- Canvas: nui, languages, icons in text
            // A screen-space canvas sits at the middle of the screen in world units, far above the track, so the
            // riders shown in the shop cards never meet the world's colliders.
            RectTransform canvasT = UI("Canvas", null);
            // UI with a null parent leaves the object at the root of the scene, so this sets its
            // world position. The HUD below is given the same point so the two layers line up.
            canvasT.position = new Vector3(540, 960, 0);
            Canvas canvas = canvasT.gameObject.AddComponent<Canvas>();
            localization loc = canvasT.gameObject.AddComponent<localization>();
            // The language files are loaded in the order they are listed, so the English text is
            // element 0 and the Russian text is element 1. LangFile reads each file from disk now,
            // so a missing file fails here, during the build.
            loc.all = new TextAsset[] { LangFile("english.txt"), LangFile("russian.txt") };
            // i2t_prefs is given the Canvas and one icon group. Each entry ties a single character
            // to a coloured image prefab built by Icon. The same characters are typed into labels
            // further down, such as prize_coins and prize_key.
            i2t_prefs i2t = canvasT.gameObject.AddComponent<i2t_prefs>();
            i2t.CANVAS = canvas;
            var icons = new i2t_prefs._ico_group();
            icons.ICO.Add(Icon("ico_coin", "©", new Color(1f, 0.77f, 0.09f)));
            icons.ICO.Add(Icon("ico_key", "①", new Color(0.4f, 0.91f, 0.96f)));
            icons.ICO.Add(Icon("ico_lock", "®", Color.white));
            i2t.GROUP.Add(icons);
            // The nui component sits on the Canvas, and its groups root is the Canvas itself.
            // Group() parents every screen group directly under canvasT for this reason.
            // start_from_group names a group built below, so the name string must match exactly.
            nui N = canvasT.gameObject.AddComponent<nui>();
            N.nui_groups_root = canvasT;
            N.start_from_group = "main_menu";

            // ---------------------------------------------------------------- HUD: overlays above every screen
            RectTransform hud = UI("HUD", null);
            hud.position = new Vector3(540, 960, 0);
            // The HUD gets a Canvas of its own and is never handed to nui as a root, so none of
            // its children are screen groups. Each overlay is switched on and off by its own
            // component or by its close button.
            hud.gameObject.AddComponent<Canvas>();

            NUI_fader fader = UI<NUI_fader>("fader", hud);
            // The fader needs a child named cells, which is assigned here. The fader is then
            // hidden until a button calls show_group on it.
            fader.cells = UI("cells", fader.transform);
            fader.gameObject.SetActive(false);

            // A fully transparent image (alpha 0), hidden at start, is handed to nui as its screen
            // holder.
            GameObject holder = Img("screen_holder", hud, new Color(0, 0, 0, 0)).gameObject;
            holder.SetActive(false);
            N.screen_holder = holder;

            GameObject wait = UI("wait", hud).gameObject;
            // The wait overlay gets its component and a localized "wait" label. It is then hidden
            // and handed to nui as wait_pur.
            wait.AddComponent<wait_purchaise>();
            Loc("label", wait.transform, "wait");
            wait.SetActive(false);
            N.wait_pur = wait;

            glow glowC = UI<glow>("glow", hud);
            // UI<glow> creates only the glow component, so the Image it draws with is added to the
            // same object and linked in a separate step.
            glowC.IMG = glowC.gameObject.AddComponent<Image>();
            glowC.gameObject.SetActive(false);

            // "+ © N": the container restarts its parts when toggled and hides itself at the end
            nui_part addCoinRoot = UI<nui_part>("add_coin", hud);
            // Still() zeroes all motion first, so the only change on the container is hide_on_end.
            // Both this part and the text's part run at speed 0.8.
            Still(addCoinRoot, 0.8f); addCoinRoot.hide_on_end = true;
            Text addCoin = Label("text", addCoinRoot.transform, "", 50);
            // The i2t_client points back at the same Text. The "©" coin character written into it
            // can therefore be matched against the icon group set up on the Canvas.
            addCoin.gameObject.AddComponent<i2t_client>().source_text = addCoin;
            nui_part addCoinMove = addCoin.gameObject.AddComponent<nui_part>();
            // Only the Y move is switched back on. Curve(0, 0, 1, 120) gives two keys, (0,0) and
            // (1,120), so the text rises 120 units over the curve's time 0 to 1. The X move stays
            // flat at (0,0).
            Still(addCoinMove, 0.8f); addCoinMove.ignore_move = false; addCoinMove.Ymove = Curve(0, 0, 1, 120); addCoinMove.Xmove = Curve(0, 0);
            addCoinRoot.gameObject.SetActive(false);

            RectTransform scores = UI("scores", hud);
            // Builds six score labels, s0 to s5, under one root. That root becomes nui's
            // add_score_root, and every label starts hidden.
            for (int i = 0; i < 6; i++)
            {
                Text s = Label("s" + i, scores, "", 40);
                nui_part p = s.gameObject.AddComponent<nui_part>();
                // Only scaling is switched on. Curve(0, 0.5f, 0.2f, 0, 1, 0) gives three keys:
                // (0,0.5), (0.2,0) and (1,0). X scale therefore drops from 0.5 to 0 by time 0.2,
                // then stays at 0. scale_Y_by_X makes Y scale follow X, and hide_on_end hides the
                // label once the 1.5-speed run ends.
                Still(p, 1.5f); p.hide_on_end = true; p.ignore_scale = false; p.Xscale = Curve(0, 0.5f, 0.2f, 0, 1, 0); p.scale_Y_by_X = true;
                s.gameObject.SetActive(false);
            }
            N.add_score_root = scores;

            nuiG_turning turning = UI<nuiG_turning>("turning", hud);
            // The turning overlay is given a white image child as its sign transform, and then the
            // overlay is hidden.
            turning.sign = Img("sign", turning.transform, Color.white).transform;
            turning.gameObject.SetActive(false);

            ability_description abd = UI<ability_description>("ability_info", hud);
            // The ability panel gets an icon image, a localized text with no IDs yet, and a close
            // button wired to the panel's own hide_this.
            abd.IMG = Img("icon", abd.transform, Color.white);
            abd.TXT_GS = Loc("text", abd.transform);
            Btn("close", abd.transform, "close", abd.hide_this);

            GameObject how2open = UI("how_to_open", hud).gameObject;
            // The how-to-open panel's close button simply deactivates the panel. This panel is
            // later shared as BOSS_HOW2OPEN.
            Loc("text", how2open.transform, "how_to_open");
            Btn("close", how2open.transform, "close", () => how2open.SetActive(false));

            nuiG_NEW_BOSS unlock = UI<nuiG_NEW_BOSS>("unlock", hud);
            Loc("title", unlock.transform, "new_rider");
            // The unlock overlay's rotatable background, model root and name label are all
            // children of the overlay. Its OK button hides it through nui.hide_GO.
            unlock.rotatable_fon = Img("fon", unlock.transform, Color.white).transform;
            unlock.ROOT = UI("root", unlock.transform);
            unlock.name = Label("name", unlock.transform, "", 60);
            Btn("close", unlock.transform, "ok", () => N.hide_GO(unlock.gameObject));

            GameObject message = UI("message", hud).gameObject;
            // The message text is built with no IDs, because say() fills it in when a message is
            // shown.
            get_string messageText = Loc("text", message.transform);
            Btn("ok", message.transform, "ok", () => message.SetActive(false));
            message.SetActive(false);
            // say replaces the text's ID list with the one given ID and then shows the panel. A
            // second call made while the panel is already open just swaps the text. The OK button
            // is the only way shown here to hide it again.
            Action<string> say = id => { messageText.set_ID(new List<string> { id }); message.SetActive(true); };

            Text log = Label("log", hud, "", 20);
            // This 20-point label is handed to a debug_log_receiver as its TXT.
            log.gameObject.AddComponent<debug_log_receiver>().TXT = log;

            // ---------------------------------------------------------------- templates made at run time
            GameObject card = ShopCardPrefab();
            N.SHOPS.NUIprefab = card;
            N.NUIcoinshop_item = CoinTilePrefab();

            // ---------------------------------------------------------------- main_menu
            nui_group mm = Group(canvasT, "main_menu", nui_group._pause_control.unpause);
            nuiG_main_menu mainMenu = mm.gameObject.AddComponent<nuiG_main_menu>();
            // StartThis is added to the group's start_event, so nuiG_main_menu runs its start code
            // whenever nui starts this group.
            mm.start_event.AddListener(mainMenu.StartThis);
            GameObject accountPanel = UI("account_panel", mm.transform).gameObject;
            // The background is a MeshRenderer object scrolled by autoscrooll at speed (0, 0.05),
            // and unscaled is set, on unscaled time.
            MeshRenderer back = UI("background", mm.transform).gameObject.AddComponent<MeshRenderer>();
            autoscrooll scroll = back.gameObject.AddComponent<autoscrooll>();
            scroll.speed = new Vector2(0, 0.05f); scroll.unscaled = true;
            // El appends to nui_elements and hides the object. The elements are therefore listed
            // in the order of these El calls, with the background first.
            El(mm, back.gameObject);
            // Solo and duel go through the fader's show_group. The coin-shop, ranks and exit
            // buttons call nui's show_group directly.
            El(mm, AnimBtn("solo", mm.transform, "solo", () => fader.show_group("SOLOMOD_menu")).gameObject);
            El(mm, AnimBtn("duel", mm.transform, "duel", () => fader.show_group("PVP_select_player")).gameObject);
            // The DEV call comes before the group switch and passes a place string. The solo and
            // duel menus call the same pair with their own strings.
            El(mm, AnimBtn("coin_shop", mm.transform, "coin_shop", () => { DEV.open_coin_shop("main menu"); N.show_group("COIN_SHOP"); }).gameObject);
            El(mm, AnimBtn("ranks", mm.transform, "ranks", () => N.show_group("LOCAL_SCORE")).gameObject);
            El(mm, AnimBtn("leaderboard", mm.transform, "leaderboard", g.shares.LB.open_leaderboards).gameObject);
            // With a null label ID these two buttons get no "label" child. Each gets an on/off
            // pair of localized texts instead, and the pair is handed to g.audio.audio_nui.
            Button sound = AnimBtn("sound", mm.transform, null, g.switch_sound);
            Button music = AnimBtn("music", mm.transform, null, g.switch_music);
            g.audio.audio_nui = new G._audio_nui
            {
                sound_on = Loc("on", sound.transform, "sound_on").gameObject,
                sound_off = Loc("off", sound.transform, "sound_off").gameObject,
                music_on = Loc("on", music.transform, "music_on").gameObject,
                music_off = Loc("off", music.transform, "music_off").gameObject,
            };
            El(mm, sound.gameObject);
            El(mm, music.gameObject);
            // Listeners run in the order they are added: the button animation, then loc.next_lang,
            // then DEV.request_report_language.
            El(mm, AnimBtn("language", mm.transform, "language", loc.next_lang, DEV.request_report_language).gameObject);
            El(mm, AnimBtn("account", mm.transform, "account", () => accountPanel.SetActive(true)).gameObject);
            El(mm, AnimBtn("exit", mm.transform, "exit", () => N.show_group("EXIT_CONFIRM")).gameObject);
            // Builds promo1 and promo2. Each gets a nuiH_promo_btn with an icon, and the button's
            // click is wired to the promo's click method. The promos are added to mainMenu.promo
            // in that same 1, 2 order.
            for (int i = 1; i <= 2; i++)
            {
                Button pb = Btn("promo" + i, mm.transform, null);
                nuiH_promo_btn promo = pb.gameObject.AddComponent<nuiH_promo_btn>();
                promo.ico = Img("icon", pb.transform, Color.white);
                pb.onClick.AddListener(promo.click);
                mainMenu.promo.Add(promo);
                El(mm, pb.gameObject);
            }
            El(mm, Btn("ads_test", mm.transform, "ads_test", () => g.shares.DBG.load_scene("_fyber_test2")).gameObject);
            Text version = Label("version", mm.transform, "", 20);
            // get_version is given the label as its TXT. The label also gets a nui_element before
            // it is registered with the group.
            version.gameObject.AddComponent<get_version>().TXT = version;
            version.gameObject.AddComponent<nui_element>();
            El(mm, version.gameObject);
            // The coins counter passes withKeys = true, so it joins player's keys_coins_TXT list
            // rather than coins_TXT.
            El(mm, Coins(PL, mm.transform, true).gameObject);
            // the account panel: GpgButton starts (sign-out, sign-in) the first time the player opens it
            Loc("title", accountPanel.transform, "account_title");
            // The change-account button gets a GpgButton on the same object, and its click calls
            // that component's ChangeAccount.
            Button change = Btn("change", accountPanel.transform, "change_account");
            GpgButton gpg = change.gameObject.AddComponent<GpgButton>();
            change.onClick.AddListener(gpg.ChangeAccount);
            Btn("close", accountPanel.transform, "close", () => N.hide_GO(accountPanel));
            accountPanel.SetActive(false);
            // Leaving the main menu fires end_event, which hides the account panel. The panel is
            // never left open behind another screen.
            mm.end_event.AddListener(() => N.hide_GO(accountPanel));

            // ---------------------------------------------------------------- SOLOMOD_menu
            nui_group sm = Group(canvasT, "SOLOMOD_menu", nui_group._pause_control.unpause);
            nuiG_SOLOMOD_menu solo = sm.gameObject.AddComponent<nuiG_SOLOMOD_menu>();
            sm.start_event.AddListener(solo.StartThis);
            // The solo shop line is for player 0 and is not a boss list, so it is not flipped
            // (ShopLine flips only player 2).
            nuiG_shop soloLine = ShopLine("shop", sm.transform, 0, false);
            El(sm, soloLine.gameObject);
            // Play runs the button animation, then solo.StartThis, then fades to GAME_SOLO.
            // StartThis is also bound to the group's start_event above.
            El(sm, AnimBtn("play", sm.transform, "play", solo.StartThis, () => fader.show_group("GAME_SOLO")).gameObject);
            El(sm, AnimBtn("back", sm.transform, "back", () => fader.show_group("main_menu")).gameObject);
            Button smShop = AnimBtn("coin_shop", sm.transform, "coin_shop", () => { DEV.open_coin_shop("arcade menu"); N.show_group("COIN_SHOP"); });
            El(sm, smShop.gameObject);
            // The best-score label, the shop count and the alert are stored on nuiG_SOLOMOD_menu
            // and are also group elements. They are therefore hidden until the group is shown.
            solo.best_txt = Label("best", sm.transform, "", 40);
            El(sm, solo.best_txt.gameObject);
            solo.shop_indicator = Label("shop_count", sm.transform, "", 30);
            El(sm, solo.shop_indicator.gameObject);
            solo.Alert_GO = Img("alert", sm.transform, new Color(1, 0, 0)).gameObject;
            solo.NUIP = solo.Alert_GO.AddComponent<nui_part>();
            // A looping part with only X scale active. Curve(0, 0, 0.5f, 0.2f, 1, 0) gives keys
            // (0,0), (0.5,0.2) and (1,0), so the alert grows to 0.2 and back each loop, and Y
            // follows X.
            Still(solo.NUIP, 1f); solo.NUIP.loop = true; solo.NUIP.ignore_scale = false; solo.NUIP.Xscale = Curve(0, 0, 0.5f, 0.2f, 1, 0); solo.NUIP.scale_Y_by_X = true;
            El(sm, solo.Alert_GO);
            // simple is set to true on this small chest meter, which gets only a bar and a text,
            // unlike the full chest on SCORE_CHEST.
            nuiH_chest_progress smallChest = UI<nuiH_chest_progress>("chest", sm.transform);
            smallChest.simple = true;
            smallChest.progress_bar = Img("bar", smallChest.transform, new Color(1, 0.9f, 0)).transform;
            smallChest.TXT = Label("text", smallChest.transform, "", 30);
            El(sm, smallChest.gameObject);
            El(sm, Coins(PL, sm.transform, true).gameObject);

            // ---------------------------------------------------------------- GAME_SOLO
            nui_group gs = Group(canvasT, "GAME_SOLO", nui_group._pause_control.delay_unpause);
            // One full-screen invisible tap panel sends player_click(0). It is handed the fader,
            // which nuiH_control_helper keeps as FADER.
            El(gs, TapPanel("tap", gs.transform, fader, () => PL.player_click(0)).gameObject);
            El(gs, Btn("pause", gs.transform, "pause", () => N.show_group("PAUSE")).gameObject);
            // The solo ability button is for player 0. Its transform is also given to the HUD as
            // ABIL.
            nuiH_ability soloAbility = AbilityButton("ability", gs.transform, 0);
            El(gs, soloAbility.gameObject);
            nuiG_GAME_SOLO soloHud = UI<nuiG_GAME_SOLO>("hud", gs.transform);
            soloHud.score = Label("score", soloHud.transform, "0", 60);
            soloHud.coin = Img("coin", soloHud.transform, new Color(1, 0.9f, 0)).transform;
            soloHud.ABIL = soloAbility.transform;
            // The megabomb image and its count label start hidden. Making the image inactive also
            // hides the count, because the count is its child.
            soloHud.megabomb = Img("megabomb", soloHud.transform, Color.black).gameObject;
            soloHud.megabomb_txt = Label("count", soloHud.megabomb.transform, "", 40);
            soloHud.megabomb.SetActive(false);
            El(gs, soloHud.gameObject);

            // ---------------------------------------------------------------- GAME_PVP
            nui_group gp = Group(canvasT, "GAME_PVP", nui_group._pause_control.delay_unpause);
            // nuiG_control holds the two player panels in P, in player order: P1 at index 0 and P2
            // at index 1.
            nuiG_control control = UI<nuiG_control>("control", gp.transform);
            for (int i = 0; i < 2; i++)
            {
                // A copy of the loop counter is needed because the for variable is shared by all
                // iterations. Without it, both lambdas would see its final value 2, and both would
                // call player_click(2).
                int n = i;
                Button panel = TapPanel("P" + (i + 1), control.transform, fader, () => PL.player_click(n));
                // Both tap panels start inactive and are not group elements themselves. Only the
                // control object is registered with the group.
                panel.gameObject.SetActive(false);
                control.P.Add(panel.gameObject);
            }
            El(gp, control.gameObject);
            El(gp, Btn("pause", gp.transform, "pause", () => N.show_group("PAUSE")).gameObject);
            // Each player's ability button sits on that player's panel, so a bot's is neither shown nor pressable.
            nuiH_ability ab1 = AbilityButton("ability1", control.P[0].transform, 0);
            nuiH_ability ab2 = AbilityButton("ability2", control.P[1].transform, 1);
            // Although each ability button's parent is a player panel, it is also registered as a
            // group element of its own.
            El(gp, ab1.gameObject);
            El(gp, ab2.gameObject);
            nuiG_GAME_PVP pvpHud = UI<nuiG_GAME_PVP>("hud", gp.transform);
            // The ability transforms, score labels and megabomb objects are each added in player
            // order, so index 0 is always player 1.
            pvpHud.ABILS.Add(ab1.transform);
            pvpHud.ABILS.Add(ab2.transform);
            for (int i = 0; i < 2; i++)
            {
                // Builds score1/score2 and megabomb1/megabomb2. Each megabomb gets a count label
                // as its child and starts hidden.
                pvpHud.scores.Add(Label("score" + (i + 1), pvpHud.transform, "0", 60));
                GameObject mb = Img("megabomb" + (i + 1), pvpHud.transform, Color.black).gameObject;
                pvpHud.megabomb_txt.Add(Label("count", mb.transform, "", 40));
                mb.SetActive(false);
                pvpHud.megabomb.Add(mb);
            }
            // The duel goal and finish texts start hidden inside the HUD.
            pvpHud.CONDITION = Loc("condition", pvpHud.transform, "duel_goal").gameObject;
            pvpHud.CONDITION.SetActive(false);
            pvpHud.FIN = Loc("fin", pvpHud.transform, "finish").gameObject;
            pvpHud.FIN.SetActive(false);
            El(gp, pvpHud.gameObject);
            // pvpHud.StartThis runs on each start of GAME_PVP through start_event.
            gp.start_event.AddListener(pvpHud.StartThis);

            // ---------------------------------------------------------------- PAUSE
            nui_group pa = Group(canvasT, "PAUSE", nui_group._pause_control.pause);
            // The pause component sits on the group object. The menu button calls its
            // back_to_menu.
            nuiG_pause pause = pa.gameObject.AddComponent<nuiG_pause>();
            El(pa, Loc("title", pa.transform, "pause").gameObject);
            // Resume goes back through nui.previous_group, not to a fixed screen. The PAUSE group
            // can therefore be opened from either game screen.
            El(pa, AnimBtn("resume", pa.transform, "resume", N.previous_group).gameObject);
            El(pa, AnimBtn("menu", pa.transform, "menu", pause.back_to_menu).gameObject);
            GameObject sparks = UI("sparks", pa.transform).gameObject;
            // The particle object gets UnscaledTimeParticle and nui_element before it is
            // registered with PAUSE, whose pause control is pause.
            sparks.AddComponent<ParticleSystem>();
            sparks.AddComponent<UnscaledTimeParticle>();
            sparks.AddComponent<nui_element>();
            El(pa, sparks);

            // ---------------------------------------------------------------- EXIT_CONFIRM
            nui_group ex = Group(canvasT, "EXIT_CONFIRM", nui_group._pause_control.pause);
            El(ex, Loc("question", ex.transform, "exit_question").gameObject);
            // Yes calls g.exit_game. No returns to whichever group was showing before, through
            // previous_group.
            El(ex, AnimBtn("yes", ex.transform, "yes", g.exit_game).gameObject);
            El(ex, AnimBtn("no", ex.transform, "no", N.previous_group).gameObject);

            // ---------------------------------------------------------------- EXTRALIFE
            nui_group el = Group(canvasT, "EXTRALIFE", nui_group._pause_control.pause);
            // nuiG_extra_life is a child object named offer. The buttons and labels are siblings
            // of it under the group, and are linked to it through its fields.
            nuiG_extra_life life = UI<nuiG_extra_life>("offer", el.transform);
            El(el, Loc("title", el.transform, "extra_life").gameObject);
            // On click, the timer is held first (life.hold_timer) and then the rewarded ad
            // "extra_life" is requested. The blocker component is added to the same button.
            Button ad4life = Btn("ad", el.transform, "watch_ad", life.hold_timer, () => g.shares.ADS.show_rewarded("extra_life"));
            ad4life.gameObject.AddComponent<nuiH_NOads_btn_blocker>();
            life.add4ad = ad4life.gameObject;
            El(el, ad4life.gameObject);
            // The coins button has no label ID. Its cost text gets an i2t_client so the coin
            // character can be matched to its icon.
            Button coins4life = Btn("coins", el.transform, null, life.try_to_buy_extralife);
            life.cost = Label("cost", coins4life.transform, "", 40);
            life.cost.gameObject.AddComponent<i2t_client>().source_text = life.cost;
            life.add4coin = coins4life.gameObject;
            El(el, coins4life.gameObject);
            El(el, Btn("skip", el.transform, "skip", life.skip).gameObject);
            // The timer label starts with the text "5", set at 80 points.
            life.TIMERtxt = Label("timer", life.transform, "5", 80);
            // withKeys = false, so this counter joins coins_TXT, not keys_coins_TXT.
            El(el, Coins(PL, el.transform, false).gameObject);
            El(el, life.gameObject); // last: its OnEnable sets the ad button after show() has switched it on

            // ---------------------------------------------------------------- NEW_BEST
            nui_group nbg = Group(canvasT, "NEW_BEST", nui_group._pause_control.none);
            nuiG_NEW_BEST newBest = UI<nuiG_NEW_BEST>("panel", nbg.transform);
            newBest.NUIpart = newBest.gameObject.AddComponent<nui_part>();
            // The panel's part runs at speed 2 with only scale on. Curve(0, -1, 1, 0) takes X
            // scale from -1 to 0 over time 0 to 1, and Y follows X.
            Still(newBest.NUIpart, 2f); newBest.NUIpart.ignore_scale = false; newBest.NUIpart.Xscale = Curve(0, -1, 1, 0); newBest.NUIpart.scale_Y_by_X = true;
            Loc("title", newBest.transform, "new_best");
            newBest.best = Label("best", newBest.transform, "", 90);
            // The best label gets its own nuiH_button_anim, which uses the new_best curve.
            newBest.btnANIM = newBest.best.gameObject.AddComponent<nuiH_button_anim>();
            newBest.btnANIM.CURVE = nuiH_button_anim._curve.new_best;
            nui_part_skip skipPart = newBest.gameObject.AddComponent<nui_part_skip>();
            // The skip component lists the panel's part, and is set to 0.05 for if_phase_more_than
            // and to 0.99 for set_phase.
            skipPart.PARTS.Add(newBest.NUIpart); skipPart.if_phase_more_than = 0.05f; skipPart.set_phase = 0.99f;
            // The full-screen skip button has no label. It calls skipPart.skip first and then
            // newBest.set_phase_end.
            El(nbg, Btn("skip", nbg.transform, null, skipPart.skip, newBest.set_phase_end).gameObject);
            El(nbg, newBest.gameObject);

            // ---------------------------------------------------------------- LOCAL_SCORE_MAIN and LOCAL_SCORE (one rank table)
            nui_group lsm = Group(canvasT, "LOCAL_SCORE_MAIN", nui_group._pause_control.none);
            nuiG_local_score ls = UI<nuiG_local_score>("ranks", lsm.transform);
            ls.nuiPART = ls.gameObject.AddComponent<nui_part>();
            // The rank table's part is made with Still() at speed 2, so every motion channel is
            // off and only the phase advances.
            Still(ls.nuiPART, 2f);
            // need and reward hold ten entries each, indexed by the loop counter i. Where
            // key_reward is set (i = 3, 6, 9), reward holds 1, 2 and 3. At every other index it
            // holds a coin-style amount.
            int[] need = { 0, 50, 100, 200, 350, 500, 750, 1000, 1500, 2500 };
            int[] reward = { 0, 25, 50, 1, 100, 150, 2, 250, 300, 3 };
            for (int i = 0; i < 10; i++)
            {
                // Line names count down while i counts up: i=0 is rank10, placed at y = -450 +
                // 0*100 = -450; i=9 is rank1, placed at y = 450.
                RectTransform line = UI("rank" + (10 - i), ls.transform);
                line.localPosition = new Vector3(0, -450 + i * 100, 0);
                // The child order is relied on: the score label must be created before the name
                // text, so they become child 0 and child 1 as the comments state.
                Label("score", line, "", 30);   // child 0: needed score or ✔
                Loc("name", line);              // child 1: "N. rank name"
                // Each rank entry carries the name "rank_" + i, its threshold, its line transform
                // and its reward.
                ls.RANKS.Add(new nuiG_local_score._rank
                {
                    name = "rank_" + i, need_score = need[i], line = line,
                    reward = reward[i], key_reward = i == 3 || i == 6 || i == 9,
                });
            }
            ls.you_line = UI("you", ls.transform);
            ls.you_line_score = Label("score", ls.you_line, "", 40);
            // The player's own line gets a score label and a nuiH_button_anim.
            ls.you_line_BTN = ls.you_line.gameObject.AddComponent<nuiH_button_anim>();
            Button lsNext = AnimBtn("next", lsm.transform, "next", ls.next);
            ls.btn = lsNext.gameObject;
            // The leaderboard button is a plain Btn and is stored on ls as GLOBAL_SCORE.
            Button board = Btn("leaderboard", lsm.transform, "leaderboard", g.shares.LB.open_leaderboards);
            ls.GLOBAL_SCORE = board;
            El(lsm, lsNext.gameObject);
            El(lsm, board.gameObject);
            El(lsm, ls.gameObject); // last: its OnEnable hides the next button again

            // LOCAL_SCORE lists the same board and ls objects that LOCAL_SCORE_MAIN already lists.
            // Both groups therefore show one shared rank table, with a back button here and a next
            // button there.
            nui_group lsg = Group(canvasT, "LOCAL_SCORE", nui_group._pause_control.none);
            // The back button returns through previous_group, so LOCAL_SCORE goes back to whatever
            // group opened it.
            El(lsg, Btn("back", lsg.transform, "back", N.previous_group).gameObject);
            El(lsg, board.gameObject);
            El(lsg, ls.gameObject);

            // ---------------------------------------------------------------- SCORE_CHEST
            nui_group sc = Group(canvasT, "SCORE_CHEST", nui_group._pause_control.none);
            nuiH_chest_progress chest = UI<nuiH_chest_progress>("chest", sc.transform);
            // The full chest gets a phase-only part at speed 2 and an Animator. It also gets
            // ChestAnimationEvents, which is handed both the chest and the animator.
            chest.NUIpart = chest.gameObject.AddComponent<nui_part>();
            Still(chest.NUIpart, 2f);
            chest.ANIM = chest.gameObject.AddComponent<Animator>();
            ChestAnimationEvents chestEvents = chest.gameObject.AddComponent<ChestAnimationEvents>();
            chestEvents.chest = chest; chestEvents.anim = chest.ANIM;
            // The background image starts fully transparent (alpha 0).
            chest.fon = Img("fon", chest.transform, new Color(1f, 0.8f, 0.3f, 0f));
            // The progress bar is a container holding the fill image, the text and a sparks
            // anchor, so all three move with chest.PB.
            chest.PB = UI("bar", chest.transform).gameObject;
            chest.progress_bar = Img("fill", chest.PB.transform, new Color(1, 0.9f, 0)).transform;
            chest.TXT = Label("text", chest.PB.transform, "", 40);
            chest.progress_prts_transform = UI("sparks", chest.PB.transform);
            GameObject chestIcon = Img("icon", chest.transform, new Color(0.6f, 0.4f, 0.2f)).gameObject;
            chest.btnanim = chestIcon.AddComponent<nuiH_button_anim>();
            // The two prize labels are written with the coin and key characters that the Canvas
            // icon group knows. Neither label gets an i2t_client here.
            chest.PRIZE_coins = Label("prize_coins", chest.transform, "©", 60).gameObject;
            chest.PRIZE_key = Label("prize_key", chest.transform, "①", 60).gameObject;
            El(sc, Loc("title", sc.transform, "chest").gameObject);
            // The "tap" button calls chest.next_btn.
            El(sc, Btn("next", sc.transform, "tap", chest.next_btn).gameObject);
            El(sc, chest.gameObject);

            // ---------------------------------------------------------------- PHOTOS_OFFER and its gallery
            nui_group ph = Group(canvasT, "PHOTOS_OFFER", nui_group._pause_control.none);
            nuiG_photos photos = UI<nuiG_photos>("gallery", ph.transform);
            GameObject look = Btn("look", ph.transform, "look").gameObject;
            // Skip and close (below) both call nui.next_game_end.
            GameObject skipPhotos = Btn("skip", ph.transform, "skip", N.next_game_end).gameObject;
            // Look runs three listeners in order: show the gallery, hide the look button, hide the
            // skip button.
            look.GetComponent<Button>().onClick.AddListener(() => photos.gameObject.SetActive(true));
            look.GetComponent<Button>().onClick.AddListener(() => N.hide_GO(look));
            look.GetComponent<Button>().onClick.AddListener(() => N.hide_GO(skipPhotos));
            El(ph, Loc("title", ph.transform, "photos_offer").gameObject);
            El(ph, look);
            El(ph, skipPhotos);
            // When PHOTOS_OFFER ends, end_event hides the gallery. The gallery is not one of the
            // group's elements, so nui would not hide it otherwise.
            ph.end_event.AddListener(() => N.hide_GO(photos.gameObject));
            photos.NShare = photos.gameObject.AddComponent<NativeShare>();
            // The full-size unselect button sends -1 to select_PHOTO, while the photo buttons
            // below send 0 to 2. Its own Image is kept as IMG_SELECTED and darkened to 70% black.
            photos.unselect = Btn("unselect", photos.transform, null, () => photos.select_PHOTO(-1));
            photos.IMG_SELECTED = photos.unselect.GetComponent<Image>();
            photos.IMG_SELECTED.color = new Color(0, 0, 0, 0.7f);
            photos.ROOT = UI("photos", photos.transform);
            photos.ROOT_SELECTED = UI("selected", photos.transform);
            // the photo camera, its backdrop and render textures are the world's (GameScene.cs)
            photos.SSHOT = new nuiG_photos._screenshot { cam = PhotoCam, pano = PhotoPano };
            // Every render texture in PhotoRTs is appended to the screenshot's RTS list.
            photos.SSHOT.RTS.AddRange(PhotoRTs);
            // Builds three photo buttons, p0 to p2. Each one's root holds a half-transparent
            // shadow and a white photo image, and is added to photos.PHOTOS in index order.
            for (int i = 0; i < 3; i++)
            {
                // Index copy for the lambda, as in the duel panels: each button sends its own
                // index, not 3.
                int n = i;
                Button pb = Btn("p" + i, photos.ROOT, null, () => photos.select_PHOTO(n));
                RectTransform proot = UI("root", pb.transform);
                var p = new nuiG_photos._photos
                {
                    BTN = pb.gameObject, root = proot.gameObject,
                    PH_shadow = Img("shadow", proot, new Color(0, 0, 0, 0.5f)).transform,
                    PH = Img("photo", proot, Color.white).transform,
                };
                photos.PHOTOS.Add(p);
            }
            photos.shareGO = Btn("share", photos.transform, "share", photos.share_selected_photo).gameObject;
            Btn("close", photos.transform, "close", N.next_game_end);
            // The gallery starts hidden and is shown only by the look button.
            photos.gameObject.SetActive(false);

            // ---------------------------------------------------------------- PVP_select_player
            nui_group ps = Group(canvasT, "PVP_select_player", nui_group._pause_control.unpause);
            nuiG_PVP_select_player sel = ps.gameObject.AddComponent<nuiG_PVP_select_player>();
            // Two false entries, one per player, are added before anything else uses player_ready.
            sel.player_ready.Add(false);
            sel.player_ready.Add(false);
            ps.start_event.AddListener(sel.StartThis);
            nuiG_shop p1Line = ShopLine("p1", ps.transform, 1, false);
            sel.LEFT_LINE = p1Line;
            // P1's line sits at y = 250 and the right-hand block at y = -250.
            p1Line.transform.localPosition = new Vector3(0, 250, 0);
            El(ps, p1Line.gameObject);
            RectTransform right = UI("right", ps.transform);
            right.localPosition = new Vector3(0, -250, 0);
            Loc("title", right, "player2");
            // The button order matches the line order in RIGHT.lines: select_line(0) is the human
            // line p2, and select_line(1) is the boss line.
            sel.RIGHT.btns.Add(Btn("human", right, "human", () => sel.select_line(0)).gameObject);
            sel.RIGHT.btns.Add(Btn("boss", right, "boss_rider", () => sel.select_line(1)).gameObject);
            nuiG_shop p2Line = ShopLine("p2", right, 2, false);
            // The boss line uses player 2 like the human P2 line, so it is flipped the same way.
            // It also has BOSS_list set.
            nuiG_shop bossLine = ShopLine("bosses", right, 2, true);
            // Both right-hand lines start hidden.
            p2Line.gameObject.SetActive(false);
            bossLine.gameObject.SetActive(false);
            sel.RIGHT.lines.Add(p2Line.gameObject);
            sel.RIGHT.lines.Add(bossLine.gameObject);
            // P1 and P2 point at each other. The boss line points at P1, while P1 keeps P2 as its
            // other_player.
            p1Line.other_player = p2Line;
            p2Line.other_player = p1Line;
            bossLine.other_player = p1Line;
            El(ps, right.gameObject);
            Button pvpBack = Btn("back", ps.transform, null, sel.back);
            // The back button holds two icon texts: home (menu) shows at start and back is hidden.
            // Both are stored on the select component.
            sel.ico_home = Loc("home", pvpBack.transform, "menu").gameObject;
            sel.ico_back = Loc("back", pvpBack.transform, "back").gameObject;
            sel.ico_back.SetActive(false);
            El(ps, pvpBack.gameObject);
            El(ps, Btn("coin_shop", ps.transform, "coin_shop", () => { DEV.open_coin_shop("duel menu"); N.show_group("COIN_SHOP"); }).gameObject);
            El(ps, Loc("title", ps.transform, "player1").gameObject);
            El(ps, Coins(PL, ps.transform, true).gameObject);

            // ---------------------------------------------------------------- PVP_WINNER
            nui_group pw = Group(canvasT, "PVP_WINNER", nui_group._pause_control.none);
            nuiG_PVP_WINNER win = UI<nuiG_PVP_WINNER>("winner", pw.transform);
            Button winNext = AnimBtn("next", pw.transform, "next", win.press_next);
            win.next_btn = winNext.gameObject;
            win.BACKGROUND = Img("background", win.transform, new Color(0, 0, 0, 0));
            win.WINNER_TXT_GO = Loc("title", win.transform, "winner").gameObject;
            // Builds two sides, p1 at x = -300 and p2 at x = 300. Each side's root, score
            // animation, score text, score value 0 and crown text are added to win's lists in
            // player order.
            for (int i = 0; i < 2; i++)
            {
                RectTransform side = UI("p" + (i + 1), win.transform);
                side.localPosition = new Vector3(i == 0 ? -300 : 300, 0, 0);
                RectTransform sroot = UI("root", side);
                UI("placeholder", sroot);
                RectTransform score = UI("score", side);
                win.pl_T.Add(side);
                win.pl_ROOT.Add(sroot);
                nuiH_button_anim sa = score.gameObject.AddComponent<nuiH_button_anim>();
                sa.CURVE = nuiH_button_anim._curve.new_best;
                win.pl_btn_anim.Add(sa);
                win.scores_txt.Add(Label("text", score, "0", 60));
                // scores_int is filled with 0 so its length matches scores_txt.
                win.scores_int.Add(0);
                win.winner_t_go.Add(Loc("crown", side, "winner").gameObject);
            }
            El(pw, winNext.gameObject);
            El(pw, win.gameObject); // last: its OnEnable hides the next button until the count is done

            // ---------------------------------------------------------------- PVP_NEW_BOSS
            nui_group nbs = Group(canvasT, "PVP_NEW_BOSS", nui_group._pause_control.none);
            // Built like the HUD's unlock overlay (fon, root, name), but its next button calls
            // nui.next_game_pvp_end.
            nuiG_NEW_BOSS newBoss = UI<nuiG_NEW_BOSS>("boss", nbs.transform);
            newBoss.rotatable_fon = Img("fon", newBoss.transform, Color.white).transform;
            newBoss.ROOT = UI("root", newBoss.transform);
            newBoss.name = Label("name", newBoss.transform, "", 60);
            El(nbs, Loc("title", nbs.transform, "new_rider").gameObject);
            El(nbs, AnimBtn("next", nbs.transform, "next", N.next_game_pvp_end).gameObject);
            El(nbs, newBoss.gameObject);

            // ---------------------------------------------------------------- COIN_SHOP
            nui_group cs = Group(canvasT, "COIN_SHOP", nui_group._pause_control.none);
            nuiG_coinshop coinShop = UI<nuiG_coinshop>("shop", cs.transform);
            coinShop.root = UI("root", coinShop.transform);
            coinShop.anchor = UI("anchor", coinShop.transform);
            // Set up like ShopLine: the ScrollRect content is root, and vertical scrolling is
            // switched off.
            coinShop.SR = coinShop.gameObject.AddComponent<ScrollRect>();
            coinShop.SR.content = coinShop.root;
            coinShop.SR.vertical = false;
            El(cs, Loc("title", cs.transform, "coin_shop").gameObject);
            El(cs, coinShop.gameObject);
            El(cs, AnimBtn("back", cs.transform, "back", N.previous_group).gameObject);
            // The restore button is a plain Btn that calls the purchaser's RestorePurchases.
            El(cs, Btn("restore", cs.transform, "restore", g.shares.IAP.RestorePurchases).gameObject);
            El(cs, Coins(PL, cs.transform, true).gameObject);

            // ---------------------------------------------------------------- nui, store and ad messages, shares
            N.SHOPS.ALL.Add(soloLine);
            N.SHOPS.ALL.Add(p1Line);
            N.SHOPS.ALL.Add(p2Line);
            N.SHOPS.ALL.Add(bossLine);

            Purchaser iap = g.shares.IAP;
            // Each purchaser event shows a message through say with its own text ID.
            iap.fail_action.AddListener(() => say("store_fail"));
            iap.fail_purchase.AddListener(() => say("purchase_failed"));
            iap.cancel_action.AddListener(() => say("purchase_cancelled"));
            iap.restore_action.AddListener(() => say("restore_done"));
            iap.restore_fail_action.AddListener(() => say("restore_failed"));
            // The "ad_not_ready" message is hooked to the if_not_ready event of each entry
            // currently in rewardeds.
            foreach (ads._rewardeds r in g.shares.ADS.rewardeds)
                r.other_events.if_not_ready.AddListener(() => say("ad_not_ready"));

            // The shares are filled only after every object they point at has been built and
            // wired.
            G._shares S = g.shares;
            S.NUI = N;
            S.FADER = fader;
            S.CONTROL = control;
            S.TURNING = turning;
            S.CANVAS = canvas;
            S.GAME_SOLO = soloHud;
            S.GAME_PVP = pvpHud;
            S.LS = ls;
            S.add_coin_txt = addCoin;
            S.LOC = loc;
            S.NUIG_NEWBOSS = newBoss;
            S.NUIG_PHOTOS = photos;
            S.ABD = abd;
            S.GLOW = glowC.gameObject;
            S.NUIG_PAUSE = pause;
            S.BOSS_HOW2OPEN = how2open;
            S.unlock_new_char = unlock;
        }

        // ==================================================================== the two run-time templates

        /// <summary>One shop card (nuiH_shop_item_manager): nuiG_shop makes one per character group.</summary>
        static GameObject ShopCardPrefab()
        {
            // The card is built as a SceneKit prefab and used only as nui's template. Its parts
            // are wired in place and it is not parented under the Canvas.
            GameObject card = SceneKit.Prefab("card");
            RectTransform cardT = card.AddComponent<RectTransform>();
            nuiH_shop_item_manager m = card.AddComponent<nuiH_shop_item_manager>();
            m.thisRT = cardT;
            m.CG = card.AddComponent<CanvasGroup>();
            m.BTNanim = card.AddComponent<nuiH_button_anim>();
            m.BTNanim.CURVE = nuiH_button_anim._curve.shop_manager;
            m.BTNanim.sound_click = false;
            // The same colour image is stored twice, as the card's color transform and as
            // INFO.color.
            Image colorIm = Img("color", cardT, Color.white);
            m.color = colorIm.transform;
            m.INFO.color = colorIm;
            m.joystick = UI("joystick", cardT);
            // GRID_T and info are both the card's own transform, so the model, labels, ability,
            // suit and accept buttons are all direct or nested children of the card root.
            m.GRID_T = cardT;
            RectTransform info = cardT;
            m.MODEL_T = UI("model", m.GRID_T);
            m.model_root = UI("model_root", m.MODEL_T);
            m.turn_table = UI("turn_table", m.model_root);
            m.INFO.lable_color = Img("label_color", info, Color.black);
            m.INFO.name_GS = Loc("name", info);
            // These buttons get no listeners here. CardButtons adds them in Awake, so each copy of
            // the card is wired to its own manager.
            CardButtons wiring = card.AddComponent<CardButtons>();
            wiring.card = m;
            wiring.ability = Btn("ability", info, null);
            m.INFO.ability_ico = Img("icon", wiring.ability.transform, Color.white);
            m.INFO.ability_txt_GS = Loc("text", wiring.ability.transform);
            // Builds three suit buttons, suit0 to suit2. Each one's colour, icon, lock and
            // selected images are added to INFO's lists in the same order as wiring.suits, so
            // index n refers to one suit throughout.
            for (int i = 0; i < 3; i++)
            {
                Button suit = Btn("suit" + i, info, null);
                m.INFO.suit_btns.Add(suit);
                m.INFO.suit_colors.Add(Img("color", suit.transform, Color.white));
                m.INFO.ico.Add(Img("icon", suit.transform, Color.white));
                m.INFO.locks.Add(Img("lock", suit.transform, Color.black).gameObject);
                m.INFO.suit_selected.Add(Img("selected", suit.transform, Color.white).gameObject);
                wiring.suits.Add(suit);
            }
            Button accept = Btn("accept", cardT, null);
            wiring.accept = accept;
            m.ACCEPT.btn = accept;
            // The accept button's own Image is stored as ACCEPT.img and reused as FLIP.button.
            m.ACCEPT.img = accept.GetComponent<Image>();
            m.ACCEPT.btn_green = new Color(0.3f, 0.8f, 0.3f);
            m.ACCEPT.btn_blue = new Color(0.3f, 0.5f, 0.9f);
            m.ACCEPT.btn_grey = new Color(0.5f, 0.5f, 0.5f);
            // The accept button holds four localized state texts and two value labels.
            m.ACCEPT._select = Loc("select", accept.transform, "select").gameObject;
            m.ACCEPT._selected = Loc("selected", accept.transform, "selected").gameObject;
            m.ACCEPT._unavailable = Loc("unavailable", accept.transform, "unavailable").gameObject;
            m.ACCEPT._win = Loc("win", accept.transform, "win").gameObject;
            m.ACCEPT._purchaise_txt = Label("price", accept.transform, "", 45);
            // The price and key labels get an i2t_client, like the other value texts built here.
            m.ACCEPT._purchaise_txt.gameObject.AddComponent<i2t_client>().source_text = m.ACCEPT._purchaise_txt;
            m.ACCEPT._purchaise = m.ACCEPT._purchaise_txt.gameObject;
            m.ACCEPT._purchaiseRT = m.ACCEPT._purchaise_txt.rectTransform;
            m.ACCEPT._achieve_txt = Label("keys", accept.transform, "", 45);
            m.ACCEPT._achieve_txt.gameObject.AddComponent<i2t_client>().source_text = m.ACCEPT._achieve_txt;
            m.ACCEPT._achieve = m.ACCEPT._achieve_txt.gameObject;
            m.FLIP.MASK = Img("mask", cardT, Color.white);
            m.FLIP.border = Img("border", cardT, Color.white);
            m.FLIP.button = m.ACCEPT.img;
            // The two flipped sprites come from WorldSprite, while the normal mask and border are
            // plain white images on the card.
            m.FLIP.FMASK = WorldSprite("mask_flipped");
            m.FLIP.Fborder = WorldSprite("border_flipped");
            return card;
        }

        /// <summary>One coin-shop tile (nuiH_coinshop_item_manager): nuiG_coinshop makes one per G.COINSHOP entry.</summary>
        static GameObject CoinTilePrefab()
        {
            // Built as a SceneKit prefab like the card, and used only as nui's tile template.
            GameObject tile = SceneKit.Prefab("tile");
            RectTransform tileT = tile.AddComponent<RectTransform>();
            nuiH_coinshop_item_manager m = tile.AddComponent<nuiH_coinshop_item_manager>();
            m.thisRT = tileT;
            m.color = Img("color", tileT, Color.white).transform;
            m.root = UI("root", tileT);
            m.reward_txt = Label("reward", tileT, "", 50);
            m.reward_txt.gameObject.AddComponent<i2t_client>().source_text = m.reward_txt;
            Button buy = Btn("buy", tileT, null);
            m.BTN_purchase = buy.gameObject;
            // The price label starts with the text "?".
            m.purchase_cost = Label("price", buy.transform, "?", 40);
            Button ad = Btn("ad", tileT, "watch_ad");
            m.BTN_ads = ad.gameObject;
            // The ad button carries the blocker component, and the component is also stored as
            // BTN_blocker.
            m.BTN_blocker = ad.gameObject.AddComponent<nuiH_NOads_btn_blocker>();
            // The no_ads text is stored as the tile's promo object.
            m.promo = Loc("no_ads", tileT, "no_ads").gameObject;
            // both call press_purchase of the tile they sit on; a clone's listeners point at the clone's tile
            buy.onClick.AddListener(m.press_purchase);
            ad.onClick.AddListener(m.press_purchase);
            return tile;
        }

        // ==================================================================== screen parts

        /// <summary>A shop line: a ScrollRect whose content (root) holds one card per character group.</summary>
        static nuiG_shop ShopLine(string name, Transform parent, int player, bool bosses)
        {
            nuiG_shop line = UI<nuiG_shop>(name, parent);
            line.player = player;
            line.BOSS_list = bosses;
            // Only player 2 lines are flipped. Both the hero model and the info model follow the
            // same test.
            line.flip_hero_model = player == 2;
            line.INFO_MODEL_flip = player == 2;
            // root is the ScrollRect content and anchor is a sibling of it, both under the line.
            line.root = UI("root", line.transform);
            line.anchor = UI("anchor", line.transform);
            line.SR = line.gameObject.AddComponent<ScrollRect>();
            line.SR.content = line.root;
            // Vertical scrolling is switched off, so the line scrolls only sideways. ScrollRect's
            // horizontal flag keeps its default of true.
            line.SR.vertical = false;
            return line;
        }

        /// <summary>A full-screen tap panel with the finger hint (nuiH_control_helper, nuiH_finger).</summary>
        static Button TapPanel(string name, Transform parent, NUI_fader fader, UnityAction tap)
        {
            // The tap action is added as the button's only listener.
            Button panel = Btn(name, parent, null, tap);
            // The Image is made fully transparent rather than removed, so the Button keeps the
            // graphic it needs to receive touches.
            panel.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            nuiH_control_helper helper = panel.gameObject.AddComponent<nuiH_control_helper>();
            helper.FADER = fader;
            helper.A = panel.gameObject.AddComponent<Animation>();
            // The helper's animation clip is 2.5 long and plays once. The two finger times, 0.6
            // and 1.6, both fall inside it.
            helper.A.clip = new AnimationClip { name = "Take 001", length = 2.5f, wrapMode = WrapMode.Once };
            helper.finger_time.Add(0.6f);
            helper.finger_time.Add(1.6f);
            RectTransform hint = UI("hint", panel.transform);
            helper.GO = hint.gameObject;
            // The finger sits under a hint object held as helper.GO. The finger's hand image, its
            // transform and a point image are linked to nuiH_finger.
            nuiH_finger finger = UI<nuiH_finger>("finger", hint);
            finger.fingerIM = Img("hand", finger.transform, Color.white);
            finger.fingerT = finger.fingerIM.transform;
            finger.point = Img("point", finger.transform, Color.white).gameObject;
            helper.FINGER = finger;
            return panel;
        }

        /// <summary>The ability button of player <paramref name="player"/> (nuiH_ability: icon, charge bar, running bar).</summary>
        static nuiH_ability AbilityButton(string name, Transform parent, int player)
        {
            // The button is built without a label. Its click calls activate_ability on the
            // nuiH_ability added to the same object.
            Button b = Btn(name, parent, null);
            nuiH_ability a = b.gameObject.AddComponent<nuiH_ability>();
            a.player = player;
            a.BTN = b;
            a.BTN_im = b.GetComponent<Image>();
            b.onClick.AddListener(a.activate_ability);
            a.AB_im = Img("icon", b.transform, Color.white);
            a.AB_go1 = UI("charge", b.transform).gameObject;
            a.AB_mr1 = a.AB_go1.AddComponent<MeshRenderer>();
            // The charge and running renderers each get a new Material of their own, so the two
            // are never shared between buttons.
            a.AB_mr1.material = new Material();
            a.AB_go2 = UI("running", b.transform).gameObject;
            a.AB_mr2 = a.AB_go2.AddComponent<MeshRenderer>();
            a.AB_mr2.material = new Material();
            // The running bar starts hidden, while the charge bar stays active.
            a.AB_go2.SetActive(false);
            return a;
        }

        /// <summary>A coins text (player.coins_TXT, or keys_coins_TXT with the keys) with its icons.</summary>
        static Text Coins(player PL, Transform parent, bool withKeys)
        {
            Text t = Label("coins", parent, "", 40);
            // Overrides Label's default size: a 40-point label would otherwise be 600 × 80, and
            // here it becomes 400 × 60.
            t.rectTransform.sizeDelta = new Vector2(400, 60);
            t.gameObject.AddComponent<i2t_client>().source_text = t;
            // Each counter joins exactly one of player's two lists, chosen by withKeys.
            if (withKeys) PL.keys_coins_TXT.Add(t); else PL.coins_TXT.Add(t);
            return t;
        }

        // ==================================================================== small builders

        static TextAsset LangFile(string file) =>
            new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "lang", file)));

        /// <summary>
        /// Every UI object is created with a RectTransform from the start, so the cast on return
        /// holds.
        /// </summary>
        static RectTransform UI(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // The false flag keeps the new object's local position, rotation and scale as they are
            // instead of preserving its world placement. A null parent leaves the object at the
            // scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        /// <summary>
        /// The component is added to the new object, and the component is returned rather than its
        /// transform.
        /// </summary>
        static T UI<T>(string name, Transform parent) where T : Component => UI(name, parent).gameObject.AddComponent<T>();

        static Image Img(string name, Transform parent, Color color)
        {
            Image im = UI<Image>(name, parent);
            im.color = color;
            return im;
        }

        static Text Label(string name, Transform parent, string text, int size)
        {
            Text t = UI<Text>(name, parent);
            t.text = text;
            t.fontSize = size;
            // The rect is 600 wide and twice the font size tall: a 60-point label gets 600 × 120.
            t.rectTransform.sizeDelta = new Vector2(600, size * 2);
            return t;
        }

        /// <summary>A text that reads its language IDs (get_string).</summary>
        static get_string Loc(string name, Transform parent, params string[] ids)
        {
            // Every localized text is a 40-point Label. The text starts empty and get_string owns
            // what it shows.
            Text t = Label(name, parent, "", 40);
            get_string gs = t.gameObject.AddComponent<get_string>();
            // With no IDs passed, the list starts empty, as with messageText, which is filled
            // later through set_ID.
            gs.ID = new List<string>(ids);
            return gs;
        }

        static Button Btn(string name, Transform parent, string labelId, params UnityAction[] calls)
        {
            RectTransform t = UI(name, parent);
            // The Image is added before the Button so the Button sits on an object that already
            // has a graphic.
            t.gameObject.AddComponent<Image>();
            Button b = t.gameObject.AddComponent<Button>();
            // A null label ID skips the label. Callers then add their own children, such as price,
            // icon or on/off texts.
            if (labelId != null) Loc("label", t, labelId);
            // Listeners are added in argument order, and a UnityEvent invokes them in that order.
            foreach (UnityAction c in calls) b.onClick.AddListener(c);
            return b;
        }

        /// <summary>A button that bounces and clicks (nuiH_button_anim) before its calls.</summary>
        static Button AnimBtn(string name, Transform parent, string labelId, params UnityAction[] calls)
        {
            // The base Btn is given no calls, so anim.press is the first listener and the caller's
            // calls follow it.
            Button b = Btn(name, parent, labelId);
            nuiH_button_anim anim = b.gameObject.AddComponent<nuiH_button_anim>();
            b.onClick.AddListener(anim.press);
            foreach (UnityAction c in calls) b.onClick.AddListener(c);
            return b;
        }

        static nui_group Group(Transform canvas, string name, nui_group._pause_control pause)
        {
            nui_group gr = UI<nui_group>(name, canvas);
            // Sets the pause mode given by the caller and returns the group, with no elements yet.
            gr.pause_control = pause;
            return gr;
        }

        /// <summary>Makes <paramref name="go"/> one of the group's elements: hidden until the group shows.</summary>
        static void El(nui_group gr, GameObject go)
        {
            // Appends to the group's element list, so the order of El calls is the list order.
            gr.nui_elements.Add(go);
            // Hides the object once it is registered. An object passed to El in two groups, as
            // with the rank table, is simply listed in both.
            go.SetActive(false);
        }

        /// <summary>A nui_part that only counts its phase (no move, scale or turn) unless told otherwise.</summary>
        static void Still(nui_part p, float speed)
        {
            p.speed = speed;
            // All three channels are switched off and every curve is reset to a flat (0,0) key. A
            // caller that turns a channel back on also sets that channel's curve.
            p.ignore_move = p.ignore_scale = p.ignore_angle = true;
            p.Xmove = Curve(0, 0); p.Ymove = Curve(0, 0);
            p.Xscale = Curve(0, 0); p.Yscale = Curve(0, 0);
            p.angle = Curve(0, 0);
        }

        /// <summary>A curve from (time, value) pairs.</summary>
        static AnimationCurve Curve(params float[] tv)
        {
            // Integer division pairs the values: six values give three keys. An odd trailing value
            // is dropped, and an empty call gives a curve with no keys.
            var keys = new Keyframe[tv.Length / 2];
            // Even positions are times and odd positions are values: Curve(0, 0, 1, 120) becomes
            // the keys (0,0) and (1,120).
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
            return new AnimationCurve(keys);
        }

        static i2t_prefs._ico Icon(string name, string ch, Color color)
        {
            // Builds one icon template per character: a RectTransform with a coloured Image. The
            // template is stored in the returned _ico together with its character and the flags
            // hide_latter, font_size_depends and a 1.2 font-size multiplier.
            GameObject ico = SceneKit.Prefab(name);
            ico.AddComponent<RectTransform>();
            ico.AddComponent<Image>().color = color;
            return new i2t_prefs._ico { prefab = ico, target_char = ch, hide_latter = true, font_size_depends = true, font_size_multiplay = 1.2f };
        }
    }

    // ======================================================================== host parts playing the editor's part

    /// <summary>
    /// The shop card's inspector listeners: in Unity the card prefab's buttons call its own nuiH_shop_item_manager, and a clone's
    /// buttons call the clone's. Each clone wires its own buttons when it wakes.
    /// </summary>
    public class CardButtons : MonoBehaviour
    {
        /// <summary>
        /// The four fields are set on the template in ShopCardPrefab before any copy exists. Awake
        /// reads them, so they must be assigned before the object wakes.
        /// </summary>
        public nuiH_shop_item_manager card;
        public Button accept;
        public Button ability;
        public List<Button> suits = new List<Button>();

        /// <summary>
        /// Wires the listeners at wake-up, so each clone adds them to its own buttons. On the
        /// inactive template nothing is wired until it wakes.
        /// </summary>
        void Awake()
        {
            accept.onClick.AddListener(card.select_this);
            ability.onClick.AddListener(card.show_description);
            for (int i = 0; i < suits.Count; i++)
            {
                // Index copy for the lambda: without it every suit button would call select_suit
                // with suits.Count, which is 3 on the card.
                int n = i;
                suits[i].onClick.AddListener(() => card.select_suit(n));
            }
        }
    }

    /// <summary>
    /// The chest's "chest_animation" clip events: the sounds as the lid opens, the prize text, then fin_animation at the end.
    /// The engine's Animator only keeps its state and time, so the clip's events are played from here.
    /// </summary>
    public class ChestAnimationEvents : MonoBehaviour
    {
        public nuiH_chest_progress chest;
        public Animator anim;
        /// <summary>
        /// Holds the clip time seen on the previous frame, and -1 when nothing has been seen, so
        /// each event time fires only once on each pass through the clip.
        /// </summary>
        float last = -1f;

        void LateUpdate()
        {
            // Outside the chest_animation state the tracker resets to -1, so a later play fires
            // all three events again from the start.
            if (anim.playingState != "chest_animation") { last = -1f; return; }
            float t = anim.playingTime;
            // A time lower than the last one means the clip restarted. Resetting to -1 lets the
            // events fire again.
            if (t < last) last = -1f;
            // Each test fires when the clip time crosses its mark between two frames. At 0.35 then
            // 0.45, only the 0.4 event fires. A single jump from 0.3 to 1.6 fires all three in
            // order within one frame.
            if (last < 0.4f && t >= 0.4f) chest.open_chest_sounds();
            if (last < 0.7f && t >= 0.7f) chest.add_coin_txt();
            if (last < 1.5f && t >= 1.5f) chest.fin_animation();
            last = t;
        }
    }
}
