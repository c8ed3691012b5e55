using Contract.System.FunctionSwitchLib;
using Contract.System.LightingLib;
using Contract.System.PerformanceModeLib;

namespace Configurator.Charlotte
{
    /// <summary>
    /// The other half of the data implementation: the Add and Delete members of the three
    /// settings kinds that support only Get and Set (function switch, system lighting and
    /// performance mode). They are not kept per profile, so there is nothing to add or remove; each
    /// call logs and reports failure, as CharlotteFeatureImpl's own Add and Delete do.
    /// </summary>
    public partial class DataCharlotteFeatureImpl
    {
        #region FunctionSwitch

        public bool Add(ref FunctionSwitch item)
        {
            _logger.Error("Add is not supported for data function switch.");
            return false;
        }

        public bool Delete(FunctionSwitch item)
        {
            _logger.Error("Delete is not supported for data function switch.");
            return false;
        }
        #endregion

        #region SystemLighting

        public bool Add(ref SystemLighting item)
        {
            _logger.Error("Add is not supported for data system lighting.");
            return false;
        }

        public bool Delete(SystemLighting item)
        {
            _logger.Error("Delete is not supported for data system lighting.");
            return false;
        }
        #endregion

        #region PerformanceMode

        public bool Add(ref PerformanceMode item)
        {
            _logger.Error("Add is not supported for data performance mode.");
            return false;
        }

        public bool Delete(PerformanceMode item)
        {
            _logger.Error("Delete is not supported for data performance mode.");
            return false;
        }
        #endregion
    }
}
