/*
 * Holds the checked and enabled state of two indicators, one for the mouse and one for the mouse
 * mat, plus a colour and a flag for showing it. Each setter stores the new value and passes the
 * property name with the old and new values to OnPropertyChanged, so listeners see both sides of a
 * change. Assignments equal to the current value are dropped without notification.
 */
using Ixtelin.Welbevia.Common;
using System.Windows.Media;

namespace Ixtelin.Welbevia.Model
{
    public partial class PowerIndicatorModel: ObservableObjectModel
    {
        /// <summary>
        /// Starts with both indicators unchecked but enabled and colour display on. Fields are set
        /// directly, so these starting values raise no change notification. Color1 is not set here
        /// and keeps its default.
        /// </summary>
        public PowerIndicatorModel()
        {
            m_IsMouseIndicatorChecked = false;
            m_IsMouseMatIndicatorChecked = false;
            m_IsMouseIndicatorEnabled = true;
            m_IsMouseMatIndicatorEnabled = true;
            m_ShowColor = true;
        }

        public Color Color1
        {
            get { return m_Color; }
            set
            {
                // Stops a repeat assignment from notifying, for example setting the same colour
                // twice raises one notification.
                if (m_Color != value)
                {
                    // The previous value must be captured before the field is overwritten, since
                    // afterwards only the new value remains.
                    var oldValue = m_Color;
                    m_Color = value;
                    OnPropertyChanged(nameof(Color1), oldValue, m_Color);
                }
            }
        }

        public bool IsMouseIndicatorChecked
        {
            get
            {
                return m_IsMouseIndicatorChecked;
            }
            set
            {
                if (m_IsMouseIndicatorChecked != value)
                {
                    var oldValue = m_IsMouseIndicatorChecked;
                    m_IsMouseIndicatorChecked = value;
                    // Raised after the field update, so a handler reading IsMouseIndicatorChecked
                    // sees the new value.
                    OnPropertyChanged(nameof(IsMouseIndicatorChecked), oldValue, m_IsMouseIndicatorChecked);
                }
            }
        }

        public bool IsMouseMatIndicatorChecked
        {
            get
            {
                return m_IsMouseMatIndicatorChecked;
            }
            set
            {
                if (m_IsMouseMatIndicatorChecked != value)
                {
                    var oldValue = m_IsMouseMatIndicatorChecked;
                    m_IsMouseMatIndicatorChecked = value;
                    OnPropertyChanged(nameof(IsMouseMatIndicatorChecked), oldValue, m_IsMouseMatIndicatorChecked);
                }
            }
        }

        public bool IsMouseIndicatorEnabled
        {
            get
            {
                return m_IsMouseIndicatorEnabled;
            }
            set
            {
                if (m_IsMouseIndicatorEnabled != value)
                {
                    var oldValue = m_IsMouseIndicatorEnabled;
                    m_IsMouseIndicatorEnabled = value;
                    OnPropertyChanged(nameof(IsMouseIndicatorEnabled), oldValue, m_IsMouseIndicatorEnabled);
                }
            }
        }

        public bool IsMouseMatIndicatorEnabled
        {
            get
            {
                return m_IsMouseMatIndicatorEnabled;
            }
            set
            {
                if (m_IsMouseMatIndicatorEnabled != value)
                {
                    var oldValue = m_IsMouseMatIndicatorEnabled;
                    m_IsMouseMatIndicatorEnabled = value;
                    OnPropertyChanged(nameof(IsMouseMatIndicatorEnabled), oldValue, m_IsMouseMatIndicatorEnabled);
                }
            }
        }

        /// <summary>
        /// Follows the same compare, store, notify pattern and starts true from the constructor.
        /// </summary>
        public bool ShowColor
        {
            get
            {
                return m_ShowColor;
            }
            set
            {
                if (m_ShowColor != value)
                {
                    var oldValue = m_ShowColor;
                    m_ShowColor = value;
                    OnPropertyChanged(nameof(ShowColor), oldValue, m_ShowColor);
                }
            }
        }
    }
}
