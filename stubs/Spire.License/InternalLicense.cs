// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// The licence a document library is handed; its members are added where a caller needs them.
namespace Spire.License
{
    public partial class InternalLicense
    {
    }
}
