/*
 * Holds build metadata in static read-only fields that the static constructor fills once, before
 * first use, from strings returned by AnimationEffectCollection.b and two fixed numbers; the
 * private constructor prevents instances.
 */
using System;
using System.Globalization;
using Spire.Presentation.Collections;

internal sealed class BuildInfo
{
    public static readonly string ProductTag;

    public static readonly string ProductSignature;

    public static readonly string ProductCode;

    public static readonly int Revision;

    public static readonly int Build;

    public static readonly DateTime ReleaseDate;

    private BuildInfo()
    {
    }

    static BuildInfo()
    {
        BuildInfo.ProductTag = AnimationEffectCollection.b("", 4);
        BuildInfo.ProductSignature = AnimationEffectCollection.b("", 4);
        BuildInfo.ProductCode = AnimationEffectCollection.b("", 4);
        BuildInfo.Revision = 2;
        BuildInfo.Build = 1;
        // ReleaseDate is parsed with a specific culture built from another b result, so a date
        // string that doesn't fit that culture makes type initialization throw.
        BuildInfo.ReleaseDate = DateTime.Parse(AnimationEffectCollection.b("", 4), CultureInfo.CreateSpecificCulture(AnimationEffectCollection.b("", 4)));
    }
}
