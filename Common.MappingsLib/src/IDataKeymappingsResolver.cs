/*
 * Keymap resolver with a settable integer Id; MappingsChecker picks one by product Id.
 */
using Contract.KeymappingsLib;

namespace Common.MappingsLib
{
    public interface IDataKeymappingsResolver : IKeymappingsResolver, Internal.IFeatureResolver<Keymappings>
    {
        int Id { get; set; }
    }
}
