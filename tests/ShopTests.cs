// The character shop: shop lines and cards on the solo menu and the duel screen; buying, selecting, locks, slots.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        const string Solo = "Canvas/SOLOMOD_menu/shop/root/";
        const string Sel = "Canvas/PVP_select_player/";

        /// <summary>The solo menu with the given coins and keys, its line dragged to card N (1 = skull, 2 = pumpkin, 3 = ghost, 4 = witch).</summary>
        static Play SoloShop(int coins, int keys, int card)
        {
            var p = new Play();
            p.Do("wait 1.5");
            G.PL.coins = G.cod(coins); // set-up: earning coins and keys by play takes minutes
            G.PL.keys = G.cod(keys);
            p.Do("click Canvas/main_menu/solo", "wait 1");
            if (card > 1) p.Do("drag Canvas/SOLOMOD_menu/shop " + (-600 * (card - 1)) + " 0", "wait 0.5");
            return p;
        }

        static string Card(int n) => Solo + (n > 1 ? "card(Clone)#" + n : "card(Clone)") + "/";

        [Fact]
        public void BuysAndSelectsARiderThenItAndAFreeChoiceSurviveRestarts()
        {
            using var p = SoloShop(500, 0, 2);
            var buttons = p.Session.Buttons();
            Assert.Contains(Card(2) + "accept", buttons);
            Assert.DoesNotContain(Card(1) + "ability", buttons); // only the centred card takes taps
            Assert.Contains("150", Play.TextAt(Card(2) + "accept/price"));

            p.Do("click " + Card(2) + "accept", "wait 0.3");
            Assert.Equal(350, G.decod(G.PL.coins));
            Assert.True(G.GAME.get_CHAR("pumpkin_1").opened);
            Assert.True(Play.At("HUD/unlock").activeSelf);
            Assert.Contains("event Character purchase: character=PUMPKIN, sum=150 coins, source=arcade", DevToDev.Analytics.Events);

            p.Do("click HUD/unlock/close", "click " + Card(2) + "accept", "wait 0.2"); // the cloud copy is written a frame later
            Assert.Equal("pumpkin_1", G.PL.cur_player);
            Assert.True(Play.At(Card(2) + "accept/selected").activeSelf);

            p.Restart();
            p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1");
            Assert.Equal("pumpkin_1", G.PL.cur_player);
            Assert.Equal(350, G.decod(G.PL.coins));
            Assert.Equal("2/14", Play.TextAt("Canvas/SOLOMOD_menu/shop_count"));
            Assert.Equal("pumpkin_1", G.PL.players[0].name);
            // The line opens on the chosen rider; back to the free skull_1.
            p.Do("drag Canvas/SOLOMOD_menu/shop 600 0", "wait 0.5", "click " + Card(1) + "accept", "wait 0.2");
            Assert.Equal("skull_1", G.PL.cur_player);

            p.Restart();
            p.Do("wait 1.5");
            Assert.Equal("skull_1", G.PL.cur_player);
        }

        [Theory]
        [InlineData(2, 150, 0, true, 0, 0)]     // pumpkin_1 for exactly its 150 coins
        [InlineData(2, 149, 5, false, 149, 5)]  // one coin short: the coin shop opens, keys do not pay coin prices
        [InlineData(4, 0, 1, true, 0, 0)]       // witch_1 for its one key
        [InlineData(4, 500, 0, false, 500, 0)]  // a key lock is never paid in coins: the coin shop opens, from the side
        public void PriceIsTakenOnlyWhenItCanBePaid(int card, int coins, int keys, bool opens, int coinsLeft, int keysLeft)
        {
            using var p = SoloShop(coins, keys, card);
            string name = card == 2 ? "pumpkin_1" : "witch_1";
            string o = p.Do("click " + Card(card) + "accept", "wait 0.3");
            Assert.Equal(opens, G.GAME.get_CHAR(name).opened);
            Assert.Equal(coinsLeft, G.decod(G.PL.coins));
            Assert.Equal(keysLeft, G.decod(G.PL.keys));
            Assert.Equal(opens, Play.At("HUD/unlock").activeSelf);
            Assert.Equal(opens ? "SOLOMOD_menu" : "COIN_SHOP", G.NUI.cur_group);
            if (!opens)
            {
                Assert.Contains("event Store open: source=arcade purchase", o);
                // Short of keys the coin shop's line starts from the other side.
                Assert.Equal(card == 4, Play.At("Canvas/COIN_SHOP/shop/root").transform.localPosition.x < 0);
            }
        }

        [Fact]
        public void WinLockAndBaseFirstLocksSpendNothing()
        {
            using var p = SoloShop(500, 5, 3);
            // ghost_1 is won by beating a boss: the button says so and opens the how-to-open panel.
            Assert.True(Play.At(Card(3) + "accept/win").activeSelf);
            p.Do("click " + Card(3) + "accept");
            Assert.True(Play.At("HUD/how_to_open").activeSelf);
            Assert.False(G.GAME.get_CHAR("ghost_1").opened);
            Assert.Equal("SOLOMOD_menu", G.NUI.cur_group);
            p.Do("click HUD/how_to_open/close");

            // A suit beyond the base needs the base first: pumpkin_2 cannot be bought while pumpkin_1 is closed.
            p.Do("drag Canvas/SOLOMOD_menu/shop 600 0", "wait 0.5", "click " + Card(2) + "suit1");
            Assert.DoesNotContain(Card(2) + "accept", p.Session.Buttons());
            Assert.Contains("®", Play.TextAt(Card(2) + "accept/price"));
            Assert.Equal(500, G.decod(G.PL.coins));
            Assert.Equal(5, G.decod(G.PL.keys));
        }

        [Fact]
        public void DuelSlotsCannotTakeTheSameRider()
        {
            using var p = new Play();
            p.Do("wait 1.5", "click Canvas/main_menu/duel", "wait 1.5", "click " + Sel + "p1/root/card(Clone)/accept",
                "click " + Sel + "right/human", "wait 0.5");
            Assert.Equal("skull_1", G.PL.cur_players[0]);
            Assert.True(Play.At(Sel + "p1/root/card(Clone)/accept/selected").activeSelf);
            Assert.True(Play.At(Sel + "right/p2/root/card(Clone)/accept/unavailable").activeSelf);
            string o = p.Do("click " + Sel + "right/p2/root/card(Clone)/accept");
            Assert.Contains("is not interactable", o);
            Assert.Equal("", G.PL.cur_players[1]);
            Assert.Equal("PVP_select_player", G.NUI.cur_group);

            // The solo choice is its own slot: the duel picks leave it alone.
            Assert.Equal("skull_1", G.PL.cur_player);
        }
    }
}
