/*
 * Holds one LED feature: a numeric state, flags, power settings and the owning device, plus a
 * fixed name and identifier. The command classes pass instances of it to HasFeature checks, and
 * they receive or send it through an IBasicLedResolver.
 */
namespace Feature.Basic.Led
{
    using System;

    using Contract.Common;

    using global::Feature.Basic.Led;
    
    public class BasicLed : IBasicLed
    {
        private const string _name = "BasicLed";
        /// <summary>
        /// Id parses this text on every read, so it must stay valid GUID text or Id throws
        /// FormatException.
        /// </summary>
        private const string _id = "05493AD2-B6FC-4D6E-983E-23830ED7B623";

        public BasicLed()
        {
            // Set here so PowerSettings starts non-null, which ToString relies on when it calls
            // PowerSettings.ToString().
            this.PowerSettings = new PowerSettings();
        }

        public uint State
        {
            get;
            set;
        }

        public IDevice Device
        {
            get;
            set;
        }

        public uint Flags
        {
            get;
            set;
        }

        public PowerSettings PowerSettings
        {
            get;
            set;
        }
        
        #region IFeature

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public Guid Id
        {
            get
            {
                return Guid.Parse(_id);
            }
        }

        public override string ToString()
        {
            return "Feature Name: " + Name + Environment.NewLine +
                "Feature Id: " + Id.ToString() + Environment.NewLine +
                "State: " + State + Environment.NewLine +
                "Flags: " + Flags + Environment.NewLine +
                "PowerSettings: " + PowerSettings.ToString() + Environment.NewLine +
                "Device: " + Device;
        }

        #endregion
    }
}
