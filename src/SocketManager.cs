using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using SocketIOClient;
using UnityEngine;

/// <summary>
/// this keeps the socket.io connection to the game server. Replies arrive on another thread, so they are queued and run in Update.
/// </summary>
public class SocketManager : MonoBehaviour
{
    // this is the instance of the script.
    public static SocketManager instance;

    // this is the address of the game server.
    public string url = "http://localhost:3000";

    // this is true once the socket has connected.
    [HideInInspector]
    public bool hasConnected;

    // this is the socket.
    private SocketIO socket;

    // this holds the work that has to run on the main thread.
    private readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();

    // this is true when this object is being destroyed, so the socket closing is no error.
    private bool closing;

    /// <summary>
    /// this sets the instance to this.
    /// </summary>
    private void Awake()
    {
        // this sets the instance to this.
        instance = this;
    }

    /// <summary>
    /// this connects to the server.
    /// </summary>
    private void Start()
    {
        // this makes the socket; a failed connection is reported, not retried.
        socket = new SocketIO(new Uri(url), new SocketIOOptions { Reconnection = false });

        // this listens to the reply of every event.
        foreach (Events e in Enum.GetValues(typeof(Events)))
        {
            string name = e.ToString();
            socket.On(name, context =>
            {
                string json = context.GetValue<JsonElement>(0).GetRawText();
                mainThreadQueue.Enqueue(() => HandleReply(name, new JSONObject(json)));
                return Task.CompletedTask;
            });
        }

        socket.OnConnected += (sender, args) => mainThreadQueue.Enqueue(Connected);
        socket.OnDisconnected += (sender, reason) => mainThreadQueue.Enqueue(OpenErrorDialog);

        // this opens the error dialog when the connection fails.
        socket.ConnectAsync().ContinueWith(task => mainThreadQueue.Enqueue(OpenErrorDialog), TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// this runs the queued replies on the main thread.
    /// </summary>
    private void Update()
    {
        while (mainThreadQueue.TryDequeue(out Action action))
        {
            action();
        }
    }

    /// <summary>
    /// this closes the socket.
    /// </summary>
    private void OnDestroy()
    {
        closing = true;
        if (socket != null)
        {
            socket.Dispose();
        }
    }

    /// <summary>
    /// this is called when the socket has connected; the first time it opens what comes after the splash.
    /// </summary>
    private void Connected()
    {
        bool firstConnection = !hasConnected;
        hasConnected = true;

        if (firstConnection)
        {
            ScreenManager.instance.OpenAfterSplash();
        }
    }

    /// <summary>
    /// this opens the server error dialog, unless it is open already.
    /// </summary>
    private void OpenErrorDialog()
    {
        if (!closing && !ScreenManager.instance.ErrorDialogIsOpen)
        {
            ScreenManager.instance.OpenServerErrorDialog();
        }
    }

    /// <summary>
    /// this checks the connection once: with a connection the game state is asked, without one the error dialog opens.
    /// </summary>
    public void PollServerOnce()
    {
        if (socket != null && socket.Connected)
        {
            GameManager.instance.HasConnection();
        }
        else
        {
            OpenErrorDialog();
        }
    }

    /// <summary>
    /// this sends an event to the server, with the data as one json object.
    /// </summary>
    public void SendEvent(Events e, Dictionary<string, string> data)
    {
        Task sending = data == null ? socket.EmitAsync(e.ToString()) : socket.EmitAsync(e.ToString(), new object[] { data });

        // this reports a failed send on the main thread.
        sending.ContinueWith(task => mainThreadQueue.Enqueue(() => Debug.LogError("could not send " + e + ": " + task.Exception.GetBaseException().Message)), TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// this passes a reply of the server on to the managers.
    /// </summary>
    private void HandleReply(string name, JSONObject reply)
    {
        switch (name)
        {
            case "GetGameState":
                string state = Text(reply.GetField("state"));

                // this is the answer to the host that wants to create a lobby.
                if (GameManager.instance.isCreatingLobby)
                {
                    if (state == "none")
                        GameManager.instance.CanCreateLobby();
                    else
                        ScreenManager.instance.OpenBussyDialog();
                }
                // this is the check at start-up: a member is taken to the open lobby.
                else if (state == "lobby" && !UserManager.instance.user.host)
                {
                    ScreenManager.instance.OpenParticipateScreen();
                }
                break;

            case "GetLocations":
                JSONObject locations = reply.GetField("locations");
                string[] locationNames = new string[locations.Count];
                for (int i = 0; i < locations.Count; i++)
                    locationNames[i] = Text(locations[i]);
                GameManager.instance.SetLocationButtons(locationNames);
                break;

            case "GetBreakReasons":
                JSONObject reasons = reply.GetField("reasons");
                List<string> reasonNames = new List<string>();
                for (int i = 0; i < reasons.Count; i++)
                    reasonNames.Add(Text(reasons[i]));
                GameManager.instance.SetReasonButtons(reasonNames);
                break;

            case "CreateLobby":
                GameManager.instance.SetLobbyInfo(reply.GetField("host").ToString(), reply.GetField("location").ToString(), reply.GetField("users"));
                ScreenManager.instance.OpenLobby();
                break;

            case "GetHostStats":
                string host = Text(reply.GetField("host"));
                UserManager.instance.user.SetHostname(host);
                GameManager.instance.SetParticipateInfo(host);
                break;

            case "JoinLobby":
                GameManager.instance.SetLobbyInfo(reply.GetField("host").ToString(), reply.GetField("location").ToString(), reply.GetField("users"));

                // this takes a member to the lobby.
                if (!UserManager.instance.user.host)
                    ScreenManager.instance.OpenLobby();
                break;

            case "ReadyPlayer":
                if (UserManager.instance.user.host)
                    GameManager.instance.UpdateLobbyInfo(Text(reply.GetField("userName")));
                break;

            case "StartGame":
                GameManager.instance.GroupPlayerAmount = int.Parse(Text(reply.GetField("playerAmount")));
                GameManager.instance.SetTimer(Text(reply.GetField("startTime")), int.Parse(Text(reply.GetField("duration"))));

                // this lets the host draw the first puzzle.
                if (UserManager.instance.user.host)
                    PuzzleDataManager.instance.GetRandomPuzzle();
                break;

            case "SetPuzzleID":
                PuzzleDataManager.instance.SetPuzzle(Text(reply.GetField("catId")), Text(reply.GetField("puzzleId")));
                PuzzleManager.instance.SetPuzzlePiece(int.Parse(Text(reply.GetField("piece"))), int.Parse(Text(reply.GetField("playerAmount"))));
                ScreenManager.instance.OpenGame();
                break;

            case "SendAnswerValidation":
                PuzzleManager.instance.GetResult(bool.Parse(Text(reply.GetField("answer"))));
                break;

            case "NoPuzzles":
                GameManager.instance.FinishedPuzzles();
                break;

            case "EndBreak":
                ScreenManager.instance.OpenParty();
                break;

            case "StopGame":
                ScreenManager.instance.OpenGameStoppedDialog();
                break;
        }
    }

    /// <summary>
    /// this reads a value of a reply as text, without the quotes that json strings keep.
    /// </summary>
    private static string Text(JSONObject value)
    {
        return value.ToString().Replace("\"", string.Empty);
    }
}
