// The duel: riders picked on PVP_select_player, GAME_PVP with two riders, the goal rule, PVP_WINNER, boss unlocks.
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DuelTests
    {
        const string Sel = "Canvas/PVP_select_player/";
        const string Pvp = "Canvas/GAME_PVP/";
        const string Win = "Canvas/PVP_WINNER/winner/";

        /// <summary>Opens the duel screen; player 1 takes skull_1, player 2 the boss reaper_1 or (human) pumpkin_1.</summary>
        static string StartDuel(Play p, bool bot)
        {
            string s = p.Do("wait 1.5");
            // A second open rider for player 2 (buying one is ShopTests' job).
            if (!bot) G.GAME.get_CHAR("pumpkin_1").opened = true;
            s += p.Do("click Canvas/main_menu/duel", "wait 1.5", "click " + Sel + "p1/root/card(Clone)/accept");
            if (bot)
                return s + p.Do("click " + Sel + "right/boss", "wait 0.5", "click " + Sel + "right/bosses/root/card(Clone)/accept", "wait 1.5");
            return s + p.Do("click " + Sel + "right/human", "wait 0.5", "drag " + Sel + "right/p2 -600 0", "wait 0.5",
                "click " + Sel + "right/p2/root/card(Clone)#2/accept", "wait 1.5");
        }

        [Fact]
        public void DuelOfTwoPlayersPlaysToItsWinner()
        {
            using var p = new Play();
            StartDuel(p, bot: false);
            Assert.Matches("riders=skull_1:0:riding:z=[-0-9.]+:way=[-0-9.]+,pumpkin_1:0:riding:z=", p.Session.State());
            bike a = G.PL.players[0], b = G.PL.players[1];
            Assert.False(b.BOT);

            // The first tap starts both; then each panel steers only its own rider.
            p.Do("click " + Pvp + "control/P1", "wait 0.5");
            float aMove = a.angle_move, bMove = b.angle_move;
            p.Do("click " + Pvp + "control/P1");
            Assert.True(a.angle_move > aMove + 1 && b.angle_move == bMove, "P1 steers rider 1 only");
            p.Do("click " + Pvp + "control/P2");
            Assert.True(b.angle_move > bMove + 1, "P2 steers rider 2");

            // Side by side, Space swaps the lead and rider 1 rams rider 2 on the way: kill_rival (30) takes it past the goal.
            p.Do("wait 0.7");
            a.score = G.cod(280); // the 300 goal by play would take minutes of crashes
            string o = p.Do("key Space", "wait 0.6");
            Assert.Equal(310, G.decod(a.score));
            Assert.False(b.RBmoto.isKinematic);
            Assert.Contains("outcome=victory", o);
            Assert.Same(a, G.GAME_PVP.winner);

            // Time slows to a stop, then PVP_WINNER counts the scores up and crowns rider 1.
            o = p.Do("wait 1.3", "wait 3");
            Assert.Contains("screen: PVP_WINNER", o);
            Assert.Equal("310", Play.TextAt(Win + "p1/score/text"));
            Assert.True(Play.At(Win + "p1/crown").activeSelf);
            Assert.False(Play.At(Win + "p2/crown").activeSelf);
            p.Do("click Canvas/PVP_WINNER/next", "wait 1.5");
            if (G.NUI.cur_group == "PHOTOS_OFFER") p.Do("click Canvas/PHOTOS_OFFER/skip", "wait 1.5");
            Assert.Equal("PVP_select_player", G.NUI.cur_group);
            Assert.Empty(G.PL.players);
        }

        [Fact]
        public void BeatingABossBotUnlocksItsRiderForGood()
        {
            using var p = new Play();
            StartDuel(p, bot: true);
            Assert.True(G.PL.players[1].BOT);
            Assert.False(G.GAME.get_CHAR("ghost_1").opened);
            p.Do("click " + Pvp + "control/P1", "wait 0.2");
            G.PL.players[0].score = G.cod(300); // a won duel by play would take minutes
            string o = p.Do("wait 1.3", "wait 3", "click Canvas/PVP_WINNER/next", "wait 0.5");
            Assert.Contains("screen: PVP_NEW_BOSS", o);
            Assert.True(G.GAME.get_CHAR("reaper_1").winned);
            Assert.True(G.GAME.get_CHAR("ghost_1").opened);   // the first rider whose win_char is reaper_1
            Assert.False(G.GAME.get_CHAR("ghost_2").opened);  // won by demon_1
            Assert.Equal(G.LOC.find_string("ghost"), G.NUIG_NEWBOSS.name.text);
            o = p.Do("click Canvas/PVP_NEW_BOSS/next", "wait 1.5");
            Assert.Contains("screen: PVP_select_player", o);

            p.Restart();
            p.Do("wait 1.5");
            Assert.True(G.GAME.get_CHAR("reaper_1").winned);
            Assert.True(G.GAME.get_CHAR("ghost_1").opened);
            Assert.False(G.GAME.get_CHAR("demon_1").opened);
        }

        // A bot has no panel: its ability button is neither shown nor pressable, even charged.
        [Fact]
        public void TheBotsAbilityButtonIsNotThePlayers()
        {
            using var p = new Play();
            StartDuel(p, bot: true);
            G.PL.players[0].ABILITY_PHASE = G.PL.players[1].ABILITY_PHASE = 1;
            string buttons = p.Do("wait 0.1", "buttons");
            Assert.Contains(Pvp + "control/P1/ability1", buttons);
            Assert.DoesNotContain("ability2", buttons);
        }

        [Fact]
        public void TieAtTheGoalPlaysOnUntilOneLeadsThenScoresFreeze()
        {
            using var p = new Play();
            StartDuel(p, bot: false);
            bike a = G.PL.players[0], b = G.PL.players[1];
            // Riders stand still until the first tap, so nothing else scores meanwhile.
            a.score = b.score = G.cod(320);
            string o = p.Do("wait 0.5");
            Assert.Null(G.GAME_PVP.winner);
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("Duel start", o);

            b.add_score(10); // as a bomb hit on rider 1 would
            o = p.Do("wait 0.1");
            Assert.Same(b, G.GAME_PVP.winner);
            Assert.Contains("outcome=defeat", o);
            a.add_score(50);
            Assert.Equal(320, G.decod(a.score)); // frozen once the winner is known
            o = p.Do("wait 1.3", "wait 3");
            Assert.Contains("screen: PVP_WINNER", o);
            Assert.True(Play.At(Win + "p2/crown").activeSelf);
            Assert.False(Play.At(Win + "p1/crown").activeSelf);
        }

        [Fact]
        public void BackClearsPlayer2sPickThenGoesToTheMenu()
        {
            using var p = new Play();
            p.Do("wait 1.5", "click Canvas/main_menu/duel", "wait 1.5", "click " + Sel + "right/human", "wait 0.5",
                "click " + Sel + "right/p2/root/card(Clone)/accept");
            Assert.Equal("skull_1", G.PL.cur_players[1]);
            Assert.DoesNotContain(Sel + "p1/root/card(Clone)/accept", p.Session.Buttons()); // player 2 has it

            p.Do("click " + Sel + "back");
            Assert.Equal("", G.PL.cur_players[1]);
            var buttons = p.Session.Buttons();
            Assert.Contains(Sel + "right/human", buttons);
            Assert.Contains(Sel + "p1/root/card(Clone)/accept", buttons);
            Assert.Equal("PVP_select_player", G.NUI.cur_group);

            Assert.Contains("screen: main_menu", p.Do("click " + Sel + "back", "wait 0.2"));
        }

        [Fact]
        public void AThrownBombThatReachesTheRivalScoresOnIt()
        {
            using var p = new Play();
            StartDuel(p, bot: false);
            bike a = G.PL.players[0], b = G.PL.players[1];
            p.Do("click " + Pvp + "control/P1", "wait 1.1");
            bomb bo = G.MAP.OBJS.BOMB;   // set-up: the duel bomb at rider 1 (its block comes ~10 s in)
            bo.reset_bomb();
            bo.gameObject.SetActive(true);
            bo.transform.position = a.transform.position + new Vector3(0.5f, 0, 0);
            int s = 0;
            // Rider 1 throws when its swinging arrow points ahead; the rival is held on the bomb's line.
            for (int f = 0; f < 400 && b.RBmoto.isKinematic; f++)
            {
                b.transform.position = new Vector3(b.transform.position.x, 0, a.BOMB ? 0 : bo.transform.position.z);
                if (a.BOMB && bo.bomb_phase > 0.06f && Mathf.Abs(Mathf.Sin(bo.bomb_phase * 30)) < 0.15f)
                {
                    s = G.decod(a.score);
                    p.Do("click " + Pvp + "control/P1");
                }
                p.Session.Execute("wait 0.0167");
            }
            Assert.Same(a, bo.old_owner);
            Assert.False(b.RBmoto.isKinematic);
            Assert.True(a.RBmoto.isKinematic);   // spared by its throw cooldown
            Assert.InRange(G.decod(a.score) - s, 30, 35);  // kill_rival (+ a skeleton on the way)
        }

        [Fact]
        public void BotCatchesAimsAndThrowsAMegabomb()
        {
            using var p = new Play();
            StartDuel(p, bot: true);
            p.Do("click " + Pvp + "control/P1", "wait 0.5");
            bike bot = G.PL.players[1];
            bomb bo = G.MAP.OBJS.BOMB;
            // Set-up: a megabomb in stock and the duel bomb just ahead of the bot (the "bomb_pvp" block comes ~10 s in).
            bot.megabomb = 1;
            bo.reset_bomb();
            bo.gameObject.SetActive(true);
            bo.transform.position = bot.transform.position + new Vector3(0.8f, 0, 0);
            p.Do("wait 0.2");
            Assert.Same(bo, bot.BOMB);
            Assert.True(bo.megabomb);
            Assert.Equal(0, bot.megabomb);

            for (int i = 0; i < 40 && bot.BOMB; i++) p.Do("wait 0.1");
            Assert.Null(bot.BOMB);
            Assert.Same(bot, bo.old_owner);   // thrown by the bot, not burst in its hands
            Assert.True(bo.enabled);
            p.Do("wait 1.1");
            Assert.False(bo.enabled);         // burst at the end of its flight
            Assert.Equal(-20f, bo.transform.position.x);
        }
    }
}
