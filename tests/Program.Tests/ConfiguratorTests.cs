/*
 * Checks that ConfiguratorManager runs a command only on the configurator whose device instance
 * matches a connected device. Two stub configurators share one ConnectedDeviceList, and Connect
 * adds devices to it. The manager is then asked for devices and configurators by handle or product
 * ID. TestConfigurator's DoCommand calls CanExecute before Execute and hands Execute the recording
 * ModeResolver, so a test reads Set_ to see what a command wrote.
 */
using System;
using System.Collections.Generic;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Contract.Common;
using Contract.Feature.Mode;
using Xunit;

namespace Program.Tests
{
    public class ConfiguratorTests
    {
        /// <summary>
        /// The device instance a configurator is matched by: the vendor is fixed to IXTELIN_VID, so
        /// two test configurators differ only by product ID.
        /// </summary>
        class Instance : IDeviceInstance
        {
            public Instance(uint pid) { Product_ID = pid; Vendor_ID = Constants.IXTELIN_VID; }
            public string Name => "Test";
            public uint Product_ID { get; }
            public uint Type => 2u;
            public uint Edition_ID => 0u;
            public uint Vendor_ID { get; }
            public string SKU_ID => string.Empty;
            public uint Base_Product_ID => 0u;
            public bool IsWireless => false;
        }

        /// <summary>
        /// Only Set succeeds, and it records each item; Add, Get and Delete return false and leave
        /// the item as passed.
        /// </summary>
        class ModeResolver : IFeatureResolver<FeatureMode>
        {
            public readonly List<FeatureMode> Set_ = new List<FeatureMode>();
            public bool Add(ref FeatureMode item) => false;
            public bool Delete(FeatureMode item) => false;
            public bool Get(ref FeatureMode item) => false;
            public bool Set(FeatureMode item) { Set_.Add(item); return true; }
        }

        // Runs a command the way the device configurators do: CanExecute, then Execute on its resolver.
        class TestConfigurator : BaseConfigurator
        {
            /// <summary>
            /// Passed to every Execute this configurator runs.
            /// </summary>
            public readonly ModeResolver Resolver = new ModeResolver();

            public TestConfigurator(ITextLogger logger, IThreadSafeList<ConnectedDevice> devices, uint pid, params Guid[] features)
                : base(logger, devices)
            {
                DeviceInstance = new Instance(pid);
                // The second test starts with no features and adds FeatureMode only after its
                // first command.
                Features.AddRange(features);
            }

            public override bool DoCommand<TFeature, TResult>(IConfiguratorCommand<TFeature, TResult> command)
            {
                if (command.CanExecute(this))
                    command.Execute(Resolver as IFeatureResolver<TFeature>);
                // Success is read from Error alone, not from the command's Result.
                return string.IsNullOrEmpty(command.Error);
            }
        }

        static Device Connect(ConnectedDeviceList list, long handle, uint pid)
        {
            // Handle 11 gives a device named "D11".
            var device = new Device { Handle = handle, Product_ID = pid, Vendor_ID = Constants.IXTELIN_VID, Name = "D" + handle };
            list.Add(new ConnectedDevice(device));
            return device;
        }

        [Fact]
        public void ManagerFindsDevicesAndRunsACommandOnlyOnTheOwningConfigurator()
        {
            var logger = new ListLogger();
            var connected = new ConnectedDeviceList(logger);
            var keyboard = new TestConfigurator(logger, connected, 0x233, FeatureMode._id);
            var mouse = new TestConfigurator(logger, connected, 0x84, FeatureMode._id);
            var manager = new ConfiguratorManager(logger, new BaseConfigurator[] { keyboard, mouse });

            var blade = Connect(connected, 11, 0x233);
            var mamba = Connect(connected, 12, 0x84);

            // Handle 12 was connected with product ID 0x84, so it resolves to the mouse
            // configurator; handle 99 was never connected and gives null from both lookups.
            Assert.Equal(mamba, manager.FindDevice(12));
            Assert.Same(mouse, manager.FindConfigurator(12));
            Assert.Equal(blade, manager.FindDeviceByPid(0x233));
            Assert.Null(manager.FindDevice(99));
            Assert.Null(manager.FindConfigurator(99));

            var command = new RefreshSettingsCommand(logger, manager.FindDevice(11));
            Assert.True(manager.ExecuteCommand(command));

            Assert.True(command.Result);
            Assert.Empty(mouse.Resolver.Set_);
            // Handle 11 belongs to the keyboard configurator (0x233), so exactly one FeatureMode
            // reaches its resolver, with Mode 2 and the blade device.
            var set = Assert.Single(keyboard.Resolver.Set_);
            Assert.Equal(2u, set.Mode);
            Assert.Equal(blade, set.Device);
        }

        [Fact]
        public void CommandIsNotRunWhereTheFeatureIsMissingOrTheDeviceIsGone()
        {
            var logger = new ListLogger();
            var connected = new ConnectedDeviceList(logger);
            var keyboard = new TestConfigurator(logger, connected, 0x233);
            var manager = new ConfiguratorManager(logger, new BaseConfigurator[] { keyboard });
            var blade = Connect(connected, 11, 0x233);

            var noFeature = new RefreshDriverCommand(logger, blade);
            manager.ExecuteCommand(noFeature);
            Assert.False(noFeature.Result);

            // FeatureMode is now present, but blade is removed through a new ConnectedDevice
            // wrapping the same Device, so this command meets a device that is no longer
            // connected.
            keyboard.Features.Add(FeatureMode._id);
            connected.Remove(new ConnectedDevice(blade));
            var gone = new RefreshFirmwareCommand(logger, blade);
            manager.ExecuteCommand(gone);
            Assert.False(gone.Result);
            Assert.Empty(keyboard.Resolver.Set_);
            Assert.False(keyboard.HasFeature(Guid.Empty));
        }
    }
}
