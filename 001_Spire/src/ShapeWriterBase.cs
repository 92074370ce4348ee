// ShapeWriterBase: the base of ShapeXmlWriter, written from its callers. They call only its string-decoder
// method (ShapeWriterBase.b("...")); nothing is decoded, per the project's rules: it returns its argument unchanged.
internal abstract class ShapeWriterBase
{
    internal static string b(string text) { return text; }
}
