using Newtonsoft.Json;
using Contract.MappingStateLib;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Holds only a connection helper and exposes no calls yet.
    /// </summary>
    public partial class MappingStateClient
    {
        /// <summary>
        /// Connection Variable
        /// </summary>
        private HttpConnectionHelper _http;

        /// <summary>
        /// Create MappingStateClient object.
        /// </summary>
        public MappingStateClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
