// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// The namespace 005 imports for the checker's errors.
namespace Spire.License.Exceptions
{
    public partial class LicenseException : System.Exception
    {
        public LicenseException(string message) : base(message)
        {
        }
    }
}
