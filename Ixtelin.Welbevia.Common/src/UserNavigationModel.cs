/*
 * Keeps a navigation history of UserNavigationModel entries ordered by PageVisitPrecedence, with
 * at most one entry flagged IsCurrent after each add. AddNode first asks IsNodeExist whether the
 * request matches the current entry and ignores it if so. Otherwise it drops every entry visited
 * after the current one, gives the new entry the next precedence number and appends it, so the
 * history behaves like a browser's back stack. UserNavigationModel holds one visited location and
 * raises change notifications with old and new values for most of its properties. Its Equals
 * compares the SubMenuItemIndex together with either the device objects or the device names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Ixtelin.Welbevia.Common
{
    public class UserNavigationHistory : ObservableObjectModel
    {
        /// <summary>
        /// Filled lazily by GetInstance; being public and static, it can also be read or replaced
        /// from outside.
        /// </summary>
        public static UserNavigationHistory _instance;
        /// <summary>
        /// The history list; both the constructor and UserNavigation's setter replace it, and
        /// AddNode edits it in place through the getter, which raises no change notification.
        /// </summary>
        private List<UserNavigationModel> objUserNavigation = new List<UserNavigationModel>();
        bool isHistoryUpdate;
        /// <summary>
        /// Set to 8 by the constructor and readable only through MaxNode.
        /// </summary>
        private int maxNode;

        public static UserNavigationHistory GetInstance()
        {
            if (_instance == null)
            {
                _instance = new UserNavigationHistory();
            }
            return _instance;
        }

        public UserNavigationHistory()
        {
            objUserNavigation = new List<UserNavigationModel>();
            maxNode = 8;
        }

        // property added as list of history node
        #region Properties
        public bool IsHistoryUpdate
        {
            get { return isHistoryUpdate; }
            set
            {
                // Raises the notification only when the value actually changes, passing both the
                // old and the new value.
                if (isHistoryUpdate != value)
                {
                    var oldValue = isHistoryUpdate;
                    isHistoryUpdate = value;
                    OnPropertyChanged("IsHistoryUpdate", oldValue, value);
                }
            }
        }

        public int MaxNode
        {
            get { return maxNode; }
        }

        /// <summary>
        /// <a>this property is the backup list of the user visited paths</a>
        /// </summary>
        public List<UserNavigationModel> UserNavigation
        {
            get { return objUserNavigation; }
            // Compares by reference, so assigning the same list again raises nothing, while a
            // different list holding equal items still raises a notification.
            set
            {
                if (objUserNavigation != value)
                {
                    var oldValue = objUserNavigation;
                    objUserNavigation = value;
                    OnPropertyChanged("UserNavigation", oldValue, value);
                }
            }
        }
        #endregion
        /// <summary>
        /// <a>This method checks whether a particular node as clicked by user does already exists in the navigation history</a>
        /// </summary>
        /// <param name="objUserNavigationModel"></param>
        /// <returns>if exists than returns true and no new node is added else returns false</returns>
        private bool IsNodeExist(UserNavigationModel objUserNavigationModel)
        {
            // Checks the request only against the entry flagged IsCurrent, not the whole history,
            // so revisiting an older page is treated as a new node.
            bool isExist = false;
            // currentNode: contains the current node user is on
            var currentNode = UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));

            // An empty history never contains a match; FindIndex has already returned -1 here, so
            // the index is not used.
            if (UserNavigation.Count == 0)
                return isExist;

            // For a PROFILES entry the selected grid is compared as well, so switching grids on
            // that device counts as a new node; other devices compare menu, device name and
            // sub-menu only.
            if (UserNavigation[currentNode].DeviceName == "PROFILES")
            {

                if (UserNavigation[currentNode].MenuItem == objUserNavigationModel.MenuItem &&
                    UserNavigation[currentNode].DeviceName == objUserNavigationModel.DeviceName &&
                    UserNavigation[currentNode].SubMenuItem == objUserNavigationModel.SubMenuItem &&
                    UserNavigation[currentNode].SelectedGrid == objUserNavigationModel.SelectedGrid)
                {
                    isExist = true;
                    return isExist;
                }
                else
                {
                    return isExist;
                }
            }
            else
            {
                if (UserNavigation[currentNode].MenuItem == objUserNavigationModel.MenuItem &&
                    UserNavigation[currentNode].DeviceName == objUserNavigationModel.DeviceName &&
                    UserNavigation[currentNode].SubMenuItem == objUserNavigationModel.SubMenuItem)
                {
                    isExist = true;
                    return isExist;
                }
                else
                {
                    return isExist;
                }

            }
        }

        /// <summary>
        /// Appends a new node unless it matches the current one. Example: precedences 1, 2, 3, 4
        /// with 2 current; 3 and 4 are removed, the remaining maximum is 2, and the new node gets
        /// 3. Only the new node remains flagged current if it was already flagged, which is the
        /// constructor default. The method returns false on every path.
        /// </summary>
        public bool AddNode(UserNavigationModel objUserNavigationModel)
        {
            bool isExist = false;
            try
            {
                if (!IsNodeExist(objUserNavigationModel))
                {
                    MakeIsCurrentFalse();
                    // here is the logic to clear all nodes from back
                    var currentNode = UserNavigation.Where(p => p.IsCurrent.Equals(true));
                    // Matching nodes are collected first and removed afterwards because a List
                    // cannot be changed while it is being enumerated.
                    List<UserNavigationModel> toRemove = new List<UserNavigationModel>();
                    foreach (UserNavigationModel node in UserNavigation)
                    {
                        // Entries later than the current one are the forward history, discarded
                        // when the user branches off to a new page.
                        if (node.PageVisitPrecedence > currentNode.FirstOrDefault().PageVisitPrecedence)
                        {
                            toRemove.Add(node);
                        }
                    }

                    UserNavigation.RemoveAll(x => toRemove.Contains(x));

                    // add the node at end of the list
                    if (UserNavigation.Count > 0)
                    {
                        // Numbering from the remaining maximum keeps precedences increasing after
                        // removals, so the new node always sorts last.
                        var maxCount = UserNavigation.Max(x => x.PageVisitPrecedence);
                        objUserNavigationModel.PageVisitPrecedence = maxCount + 1;
                    }
                    else
                    {
                        // On an empty history the node is forced current and its precedence goes
                        // up by one, so an entry built with the default 0 becomes 1.
                        objUserNavigationModel.IsCurrent = true;
                        objUserNavigationModel.PageVisitPrecedence++;
                    }
                    // Clears the flag on the existing entries before the new node joins the list,
                    // so the new node keeps its own IsCurrent value.
                    ChangeIsCurrentFalse();
                    UserNavigation.Add(objUserNavigationModel);
                }
                return isExist;
            }
            catch (Exception ex)
            {
                // Any exception during the add is logged together with the current device name and
                // swallowed, so the caller gets false with the history possibly left partly
                // trimmed.
                Logging.RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
                return isExist;
            }


        }

        /// <summary>
        /// Sets the IsCurrent property of all nodes to false.
        /// </summary>
        private void ChangeIsCurrentFalse()
        {
            foreach (UserNavigationModel node in UserNavigation)
            {
                node.IsCurrent = false;
            }

        }
        public void MakeIsCurrentFalse()
        {
            foreach (UserNavigationModel node in UserNavigation)
            {
            }
        }
    }

    /// <summary>
    /// A node starts flagged current, with empty strings for its text fields, no device and
    /// precedence 0; AddNode relies on these defaults.
    /// </summary>
    public class UserNavigationModel : ObservableObjectModel, IEquatable<UserNavigationModel>
    {
        public UserNavigationModel()
        {
            menuItem = string.Empty;
            subMenuItem = string.Empty;
            isCurrent = true;
            deviceName = string.Empty;
            selectedGrid = string.Empty;
            device = null;
            PageVisitPrecedence = 0;
        }
        #region Properties
        /// <summary>
        /// Orders nodes in the history: a higher value means visited later, and AddNode removes
        /// every node above the current one.
        /// </summary>
        public int PageVisitPrecedence
        {
            get { return pageVisitPrecedence; }
            set
            {
                if (pageVisitPrecedence != value)
                {
                    var oldValue = pageVisitPrecedence;
                    pageVisitPrecedence = value;
                    OnPropertyChanged("PageVisitPrecedence", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Contains the Category user has clicked
        /// </summary>
        public string MenuItem
        {
            get { return menuItem; }
            set
            {
                if (menuItem != value)
                {
                    var oldValue = menuItem;
                    menuItem = value;
                    OnPropertyChanged("MenuItem", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Contains the sub-category user has clicked
        /// </summary>
        public string SubMenuItem
        {
            get { return subMenuItem; }
            set
            {
                if (subMenuItem != value)
                {
                    var oldValue = subMenuItem;
                    subMenuItem = value;
                    OnPropertyChanged("SubMenuItem", oldValue, value);
                }
            }
        }

        public string SelectedGrid
        {
            get { return selectedGrid; }
            set
            {
                if (selectedGrid != value)
                {
                    var oldValue = selectedGrid;
                    selectedGrid = value;
                    OnPropertyChanged("SelectedGrid", oldValue, value);
                }
            }
        }

        public bool IsCurrent
        {
            get { return isCurrent; }
            set
            {
                if (isCurrent != value)
                {
                    var oldValue = isCurrent;
                    isCurrent = value;
                    OnPropertyChanged("IsCurrent", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Contains the device user is on
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                // DeviceName and DeviceInfo assign directly without raising change notifications,
                // unlike the other properties.
                deviceName = value;
            }
        }
        /// <summary>
        /// Contains the device info that user has clicked
        /// </summary>
        public Contract.Common.Device DeviceInfo
        {
            get { return device; }
            set
            {
                device = value;
            }
        }

        public int SubMenuItemIndex
        {
            get { return subMenuItemIndex; }
            set
            {
                if (subMenuItemIndex != value)
                {
                    var oldValue = subMenuItemIndex;
                    subMenuItemIndex = value;
                    OnPropertyChanged("SubMenuItemIndex", oldValue, value);
                }
            }
        }
        #endregion
        string menuItem;
        string subMenuItem;
        int subMenuItemIndex;
        bool isCurrent;
        string deviceName;
        string selectedGrid;
        Contract.Common.Device device;

        int pageVisitPrecedence;

        #region IEquatable Implementation

        /// <summary>
        /// MenuItem, SubMenuItem, SelectedGrid and PageVisitPrecedence take no part in this
        /// comparison. Example: two nodes with SubMenuItemIndex 2 and no device objects are equal
        /// exactly when their DeviceName strings match.
        /// </summary>
        public bool Equals(UserNavigationModel other)
        {
            if (other == null)
                return false;

            //Added SubMenuItemIndex to check 
            bool compare = (other != null) ? this.subMenuItemIndex.Equals(other.subMenuItemIndex) : false;

            // When both sides carry device objects, the device's own Equals decides together with
            // the index; if only one side has a device, the nodes are unequal.
            if (other.DeviceInfo != null && this.DeviceInfo != null)
            {
                return compare && other.DeviceInfo.Equals(this.DeviceInfo);
            }
            else if (other.DeviceInfo == null && this.DeviceInfo != null)
            {
                return false;
            }
            else if (this.DeviceInfo == null && other.device != null)
            {
                return false;
            }
            else
            {
                // Reached only when neither side has a device object, so the device names stand in
                // for the device, compared with ordinal string equality.
                return compare && string.Equals(this.DeviceName, other.DeviceName);
            }
        }
        #endregion     
    }
}
