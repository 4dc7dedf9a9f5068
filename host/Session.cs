// One running game in-process: a fresh engine with the three scenes registered, started in the loading scene,
// and the typed commands turned into frames, touches and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every command that moves time goes through Step, so frames, screen reports and the quit
    /// check always happen together.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Each Step advances the engine by exactly this much, so a wait time becomes a frame
        /// count.
        /// </summary>
        const float Frame = 1f / 60f;
        /// <summary>
        /// A drag is split into this many equal moves, one per frame. For example, dy -50 becomes
        /// -5 per frame.
        /// </summary>
        const int DragFrames = 10;

        readonly TextWriter output;
        /// <summary>
        /// The last screen reported. It starts null, so the first non-empty screen is always
        /// announced.
        /// </summary>
        string screen;
        bool ended;

        /// <summary>
        /// All three scenes are registered before the first LoadScene call. WatchScreen then
        /// reports the starting screen at once, before any command runs.
        /// </summary>
        public Session(string dataDir, int? seed = null, TextWriter output = null)
        {
            this.output = output ?? Console.Out;
            Engine.Out = this.output;
            Engine.Reset(dataDir, seed);
            Engine.RegisterScene("load_screen", LoadScene.BuildLoadScreen);
            Engine.RegisterScene("GAME", GameScene.Build);
            Engine.RegisterScene("_fyber_test2", LoadScene.BuildAdsTest);
            Engine.LoadScene("load_screen");
            WatchScreen();
        }

        /// <summary>False once the run has ended (quit, Application.Quit).</summary>
        public bool Running => !ended;

        /// <summary>The screen shown now: the nui group in "GAME", the scene name elsewhere.</summary>
        public string Screen
        {
            get
            {
                // Outside GAME the scene name is the screen. Inside GAME an absent G.NUI or an
                // empty cur_group gives "", which WatchScreen never announces.
                if (Engine.CurrentScene == "GAME")
                    return G.NUI && !string.IsNullOrEmpty(G.NUI.cur_group) ? G.NUI.cur_group : "";
                return Engine.CurrentScene ?? "";
            }
        }

        /// <summary>Runs one command; false once the run has ended.</summary>
        public bool Execute(string line)
        {
            // After quit or a game-side quit, every further line is ignored, nothing is printed,
            // and the result is false.
            if (ended) return false;
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of
            // blanks. A blank line does nothing and keeps the run going.
            string[] w = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            try
            {
                switch (w[0])
                {
                    case "click":
                        // The path is taken from the raw line through Rest rather than from w, so
                        // spaces inside object names survive as typed.
                        if (w.Length < 2) Say("click: PATH missing");
                        else Click(Rest(line, 1));
                        break;
                    case "buttons":
                        SayList("buttons", Buttons());
                        break;
                    case "texts":
                        SayList("texts", Texts());
                        break;
                    case "key":
                        if (w.Length != 2) Say("key: NAME missing");
                        else Key(w[1]);
                        break;
                    case "drag":
                        // The last two words are dx and dy, and everything between is the path,
                        // joined with single spaces. For example, "drag A/B C 0 -50" gives path
                        // "A/B C", dx 0 and dy -50.
                        if (w.Length < 4 || !TryFloat(w[w.Length - 2], out float dx) || !TryFloat(w[w.Length - 1], out float dy))
                            Say("drag: usage: drag PATH DX DY");
                        else Drag(string.Join(" ", w, 1, w.Length - 3), dx, dy);
                        break;
                    case "wait":
                        // Negative or unparsable times are refused. "wait 0" is accepted and runs
                        // no frame.
                        if (w.Length != 2 || !TryFloat(w[1], out float s) || s < 0) Say("wait: usage: wait SECONDS");
                        else Wait(s);
                        break;
                    case "state":
                        Say(State());
                        break;
                    // Setting ended makes Execute return false, which ends the input loop in
                    // Program.
                    case "quit":
                        Say("quit");
                        ended = true;
                        break;
                    default:
                        Say("error: unknown command '" + w[0] + "' (click, buttons, texts, key, drag, wait, state, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception from a command becomes one error line. The session keeps running
                // and output is still flushed.
                Say("error: " + e.GetType().Name + ": " + e.Message);
            }
            // Output is flushed after each command, so a process driving standard input sees the
            // reply before it sends the next line.
            output.Flush();
            return !ended;
        }

        // ---------------------------------------------------------------- frames
        /// <summary>Runs frames of 1/60 s for the given time (stops early if the run ends).</summary>
        public void Wait(float seconds)
        {
            // The frame count is rounded. For example, 0.5 s gives 30 frames, 0.01 s gives
            // round(0.6) = 1 frame, and 0.005 s gives 0 frames.
            int n = Mathf.RoundToInt(seconds / Frame);
            for (int i = 0; i < n && !ended; i++) Step();
        }

        void Step()
        {
            Engine.Step(Frame);
            WatchScreen();
            // The ended guard keeps this message from being printed more than once.
            if (Engine.QuitRequested && !ended)
            {
                ended = true;
                Say("quit: the game quit");
            }
        }

        void WatchScreen()
        {
            string now = Screen;
            // Empty screens and repeats of the current screen are not printed.
            if (now != "" && now != screen)
            {
                screen = now;
                Say("screen: " + now);
            }
        }

        void Say(string s) => output.WriteLine(s);

        /// <summary>
        /// A header with the count comes first, then each item indented by two spaces. An empty
        /// list prints only "NAME: 0".
        /// </summary>
        void SayList(string command, List<string> lines)
        {
            Say(command + ": " + lines.Count);
            foreach (string line in lines) Say("  " + line);
        }

        /// <summary>
        /// Drops the first words separated by spaces or tabs and keeps the rest verbatim. For
        /// example, Rest("click  A/B  C", 1) cuts at the first space, trims the leading blank and
        /// returns "A/B  C".
        /// </summary>
        static string Rest(string line, int words)
        {
            string s = line.Trim();
            for (int i = 0; i < words; i++)
            {
                int sp = s.IndexOfAny(new[] { ' ', '\t' });
                s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
            }
            return s;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same on every machine. NumberStyles.Float
        /// also allows a sign and an exponent.
        /// </summary>
        static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

        // ---------------------------------------------------------------- key
        void Key(string name)
        {
            // The match is case-insensitive, so "space" works. Enum.TryParse would also accept
            // bare numbers as key values, so purely numeric names are refused here.
            if (!Enum.TryParse(name, true, out KeyCode k) || int.TryParse(name, out _))
            {
                Say("key: unknown key '" + name + "'");
                return;
            }
            // The canonical enum name is printed, then one frame runs so the game sees the press.
            Say("key: " + k);
            Input.PressKey(k);
            Step();
        }

        // ---------------------------------------------------------------- paths
        // A path is object names from a root joined by '/'; the 2nd, 3rd… of same-named siblings is NAME#2, NAME#3.
        static string Segment(Transform t)
        {
            // Counts same-named siblings up to and including t. The first keeps its bare name, and
            // the second among siblings named "a" becomes "a#2".
            IEnumerable<GameObject> siblings = t.parent == null ? Engine.Roots : Children(t.parent);
            int n = 0;
            foreach (GameObject s in siblings)
            {
                if (s.name != t.name) continue;
                n++;
                if (s.transform == t) break;
            }
            return n > 1 ? t.name + "#" + n : t.name;
        }

        public static string PathOf(Transform t)
        {
            var parts = new List<string>();
            // Walks up to the root, putting each segment in front, so the result reads root first.
            for (; t != null; t = t.parent) parts.Insert(0, Segment(t));
            return string.Join("/", parts);
        }

        static IEnumerable<GameObject> Children(Transform t)
        {
            // Yields lazily. Callers that recurse while walking copy the result into a list first.
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i).gameObject;
        }

        /// <summary>All objects matching the path, in hierarchy order.</summary>
        public static List<GameObject> Find(string path)
        {
            var found = new List<GameObject>();
            // Outer blanks and slashes are trimmed, so "/Canvas/print/" matches the same objects
            // as "Canvas/print".
            string[] segs = path.Trim().Trim('/').Split('/');
            Match(Engine.Roots, segs, 0, found);
            return found;
        }

        static void Match(IEnumerable<GameObject> level, string[] segs, int i, List<GameObject> found)
        {
            string name = segs[i];
            int index = 0;
            int hash = name.LastIndexOf('#');
            // A "#k" suffix counts as an index only when k is a positive integer and the '#' is
            // not the first character. Otherwise, as with "a#0" or "#2", the whole segment is
            // matched as a literal name.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k) && k > 0) { index = k; name = name.Substring(0, hash); }
            int n = 0;
            foreach (GameObject go in new List<GameObject>(level))
            {
                if (go.name != name) continue;
                n++;
                // Without an index, every same-named object at a level matches, so one path can
                // find several objects. Click tries them in hierarchy order.
                if (index > 0 && n != index) continue;
                if (i == segs.Length - 1) found.Add(go);
                else Match(Children(go.transform), segs, i + 1, found);
            }
        }

        // ---------------------------------------------------------------- buttons
        static string WhyNot(Button b)
        {
            // The order of checks decides which single reason is reported. Null means the button
            // can be pressed.
            if (!b.gameObject.activeInHierarchy) return "is inactive";
            if (!b.enabled) return "is disabled";
            if (!b.interactable) return "is not interactable";
            if (!b.IsInteractable()) return "is under a CanvasGroup that is not interactable";
            return null;
        }

        /// <summary>The paths of the buttons `click` would press now.</summary>
        public List<string> Buttons()
        {
            var list = new List<string>();
            foreach (GameObject root in Engine.Roots) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<string> list)
        {
            // An inactive object ends the walk for its whole subtree. A path is listed once even
            // if it carries several pressable buttons.
            if (!go.activeInHierarchy) return;
            foreach (Button b in go.GetComponents<Button>())
                if (WhyNot(b) == null) { list.Add(PathOf(go.transform)); break; }
            foreach (GameObject ch in new List<GameObject>(Children(go.transform))) Collect(ch, list);
        }

        // ---------------------------------------------------------------- texts
        /// <summary>Each UI Text on screen now (active and enabled), as "PATH: text" with line breaks shown as \n.</summary>
        public List<string> Texts()
        {
            var list = new List<string>();
            foreach (GameObject root in Engine.Roots)
                foreach (Text t in root.GetComponentsInChildren<Text>())
                    if (t.enabled) list.Add(PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
            return list;
        }

        /// <summary>Presses the first pressable button at PATH (its onClick), then runs one frame.</summary>
        public bool Click(string path)
        {
            // Presses the first match whose Button passes WhyNot. When none does, the reason
            // reported is the first candidate's, because why keeps its first value.
            List<GameObject> found = Find(path);
            if (found.Count == 0) { Say("click: " + path + ": not found"); return false; }
            string why = null;
            foreach (GameObject go in found)
            {
                Button b = go.GetComponent<Button>();
                if (b == null) { why = why ?? "has no Button"; continue; }
                string w = WhyNot(b);
                if (w != null) { why = why ?? w; continue; }
                Say("click: " + PathOf(go.transform));
                // An exception from a handler is logged rather than ending the command, so the
                // screen check and the frame still run.
                try { b.onClick.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                // Checked before Step so a screen change made by the handler itself is reported
                // ahead of the frame's output.
                WatchScreen();
                Step();
                return true;
            }
            Say("click: " + path + ": " + why);
            return false;
        }

        // ---------------------------------------------------------------- drag
        /// <summary>Holds the mouse while the ScrollRect at PATH is dragged by (dx, dy) over a few frames, then lets go.</summary>
        public bool Drag(string path, float dx, float dy)
        {
            ScrollRect sr = null;
            // The loop stops at the first active match with a ScrollRect. The check after it turns
            // away a match that is inactive or disabled.
            foreach (GameObject go in Find(path))
            {
                sr = go.GetComponent<ScrollRect>();
                if (sr != null && go.activeInHierarchy) break;
            }
            if (sr == null) { Say("drag: " + path + ": no ScrollRect there"); return false; }
            if (!sr.gameObject.activeInHierarchy || !sr.enabled) { Say("drag: " + path + ": is inactive"); return false; }
            Say("drag: " + PathOf(sr.transform) + " " + dx.ToString(CultureInfo.InvariantCulture) + " " + dy.ToString(CultureInfo.InvariantCulture));
            // The mouse goes down at the ScrollRect's position and a frame runs, then each of the
            // DragFrames frames moves it by d. The mouse is released at the final position.
            Vector3 at = sr.transform.position;
            Input.SetMouse(true, at);
            sr.HostBeginDrag();
            Step();
            var d = new Vector2(dx, dy) / DragFrames;
            for (int i = 0; i < DragFrames && !ended; i++)
            {
                at += (Vector3)d;
                Input.SetMouse(true, at);
                sr.HostDrag(d);
                Step();
            }
            sr.HostEndDrag();
            Input.SetMouse(false, at);
            // The frame after release is skipped when the run already ended during the drag.
            if (!ended) Step();
            return true;
        }

        // ---------------------------------------------------------------- state
        /// <summary>state: screen=… coins=… keys=… best=… chest=SCORE/NEED boss=… timeScale=… riders=NAME:SCORE:riding|crashed:z=Z:way=Z,…
        /// (way: the track's z 3.5 ahead of the rider, where the bot aims)</summary>
        public string State()
        {
            var s = new StringBuilder("state: screen=");
            s.Append(Screen == "" ? "-" : Screen);
            // Player values are read only in GAME with G.PL present. Otherwise each field prints
            // "-".
            player pl = Engine.CurrentScene == "GAME" && G.PL ? G.PL : null;
            if (pl != null)
            {
                s.Append(" coins=").Append(G.decod(pl.coins));
                s.Append(" keys=").Append(G.decod(pl.keys));
                s.Append(" best=").Append(G.decod(pl.best));
                s.Append(" chest=").Append(G.decod(pl.chest_score)).Append('/').Append(G.decod(pl.chest_score_need));
            }
            else s.Append(" coins=- keys=- best=- chest=-/-");
            s.Append(" boss=");
            if (pl != null && G.MAP)
            {
                s.Append(G.MAP.cur_boss);
                bike boss = G.MAP.OBJS.SOLO_BOSS;
                // The riding or crashed suffix appears only for an active boss: kinematic prints
                // riding, otherwise crashed.
                if (boss && boss.gameObject.activeSelf) s.Append(boss.RBmoto.isKinematic ? ":riding" : ":crashed");
            }
            else s.Append('-');
            s.Append(" timeScale=").Append(Time.timeScale.ToString("0.###", CultureInfo.InvariantCulture));
            s.Append(" riders=");
            if (pl != null)
            {
                var riders = new List<string>();
                foreach (bike b in pl.players)
                    if (b) riders.Add(b.name + ":" + G.decod(b.score) + ":" + (b.RBmoto.isKinematic ? "riding" : "crashed")
                        + ":z=" + F(b.transform.position.z) + ":way=" + F(G.MAP.get_way_zad(b.transform.position.x + 3.5f).x));
                s.Append(string.Join(",", riders));
            }
            return s.ToString();
        }

        /// <summary>
        /// One decimal in the invariant culture. For example, 12.345 prints as "12.3".
        /// </summary>
        static string F(float f) => f.ToString("0.0", CultureInfo.InvariantCulture);
    }
}
