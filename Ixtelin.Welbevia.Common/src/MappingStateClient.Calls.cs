using Contract.MappingStateLib;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Turns the service's button mappings on or off (api/MappingState/putbyfeature), e.g. off
    /// while a macro is recorded so the keys reach the recorder unmapped.
    /// </summary>
    public partial class MappingStateClient
    {
        public bool Enable(bool enable)
        {
            return Set(new MappingState { State = enable ? 1u : 0u });
        }

        /// <summary>Sends the state (1 mappings on, 0 off).</summary>
        public bool Set(MappingState state)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("MappingState", state));
        }
    }
}
