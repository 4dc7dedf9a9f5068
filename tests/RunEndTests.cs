// The end of a solo run, screen by screen, as nui.next_game_solo_dead walks it.
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RunEndTests
    {
        static int Coins => G.decod(G.PL.coins);
        static nuiG_extra_life Offer => GameObject.Find("EXTRALIFE").transform.Find("offer").GetComponent<nuiG_extra_life>();

        /// <summary>
        /// A ride without steering, into the lava (started from the main menu, the solo menu, or already riding).
        /// The run is then made to have reached x with the given score (set directly: riding that far takes minutes).
        /// </summary>
        static string EndRun(Play p, float x, int score = 0, string from = "main")
        {
            string o = from == "main" ? Ride.Start(p) : from == "menu" ? p.Do("click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap") : "";
            o += Ride.UntilCrash(p);
            G.camT.position = new Vector3(x, 0, 0);
            Ride.Rider.score = G.cod(score);
            return o + p.Do("wait 2");
        }

        /// <summary>Waits for the way back to the solo menu, passing the photo offer if it comes.</summary>
        static string BackToMenu(Play p)
        {
            int from = p.Out.GetStringBuilder().Length;
            for (int i = 0; i < 40 && p.Session.Screen != "SOLOMOD_menu"; i++)
                p.Session.Execute(p.Session.Screen == "PHOTOS_OFFER" ? "click Canvas/PHOTOS_OFFER/skip" : "wait 0.25");
            p.Session.Execute("wait 1");
            return p.Out.ToString().Substring(from);
        }

        [Fact]
        public void ARunEndWalksItsScreensAndTheNewBestSurvivesARestart()
        {
            using var p = new Play();
            Assert.Contains("screen: EXTRALIFE", EndRun(p, 80, 140));
            int c0 = Coins;
            string o = "";
            for (int i = 0; i < 6; i++) o += p.Do("click Canvas/EXTRALIFE/skip"); // each takes a second off the 5
            o += p.Do("wait 0.1");
            Assert.Contains("screen: NEW_BEST", o);
            Assert.Contains("playgames: score 140 reported", o);
            Assert.Contains("best=140", p.Session.State());

            // the rank marker climbs from rank 0 to the rank of 140, paying the two ranks passed (25 and 50 coins)
            Assert.Contains("screen: LOCAL_SCORE_MAIN", p.Do("wait 3"));
            p.Do("wait 4");
            Assert.Equal(c0 + 75, Coins);
            o = p.Do("click Canvas/LOCAL_SCORE_MAIN/next", "wait 2");
            Assert.Contains("screen: SCORE_CHEST", o);
            Assert.Contains("chest=100/100", p.Session.State()); // 140 fills the first chest of 100

            o = p.Do("click Canvas/SCORE_CHEST/next", "wait 2") + BackToMenu(p);
            Assert.Contains("devtodev: event Golden chest open: size=100", o);
            Assert.Equal(c0 + 75 + 50, Coins);
            Assert.Matches("screen=SOLOMOD_menu .*chest=0/200", p.Session.State()); // back, with the next chest

            p.Restart();
            p.Do("wait 1.5");
            Assert.Contains($"coins={c0 + 125} keys=0 best=140", p.Session.State());
        }

        [Theory]
        [InlineData(60f, 0, false)]
        [InlineData(80f, 0, true)]
        [InlineData(80f, 2, false)]
        public void TheExtraLifeIsOfferedOnlyPastX75WithFewerThanTwoUsed(float x, int used, bool offered)
        {
            using var p = new Play();
            Ride.Start(p);
            Ride.Rider.EXTRALIFES = used; // as if revived before
            Assert.Equal(offered, EndRun(p, x, 0, "").Contains("screen: EXTRALIFE"));
        }

        // Coins (at the extra_life_1 cost) or the rewarded ad revive the rider where it fell; the second offer costs
        // extra_life_2 and has no ad. Too few coins open the coin shop instead.
        [Theory]
        [InlineData("coins", 150, "GAME_SOLO", 50)]
        [InlineData("ad", 0, "GAME_SOLO", 0)]
        [InlineData("coins", 50, "COIN_SHOP", 50)]
        public void AnExtraLifeBoughtOrWatchedRevivesTheRider(string button, int coins, string screen, int coinsAfter)
        {
            using var p = new Play();
            p.Do("wait 12"); // the ad stand-in has its first rewarded video ready 11 s after the start
            G.PL.coins = G.cod(coins); // set directly: earning them takes several runs
            Assert.Contains("screen: EXTRALIFE", EndRun(p, 80));
            Assert.EndsWith(" 100", Offer.cost.text); // the extra_life_1 cost
            string o = p.Do("click Canvas/EXTRALIFE/" + button, "wait 0.5");
            Assert.Contains("screen: " + screen, o);
            Assert.Equal(coinsAfter, Coins);
            bool revived = screen == "GAME_SOLO";
            Assert.Equal(revived, Ride.Rider.RBmoto.isKinematic);
            if (!revived) return;
            if (button == "ad") Assert.Contains("ads: rewarded video plays", o);
            Assert.Equal(1, Ride.Rider.EXTRALIFES);

            p.Do("click Canvas/GAME_SOLO/tap");
            Assert.Contains("screen: EXTRALIFE", EndRun(p, 80, 0, ""));
            Assert.EndsWith(" 250", Offer.cost.text); // the extra_life_2 cost
            Assert.DoesNotContain("Canvas/EXTRALIFE/ad", p.Do("buttons"));
        }

        // The run score fills the chest: a small gain is only kept; a full chest opens for coins and the next, bigger
        // chest comes, or, on the key turn (chest_key 0, while locked riders still need keys), for a key.
        [Theory]
        [InlineData(0, 10, 3, false, 0, 0, "10/100")]
        [InlineData(60, 12, 3, false, 0, 0, "72/100")]   // 72 of 100 is not yet past 75 percent
        [InlineData(90, 20, 1, true, 50, 0, "0/200")]
        [InlineData(90, 20, 0, true, 0, 1, "0/100")]
        public void TheChestFillsAndOpensForCoinsOrAKey(int chest, int score, int chestKey, bool shown, int coins, int keys, string after)
        {
            using var p = new Play();
            p.Do("wait 1.5");
            G.PL.chest_score = G.cod(chest); // set directly: filling a chest takes several runs
            G.PL.chest_key = chestKey;
            int c0 = Coins;
            Assert.Equal(shown, (EndRun(p, 10, score) + p.Do("wait 4")).Contains("screen: SCORE_CHEST"));
            if (shown) p.Do("wait 1", "click Canvas/SCORE_CHEST/next", "wait 2");
            BackToMenu(p);
            Assert.Equal(c0 + coins, Coins);
            Assert.Equal(keys, G.decod(G.PL.keys));
            Assert.Contains("chest=" + after, p.Session.State());
            Assert.Equal(shown ? (chestKey + 3) % 4 : chestKey, G.PL.chest_key);
        }

        // show_intsAD on the way back to the menu: an ad when the game counter runs out and the ad is ready, then the
        // time cooldown holds the next; a run left from the pause menu asks "now", which the first launch's session
        // refuses and the second allows.
        [Fact]
        public void InterstitialsFollowTheGameCountTheCooldownAndTheSession()
        {
            using var p = new Play();
            p.Do("wait 6"); // with the run, past the 11 s the ad stand-in takes to have its first interstitial ready
            G.PL.intsAD_culldown = 1; // set directly: as if the session's other runs were played
            Assert.Contains("ads: interstitial plays", EndRun(p, 10) + BackToMenu(p));
            Assert.Equal(G.PL.intsAD_sessions[0].max_culldown, G.PL.intsAD_culldown);

            G.PL.intsAD_culldown = 1;
            Assert.DoesNotContain("interstitial plays", EndRun(p, 10, 0, "menu") + BackToMenu(p)); // time cooldown
            Assert.Equal(0, G.PL.intsAD_culldown);

            string[] abort = { "click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap", "wait 1",
                "click Canvas/GAME_SOLO/pause", "click Canvas/PAUSE/menu" };
            G.PL.intsAD_time_culldown = 0; // the cooldown over
            Assert.DoesNotContain("interstitial plays", p.Do(abort) + BackToMenu(p));
            p.Restart();
            p.Do("wait 9", "click Canvas/main_menu/solo", "wait 1");
            Assert.Contains("ads: interstitial plays", p.Do(abort) + BackToMenu(p));
            Assert.Contains("log: show_interstitital >now", p.Out.ToString());
        }
    }
}
