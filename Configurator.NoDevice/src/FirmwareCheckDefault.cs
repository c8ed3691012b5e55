/*
 * Stands in as a firmware check when there is no device: each callback returns true without using
 * its arguments, and PID starts at zero.
 */
using System;
using Common.FirmwareCheckLib;

namespace Configurator.NoDevice
{
    public class FirmwareCheckDefault:IFirmwareCheck
    {
        public UInt32 PID
        {
            get; set;
        }
        public FirmwareCheckDefault()
        {
            this.PID = 0x0;
        }
        public bool DeviceAdded(UInt32 pid, UInt64 handle)
        {
            return true;
        }
        public bool DeviceRemoved(UInt64 handle)
        {
            return true;
        }
        /// <summary>
        /// The ref flag IsAlive is left unchanged.
        /// </summary>
        public bool IsFirmwareAlive(UInt64 handle, ref bool IsAlive)
        {
            return true;
        }
    }
}
