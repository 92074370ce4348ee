// Stand-in for the PrideNex desktop sign-in SDK (no registry serves it): the server side.
// Sign-in and licence services are not rebuilt: this client always refuses, and it calls no fixed
// outside address. InternetServices probes only the address a caller sets (none: unavailable).
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using PrideNex.Desktop.Models;
using Thinktecture.IdentityModel.Client;

namespace PrideNex.Desktop
{
    public class OICDesktopClient
    {
        private const string Refusal = "The sign-in server is not available (PrideNex stand-in).";

        public void CreateCodeFlow(string nonce, string state, System.Windows.Window owner, Func<AuthorizeResponse, Task> onComplete, Func<Task> onClosed)
        {
            Refuse(onComplete, onClosed);
        }

        public void CreateCodeFlow(string nonce, string state, IntPtr owner, Func<AuthorizeResponse, Task> onComplete, Func<Task> onClosed)
        {
            Refuse(onComplete, onClosed);
        }

        private static void Refuse(Func<AuthorizeResponse, Task> onComplete, Func<Task> onClosed)
        {
            onComplete(new AuthorizeResponse { Error = Refusal }).ContinueWith(t => onClosed());
        }

        public Task<SignInValidationInfo> ValidateSignIn(string nonce, string state, AuthorizeResponse response)
        {
            return Task.FromResult(new SignInValidationInfo { Error = response.Error ?? Refusal, Claims = new Claim[0] });
        }

        public Task<AccessTokenValidationInfo> ValidateAccessToken(IEnumerable<Claim> claims)
        {
            return Task.FromResult(new AccessTokenValidationInfo { Result = AccessTokenValidationResult.ErrorOccurred });
        }
    }

    public static class InternetServices
    {
        /// <summary>The account website to probe; null (the default) means unavailable.</summary>
        public static Uri AccountWebsite { get; set; }

        public static bool IsAccountWebsiteAvailable
        {
            get
            {
                if (AccountWebsite == null) return false;
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(AccountWebsite);
                    request.Timeout = 5000;
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        return (int)response.StatusCode < 400;
                    }
                }
                catch (WebException)
                {
                    return false;
                }
            }
        }
    }
}

namespace PrideNex.Desktop.ClientApi
{
    public interface ILicenseApiClient
    {
        Task<LicenseList> GetLicensesAsync(string contactId);
    }

    public class LicenseApiClient : ILicenseApiClient
    {
        public LicenseApiClient(string accessToken, bool secure)
        {
        }

        public Task<LicenseList> GetLicensesAsync(string contactId)
        {
            return Task.FromException<LicenseList>(new UnauthorizedAccessException("The licence server refused the request (PrideNex stand-in)."));
        }
    }
}
