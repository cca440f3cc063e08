// The start: `dotnet run --project host -- [--server URL] [--data DIR] [--scene NAME]` runs the game as Unity's
// player would, then reads the player's input from standard input (see Commands).
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null, data = "data", scene = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--scene": scene = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine($"unknown option {args[i]}");
                        return 2;
                }
            }

            Launcher.Start(data, server, scene);
            return Commands.Run(Console.In, Console.Out);
        }
    }
}
