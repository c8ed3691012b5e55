using Common.Configurator;
using Contract.Common;
using Contract.KeymappingsLib;
using Controller.KeymappingsLib.Commands;

namespace Controller.KeymappingsLib
{
    /// <summary>
    /// The add-by-device and delete-by-feature half of the factory, as the base controller calls
    /// them: posting a device adds a new keymap to it, deleting a Keymappings removes the keymap its
    /// ActiveKeymapId names from its device.
    /// </summary>
    public partial class KeymappingsCommandFactory
    {
        /// <summary>
        /// Gets the IConfiguratorCommand interface for the AddByDevice situation.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // Null unless TFeature/TResult are Keymappings/Keymapping, like the other factory methods.
            return new AddKeymapCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the DeleteByFeature situation.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            var keymappings = parameter as Keymappings;
            return new DeleteKeymapCommand(_logger, keymappings?.Device, keymappings?.ActiveKeymapId ?? System.Guid.Empty)
                as IConfiguratorCommand<TFeature, TResult>;
        }
    }
}
