/*
 * Builds this plugin's main panel from the navigation entry currently marked as current in the
 * shared user navigation history. It matches that entry's device name against the plugins listed
 * in the main window's tab menu view model, first by Name and then by PluginCode. It then copies
 * the matched plugin's device fields into a DeviceInfo for a MainControl. The host receives that
 * panel from GetUiContent and starts it in OnPluginStart, and OnPluginStop discards it. If no
 * entry or plugin matches, the panel stays null.
 */
#region Namespace

using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Ixtelin.ChromaStudio.UI
{
    public class RzChromaStudioUI : PluginBase
    {
        #region Declarations

        private MainControl _Panel = null;

		#endregion

		UserNavigationHistory objUserNavigationHistory = null;

		#region Constructor

		public RzChromaStudioUI()
		{
			objUserNavigationHistory = UserNavigationHistory.GetInstance();
			// FindIndex returns -1 when no entry is current, which skips building the panel.
			int iIndex = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
			if (iIndex >= 0)
			{
				var obModel = objUserNavigationHistory.UserNavigation[iIndex];
				if (obModel != null)
				{
					TabMenu mainTabMenu = (TabMenu)Application.Current.MainWindow.FindName("MainTabMenu");
					TabMenuVM vm = (TabMenuVM)mainTabMenu.DataContext;
					var objPluginmodel = vm.GetAllPlugins.Where(p => p.Name.Equals(obModel.DeviceName)).FirstOrDefault();

					// This fallback runs only when no plugin's Name equals the stored device name.
					if (objPluginmodel == null)
						objPluginmodel = vm.GetAllPlugins.Where(p => p.PluginCode.Equals(obModel.DeviceName)).FirstOrDefault();

					// For Chroma Lighting, Device name is change to chroma module
					if (objPluginmodel == null && obModel.DeviceName == Constants.IXTELIN_CHROMA_MODULE)
					{
						obModel.DeviceName = Constants.IXTELIN_CHROMA_MODULE;
						objPluginmodel = vm.GetAllPlugins.Where(p => p.Name.Equals(obModel.DeviceName)).FirstOrDefault();
					}

					if (objPluginmodel != null)
					{
						DeviceInfo objDeviceInfo = new DeviceInfo();
						// The DeviceInfo is filled through a Device-typed reference and then
						// handed to the panel.
						Device objDevice = objDeviceInfo;
						objDevice.Product_ID = objPluginmodel.ProductID;
						objDevice.Name = objPluginmodel.Name;
						objDevice.Type = objPluginmodel.TypeValue;
						objDevice.Handle = objPluginmodel.Handle;
						objDevice.Vendor_ID = objPluginmodel.VendorID;
						_Panel = new MainControl(objDeviceInfo);
					}
				}
			}
		}
		#endregion

		#region Overriden Methods

		public override UserControl GetUiContent()
		{
			try
			{
				// The plugin model is attached each time before the panel is returned.
				_Panel.PluginModelObject = GetSetPluginModel;
				return _Panel;
			}
			catch (Exception ex)
			{
				Ixtelin.Welbevia.Logging.RzLogger.WriteLogs("Stack Trace: " + Environment.NewLine + ex.ToString());
				// On failure the exception is logged and the same panel is still returned.
				return _Panel;
			}
		}

		public override void OnPluginStart()
		{
			base.OnPluginStart();
			_Panel.InitializePlugin();
		}

		public override void OnPluginStop()
		{
            // The panel is only created in the constructor, so this instance does not rebuild it
            // after stopping.
            _Panel = null;
            base.OnPluginStop();
		}

		public System.Windows.Threading.Dispatcher GetDispatcher()
		{
			return _Panel.Dispatcher;
		}

        public override void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
            base.OnPluginStateChanged(isMaximized, objtab);
        }

        #endregion

    }
}
