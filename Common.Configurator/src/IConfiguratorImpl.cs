/*
 * Exposes a settable link to the BaseConfigurator that an implementation works with.
 */
namespace Common.Configurator
{
    public interface IConfiguratorImpl
    {
        BaseConfigurator Configurator { get; set; }
    }
}
