/*
 * Contract the commands use to read and write the LED feature.
 */
namespace Feature.Basic.Led
{
    public interface IBasicLedResolver
    {
        IBasicLed GetBasicLed();
        bool SetBasicLed(IBasicLed led);
    }
}
