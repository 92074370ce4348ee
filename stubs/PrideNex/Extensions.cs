// Stand-in for the PrideNex desktop sign-in SDK (no registry serves it): claim helpers.
// Claims are stored as (type, value) pairs; "refresh_token_expires_at" holds Unix seconds (UTC).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;

namespace PrideNex.Extensions
{
    public static class ClaimsExtensions
    {
        public static IEnumerable<Claim> ToClaims(this IEnumerable<Tuple<string, string>> tuples)
        {
            return tuples.Select(t => new Claim(t.Item1, t.Item2)).ToList();
        }

        public static IEnumerable<Tuple<string, string>> ToTuples(this IEnumerable<Claim> claims)
        {
            return claims.Select(c => Tuple.Create(c.Type, c.Value)).ToList();
        }

        /// <summary>Throws when the principal holds no refresh token expiry.</summary>
        public static DateTime GetRefreshTokenExpiresAt(this ClaimsPrincipal principal)
        {
            var seconds = long.Parse(principal.FindFirst("refresh_token_expires_at").Value, CultureInfo.InvariantCulture);
            return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
        }

        public static string GetContactId(this ClaimsPrincipal principal)
        {
            return principal.FindFirst("contact_id")?.Value;
        }

        public static string GetAccessToken(this ClaimsPrincipal principal)
        {
            return principal.FindFirst("access_token")?.Value;
        }
    }
}
