/*
 * Contract for a feature that carries a numeric polling-rate value.
 */
using Contract.Common;

namespace Feature.Basic.PollingRate
{
	public interface IBasicPollingRate : IBasicFeature
	{
		ushort Value { get; set; }
	}
}
