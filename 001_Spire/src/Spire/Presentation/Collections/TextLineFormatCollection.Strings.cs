// The second holder of the code's string-decoder calls (TextLineFormatCollection.b("...", key) and its other
// names). The code hides its strings; per the project's rules nothing is decoded: each method returns its
// argument unchanged (a numeric key alone gives its own digits), and the hidden string fields stay blank.
namespace Spire.Presentation.Collections
{
    public partial class TextLineFormatCollection
    {
        internal static readonly string bfea = "";
        internal static readonly string[] ht = new string[14] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        internal static string b(string text, int key) { return text; }
        internal static string b(int id, int key) { return id.ToString(); }
        internal static string b(int id) { return id.ToString(); }
        internal static string DecodeString(string text, int key) { return text; }
        internal static string GetString(string text, int key) { return text; }
        internal static string Decode(string text, int key) { return text; }
        internal static string DecryptString(string text, int key) { return text; }
        internal static string LookupString(string text, int key) { return text; }
        internal static string GetText(string text, int key) { return text; }
        internal static string DecodeText(string text, int key) { return text; }
        internal static string Convert(string text, int key) { return text; }
        internal static string Get(string text, int key) { return text; }
        internal static string ResolveString(string text, int key) { return text; }
        internal static string BuildSampleText(string text, int key) { return text; }
        internal static string Htmlkey(string text, int key) { return text; }
    }
}
