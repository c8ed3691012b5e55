/*
 * Holds a single base-model reference and raises a change notification carrying the previous and
 * new values whenever a different reference is assigned.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class ButtonAssignmentModel : ObservableObjectModel
    {
        public ButtonAssignmentModel()
        {
        }

        public IBaseModel ObjIBaseModel
        {
            get
            {
                return objIBaseModel;
            }
            set
            {
                // Reassigning the same instance does nothing, so no notification fires.
                if (objIBaseModel != value)
                {
                    // Captured before overwriting so listeners receive the previous reference.
                    var oldValue = objIBaseModel;
                    objIBaseModel = value;
                    OnPropertyChanged(nameof(ObjIBaseModel), oldValue, value);
                }
            }
        }
    }
}
