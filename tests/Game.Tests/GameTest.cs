using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test: its own stand-in server on a free loopback port, its own
    /// persistentDataPath, a fresh player loop.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly GameServer.ServerHost server;
        protected readonly string dataPath;
        readonly bool keep;

        protected GameTest()
        {
            // The frames block on the in-process server's replies: keep threads at hand for both.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
            server = GameServer.ServerHost.Start();
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            // GAME_TEST_LOGS=1 keeps each test's folder with the game's log in it.
            keep = Environment.GetEnvironmentVariable("GAME_TEST_LOGS") == "1";
            Debug.Writer = keep ? new StreamWriter(Path.Combine(dataPath, "game.log")) { AutoFlush = true } : TextWriter.Null;
            Application.persistentDataPath = dataPath;
            // A phone in Spanish, whatever the machine's LANG.
            Application.systemLanguage = SystemLanguage.Spanish;
            Request.server = server.Url;
            PlayerLoop.Reset();
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            server.Stop();
            if (keep) Console.Error.WriteLine("game log: " + dataPath + "/game.log");
            else try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
