/*
 * Holds one device's DPI settings (X, Y and an Independent flag) with the device and flags they
 * belong to, and gives the feature a fixed name and GUID.
 */
using System;

using Contract.Common;

namespace Feature.Basic.DPI
{
    public class BasicDPI : IBasicDPI
    {
        private const string _name = "BasicDPI";
        private const string _id =
            "928DB040-0108-4FD3-8918-42FEB2A26AAB";

        public uint X { get; set; }
        public uint Y { get; set; }
        public bool Independent { get; set; }

        #region IBasicFeature

        public IDevice Device { get; set; }
        public uint Flags { get; set; }

        #endregion

        #region IFeature

        public string Name { get { return _name; } }
        /// <summary>
        /// Parses the constant string on every read, so each call returns an equal Guid.
        /// </summary>
        public Guid Id { get { return Guid.Parse(_id); } }

        public override string ToString()
        {
            // Builds one line per value; a null Device adds nothing after its label, because
            // string concatenation treats null as empty.
            return "Feature Name: " + Name + Environment.NewLine +
                "Feature Id: " + Id.ToString() + Environment.NewLine +
                "X: " + X + Environment.NewLine +
                "Y: " + Y + Environment.NewLine +
                "Independent: " + (Independent ? "true" : "false") + Environment.NewLine +
                "Flags: " + Flags + Environment.NewLine +
                "Device: " + Device;
        }
        #endregion
    }
}
