/*
 * Adds a numeric value and a state to the basic feature contract.
 */
using Contract.Common;

namespace Feature.Basic.MicrophoneBoost
{
    public interface IBasicMicrophoneBoost : IBasicFeature
    {
        uint Value { get; set; }

        uint State { get; set; }
    }
}
