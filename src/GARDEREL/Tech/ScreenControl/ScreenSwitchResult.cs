namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// The outcome of a requested screen switch.
    /// </summary>
    public enum ScreenSwitchResult {
        noChange,
        blocked,
        passed
    }

}
