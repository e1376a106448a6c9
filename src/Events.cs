/// <summary>
/// this holds the names of the events that are sent to the server; the replies come back under the same names.
/// </summary>
public enum Events
{
    GetGameState,
    GetLocations,
    GetBreakReasons,
    CreateLobby,
    GetHostStats,
    JoinLobby,
    ReadyPlayer,
    LeaveLobby,
    SaveReason,
    StartGame,
    SetPuzzleID,
    SendAnswerValidation,
    NoPuzzles,
    ExtendGame,
    EndBreak,
    StopGame,
    LeaveGame,
    GetAllGroups
}
