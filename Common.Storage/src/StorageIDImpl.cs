/*
 * Resolves a Device to a storage identifier by scanning the injected device instances for one
 * whose product, vendor and edition IDs all equal the device's. Instances with a zero product ID
 * are skipped. A null device or no match yields an empty string, or 0 for the numeric form.
 */
using System;
using System.Collections.Generic;
using Common.Internal;
using Contract.Common;

namespace Common.Storage
{
	public class StorageIDImpl : IStorageID
	{
		public StorageIDImpl(IEnumerable<IDeviceInstance> deviceInstances)
		{
			_deviceInstances = deviceInstances;
		}

		public string SpecificStorageID(Device device)
		{
            if (device == null)
				return string.Empty;

			foreach (var instance in _deviceInstances)
			{
				if (instance.Product_ID == 0)
					continue;

				if (instance.Product_ID.Equals(device.Product_ID) && instance.Vendor_ID.Equals(device.Vendor_ID) && instance.Edition_ID.Equals(device.Edition_ID))
				{
					// For example, product 512 with edition 3 gives "512_3", and product 512 with
					// edition 0 gives just "512".
					var retVal = instance.Product_ID.ToString();
					if (instance.Edition_ID != 0)
						retVal += string.Format("_{0}", instance.Edition_ID);

					return retVal;
				}
			}

			return string.Empty;
		}

		public string StorageID(Device device)
		{
            if (device == null)
				return string.Empty;

			foreach (var instance in _deviceInstances)
			{
				if (instance.Product_ID == 0)
					continue;

				// A nonzero base product ID wins over the product ID, so different products
				// sharing base 500 all resolve to "500". The edition is never included here.
				if (instance.Product_ID.Equals(device.Product_ID) && instance.Vendor_ID.Equals(device.Vendor_ID) && instance.Edition_ID.Equals(device.Edition_ID))
					return !instance.Base_Product_ID.Equals(0) ? instance.Base_Product_ID.ToString() : instance.Product_ID.ToString();
			}

			return string.Empty; 
		}

		public uint         StorageID_Uint(Device device)
		{
            if (device == null)
				return 0;

			foreach (var instance in _deviceInstances)
			{
				if (instance.Product_ID == 0)
					continue;

				if (instance.Product_ID.Equals(device.Product_ID) && instance.Vendor_ID.Equals(device.Vendor_ID) && instance.Edition_ID.Equals(device.Edition_ID))
					return !instance.Base_Product_ID.Equals(0) ? instance.Base_Product_ID : instance.Product_ID;
			}

			return 0; 
		}

		private readonly IEnumerable<IDeviceInstance> _deviceInstances;

	}
}
