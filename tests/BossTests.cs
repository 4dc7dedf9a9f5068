// The solo boss: it appears with the "boss_test" queue, drops bomb queues, takes hearts, dies for its score,
// and the next one comes; its bombs crash the rider.
using System.Collections.Generic;
using System.Linq;
using DevToDev;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Taps the rider toward a z: one frame a call, a tap when it heads away (a turn takes ~0.3 s).</summary>
    sealed class Steer
    {
        readonly Play p;
        readonly bike me;
        float lastZ;
        int cool;

        public Steer(Play p, bike me) { this.p = p; this.me = me; lastZ = me.transform.position.z; }

        public void Frame(float z)
        {
            p.Session.Execute("wait 0.0167");
            float now = me.transform.position.z, vz = now - lastZ;
            lastZ = now;
            if (cool > 0) cool--;
            else if (Mathf.Abs(z - now) > 0.4f && (z - now) * vz < 0) { p.Session.Execute("click Canvas/GAME_SOLO/tap"); cool = 25; }
        }
    }

    public class BossTests
    {
        // The run on the boss_test queue, with the game's own debug values set before the solo menu assigns the queue.
        static bike Ride(Play p, bool god, int fromBoss = 0, bool autokill = false, params string[] queue)
        {
            p.Do("wait 1.5");
            if (queue.Length > 0) G.MAP.build_map_queues.Find(q => q.name == "boss_test").queue = new List<string>(queue);
            G.DBG.boss_test = true;
            G.DBG.god = god;
            G.DBG.start_from_boss = fromBoss;
            G.DBG.autokill_boss = autokill;
            p.Do("click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap");
            return G.PL.players[0];
        }

        // the catchable kind shows no mesh of its own: the player bomb rides with it (bomb_soloboss.prepare_bomb)
        static bool Takeble(bomb_soloboss x) => !x.root.activeSelf;

        [Fact]
        public void BossFromAppearanceToKill()
        {
            using var p = new Play();
            bike me = Ride(p, god: true), boss = G.MAP.OBJS.SOLO_BOSS;
            bomb b = G.MAP.OBJS.BOMB;
            p.Do("wait 0.5");
            Assert.Contains("boss=0:riding", p.Session.State());
            Assert.Equal("BOSS 1", G.MAP.GROUND_txt.text);

            var steer = new Steer(p, me);
            bool dropped = false, caught = false;
            float lastAm = boss.angle_move;
            for (int f = 0; f < 60 * 40 && boss.RBmoto.isKinematic; f++)
            {
                dropped |= G.MAP.OBJS.SOLOBOMBS.Any(x => x.gameObject.activeSelf);
                float am = boss.angle_move, turn = am != lastAm ? Mathf.Sign(am - lastAm) : Mathf.Sign(am);
                lastAm = am;
                if (b.owner != me)
                {
                    // ride to the player bomb the queue carries (it falls where the rider was), else keep to the middle
                    steer.Frame(b.enabled && b.transform.position.x > me.transform.position.x ? b.transform.position.z : 0);
                    continue;
                }
                caught = true;
                // Aiming (bomb.cs): the arrow sweeps ±50° once the rider is on the middle line; a tap throws it at 14/s
                // along the arrow. Tap when its line meets where the boss will be (it turns at 142°/s, and off the lava).
                float z = me.transform.position.z, dx = boss.transform.position.x - me.transform.position.x;
                float yaw = b.arrow.eulerAngles.y, pz = boss.transform.position.z;
                if (yaw > 180) yaw -= 360;
                float t = dx / (14f * Mathf.Cos(yaw * Mathf.Deg2Rad));
                for (float u = 0; u < t; u += 1 / 60f)
                {
                    if (Mathf.Abs(pz) > G.MAP.LAVA.border - 1.5f) turn = Mathf.Sign(pz);
                    am = Mathf.Clamp(am + turn * 142f / 60f, -45, 45);
                    pz -= am / 45f * 5f / 60f;
                }
                float hz = z - 14f * Mathf.Sin(yaw * Mathf.Deg2Rad) * t;
                p.Session.Execute(Mathf.Abs(z) < 0.15f && b.bomb_phase > 0.06f && Mathf.Abs(hz - pz) < 0.5f ? "click Canvas/GAME_SOLO/tap" : "wait 0.0167");
            }
            Assert.True(dropped, "the boss dropped bombs");
            Assert.True(caught, "the rider caught the player bomb");
            Assert.Contains("boss=0:crashed", p.Session.State());
            Assert.Equal(G.GAME.BOSS_SCORES[0], G.decod(me.score));
            Assert.Contains("event Arcade kill boss: level=1", Analytics.Events);

            // once the player bomb is gone the queue goes on: the next, harder boss appears
            for (int f = 0; f < 60 * 15 && !(G.MAP.cur_boss == 1 && boss.RBmoto.isKinematic); f++) steer.Frame(0);
            Assert.Contains("boss=1:riding", p.Session.State());
            Assert.Equal("BOSS 2", G.MAP.GROUND_txt.text);
        }

        // An entry that ends hands the next one its first step (map.build_map): a boss entry after a bomb entry
        // still brings its boss once the bomb is left behind.
        [Fact]
        public void ABossEntryAfterABombEntryBringsItsBoss()
        {
            using var p = new Play();
            Ride(p, god: true, queue: new[] { "bomb_pvp", "boss1", "turn" });
            for (int f = 0; f < 60 * 20 && !G.MAP.OBJS.SOLO_BOSS.gameObject.activeSelf; f++) p.Session.Execute("wait 0.0167");
            Assert.Contains("boss=0:riding", p.Session.State());
            Assert.Equal("BOSS 1", G.MAP.GROUND_txt.text);
        }

        [Fact]
        public void HeartsAbsorbHitsThenTheKillGivesTheLastTableScore()
        {
            // boss 31: always 3 hearts (bike.set_SOLOBOSS); autokill_boss bangs it each frame once it drops bombs
            using var p = new Play();
            bike me = Ride(p, god: true, fromBoss: 30, autokill: true), boss = G.MAP.OBJS.SOLO_BOSS;
            p.Do("wait 0.1");
            Assert.Equal(3, boss.HEARTS.Count);
            var scores = new List<int>();
            for (int f = 0; f < 60 * 10 && boss.RBmoto.isKinematic; f++)
            {
                p.Session.Execute("wait 0.0167");
                int s = G.decod(me.score);
                if (scores.Count == 0 || scores[^1] != s) scores.Add(s);
            }
            // a heart per bang for hit_soloboss (10), then the kill for the table's last score (boss 31 is past its end)
            Assert.Equal(new[] { 0, 10, 20, 30, 30 + G.GAME.BOSS_SCORES[^1] }, scores);
            Assert.Empty(boss.HEARTS);
            Assert.Contains("event Arcade kill boss: level=31", Analytics.Events);
        }

        [Fact]
        public void EachQueueEndsWithThePlayerBombAndHoldsItsMegabombs()
        {
            using var p = new Play();
            Ride(p, god: true, fromBoss: 30);
            soloboss sb = G.MAP.OBJS.SOLO_BOSS.SOLOBOSS;
            var queue = new List<bomb_soloboss>();
            int cur = G.MAP.OBJS.CUR_SOLOBOMB;
            for (int f = 0; f < 60 * 20 && queue.Count < sb.max_queue_length; f++)
            {
                p.Session.Execute("wait 0.0167");
                if (G.MAP.OBJS.CUR_SOLOBOMB == cur) continue;
                cur = G.MAP.OBJS.CUR_SOLOBOMB;
                queue.Add(G.MAP.OBJS.SOLOBOMBS[cur]);
                Assert.True(G.MAP.OBJS.SOLO_BOSS.RBmoto.isKinematic && sb.dropping);
            }
            Assert.Equal(sb.max_queue_length, queue.Count);
            Assert.Equal(new[] { true }, queue.Select(Takeble).Skip(queue.Count - 1));
            Assert.DoesNotContain(queue.Take(queue.Count - 1), Takeble);
            Assert.False(queue[^1].megabomb);
            Assert.Equal(sb.megabombs_count, queue.Count(x => x.megabomb));
            Assert.True(G.MAP.OBJS.BOMB.enabled, "the player bomb rides with the last one");
        }

        [Fact]
        public void ABossBombThatReachesTheRiderCrashesIt()
        {
            using var p = new Play();
            bike me = Ride(p, god: false);
            var steer = new Steer(p, me);
            string state = "";
            for (int f = 0; f < 60 * 20 && me.RBmoto.isKinematic; f++)
            {
                // ride under the falling boss bombs (not the catchable one), else keep off the lava
                var fall = G.MAP.OBJS.SOLOBOMBS.Where(x => x.gameObject.activeSelf && !Takeble(x) && x.transform.position.x > me.transform.position.x);
                steer.Frame(fall.Any() ? fall.OrderBy(x => x.transform.position.x).First().transform.position.z : 0);
                state = p.Session.State();
            }
            Assert.Contains("riders=skull_1:0:crashed", state);
            Assert.Contains(Analytics.Events, e => e.StartsWith("event death: reason=bomb"));
        }
    }
}
