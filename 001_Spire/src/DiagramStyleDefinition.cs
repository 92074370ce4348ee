/*
 * Plain holder for a diagram style's descriptive strings and numeric settings, each field set by
 * its initialiser.
 */
using Spire.Presentation.Collections;
using System;

internal class DiagramStyleDefinition : DiagramStyleBase
{
    internal string Name = TextLineFormatCollection.DecodeString("", 9);

    /// <summary>
    /// Defaults are Version 2 and Hue and Saturation 100, while Lightness, Alpha, MinValue and
    /// MaxValue start at 0.
    /// </summary>
    internal int Version = 2;

    internal string Author = TextLineFormatCollection.DecodeString("", 9);

    internal string Publisher = TextLineFormatCollection.DecodeString("", 9);

    internal string Copyright = TextLineFormatCollection.DecodeString("", 9);

    internal string Notes = TextLineFormatCollection.DecodeString("", 9);

    internal string Keywords = TextLineFormatCollection.DecodeString("", 9);

    internal string Tag = TextLineFormatCollection.DecodeString("", 9);

    internal float Hue = 100f;

    internal float Saturation = 100f;

    internal float Lightness;

    internal float Alpha;

    internal float MinValue;

    internal float MaxValue;
}
