using System.Windows.Controls;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// A button-assignment editor (keyboard function, macro, sensitivity...). ButtonAssignmentFactory
    /// creates one by name and the host shows the panel it hands out.
    /// </summary>
    public interface BtnAssignmentScreenInterface
    {
        /// <summary>
        /// The editor panel to place in the assignment area.
        /// </summary>
        UserControl GetUiContent();
    }
}
