// Shared plumbing for the tests: a game session on a fresh data folder, fed typed commands.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>One game in-process through the host, with its output kept for the assertions.</summary>
    public sealed class Play : IDisposable
    {
        public readonly string Data;
        public readonly StringWriter Out = new StringWriter();
        public Host.Session Session;

        public Play(string data = null, int seed = 1)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "bike_test_" + Guid.NewGuid().ToString("N"));
            Session = new Host.Session(Data, seed, Out);
        }

        /// <summary>Runs the commands and returns only what they printed.</summary>
        public string Do(params string[] lines)
        {
            int from = Out.GetStringBuilder().Length;
            foreach (var line in lines) Session.Execute(line);
            return Out.ToString().Substring(from);
        }

        /// <summary>A new session on the same data folder, as a restart of the game.</summary>
        public void Restart(int seed = 1)
        {
            Session = new Host.Session(Data, seed, Out);
        }

        /// <summary>The first object at a click path of the scene.</summary>
        public static UnityEngine.GameObject At(string path) => Host.Session.Find(path)[0];

        /// <summary>What the UI text at a click path reads.</summary>
        public static string TextAt(string path) => At(path).GetComponent<UnityEngine.UI.Text>().text;

        public void Dispose()
        {
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
