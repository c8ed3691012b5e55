/*
 * Holds one acceleration setting for a device as a plain mutable object. It has a fixed name and
 * identifier, plus a settable value, flags and device, and ToString joins them into a labelled
 * multi-line summary.
 */
using System;
using Contract.Common;

namespace Feature.Basic.Acceleration
{
    public class BasicAcceleration : IBasicAcceleration
    {
        private const string _name = "BasicAcceleration";
        private const string _id = "BF74221C-B333-4087-8679-2FAF70DDF7CE";

        public uint Value { get; set; }
        public IDevice Device { get; set; }
        public uint Flags { get; set; }

        public string Name
        {
            get { return _name; }
        }

        public Guid Id
        {
            // Parses the constant text on every read, so each call returns an equal Guid with no
            // caching.
            get { return Guid.Parse(_id); }
        }

        public override string ToString()
        {
            return "Feature Name: "
                + Name
                + Environment.NewLine
                + "Feature Id: "
                + Id.ToString()
                + Environment.NewLine
                + "Value: "
                + Value
                + Environment.NewLine
                + "Flags: "
                + Flags
                + Environment.NewLine
                + "Device: "
                + Device.ToString();
        }
    }
}
