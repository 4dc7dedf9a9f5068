// The small parts where a rule can break: the promo link choice and the icons placed in text (i2t).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SmallPartsTests
    {
        [Fact]
        public void PromoClickOpensTheAndroidLinkOrTheIosOneWhenItIsEmpty()
        {
            using var p = new Play();
            string o = p.Do("wait 1.5", "click Canvas/main_menu/promo1", "click Canvas/main_menu/promo2");
            // the buttons show the promos shuffled: each click reports its promo and opens that promo's link
            Assert.Contains("devtodev: event Do not miss tap: game=promo_racer\napp: open url market://details?id=example.racer\n", o.Replace("\r", ""));
            Assert.Contains("devtodev: event Do not miss tap: game=promo_puzzle\napp: open url https://apps.example.com/puzzle\n", o.Replace("\r", ""));
            Assert.DoesNotContain("https://apps.example.com/racer", o);
        }

        [Fact]
        public void CoinTextIconsSitOnTheirGlyphsAndFollowTheText()
        {
            using var p = new Play();
            p.Do("wait 1.5");
            Text coins = Host.Session.Find("Canvas/main_menu/coins").Single().GetComponent<Text>();
            // "① 0  © 0" (font 40: glyphs 20 wide, 40 high, from the rect's left edge at -200): icons over glyphs 0 and 5,
            // square, 1.2 times the glyph height, the letters under them hidden
            Assert.Equal("<color=#FFFFFF00>①</color> 0  <color=#FFFFFF00>©</color> 0", coins.text);
            RectTransform key = Icon(coins, "ico_key"), coin = Icon(coins, "ico_coin");
            Assert.Equal(new Vector3(-190, 10, 0), key.localPosition);
            Assert.Equal(new Vector3(-90, 10, 0), coin.localPosition);
            Assert.Equal(new Vector2(48, 48), coin.sizeDelta);

            // set-up: 12 keys; the text grows by one glyph before the coin, the cached icons move along
            G.PL.change_keys_count(12);
            p.Do("wait 0.1");
            Assert.Equal("<color=#FFFFFF00>①</color> 12  <color=#FFFFFF00>©</color> 0", coins.text);
            Assert.Same(coin, Icon(coins, "ico_coin"));
            Assert.Equal(new Vector3(-70, 10, 0), coin.localPosition);
            Assert.Equal(new Vector3(-190, 10, 0), key.localPosition);
        }

        static RectTransform Icon(Text t, string name) =>
            t.transform.Cast<Transform>().Single(c => c.name == name + "(Clone)" && c.gameObject.activeSelf).GetComponent<RectTransform>();
    }
}
