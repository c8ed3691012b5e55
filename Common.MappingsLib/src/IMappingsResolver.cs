/*
 * Mappings resolver contract that also applies a MappingState and returns success.
 */
using Contract.MappingStateLib;
using Contract.MappingsLib;

namespace Common.MappingsLib
{
    public interface IMappingsResolver : Internal.IFeatureResolver<Mappings>
    {
        bool Set(MappingState item);
    }
}
