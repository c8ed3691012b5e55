/*
 * IMappingsResolver extended with a settable integer Id that tells implementations apart.
 */
using Contract.MappingsLib;

namespace Common.MappingsLib
{
    public interface IDeviceMappingsResolver : IMappingsResolver, Internal.IFeatureResolver<Mappings>
    {
        int Id { get; set; }
    }
}
