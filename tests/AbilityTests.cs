// Abilities: charged by scoring, started by the ability button or the activator pickup, each kind's effect,
// ended after the level's duration.
using System.Linq;
using DevToDev;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AbilityTests
    {
        // A solo run with the rider of a group (opened as the shop would: buying it by play takes minutes), standing
        // before the first tap. use_hotkeys is the game's own debug: Keypad0 scores 1000, LeftShift starts the ability.
        static bike Ready(Play p, int group, string rider, int suits = 1, bool god = false)
        {
            p.Do("wait 1.5");
            G.DBG.use_hotkeys = true;
            G.DBG.god = god;
            for (int i = 0; i < suits; i++) G.GAME.CHARS[group].CHARS[i].opened = true;
            G.PL.cur_player = rider;
            p.Do("click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/play", "wait 2");
            return G.PL.players[0];
        }

        static Vector3 Put(Transform t, Vector3 at)
        {
            t.position = at;
            t.gameObject.SetActive(true);
            return at;
        }

        [Fact]
        public void ShieldFromTheButtonKeepsTheRiderUpAndEndsOnTime()
        {
            using var p = new Play();
            bike me = Ready(p, 0, "skull_1");
            ability_bike_link abl = me.ABILITY_ABL;
            p.Do("click Canvas/GAME_SOLO/tap", "wait 0.2");
            Assert.Contains("is not interactable", p.Do("click Canvas/GAME_SOLO/ability"));
            p.Do("key Keypad0");                                   // +1000 fills half (50% a gain at most)
            Assert.Equal(0.5f, me.ABILITY_PHASE, 3);
            Assert.Contains("is not interactable", p.Do("click Canvas/GAME_SOLO/ability"));
            p.Do("key Keypad0", "wait 0.1");
            Assert.Contains("event Сharacter skill activation: ability=shield", p.Do("click Canvas/GAME_SOLO/ability"));
            Assert.True(abl.gameObject.activeSelf);
            Assert.Contains("is not interactable", p.Do("click Canvas/GAME_SOLO/ability"));

            // no steering: the rider runs into the lava in ~1.5 s, and the shield bounces it back for its 5 s
            Assert.Matches("riders=skull_1:[0-9]+:riding", p.Do("wait 4.8", "state"));
            Assert.True(abl.gameObject.activeSelf);
            Assert.False(abl.transform.GetChild(0).gameObject.activeSelf);     // blinking: 0.2 s left
            p.Do("wait 0.3");
            Assert.False(abl.gameObject.activeSelf);
            Assert.Equal(0f, me.ABILITY_PHASE);
            Assert.Matches("riders=skull_1:[0-9]+:crashed", p.Do("wait 4", "state"));
        }

        [Fact]
        public void TheActivatorPickupStartsItForTheLevelsDuration()
        {
            // level 2 (two suits open): 7 s
            using var p = new Play();
            bike me = Ready(p, 0, "skull_1", suits: 2, god: true);
            p.Do("click Canvas/GAME_SOLO/tap", "key Keypad0", "key Keypad0");
            var steer = new Steer(p, me);
            int f = 0;
            for (; f < 60 * 20 && !me.ABILITY_ABL.gameObject.activeSelf; f++)
            {
                Transform act = G.MAP.OBJS.ability_activator.FirstOrDefault(a => a.gameObject.activeSelf && a.position.x > me.transform.position.x);
                steer.Frame(act ? act.position.z : 0);
            }
            Assert.True(me.ABILITY_ABL.gameObject.activeSelf, "picked up");
            Assert.Contains(G.MAP.OBJS.ability_activator, a => a.gameObject.activeSelf && (a.position - me.transform.position).magnitude < 1.5f);
            p.Do("wait 6.9");
            Assert.True(me.ABILITY_ABL.gameObject.activeSelf);
            p.Do("wait 0.2");
            Assert.False(me.ABILITY_ABL.gameObject.activeSelf);
        }

        [Fact]
        public void SpinnerHitsWhatItsBladesReach()
        {
            using var p = new Play();
            bike me = Ready(p, 1, "pumpkin_1");
            p.Do("key LeftShift", "wait 0.5");                     // blades up to speed; the rider stands still
            Vector3 c = me.transform.position;                      // blades reach 2 from the rider, its own touch 1
            Transform sk = G.MAP.OBJS.skeletons[0];
            Put(sk, c + new Vector3(0, 0.6f, 1.5f));
            ice ic = G.MAP.color_themes[2].decors.T[0].GetComponent<ice>();
            Put(ic.transform, c + new Vector3(0, 0, -1.5f));
            tree tr = G.MAP.color_themes[0].decors.T[0].GetComponent<tree>();
            Put(tr.transform, c + new Vector3(-1.5f, 0, 0));
            tumbleweed tw = G.MAP.color_themes[1].decors.T[0].GetComponent<tumbleweed>();
            Put(tw.transform, c + new Vector3(-1.1f, 0, 1.1f));
            Rigidbody cactus = G.MAP.color_themes[3].decors.T[0].GetComponent<Rigidbody>();
            Put(cactus.transform, c + new Vector3(-1.1f, 0, -1.1f));
            bomb_soloboss bomb = G.MAP.get_bomb_soloboss();         // a boss bomb falling just ahead of the rider
            bomb.prepare_bomb(c + new Vector3(1.5f, 0.8f, 0), false, false);
            bomb.drop(c.z);
            p.Do("wait 1.2");

            Assert.False(sk.gameObject.activeSelf);
            Assert.Equal(1, G.decod(me.score));
            Assert.True(ic.dead > 0, "ice broken");
            Assert.True(tr.force > 0, "tree knocked");
            Assert.True(tw.veloc_go.magnitude > 0, "tumbleweed rolled");
            Assert.True(cactus.velocity.magnitude > 1, "decor pushed");
            Assert.True(Mathf.Abs(bomb.transform.position.z - c.z) > 2, "bomb knocked toward the lava");
        }

        [Theory]
        [InlineData(2, "ghost_1")]   // copter: aims at the nearest skeleton within 8
        [InlineData(3, "witch_1")]   // cannon: shoots straight ahead
        public void GunsShootSkeletons(int group, string rider)
        {
            using var p = new Play();
            bike me = Ready(p, group, rider);
            p.Do("key LeftShift", "wait 1");
            Transform gun = me.ABILITY_ABL.transform, sk = G.MAP.OBJS.skeletons[0];
            Put(sk, new Vector3(gun.position.x + 4, 0.6f, gun.position.z));
            p.Do("wait 1.5");
            Assert.False(sk.gameObject.activeSelf);
            Assert.Equal(1, G.decod(me.score));
        }

        [Fact]
        public void CopterHitsTheBossForItsHeartsAndBonus()
        {
            // boss 31 has 3 hearts; each bullet hit takes one for hit_soloboss (10) + hit_soloboss_by_copter (5)
            using var p = new Play();
            p.Do("wait 1.5");
            G.DBG.boss_test = true;
            G.DBG.start_from_boss = 30;
            bike me = Ready(p, 2, "ghost_1", god: true);
            bike boss = G.MAP.OBJS.SOLO_BOSS;
            p.Do("click Canvas/GAME_SOLO/tap", "wait 2", "key LeftShift", "wait 4.9");
            Assert.InRange(boss.HEARTS.Count, 0, 2);
            Assert.Equal((3 - boss.HEARTS.Count) * 15, G.decod(me.score));
        }

        [Fact]
        public void MagnetPullsCoinsHeartsAndCatchableBombs()
        {
            using var p = new Play();
            bike me = Ready(p, 6, "vampire_1");
            p.Do("key LeftShift", "wait 0.5");
            Vector3 c = me.transform.position;
            Transform sk = G.MAP.OBJS.skeletons[0];
            Put(sk, c + new Vector3(6, 0.6f, 0));
            sk.GetComponent<skeleton>().kill(Vector3.right);        // its coin drops 6 ahead
            heart3d heart = G.MAP.add_heart3d(c + new Vector3(5, 0, 2));
            G.MAP.get_bomb_soloboss().prepare_bomb(c + new Vector3(4, 0.8f, 3), true, false);   // hovering boss bombs
            bomb_soloboss plain = G.MAP.get_bomb_soloboss();
            plain.prepare_bomb(c + new Vector3(4, 0.8f, -3), false, false);
            p.Do("wait 2");
            Assert.Equal(1, me.coins);
            Assert.Equal(new[] { heart }, me.HEARTS);
            Assert.Same(G.MAP.OBJS.BOMB, me.BOMB);   // the catchable one pulled into its hands
            Assert.Equal(c.z - 3, plain.transform.position.z, 2);
        }

        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 0)]   // megabomb_range widens the 1.25 burst, and it hits twice
        public void MegabombBurstsWiderAndHitsTwice(bool mega, int heartsLeft)
        {
            using var p = new Play();
            bike me = Ready(p, 0, "skull_1");
            G.MAP.add_heart3d(me.transform.position);
            G.MAP.add_heart3d(me.transform.position);
            p.Do("click Canvas/GAME_SOLO/tap");
            var steer = new Steer(p, me);
            for (int f = 0; f < 70; f++) steer.Frame(0);   // till the start's invulnerability is over
            Vector3 c = me.transform.position;              // a boss bomb bursting 2.5 aside
            bomb_soloboss b = G.MAP.get_bomb_soloboss();
            b.prepare_bomb(c + new Vector3(0.3f, 0, 2.5f), false, mega);
            b.drop(c.z + 2.5f);
            p.Do("wait 0.05");
            Assert.Equal(heartsLeft, me.HEARTS.Count);
        }

        // A duel of a and b picked directly (the select screen is DuelTests' path), both charged, standing still.
        static (bike, bike) Duel(Play p, string a, string b)
        {
            p.Do("wait 1.5");
            G.GAME.get_CHAR(a).opened = G.GAME.get_CHAR(b).opened = true;
            G.PL.cur_players[0] = a;
            G.PL.cur_players[1] = b;
            G.FADER.show_group("GAME_PVP");
            p.Do("wait 1.5");
            G.PL.players[0].ABILITY_PHASE = G.PL.players[1].ABILITY_PHASE = 1;
            p.Do("wait 0.1");
            return (G.PL.players[0], G.PL.players[1]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]   // the rival's shield, from its button ability2, keeps the blades off
        public void SpinnerCutsThePassingRivalUnlessShielded(bool shield)
        {
            using var p = new Play();
            var (me, rival) = Duel(p, "pumpkin_1", "skull_1");
            p.Do("click Canvas/GAME_PVP/control/P1/ability1");
            if (shield) p.Do("click Canvas/GAME_PVP/control/P2/ability2");
            Assert.Equal(shield, rival.ABILITY_ABL.gameObject.activeSelf);
            // Space makes rider 1 pass rider 2, put 1.5 aside: in the blades' reach (2), out of a ram's (1).
            rival.transform.position = me.transform.position + new Vector3(5, 0, 1.5f);
            p.Do("key Space", "wait 1");
            Assert.True(me.ABILITY_ABL.gameObject.activeSelf);
            Assert.Equal(shield, rival.RBmoto.isKinematic);
        }

        [Theory]
        [InlineData("ghost_1", "skull_1", 0)]   // player 1's copter, at the rival ahead
        [InlineData("skull_1", "witch_1", 1)]   // player 2's cannon, back at the rival behind
        public void GunsHitTheRivalFor100(string a, string b, int shooter)
        {
            using var p = new Play();
            Duel(p, a, b);
            bike me = G.PL.players[shooter], rival = G.PL.players[1 - shooter];
            Transform bullet = me.ABILITY_ABL.gameObject.GetComponentsInChildren<abltH_bullet>(true)[0].transform;
            // Both held on the centre line (steering two by taps is flaky), the rival on the flying bullet's line.
            void Frames(int n)
            {
                for (int f = 0; f < n && rival.RBmoto.isKinematic; f++)
                {
                    me.transform.position = new Vector3(me.transform.position.x, 0, 0);
                    rival.transform.position = new Vector3(rival.transform.position.x, 0, bullet.gameObject.activeInHierarchy ? bullet.position.z : 0);
                    p.Session.Execute("wait 0.0167");
                }
            }
            p.Do("click Canvas/GAME_PVP/control/P1");
            Frames(66);
            int s = G.decod(me.score);
            p.Do("click Canvas/GAME_PVP/control/P" + (shooter + 1) + "/ability" + (shooter + 1));
            Frames(180);
            Assert.False(rival.RBmoto.isKinematic);
            Assert.Equal(100, G.decod(me.score) - s);
        }

        [Theory]
        [InlineData(4, "zombie_1", 6.5f, 1000)]   // speed_up
        [InlineData(5, "mummy_1", 3.5f, 1000)]    // speed_down
        [InlineData(7, "devil_1", 5f, 2000)]      // scoreX2
        public void SpeedAndScoreChange(int group, string rider, float speed, int score)
        {
            using var p = new Play();
            bike me = Ready(p, group, rider, god: true);
            p.Do("click Canvas/GAME_SOLO/tap", "wait 1", "key LeftShift", "wait 2");
            for (int run = 0; run < 2; run++)                       // while it runs, then once it has ended: 5 and plain score
            {
                float x = G.camT.position.x;
                p.Do("wait 1");
                Assert.Equal(run == 0 ? speed : 5f, (G.camT.position.x - x) / 1f, 1);
                int s = G.decod(me.score);
                p.Do("key Keypad0");
                Assert.Equal(run == 0 ? score : 1000, G.decod(me.score) - s);
                p.Do("wait 4");
            }
        }

        [Fact]
        public void ShopCardAndDescriptionShowTheLevelsDurations()
        {
            using var p = new Play();
            p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1");
            string card = Play.TextAt("Canvas/SOLOMOD_menu/shop/root/card(Clone)/ability/text");
            Assert.StartsWith("SHIELD lvl1\n", card);               // one suit open: level 1, 5 s
            Assert.EndsWith("(5 sec)", card);
            p.Do("click Canvas/SOLOMOD_menu/shop/root/card(Clone)/ability");
            string info = Play.TextAt("HUD/ability_info/text");
            Assert.StartsWith("SHIELD\n", info);
            Assert.EndsWith("lvl1 - 5 sec\nlvl2 - 7 sec\nlvl3 - 9 sec", info);
            p.Do("click HUD/ability_info/close");
            Assert.False(G.ABD.gameObject.activeSelf);
        }
    }
}
