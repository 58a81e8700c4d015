// The start: does the Unity player's part. It starts the stand-in game server in-process (unless
// --server names one), points Request.server at it, sets persistentDataPath, loads the first
// scene and runs frames, then reads commands from stdin, one a line, and prints what each changed.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null, data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--server") server = args[++i];
                else if (args[i] == "--data") data = args[++i];
            }
            GameServer.ServerHost host = null;
            if (server == null)
            {
                host = GameServer.ServerHost.Start();
                server = host.Url;
            }
            if (data == null) data = UnityEngine.Application.persistentDataPath;
            string logPath = Path.Combine(data, "player.log");
            Directory.CreateDirectory(data);
            using (var log = new StreamWriter(logPath, false) { AutoFlush = true })
            {
                UnityEngine.Debug.Writer = log;
                Console.WriteLine("server " + server + ", data " + data + ", log " + logPath);
                var session = new Session(server, data);
                Console.Write(session.Boot());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    if (line == "quit") break;
                    Console.WriteLine("> " + line);
                    Console.Write(session.Execute(line));
                }
            }
            if (host != null) host.Stop();
            return 0;
        }
    }
}
