// The numbered-string lookup the preset tables call (Hyfdxqnqpe.oනගහ<char>(id, key)). Per the project's rules
// nothing is looked up or decoded: it gives the number's own digits.
namespace Hy
{
    internal static class Hyfdxqnqpe
    {
        internal static string oනගහ<T>(int id, int key) { return id.ToString(); }
    }
}
