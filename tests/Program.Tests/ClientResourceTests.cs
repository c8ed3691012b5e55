using System;
using System.Linq;
using Common.KeyboardKeysLib;
using Configurator.Charlotte;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The data files the client reads beside its plug-ins.
    /// </summary>
    public class ClientResourceTests
    {
        // The laptop's page (188) and its profile (CharlotteProfile) read the laptop's buttons from
        // ButtonAssignmentList_Charlotte_<layout>.txt beside their assembly, the JSON of ButtonGroup
        // that 188 ships. For every layout the laptop offers, the list holds the laptop's keys (each
        // letter by its HID usage, every HID a key of the key table), the Windows and Fn keys 188
        // looks up by name, and the DEFAULT function selected on each key, which 188's HyperShift
        // step needs.
        [Fact]
        public void LaptopButtonListHoldsTheLaptopKeysForEachLayout()
        {
            // An app domain of its own: the profile reads beside its assembly, not its shadow copy.
            var page = ClientTests.InDomain<ProfileSide>(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, "Profile");
            var keys = new KeyboardKeys();
            foreach (uint layout in new CharlotteDeviceInstance().Supported_Layouts)
            {
                Tuple<string, string, string, bool>[] buttons = page.Buttons(layout);

                Assert.Contains(buttons, b => b.Item1 == "Key_Window");
                Assert.Contains(buttons, b => b.Item1 == "Key_Left_Function");
                for (int hid = 0x04; hid <= 0x1D; hid++)
                {
                    Assert.Contains(buttons, b => b.Item2 == "7" && b.Item3 == hid.ToString());
                }
                Assert.All(buttons.Where(b => b.Item3 != null), b => Assert.NotEmpty(keys.HIDToKeyName(ushort.Parse(b.Item2), ushort.Parse(b.Item3))));
                Assert.All(buttons, b => Assert.True(b.Item4, b.Item1));
            }
        }

        public class ProfileSide : MarshalByRefObject
        {
            /// <summary>
            /// The buttons of a new profile for the layout: key, HID page, HID usage, and whether its
            /// DEFAULT function is selected. The function names are translated through the English
            /// strings, as the client loads them.
            /// </summary>
            public Tuple<string, string, string, bool>[] Buttons(uint layout)
            {
                var setting = ApplicationSetting.GetApplicationSettingInstance();
                setting.CurrentCulture = "en-US";
                foreach (string name in new[] { "DEFAULT", "KEYBOARD_FUNCTION", "MOUSE_FUNCTION", "SENSITIVITY", "INTERDEVICE", "MACRO",
                    "SWITCH_PROFILE", "Switch", "IXTELIN_HYPERSHIFT", "LAUNCH_PROGRAM", "MULTIMEDIA", "WINDOWS_SHORTCUTS", "Text", "DISABLE" })
                {
                    setting.EnglishDictionary["Function_" + name] = name;
                }
                setting.CurrentDevice = new DeviceInfo { Layout = layout };
                return new CharlotteProfile().GetSetButtonGroup.SelectMany(g => g.ButtonList)
                    .Select(b => Tuple.Create(b.ButtonKey, b.PageID, b.HID, b.FunctionList.Any(f => f.FunctionKey == "DEFAULT" && f.IsSelected)))
                    .ToArray();
            }
        }
    }
}
