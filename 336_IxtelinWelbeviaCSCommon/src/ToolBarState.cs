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
    }
}
