/*
 * Two observable model classes for a global shortcuts module: a container that holds a collection
 * of shortcut entries and a list of AssignmentFunctions, and the entry type that holds one
 * shortcut's text, selection and validity flags, three assignment strings, a backend
 * GlobalShortcut and an IBaseModel. Every property setter compares the new value with the stored
 * one, stores it, and calls OnPropertyChanged with the property name, the old value and the new
 * value, so assigning an equal value raises nothing. The constructors give every field a non-null
 * default except the IBaseModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.Common;
using Contract.GlobalShortcutsLib;



namespace Ixtelin.Welbevia.Model
{

    #region GlobalShortcutObject Model
    /// <summary> Application Model for global shortcuts module </summary>
    public class GlobalShortcutModel : ObservableObjectModel
    {
        /// <summary> GlobalShortcutsList is a collection for viewing global shortcuts list  </summary>
        private ObservableCollection<GlobalShortcutObject> listShortcuts;
        /// <summary>
        /// Backing store for GetSetFunctionList.
        /// </summary>
        private List<AssignmentFunctions> functionList;

        /// <summary> Instance intialization object of GlobalShortcutModel</summary>
        public GlobalShortcutModel()
        {
            // Both collections start empty rather than null, so callers can enumerate them before
            // anything is assigned.
            listShortcuts = new ObservableCollection<GlobalShortcutObject>();
            functionList = new List<AssignmentFunctions>();
        }


        /// <summary>
        /// collection of global shortcuts 
        /// </summary>
        public ObservableCollection<GlobalShortcutObject> GlobalShortcutsList
        {
            get { return listShortcuts; }
            set
            {
                // This compares references, so assigning the same instance again raises nothing;
                // adding or removing items in the current collection never passes through this
                // setter and is reported only by the collection's own change events.
                if (listShortcuts != value)
                {
                    ObservableCollection<GlobalShortcutObject> oldVal = listShortcuts;
                    listShortcuts = value;
                    // The old instance was captured before the overwrite so the notification can
                    // carry both the old and the new collection.
                    OnPropertyChanged( "GlobalShortcutsList", oldVal, value);
                }
            }
        }

        /// <summary>
        /// collection of Get-Set functions   
        /// </summary>
        public List<AssignmentFunctions> GetSetFunctionList
        {
            get { return functionList; }
            set
            {
                // List<T> raises no change events of its own, so edits made to the current list go
                // unreported; only swapping in a different list instance triggers this
                // notification.
                if (functionList != value)
                {
                    List<AssignmentFunctions> oldVal = functionList;
                    functionList = value;
                    OnPropertyChanged("GetSetFunctionList", oldVal, value);
                }
            }
        }
    }
    #endregion


    #region GlobalShortcutItem Model
    /// <summary> GlobalShortcutObject Model </summary>
    public class GlobalShortcutObject : ObservableObjectModel
    {
        /// <summary> 
        /// buttonAssignmentModel instance For Assignment  
        /// </summary>
        private IBaseModel buttonAssignmentModel;

        /// <summary>  shortcut </summary>
        private string shortcut;

        /// <summary> To know whether the item is selected  </summary>
        private bool isSelected;

        /// <summary> Global Shortcut Backend Item</summary>
        private GlobalShortcut objBackendItem;

        /// <summary>
        /// These three back the assignment properties, but each name pairs with the other property:
        /// AssignmentType reads and writes objAssignmentValue, and AssignmentValue reads and writes
        /// objAssignmentType.
        /// </summary>
        private string objAssignmentType;
        private string objAssignmentValue;
        private string objAssignmentSubValue;

        /// <summary>
        /// Starts as true in the constructor, so a new entry counts as valid until something sets
        /// it to false.
        /// </summary>
        private bool isValid;

        /// <summary> Instance intialization object of GlobalShortcutObject</summary>
        public GlobalShortcutObject()
        {
            shortcut = string.Empty;
            isSelected = false;
            // A fresh GlobalShortcut keeps Backend_GlobalShortcutItem non-null from construction,
            // while buttonAssignmentModel is left null until it is assigned.
            objBackendItem = new GlobalShortcut();
            objAssignmentType = string.Empty;
            objAssignmentValue = string.Empty;
            objAssignmentSubValue = string.Empty;
            isValid = true;

        }

        /// <summary>
        /// Assignment Type Value
        /// </summary>
        public string AssignmentType
        {
            // Backed by objAssignmentValue; string != compares contents, so setting "Key" over an
            // existing "Key" raises no notification.
            get { return objAssignmentValue; }
            set
            {
                if (objAssignmentValue != value)
                {
                    string oldVal = objAssignmentValue;
                    objAssignmentValue = value;
                    OnPropertyChanged("AssignmentType", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Assignment SubType Value   
        /// </summary>
        public string AssignmentSubValue
        {
            get { return objAssignmentSubValue; }
            set
            {
                if (objAssignmentSubValue != value)
                {
                    string oldVal = objAssignmentSubValue;
                    objAssignmentSubValue = value;
                    OnPropertyChanged("AssignmentSubValue", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Assignment value
        /// </summary>
        public string AssignmentValue
        {
            // Backed by objAssignmentType, so values written here are the ones returned by this
            // getter, not by AssignmentType.
            get { return objAssignmentType; }
            set
            {
                if (objAssignmentType != value)
                {
                    string oldVal = objAssignmentType;
                    objAssignmentType = value;
                    OnPropertyChanged("AssignmentValue", oldVal, value);
                }
            }
        }

        /// <summary>
        /// GlobalShortcut Backend Item
        /// </summary>
        public GlobalShortcut Backend_GlobalShortcutItem
        {
            get { return objBackendItem; }
            set
            {
                // The old backend item is passed along with the new one so listeners see which
                // GlobalShortcut was replaced.
                if (objBackendItem != value)
                {
                    GlobalShortcut oldVal = objBackendItem;
                    objBackendItem = value;
                    OnPropertyChanged("Backend_GlobalShortcutItem", oldVal, value);
                }
            }
        }

        /// <summary> To know whether the item is selected </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    var oldVal = isSelected;
                    isSelected = value;
                    OnPropertyChanged("IsSelected", oldVal, value);
                }
            }
        }

        /// <summary> true if the object is valid</summary>
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                // Going from true to false raises one notification; assigning false again
                // afterwards raises none.
                if (isValid != value)
                {
                    var oldVal = isValid;
                    isValid = value;
                    OnPropertyChanged("IsValid", oldVal, value);
                }
            }
        }
        /// <summary> shortcut</summary>
        public string Shortcut
        {
            get
            {
                return shortcut;
            }

            set
            {
                // Assigning null over the empty-string default counts as a change, because null !=
                // string.Empty is true, and raises a notification.
                if (shortcut != value)
                {
                    var oldVal = shortcut;
                    shortcut = value;
                    OnPropertyChanged("Shortcut", oldVal, value);
                }
            }
        }

        /// <summary> Gets and sets ActionAssignment Model Instance</summary>
        public IBaseModel ButtonAssignmentModel
        {
            get
            {
                return buttonAssignmentModel;
            }

            set
            {
                // On an interface type this compares references; the first assignment replaces
                // null and raises a notification whose old value is null.
                if (buttonAssignmentModel != value)
                {
                    IBaseModel oldVal = buttonAssignmentModel;
                    buttonAssignmentModel = value;
                    OnPropertyChanged("ButtonAssignmentModel", oldVal, value);
                }
            }
        }
    }

    #endregion
}
