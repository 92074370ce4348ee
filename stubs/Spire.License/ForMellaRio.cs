// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// The members 005_MellaRio reads from a licence it is handed. The stand-in never creates one with
// a product, a kind or assemblies: each answers "none", so the part's own checks refuse it.
namespace Spire.License
{
    public partial class InternalLicense
    {
        public string ProductName { get; }

        public LicenseType LicenseType { get; }

        public string[] AssemblyList { get; }
    }
}
