// The two small scenes: the loading scene (an image that load_screen fades out before it loads "GAME") and the
// ads test scene (_fyber_test2 with its two readiness indicators, an ads component and its buttons).
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static class LoadScene
    {
        /// <summary>
        /// Builds a root Canvas with one Image named load_image, painted black over a 1x1 sprite
        /// pivoted at its centre, and hands that Image to a new load_screen object as its IMG.
        /// </summary>
        public static void BuildLoadScreen()
        {
            GameObject canvas = Obj("Canvas");
            canvas.AddComponent<Canvas>();
            var img = Add<Image>("load_image", canvas.transform);
            img.color = Color.black;
            img.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            Add<load_screen>("load_screen").IMG = img;
        }

        /// <summary>
        /// The ads object is built before the test object so the test can be given it. rewardeds
        /// starts as an empty array and cur_rewarded as a fresh entry rather than null.
        /// </summary>
        public static void BuildAdsTest()
        {
            var ad = Add<ads>("ads");
            ad.rewardeds = new ads._rewardeds[0];
            ad.cur_rewarded = new ads._rewardeds();

            GameObject canvas = Obj("Canvas");
            canvas.AddComponent<Canvas>();
            var test = Add<_fyber_test2>("_fyber_test2");
            test.ADS = ad;
            // Both readiness indicators start inactive. The buttons below are reached as
            // Canvas/print, Canvas/custom_event and Canvas/test_suite.
            test.rwrd_ready = Indicator("rewarded_ready", canvas.transform);
            test.ints_ready = Indicator("interstitial_ready", canvas.transform);

            Button(canvas.transform, "print", () => test.PRINT_DBG("test button"));
            Button(canvas.transform, "custom_event", () => test.AN_CustomEvent("test event"));
            Button(canvas.transform, "test_suite", ad.BtnShowTestSuite);
        }

        /// <summary>
        /// Returns the GameObject rather than the Image because the indicator fields take
        /// GameObjects. Its colour is opaque green.
        /// </summary>
        static GameObject Indicator(string name, Transform parent)
        {
            var img = Add<Image>(name, parent);
            img.color = new Color(0f, 1f, 0f, 1f);
            img.gameObject.SetActive(false);
            return img.gameObject;
        }

        /// <summary>
        /// Each button also gets an Image and a child named Text whose label repeats the button's
        /// name. The action is added to onClick, which Session.Click invokes directly.
        /// </summary>
        static void Button(Transform parent, string name, UnityEngine.Events.UnityAction action)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(action);
            Add<Text>("Text", go.transform).text = name;
        }
    }
}
