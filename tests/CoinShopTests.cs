// The coin shop, store purchases and rewarded ads, played through the host.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CoinShopTests
    {
        const string Tiles = "Canvas/COIN_SHOP/shop/root/";

        static string Message()
        {
            GameObject m = GameObject.Find("message");
            return m ? m.transform.Find("text").GetComponent<Text>().text : null;
        }

        [Fact]
        public void ApprovedNoAdsPurchase_GrantsItsCoinsAndSavesNoAds()
        {
            using var p = new Play();
            p.Do("wait 1.5", "click Canvas/main_menu/coin_shop", "wait 1");
            Assert.True(G.PL.intsAD_enable);
            StoreStandIn.ApproveNextPurchaseForTest();
            string o = p.Do("click " + Tiles + "tile(Clone)#5/buy", "wait 0.5");

            Assert.Contains("store: purchase of game.store.no_ads approved by the test", o);
            Assert.Equal(1000, G.decod(G.PL.coins));
            Assert.False(G.PL.intsAD_enable);
            Assert.False(G.NUI.wait_pur.activeSelf);
            Assert.Null(Message());

            // the choice is in the saved progress: a restart on the same data folder keeps ads off and the coins
            p.Restart();
            p.Do("wait 1.5");
            Assert.False(G.PL.intsAD_enable);
            Assert.Equal(1000, G.decod(G.PL.coins));
        }

        [Fact]
        public void UnpaidPurchase_FromShortMoneyShop_ShowsFailureAndChangesNothing()
        {
            using var p = new Play();
            // a suit for 100 coins with none: the character shop sends the player to the coin shop
            string o = p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1",
                "click Canvas/SOLOMOD_menu/shop/root/card(Clone)/suit1", "wait 0.5",
                "click Canvas/SOLOMOD_menu/shop/root/card(Clone)/accept", "wait 1");
            Assert.Contains("screen: COIN_SHOP", o);
            Assert.Contains("Store open: source=arcade purchase", o);

            o = p.Do("click " + Tiles + "tile(Clone)#3/buy", "wait 0.5");
            Assert.Contains("store: purchase of game.store.keys_5 declined (unpaid)", o);
            Assert.Equal("The purchase did not go through.", Message());
            Assert.False(G.NUI.wait_pur.activeSelf);
            Assert.Equal(0, G.decod(G.PL.coins));
            Assert.Equal(0, G.decod(G.PL.keys));

            // restore on Android: the store's answer is the plain failure message
            p.Do("click HUD/message/ok", "click Canvas/COIN_SHOP/restore", "wait 0.5");
            Assert.Equal("The store can't do this right now.", Message());
            Assert.False(G.NUI.wait_pur.activeSelf);

            p.Do("click HUD/message/ok", "click Canvas/COIN_SHOP/back", "wait 1");
            Assert.Equal("SOLOMOD_menu", G.NUI.cur_group);
        }

        [Fact]
        public void AdTile_BlockedUntilAnAdIsReady_ThenGrantsItsCoinsOncePerAd()
        {
            using var p = new Play();
            string o = p.Do("wait 1.5", "click Canvas/main_menu/coin_shop", "wait 1", "click " + Tiles + "tile(Clone)#4/ad");
            Assert.Contains("is not interactable", o);

            // the not-ready branch behind the blocked button: no reward, the holder goes away, the player is told
            G.ADS.show_rewarded("add_coins_4_ads");
            Assert.False(G.NUI.screen_holder.activeSelf);
            Assert.Equal("No video is ready yet. Try again later.", Message());
            Assert.Equal("", G.ADS.cur_rewarded.name);

            // the ads component loads its first ads 11 s after start
            p.Do("click HUD/message/ok", "wait 10");
            o = p.Do("click " + Tiles + "tile(Clone)#4/ad");
            Assert.Contains("ads: rewarded video plays", o);
            Assert.Contains("ads: rewarded video finished and closed", o);
            Assert.Equal(50, G.decod(G.PL.coins));
            Assert.False(G.NUI.screen_holder.activeSelf);

            // the ad is spent: the button is blocked until the next one, requested at the close, has come in
            Assert.Contains("is not interactable", p.Do("click " + Tiles + "tile(Clone)#4/ad"));
            Assert.Equal(50, G.decod(G.PL.coins));
            o = p.Do("wait 0.5", "click " + Tiles + "tile(Clone)#4/ad", "wait 0.5");
            Assert.DoesNotContain("not interactable", o);
            Assert.Equal(100, G.decod(G.PL.coins));
        }
    }
}
