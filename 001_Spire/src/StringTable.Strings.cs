// The string-decoder call the code also makes on StringTable (StringTable.b("...", key)). Nothing is decoded,
// per the project's rules: it returns its argument unchanged.
internal partial class StringTable
{
    internal static string b(string text, int key) { return text; }
}
