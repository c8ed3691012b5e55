/*
 * Extends the generic feature resolver contract with a settable integer Id.
 */
using Contract.Common;

namespace Common.Internal
{
    public interface IDataFeatureResolver<TFeature> : IFeatureResolver<TFeature> where TFeature : IFeature
    {
        int Id { get; set; }
    }
}
