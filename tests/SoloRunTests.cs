// A solo run, from the solo menu to the crash.
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Solo-run steps shared with RunEndTests.</summary>
    static class Ride
    {
        public static bike Rider => G.PL.players[0];

        /// <summary>Main menu, solo menu, play, and the first tap that starts the ride.</summary>
        public static string Start(Play p) =>
            p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap");

        /// <summary>Runs frames until the rider has crashed (at most the given time); returns what was printed.</summary>
        public static string UntilCrash(Play p, float seconds = 10)
        {
            int from = p.Out.GetStringBuilder().Length;
            for (float t = 0; t < seconds && Rider.RBmoto.isKinematic; t += 0.05f) p.Session.Execute("wait 0.05");
            return p.Out.ToString().Substring(from);
        }

        /// <summary>Puts an obstacle (or pickup) on the rider's diagonal, the given distance ahead.</summary>
        public static void Ahead(Transform t, float d) =>
            t.position = Rider.transform.position + new Vector3(d, 0, -Mathf.Sign(Rider.angle_move) * d);
    }

    public class SoloRunTests
    {
        [Fact]
        public void ARunFromTheSoloMenuScoresUntilACrashEndsIt()
        {
            using var p = new Play();
            Assert.Contains("screen: SOLOMOD_menu", p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1"));
            var menu = GameObject.Find("SOLOMOD_menu").GetComponent<nuiG_SOLOMOD_menu>();
            Assert.Equal("BEST\n<size=25>0</size>", menu.best_txt.text);
            Assert.Matches("^1/[0-9]+$", menu.shop_indicator.text);

            string o = p.Do("click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap", "wait 1");
            Assert.Contains("devtodev: event Arcade game start", o);
            // a tap switches the side: the rider's drift across the track turns round
            float z0 = Ride.Rider.transform.position.z;
            p.Do("click Canvas/GAME_SOLO/tap", "wait 1");
            float z1 = Ride.Rider.transform.position.z;
            Assert.True(z0 > 0 && z1 < z0);

            // a player's steering: a tap (at most every 0.5 s) when the rider heads away from the track ahead
            float last = 0;
            for (float t = 0; t < 40 && Ride.Rider.RBmoto.isKinematic; t += 0.1f)
            {
                p.Session.Execute("wait 0.1");
                float z = Ride.Rider.transform.position.z, way = G.MAP.get_way_zad(Ride.Rider.transform.position.x + 3.5f).x;
                if (t - last > 0.5f && (way < z - 0.5f && Ride.Rider.angle_move < 0 || way > z + 0.5f && Ride.Rider.angle_move > 0))
                {
                    p.Session.Execute("click Canvas/GAME_SOLO/tap");
                    last = t;
                }
            }
            string st = p.Session.State();
            Assert.Contains(":crashed", st);
            int score = G.decod(Ride.Rider.score);
            Assert.True(score > 0, st);
            Assert.Equal(score.ToString(), G.GAME_SOLO.score.text);
            // the camera moved on and the "solo" queue built its blocks: entries done, decor placed along the track
            Assert.True(G.camT.position.x > 20 && G.MAP.build_map_queue_state > 0);
            Assert.Contains(G.MAP.color_themes, th => th.decors.T.Exists(d => d.transform.position.x > 10));

            Assert.Contains("devtodev: event death", p.Out.ToString());
            Assert.Contains("screen: ", p.Do("wait 3")); // the run ends: on to the end screens
            Assert.NotEqual("GAME_SOLO", p.Session.Screen);
            Assert.DoesNotContain("Exception", p.Out.ToString());
        }

        // Walls, cactus and trees crash the rider (a tree falls over); RunEndTests' runs end in the lava.
        [Theory]
        [InlineData("wall", "wall")]
        [InlineData("cactus", "cactus")]
        [InlineData("forest", "tree")]
        public void ObstaclesCrashTheRider(string obstacle, string reason)
        {
            using var p = new Play();
            Ride.Start(p);
            p.Do("wait 1.2"); // past the first second of grace after the start
            Transform ob = obstacle == "forest" ? G.MAP.color_themes[0].decors.T[0].transform
                : G.MAP.OBJS.universal.Find(u => u.name == obstacle).transform;
            ob.gameObject.SetActive(true);
            Ride.Ahead(ob, 1.2f);

            string o = Ride.UntilCrash(p, 5);
            Assert.Contains("devtodev: event death: reason=" + reason, o);
            Assert.False(Ride.Rider.RBmoto.isKinematic);
            if (obstacle == "forest") Assert.True(ob.GetComponent<tree>().force > 0);
        }

        // A heart on the track follows the rider and takes the next crash in its place; a megabomb box is counted on screen.
        [Fact]
        public void PickedUpHeartsAbsorbACrashAndMegabombsAreCounted()
        {
            using var p = new Play();
            Ride.Start(p);
            p.Do("wait 1.2");
            G.MAP.add_heart3d(Ride.Rider.transform.position + new Vector3(0.5f, 0, 0));
            G.MAP.OBJS.megabomb.show(Ride.Rider.transform.position + new Vector3(0.5f, 0, 0));
            p.Do("wait 0.2");
            Assert.Single(Ride.Rider.HEARTS);
            Assert.Equal(1, Ride.Rider.megabomb);
            Assert.Equal("1", G.GAME_SOLO.megabomb_txt.text);

            Ride.Ahead(G.MAP.OBJS.universal.Find(u => u.name == "wall").transform, 1.2f);
            p.Do("wait 0.5");
            Assert.True(Ride.Rider.RBmoto.isKinematic);
            Assert.Empty(Ride.Rider.HEARTS);
            Assert.Contains(":riding", p.Session.State());
        }

        // Five skeletons in a row: one point each and a bonus of 5 on the fifth.
        [Fact]
        public void SkeletonsDieForScoreWithAComboBonus()
        {
            using var p = new Play();
            Ride.Start(p);
            p.Do("wait 1.2");
            int c0 = G.decod(G.PL.coins);
            for (int i = 0; i < 5; i++)
            {
                Transform sk = G.MAP.OBJS.skeletons[i];
                sk.gameObject.SetActive(true);
                Ride.Ahead(sk, 1 + 0.4f * i);
            }
            p.Do("wait 1");
            Assert.Equal(10, G.decod(Ride.Rider.score));
            Assert.Equal("10", G.GAME_SOLO.score.text);
            Assert.All(G.MAP.OBJS.skeletons.GetRange(0, 5), s => Assert.False(s.gameObject.activeSelf));
            // the coins they drop lie in the rider's way: taken for the run and the player
            Assert.Equal(5, Ride.Rider.coins);
            Assert.Equal(c0 + 5, G.decod(G.PL.coins));
        }

        // Space swaps the duel's leader (player.pos_players); a solo rider has no rival to ram and rides on.
        [Fact]
        public void SpaceInASoloRunLeavesTheRideGoing()
        {
            using var p = new Play();
            Ride.Start(p);
            string o = p.Do("wait 0.3", "key Space", "wait 0.5");
            Assert.DoesNotContain("Exception", o);
            Assert.Contains("riders=skull_1:0:riding", p.Session.State());
        }

        // Picking another rider in the solo shop (bought with coins) and pressing play rides that rider.
        [Fact]
        public void TheRiderPickedInTheSoloShopIsTheOneThatRides()
        {
            using var p = new Play();
            p.Do("wait 1.5");
            G.PL.coins = G.cod(500); // set directly: earning 500 coins would take many runs
            p.Do("click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/shop/root/card(Clone)/suit1",
                "click Canvas/SOLOMOD_menu/shop/root/card(Clone)/accept", "wait 0.5", "click HUD/unlock/close",
                "click Canvas/SOLOMOD_menu/shop/root/card(Clone)/accept");
            Assert.Equal("skull_2", G.PL.cur_player);
            p.Do("click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap", "wait 0.5");
            Assert.Single(G.PL.players);
            Assert.Equal("skull_2", Ride.Rider.name);
            Assert.True(G.camT.position.x > 0 && Ride.Rider.RBmoto.isKinematic);
        }
    }
}
