// The "GAME" scene, world part: G with its data, the map and its pools, the player, the bikes, the abilities,
// the cameras and the service objects, set the way the Unity inspector would have held them. The UI part is
// GameSceneUi.cs (BuildUi). Missing art is blank: empty materials, 1x1 sprites, silent clips.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using static Host.SceneKit;

namespace Host
{
    public static partial class GameScene
    {
        // The photo camera, its backdrop and the three render textures it draws into (nuiG_photos.SSHOT).
        internal static Camera PhotoCam;
        /// <summary>
        /// Filled by BuildCameras, which Build runs before its photo hookup at the end; until
        /// BuildCameras has run, these three statics are null.
        /// </summary>
        internal static Transform PhotoPano;
        /// <summary>
        /// BuildCameras makes three 64x64 textures with a 16-bit depth buffer and points the photo
        /// camera at the first. Build hands nuiG_photos a new list holding the same textures, so
        /// changes to that list do not reach this one.
        /// </summary>
        internal static List<RenderTexture> PhotoRTs;

        // Every sound name the scripts play, and every effect name they emit.
        static readonly string[] Sounds =
        {
            "bang", "bangX2", "btn_menu", "chest_open", "coin_single", "coins_planty", "combo", "crash", "crash_small",
            "energy_gun", "extralife_offer", "fin_progressor", "fin_pvp", "get_key", "kill_skelet", "new_best", "oil",
            "progressor", "purchase", "shot_missing", "start_moto", "switch_angle", "take_bomb", "take_box", "take_heart",
            "throw", "use_heart",
        };
        /// <summary>
        /// BuildEffects turns each name into a ParticleSystem under the effects root. Each of the
        /// five HideInMenu names also appears here, so all five end up in hide_in_menu_PS.
        /// </summary>
        static readonly string[] Effects =
        {
            "ability_ready", "add_coin", "add_score_big", "add_score_ground", "add_score_small", "bang", "bang_glow",
            "bang_trail", "blacker", "bullet_glow", "bullet_prts", "bullet_trail", "dirt", "glow_magnet", "heart3d_trail",
            "hit", "hit_small", "megabang", "megabang_glow", "megabang_radial_glow", "megabang_trail", "oil_dirt",
            "oil_prts", "progress_prts", "progress_prts_fin", "skeleton_body", "skeleton_head", "skeleton_parts",
            "sparcles_magnet", "speed", "speed_down", "speed_up", "take_megabomb", "use_heart3d",
        };
        // Ground marks that would show behind the menus (nui.hide_in_menu_ps clears them).
        static readonly string[] HideInMenu = { "dirt", "oil_dirt", "bang_trail", "megabang_trail", "bullet_trail" };

        // The inspector's values for the scene's debug component (start option --debug NAME=VALUE).
        static readonly List<(FieldInfo field, object value)> DebugValues = new List<(FieldInfo, object)>();

        /// <summary>Keeps NAME=VALUE for the debug component's int or bool field NAME; false if there is none or VALUE isn't its type.</summary>
        public static bool SetDebug(string nameValue)
        {
            // The count of 2 splits only at the first '=': "A=1=2" gives "A" and "1=2". With no
            // '=', nv has one element and the length check below returns false.
            string[] nv = nameValue.Split('=', 2);
            // GetField without IgnoreCase matches only a public instance field of exactly the
            // given case. nv[0] always exists, even for an empty string, so this lookup is safe to
            // run before the length check.
            FieldInfo f = typeof(debug).GetField(nv[0], BindingFlags.Public | BindingFlags.Instance);
            // For example, "NAME" alone has no value part, and "NOPE=1" finds no field; both
            // return false and keep nothing.
            if (nv.Length < 2 || f == null) return false;
            // bool.TryParse accepts "true" or "false" in any case, so "NAME=True" stores true. A
            // field of any type other than bool or int falls through to the final else and is
            // refused. A name given twice stores two entries.
            if (f.FieldType == typeof(bool) && bool.TryParse(nv[1], out bool b)) DebugValues.Add((f, b));
            else if (f.FieldType == typeof(int) && int.TryParse(nv[1], out int i)) DebugValues.Add((f, i));
            else return false;
            // True only means the pair was stored; Build writes it onto the debug component later,
            // so SetDebug must be called before Build.
            return true;
        }

        /// <summary>
        /// The order of steps matters. BuildData must come before BuildPurchaser, which reads
        /// g.COINSHOP. The player must exist before BuildAds and BuildPurchaser, which hook its
        /// methods into events. BuildCameras must come before the photo hookup at the end, which
        /// reads PhotoCam, PhotoPano and PhotoRTs.
        /// </summary>
        public static void Build()
        {
            // G first: its Awake copies the shares into the statics every other script reads.
            G g = Add<G>("G");
            // GAME points back at G itself. Every other shares slot stays empty until the steps
            // below fill it.
            g.shares = new G._shares { GAME = g };

            // The curves, costs, scores and shop tiles are set before anything else reads them;
            // BuildPurchaser depends on the COINSHOP list made here.
            BuildData(g);
            BuildAudio(g);
            BuildEffects(g);

            g.shares.DBG = Add<debug>("debug");
            // Each stored pair is written onto the new debug component by reflection, in the order
            // SetDebug kept them. A name given twice therefore ends with its last value.
            foreach (var (field, value) in DebugValues) field.SetValue(g.shares.DBG, value);
            g.shares.DEV2DEV = Add<dev2dev_my_controller>("dev2dev");
            g.shares.SL = Add<save_load>("save_load");
            g.shares.LB = BuildLeaderboards();

            // Sets shares.camT (the rig), shares.cam (the main camera's transform) and
            // shares.SET_FPS, as well as the three photo statics.
            BuildCameras(g);
            g.shares.PL = BuildPlayer();
            g.shares.ABLT = BuildAbilities();
            g.shares.MAP = BuildMap();
            // The same player object built just above is passed in, so the rewarded-ad listeners
            // call methods on the player stored in shares.PL.
            g.shares.ADS = BuildAds(g.shares.PL);
            // Turns every shop tile except the ad-unlocked one into a store product; this needs
            // COINSHOP from BuildData.
            g.shares.IAP = BuildPurchaser(g, g.shares.PL);
            BuildCharacters(g);

            // NUIG_PHOTOS is read only after BuildUi. If it is still null afterwards, the photo
            // hookup below is skipped.
            BuildUi(g);

            // nui.Awake hides the photo camera and its backdrop, so nuiG_photos must know them by then.
            nuiG_photos photos = g.shares.NUIG_PHOTOS;
            // The null check keeps Build from failing when there is no photos component.
            if (photos != null)
            {
                // Each slot is filled only when empty, so any value already set is kept.
                if (photos.SSHOT == null) photos.SSHOT = new nuiG_photos._screenshot();
                if (photos.SSHOT.cam == null) photos.SSHOT.cam = PhotoCam;
                if (photos.SSHOT.pano == null) photos.SSHOT.pano = PhotoPano;
                // An existing but empty list counts as unset. The copy gives nuiG_photos its own
                // list of the same three textures.
                if (photos.SSHOT.RTS == null || photos.SSHOT.RTS.Count == 0) photos.SSHOT.RTS = new List<RenderTexture>(PhotoRTs);
            }
        }

        // ---------------------------------------------------------------- blanks
        static Material Mat(string name) => new Material { name = name };

        /// <summary>
        /// Makes a blank placeholder sprite. Sprite.Create's default of 100 pixels per unit makes
        /// this 1x1 texture 0.01 units wide, with its pivot at the centre. The sprite and its
        /// texture share the given name.
        /// </summary>
        internal static Sprite WorldSprite(string name)
        {
            var tex = new Texture2D(1, 1) { name = name };
            Sprite s = Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        /// <summary>
        /// Adds only a MeshRenderer, with no mesh filter. When no material is passed, a fresh empty
        /// one named after the GameObject is used, so every object gets its own material.
        /// </summary>
        static MeshRenderer Mesh(GameObject go, Material m = null)
        {
            var mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = m ?? Mat(go.name);
            return mr;
        }

        /// <summary>
        /// A positioned child with its own blank renderer. Callers that need a specific material
        /// use MeshObjNoRenderer plus Mesh instead, since this helper has already added the
        /// renderer.
        /// </summary>
        static GameObject MeshObj(string name, Transform parent, Vector3 localPos)
        {
            GameObject go = Obj(name, parent);
            go.transform.localPosition = localPos;
            Mesh(go);
            return go;
        }

        /// <summary>
        /// The collider is solid unless trigger is set; bikes use a trigger, while decor and
        /// obstacles use solid boxes.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            var bc = go.AddComponent<BoxCollider>();
            bc.center = center;
            bc.size = size;
            bc.isTrigger = trigger;
            return bc;
        }

        /// <summary>
        /// Alpha is fixed at 1, so every colour built here is opaque.
        /// </summary>
        static Color C(float r, float g, float b) => new Color(r, g, b, 1f);

        // ---------------------------------------------------------------- G's data
        static void BuildData(G g)
        {
            // speed and take_bomb are straight ramps from 0 to 1. The other curves overshoot and
            // settle: NUIh_btn_scale rises from 1 to 1.15 at half time and back to 1, and new_best
            // peaks at 1.3 at 0.6 before ending at 1.
            g.curves = new G._curves
            {
                speed = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
                take_bomb = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
                NUIh_btn_scale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.15f), new Keyframe(1, 1)),
                NUIh_shop_manager_scale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.1f), new Keyframe(1, 1)),
                ability_show = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.2f), new Keyframe(1, 1)),
                new_best = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 1.3f), new Keyframe(1, 1)),
                emoji_y = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 1.2f), new Keyframe(1, 1)),
                emoji_x = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, 1.2f), new Keyframe(1, 1)),
            };

            g.COSTS = new List<G._costs>
            {
                new G._costs { name = "extra_life_1", cost = 100 },
                new G._costs { name = "extra_life_2", cost = 250 },
            };
            // The _costs type is reused as plain name and number pairs; here cost holds points,
            // for example 30 for kill_rival.
            g.SCORES = new List<G._costs>
            {
                new G._costs { name = "hit_rival", cost = 10 },
                new G._costs { name = "kill_rival", cost = 30 },
                new G._costs { name = "hit_soloboss", cost = 10 },
                new G._costs { name = "hit_soloboss_corpse", cost = 20 },
                new G._costs { name = "hit_soloboss_by_copter", cost = 5 },
            };
            // Five values in rising order, from 50 to 200.
            g.BOSS_SCORES = new List<int> { 50, 75, 100, 150, 200 };
            // Thresholds rise in steps (100, 200, 300, 500), and each reward is half its
            // threshold.
            g.SCORE_CHESTS = new List<G._score_chests>
            {
                new G._score_chests { score_need = 100, reward = 50 },
                new G._score_chests { score_need = 200, reward = 100 },
                new G._score_chests { score_need = 300, reward = 150 },
                new G._score_chests { score_need = 500, reward = 250 },
            };

            // The second entry has an iOS link but an empty Android one.
            g.promo_ico = new List<G._promo_ico>
            {
                new G._promo_ico { ico = WorldSprite("promo_racer"), android_link = "market://details?id=example.racer", ios_link = "https://apps.example.com/racer" },
                new G._promo_ico { ico = WorldSprite("promo_puzzle"), android_link = "", ios_link = "https://apps.example.com/puzzle" },
            };

            // One coin model and one key model are shared by all shop tiles that use them;
            // pref_scale changes the look of a single tile, for example 1.3 for coins_2000.
            GameObject coinModel = Prefab("coin_pile");
            Mesh(coinModel);
            GameObject keyModel = Prefab("key_pile");
            Mesh(keyModel);
            // The flags set here decide what BuildPurchaser does. coins_ad (ads_unlock) gets no
            // store product, no_ads (disable_intsAD) becomes non-consumable, and the other three
            // become consumable, giving four products in all.
            g.COINSHOP = new List<G._coinshop>
            {
                new G._coinshop { name = "coins_500", reward = 500, prefab = coinModel, back_color = C(1f, 0.8f, 0.2f) },
                new G._coinshop { name = "coins_2000", reward = 2000, prefab = coinModel, pref_scale = 1.3f, back_color = C(1f, 0.6f, 0.1f) },
                new G._coinshop { name = "keys_5", reward = 5, key_reward = true, prefab = keyModel, back_color = C(0.4f, 0.9f, 1f) },
                new G._coinshop { name = "coins_ad", reward = 50, ads_unlock = true, prefab = coinModel, back_color = C(0.5f, 1f, 0.5f) },
                new G._coinshop { name = "no_ads", reward = 1000, disable_intsAD = true, prefab = coinModel, back_color = C(1f, 0.4f, 0.4f) },
            };
        }

        /// <summary>
        /// Builds a pool of sound sources plus a looping music source, all with playOnAwake off so
        /// that nothing sounds until a script asks.
        /// </summary>
        static void BuildAudio(G g)
        {
            GameObject root = Obj("audio");
            var a = new G._audio();
            var sources = new List<AudioSource>();
            // Eight effect sources, named source_0 to source_7 under the audio root.
            for (int i = 0; i < 8; i++)
            {
                var s = Add<AudioSource>("source_" + i, root.transform);
                s.playOnAwake = false;
                sources.Add(s);
            }
            a.Asource = sources.ToArray();
            // One blank clip per Sounds entry, named after its sound and added in the same order
            // as the array.
            foreach (string n in Sounds) a.Aclip.Add(AudioClip.Create(n, 0.5f));
            // Two duel tracks go into Music; the menu track is kept apart in MusicMain.
            a.Music.Add(AudioClip.Create("music_duel_1", 90f));
            a.Music.Add(AudioClip.Create("music_duel_2", 90f));
            a.MusicMain = AudioClip.Create("music_main", 90f);
            a.MusicSource = Add<AudioSource>("music", root.transform);
            a.MusicSource.playOnAwake = false;
            // The music source loops, so a track repeats until a script stops or swaps it.
            a.MusicSource.loop = true;
            g.audio = a;
        }

        /// <summary>
        /// Every effect becomes a ParticleSystem child of one root, and its name is what scripts
        /// use to emit it.
        /// </summary>
        static void BuildEffects(G g)
        {
            GameObject root = Obj("effects");
            g.effects = new G._effects { root = root.transform };
            foreach (string n in Effects)
            {
                var ps = Add<ParticleSystem>(n, root.transform);
                // StartsWith matches both progress_prts and progress_prts_fin, so both get
                // UnscaledTimeParticle; the other effects get no extra component.
                if (n.StartsWith("progress_prts")) ps.gameObject.AddComponent<UnscaledTimeParticle>();
                // IndexOf returns -1 when the name is not in HideInMenu; only the five ground
                // marks pass this check.
                if (System.Array.IndexOf(HideInMenu, n) >= 0) g.effects.hide_in_menu_PS.Add(ps);
            }
        }

        /// <summary>
        /// The same leaderboard ID is used on both platforms.
        /// </summary>
        static Leaderboards BuildLeaderboards()
        {
            var lb = Add<Leaderboards>("leaderboards");
            lb.leaderboardID_android = "best_score";
            lb.leaderboardID_ios = "best_score";
            return lb;
        }

        // ---------------------------------------------------------------- cameras
        static void BuildCameras(G g)
        {
            // The rig is the moving parent; the camera's offset and angle are set on the child
            // relative to it.
            GameObject rig = Obj("camera_rig");
            GameObject main = Obj("Main Camera", rig.transform);
            main.tag = "MainCamera";
            // Six units back along x and eleven up, pitched 60 degrees down and turned 90 degrees
            // so it looks along +x, the direction of the bikes' front wheels.
            main.transform.localPosition = new Vector3(-6f, 11f, 0f);
            main.transform.localEulerAngles = new Vector3(60f, 90f, 0f);
            main.AddComponent<Camera>();
            g.shares.SET_FPS = main.AddComponent<set_fps>();
            g.shares.camT = rig.transform;
            g.shares.cam = main.transform;

            // The photo camera and its backdrop have no parent, so they do not move with the
            // camera rig.
            GameObject photo = Obj("photo_camera");
            PhotoCam = photo.AddComponent<Camera>();
            PhotoPano = MeshObj("photo_pano", null, Vector3.zero).transform;
            PhotoRTs = new List<RenderTexture>();
            for (int i = 0; i < 3; i++) PhotoRTs.Add(new RenderTexture(64, 64, 16) { name = "photo_rt_" + i });
            // The camera starts on the first of the three textures.
            PhotoCam.targetTexture = PhotoRTs[0];
        }

        // ---------------------------------------------------------------- player
        static player BuildPlayer()
        {
            // chest_score_need of 100 matches the first SCORE_CHESTS threshold, and chest_key is
            // 3.
            var pl = Add<player>("player");
            pl.chest_score_need = 100;
            pl.chest_key = 3;
            pl.keys_limit_enable = true;
            pl.intsAD_enable = true;
            pl.intsAD_culldown = 3;
            pl.intsAD_time_culldown = 1;
            // Two session profiles. They differ in whether an aborted run shows an ad, the maximum
            // cooldown (4 or 3) and the time cooldown (90 or 60).
            pl.intsAD_sessions = new List<player._intsAD_sessions>
            {
                // the first launch: no ad on an aborted run, fewer games between ads
                new player._intsAD_sessions { enable = true, show_when_abort_game = false, max_culldown = 4, pvp_step = 2, max_time_culldown = 90 },
                new player._intsAD_sessions { enable = true, show_when_abort_game = true, max_culldown = 3, pvp_step = 2, max_time_culldown = 60 },
            };
            // Starts empty; nothing in this file adds to it.
            pl.players = new List<bike>();
            // Starts on skull_1, the rider BuildCharacters makes free, with no cost and no keys.
            pl.cur_player = "skull_1";
            // Two empty slots.
            pl.cur_players = new List<string> { "", "" };
            pl.megabomb_range = 2.5f;
            return pl;
        }

        // ---------------------------------------------------------------- abilities
        static ability BuildAbilities()
        {
            // Eight entries whose names match the ability.KIND values that BuildCharacters assigns
            // to the rider groups.
            var ab = Add<ability>("abilities");
            ab.ABLTS = new List<ability._abilities>
            {
                AbilityEntry("shield", ShieldPrefab()),
                AbilityEntry("spinner", SpinnerPrefab()),
                AbilityEntry("copter", CopterPrefab()),
                AbilityEntry("cannon", CannonPrefab()),
                AbilityEntry("speed_up", SpeedPrefab("ablt_speed_up", true)),
                AbilityEntry("speed_down", SpeedPrefab("ablt_speed_down", false)),
                AbilityEntry("magnet", MagnetPrefab()),
                AbilityEntry("scoreX2", ScoreX2Prefab()),
            };
            return ab;
        }

        /// <summary>
        /// Each entry's icon is a blank sprite named "ico_" followed by the ability name, for
        /// example ico_magnet.
        /// </summary>
        static ability._abilities AbilityEntry(string name, GameObject prefab) => new ability._abilities
        {
            name = name,
            ICO = WorldSprite("ico_" + name),
            prefab = prefab,
            steps = new List<float> { 5f, 7f, 9f },   // seconds at level 1, 2, 3 (opened suits)
        };

        // An ability prefab: ability_bike_link on the root, the visual root as child 0.
        static GameObject AbilityRoot(string name, bool inBikePos, out GameObject visual)
        {
            // Creating the visual root first makes it child 0; anything the prefab builders add to
            // the root later, such as a bullet, comes after it.
            GameObject go = Prefab(name);
            // Only the copter and the cannon pass false here; every other ability sets
            // in_bike_pos.
            go.AddComponent<ability_bike_link>().in_bike_pos = inBikePos;
            visual = Obj("root", go.transform);
            return go;
        }

        static GameObject ShieldPrefab()
        {
            GameObject go = AbilityRoot("ablt_shield", true, out GameObject visual);
            // The shield mesh sits half a unit up, under the visual root.
            go.AddComponent<ablt_shield>().shield = MeshObj("shield", visual.transform, new Vector3(0, 0.5f, 0)).transform;
            return go;
        }

        static GameObject SpinnerPrefab()
        {
            GameObject go = AbilityRoot("ablt_spinner", true, out GameObject visual);
            var sp = go.AddComponent<ablt_spinner>();
            // Two blades, one on each side, at x = 1 and x = -1.
            sp.blades = new List<Transform>
            {
                MeshObj("blade_1", visual.transform, new Vector3(1f, 0.5f, 0)).transform,
                MeshObj("blade_2", visual.transform, new Vector3(-1f, 0.5f, 0)).transform,
            };
            sp.trail = MeshObj("trail", visual.transform, new Vector3(0, 0.3f, 0));
            // The spinner carries its own looping audio source with a blank clip, separate from
            // the pooled sources in G.
            sp.AS = go.AddComponent<AudioSource>();
            sp.AS.clip = AudioClip.Create("spinner_loop", 1f);
            sp.AS.loop = true;
            return go;
        }

        static GameObject CopterPrefab()
        {
            GameObject go = AbilityRoot("ablt_copter", false, out GameObject visual);
            var cp = go.AddComponent<ablt_copter>();
            MeshObj("body", visual.transform, Vector3.zero);
            cp.vint = new List<Transform> { MeshObj("vint", visual.transform, new Vector3(0, 0.4f, 0)).transform };
            // The bullet is parented to the prefab root rather than the visual root, so it stays
            // outside the visual subtree.
            GameObject bullet = MeshObj("bullet", go.transform, Vector3.zero);
            bullet.AddComponent<abltH_bullet>();
            cp.bullet = bullet.transform;
            return go;
        }

        static GameObject CannonPrefab()
        {
            GameObject go = AbilityRoot("ablt_cannon", false, out GameObject visual);
            var cn = go.AddComponent<ablt_cannon>();
            MeshObj("head", visual.transform, new Vector3(0, 0.3f, 0));
            cn.vint = new List<Transform> { MeshObj("vint", visual.transform, new Vector3(0, -0.3f, 0)).transform };
            GameObject bullet = MeshObj("bullet", go.transform, Vector3.zero);
            bullet.AddComponent<abltH_bullet>();
            cn.bullet = bullet.transform;
            return go;
        }

        /// <summary>
        /// Serves both speed_up and speed_down; only the change_2_speed_up flag tells them apart.
        /// </summary>
        static GameObject SpeedPrefab(string name, bool up)
        {
            GameObject go = AbilityRoot(name, true, out GameObject visual);
            go.AddComponent<ablt_speed_change>().change_2_speed_up = up;
            MeshObj("arrows", visual.transform, new Vector3(0, 0.5f, 0));
            return go;
        }

        static GameObject MagnetPrefab()
        {
            GameObject go = AbilityRoot("ablt_magnet", true, out GameObject visual);
            var mg = go.AddComponent<ablt_magnet>();
            MeshObj("magnet", visual.transform, new Vector3(0, 1.2f, 0));
            // Both particle systems sit under the visual root, next to the magnet mesh.
            mg.PS1 = Add<ParticleSystem>("ps_1", visual.transform);
            mg.PS2 = Add<ParticleSystem>("ps_2", visual.transform);
            return go;
        }

        static GameObject ScoreX2Prefab()
        {
            GameObject go = AbilityRoot("ablt_scoreX2", true, out GameObject visual);
            go.AddComponent<ablt_scoreX2>();
            MeshObj("x2", visual.transform, new Vector3(0, 1.5f, 0));
            return go;
        }

        // ---------------------------------------------------------------- bikes
        // A bike as bike.cs needs it: RBmoto (kinematic trigger) on the root with the bike and its collider,
        // the biker on bikerplace with its own body, two wheels with trails, the skin renderers and a shadow.
        static GameObject BikeObject(GameObject root, bool bot)
        {
            // The bike component goes on the root that is passed in. That root is either a fresh
            // prefab or, for the solo boss, a plain map object.
            var b = root.AddComponent<bike>();
            b.RBmoto = root.AddComponent<Rigidbody>();
            // Kinematic, so physics never moves the bike on its own.
            b.RBmoto.isKinematic = true;
            // small enough that the photo check's ray (it stops 0.7 short of the rider) never meets the rider's own box
            b.BCmoto = Box(root, new Vector3(0, 0.25f, 0), new Vector3(0.8f, 0.5f, 0.3f), true);
            // MeshObjNoRenderer plus Mesh adds exactly one renderer, with a material named after
            // the bike (for example skull_2_moto); MeshObj would already have added one.
            MeshRenderer moto = Mesh(MeshObjNoRenderer("moto", root.transform, new Vector3(0, 0.4f, 0)), Mat(root.name + "_moto"));
            GameObject place = Obj("bikerplace", root.transform);
            // The rider seat sits slightly behind the centre and 0.7 units up.
            place.transform.localPosition = new Vector3(-0.1f, 0.7f, 0);
            GameObject biker = Obj("biker", place.transform);
            b.RBbiker = biker.AddComponent<Rigidbody>();
            b.RBbiker.isKinematic = true;
            // The biker's renderer goes on the biker object itself, with a material named, for
            // example, skull_2_skin.
            MeshRenderer skin = Mesh(biker, Mat(root.name + "_skin"));
            b.bikerplace = place.transform;
            // The order is body first, then rider.
            b.MRskin = new List<MeshRenderer> { moto, skin };
            // The front wheel is at +0.55 on x and the back wheel at -0.55.
            b.wheels = new List<bike._wheel>
            {
                new bike._wheel { T = MeshObj("wheel_front", root.transform, new Vector3(0.55f, 0.3f, 0)).transform },
                new bike._wheel { T = MeshObj("wheel_back", root.transform, new Vector3(-0.55f, 0.3f, 0)).transform },
            };
            b.body_prts = new bike._body_prts();
            b.BOT = bot;
            GameObject shadowGo = MeshObj("shadow", root.transform, Vector3.zero);
            // The shadow is a child of the bike and points back at the bike's root.
            shadowGo.AddComponent<shadow>().from_obj = root;
            return root;
        }

        static GameObject MeshObjNoRenderer(string name, Transform parent, Vector3 localPos)
        {
            GameObject go = Obj(name, parent);
            go.transform.localPosition = localPos;
            return go;
        }

        /// <summary>
        /// Each call builds a separate prefab, so every rider owns its own bike object and
        /// materials.
        /// </summary>
        static GameObject BikePrefab(string name, bool bot) => BikeObject(Prefab(name), bot);

        /// <summary>
        /// The bot flag passed to the bike is the boss flag, so only boss riders get bot bikes.
        /// Leaving cost and keys at 0 and win empty gives a rider with no price and no win
        /// condition, like skull_1.
        /// </summary>
        static G._characters Rider(string name, Color color, int cost = 0, int keys = 0, string win = "", bool boss = false) => new G._characters
        {
            name = name,
            GO = BikePrefab(name, boss),
            shop_color = color,
            cost = cost,
            key_lock = keys,
            win_char = win,
            is_boss = boss,
        };

        /// <summary>
        /// The params array is copied into a new list, so the group owns its rider list.
        /// </summary>
        static G._characters_group Group(int queue, string name, ability.KIND kind, Color label, params G._characters[] riders) => new G._characters_group
        {
            queue = queue,
            name = name,
            ABILITY = kind,
            lable_color = label,
            CHARS = new List<G._characters>(riders),
        };

        // Riders: suit 0 of skull is free (always open); others sell for coins or keys (a suit beyond the base needs
        // the base first); ghost_1 is won by beating the boss reaper_1, ghost_2 by beating demon_1. Boss riders are
        // bots: reaper_1 is always open, reaper_2 opens once reaper_1 is beaten, demon_1 once reaper_2 is.
        // One ability kind per group (no fireball: it has no script).
        static void BuildCharacters(G g)
        {
            // Shared colours for the riders; each group's label colour is given separately below.
            Color white = Color.white, red = C(0.9f, 0.2f, 0.2f), blue = C(0.2f, 0.5f, 1f), gold = C(1f, 0.8f, 0.1f);
            // Eight groups with queue numbers 0 to 7, each with one ability kind. For example,
            // skull_3 costs no coins but has key_lock 2, while skull_2 costs 100 coins.
            g.CHARS = new List<G._characters_group>
            {
                Group(0, "skull", ability.KIND.shield, C(0.3f, 0.3f, 0.3f),
                    Rider("skull_1", white), Rider("skull_2", red, cost: 100), Rider("skull_3", gold, keys: 2)),
                Group(1, "pumpkin", ability.KIND.spinner, C(1f, 0.5f, 0f),
                    Rider("pumpkin_1", white, cost: 150), Rider("pumpkin_2", blue, cost: 250), Rider("pumpkin_3", gold, keys: 3)),
                Group(2, "ghost", ability.KIND.copter, C(0.7f, 0.7f, 1f),
                    Rider("ghost_1", white, win: "reaper_1"), Rider("ghost_2", blue, win: "demon_1")),
                Group(3, "witch", ability.KIND.cannon, C(0.5f, 0.2f, 0.7f),
                    Rider("witch_1", white, keys: 1), Rider("witch_2", red, cost: 300)),
                Group(4, "zombie", ability.KIND.speed_up, C(0.3f, 0.7f, 0.3f), Rider("zombie_1", white, cost: 50)),
                Group(5, "mummy", ability.KIND.speed_down, C(0.8f, 0.8f, 0.6f), Rider("mummy_1", white, cost: 50)),
                Group(6, "vampire", ability.KIND.magnet, C(0.6f, 0f, 0f), Rider("vampire_1", white, cost: 100)),
                Group(7, "devil", ability.KIND.scoreX2, C(1f, 0.1f, 0.1f), Rider("devil_1", white, keys: 3)),
            };
            // The boss groups number their queue from 0 again. Each boss rider is built with boss
            // set, so its bike is a bot.
            g.CHARS_BOSS = new List<G._characters_group>
            {
                Group(0, "reaper", ability.KIND.cannon, C(0.1f, 0.1f, 0.1f),
                    Rider("reaper_1", white, boss: true), Rider("reaper_2", red, win: "reaper_1", boss: true)),
                Group(1, "demon", ability.KIND.spinner, C(0.8f, 0f, 0f), Rider("demon_1", white, win: "reaper_2", boss: true)),
            };
            // G.Awake fills ALL_CHARS itself from CHARS and CHARS_BOSS.
            g.ALL_CHARS = new List<G._characters>();
        }

        // ---------------------------------------------------------------- ads and store
        static ads BuildAds(player pl)
        {
            // Two rewarded ads are set up; the first grants an extra life and the second grants
            // the coins_ad shop tile.
            var a = Add<ads>("ads");
            ads._rewardeds extraLife = Rewarded("extra_life");
            // The method group is bound to this exact player instance.
            extraLife.if_finished.AddListener(pl.add_extra_life);
            ads._rewardeds coins = Rewarded("add_coins_4_ads");
            // The lambda routes the reward through the same purchase path as the store, using the
            // coins_ad tile name.
            coins.if_finished.AddListener(() => pl.purchase_product("coins_ad"));
            a.rewardeds = new[] { extraLife, coins };
            // A blank current entry, so it holds an object rather than null.
            a.cur_rewarded = new ads._rewardeds();
            return a;
        }

        /// <summary>
        /// Every event is a fresh UnityEvent, so AddListener calls on any of them do not meet null.
        /// </summary>
        static ads._rewardeds Rewarded(string name) => new ads._rewardeds
        {
            name = name,
            if_finished = new UnityEvent(),
            other_events = new ads._other_events
            {
                if_not_ready = new UnityEvent(), if_skipped = new UnityEvent(), if_failed = new UnityEvent(),
                if_ready = new UnityEvent(), if_pc = new UnityEvent(),
            },
        };

        /// <summary>
        /// Builds one store product per eligible shop tile. Each successful purchase calls the
        /// player's purchase_product with the tile's name.
        /// </summary>
        static Purchaser BuildPurchaser(G g, player pl)
        {
            var p = Add<Purchaser>("purchaser");
            var products = new List<Purchaser._products_id>();
            foreach (G._coinshop tile in g.COINSHOP)
            {
                // The ad-unlocked tile is earned by watching an ad (see BuildAds), not bought, so
                // it is left out.
                if (tile.ads_unlock) continue;
                // The lambda below captures this string, so a later rename of the tile does not
                // change which product the purchase grants.
                string name = tile.name;
                var prod = new Purchaser._products_id
                {
                    name = name,
                    ID = "game.store." + name,
                    P_type = tile.disable_intsAD ? ProductType.NonConsumable : ProductType.Consumable,
                    OnSuccess = new UnityEvent(),
                };
                prod.OnSuccess.AddListener(() => pl.purchase_product(name));
                products.Add(prod);
            }
            p.products = products.ToArray();
            return p;
        }

        // ---------------------------------------------------------------- map
        static map BuildMap()
        {
            // The whole map hangs under this component's transform.
            var m = Add<map>("map");
            Transform mt = m.transform;

            m.help_box = Obj("help_box", mt).transform;

            // ground: two tiles recycled every 20 units, their colour materials, the far ground and the dirt
            for (int i = 0; i < 2; i++)
            {
                Material gm = Mat("ground_" + i);
                GameObject tile = Obj("ground", mt);
                Mesh(tile, gm);
                m.GROUND.Add(tile.transform);
                // GROUND and GROUNDmr are filled side by side, so index i of each refers to the
                // same tile.
                m.GROUNDmr.Add(gm);
            }
            m.GROUNDmr_FB = Mat("ground_far");
            m.dirt = Mat("dirt");
            GameObject txt = Obj("ground_txt", mt);
            // The ground text uses a TextMesh rather than a blank renderer.
            m.GROUND_txt = txt.AddComponent<TextMesh>();

            // lava: a strip on each side and its edge
            GameObject lava = Obj("lava", mt);
            // GO holds the two lava strips and GOadd their two edges, all starting at the lava
            // root's origin.
            m.LAVA = new map._lava { root = lava.transform };
            m.LAVA.GO.Add(MeshObj("lava_left", lava.transform, Vector3.zero).transform);
            m.LAVA.GO.Add(MeshObj("lava_right", lava.transform, Vector3.zero).transform);
            m.LAVA.GOadd.Add(MeshObj("lava_edge_left", lava.transform, Vector3.zero).transform);
            m.LAVA.GOadd.Add(MeshObj("lava_edge_right", lava.transform, Vector3.zero).transform);

            // way markers: 40 clones of the marker prefab under the way root
            GameObject wayPrefab = Prefab("way");
            // Only the marker prefab and its root are set here.
            m.WAY = new map._way { prefab = wayPrefab, root = Obj("way", mt).transform };

            // build queues
            m.build_map_queues = new List<map._build_map_queue>
            {
                new map._build_map_queue { name = "solo", enable_coins = true,
                    queue = new List<string> { "skeletons", "skeletons", "turn", "skeletons", "turn", "boss1", "turn", "skeletons", "turn" } },
                new map._build_map_queue { name = "pvp", enable_coins = false,
                    queue = new List<string> { "core_pvp", "bomb_pvp", "turn", "core_pvp", "turn" } },
                new map._build_map_queue { name = "boss_test", enable_coins = true,
                    queue = new List<string> { "boss1", "turn" } },
            };

            // colour themes: 0 forest (tree), 1 sand (tumbleweed), 2 ice, 3 cactus (rigidbodies), 4 hell
            m.color_themes = new List<map._color_theme>
            {
                Theme("forest", C(0.25f, 0.45f, 0.2f), ForestDecor()),
                Theme("sand", C(0.85f, 0.75f, 0.45f), TumbleweedDecor()),
                Theme("ice", C(0.8f, 0.9f, 1f), IceDecor()),
                Theme("cactus", C(0.75f, 0.55f, 0.3f), CactusDecor()),
                Theme("hell", C(0.45f, 0.1f, 0.08f), HellDecor()),
            };

            // Fills map.OBJS with the pools and prefabs the map places.
            BuildObjects(m);
            return m;
        }

        /// <summary>
        /// Every theme allows at most 8 decor objects.
        /// </summary>
        static map._color_theme Theme(string name, Color ground, GameObject decor) => new map._color_theme
        {
            name = name,
            ground = ground,
            decor_prefab = decor,
            decors = new map._decor { max = 8 },
        };

        // Decor sits off the track (way_pos false); obj.add only switches it on when reactive.
        static obj DecorObj(GameObject go)
        {
            // Must run after the decor's meshes are added, because MRS collects the renderers
            // present at call time; that is why every decor builder calls it last.
            var o = go.AddComponent<obj>();
            o.reactive = true;
            o.way_pos = false;
            o.way_direct = false;
            o.ground_color = true;
            // Passing true also collects renderers on inactive children.
            o.MRS = new List<MeshRenderer>(go.GetComponentsInChildren<MeshRenderer>(true));
            return o;
        }

        static GameObject ForestDecor()
        {
            // The trunk's box runs from y 0 to 2 and the crown mesh sits at y 2 on top of it.
            GameObject go = Prefab("forest");
            GameObject trunk = MeshObj("trunk", go.transform, Vector3.zero);
            MeshObj("crown", trunk.transform, new Vector3(0, 2f, 0));
            go.AddComponent<tree>().trunk = trunk.transform;
            Box(go, new Vector3(0, 1f, 0), new Vector3(0.6f, 2f, 0.6f));
            DecorObj(go);
            return go;
        }

        static GameObject TumbleweedDecor()
        {
            GameObject go = Prefab("tumbleweed");
            GameObject ball = MeshObj("ball", go.transform, new Vector3(0, 0.5f, 0));
            // The tumbleweed has no collider.
            go.AddComponent<tumbleweed>().ball = ball.transform;
            DecorObj(go);
            return go;
        }

        static GameObject IceDecor()
        {
            GameObject go = Prefab("ice");
            var ic = go.AddComponent<ice>();
            // Three stacked pieces at y 0.4, 0.8 and 1.2, matched by a box spanning y 0 to 1.2.
            for (int i = 0; i < 3; i++) ic.pieces.Add(MeshObj("piece_" + i, go.transform, new Vector3(0, 0.4f + i * 0.4f, 0)).transform);
            Box(go, new Vector3(0, 0.6f, 0), new Vector3(0.8f, 1.2f, 0.8f));
            DecorObj(go);
            return go;
        }

        static GameObject CactusDecor()
        {
            GameObject go = Prefab("cactus");
            MeshObj("cactus_mesh", go.transform, new Vector3(0, 0.7f, 0));
            // The cactus decor gets a non-kinematic Rigidbody, which makes it the only theme decor
            // that physics can move.
            go.AddComponent<Rigidbody>();
            Box(go, new Vector3(0, 0.7f, 0), new Vector3(0.5f, 1.4f, 0.5f));
            DecorObj(go);
            return go;
        }

        static GameObject HellDecor()
        {
            GameObject go = Prefab("rock");
            MeshObj("rock_mesh", go.transform, new Vector3(0, 0.5f, 0));
            // A unit cube resting on the ground, from y 0 to 1.
            Box(go, new Vector3(0, 0.5f, 0), new Vector3(1f, 1f, 1f));
            DecorObj(go);
            return go;
        }

        /// <summary>
        /// Builds every pooled or single map object and hangs it under the map's transform.
        /// </summary>
        static void BuildObjects(map m)
        {
            Transform mt = m.transform;
            var o = new map._objects();
            m.OBJS = o;

            GameObject trails = Obj("trails", mt);
            // Ten trail objects, each with its own trail material.
            for (int i = 0; i < 10; i++)
            {
                GameObject t = Obj("trail", trails.transform);
                t.AddComponent<TrailRenderer>().sharedMaterial = Mat("trail");
                o.trails.Add(t.transform);
            }
            o.coinMATS = new[] { Mat("coin_gold"), Mat("coin_silver") };

            GameObject mb = MeshObj("megabomb", mt, Vector3.zero);
            // The megabomb pickup is a loot object typed as megabomb.
            o.megabomb = mb.AddComponent<loot>();
            o.megabomb.type = loot.loot_type.megabomb;

            o.EMOJI = EmojiPrefab();

            GameObject turn = MeshObj("turn_block", mt, Vector3.zero);
            // The turn block's MRS is set by hand to the one renderer MeshObj gave it.
            o.turn_block = turn.AddComponent<obj>();
            o.turn_block.MRS = new List<MeshRenderer> { turn.GetComponent<MeshRenderer>() };

            // obstacles: walls on the track's diagonals, cacti beside it
            GameObject obstacles = Obj("obstacles", mt);
            // Indices 0 to 7 become walls and 8 to 11 cacti, giving 12 obstacles in total.
            for (int i = 0; i < 12; i++)
            {
                bool wall = i < 8;
                GameObject ob = Obj(wall ? "wall" : "cactus", obstacles.transform);
                MeshObj("mesh", ob.transform, new Vector3(0, 0.5f, 0));
                Box(ob, new Vector3(0, 0.5f, 0), wall ? new Vector3(0.4f, 1f, 1.6f) : new Vector3(0.5f, 1.4f, 0.5f));
                var u = ob.AddComponent<obj>();
                // Taken after the mesh child exists, so each obstacle lists its own renderer.
                u.MRS = new List<MeshRenderer>(ob.GetComponentsInChildren<MeshRenderer>(true));
                u.way_pos = wall;
                u.way_direct = wall;
                u.way_shaped = !wall;
                u.way_diagonal = true;
                // Walls keep the fixed angle of 0; cacti get 90.
                u.random_angle = wall ? 0 : 90;
                o.universal.Add(u);
            }

            // skeletons: 20 clones under the skeleton root; the flag stays on every fifth
            o.root = Obj("skeletons", mt).transform;
            // A single skeleton prefab is kept here, under the skeleton root above.
            o.skeleton_prefab = SkeletonPrefab();

            // the throwable bomb (duel bombs and the one the boss's queue carries)
            o.BOMB = BombObject(mt);

            GameObject bossBombs = Obj("boss_bombs", mt);
            // Ten boss bombs, pooled under their own root.
            for (int i = 0; i < 10; i++) o.SOLOBOMBS.Add(BossBomb(bossBombs.transform));

            o.speed_up = MeshObj("speed_up", mt, Vector3.zero).transform;

            GameObject oilPrefab = Prefab("oil");
            Mesh(oilPrefab);
            oilPrefab.AddComponent<oil>();
            var oilObj = oilPrefab.AddComponent<obj>();
            // Oil keeps its own colour, unlike theme decor, which sets ground_color.
            oilObj.ground_color = false;
            o.oil_prefab = oilPrefab;
            // At most 8 oil objects.
            o.oils = new map._decor { max = 8 };

            // the solo boss: a bot bike that drops bombs
            GameObject boss = BikeObject(Obj("soloboss", mt), true);
            // The solo boss is a bot bike built on a map object, not a prefab, so it exists once
            // in the scene.
            var bossBike = boss.GetComponent<bike>();
            // The bike holds the soloboss component placed on the same object.
            bossBike.SOLOBOSS = boss.AddComponent<soloboss>();
            o.SOLO_BOSS = bossBike;

            // A fixed array of two activator transforms.
            o.ability_activator = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject act = MeshObj("ability_activator", mt, Vector3.zero);
                act.AddComponent<ability_activator>();
                o.ability_activator[i] = act.transform;
            }

            GameObject hearts = Obj("hearts", mt);
            // Ten hearts, each with a glow child.
            for (int i = 0; i < 10; i++)
            {
                GameObject h = MeshObj("heart", hearts.transform, Vector3.zero);
                h.AddComponent<heart3d>().glow = MeshObj("glow", h.transform, Vector3.zero).transform;
                // GetComponent returns the heart3d added two lines above.
                o.HEARTS3D.Add(h.GetComponent<heart3d>());
            }
        }

        static GameObject EmojiPrefab()
        {
            GameObject go = Prefab("emoji");
            var e = go.AddComponent<emoji>();
            var auv = go.AddComponent<AnimatedUV>();
            GameObject root = Obj("root", go.transform);
            // The speech bubble sits high and behind the emoji root, tilted 45 degrees.
            GameObject bubble = MeshObj("bubble", root.transform, new Vector3(0, 5.26f, -2.46f));
            bubble.transform.localEulerAngles = new Vector3(45, 0, 0);
            // AnimatedUV drives the bubble's renderer.
            auv.MR = bubble.GetComponent<MeshRenderer>();
            e.AUV = auv;
            e.rootT = root.transform;
            e.buble_mesh_T = bubble.transform;
            return go;
        }

        static GameObject SkeletonPrefab()
        {
            GameObject go = Prefab("skeleton");
            MeshObj("body", go.transform, new Vector3(0, 0, 0));
            GameObject flagGo = Obj("flag", go.transform);
            flagGo.transform.localPosition = new Vector3(0.2f, 0.3f, 0);
            var fl = flagGo.AddComponent<flag>();
            // The flag cloth is offset and turned inside the flag object, and both the flag's
            // renderer and its transform refer to the cloth.
            GameObject cloth = MeshObj("cloth", flagGo.transform, new Vector3(0.28f, 0.63f, -0.24f));
            cloth.transform.localEulerAngles = new Vector3(-26, -90, 0);
            fl.MR = cloth.GetComponent<MeshRenderer>();
            fl.flagT = cloth.transform;
            var sk = go.AddComponent<skeleton>();
            sk.FLAG = fl;
            GameObject coin = MeshObj("coin", go.transform, new Vector3(0, 0.5f, 0));
            // The coin starts switched off inside each skeleton.
            coin.SetActive(false);
            sk.coin = coin.transform;
            return go;
        }

        /// <summary>
        /// A single bomb object with separate bomb and megabomb meshes, an arrow and a sparkle
        /// effect.
        /// </summary>
        static bomb BombObject(Transform parent)
        {
            GameObject go = Obj("bomb", parent);
            var b = go.AddComponent<bomb>();
            GameObject mesh = MeshObj("mesh", go.transform, Vector3.zero);
            b.meshT = mesh.transform;
            b.meshMR = mesh.GetComponent<MeshRenderer>();
            b.megabombMR = MeshObj("megabomb", go.transform, Vector3.zero).GetComponent<MeshRenderer>();
            GameObject arrow = MeshObj("arrow", go.transform, Vector3.zero);
            b.arrow = arrow.transform;
            b.arrowMR = arrow.GetComponent<MeshRenderer>();
            b.sparcle = Add<ParticleSystem>("sparcle", go.transform);
            b.bomb_arrow = MeshObj("bomb_arrow", go.transform, new Vector3(0, 2, -2)).transform;
            return b;
        }

        static bomb_soloboss BossBomb(Transform parent)
        {
            GameObject go = Obj("boss_bomb", parent);
            var b = go.AddComponent<bomb_soloboss>();
            // root is the mesh GameObject itself, not a transform.
            b.root = MeshObj("mesh", go.transform, Vector3.zero);
            b.megabombMR = MeshObj("megabomb", go.transform, Vector3.zero).GetComponent<MeshRenderer>();
            return b;
        }
    }
}
