// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// The namespace 005 imports for the checker's helpers; members are added where a caller needs them.
namespace Spire.License.Utilities
{
    public static partial class LicenseUtilities
    {
    }
}
