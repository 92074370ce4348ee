// Stand-in for the PrideNex desktop sign-in SDK (no registry serves it): its data models.
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace PrideNex.Desktop.Models
{
    public class License
    {
        public string User { get; set; }
        public string ProductID { get; set; }
        public string Product { get; set; }
        public string Size { get; set; }
        public DateTime Expiration { get; set; }
        public string Serial { get; set; }

        /// <summary>
        /// Stands for the check of the issuer's signature. No issuer key exists here and none may be
        /// made, so no licence passes.
        /// </summary>
        public LicenseVerification Verify()
        {
            return new LicenseVerification(false, "No issuer key is available to verify this licence.");
        }
    }

    public class LicenseVerification
    {
        public LicenseVerification(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        public bool IsValid { get; private set; }
        public string Message { get; private set; }
    }

    public class LicenseList
    {
        public IEnumerable<License> Licenses { get; set; }
    }

    public class SignInValidationInfo
    {
        public string Error { get; set; }
        public IEnumerable<Claim> Claims { get; set; }
    }

    public enum AccessTokenValidationResult
    {
        ValidCurrentToken,
        NewTokenReceived,
        ErrorOccurred
    }

    public class AccessTokenValidationInfo
    {
        public AccessTokenValidationResult Result { get; set; }
        public IEnumerable<Claim> RefreshedClaims { get; set; }
    }
}
