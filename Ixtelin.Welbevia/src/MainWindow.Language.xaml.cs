/*
 * Switches the application's string resources to a given culture and then pushes the new texts
 * into shared state that caches display names. SetLanguageDictionaryGlobal builds a pack URI for
 * the culture's StringResources file, removes every other merged StringResources dictionary, and
 * adds the new one unless the same URI is already merged. It then copies the entries into
 * ApplicationSetting's OthersDictionary for non en-US cultures and re-adds device and module
 * resources. Finally it renames plugins, plugin types, plugged devices and optional modules from
 * resource lookups. The order matters, because those lookups only return the new language once the
 * merge is done.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.SettingsViewModel;
using Ixtelin.Welbevia.ViewModelCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Welbevia.Macros.Common.Utilities;
namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {



        #region Functions

        /// <summary>
        /// Takes a culture name such as "fr-FR" and makes it the active string language for the
        /// whole application, not just this window, since it edits Application.Current.Resources.
        /// </summary>
        private void SetLanguageDictionaryGlobal(string CurrentCulture)
        {
            // Every step runs inside one try whose catch ignores the exception, so any failure,
            // such as a missing resource key whose null result is then converted with ToString,
            // silently skips all remaining steps while keeping the ones already done.
            try
            {
                // For CurrentCulture "de-DE" this becomes
                // ".../component/Strings/StringResources.de-DE.xaml" inside the CommonResources
                // assembly; a culture without such a file makes the load below throw.
                string Slangfile = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + CurrentCulture + ".xaml";
                ResourceDictionary dict = new ResourceDictionary();
                // Assigning Source loads the XAML at once, so the dictionary's entries are
                // available for the copy into OthersDictionary before or without merging.
                dict.Source = new Uri(Slangfile, UriKind.Absolute);

                // Getting other language dictionaries string resources
                List<ResourceDictionary> OtherLanguageDictioneries = (from d in Application.Current.Resources.MergedDictionaries
                                                                      where d.Source.AbsolutePath.Split('/').Last().StartsWith("StringResources.")
                                                                      && d.Source.AbsolutePath.Split('/').Last() != dict.Source.AbsolutePath.Split('/').Last()
                                                                      select d).ToList();

                // Removing other language dictionaries string resources
                for (int i = 0; i < OtherLanguageDictioneries.Count; i++)
                {
                    // The query above compares only the last path segment, so the dictionary for
                    // the requested culture survives and every other StringResources file is
                    // collected; ToList is applied before this loop, so removing items here does
                    // not change a collection that is still being enumerated.
                    ResourceDictionary resourceDictionary = (from dict1 in System.Windows.Application.Current.Resources.MergedDictionaries
                                                             where dict1 == OtherLanguageDictioneries[i]
                                                             select dict1).First();

                    // Removal happens before the add below, so at no point are two language
                    // dictionaries merged with competing keys, where the later one would win.
                    System.Windows.Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                }

                // Guards against a duplicate merge when the same culture is applied again, for
                // example a second call with "en-US" finds its URI already present and adds
                // nothing.
                if ((from dict1 in System.Windows.Application.Current.Resources.MergedDictionaries
                     where dict1.Source.AbsoluteUri.Equals(dict.Source.AbsoluteUri)
                     select dict1).Count() <= 0)
                {
                    App.Current.Resources.MergedDictionaries.Add(dict);
                }

                // OthersDictionary is cleared and refilled only for non en-US cultures; switching
                // to en-US leaves whatever it last held in place.
                if (CurrentCulture != "en-US")
                {
                    ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Clear();
                    // Enumerating a ResourceDictionary yields DictionaryEntry pairs; the casts
                    // assume string keys and string values, so any non-string entry throws and
                    // ends the method through the catch.
                    foreach (System.Collections.DictionaryEntry keyAndValue in dict)
                    {
                        string key = (string)keyAndValue.Key;
                        string value = (string)keyAndValue.Value;
                        // After the Clear, keys from one dictionary are unique, so TryAdd stores
                        // every entry.
                        ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryAdd(key, value);
                    }
                    var val = TryFindResource("APPLICATION_NAME");
                }

                // Device resources are re-added after the language merge so they are layered on
                // the newly merged application resources.
                foreach (Device dev in ApplicationSetting._instance.PlugedDevices)
                {
                    UtilityFunctions.AddDeviceResources(dev);
                }

                //AddCustomizeResources
                foreach (Module module in ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules)
                {
                    // Optional module resources are re-added the same way, one call per installed
                    // module.
                    UtilityFunctions.AddModuleResources(module);
                }

                // objTabMenuVM can be null when the tab menu has not been built; the fixed renames
                // are then skipped, while the device and module loops below still run and use
                // null-conditional access.
                if (objTabMenuVM != null)
                {
                    // Each pair below finds the first plugin matching a fixed UIType, ProductID or
                    // PluginCode and replaces its Name with the upper-cased resource text; only
                    // the first match is renamed, and a missing plugin is skipped.
                    if (objTabMenuVM.GetAllPlugins.Where(x => x.UIType == "COMPATIBLE DEVICES").FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.UIType == "COMPATIBLE DEVICES").FirstOrDefault()).Name = Application.Current.TryFindResource("viewComptatibleDevices").ToString().ToUpper();

                    // ProductID 1, 3 and 4 are matched by product alone, ignoring EditionID,
                    // unlike the plugged-device lookup further down.
                    if (objTabMenuVM.GetAllPlugins.Where(x => x.ProductID == 1).FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.ProductID == 1).FirstOrDefault()).Name = Application.Current.TryFindResource("registerProductWarrenty").ToString().ToUpper();

                    if (objTabMenuVM.GetAllPlugins.Where(x => x.ProductID == 3).FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.ProductID == 3).FirstOrDefault()).Name = Application.Current.TryFindResource("visitIxtelinStore").ToString().ToUpper();

                    if (objTabMenuVM.GetAllPlugins.Where(x => x.ProductID == 4).FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.ProductID == 4).FirstOrDefault()).Name = Application.Current.TryFindResource("visitIxtelinGameStore").ToString().ToUpper();

                    if (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == "CHROMA APPS").FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == "CHROMA APPS").FirstOrDefault()).Name = Application.Current.TryFindResource("DEVICE_TAB_CHROMAAPPS").ToString().ToUpper();

                    // For the macro and chroma modules the constant serves both as the PluginCode
                    // to match and as the resource key.
                    if (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault()).Name = Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper();

                    if (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault()).Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper();

                    if (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == "BETA FEEDBACK").FirstOrDefault() != null)
                        (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == "BETA FEEDBACK").FirstOrDefault()).Name = Application.Current.TryFindResource("BetaFeedBack").ToString().ToUpper();

                    // From here plugin types are relabeled: Typecode holds the type's displayed
                    // caption, while Type stays the fixed matching key.
                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "ACCESSORY").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "ACCESSORY").FirstOrDefault()).Typecode = Application.Current.TryFindResource("Accessory").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault()).Typecode = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYNAPSE").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYNAPSE").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSE").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSE").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarMouse").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYSTEM").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "SYSTEM").FirstOrDefault()).Typecode = Application.Current.TryFindResource("SYNAPSE_TAB_SYSTEM").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYBOARD").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYBOARD").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarKeyboard").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "AUDIO").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "AUDIO").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarHeadset").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYPAD").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "KEYPAD").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarKeypad").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSEMAT").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSEMAT").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarMousemat").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSE+MAT").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "MOUSE+MAT").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarMousePlusMat").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "PROFILES").FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == "PROFILES").FirstOrDefault()).Typecode = Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper();

                    if (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault() != null)
                        (objTabMenuVM.GetPluginTypeList.Where(x => x.Type == Constants.IXTELIN_MACRO_MODULE).FirstOrDefault()).Typecode = Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper();

                    if (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == "BETA FEEDBACK").FirstOrDefault() != null)
                    {
                        (objTabMenuVM.GetAllPlugins.Where(x => x.PluginCode == "BETA FEEDBACK")).FirstOrDefault().Name = Application.Current.TryFindResource("BetaFeedBack").ToString().ToUpper();
                    }
                }
                // Localized device names come from resource keys of the form ProductID_EditionID,
                // so they are refreshed after the language switch.
                if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices != null)
                {
                    foreach (Device pluggedDevice in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
                    {
                        // The plugin entry is matched on both product and edition, so a device
                        // with Product_ID 5 and Edition_ID 2 only updates the plugin with those
                        // same two values.
                        PluginModel pluginModelObj = objTabMenuVM?.GetAllPlugins.Where(x => x.ProductID == pluggedDevice.Product_ID && x.EditionID == pluggedDevice.Edition_ID).FirstOrDefault();

                        // For that device the key is "5_2"; when no such resource exists or its
                        // text is empty, both the device name and plugin name keep their old
                        // values.
                        if (!string.IsNullOrEmpty(Application.Current.TryFindResource(pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID)?.ToString()))
                        {
                            // The device name keeps the resource text as written, not upper-cased
                            // like the fixed labels above.
                            pluggedDevice.Name = (Application.Current.TryFindResource(pluggedDevice.Product_ID + "_" + pluggedDevice.Edition_ID)?.ToString());
                            // The matching plugin is given the same text so the tab label and the
                            // device name stay in step.
                            if (pluginModelObj != null)
                                pluginModelObj.Name = pluggedDevice.Name;
                        }
                    }
                }

                // Optional modules use their own upper-cased Name as the resource key, so a module
                // named "abc" looks up "ABC".
                if (ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.Any())
                {
                    foreach (Module module in ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules)
                    {
                        // The plugin is matched on PluginCode and the plugin type on Type, both
                        // against the module name as written, while only the resource key is
                        // upper-cased.
                        PluginModel pluginModelObj = objTabMenuVM?.GetAllPlugins.Where(x => x.PluginCode == module.Name).FirstOrDefault();
                        PluginTypeModel pluginTypeModelObj = objTabMenuVM?.GetPluginTypeList.Where(x => x.Type == module.Name).FirstOrDefault();
                        // Nothing changes for a module whose key has no resource text.
                        if (!string.IsNullOrEmpty(Application.Current.TryFindResource(module.Name?.ToUpper())?.ToString()))
                        {
                            // The type caption takes the resource text unchanged, unlike the
                            // upper-cased captions set in the fixed list above.
                            if (pluginTypeModelObj != null)
                                pluginTypeModelObj.Typecode = Application.Current.TryFindResource(module.Name?.ToUpper())?.ToString();
                            if (pluginModelObj != null)
                                pluginModelObj.Name = Application.Current.TryFindResource(module.Name?.ToUpper())?.ToString();
                        }
                    }
                }



            }
            catch (Exception StringException)
            {
            }
        }
        #endregion
    }
}
