using Contract.Common;

namespace Feature.Basic.SpeakerVolume
{
    /// <summary>
    /// Implemented by configurators; the commands cast their parameter to this interface to read or
    /// write the setting.
    /// </summary>
    public interface IBasicSpeakerVolumeResolver
    {
        /// <summary>
        /// Retrieves basic stereo volume information from the service
        /// </summary>
        /// <returns>The Basic stereo volume data structure retrieved from the service</returns>
        IBasicSpeakerVolume GetBasicStereoVolume();

        /// <summary>
        /// Sets up basic stereo volume configuration
        /// </summary>
        /// <param name="vol">Basic stereo volume configuration</param>
        /// <returns>Operation result</returns>
        bool SetBasicStereoVolume(IBasicSpeakerVolume vol);
    }
}
