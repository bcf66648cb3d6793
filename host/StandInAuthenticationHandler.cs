// Sign-in stand-in: the sign-in service of the real host is not rebuilt. A request names its user
// in the X-User-Id header; the user is looked up and ABP's user and tenant claims are set.
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Runtime.Security;
using Microsoft.AspNetCore.Authentication;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Peltafen.Compliance.EntityFrameworkCore;

namespace Peltafen.Compliance.Web
{
    /// <summary>
    /// Authenticates a request from the numeric user id in the X-User-Id header by loading that
    /// user from ComplianceDbContext and building ABP's claims from it.
    /// </summary>
    public class StandInAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "StandIn";
        public const string UserHeader = "X-User-Id";

        private readonly Abp.Dependency.IIocResolver _iocResolver;

        public StandInAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger,
            UrlEncoder encoder, Abp.Dependency.IIocResolver iocResolver)
            : base(options, logger, encoder)
        {
            _iocResolver = iocResolver;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // A missing or non-numeric header, such as "abc", gives no result, so the request goes
            // on unauthenticated rather than failing; "42" parses to user id 42.
            if (!long.TryParse(Request.Headers[UserHeader], out var userId))
                return AuthenticateResult.NoResult();

            // The context is resolved from the ABP container for this request and disposed when
            // the method returns.
            using var db = _iocResolver.ResolveAsDisposable<ComplianceDbContext>();
            var user = await db.Object.Users.FirstOrDefaultAsync(u => u.Id == userId);
            // A well-formed id with no matching user fails authentication instead of falling back
            // to anonymous.
            if (user == null)
                return AuthenticateResult.Fail("Unknown user");

            var identity = new ClaimsIdentity(SchemeName);
            identity.AddClaim(new Claim(AbpClaimTypes.UserId, user.Id.ToString()));
            identity.AddClaim(new Claim(AbpClaimTypes.UserName, user.UserName ?? ""));
            // Users without a tenant get no TenantId claim, so only tenant users carry one.
            if (user.TenantId.HasValue)
                identity.AddClaim(new Claim(AbpClaimTypes.TenantId, user.TenantId.Value.ToString()));
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName));
        }
    }
}
