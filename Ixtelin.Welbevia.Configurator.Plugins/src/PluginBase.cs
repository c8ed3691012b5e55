/*
 * Defines the contract a configurator plugin exposes to its host, and a base class that gives
 * do-nothing defaults for it. The interface lets a host set the install path, ask for UI and
 * customize-view content, and signal start, stop and maximize changes. The base class holds the
 * path, a plugin code, a data object and a plugin model. On maximize it rebuilds one empty list
 * per tab of the given tab control.
 */
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.Configurator.Plugins
{
    public interface IRzConfiguratorPlugin
    {
        string AppPath { get; set; }
        UserControl GetUiContent();
        void OnPluginStart();
        void OnPluginStop();
        void OnPluginStateChanged(bool isMaximized, TabControl objtab);
        ICustomizeView GetCustomizeView();
    }
    /// <summary>
    /// Derived plugins override only the members they need: both content getters default to null,
    /// and the start and stop hooks do nothing.
    /// </summary>
    public class PluginBase : IRzConfiguratorPlugin
    {
        private string appPath;
        private string plugInCode;
        private object data;
        private PluginModel objPluginModel;
        private bool isOnlyWidthIncreased = false;
        private List<KeyValuePair<int, int>>[] tabsRowAndColNum;
        public PluginModel GetSetPluginModel
        {
            get { return objPluginModel; }
            set { objPluginModel = value; }
        }
        /// <summary>
        /// Leaves the path empty rather than null and never calls OnPluginStart, so a plugin built
        /// this way gets no start signal from construction.
        /// </summary>
        public PluginBase()
        {
            appPath = string.Empty;
        }

        /// <summary>
        /// Assigns the path and code first so that an overriding OnPluginStart can already read
        /// both.
        /// </summary>
        public PluginBase(string pluginCodeParam, string appPathParam)
        {
            appPath = appPathParam;
            PlugInCode = pluginCodeParam;
            OnPluginStart();
        }

        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Path where the application (Synapse) is installed
        /// OnPluginStart gets called after AppPath is set so you can assume this is already set
        /// </summary>
        public string AppPath
        {
            get { return appPath; }
            set { appPath = value; }
        }

        public string PlugInCode
        {
            get { return plugInCode; }
            set { plugInCode = value; }
        }

        /// <summary>
        /// Return the UI Content to use in Synapse
        /// </summary>
        public virtual UserControl GetUiContent()
        {
            return null;
        }

        public virtual ICustomizeView GetCustomizeView()
        {
            return null;
        }
        /// <summary>
        /// PlugIn Started
        /// </summary>
        public virtual void OnPluginStart()
        {
        }

        /// <summary>
        /// PlugIn Stopped
        /// </summary>
        public virtual void OnPluginStop()
        {
        }

        /// <summary>
        /// while plugin state changed [isMaximized]
        /// </summary>
        public virtual void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
            RzLogger.FunctionExecutionTimeLog("OnPluginStateChanged Start");

            try
            {
                // Only maximizing reallocates, and restoring leaves any earlier lists in place;
                // with three tabs this yields an array of three empty lists.
                if (isMaximized)
                {
                    //Initialize the list.
                    tabsRowAndColNum = new List<KeyValuePair<int, int>>[objtab.Items.Count];
                    for (int i = 0; i < objtab.Items.Count; i++)
                    {
                        tabsRowAndColNum[i] = new List<KeyValuePair<int, int>>();
                    }
                }
                RzLogger.FunctionExecutionTimeLog("OnPluginStateChanged Start");
            }
            catch (Exception ex)
            {
                // Any failure, such as a null tab control, is logged and not rethrown to the
                // caller.
                RzLogger.WriteLogs("Stack Trace: " + ex.ToString());
            }
        }
    }
}
