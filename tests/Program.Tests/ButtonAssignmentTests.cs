using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.ButtonAssignmentFunctionHelper;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The button-assignment parts' logic that runs without WPF (115 ButtonAssignmentFunctionHelper).
    /// </summary>
    public class ButtonAssignmentTests
    {
        // Before a device's buttons are shown, the functions whose optional module is missing are
        // disabled: macro needs the macro module, switch lighting the Chroma module. The installed
        // module names are matched ignoring case; other functions stay enabled.
        [Fact]
        public void FunctionsOfMissingModulesAreDisabled()
        {
            var setting = ApplicationSetting.GetApplicationSettingInstance();
            var installed = setting.OptionalInstalledModules;
            try
            {
                setting.OptionalInstalledModules = new List<Module> { new Module { Name = "Ixtelin Macro" } };
                var macro = new AssignmentFunctions { FunctionKey = "Macro" };
                var lighting = new AssignmentFunctions { FunctionKey = "Switch Lighting" };
                var mouse = new AssignmentFunctions { FunctionKey = "MOUSE FUNCTION" };
                var button = new ButtonModel();
                button.FunctionList.AddRange(new[] { macro, lighting, mouse });
                var group = new ButtonGroup();
                group.ButtonList.Add(button);

                ButtonAssignmentFunctionHelper.HideFunctionBasedOnModulesInstalled(new ObservableCollection<ButtonGroup> { group });

                Assert.False(macro.IsDisabled);
                Assert.True(lighting.IsDisabled);
                Assert.False(mouse.IsDisabled);
            }
            finally
            {
                setting.OptionalInstalledModules = installed;
            }
        }
    }
}
