namespace Ixtelin.Welbevia.CS.Common
{
    public enum ToolBarState
    {
        /// <summary>
        /// Explicit -1 keeps Select at 0, so default(ToolBarState) is Select, not Invalid.
        /// </summary>
        Invalid = -1,
        Select,
        Pen,
        Paint,
        Clone,
        EffectExtender,
        Move,
        Remove,
        // Studio states the canvas (125 PluginView) also tests for: the colour picker, device
        // placement, the light pac view, effect playback, and no tool at all.
        Eyedropper,
        Positioning,
        LightPac,
        Play,
        None,
    }
}
