/*
 * Reads a polling-rate value and writes one, reporting success as a boolean.
 */
using Contract.Common;

namespace Feature.Basic.PollingRate
{
	public interface IBasicPollingRateResolver
	{
		IBasicPollingRate GetBasicPollingRate();
		bool SetBasicPollingRate(IBasicPollingRate pr);
	}
}
