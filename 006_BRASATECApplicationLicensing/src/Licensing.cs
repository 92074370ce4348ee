/*
 * Keeps a desktop user's sign-in and downloaded product licenses in an encrypted local store and
 * answers whether given products are licensed. The static constructor loads any stored claims into
 * a ClaimsPrincipal and starts a file watcher, so that sign-ins and sign-outs made by another
 * process are raised as events; the usersigninevent and usersignoutevent flags mark this process's
 * own changes. SignIn runs a code flow whose callback stores the returned claims. The product
 * queries check IsUserSignedIn and then block on GetLicenses, which downloads from the server once
 * the timeout has passed and otherwise reads the cached copy, keeping only the current contact's
 * licenses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Security.Claims;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Threading.Tasks;
using PrideNex.Desktop;
using PrideNex.Desktop.ClientApi;
using PrideNex.Desktop.Models;
using PrideNex.Desktop.DataPersistence;
using PrideNex;
using PrideNex.Extensions;

namespace BRASATEC.Application.Licensing
{
    public static class Licensing
    {
        /// <summary>
        /// Key under which the user's claims are persisted. The watcher compares changed file names
        /// against this key, so it doubles as the file name that signals sign-in and sign-out
        /// across processes.
        /// </summary>
        private const string PERSISTUSERKEY = "sawtoothaccountuser";
        private const string PERSISTLICENSEKEY = "userlicenses";

        /// <summary>
        /// Thread principal captured when the type is first used. Each reset to the signed-out
        /// state wraps this principal again, rather than leaving the previous user's claims in
        /// place.
        /// </summary>
        private static IPrincipal genericprincipal;
        private static ClaimsPrincipal userprincipal;
        private static IPersistData persistdata;
        private static OICDesktopClient desktopclient;
        /// <summary>
        /// Starts at a fixed time far in the past, so the first GetLicenses call with the account
        /// website reachable always downloads.
        /// </summary>
        private static DateTime lastonlinelicensedownload;
        private static TimeSpan licensedownloadexpiretime;

        /// <summary>
        /// Set while this process itself writes or deletes the user entry, so the watcher handlers
        /// can skip events that this process caused.
        /// </summary>
        private static bool usersigninevent;
        private static bool usersignoutevent;
        private static FileSystemWatcher monitor;

        static Licensing()
        {
            // Together with the one-hour expire time below, the past start time means the cache
            // counts as stale until a download actually succeeds.
            lastonlinelicensedownload = new DateTime(2000, 1, 1);
            licensedownloadexpiretime = new TimeSpan(1, 0, 0);

            usersigninevent = false;
            usersignoutevent = false;
            monitor = null;

            Locale = CultureInfo.InvariantCulture;

            genericprincipal = Thread.CurrentPrincipal;
            userprincipal = new ClaimsPrincipal(genericprincipal);

            persistdata = new PersistEncryptedJson(new WmiObjectDataProtector(), "SawtoothAccountClient");

            desktopclient = new OICDesktopClient();

            // try to load a user from secure store.  If the user is not loaded, the the user principal remains an empty object
            try
            {
                if (persistdata.Exists(PERSISTUSERKEY))
                {
                    // Stored claims are kept as string pairs; ToClaims rebuilds the claims before
                    // CreatePrincipal sets the name and role claim types.
                    CreatePrincipal(persistdata.Retrieve<IEnumerable<Tuple<string, string>>>(PERSISTUSERKEY).ToClaims());
                }
            }
            catch
            {
                userprincipal = new ClaimsPrincipal(genericprincipal);
                persistdata.Delete(PERSISTUSERKEY);
                persistdata.Delete(PERSISTLICENSEKEY);
            }

            // Watches the store's base folder so that a user entry created or deleted by another
            // running instance is raised here as UserSignedIn or UserSignedOut.
            monitor = new FileSystemWatcher(persistdata.BasePath);
            monitor.Created += (o, e) =>
                {
                    // The event is raised only for the user key and only when this process is not
                    // in the middle of its own sign-in. Create(null) yields Success true, since a
                    // created file already holds a completed sign-in.
                    if (e.Name == PERSISTUSERKEY && !usersigninevent)
                    {
                        if (usersignedin != null)
                        {
                            usersignedin(null, SignInEventArgs.Create(null));
                        }
                    }
                };
            monitor.Deleted += (o, e) =>
            {
                if (e.Name == PERSISTUSERKEY && !usersignoutevent)
                {
                    if (usersignedout != null)
                    {
                        usersignedout(null, EventArgs.Empty);
                    }
                }
            };
            monitor.EnableRaisingEvents = true;
        }

        public static CultureInfo Locale { get; set; }

        /// <summary>
        /// With a signed-in identity this is the value of the "email" claim, because
        /// CreatePrincipal names that claim type as the name claim. When signed out it comes from
        /// the captured thread principal.
        /// </summary>
        public static string UserName { get { return userprincipal.Identity.Name; } }

        public static DateTime? SignInExpiration
        {
            get 
            {
                // GetRefreshTokenExpiresAt may throw when the principal has no usable refresh
                // token claim, for example when signed out; the catch turns this into null.
                try
                {
                    return userprincipal.GetRefreshTokenExpiresAt();
                }
                catch
                {
                    return null;
                }
            }
        }

        public static bool IsUserSignedIn
        {
            get
            {
                // Signed in requires both a stored user entry and a refresh token expiration later
                // than now in UTC. A missing entry, a missing expiration or a past one each return
                // false.
                if (!persistdata.Exists(PERSISTUSERKEY)) return false;

                var expiration = SignInExpiration;
                if (!expiration.HasValue) return false;
                if (DateTime.UtcNow > expiration.Value) return false;

                return true;
            }
        }

        public delegate void SignInEventHandler(object sender, SignInEventArgs e);
        private static event SignInEventHandler usersignedin;
        public static event SignInEventHandler UserSignedIn
        {
            add
            {
                // Each public event accessor subscribes a handler at most once, comparing it
                // against the current invocation list. A second add of the same delegate is
                // ignored, and a single remove then detaches it fully.
                if (usersignedin == null || !usersignedin.GetInvocationList().Contains(value))
                {
                    usersignedin += value;
                }
            }
            remove
            {
                usersignedin -= value;
            }
        }

        private static event EventHandler signinwindowclosed;
        public static event EventHandler SignInWindowClosed
        {
            add
            {
                if (signinwindowclosed == null || !signinwindowclosed.GetInvocationList().Contains(value))
                {
                    signinwindowclosed += value;
                }
            }
            remove 
            {
                signinwindowclosed -= value;
            }
        }

        private static event CancelEventHandler usersigningout;
        public static event CancelEventHandler UserSigningOut
        {
            add
            {
                if (usersigningout == null || !usersigningout.GetInvocationList().Contains(value))
                {
                    usersigningout += value;
                }
            }
            remove
            {
                usersigningout -= value;
            }
        }

        private static event EventHandler usersignedout;
        public static event EventHandler UserSignedOut
        {
            add
            {
                if (usersignedout == null || !usersignedout.GetInvocationList().Contains(value))
                {
                    usersignedout += value;
                }
            }
            remove
            {
                usersignedout -= value;
            }
        }

        /// <summary>
        /// Toggles the file watcher. Turning it off stops UserSignedIn and UserSignedOut from
        /// firing for changes made by other processes, while this process's own SignIn and SignOut
        /// still raise their events directly.
        /// </summary>
        public static bool ListenToOtherUserEvents
        {
            set
            {
                monitor.EnableRaisingEvents = value;
            }
            get
            {
                return monitor.EnableRaisingEvents;
            }
        }

        public class SignInEventArgs : EventArgs
        {
            public bool Success { get; private set; }
            public string ErrorMessage { get; private set; }
            private SignInEventArgs()
            {
            }
            internal static SignInEventArgs Create(string errormessage)
            {
                // Success is derived from the message alone: null or empty means success, and any
                // other text means failure and is carried as ErrorMessage.
                return new SignInEventArgs { Success = String.IsNullOrEmpty(errormessage), ErrorMessage = errormessage };
            }
        }

        /// <summary>
        /// Starts an interactive sign-in with either a WPF Window or a WinForms Control as owner.
        /// Any other object starts no flow, and so raises neither callback.
        /// </summary>
        public static void SignIn(object parentwindow)
        {
            usersigninevent = true;

            // The same nonce and state strings are passed to CreateCodeFlow and later to
            // ValidateSignIn, which lets the validation check the response against this particular
            // request.
            string nonce = NonceGenerator.Generate(36);
            string state = NonceGenerator.Generate(36);

            Func<Thinktecture.IdentityModel.Client.AuthorizeResponse, Task> OnSigninComplete = async response =>
            {
                try
                {
                    // Runs when the flow returns. On an empty Error the claims are stored first,
                    // so UserSignedIn handlers already see the new user. The event is raised in
                    // both cases, with Success false when Error holds text.
                    var validationinfo = await desktopclient.ValidateSignIn(nonce, state, response);
                    if (String.IsNullOrEmpty(validationinfo.Error))
                    {
                        SignIn(validationinfo.Claims);
                    }
                    if (usersignedin != null)
                    {
                        usersignedin(null, SignInEventArgs.Create(validationinfo.Error));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from validation or storage do not raise UserSignedIn; they are
                    // reported only through LicensingError with the exception message.
                    if (licensingerror != null)
                    {
                        licensingerror(null, LicensingErrorEventArgs.Create(ex.Message));
                    }
                }
            };
            Func<Task> OnSigninWindowClosed = () =>
            {
                if (signinwindowclosed != null)
                {
                    signinwindowclosed(null, EventArgs.Empty);
                }
                return Task.FromResult(0);
            };

            if (parentwindow is System.Windows.Window)
            {
                desktopclient.CreateCodeFlow(nonce, state, (System.Windows.Window)parentwindow, OnSigninComplete, OnSigninWindowClosed);
            }
            else if (parentwindow is Control)
            {
                desktopclient.CreateCodeFlow(nonce, state, ((Control)parentwindow).Handle, OnSigninComplete, OnSigninWindowClosed);
            }

            // This resets as soon as CreateCodeFlow returns. The later store of claims is covered
            // separately by the private SignIn overload, which sets the flag around its own write.
            usersigninevent = false;
        }

        private static void SignIn(IEnumerable<Claim> claims)
        {
            // The previous flag value is saved and restored instead of being cleared, so a caller
            // that had already set it keeps its setting after this call.
            var orig = usersigninevent;
            usersigninevent = true;

            CreatePrincipal(claims);
            persistdata.Store(PERSISTUSERKEY, claims.ToTuples());
            // Moving the download time back to the far past makes the next GetLicenses fetch from
            // the server for the new or refreshed claims, instead of serving the cache written for
            // an earlier token.
            lastonlinelicensedownload = new DateTime(2000, 1, 1);

            usersigninevent = orig;
        }

        private static void CreatePrincipal(IEnumerable<Claim> claims)
        {
            // The identity uses "AuthorizationCode" as its authentication type, "email" as the
            // claim type for Name and "role" as the role claim type.
            userprincipal = new ClaimsPrincipal(new ClaimsIdentity(claims, "AuthorizationCode", "email", "role"));
        }

        public delegate void LicensingErrorEventHandler(object sender, LicensingErrorEventArgs e);
        private static event LicensingErrorEventHandler licensingerror;
        public static event LicensingErrorEventHandler LicensingError
        {
            add
            {
                if (licensingerror == null || !licensingerror.GetInvocationList().Contains(value))
                {
                    licensingerror += value;
                }
            }
            remove
            {
                licensingerror -= value;
            }
        }

        public class LicensingErrorEventArgs : EventArgs
        {
            public string ErrorMessage { get; private set; }
            private LicensingErrorEventArgs()
            {
            }
            internal static LicensingErrorEventArgs Create(string errormessage)
            {
                return new LicensingErrorEventArgs { ErrorMessage = errormessage };
            }
        }

        /// <summary>
        /// Raises UserSigningOut first. If Cancel is true once all handlers have run, nothing
        /// changes and the flag is cleared. Otherwise the principal is reset, both the user and
        /// license entries are deleted, and UserSignedOut is raised.
        /// </summary>
        public static void SignOut()
        {
            // Set before the deletes so the watcher's Deleted handler does not raise UserSignedOut
            // a second time for this process's own sign-out.
            usersignoutevent = true;

            if (usersigningout != null)
            {
                var cancelargs = new CancelEventArgs();
                usersigningout(null, cancelargs);
                if (cancelargs.Cancel)
                {
                    usersignoutevent = false;
                    return;
                }
            }

            userprincipal = new ClaimsPrincipal(genericprincipal);

            persistdata.Delete(PERSISTUSERKEY);
            persistdata.Delete(PERSISTLICENSEKEY);

            if (usersignedout != null)
            {
                usersignedout(null, EventArgs.Empty);
            }

            usersignoutevent = false;
        }

        private static async Task<AccessTokenValidationInfo> GetAccessToken()
        {
            // Asks the client whether the stored access token can still be used. The result says
            // whether it is current, was renewed, or could not be validated.
            var accesstoken = await desktopclient.ValidateAccessToken(userprincipal.Claims);
            return accesstoken;
        }

        private static async Task<ILicenseApiClient> GetLicenseApi()
        {
            var accesstoken = await GetAccessToken();
            // ValidCurrentToken builds the API client from the existing token. NewTokenReceived
            // first stores the refreshed claims, which also resets the download time, and then
            // reads the new token. ErrorOccurred returns null, which GetLicensesFromServer turns
            // into a sign-in-expired error. Any other value throws.
            switch (accesstoken.Result)
            {
                case AccessTokenValidationResult.ValidCurrentToken:
                    return new LicenseApiClient(userprincipal.GetAccessToken(), true);
                case AccessTokenValidationResult.NewTokenReceived:
                    SignIn(accesstoken.RefreshedClaims);
                    return new LicenseApiClient(userprincipal.GetAccessToken(), true);
                case AccessTokenValidationResult.ErrorOccurred:
                    return null;
                default:
                    throw new InvalidOperationException(String.Format("'{0}' is an unhandled AccessTokenValidationResult!", accesstoken.Result));
            }
        }

        private static async Task<IEnumerable<License>> GetLicenses()
        {
            try
            {
                // Downloads only when the account website is reachable and the last download is
                // older than the expire time. With the default one hour, a download at 10:00 means
                // a call at 10:30 reads the disk copy and a call at 11:05 downloads again.
                if (InternetServices.IsAccountWebsiteAvailable && DateTime.Now > lastonlinelicensedownload + licensedownloadexpiretime)
                {
                    Trace.WriteLine(String.Format("{0} GetLicenses GetLicensesFromServer.", DateTime.Now));
                    var onlinelicenses = await GetLicensesFromServer();
                    Trace.WriteLine(String.Format("{0} Got licenses.", DateTime.Now));
                    Trace.WriteLine(String.Format("{0} Writing licenses to disk.", DateTime.Now));
                    // The whole downloaded list is written to disk, but the returned list is
                    // filtered to the current contact id. Disk reads below apply the same filter.
                    persistdata.Store(PERSISTLICENSEKEY, onlinelicenses.ToArray());
                    Trace.WriteLine(String.Format("{0} Wrote licenses to disk.", DateTime.Now));
                    lastonlinelicensedownload = DateTime.Now;
                    return onlinelicenses.Where(x => x.User == userprincipal.GetContactId()).ToList();
                }
            }
            catch (Exception ex)
            {
                // UnauthorizedAccessException propagates to the caller. Any other exception falls
                // through to the disk copy, so an offline machine or a failed download still
                // answers from the last saved licenses.
                if (ex is UnauthorizedAccessException)
                {
                    throw;
                }
            }
            
            Trace.WriteLine(String.Format("{0} Retrieving licenses from disk.", DateTime.Now));
            var savedlicenses = persistdata.Retrieve<License[]>(PERSISTLICENSEKEY);
            Trace.WriteLine(String.Format("{0} Retrieved licenses from disk.", DateTime.Now));
            // A null result for the license key is treated as an empty list rather than an error.
            if (savedlicenses == null)
            {
                Trace.WriteLine(String.Format("{0} No licenses on disk.", DateTime.Now));
                return new License[0];
            }
            Trace.WriteLine(String.Format("{0} Returning licenses from disk.", DateTime.Now));
            return savedlicenses.Where(x => x.User == userprincipal.GetContactId()).ToList();
        }

        private static async Task<IEnumerable<License>> GetLicensesFromServer()
        {
            try
            {
                var licenseapi = await GetLicenseApi();
                if (licenseapi == null)
                {
                    // A null API client means token validation failed. The message raised here is
                    // caught just below, reported through LicensingError, and the method returns
                    // null.
                    throw new UnauthorizedAccessException("Your sign in has expired.  Please sign in again.");
                }
                var licenses = await licenseapi.GetLicensesAsync(userprincipal.GetContactId());
                Trace.WriteLine("{0} licenses were downloaded from the server", licenses.Licenses.Count());
                return licenses.Licenses;
            }
            catch (Exception ex)
            {
                if (licensingerror != null)
                {
                    licensingerror(null, LicensingErrorEventArgs.Create(ex.Message));
                }
                return null;
            }
        }

        public class LicenseDisplayInfo
        {
            public string Product { get; private set; }
            public string Size { get; private set; }
            public string Expiration { get; private set; }

            private LicenseDisplayInfo()
            { }

            /// <summary>
            /// Expiration is formatted with the "d" standard format in the given culture. With the
            /// default InvariantCulture this is month/day/year.
            /// </summary>
            internal static LicenseDisplayInfo Create(string product, string size, DateTime expiration, CultureInfo locale)
            {
                return new LicenseDisplayInfo
                {
                    Product = product,
                    Size = size,
                    Expiration = expiration.ToString("d", locale)
                };
            }
        }

        public static async Task<IEnumerable<LicenseDisplayInfo>> GetLicenseDisplayInfo()
        {
            var licenses = await GetLicenses();
            // Select is lazy, so each display item is built, and Locale is read, only when the
            // caller enumerates the result.
            return licenses.Select(l => LicenseDisplayInfo.Create(l.Product, l.Size, l.Expiration, Locale));
        }

        /// <summary>
        /// Sets how long downloaded licenses are reused before the server is asked again. Passing
        /// null restores the one-hour default, and TimeSpan.Zero makes every call download while
        /// the website is reachable.
        /// </summary>
        public static void SetServerCheckTimeout(TimeSpan? timespan = null)
        {
            if (timespan == null)
            {
                licensedownloadexpiretime = new TimeSpan(1, 0, 0);
                return;
            }
            licensedownloadexpiretime = timespan.Value;
        }

        public static bool IsCurrentProduct(string productid)
        {
            if (IsUserSignedIn)
            {
                // Runs the async GetLicenses on a thread-pool thread and blocks until it finishes.
                // GetAwaiter().GetResult() rethrows the original exception instead of an
                // AggregateException.
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                licenses = licenses.Where(l => l.ProductID == productid);
                if (licenses.Count() >= 1)
                {
                    // Only the first license for a product id is checked. A license counts as
                    // current when it verifies and now is earlier than its Expiration plus one
                    // day, so an expiration at midnight stays valid through that whole day.
                    var l = licenses.First();
                    if (l.Verify().IsValid)
                    {
                        return DateTime.Now < l.Expiration.AddDays(1);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns one flag per requested id, in the same order. For ids "A" and "B" where only A
        /// has a valid, unexpired license, the result is true, false. When signed out, the result
        /// is an all-false array of the same length.
        /// </summary>
        public static IEnumerable<bool> AreCurrentProducts(params string[] productids)
        {
            if (IsUserSignedIn)
            {
                List<bool> currentproductflags = new List<bool>();
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                foreach (string productid in productids)
                {
                    bool iscurrent = false;
                    var thislicenses = licenses.Where(l => l.ProductID == productid);
                    if (thislicenses.Count() >= 1)
                    {
                        var l = thislicenses.First();
                        if (l.Verify().IsValid)
                        {
                            iscurrent = DateTime.Now < l.Expiration.AddDays(1);
                        }
                    }
                    currentproductflags.Add(iscurrent);
                }
                return currentproductflags;
            }
            return new bool[productids.Length];
        }

        /// <summary>
        /// Returns the requested ids that have a valid, unexpired license, in request order, or an
        /// empty list if there are none. When the user is not signed in it returns null instead of
        /// an empty list.
        /// </summary>
        public static IEnumerable<string> GetCurrentProducts(params string[] productids)
        {
            if (IsUserSignedIn)
            {
                Trace.WriteLine(String.Format("{0} User is signed in.", DateTime.Now));

                List<string> currentproductids = new List<string>();
                Trace.WriteLine(String.Format("{0} Calling GetLicenses.", DateTime.Now));
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                Trace.WriteLine(String.Format("{0} Finished GetLicenses.", DateTime.Now));
                foreach (string productid in productids)
                {
                    Trace.WriteLine(String.Format("{0} Checking productid={1}.", DateTime.Now, productid));
                    var thislicenses = licenses.Where(l => l.ProductID == productid);
                    if (thislicenses.Count() >= 1)
                    {
                        var l = thislicenses.First();
                        if (l.Verify().IsValid)
                        {
                            Trace.WriteLine(String.Format("{0} productid={1} is valid.", DateTime.Now, productid));
                            if (DateTime.Now < l.Expiration.AddDays(1))
                            {
                                Trace.WriteLine(String.Format("{0} productid={1} is not expired.", DateTime.Now, productid));
                                currentproductids.Add(productid);
                            }
                        }
                    }
                }
                return currentproductids;
            }
            return null;
        }

        /// <summary>
        /// Returns the size of the first verified license for the product. Expiration is not
        /// checked here, so an expired but valid license still yields its size.
        /// </summary>
        public static string GetProductSize(string productid)
        {
            if (IsUserSignedIn)
            {
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                licenses = licenses.Where(l => l.ProductID == productid);
                if (licenses.Count() >= 1)
                {
                    var l = licenses.First();
                    if (l.Verify().IsValid)
                    {
                        return l.Size;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Iterator method, so the license lookup runs only when the result is enumerated. Ids
        /// without a verified license are skipped, so positions do not line up with the requested
        /// ids. Signed out, it yields a single null.
        /// </summary>
        public static IEnumerable<string> GetProductSizes(params string[] productids)
        {
            if (IsUserSignedIn)
            {
                Trace.WriteLine(String.Format("{0} GetProductSizes user is signed in.", DateTime.Now));

                Trace.WriteLine(String.Format("{0} GetProductSizes GetLicenses.", DateTime.Now));
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                Trace.WriteLine(String.Format("{0} GetProductSizes got licenses.", DateTime.Now));
                foreach (string productid in productids)
                {
                    var thislicenses = licenses.Where(l => l.ProductID == productid);
                    if (thislicenses.Count() >= 1)
                    {
                        var l = thislicenses.First();
                        if (l.Verify().IsValid)
                        {
                            Trace.WriteLine(String.Format("{0} GetProductSizes Serial {1} ProductId {2} is valid.", DateTime.Now, l.Serial, productid));
                            yield return l.Size;
                        }
                    }
                }
            }
            else
                yield return null;
        }

        /// <summary>
        /// Returns the stored Expiration of the first verified license, without the one-day
        /// allowance the current-product checks add. Returns null when signed out or when no
        /// verified license exists.
        /// </summary>
        public static DateTime? GetProductExpiration(string productid)
        {
            if (IsUserSignedIn)
            {
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                licenses = licenses.Where(l => l.ProductID == productid);
                if (licenses.Count() >= 1)
                {
                    var l = licenses.First();
                    if (l.Verify().IsValid)
                    {
                        return l.Expiration;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lazy, skipping behaviour as GetProductSizes: only verified licenses yield an
        /// expiration, and when signed out the sequence holds one null.
        /// </summary>
        public static IEnumerable<DateTime?> GetProductExpirations(params string[] productids)
        {
            if (IsUserSignedIn)
            {
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                foreach (string productid in productids)
                {
                    var thislicenses = licenses.Where(l => l.ProductID == productid);
                    if (thislicenses.Count() >= 1)
                    {
                        var l = thislicenses.First();
                        if (l.Verify().IsValid)
                        {
                            yield return l.Expiration;
                        }
                    }
                }
            }
            else
                yield return null;
        }

        /// <summary>
        /// Returns the first license for the id only when it verifies, whether or not it has
        /// expired. Otherwise, or when signed out, it returns null.
        /// </summary>
        public static License GetProductLicense(string productid)
        {
            if (IsUserSignedIn)
            {
                var licenses = Task.Run(() => GetLicenses()).GetAwaiter().GetResult();
                licenses = licenses.Where(l => l.ProductID == productid);
                if (licenses.Count() >= 1)
                {
                    var l = licenses.First();
                    if (l.Verify().IsValid)
                    {
                        return l;
                    }
                }
            }
            return null;
        }
    }
}
