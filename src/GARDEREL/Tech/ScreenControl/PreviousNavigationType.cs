namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Which previous screen a navigation button goes back to.
    /// </summary>
    public enum PreviousNavigationType {
        regular,
        global,
        targetLayer
    }

}
