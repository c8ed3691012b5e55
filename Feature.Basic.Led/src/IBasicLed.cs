/*
 * Contract for the LED feature: a basic feature with a state and power settings.
 */
using Contract.Common;

namespace Feature.Basic.Led
{
    public interface IBasicLed : IBasicFeature
    {
        uint State { get; set; }
        PowerSettings PowerSettings { get; set; }
    }
}
