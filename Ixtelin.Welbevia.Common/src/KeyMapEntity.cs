/*
 * An observable model for one entry in a key-mapping list. Each property setter first checks that
 * the value really changed. It then stores the new value and calls OnPropertyChanged with the
 * property name and both the old and the new value. Setting an equal value raises nothing.
 */
using Contract.GlobalShortcutsLib;
using Contract.MappingsLib;
using Ixtelin.Welbevia.BackEnd;
using System;
using System.Runtime.CompilerServices;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Change notification comes from ObservableObjectModel; every setter here follows the same
    /// compare, store, notify order.
    /// </summary>
    public class KeyMapEntity : ObservableObjectModel
    {
        private Guid id;
        public Guid Id
        {
            get
            {
                return id;
            }

            set
            {
                if (id != value)
                {
                    // The old value is captured before assignment; notifying after the store lets
                    // listeners read the new value from the object.
                    var tempId = id;
                    id = value;
                    OnPropertyChanged("Id", tempId, value);
                }
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // String != compares contents, so assigning an equal but distinct string raises
                // nothing.
                if (name != value)
                {
                    var tempName = name;
                    name = value;
                    OnPropertyChanged("Name", tempName, value);
                }
            }
        }

        /// <summary>
        /// Backing field for DPADMode; the two names differ only in letter case.
        /// </summary>
        private string DpadMode;
        public string DPADMode
        {
            get
            {
                return DpadMode;
            }

            set
            {
                if (DpadMode != value)
                {
                    var tempDpadMode = DpadMode;
                    DpadMode = value;
                    // The name passed is the public property name, which is what bindings listen
                    // for.
                    OnPropertyChanged("DPADMode", tempDpadMode, value);
                }
            }
        }

        private int index;
        public int Index
        {
            get
            {
                return index;
            }

            set
            {
                // Re-setting the same number is silent, so rebinding an unchanged list does not
                // flood listeners.
                if (index != value)
                {
                    var tempIndex = index;
                    index = value;
                    OnPropertyChanged("Index", tempIndex, value);
                }
            }
        }

        private bool isAddBtn;
        public bool IsAddBtn
        {
            get
            {
                return isAddBtn;
            }

            set
            {
                // For the bool flags only a flip between true and false raises a notification.
                if (isAddBtn != value)
                {
                    var tempIsAddBtn = isAddBtn;
                    isAddBtn = value;
                    OnPropertyChanged("IsAddBtn", tempIsAddBtn, value);
                }
            }
        }

        private bool isSeperator;
        public bool IsSeperator
        {
            get
            {
                return isSeperator;
            }

            set
            {
                if (isSeperator != value)
                {
                    var tempIsSeperator = isSeperator;
                    isSeperator = value;
                    // Passes the property name with its spelling as it stands, so bindings must
                    // use that same spelling.
                    OnPropertyChanged("IsSeperator", tempIsSeperator, value);
                }
            }
        }
    }
}
