using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GARDEREL.Tech.ScreenControl;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Issue 3: SocketManager connects to the server, its events reach it, and the replies run inside a frame.
    /// </summary>
    public class SocketTests : AppTest
    {
        [Fact]
        public void SentEventsReachTheServerAndRepliesRunOnTheMainThread()
        {
            StartApp();
            Assert.True(SocketManager.instance.hasConnected);
            Assert.True(IsOpen("MainScreen"), "OpenAfterSplash ran");

            int replyThread = 0;
            ScreenBase lobby = HostScenes.Screens["LobbyScreen"];
            lobby.OnScreenOpen += d => replyThread = Environment.CurrentManagedThreadId;
            lobby.OnScreenOpenInstant += d => replyThread = Environment.CurrentManagedThreadId;
            SocketManager.instance.SendEvent(Events.CreateLobby, new Dictionary<string, string>
            {
                { "userId", "u-host" }, { "sendNotification", "False" }, { "location", "Kantine" }, { "userName", "Anna" }, { "groupId", "group1" }
            });

            // the peer sees the app's lobby; no frame runs meanwhile.
            Peer peer = NewPeer();
            Func<bool> seen = () => peer.Received.Any(r => r.Key == "GetHostStats" && r.Value.GetProperty("host").GetString() == "Anna");
            Stopwatch clock = Stopwatch.StartNew();
            while (!seen() && clock.Elapsed.TotalSeconds < 10)
            {
                peer.Send("GetHostStats", new Dictionary<string, string> { { "groupId", "group1" } });
                Thread.Sleep(100);
            }
            Assert.True(seen());

            // the app's reply has arrived by now, but it waits for a frame.
            Thread.Sleep(300);
            Assert.False(IsOpen("LobbyScreen"));
            WaitUntil(() => IsOpen("LobbyScreen"));
            Assert.Equal(Environment.CurrentManagedThreadId, replyThread);
        }
    }
}
