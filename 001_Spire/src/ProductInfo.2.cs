/*
 * Compile-time constants naming the product and its version parts; const values are copied into
 * any code that reads them, so changing one needs that code rebuilt.
 */
using System;

internal partial class ProductInfo
{
    internal const string Version = "2.1.0.0";

    private const string Edition = "";

    internal const string ProductPrefix = "Spire.Presentation for .NET ";

    internal const string ProductName = "Spire.Presentation for .NET";

    internal const string BuildId = "c86106cc";

    internal const string ProductFullName = "Spire.Presentation for .NET";

    internal const string BuildDate = "2013.12.17";

    internal const string AssemblyVersion = "2.1.0.0";

    internal const string FileVersion = "2.1.0.0";

    internal const int MajorVersion = 2;

    internal const int MinorVersion = 1;
}
