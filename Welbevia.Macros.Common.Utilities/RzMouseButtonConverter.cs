using System.Windows.Forms;

namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// The numbering of mouse buttons in macro events (MouseButtonEvent.MouseButton): 1 left,
    /// 2 right, 3 middle (scroll click), 4 back (XButton1), 5 forward (XButton2); 0 is no button.
    /// It follows the mouse assignments of a mapping, shifted by one (Click 0 is button 1).
    /// </summary>
    public static class RzMouseButtonConverter
    {
        public const int None = 0;
        public const int Left = 1;
        public const int Right = 2;
        public const int Middle = 3;
        public const int Back = 4;
        public const int Forward = 5;

        /// <summary>The macro number of a button the mouse hook reports; 0 for none or several.</summary>
        public static int GetRzButton(MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.Left:
                    return Left;
                case MouseButtons.Right:
                    return Right;
                case MouseButtons.Middle:
                    return Middle;
                case MouseButtons.XButton1:
                    return Back;
                case MouseButtons.XButton2:
                    return Forward;
                default:
                    return None;
            }
        }

        /// <summary>The button's name, e.g. "Left Click"; empty for a number that is no button.</summary>
        public static string GetDisplayedName(int button)
        {
            switch (button)
            {
                case Left:
                    return "Left Click";
                case Right:
                    return "Right Click";
                case Middle:
                    return "Middle Click";
                case Back:
                    return "Mouse Button 4";
                case Forward:
                    return "Mouse Button 5";
                default:
                    return string.Empty;
            }
        }
    }
}
