using Newtonsoft.Json;
using Contract.MacroLib;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Holds only a connection helper and exposes no calls yet.
    /// </summary>
    public partial class MacroClient
    {
        /// <summary>
        /// Connection Variable
        /// </summary>
        private HttpConnectionHelper _http;

        /// <summary>
        /// Create MacroClient object.
        /// </summary>
        public MacroClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
