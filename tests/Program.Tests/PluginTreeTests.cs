using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Configurator.Charlotte;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Synpase3.AudioMeterEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The client's install tree, laid out by the solution build of 319 (bin/&lt;Configuration&gt;/).
    /// </summary>
    public class PluginTreeTests
    {
        // In an app domain based in the built client's folder, 350 RzConfiguratorHost, started with that
        // folder (210 GetBaseDirectoryPath) as the main window starts it, loads each plug-in of our code
        // from the folder it searches for it: the profiles, Chroma Studio and macro pages, the macro
        // module, the laptop's page and its top view for each layout the laptop offers. Under Mono the
        // plug-ins' WPF types do not load, so the lookup is followed as far as the file it loads; 210's
        // UtilityFunctions holds a WPF field and does not load either, so the base directory is then
        // read as it reads it (after that failure, DeviceHelper falls back to a default device instance
        // as for a missing file), and the laptop is a subclass of DeviceInfo, which DeviceHelper does
        // not convert through UtilityFunctions.
        [Fact]
        public void ClientLoadsEachPluginFromTheFolderItSearches()
        {
            string client = ClientFolder();
            uint[] layouts = new CharlotteDeviceInstance().Supported_Layouts.ToArray();
            var domain = AppDomain.CreateDomain("PluginTree", null, new AppDomainSetup { ApplicationBase = client, ConfigurationFile = client + "Ixtelin Synapse 3.exe.config" });
            try
            {
                var side = (ClientSide)domain.CreateInstanceFromAndUnwrap(typeof(ClientSide).Assembly.Location, typeof(ClientSide).FullName);
                string[] loaded = side.LoadPlugins(layouts);

                foreach (var plugin in new[] { "../Ixtelin.Profiles.UI/Ixtelin.Profiles.UI.dll", "../../Chroma Studio/Ixtelin.ChromaStudio.UI/Ixtelin.ChromaStudio.UI.dll",
                    "../../Macro/Ixtelin.MacroConnectedDevices.UI/Ixtelin.MacroConnectedDevices.UI.dll", "../../Macro/Ixtelin.Macros.Customize.UI/Ixtelin.Macros.Customize.UI.dll",
                    "../../Macro/Macro.Dependencies/Welbevia.Macros.Plugins.Main.dll", "../../Ixtelin.563_0.UI/Ixtelin.563_0.UI.dll" }
                    .Concat(layouts.Select(l => $"../../Ixtelin.563_0.UI/Ixtelin.563_0_{l}.TopView.dll")))
                {
                    string folder = Path.GetFullPath(client + Path.GetDirectoryName(plugin)) + "/";
                    Assert.True(loaded.Any(l => l.StartsWith(folder) && Path.GetFileName(l) == Path.GetFileName(plugin)), plugin);
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        // The effects whose defaults are read into a serializable form and mapped onto the live settings
        // (342 GetDefaultProperties, the property classes and panes): the files that the README's install
        // step copies from the tree into the client's settings folder read with the readers' serializers,
        // each into a colour pattern of opaque stops, from which MappingOnRefresh builds the gradient.
        // The other effects' files hold WPF colours, whose types do not load under Mono.
        [Fact]
        public void TreeHoldsTheEffectDefaultsThatTheReadersRead()
        {
            string settings = ClientFolder() + "../Ixtelin.Welbevia.CommonResources/Settings/";
            foreach (var (file, type) in new[] { ("Ripple", typeof(RippleEffectProperties_Serializable)), ("Starlight", typeof(StarlightEffectProperties_Serializable)),
                ("Wave", typeof(WaveEffectPoperties_Serializable)), ("AudioMeter", typeof(AudioMeterEffectProperties_Serializable)) })
            {
                object defaults;
                using (var reader = new StreamReader(settings + "Chroma_" + file + "_Default.xml"))
                    defaults = new XmlSerializer(type).Deserialize(reader);
                var pattern = (RzPatternItem)type.GetProperty("Pattern").GetValue(defaults);
                Assert.NotEmpty(pattern.Stops);
                Assert.All(pattern.Stops, stop => Assert.Equal(255, stop.Color.Alpha));
            }
        }

        private static string ClientFolder()
        {
            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent; // tests/Program.Tests/bin/<Configuration>
            string client = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "Ixtelin.Welbevia", "bin", bin.Name, "Framework", "Ixtelin Synapse 3 Host") + "/";
            Assert.True(File.Exists(client + "Ixtelin Synapse 3.exe"), "build the solution first: " + client);
            return client;
        }

        public class ClientSide : MarshalByRefObject
        {
            /// <summary>Asks 350 for each plug-in and returns the files of the assemblies loaded.</summary>
            public string[] LoadPlugins(uint[] layouts)
            {
                ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = new Laptop { Name = "Laptop" };
                string client;
                try { client = UtilityFunctions.GetBaseDirectoryPath(); }
                catch (TypeLoadException) { client = AppDomain.CurrentDomain.BaseDirectory; } // what it returns
                var host = new RzConfiguratorHost();
                host.Initialize(client);
                // Any other name asks for the current device's page.
                foreach (string plugin in new[] { "PROFILES", Constants.IXTELIN_CHROMA_MODULE, "MacroConnectedDevices", "MacroCustomizeDevice", "Laptop" })
                {
                    host.GetPlugin(plugin);
                }
                host.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
                foreach (uint layout in layouts)
                {
                    try { host.GetTopView(new Laptop { Layout = layout }); }
                    catch (Exception) { } // the view's WPF types once its file is loaded, or a missing file
                }
                return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "").Select(a => Path.GetFullPath(a.Location.Replace('\\', '/'))).ToArray();
            }
        }

        public class Laptop : DeviceInfo
        {
            public Laptop() { Product_ID = 563; Edition_ID = 0; }
        }
    }
}
