// Short example of part 006: the static Licensing class over the PrideNex stand-in (stubs/PrideNex).
// It stores a signed-in user and a licence cache as the sign-in SDK of another process would, then
// reads them through Licensing. The licence check stays in force: no stored licence passes Verify.
using System;
using System.Globalization;
using System.Linq;
using BRASATEC.Application.Licensing;
using PrideNex.Desktop.DataPersistence;
using PrideNex.Desktop.Models;

namespace LicensingExample
{
    internal static class Program
    {
        private static void Main()
        {
            var store = new PersistEncryptedJson(new WmiObjectDataProtector(), "SawtoothAccountClient");
            var signInEnd = DateTimeOffset.UtcNow.AddDays(30);
            store.Store("sawtoothaccountuser", new[]
            {
                Tuple.Create("email", "user@example.com"),
                Tuple.Create("contact_id", "C-1001"),
                Tuple.Create("access_token", "token-of-the-other-process"),
                Tuple.Create("refresh_token_expires_at", signInEnd.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture)),
            });
            store.Store("userlicenses", new[]
            {
                new License { User = "C-1001", ProductID = "PROD-A", Product = "Product A", Size = "50 users", Expiration = DateTime.Today.AddYears(1), Serial = "A-0001" },
                new License { User = "C-1001", ProductID = "PROD-B", Product = "Product B", Size = "5 users", Expiration = DateTime.Today.AddYears(-1), Serial = "B-0002" },
                new License { User = "C-2002", ProductID = "PROD-C", Product = "Product C", Size = "1 user", Expiration = DateTime.Today.AddYears(1), Serial = "C-0003" },
            });
            Console.WriteLine("Stored in " + store.BasePath + ": a user C-1001 signed in until " + signInEnd.UtcDateTime.ToString("u") +
                              ", licences PROD-A (current), PROD-B (expired), PROD-C (user C-2002)");

            Console.WriteLine("UserName: " + Licensing.UserName);
            Console.WriteLine("SignInExpiration: " + Licensing.SignInExpiration.Value.ToString("u"));
            Console.WriteLine("IsUserSignedIn: " + Licensing.IsUserSignedIn);
            foreach (var info in Licensing.GetLicenseDisplayInfo().Result)
            {
                Console.WriteLine("GetLicenseDisplayInfo: " + info.Product + ", " + info.Size + ", expires " + info.Expiration);
            }

            var ids = new[] { "PROD-A", "PROD-B", "PROD-C" };
            Console.WriteLine("IsCurrentProduct(PROD-A): " + Licensing.IsCurrentProduct("PROD-A"));
            Console.WriteLine("AreCurrentProducts: " + String.Join(", ", Licensing.AreCurrentProducts(ids)));
            Console.WriteLine("GetCurrentProducts: [" + String.Join(", ", Licensing.GetCurrentProducts(ids)) + "]");
            Console.WriteLine("GetProductSize(PROD-A): " + (Licensing.GetProductSize("PROD-A") ?? "null"));
            Console.WriteLine("GetProductSizes: [" + String.Join(", ", Licensing.GetProductSizes(ids)) + "]");
            Console.WriteLine("GetProductExpiration(PROD-A): " + (Licensing.GetProductExpiration("PROD-A")?.ToString("d") ?? "null"));
            Console.WriteLine("GetProductExpirations: [" + String.Join(", ", Licensing.GetProductExpirations(ids)) + "]");
            Console.WriteLine("GetProductLicense(PROD-A): " + (Licensing.GetProductLicense("PROD-A")?.Serial ?? "null"));
            Console.WriteLine("(No licence passes Verify: no issuer key exists here, so every product query answers no.)");

            try
            {
                Licensing.SignIn(null);
                Console.WriteLine("SignIn: returned");
            }
            catch (Exception ex)
            {
                Console.WriteLine("SignIn fails: it needs WPF's Window, which Mono lacks (" + ex.GetType().Name + ")");
            }

            System.ComponentModel.CancelEventHandler cancel = (o, e) => e.Cancel = true;
            Licensing.UserSigningOut += cancel;
            Licensing.SignOut();
            Console.WriteLine("SignOut cancelled: IsUserSignedIn " + Licensing.IsUserSignedIn + ", stored user " + store.Exists("sawtoothaccountuser"));
            Licensing.UserSigningOut -= cancel;

            Licensing.UserSignedOut += (o, e) => Console.WriteLine("UserSignedOut raised");
            Licensing.SignOut();
            Console.WriteLine("SignOut: IsUserSignedIn " + Licensing.IsUserSignedIn + ", stored user " + store.Exists("sawtoothaccountuser") +
                              ", stored licences " + store.Exists("userlicenses"));
        }
    }
}
