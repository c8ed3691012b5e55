using System;
using System.IO;
using Welbevia.Macros.Common.MVVM;

namespace Welbevia.Macros.Plugins.DevicesPanel
{
    public class DeviceViewModel : ObservableObject
    {
        private DeviceModel deviceM;

        /// <summary>
        /// Values are passed unchecked to the immutable model.
        /// </summary>
        public DeviceViewModel(int pid, int editionId, string name)
        {
            deviceM = new DeviceModel(pid, editionId, name);
        }

        public string Name { get { return deviceM.Name; } }

        /// <summary>
        /// File name is built from product and edition numbers; for example Pid 5 and EditionId 2
        /// give "5_2_0_selector.png" inside the temp folder under the application directory.
        /// </summary>
        public string ImageSource { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp", string.Format("{0}_{1}_0_selector.png", deviceM.Pid, deviceM.EditionId)); } }
    }
}
