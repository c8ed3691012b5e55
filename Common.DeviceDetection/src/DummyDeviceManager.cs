/*
 * Supplies fixed devices read from DummyDevices.xml in the program's bin folder, which
 * DeviceDetection adds to the connected list when it is constructed. A missing file, or one that
 * fails to deserialize, leaves the list empty instead of throwing.
 */
namespace Common.DeviceDetection
{
    using Contract.Common;
    using Internal;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    public class DummyDeviceManager : IDummyDeviceManager
    {
        readonly ITextLogger _logger;
        readonly DummyDevices _dummyDevicelist;

        public DummyDeviceManager(ITextLogger logger)
        {
            _logger = logger;
            _dummyDevicelist = new DummyDevices();
            var config = Path.Combine(Constants.IXTELIN_BIN, "DummyDevices.xml");

            if (File.Exists(config))
            {
                using (var sr = new StreamReader(config))
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(DummyDevices));
                        // On an exception the empty list created above is kept, and only the
                        // message is logged.
                        _dummyDevicelist = (serializer.Deserialize(sr) as DummyDevices);
                    }
                    catch (System.Exception e)
                    {
                        logger.Error("Failed to deserialize DummyDevices.xml. Error Message {0}", e.Message);
                    }
                }
            }
        }

        public IEnumerable<Device> DummyDevices
        {
            get { return _dummyDevicelist.Devices; }
        }
    }

    /// <summary>
    /// The XML root is dummydevices, and each device element becomes one Device in Devices.
    /// </summary>
    [XmlRoot("dummydevices")]
    public class DummyDevices
    {
        public DummyDevices()
        {
            Devices = new List<Device>();
        }

        [XmlElement("device")]
        public List<Device> Devices
        {
            get;
            set;
        }
    }
}
