// Shots taken in play, the photo offer, the gallery, select and share.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhotoTests
    {
        static int Cached => G.NUIG_PHOTOS.PHOTOS.Count(ph => ph.cache);

        /// <summary>Solo runs, steered back from the lava, each played through its end screens, until the photo offer shows.</summary>
        static void RunUntilPhotoOffer(Play p)
        {
            p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1");
            for (int run = 0; run < 6 && G.NUI.cur_group != "PHOTOS_OFFER"; run++)
            {
                p.Do("click Canvas/SOLOMOD_menu/play", "wait 2", "click Canvas/GAME_SOLO/tap");
                float lastZ = 0;
                for (int f = 0, wait = 0; f < 3600 && G.NUI.cur_group == "GAME_SOLO"; f++, wait--)
                {
                    float z = G.PL.players[0].transform.position.z;
                    bool outward = (z > 1.5f && z > lastZ) || (z < -1.5f && z < lastZ);
                    if (wait <= 0 && outward) { p.Session.Execute("click Canvas/GAME_SOLO/tap"); wait = 45; }
                    else p.Session.Wait(1 / 60f);
                    lastZ = z;
                }
                for (int k = 0; k < 10 && G.NUI.cur_group != "SOLOMOD_menu" && G.NUI.cur_group != "PHOTOS_OFFER"; k++)
                    p.Do("wait 2.5", "click Canvas/EXTRALIFE/skip", "click Canvas/NEW_BEST/skip", "click Canvas/LOCAL_SCORE_MAIN/next", "click Canvas/SCORE_CHEST/next");
                p.Do("wait 1");
            }
            Assert.Equal("PHOTOS_OFFER", G.NUI.cur_group);
            Assert.True(Cached > 0);
        }

        [Fact]
        public void ARunWithShotsOffersThemAndSharesTheSelectedOneAsAPng()
        {
            using var p = new Play(seed: 11);
            RunUntilPhotoOffer(p);
            p.Do("click Canvas/PHOTOS_OFFER/look");
            var shown = Host.Session.Find("Canvas/PHOTOS_OFFER/gallery/photos").Single().transform;
            var buttons = Enumerable.Range(0, 3).Where(i => shown.GetChild(i).gameObject.activeSelf).ToList();
            Assert.Equal(Cached, buttons.Count);
            Assert.Equal(Cached, G.NUIG_PHOTOS.photo_count);

            // a tap during the fly-in selects nothing; after it a tap selects and share shows, unselect hides it
            string photo = "Canvas/PHOTOS_OFFER/gallery/photos/p" + buttons[0];
            p.Do("click " + photo, "wait 0.5");
            Assert.False(G.NUIG_PHOTOS.shareGO.activeSelf);
            p.Do("click " + photo);
            Assert.True(G.NUIG_PHOTOS.shareGO.activeSelf);
            p.Do("click Canvas/PHOTOS_OFFER/gallery/unselect");
            Assert.False(G.NUIG_PHOTOS.shareGO.activeSelf);
            string o = p.Do("click " + photo, "click Canvas/PHOTOS_OFFER/gallery/share");

            string file = Path.Combine(p.Data, "hellrider_" + buttons[0] + ".png");
            Assert.Contains("share: \"#hellrider\" file " + file, o);
            byte[] png = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
            Assert.Contains("screen: SOLOMOD_menu", p.Do("click Canvas/PHOTOS_OFFER/gallery/close", "wait 1"));
        }

        [Fact]
        public void DecliningThePhotoOfferGoesOnToTheMenu()
        {
            using var p = new Play(seed: 11);
            RunUntilPhotoOffer(p);
            Assert.Contains("screen: SOLOMOD_menu", p.Do("click Canvas/PHOTOS_OFFER/skip", "wait 1"));
            Assert.False(Directory.EnumerateFiles(p.Data, "*.png").Any());
            Assert.Equal(0, Cached); // the next run starts with an empty cache
        }

        [Theory]
        [InlineData(0f, false, true)]   // on the track, nothing in between: kept
        [InlineData(7f, false, false)]  // more than 6 off the track's centre: not taken
        [InlineData(0f, true, false)]   // a slab over the rider hides it from the camera: not kept
        public void AShotIsKeptOnlyOfARiderOnTheTrackInClearView(float z, bool blocked, bool kept)
        {
            using var p = new Play();
            p.Do("wait 1.5", "click Canvas/main_menu/solo", "wait 1", "click Canvas/SOLOMOD_menu/play", "wait 2");
            // set-up: the rider placed by hand, and a wide slab 1.5 above it that every camera placement must look through
            Transform rider = G.PL.players[0].transform;
            rider.position = new Vector3(rider.position.x, 0, z);
            if (blocked)
            {
                var slab = new GameObject("slab").AddComponent<BoxCollider>();
                slab.transform.position = rider.position + new Vector3(0, 1.7f, 0);
                slab.size = new Vector3(60, 0.4f, 60);
            }
            G.NUIG_PHOTOS.shot("player_focus_0");
            Assert.Equal(kept, G.NUIG_PHOTOS.PHOTOS[0].cache);
            Assert.Equal(1, G.NUIG_PHOTOS.SSHOT.curRT);
        }
    }
}
