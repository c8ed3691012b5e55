/*
 * Add, delete, get and set contract for one feature type. Add and Get take the item by ref so the
 * implementation can write into it.
 */
using Contract.Common;

namespace Common.Internal
{
    public interface IFeatureResolver<TFeature> where TFeature : IFeature
    {
        bool Add(ref TFeature item);
        bool Delete(TFeature item);
        bool Get(ref TFeature item);
        bool Set(TFeature item);
    }
}
