// Pause, back to menu, the exit confirm, the sound and music switches, the language switch.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own Play on a fresh data folder; Restart keeps that folder, so whatever
    /// the game saved is read back by the new session.
    /// </summary>
    public class MenuTests
    {

        [Fact]
        public void PauseStopsTheRunResumeGoesOnAndMenuEndsIt()
        {
            using var p = new Play();
            // The tap starts the rider, and the half second after it has the ride under way before
            // pause is pressed.
            p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/play", "wait 2",
                 "click Canvas/GAME_SOLO/tap", "wait 0.5");
            Assert.Contains("screen: PAUSE", p.Do("click Canvas/GAME_SOLO/pause"));
            Assert.Contains("timeScale=0 riders=skull_1:0:riding", p.Session.State());
            // Taken while time is stopped: a whole second of waiting must leave the camera and the
            // rider exactly where they were.
            Vector3 cam = G.camT.position, rider = G.PL.players[0].transform.position;
            p.Do("wait 1");
            Assert.Equal(cam, G.camT.position);
            Assert.Equal(rider, G.PL.players[0].transform.position);

            // GAME_SOLO unpauses 0.3 s after it shows again (delay_unpause), then the ride goes on
            Assert.Contains("screen: GAME_SOLO", p.Do("click Canvas/PAUSE/resume"));
            Assert.Equal(0f, Time.timeScale);
            p.Do("wait 0.5");
            Assert.Equal(1f, Time.timeScale);
            p.Do("wait 0.5");
            // The camera follows the rider, so more than one unit of progress in half a second
            // shows the ride really goes on; the message gives both x values on failure.
            Assert.True(G.camT.position.x > cam.x + 1, G.camT.position.x + " from " + cam.x);

            // back to menu ends the solo run through its end steps (score 0: none) to the solo menu
            p.Do("click Canvas/GAME_SOLO/pause");
            Assert.Contains("screen: SOLOMOD_menu", p.Do("click Canvas/PAUSE/menu", "wait 1"));
            // Leaving through the pause menu sets time running again, so the solo menu is not left
            // frozen.
            Assert.Contains("timeScale=1", p.Session.State());
        }

        [Fact]
        public void BackToMenuLeavesTheDuelForTheSelectScreen()
        {
            using var p = new Play();
            // Player 1 takes the first card and player 2 the first boss; the two seconds let
            // GAME_PVP place both riders.
            p.Do("wait 1.5", "click Canvas/main_menu/duel", "wait 1", "click Canvas/PVP_select_player/p1/root/card(Clone)/accept",
                 "click Canvas/PVP_select_player/right/boss", "wait 0.5", "click Canvas/PVP_select_player/right/bosses/root/card(Clone)/accept", "wait 2");
            Assert.Equal(2, G.PL.players.Count);
            p.Do("click Canvas/GAME_PVP/pause");
            Assert.Contains("timeScale=0", p.Session.State());
            Assert.Contains("screen: PVP_select_player", p.Do("click Canvas/PAUSE/menu", "wait 1"));
            Assert.Contains("timeScale=1 riders=", p.Session.State());
            // The pause menu's exit empties the riders list, so the next duel starts from no
            // riders.
            Assert.Empty(G.PL.players);
        }

        [Fact]
        public void EscapeOpensAndClosesTheExitConfirmAndYesQuits()
        {
            using var p = new Play();
            p.Do("wait 1.5");
            // Escape toggles the confirm: the first press opens it and stops time, the second
            // closes it and restarts time.
            Assert.Contains("screen: EXIT_CONFIRM", p.Do("key Escape"));
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("screen: main_menu", p.Do("key Escape"));
            Assert.Equal(1f, Time.timeScale);
            // The menu's exit button opens the same confirm, and "no" returns to the main menu.
            p.Do("click Canvas/main_menu/exit");
            Assert.Contains("screen: main_menu", p.Do("click Canvas/EXIT_CONFIRM/no"));
            // Escape only opens it from the menus, the pause and the games, not from the coin shop
            p.Do("click Canvas/main_menu/coin_shop", "key Escape");
            Assert.Equal("COIN_SHOP", G.NUI.cur_group);

            // Back on the main menu, Escape opens the confirm again, and "yes" stops the session.
            p.Do("click Canvas/COIN_SHOP/back", "key Escape");
            string o = p.Do("click Canvas/EXIT_CONFIRM/yes", "wait 1");
            Assert.Contains("app: quit", o);
            Assert.False(p.Session.Running);
        }

        [Fact]
        public void SoundAndMusicSwitchedOffStayOffAfterARestart()
        {
            using var p = new Play();
            // Both switches are turned off in one session; the checks after the restart see only
            // what was saved.
            p.Do("wait 1.5", "click Canvas/main_menu/sound", "click Canvas/main_menu/music");
            p.Restart();
            p.Do("wait 1.5");
            Assert.False(G.GAME.audio.enable_sound);
            Assert.False(G.GAME.audio.enable_music);
            // Music off is applied as zero volume; each switch shows its off icon and hides its on
            // icon.
            Assert.Equal(0f, G.GAME.audio.MusicSource.volume);
            Assert.True(G.GAME.audio.audio_nui.sound_off.activeInHierarchy && !G.GAME.audio.audio_nui.sound_on.activeSelf);
            Assert.True(G.GAME.audio.audio_nui.music_off.activeInHierarchy && !G.GAME.audio.audio_nui.music_on.activeSelf);
            // with sound off a click plays nothing
            p.Do("click Canvas/main_menu/ranks");
            Assert.DoesNotContain(G.GAME.audio.Asource, s => s.isPlaying);

            p.Do("click Canvas/LOCAL_SCORE/back", "click Canvas/main_menu/music");
            // Switching music back on restores the configured music_volume, not a fixed level.
            Assert.Equal(G.GAME.audio.music_volume, G.GAME.audio.MusicSource.volume);
            p.Restart();
            p.Do("wait 1.5");
            Assert.True(G.GAME.audio.enable_music);
            Assert.False(G.GAME.audio.enable_sound);
        }

        [Fact]
        public void LanguageSwitchChangesTheTextsReportsAndSurvivesARestart()
        {
            using var p = new Play();
            p.Do("wait 1.5");
            Assert.Equal("SOLO", Play.TextAt("Canvas/main_menu/solo/label"));
            // One click turns English into Russian, both in a label already on screen and in
            // strings looked up by key.
            p.Do("click Canvas/main_menu/language");
            Assert.Equal("СОЛО", Play.TextAt("Canvas/main_menu/solo/label"));
            Assert.Equal("Выйти из игры?", G.LOC.find_string("exit_question"));

            // the report comes 3 s after the last switch, once, with the language chosen last
            p.Do("wait 2", "click Canvas/main_menu/language", "wait 2.9");
            Assert.Equal("SOLO", Play.TextAt("Canvas/main_menu/solo/label"));
            // The second switch came 2 s after the first, so the first one's report, due 3 s after
            // it, was dropped; 2.9 s after the second switch nothing is sent, and 0.2 s more
            // passes its 3 s mark.
            Assert.DoesNotContain(DevToDev.Analytics.Events, e => e.Contains("Language switch"));
            Assert.Contains("devtodev: event Language switch: selected language=English", p.Do("wait 0.2"));
            Assert.Single(DevToDev.Analytics.Events, e => e.Contains("Language switch"));

            // The restart comes before this switch's report is due, yet the label shows the choice
            // kept, so it is saved at the switch itself.
            p.Do("click Canvas/main_menu/language");
            p.Restart();
            p.Do("wait 1.5");
            Assert.Equal("СОЛО", Play.TextAt("Canvas/main_menu/solo/label"));
        }

        [Fact]
        public void FirstStartFollowsTheSystemLanguageAndKeepsIt()
        {
            using var p = new Play();
            // Set before the first wait, which is when the game runs its start-up.
            Application.SetSystemLanguage(SystemLanguage.Russian);
            p.Do("wait 1.5");
            // Index 1 goes with the Russian texts checked next.
            Assert.Equal(1, G.LOC.selected_lang);
            Assert.Equal("СОЛО", Play.TextAt("Canvas/main_menu/solo/label"));
            // the restart's system language is English again, the choice made on the first start stays
            p.Restart();
            p.Do("wait 1.5");
            Assert.Equal("СОЛО", Play.TextAt("Canvas/main_menu/solo/label"));
        }
    }
}
