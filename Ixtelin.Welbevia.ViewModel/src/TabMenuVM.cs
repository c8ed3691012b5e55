/*
 * Builds the tab bar's view model: on construction it fills an ordered list of plugin-type tabs,
 * with three fixed ones followed by optional ones chosen by the installed modules. It also listens
 * to a nested product selector and copies that selector's current plugin into its own. Each change
 * of the current plugin records the plugin it replaced. Setters raise change notifications by
 * property name for data binding, and exceptions in the constructor or handler are logged rather
 * than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModelCommon;

namespace Ixtelin.Welbevia.ViewModel
{
    public class TabMenuVM : ObservableObject
    {
        #region Private Variables

        private ObservableCollection<PluginTypeModel> objPluginTypeCollection;
        private ObservableCollection<PluginModel> objCollectionPlugin;
        private ProductSelectorVM objProductSelectorVM;
        private PluginModel curentPlugin;

        private bool isStockVisible;
        private bool isDevicesExist = false;

        #endregion

        public bool IsDevicesExist
        {
            get
            {
                return isDevicesExist;
            }
            set
            {
                isDevicesExist = value;
                OnPropertyChanged("IsDevicesExist");
            }
        }

        public bool IsStockVisible
        {
            get
            {
                return isStockVisible;
            }
            set
            {
                isStockVisible = value;
                OnPropertyChanged("IsStockVisible");
            }
        }

        public ProductSelectorVM ProductSelectorVM
        {
            get
            {
                return objProductSelectorVM;
            }
            set
            {
                objProductSelectorVM = value;
                this.OnPropertyChanged("ProductSelectorVM");
            }
        }

        public PluginModel CurentPlugin
        {
            set
            {
                // The old value is saved before it is overwritten, so PreviousPlugin holds
                // whatever was current before the latest assignment; assigning the same plugin
                // twice leaves previous and current equal.
                _previousPlugin = curentPlugin;
                curentPlugin = value;
                this.OnPropertyChanged("CurentPlugin");
            }
            get { return curentPlugin; }
        }

        private PluginModel _previousPlugin;
        public PluginModel PreviousPlugin
        {
            get { return _previousPlugin; }
            // Unlike the other setters, this one raises no change notification.
            set { _previousPlugin = value; }
        }


        #region Constructor

        public TabMenuVM()
        {
            try
            {
                objPluginTypeCollection = new ObservableCollection<PluginTypeModel>();
                objCollectionPlugin = new ObservableCollection<PluginModel>();

                objProductSelectorVM = new ProductSelectorVM();

                // This subscription is how a selection made in the nested selector reaches this
                // object's CurentPlugin.
                objProductSelectorVM.PropertyChanged += ObjProductSelectorVM_PropertyChanged;

                // The order of the Add calls fixes the tab order: SYNAPSE, SETTING and PROFILES,
                // then Chroma, HUE and macro where installed. For example, with only a hue module
                // installed the list holds four entries, with HUE last.
                PluginTypeModel synapseModel = new PluginTypeModel();
                synapseModel.Type = "SYNAPSE";
                // TryFindResource returns null when the key is missing, and calling ToString on
                // that null throws; the catch then logs it and no later tabs are added.
                synapseModel.Typecode = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper();
                synapseModel.Count = 0;
                synapseModel.IsEnabledPlugin = true;
                synapseModel.DeviceCollection = new ObservableCollection<PluginModel>();
                objPluginTypeCollection.Add(synapseModel);

                PluginTypeModel settingModel = new PluginTypeModel();
                settingModel.Type = "SETTING";
                // The settings tab takes a literal label instead of a resource, and it is the only
                // fixed tab created with IsEnabledPlugin false.
                settingModel.Typecode = "SETTING";
                settingModel.Count = 0;
                settingModel.IsEnabledPlugin = false;
                settingModel.DeviceCollection = new ObservableCollection<PluginModel>();
                objPluginTypeCollection.Add(settingModel);

                PluginTypeModel profilesModel = new PluginTypeModel();
                profilesModel.Type = "PROFILES";
                profilesModel.Typecode = Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper();
                profilesModel.Count = 0;
                profilesModel.IsDisabled = true;
                profilesModel.IsEnabledPlugin = true;
                profilesModel.DeviceCollection = new ObservableCollection<PluginModel>();
                objPluginTypeCollection.Add(profilesModel);

                // The Chroma test upper-cases each module name before its substring check. The hue
                // and macro tests lower-case the name and search for lowercase literals.
                if (ApplicationSetting._instance.OptionalInstalledModules.Any(x => x.Name.ToUpper().Contains(Constants.IXTELIN_CHROMA_MODULE)))
                {
                    PluginTypeModel chormaModel = new PluginTypeModel();
                    chormaModel.Type = Constants.IXTELIN_CHROMA_MODULE;
                    chormaModel.Typecode = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper();
                    chormaModel.Count = 0;
                    chormaModel.IsDisabled = true;
                    chormaModel.IsEnabledPlugin = true;
                    chormaModel.DeviceCollection = new ObservableCollection<PluginModel>();
                    objPluginTypeCollection.Add(chormaModel);
                }

                if (ApplicationSetting._instance.OptionalInstalledModules.Any(x => x.Name.ToLower().Contains("hue")))
                {
                    PluginTypeModel hueModel = new PluginTypeModel();
                    hueModel.Type = "HUE";
                    hueModel.Typecode = Application.Current.TryFindResource("HUE").ToString().ToUpper();
                    hueModel.Count = 0;
                    hueModel.IsDisabled = false;
                    hueModel.IsEnabledPlugin = true;
                    hueModel.DeviceCollection = new ObservableCollection<PluginModel>();
                    objPluginTypeCollection.Add(hueModel);
                }

                if (ApplicationSetting._instance.OptionalInstalledModules.Any(x => x.Name.ToLower().Contains("macro")))
                {
                    PluginTypeModel macroModel = new PluginTypeModel();
                    macroModel.Type = Constants.IXTELIN_MACRO_MODULE;
                    macroModel.Typecode = Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper();
                    macroModel.Count = 0;
                    macroModel.IsEnabledPlugin = true;
                    macroModel.DeviceCollection = new ObservableCollection<PluginModel>();
                    objPluginTypeCollection.Add(macroModel);
                }

                // These assign the fields directly, so no change notifications are raised during
                // construction.
                isStockVisible = false;
                isDevicesExist = false;


            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("TabMenuVM" + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }

        #endregion
        #region Plugin Selector PropertyChanged
        private void ObjProductSelectorVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only CurentPlugin changes are forwarded. The cast expects the sender to be a
                // ProductSelectorVM; any other sender type throws InvalidCastException, which is
                // caught and logged.
                if (sender != null && e.PropertyName == "CurentPlugin")
                {
                    // This goes through the CurentPlugin setter, so the forwarded value also
                    // updates PreviousPlugin and raises a notification here.
                    CurentPlugin = ((ProductSelectorVM)sender).CurentPlugin;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("TabMenuVM" + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }
        #endregion

        #region Properties

        //All the Plugins that are currently active
        public ObservableCollection<PluginModel> GetAllPlugins
        {
            get
            {
                return objCollectionPlugin;
            }
            set
            {
                // Replacing the whole collection raises a notification so bindings pick up the new
                // instance; adding or removing items is reported by the ObservableCollection's own
                // events instead.
                objCollectionPlugin = value;
                this.OnPropertyChanged("GetAllPlugins");
            }
        }

        //All the different types of Plugin to show under respective Plugin
        public ObservableCollection<PluginTypeModel> GetPluginTypeList
        {
            get
            {
                return objPluginTypeCollection;
            }
            set
            {
                // The same notification rule applies to the tab list: swapping the collection also
                // drops the tabs built in the constructor unless the new collection contains them.
                objPluginTypeCollection = value;
                this.OnPropertyChanged("GetPluginTypeList");
            }
        }

        #endregion


    }
}
