/*
 * Keymap resolver interface that adds a settable integer Id to IKeymappingsResolver.
 */
using Contract.KeymappingsLib;

namespace Common.MappingsLib
{
    public interface IDeviceKeymappingsResolver : IKeymappingsResolver, Internal.IFeatureResolver<Keymappings>
    {
        int Id { get; set; }
    }
}
