// A third holder of the code's string-decoder calls (Spire.Presentation.Collections.GradientStopDataCollection.b("...", key)
// and its other names). Nothing is decoded, per the project's rules: each method returns its argument unchanged.
namespace Spire.Presentation.Collections
{
    internal static class GradientStopDataCollection
    {
        internal static string b(string text, int key) { return text; }
        internal static string DecodeString(string text, int key) { return text; }
        internal static string Decode(string text, int key) { return text; }
        internal static string DecodeText(string text, int key) { return text; }
    }
}
