/*
 * Adds a settable Value and State to the shared feature contract.
 */
using Contract.Common;

namespace Feature.Basic.SpeakerVolume
{
    public interface IBasicSpeakerVolume : IBasicFeature
    {
        uint Value { get; set; }

        uint State { get; set; }
    }
}
