// The start, through the host's scenes and loop.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        // The load screen fades into GAME and its main menu; what a first session saved (the sound switch, the
        // language, and coins and a best written through save_load) is there again after a restart.
        [Fact]
        public void TheStartShowsTheMainMenuWithTheSavedValues()
        {
            using var p = new Play();
            Assert.Equal("load_screen", p.Session.Screen);
            Assert.DoesNotContain("screen: main_menu", p.Do("wait 0.5"));
            string o = p.Do("wait 1", "buttons");
            Assert.Contains("screen: main_menu", o);
            Assert.Contains("Canvas/main_menu/solo", o);

            p.Do("click Canvas/main_menu/sound", "click Canvas/main_menu/language", "wait 0.5");
            G.PL.coins = G.cod(321); // set directly, as runs would have left them, and saved the game's way
            G.PL.best = G.cod(77);
            G.SL.save_progress();
            G.SL.save_coins_and_keys();

            p.Restart();
            Assert.Contains("screen: main_menu", p.Do("wait 1.5"));
            Assert.StartsWith("state: screen=main_menu coins=321 keys=0 best=77 ", p.Session.State());
            Text coins = GameObject.Find("Canvas").transform.Find("main_menu/coins").GetComponent<Text>();
            Assert.EndsWith(" 321", coins.text);
            Assert.False(G.GAME.audio.enable_sound);
            Assert.True(G.GAME.audio.enable_music);
            Assert.Equal(1, G.LOC.selected_lang);
            Assert.DoesNotContain("Exception", p.Out.ToString());
        }
    }
}
