// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// The lower-case namespaces that five 001 files import (`using spire.license;`, `using spire.license.utilities;`).
// Those files call nothing from them; a namespace stands in a reference only through a type, so each holds an empty one.
namespace spire.license
{
    public static class NamespaceMarker
    {
    }
}

namespace spire.license.utilities
{
    public static class NamespaceMarker
    {
    }
}
