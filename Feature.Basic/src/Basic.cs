/*
 * Describes the Basic feature of one device: a constant name and identifier, a numeric
 * initialization state, free-form flags and the owning device, plus a multi-line text dump.
 */
using System;
using Contract.Common;

namespace Feature.Basic
{
    public class Basic : IBasic
    {
        #region Constant Fields

        private const string _name = "Basic";
        private const string _id = "7EC622CA-136D-4362-8015-90B921702694";

        #endregion

        #region Properties

        public uint IsInitialized { get; set; }

        public IDevice Device { get; set; }

        public string Name
        {
            get { return _name; }
        }

        public Guid Id
        {
            // Parsed from the constant string on every read, so each call builds a new but equal
            // Guid.
            get { return Guid.Parse(_id); }
        }

        public uint Flags { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Any nonzero IsInitialized prints True, and a null Device leaves the last line empty.
            return
                "Feature Name: " + Name + Environment.NewLine +
                "Feature Id: " + Id.ToString() + Environment.NewLine +
                "IsInitialized: " + (IsInitialized == 0 ? "False" : "True") + Environment.NewLine +
                "Device: " + (Device != null ? Device.ToString() : string.Empty);
        }

        #endregion
    }
}
