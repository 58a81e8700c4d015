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

        protected GameTest()
        {
            server = GameServer.ServerHost.Start();
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Debug.Writer = TextWriter.Null;
            Application.persistentDataPath = dataPath;
            Request.server = server.Url;
            PlayerLoop.Reset();
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            server.Stop();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
