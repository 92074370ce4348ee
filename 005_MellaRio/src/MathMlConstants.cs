/// <summary>
/// String constants: a namespace URI, plus a product name and an assembly name that are the same
/// string.
/// </summary>
internal static class MathMlConstants
{
    public const string NamespaceUri = "http://www.mathml-converter.example/Latex2MathML";

    public const string ProductName = "Latex2MathML";

    public const string AssemblyName = "Latex2MathML";
}
