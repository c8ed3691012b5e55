using System;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Filters;
using Common.BrisaRia.Accounts;

namespace Welbevia.Host
{
    /// <summary>
    /// Global Web API authentication filter. The UI (HttpConnectionHelper) sends every request with
    /// "Authorization: Bearer &lt;token&gt;" of its signed-in account, and an empty token before it
    /// has one. The account service gives the host no way to check a token, so the filter only
    /// names the caller: a Bearer request made while an account is signed in runs as that account
    /// (IAccounts.GetIxtelinUser). Other requests stay anonymous; none is refused here, since no
    /// controller asks for an authorized user.
    /// </summary>
    public class RzAuthenticationFilter : IAuthenticationFilter
    {
        private const string Scheme = "Bearer";

        private readonly IAccounts _accounts;

        public RzAuthenticationFilter(IAccounts accounts)
        {
            _accounts = accounts;
        }

        public bool AllowMultiple => false;

        public Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            AuthenticationHeaderValue authorization = context.Request?.Headers?.Authorization;
            if (authorization == null || !Scheme.Equals(authorization.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(0);
            }

            try
            {
                if (_accounts != null && _accounts.IsLoggedInUser(false))
                {
                    var user = _accounts.GetIxtelinUser();
                    if (!string.IsNullOrEmpty(user?.LoginId))
                    {
                        var identity = new ClaimsIdentity(Scheme);
                        identity.AddClaim(new Claim(ClaimTypes.Name, user.LoginId));
                        identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, user.Id ?? string.Empty));
                        context.Principal = new ClaimsPrincipal(identity);
                    }
                }
            }
            catch (Exception e)
            {
                // An account service failure leaves the request anonymous instead of failing it.
                System.Diagnostics.Trace.TraceError("RzAuthenticationFilter: " + e.Message);
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// Nothing is refused here, so there is no challenge to add to a response.
        /// </summary>
        public Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }
    }
}
