/*
 * Holds one short acceleration setting, starting at 1, and sends a change notification with the
 * old and new values whenever it changes.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class SensitivityAccelarationModel : ObservableObjectModel
    {
        private short accelarationValue;

        public short Accelaration
        {
            get
            {
                return accelarationValue;
            }
            set
            {
                if (accelarationValue != value)
                {
                    // Keep the old value before it is overwritten, so the notification can report
                    // it.
                    short temp = accelarationValue;
                    this.accelarationValue = value;
                    OnPropertyChanged<short>("Accelaration", temp, value);
                }
            }
        }

        public SensitivityAccelarationModel()
        {
            accelarationValue = 1;
        }
    }
}
