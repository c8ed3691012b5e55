/*
 * Wraps a single InterDevice created at construction and hands that same instance out on every
 * GetUiContent call.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzInterdeviceUI : BtnAssignmentScreenInterface
    {
        InterDevice _Panel;
        public RzInterdeviceUI()
        {
            _Panel = new InterDevice();
        }
        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
