// The start: plays the engine's part (scenes, frame loop, input) for the game's scripts.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "data";
            string script = null;
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else if (args[i] == "--script" && i + 1 < args.Length)
                {
                    script = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: host [--data DIR] [--script FILE]");
                    return 2;
                }
            }

            GameHost host = new GameHost(Console.Out);
            host.Start(data);
            TextReader input = (script != null) ? new StreamReader(script) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!host.Execute(line))
                {
                    break;
                }
            }
            // The end of the input ends the program as the quit command does
            host.Execute("quit");
            return 0;
        }
    }
}
