/*
 * Extends Device with a strip number, an LED list and a device position for data-contract
 * serialization. Only StripNumber and LEDs carry DataMember, so a DataContractSerializer leaves
 * DevicePosition out when it writes the object.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtelin.Welbevia.Common
{
    [DataContract]
    public class DeviceInfo : Device
    {
        public DeviceInfo()
        {
            this.Name = "";
            this.Product_ID = 0;
            this.Edition_ID = 0;
            this.Vendor_ID = 0;
            this.Layout = 0;
            this.Serial_Number = "";
            this.Firmware_Version = "0.0.0.0";
            this.Handle = 0;
            this.Type = 0;
            this.SKU_ID = "";
            this.StripNumber = 0;
            this.DevicePosition = new DevPos();
        }

        /// <summary>
        /// Copies the identity fields from the given Device but starts StripNumber at 0 with a new
        /// DevPos and a null LED list; a null device throws NullReferenceException.
        /// </summary>
        public DeviceInfo(Device device)
        {
            this.Name = device.Name;
            this.Product_ID = device.Product_ID;
            this.Edition_ID = device.Edition_ID;
            this.Vendor_ID = device.Vendor_ID;
            this.Layout = device.Layout;
            this.Serial_Number = device.Serial_Number;
            this.Firmware_Version = device.Firmware_Version;
            this.Handle = device.Handle;
            this.Type = device.Type;
            this.SKU_ID = device.SKU_ID;
            this.StripNumber = 0;
            this.DevicePosition = new DevPos();
        }

        [DataMember]
        public uint StripNumber { get; set; }

        List<DeviceLED> leds;
        [DataMember]
        public List<DeviceLED> LEDs {
            get
            {
                return leds;
            }
            set
            {
                leds = value;
            }
        }
        
        public DevPos DevicePosition { get; set; }
    }

    

}
