/*
 * Holds a polling-rate number, its device and flag bits under a fixed name and identifier, and
 * prints them one field per line.
 */
using System;
using Contract.Common;

namespace Feature.Basic.PollingRate
{
	public class BasicPollingRate : IBasicPollingRate
	{
        private const string _name = "BasicPollingRate";
        private const string _id = "2BE25FE5-69E9-4339-B904-5A0ED04461A9";

        public ushort Value { get; set; }
        public IDevice Device { get; set; }
        public uint Flags { get; set; }

        public string Name { get { return _name; } }

        /// <summary>
        /// Parsed from the constant string on every read, so all instances report the same Guid.
        /// </summary>
        public Guid Id { get { return Guid.Parse(_id); } }

        public override string ToString()
        {
            // Device must be set before calling, since its ToString is called directly.
            return "Feature Name: " + Name + Environment.NewLine +
                "Feature Id: " + Id.ToString() + Environment.NewLine +
                "Value: " + Value + Environment.NewLine +
                "Flags: " + Flags + Environment.NewLine +
                "Device: " + Device.ToString();
        }
    }
}
