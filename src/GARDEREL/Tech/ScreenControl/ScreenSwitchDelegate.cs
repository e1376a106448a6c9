using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Asked before a switch; returning false blocks it.
    /// </summary>
    public delegate bool ScreenSwitchDelegate(List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack);

    /// <summary>
    /// Asked before a switch for each layer that changes; returning false blocks it.
    /// </summary>
    public delegate bool ScreenSwitchLayerDelegate(int layer, List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack);

}
