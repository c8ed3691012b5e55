// Stand-in for the device hardware (not in the repo): the simulated devices that the other
// stand-in classes here enumerate and talk to. The keyboard and the mouse are also listed in
// Welbevia.Host/DummyDevices.xml, which the host's install step copies into the runtime Bin
// folder, where 066's DummyDeviceManager puts them into the connected list at start.
using System.Collections.Generic;
using Common.Internal;
using Contract.Common;

namespace DeviceSimulator
{
    /// <summary>
    /// What the native enumerator knows of one plugged device: its ids, the handle it is reached
    /// by, and the strings its firmware reports.
    /// </summary>
    public class SimulatedDevice
    {
        public uint Product_ID { get; set; }
        public uint Edition_ID { get; set; }
        public long Handle { get; set; }
        public string Name { get; set; }
        public uint Type { get; set; }
        public string SKU_ID { get; set; }
        public string Serial_Number { get; set; }
        public uint Layout { get; set; }

        public uint Vendor_ID { get { return Constants.IXTELIN_VID; } }

        /// <summary>
        /// The device as 066 builds it when the device is added.
        /// </summary>
        public Device ToDevice()
        {
            return new Device
            {
                Handle = Handle,
                Name = Name,
                Type = Type,
                Vendor_ID = Vendor_ID,
                Product_ID = Product_ID,
                Edition_ID = Edition_ID,
                SKU_ID = SKU_ID,
                Serial_Number = Serial_Number,
                Layout = Layout
            };
        }

        /// <summary>
        /// The laptop keyboard that 334 Configurator.Charlotte configures (CharlotteDeviceInstance:
        /// PID 0x233, type 2, English layout by default).
        /// </summary>
        public static SimulatedDevice CharlotteKeyboard
        {
            get
            {
                return new SimulatedDevice
                {
                    Product_ID = 0x233, Edition_ID = 0, Handle = 0x1001, Name = "Ixtelin Blade", Type = 2,
                    SKU_ID = string.Empty, Serial_Number = "SIM-0233-0001", Layout = Contract.Common.Layout.ENGLISH
                };
            }
        }

        /// <summary>
        /// The wireless mouse that SimulatedMouse configures (type 5 is a mouse on the UI side).
        /// </summary>
        public static SimulatedDevice Mouse
        {
            get
            {
                return new SimulatedDevice
                {
                    Product_ID = SimulatedMouseDeviceInstance.PID, Edition_ID = 0, Handle = 0x1002, Name = "Ixtelin Simulated Mouse", Type = 5,
                    SKU_ID = string.Empty, Serial_Number = "SIM-0F90-0001", Layout = Contract.Common.Layout.NONE
                };
            }
        }

        /// <summary>
        /// The headset that SimulatedHeadset configures (type 3 is audio on the UI side). It is
        /// not in DummyDevices.xml: the simulator's enumerator reports it at start.
        /// </summary>
        public static SimulatedDevice Headset
        {
            get
            {
                return new SimulatedDevice
                {
                    Product_ID = SimulatedHeadsetDeviceInstance.PID, Edition_ID = 0, Handle = 0x1003, Name = "Ixtelin Simulated Headset", Type = 3,
                    SKU_ID = string.Empty, Serial_Number = "SIM-0F91-0001", Layout = Contract.Common.Layout.NONE
                };
            }
        }

        public static IList<SimulatedDevice> All
        {
            get { return new List<SimulatedDevice> { CharlotteKeyboard, Mouse, Headset }; }
        }
    }
}
