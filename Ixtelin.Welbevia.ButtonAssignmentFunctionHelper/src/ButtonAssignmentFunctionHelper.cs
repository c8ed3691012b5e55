/*
 * Disables each button assignment function whose optional module is not installed, walking every
 * group, button and function in the given collection. Macro functions depend on the macro module
 * and lighting-switch functions on the chroma module.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.ButtonAssignmentFunctionHelper
{
    public static class ButtonAssignmentFunctionHelper
    {
        public static void HideFunctionBasedOnModulesInstalled(ObservableCollection<ButtonGroup> buttonGroupCollection)
        {
            try
            {
                // Both flags are computed once, before the loops, by uppercasing each installed
                // module name and comparing it to the constant.
                bool isMacroModuleInstalled = ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.Any(x => x.Name.ToUpper().Equals(Constants.IXTELIN_MACRO_MODULE));
                bool isChromaModuleInstalled = ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.Any(x => x.Name.ToUpper().Equals(Constants.IXTELIN_CHROMA_MODULE));
                foreach(ButtonGroup bg in buttonGroupCollection)
                {
                    foreach(ButtonModel bm in bg.ButtonList)
                    {
                        foreach(AssignmentFunctions af in bm.FunctionList)
                        {
                            // Uppercasing the key makes the match ignore case, so "Macro" and
                            // "macro" both count.
                            if(af.FunctionKey.ToUpper() == "MACRO" && !isMacroModuleInstalled)
                            {
                                // The flag is only ever set to true, never cleared, so a function
                                // that was already disabled stays disabled.
                                af.IsDisabled = true;
                            }
                            if (af.FunctionKey.ToUpper() == "SWITCH LIGHTING" && !isChromaModuleInstalled)
                            {
                                af.IsDisabled = true;
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception is logged and swallowed. Functions handled before the failure stay
                // disabled, and the rest are left unchanged.
                RzLogger.WriteLine("Error in HideFunctionBasedOnModulesInstalled:" + e);
            }
        }
    }
}
