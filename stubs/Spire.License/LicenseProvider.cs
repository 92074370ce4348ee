// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// It grants no licence: GetLicense always answers null, so LicenseManager.IsValid reports no licence.
using System;
using System.ComponentModel;

namespace Spire.License
{
    public partial class LicenseProvider : System.ComponentModel.LicenseProvider
    {
        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }
    }
}
