/*
 * Handles device removal and the tutorial pointers that sit under the main tab strip. On unplug,
 * OnDevicePlugout queues its work on the UI thread. The queued work takes the device out of the
 * visible tab list (objTabMenuVM.GetPluginTypeList) and out of the second collection,
 * objPluginTypeCollection. Each item of that second collection has a Point on itemsAxis, and the
 * work keeps that stack in step before pulling one entry back into the tab strip. It then drops
 * the device from PlugedDevices, resets the PROFILES and Chroma enabled state, and refreshes the
 * tutorial. The LayoutUpdated handlers reposition pointers only once per set flag, and clearing
 * those flags stops repeated layout passes from redoing the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.Logging;
using Welbevia.Macros.Common.Utilities;

namespace Ixtelin.Welbevia
{
    public partial class MainWindow : Window
    {
        #region ANIMATION_CODE

        /// <summary>
        /// Runs on every layout pass of MainTabMenu but acts only on the first pass after
        /// onDevicePlugin is set.
        /// </summary>
        void MainTabMenu_LayoutUpdated(object sender, EventArgs e)
        {
            if (onDevicePlugin)
            {
                Width--;//to avoid horizontal scroll in case of binding presense
            }
            // Cleared even when it was already false; without this, each later layout pass,
            // including the one triggered by changing Width, would shrink the window by another
            // pixel.
            onDevicePlugin = false;
        }

        /// <summary>
        /// Does work only while the tutorial shows its second info panel and
        /// updateDeviceTypeAnimation is set, and then positions each device-type pointer once.
        /// </summary>
        private void DeviceType_LayoutUpdated(object sender, EventArgs e)
        {
            if (tutorialContainer.Visibility == Visibility.Visible && secInfoPanel.Visibility == Visibility.Visible)
            {
                if (updateDeviceTypeAnimation)
                {
                    TabControl maintab = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");

                    if (maintab != null && maintab.DataContext != null && maintab.DataContext is TabMenuVM)
                    {
                        // Each call either shows the pointer for a type that has a tab or
                        // collapses it; the type strings are matched case-insensitively.
                        UpdateDeviceTypeLayout("MOUSE", maintab, animationPointerMouse);
                        UpdateDeviceTypeLayout("KEYBOARD", maintab, animationPointerKeyboard);
                        UpdateDeviceTypeLayout("AUDIO", maintab, animationPointerHeadset);
                        UpdateDeviceTypeLayout("KEYPAD", maintab, animationPointerKeypad);
                        // MOUSEMAT and MOUSE+MAT share animationPointerMousemat, so the second
                        // call decides its final state. When no MOUSE+MAT tab exists, the pointer
                        // ends collapsed even if a MOUSEMAT tab was found.
                        UpdateDeviceTypeLayout("MOUSEMAT", maintab, animationPointerMousemat);
                        UpdateDeviceTypeLayout("MOUSE+MAT", maintab, animationPointerMousemat);
                        UpdateDeviceTypeLayout("CHROMA HDK", maintab, animationPointerChromaBox);
                        UpdateDeviceTypeLayout("SYSTEM", maintab, animationPointerCases);
                        UpdateDeviceTypeLayout("ACCESSORY", maintab, animationPointerAccessory);
                    }
                     
                    // The flag is cleared even when MainTab was not found, so nothing is retried
                    // until the flag is set again.
                    updateDeviceTypeAnimation = false;
                }
            }
        }

        /// <summary>
        /// Requires mainTab.DataContext to be a TabMenuVM, which both callers check before calling.
        /// Both sides are upper-cased for the compare, so "Mouse" matches "MOUSE"; a list entry
        /// with a null Type would throw here.
        /// </summary>
        private void UpdateDeviceTypeLayout(string type, TabControl mainTab, Grid animationPointer)
        {
            PluginTypeModel objPluginTypeModel = ((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == type.ToUpper()).FirstOrDefault();

            if (objPluginTypeModel != null)
            {
                DisplayAnimationAndSetLeftPoint(type, animationPointer, mainTab);
            }
            else
            {
                animationPointer.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same gating as DeviceType_LayoutUpdated, but for the third info panel and
        /// updateProfileAnimation. It places animationPointerProfiles under the PROFILES tab, or
        /// hides it when that tab is missing or disabled.
        /// </summary>
        private void TargetElement_LayoutUpdated(object sender, EventArgs e)
        {
            if (tutorialContainer.Visibility == Visibility.Visible && thirdInfoPanel.Visibility == Visibility.Visible)
            {
                if (updateProfileAnimation)
                {
                    TabControl maintab = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                    if (maintab != null && maintab.DataContext != null && maintab.DataContext is TabMenuVM)
                    {
                        PluginTypeModel objPluginTypeModel = ((TabMenuVM)maintab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault();
                        if (objPluginTypeModel != null)
                        {
                            if (!((TabMenuVM)maintab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault().IsDisabled)
                            {
                                animationPointerProfiles.Visibility = Visibility.Visible;

                                // The index in GetPluginTypeList is taken to match the
                                // TabControl's item index, so the generated tab container can be
                                // fetched.
                                int index = ((TabMenuVM)maintab.DataContext).GetPluginTypeList.IndexOf(((TabMenuVM)maintab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault());
                                FrameworkElement element = maintab.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement;
                                // ContainerFromIndex yields null when the container is not
                                // generated yet; the pointer then stays visible at its previous
                                // left position.
                                if (element != null)
                                {
                                    // Converts the tab's top-left corner into window coordinates.
                                    Point p = element.TransformToAncestor(this).Transform(new Point(0, 0));

                                    // Centres the pointer on the tab: a tab at X = 300 with
                                    // ActualWidth 120 puts the pointer at 360.
                                    Canvas.SetLeft(animationPointerProfiles, p.X + (element.ActualWidth / 2));
                                }
                            }
                            else
                            {
                                animationPointerProfiles.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            animationPointerProfiles.Visibility = Visibility.Collapsed;
                        }
                    }

                    // Cleared even if MainTab was not found or had no TabMenuVM context.
                    updateProfileAnimation = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Formats the ID as upper-case hex. Three or more digits get "0x0" and one or two digits
        /// get "0x00": 0x45 gives "0x0045", 0x123 gives "0x0123", 5 gives "0x005" and 0x1234 gives
        /// "0x01234".
        /// </summary>
        public string ConvertIntToHAX(uint Product_ID)
        {
            if(Product_ID.ToString("X").Length > 2)
            {                
                return "0x0" + Product_ID.ToString("X");
            }
            else
            {
                return "0x00" + Product_ID.ToString("X");
            }
        }

        /// <summary>
        /// Looks up a device's Type and Name in DeviceList.xml by its PID attribute. An unmatched
        /// ID returns a PluginModel with nothing set, not null.
        /// </summary>
        private PluginModel GetDeviceDetailDocument(string Product_ID)
        {
            try
            {                 
                PluginModel objPluginModel = new PluginModel();
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities referenced
                // by the file.
                xmlDoc.XmlResolver = null;
                // Also stores the base directory in the apppath field as a side effect.
                apppath = UtilityFunctions.GetBaseDirectoryPath();
                // The path is relative to apppath. Any
                // failure here is logged, and the method returns null.
                xmlDoc.Load(System.IO.Path.Combine(apppath, "../DataFiles/DeviceList.xml"));

                // The ID is inserted as-is between quotes, so it must equal the PID attribute text
                // exactly.
                XmlNode node2 = xmlDoc.SelectSingleNode("/PluginDevices/Device[@PID='" + Product_ID + "']");

                if (node2 != null)
                {
                    // A matched Device node missing the Type or Name attribute throws here, and
                    // the catch below then turns that into a null return.
                    objPluginModel.Type = node2.Attributes["Type"].InnerText;
                    // UIType starts as a copy of Type.
                    objPluginModel.UIType = objPluginModel.Type;
                    objPluginModel.Name = node2.Attributes["Name"].InnerText;
                }                

                return objPluginModel;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }

            return null;
        }
        
        /// <summary>
        /// Only queuing the work is inside this try. An exception thrown inside the queued lambda
        /// is not caught by this catch, because the lambda runs later on the dispatcher.
        /// </summary>
        private void OnDevicePlugout(Device device) //Called when PID is detected end of USB
        {
            try
            {
                Dispatcher.InvokeAsync(() =>
                {
                    RzLogger.FunctionExecutionTimeLog("OnDevicePlugout Start");
                    // Module devices have no tab of their own, so they are only dropped from
                    // PlugedDevices and the rest of the removal is skipped.
                    if (DeviceHelper.GetDeviceInstance(device).IsModule)
                    {
                        Common.ApplicationSetting._instance.PlugedDevices.Remove(device);
                        return;
                    }

                    // The resource string is upper-cased before comparing, because plugin names
                    // are compared in upper case here.
                    if (objTabMenuVM.CurentPlugin != null && objTabMenuVM.CurentPlugin.Name == Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper())
                    {
                        EventDelegates.RefreshBindings();
                    }

                    // isRemoved is shared by both loops and not reset between them. The second
                    // loop therefore stops after the first type entry whose TypeValue matches,
                    // whether or not that entry held the device.
                    bool isRemoved = false;
                    uint typeValue = GetNewDeviceTypeValue(device);
                    foreach (PluginTypeModel ptmObject in objTabMenuVM.GetPluginTypeList)
                    {
                        if (ptmObject.TypeValue == typeValue)
                        {
                            foreach (PluginModel pluginObject in ptmObject.DeviceCollection)
                            {
                                if (pluginObject.ProductID == device.Product_ID)
                                {
                                    ptmObject.DeviceCollection.Remove(pluginObject);
                                    objTabMenuVM.GetAllPlugins.Remove(pluginObject);
                                    UpdateDashBoardScreen();
                                    // The last device of its type removes the whole tab. A plugin
                                    // is reloaded when only its UIType matches, while for
                                    // remaining devices both Name and UIType must match.
                                    if (ptmObject.DeviceCollection.Count <= 0)
                                    {
                                        objTabMenuVM.GetPluginTypeList.Remove(ptmObject);
                                        ptmObject.Count = 0;
                                        if (objTabMenuVM.CurentPlugin != null && objTabMenuVM.CurentPlugin.UIType == pluginObject.UIType)
                                        {
                                            LoadSynapsePlugin(0, false, -1);
                                        }
                                    }
                                    else
                                    {
                                        ptmObject.Count = ptmObject.Count - 1;
                                        if (objTabMenuVM.CurentPlugin != null && objTabMenuVM.CurentPlugin.Name == pluginObject.Name && objTabMenuVM.CurentPlugin.UIType == pluginObject.UIType)
                                        {
                                            LoadSynapsePlugin(0, false, -1);
                                        }
                                    }
                                    // This is a reference compare, and it runs after any
                                    // LoadSynapsePlugin call above, so it sees whatever
                                    // CurentPlugin is by then.
                                    if (objTabMenuVM.CurentPlugin == pluginObject)
                                    {
                                        objTabMenuVM.CurentPlugin = null;
                                        UpdateCurrentPulgin(GetSynapsePlugin());
                                    }

                                    isRemoved = true;
                                    // The break must come straight after the removals.
                                    // DeviceCollection and GetPluginTypeList were changed inside
                                    // their own foreach, and moving either standard collection
                                    // enumerator on after such a change throws.
                                    break;
                                }
                            }
                            if (isRemoved)
                                break;
                        }
                    }

                    //Remove device from PluginTypeModel
                    foreach (PluginTypeModel ptmObject in objPluginTypeCollection)
                    {
                        if (ptmObject.TypeValue == typeValue)
                        {
                            foreach (PluginModel pluginObject in ptmObject.DeviceCollection)
                            {
                                if (pluginObject.ProductID == device.Product_ID)
                                {
                                    ptmObject.DeviceCollection.Remove(pluginObject);
                                    if (ptmObject.DeviceCollection.Count <= 0)
                                    {
                                        // Keeps itemsAxis in step with objPluginTypeCollection. It
                                        // pops points from the top down to this item's slot, then
                                        // pushes back all but the deepest one in their original
                                        // order. Example: with 5 items and the removed one at
                                        // index 2, points p4, p3 and p2 are popped, and p3 then p4
                                        // are pushed back, leaving p0 p1 p3 p4.
                                        int devicePosition = objPluginTypeCollection.IndexOf(ptmObject);
                                        int devicesAfter = objPluginTypeCollection.Count - devicePosition;
                                        List<Point> devicesAxis = new List<Point>();
                                        for (int i = 0; i < devicesAfter; i++)
                                        {
                                            devicesAxis.Add(itemsAxis.Pop());
                                        }
                                        // When the removed item is the last one, devicesAfter is
                                        // 1. One point is popped, last is -1, and nothing is
                                        // pushed back.
                                        int last = devicesAxis.Count - 2;
                                        for (int j = 0; j < devicesAfter - 1; j++)
                                        {
                                            itemsAxis.Push(devicesAxis[last]);
                                            last--;
                                        }
                                        objPluginTypeCollection.Remove(ptmObject);
                                        ptmObject.Count = 0;
                                        // Unlike the first loop, this loop reloads the plugin
                                        // whenever a device is removed here.
                                        LoadSynapsePlugin(0, false, -1);
                                    }
                                    else
                                    {
                                        ptmObject.Count = ptmObject.Count - 1;
                                        LoadSynapsePlugin(0, false, -1);
                                    }

                                    isRemoved = true;
                                    break;
                                }
                            }
                            if (isRemoved)
                                break;
                        }
                    }
                    // Counts the whole tabs that fit beside the window controls: 1000 minus 200
                    // leaves 800, and 800 / 120 gives 6.
                    int maxTabItems = (int)((MainTabMenu.ActualWidth - WindowControlsPanel.ActualWidth) / tabControlItemWidth);
                    if (objTabMenuVM.GetPluginTypeList.Count < (maxTabItems + 1))
                    {
                        // With no SETTING tab and the strip already holding maxTabItems tabs,
                        // nothing is moved back.
                        if (objTabMenuVM.GetPluginTypeList.Where(item => item.Type == "SETTING").Count() == 0 && objTabMenuVM.GetPluginTypeList.Count == maxTabItems)
                        {
                            //nothing to do
                        }
                        else
                        {
                            // Moves one entry from objPluginTypeCollection back into the tab strip
                            // and drops one point from itemsAxis. This relies on itemsAxis being
                            // non-empty only when the collection is non-empty, since Last() throws
                            // on an empty collection.
                            if (itemsAxis.Count != 0)
                            {
                                if (objPluginTypeCollection.Last().Type.Equals("SETTING"))
                                {
                                    if (objPluginTypeCollection.Count == 1)
                                    {
                                        itemsAxis.Pop();
                                        objTabMenuVM.GetPluginTypeList.Add(objPluginTypeCollection.Last());
                                        objPluginTypeCollection.RemoveAt(objPluginTypeCollection.Count - 1);
                                    }
                                    else
                                    {
                                        // Keeps SETTING last in the collection. The second-to-last
                                        // entry moves into the tab strip, and the top point is
                                        // kept while the one below it is discarded.
                                        Point last = itemsAxis.Pop();
                                        itemsAxis.Pop();//Second last
                                        itemsAxis.Push(last);
                                        objTabMenuVM.GetPluginTypeList.Add(objPluginTypeCollection[objPluginTypeCollection.Count - 2]);
                                        objPluginTypeCollection.RemoveAt(objPluginTypeCollection.Count - 2);
                                    }
                                }
                                else
                                {
                                    itemsAxis.Pop();
                                    objTabMenuVM.GetPluginTypeList.Add(objPluginTypeCollection.Last());
                                    objPluginTypeCollection.RemoveAt(objPluginTypeCollection.Count - 1);
                                }
                                // The dropdown is hidden once nothing is left in it, or when only
                                // SETTING remains.
                                if (objPluginTypeCollection.Count == 0)
                                {
                                    DropDown.Visibility = Visibility.Collapsed;
                                }
                                else if (objPluginTypeCollection.Count == 1 && objPluginTypeCollection[0].Type.Equals("SETTING"))
                                {
                                    DropDown.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }

                    // Matches by Handle. SingleOrDefault throws if two plugged devices share a
                    // handle.
                    Device dattachedDevice = Common.ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.SingleOrDefault(p => p.Handle == device.Handle);
                    if (dattachedDevice != null)
                    {
                        Common.ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Remove(dattachedDevice);
                    }

                    // The enable and disable rules for PROFILES and Chroma run only for these
                    // device categories.
                    if (device.Type == (uint)(DeviceCategory.MOUSE) || device.Type == (uint)DeviceCategory.KEYBOARD || device.Type == (uint)DeviceCategory.KEYPAD || device.Type == (uint)DeviceCategory._AUDIOOUTPUT || device.Type == (uint)DeviceCategory._AUDIOINPUT || device.Type == (uint)DeviceCategory.DESK || device.Type == (uint)DeviceCategory.CHROMALINK || device.Type == (uint)DeviceCategory.PERIPHERAL || device.Type == (uint)DeviceCategory.ACCESSORY)
                    {
                        //added if condition to check whether my category present in case of multiploe devices.
                        var validTypes = new List<string>{ 
                            "MOUSE", 
                            "KEYBOARD", 
                            "CHROMA HDK",
                            "SYSTEM",
                            "ACCESSORY",
                            "KEYPAD",
                            "AUDIO",
                            "MOUSE+MAT"
                        };
                        // Checks whether any device-category tab is still visible. The compare is
                        // exact and case-sensitive, and MOUSEMAT is not in the list.
                        bool isDisabledCheck = (objTabMenuVM.GetPluginTypeList.Count(t => validTypes.Contains(t.Type)) > 0);
                        var isPluginEnabled = true;
                        // When exactly one plugged device remains and its Product_ID is 0x62 or
                        // 0x61, both flags are forced to false.
                        if (Common.ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count() == 1)
                        {
                            //For XTACY committed DK restriction
                            if (Common.ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault().Product_ID == 0x62 || Common.ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault().Product_ID == 0x61)
                            {
                                isPluginEnabled = false;
                                isDisabledCheck = false;
                            }
                        }
                        // Runs when no device-category tab remains, or in the single-device case
                        // above.
                        if (!isDisabledCheck)
                        {
                            PluginTypeModel objPlugin = objTabMenuVM.GetPluginTypeList.Where(u => u.Type == "PROFILES").FirstOrDefault();
                            if (objPlugin != null)
                            {
                                // IsDisabled takes isPluginEnabled directly. PROFILES is therefore
                                // disabled in the usual case, and enabled only in the 0x61 or 0x62
                                // case.
                                objPlugin.IsDisabled = isPluginEnabled;
                            }
                            // With no devices reported by DeviceClient, Chroma is disabled too. It
                            // is set on both its tab model and its plugin model.
                            if (Common.DeviceClient.DeviceCount() == 0) {
                                isPluginEnabled = false;
                            }
                            PluginTypeModel objChromaPlugin = objTabMenuVM.GetPluginTypeList.Where(u => u.Type == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault();
                            if (objChromaPlugin != null) {
                                objChromaPlugin.IsDisabled = !isPluginEnabled;
                            }
                            PluginModel objChromaPluginModel = objTabMenuVM.GetAllPlugins.Where(u => u.PluginCode == Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault();
                            if (objChromaPluginModel != null)
                            {
                                objChromaPluginModel.IsDisabled = !isPluginEnabled;
                            }
                            if ((objTabMenuVM.CurentPlugin != null) &&
                                (objTabMenuVM.CurentPlugin.PluginCode == "PROFILES"
                                || objTabMenuVM.CurentPlugin.PluginCode == (Constants.IXTELIN_CHROMA_MODULE)))
                            {
                                // Once no plugged devices remain, a PROFILES or Chroma current
                                // plugin is replaced with a new SYNAPSE model. Its UIType is the
                                // first pluginListDictionary key mapped to 0, or null if there is
                                // none.
                                if(Common.ApplicationSetting._instance.PlugedDevices.Count == 0)
                                {                                    
                                    objTabMenuVM.CurentPlugin = new PluginModel() { Name = "SYNAPSE", UIType = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault() };
                                }
                            }
                        }
                        // Runs for every listed category, whether or not the enable rules above
                        // ran.
                        CheckForChromaDevices(device, false);
                    }

                    MainTabMenu.CloseAdorner();

                    //Need to update tutorial.
                    if (tutorialContainer.Visibility == Visibility.Visible)
                    {
                        // Only the tutorial panel currently shown gets its pointers recalculated
                        // after the tab strip changed.
                        if (secInfoPanel.Visibility == Visibility.Visible)
                        {
                            TabControl maintab = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                            if (maintab != null && maintab.DataContext != null && maintab.DataContext is TabMenuVM)
                            {
                                UpdateAnimation(maintab);
                            }
                        }
                        else if (thirdInfoPanel.Visibility == Visibility.Visible)
                        {
                            TabControl maintab = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                            if (maintab != null && maintab.DataContext != null && maintab.DataContext is TabMenuVM)
                            {
                                UpdateAnimationForPROFILES(maintab);
                            }
                        }
                    }
                    RzLogger.FunctionExecutionTimeLog("OnDevicePlugout End");
                });
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }
    }
}
