/*
 * Holds one speaker volume reading or setting: a Value, a State, Flags and the Device it belongs
 * to, under a fixed feature name and id. The commands pass instances of it to HasFeature and get
 * or send them through the resolver.
 */
using Contract.Common;

namespace Feature.Basic.SpeakerVolume
{
    public class BasicSpeakerVolume : IBasicSpeakerVolume
    {
        private const string _name = "BasicStereoVolume";
        private const string _id = "F5B82CF6-A7A3-4DB5-B22E-930E0A80AE7D";
        public uint Value { get; set; }
        public uint State { get; set; }

        public IDevice Device { get; set; }
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Parsed from the constant string on every read, so each call returns an equal Guid.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return System.Guid.Parse(_id);
            }
        }

        public uint Flags { get; set; }

        /// <summary>
        /// Prints every field on its own line; Device is printed through its own ToString, or as
        /// empty text when null.
        /// </summary>
        public override string ToString()
        {
            return "Feature Name: " + Name
                    + System.Environment.NewLine + "Feature Id: " + Id
                    + System.Environment.NewLine + "Value: " + Value
                    + System.Environment.NewLine + "State: " + State
                    + System.Environment.NewLine + "Flags: " + Flags
                    + System.Environment.NewLine + "Device: " + Device;
        }
    }
}
