namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// The state of a screen; closed comes first, so a new screen starts closed.
    /// </summary>
    public enum ScreenState {
        closed,
        opening,
        open,
        closing
    }

}
