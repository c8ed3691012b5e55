using System;
using System.Runtime.Serialization;

namespace Contract.Common
{
    /// <summary>
    /// The name the Contract.Basic.* contracts use for GenericFeature.
    /// </summary>
    [Serializable, DataContract]
    public class BasicFeature : GenericFeature
    {
    }
}
