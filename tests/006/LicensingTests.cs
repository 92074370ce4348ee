using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BRASATEC.Application.Licensing;
using PrideNex.Desktop;
using PrideNex.Desktop.DataPersistence;
using PrideNex.Desktop.Models;
using Xunit;

namespace Enterprise.Tests.Part6
{
    // Licensing reads the stored user once, in its static constructor, so each test stores what the
    // sign-in SDK of another process would store, then runs Licensing in a new AppDomain. The tests
    // of this class run one after another: they share the store's folder.
    public class LicensingTests : IDisposable
    {
        private const string UserKey = "sawtoothaccountuser";
        private const string LicenseKey = "userlicenses";

        private static PersistEncryptedJson Store()
        {
            return new PersistEncryptedJson(new WmiObjectDataProtector(), "SawtoothAccountClient");
        }

        private static void StoreSignedInUser()
        {
            var store = Store();
            store.Store(UserKey, new[]
            {
                Tuple.Create("email", "user@example.com"),
                Tuple.Create("contact_id", "C-1001"),
                Tuple.Create("refresh_token_expires_at", DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture)),
            });
            store.Store(LicenseKey, new[]
            {
                new License { User = "C-1001", ProductID = "A", Product = "Product A", Size = "50", Expiration = DateTime.Today.AddYears(1) },
                new License { User = "C-1001", ProductID = "B", Product = "Product B", Size = "5", Expiration = DateTime.Today.AddYears(-1) },
                new License { User = "C-2002", ProductID = "C", Product = "Product C", Size = "1", Expiration = DateTime.Today.AddYears(1) },
            });
        }

        // Runs body in a new AppDomain (a fresh Licensing) and gives back what it put in "out".
        private static string InFreshDomain(CrossAppDomainDelegate body, string input = null)
        {
            var domain = AppDomain.CreateDomain("Licensing", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(LicensingTests).Assembly.Location) });
            try
            {
                domain.SetData("in", input);
                domain.DoCallBack(body);
                return (string)domain.GetData("out");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void Out(string value)
        {
            AppDomain.CurrentDomain.SetData("out", value);
        }

        public void Dispose()
        {
            Store().Delete(UserKey);
            Store().Delete(LicenseKey);
        }

        [Fact]
        public void StoredUserLoads()
        {
            StoreSignedInUser();
            var result = InFreshDomain(() =>
                Out(Licensing.UserName + "|" + Licensing.IsUserSignedIn + "|" + (Licensing.SignInExpiration.Value > DateTime.UtcNow.AddHours(23))));
            Assert.Equal("user@example.com|True|True", result);
        }

        [Fact]
        public void UnreadableStoredUserWipesBothEntries()
        {
            StoreSignedInUser();
            File.WriteAllText(Path.Combine(Store().BasePath, UserKey), "not encrypted");
            var result = InFreshDomain(() => Out(Licensing.IsUserSignedIn + "|" + Licensing.SignInExpiration.HasValue));
            Assert.Equal("False|False", result);
            Assert.False(Store().Exists(UserKey));
            Assert.False(Store().Exists(LicenseKey));
        }

        [Fact]
        public void LicenseDisplayInfoListsThisUsersCachedLicenses()
        {
            StoreSignedInUser();
            var result = InFreshDomain(() =>
                Out(String.Join(";", Licensing.GetLicenseDisplayInfo().Result.Select(i => i.Product + "," + i.Size + "," + i.Expiration))));
            Assert.Equal("Product A,50," + DateTime.Today.AddYears(1).ToString("d", CultureInfo.InvariantCulture) +
                         ";Product B,5," + DateTime.Today.AddYears(-1).ToString("d", CultureInfo.InvariantCulture), result);
        }

        [Fact]
        public void ProductQueriesRefuseLicensesThatFailVerify()
        {
            StoreSignedInUser();
            var result = InFreshDomain(() => Out(String.Join("|",
                Licensing.IsCurrentProduct("A"),
                String.Join(",", Licensing.AreCurrentProducts("A", "B", "C")),
                Licensing.GetCurrentProducts("A", "B", "C").Count(),
                Licensing.GetProductSize("A") ?? "null",
                Licensing.GetProductSizes("A", "B").Count(),
                Licensing.GetProductExpiration("A")?.ToString() ?? "null",
                Licensing.GetProductExpirations("A", "B").Count(),
                Licensing.GetProductLicense("A")?.Serial ?? "null")));
            Assert.Equal("False|False,False,False|0|null|0|null|0|null", result);
        }

        [Fact]
        public void SignOutDeletesBothEntriesAndRaisesItsEvents()
        {
            StoreSignedInUser();
            var result = InFreshDomain(() =>
            {
                var events = "";
                Licensing.UserSigningOut += (o, e) => events += "signingout,";
                Licensing.UserSignedOut += (o, e) => events += "signedout,";
                Licensing.SignOut();
                Out(Licensing.IsUserSignedIn + "|" + events);
            });
            // The store's watcher may add a late second "signedout" (see the README).
            Assert.StartsWith("False|signingout,signedout,", result);
            Assert.False(Store().Exists(UserKey));
            Assert.False(Store().Exists(LicenseKey));
        }

        [Fact]
        public void CancelledSignOutKeepsTheUserAndStillHearsOtherProcesses()
        {
            StoreSignedInUser();
            var result = InFreshDomain(() =>
            {
                var signedout = new ManualResetEvent(false);
                Licensing.UserSigningOut += (o, e) => e.Cancel = true;
                Licensing.UserSignedOut += (o, e) => signedout.Set();
                Licensing.SignOut();
                var before = Licensing.IsUserSignedIn + "," + signedout.WaitOne(0);
                // Another process signs out: it deletes the stored user.
                Store().Delete(UserKey);
                Out(before + "|" + signedout.WaitOne(5000));
            });
            Assert.Equal("True,False|True", result);
        }

        [Fact]
        public void ServerPathRefusesAndRaisesLicensingError()
        {
            StoreSignedInUser();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var website = new HttpListener();
            website.Prefixes.Add(address);
            website.Start();
            new Thread(() =>
            {
                try
                {
                    while (true) website.GetContext().Response.Close();
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            try
            {
                var result = InFreshDomain(() =>
                {
                    InternetServices.AccountWebsite = new Uri((string)AppDomain.CurrentDomain.GetData("in"));
                    var errors = "";
                    Licensing.LicensingError += (o, e) => errors += e.ErrorMessage + ";";
                    var products = Licensing.GetLicenseDisplayInfo().Result.Select(i => i.Product);
                    Out(errors + "|" + String.Join(",", products));
                }, address);
                Assert.Equal("Your sign in has expired.  Please sign in again.;|Product A,Product B", result);
            }
            finally
            {
                website.Close();
            }
        }
    }
}
