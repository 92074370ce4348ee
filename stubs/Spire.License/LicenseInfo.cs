// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// A licence as the checker would hand it out; this stand-in never creates one (see LicenseProvider).
namespace Spire.License
{
    public partial class LicenseInfo : System.ComponentModel.License
    {
        private readonly string key;

        public LicenseInfo(string key, LicenseType type, bool isUpdateRightExpired)
        {
            this.key = key;
            Type = type;
            IsUpdateRightExpired = isUpdateRightExpired;
        }

        public LicenseType Type { get; }

        public bool IsUpdateRightExpired { get; }

        public override string LicenseKey => key;

        public override void Dispose()
        {
        }
    }
}
