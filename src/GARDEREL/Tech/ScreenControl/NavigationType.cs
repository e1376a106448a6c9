namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// What a navigation button does.
    /// </summary>
    public enum NavigationType {
        openTarget,
        close,
        next,
        previous
    }

}
