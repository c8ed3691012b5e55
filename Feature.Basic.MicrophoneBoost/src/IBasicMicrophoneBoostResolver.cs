/*
 * Reads and writes the microphone boost, with the setter reporting success.
 */
namespace Feature.Basic.MicrophoneBoost
{
    public interface IBasicMicrophoneBoostResolver
    {
        IBasicMicrophoneBoost GetBasicMicrophoneBoost();

        bool SetBasicMicrophoneBoost(IBasicMicrophoneBoost boost);
    }
}
