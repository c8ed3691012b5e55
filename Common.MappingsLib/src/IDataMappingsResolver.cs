/*
 * Mappings resolver interface adding a settable integer Id to IMappingsResolver.
 */
using Contract.MappingsLib;

namespace Common.MappingsLib
{
    public interface IDataMappingsResolver : IMappingsResolver, Internal.IFeatureResolver<Mappings>
    {
        int Id { get; set; }
    }
}
