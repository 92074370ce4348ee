/*
 * Holds release texts and revision numbers as static readonly fields, which are set once when the
 * type initializes. The private constructor keeps the class from being instantiated.
 */
using System;
using System.Globalization;

using Spire.Presentation.OpenXml.Packaging;

internal sealed class ReleaseInfo
{
    public static readonly string PrimaryText = Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);

    public static readonly string SecondaryText = Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);

    public static readonly string TertiaryText = Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);

    public static readonly int MajorRevision = 2;

    public static readonly int MinorRevision = 1;

    /// <summary>
    /// Parsed during type initialization with a culture created from a string. If either string is
    /// invalid, the exception surfaces as a TypeInitializationException on first use of
    /// ReleaseInfo.
    /// </summary>
    public static readonly DateTime ReleaseDate = System.DateTime.Parse(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), System.Globalization.CultureInfo.CreateSpecificCulture(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)));

    private ReleaseInfo()
    {
    }
}
