// The string-decoder methods under the namespace-qualified name some files call them by
// (MellaRio.Core.Parser.Biff_Records.FilePassRecord.b, .DecodeString). By the project's rules (DEVELOPERS.md)
// they decode nothing: each hands on to the global FilePassRecord's decoder, which returns its argument unchanged.

namespace MellaRio.Core.Parser.Biff_Records
{
    internal static class FilePassRecord
    {
        internal static string b(string A_0, int A_1)
        {
            return global::FilePassRecord.b(A_0, A_1);
        }

        internal static string DecodeString(string A_0, int A_1)
        {
            return global::FilePassRecord.DecodeString(A_0, A_1);
        }
    }
}
