using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using SocketIOClient;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// this runs the server stand-in for one test: node stubs/server/server.js 0.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public readonly string Url;
        private readonly Process process;

        public Server()
        {
            string root = Path.GetDirectoryName(HostSession.FindSourceFolder());
            process = Process.Start(new ProcessStartInfo("node", "stubs/server/server.js 0") { WorkingDirectory = root, RedirectStandardOutput = true });
            Url = "http://127.0.0.1:" + process.StandardOutput.ReadLine().Split(' ').Last();
        }

        public void Dispose()
        {
            process.Kill(true);
            process.WaitForExit();
        }
    }

    /// <summary>
    /// this is a second user of the test: a plain socket.io client that keeps what the server sends it.
    /// </summary>
    public sealed class Peer : IDisposable
    {
        private readonly SocketIO socket;
        public readonly ConcurrentQueue<KeyValuePair<string, JsonElement>> Received = new ConcurrentQueue<KeyValuePair<string, JsonElement>>();

        public Peer(string url)
        {
            socket = new SocketIO(new Uri(url));
            socket.OnAny((name, context) =>
            {
                Received.Enqueue(new KeyValuePair<string, JsonElement>(name, context.GetValue<JsonElement>(0)));
                return Task.CompletedTask;
            });
            socket.ConnectAsync().Wait();
        }

        public void Send(string name, Dictionary<string, string> data)
        {
            socket.EmitAsync(name, new object[] { data }).Wait();
        }

        public bool Got(string name)
        {
            return Received.Any(r => r.Key == name);
        }

        public void Dispose()
        {
            socket.Dispose();
        }
    }

    /// <summary>
    /// this starts the app as the Host does, against a running server stand-in, for a test of the app's jobs.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly Server server = new Server();
        protected readonly StringWriter output = new StringWriter();
        protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
        protected HostSession host;
        private readonly List<Peer> peers = new List<Peer>();

        /// <summary>
        /// this saves the user's PlayerPrefs, loads the app and runs frames until it is connected and past the splash.
        /// </summary>
        protected void StartApp(string userId = "u-host", string userName = "Anna", string groupId = "group1", bool firstUse = false)
        {
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(Path.Combine(dataFolder, "playerprefs.json"), JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "UserId", userId }, { "Username", userName }, { "UserGroupId", groupId },
                { "UserGroupName", groupId == "" ? "" : "Team Noord" }, { "FirstUse", firstUse.ToString() }
            }));
            StubEngine.ClearWorld();
            OneSignal.Reset();
            host = new HostSession(server.Url, dataFolder, output) { FrameSleepMs = 2 };
            WaitUntil(() => SocketManager.instance != null && SocketManager.instance.hasConnected);
        }

        /// <summary>
        /// this makes a second user with the given id and name.
        /// </summary>
        protected Peer NewPeer()
        {
            Peer peer = new Peer(server.Url);
            peers.Add(peer);
            return peer;
        }

        /// <summary>
        /// this runs frames until the condition holds, and fails after twenty seconds.
        /// </summary>
        protected void WaitUntil(Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 20)
            {
                if (condition())
                    return;
                host.Frame();
            }
            Assert.True(condition(), "timed out; output:\n" + output);
        }

        protected void Run(params string[] commands)
        {
            foreach (string command in commands)
                host.Execute(command);
        }

        protected static bool IsOpen(string screen)
        {
            return HostScenes.Screens[screen].IsOpen;
        }

        public void Dispose()
        {
            StubEngine.ClearWorld();
            foreach (Peer peer in peers)
                peer.Dispose();
            server.Dispose();
            Directory.Delete(dataFolder, true);
        }
    }
}
