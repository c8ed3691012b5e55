/*
 * Asks every WMI instance of MT_GForcePower to run SetGPUPower with Data set to 1, and returns 1
 * if at least one call completes, otherwise 0.
 */
using System.Linq;
using System.Management;

namespace GpuPowerControl
{
    public class GpuPowerSwitch
    {
        public int SetGPUPowerOn()
        {
            int bReturn = 0;

            try
            {
                uint uData = 1;

                ManagementObjectSearcher oMOS = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MT_GForcePower");

                foreach (ManagementObject oMO in oMOS.Get().Cast<ManagementObject>())
                {
                    ManagementBaseObject inParams = oMO.GetMethodParameters("SetGPUPower");
                    inParams["Data"] = uData;
                    oMO.InvokeMethod("SetGPUPower", inParams, null);

                    // Set per instance, so no instances leaves 0; an exception is swallowed and
                    // keeps whatever value was reached.
                    bReturn = 1;
                }
            }
            catch 
            {
            }

            return bReturn;
        }
    }
}
