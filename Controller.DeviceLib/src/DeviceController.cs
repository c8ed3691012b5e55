using Common.DeviceDetection;
using Common.Internal;
using System.Collections.Generic;
using System.Web.Http;
using Contract.Common;

namespace Controller.DeviceLib
{
    /// <summary>
    /// A ApiController for device management.
    /// </summary>
    public partial class DeviceController : ApiController
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="devices">Collection of devices.</param>
        public DeviceController(ITextLogger logger, IThreadSafeList<ConnectedDevice> devices)
        {
            _logger = logger;
            _devices = devices;
        }

        /// <summary>
        /// Gets the devices count.
        /// </summary>
        /// <returns>Devices count.</returns>
        public IHttpActionResult GetCount()
        {
            _logger.Info("Received getcount command from client.");

            _logger.Info("Successfully executed getcount command.");

            // The count is read after the completion message is logged, so the logged message does
            // not include the returned value.
            return Ok(_devices.Count);
        }

        /// <summary>
        /// Gets all the devices.
        /// </summary>
        /// <returns>Collection of devices.</returns>
        public IHttpActionResult GetAll()
        {
            _logger.Info("Received getall command from client.");

            // A fresh list is built per request and returned to the client.
            var list = new List<Device>();

            // Each ConnectedDevice is unwrapped to its Device, so the response carries only Device
            // data. With no connected devices the loop adds nothing and the client gets an empty
            // list.
            foreach (var d in _devices.List)
            {
                list.Add(d.Device);
            }

            _logger.Info("Successfully executed getall command.");

            return Ok(list);
        }
    }
}
