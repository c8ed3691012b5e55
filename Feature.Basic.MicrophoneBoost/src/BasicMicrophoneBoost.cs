/*
 * Holds the microphone boost feature's data (a fixed name and identifier, plus a settable value,
 * state, flags and owning device) and renders it as multi-line text.
 */
using Contract.Common;

namespace Feature.Basic.MicrophoneBoost
{
    public class BasicMicrophoneBoost : IBasicMicrophoneBoost
    {
        private const string _name = "BasicMicrophoneBoost";

        private const string _id = "32B49575-7C19-43D6-8AC5-4DD27D22A759";

        public uint Value { get; set; }

        public uint State { get; set; }

        public IDevice Device { get; set; }

        public string Name
        {
            get { return _name; }
        }

        public System.Guid Id
        {
            // Parses the constant string on every read, so each call returns a new but equal Guid.
            get { return System.Guid.Parse(_id); }
        }

        public uint Flags { get; set; }

        public override string ToString()
        {
            // Device is appended through its own ToString, and a null Device adds nothing after
            // the label.
            return "Feature Name: " + Name + System.Environment.NewLine +
                "Feature Id: " + Id + System.Environment.NewLine +
                "Value: " + Value + System.Environment.NewLine +
                "State: " + State + System.Environment.NewLine +
                "Flags: " + Flags + System.Environment.NewLine +
                "Device: " + Device;
        }
    }
}
