// The start: `dotnet run --project host -- [--data DIR] [--seed N] [--debug NAME=VALUE ...]`, then one command a
// line on standard input (click PATH, buttons, texts, key NAME, drag PATH DX DY, wait SECONDS, state, quit) until
// quit, end of input or Application.Quit.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "./data";
            int? seed = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int s)) { seed = s; i++; }
                else if (args[i] == "--debug" && i + 1 < args.Length && GameScene.SetDebug(args[i + 1])) i++;
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--seed N] [--debug NAME=VALUE ...]");
                    return 2;
                }
            }

            var session = new Session(Path.GetFullPath(data), seed, Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!session.Execute(line)) break;
            Console.Out.Flush();
            return 0;
        }
    }
}
