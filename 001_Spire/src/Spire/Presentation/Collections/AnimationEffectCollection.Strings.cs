// The string-decoder calls of the code (AnimationEffectCollection.b("...", key) and its other names). The code
// hides its strings; per the project's rules nothing is decoded: each method returns its argument unchanged
// (a numeric key alone gives its own digits), and the hidden string fields stay blank.
namespace Spire.Presentation.Collections
{
    public partial class AnimationEffectCollection
    {
        internal static readonly string rs = "";
        internal static readonly string rh = "";

        internal static string b(string text, int key) { return text; }
        internal static string b(int id, int key) { return id.ToString(); }
        internal static string DecodeString(string text, int key) { return text; }
        internal static string GetString(string text, int key) { return text; }
        internal static string Decode(string text, int key) { return text; }
        internal static string DecryptString(string text, int key) { return text; }
        internal static string Decrypt(string text, int key) { return text; }
        internal static string ResolveText(string text, int key) { return text; }
        internal static string GetPooledString(string text, int key) { return text; }
        internal static string r(string text, int key) { return text; }
        internal static string j(int id, int key) { return id.ToString(); }
        internal static string k(int id) { return id.ToString(); }
        internal static string getPath(int id) { return id.ToString(); }
        internal static string getBy(int id) { return id.ToString(); }
        internal static string getOrigin(int id) { return id.ToString(); }
        internal static string getMaohaoGG(int id) { return id.ToString(); }
        internal static string getBldP(int id) { return id.ToString(); }
    }
}
