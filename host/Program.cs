// Entry point: `dotnet run --project host [-- [--save DIR] [--test-device] [--offline]]`, then commands on standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine.StandIn;

namespace FootballClub.Host
{
    public static class Program
    {
        /// <summary>
        /// Parses the options, starts the loopback server unless offline, and boots the game. A
        /// background thread reads standard input, while this thread runs the commands and the
        /// engine frames.
        /// </summary>
        public static int Main(string[] args)
        {
            // The save folder comes from --save first, then the FOOTBALLCLUB_SAVE variable, then
            // FootballClub under the local application data folder.
            string saveFolder = Environment.GetEnvironmentVariable("FOOTBALLCLUB_SAVE")
                                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FootballClub");
            bool testDevice = false, offline = false;
            for (int i = 0; i < args.Length; i++)
            {
                // A trailing --save with no folder after it falls through to the unknown-option
                // error and exit code 2.
                if (args[i] == "--save" && i + 1 < args.Length) saveFolder = args[++i];
                else if (args[i] == "--test-device") testDevice = true;
                else if (args[i] == "--offline") offline = true;
                else { Console.Error.WriteLine("unknown option " + args[i] + "; options: --save DIR, --test-device, --offline"); return 2; }
            }

            // The device's network: a server on this machine answers the game's online ping (none with --offline).
            using LoopbackServer network = offline ? null : LoopbackServer.Start();
            GameBoot game = GameBoot.Start(saveFolder, testDevice, network?.Url ?? "http://127.0.0.1:9/", offline);
            GameConsole console = new GameConsole(game);
            Console.WriteLine("Football Club started (save: " + saveFolder + "). " + GameConsole.Help);

            BlockingCollection<string> lines = new BlockingCollection<string>();
            // A background thread does not keep the process alive after Main returns. Lines go
            // through the queue, so the game is only driven from this thread.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            // Each pass runs one queued command, or otherwise lets the game run for a sixtieth of
            // a second, so the game keeps running while no input arrives.
            while (!console.QuitRequested)
            {
                if (lines.TryTake(out string line))
                {
                    string output = console.Execute(line);
                    if (output.Length > 0) Console.WriteLine(output);
                    continue;
                }
                // Once input has ended and the queue is empty, the game is quit as if "quit" had
                // been typed.
                if (lines.IsCompleted)
                {
                    console.Execute("quit");
                    break;
                }
                Engine.RunFor(1f / 60f);
            }
            return 0;
        }
    }
}
