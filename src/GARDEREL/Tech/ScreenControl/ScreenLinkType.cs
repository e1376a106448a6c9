namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// How a ScreenLinker's screen follows its base screens.
    /// </summary>
    public enum ScreenLinkType {
        linkedToAll,
        linkedToAny,
        linkedToAllAutoOpen
    }

}
