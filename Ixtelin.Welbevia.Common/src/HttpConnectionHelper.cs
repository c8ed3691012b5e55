/*
 * Supplies an HttpClient for the backend with a five-minute timeout, a base address from the "uri"
 * app setting, a protobuf Accept header and a bearer token from AccountsClient. Reading Client
 * checks the token each time, so a changed login token is picked up without building a new helper.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace Ixtelin.Welbevia.Common
{
    public partial class HttpConnectionHelper
    {
        private HttpClient _client = null;
        public HttpClient Client
        {
            get
            {
                string bearerToken = _client?.DefaultRequestHeaders?.Authorization?.Parameter ?? string.Empty;
                // An empty or outdated bearer header is replaced with the current login token
                // before the client is returned; when the tokens match, the header is left as is.
                if (string.IsNullOrEmpty(bearerToken) || !bearerToken.Equals(_accounts.GetIxtelinUserLoginToken()))
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accounts.GetIxtelinUserLoginToken());
                }

                return _client;
            }
            set
            {
                _client = value;
            }
        }
        private AccountsClient _accounts = AccountsClient.Instance();
        /// <summary>
        /// Read once for the whole type. It must hold an absolute URI, or new Uri in the
        /// constructor throws.
        /// </summary>
        private static readonly string _baseUri = ConfigurationManager.AppSettings["uri"];


        private const string _protobufApplicationheader = "application/x-protobuf";

        public HttpConnectionHelper()
        {
            _client = new HttpClient();
            _client.Timeout = new TimeSpan(0, 5, 0);
            _client.BaseAddress = new Uri(_baseUri);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(_protobufApplicationheader));
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accounts.GetIxtelinUserLoginToken());
            Client = _client;
        }
    }
}
