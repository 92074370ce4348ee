/*
 * Builds numeric format specifications whose kind is fixed by the factory used: CreateIdentifier,
 * CreateRange and CreateEmpty each pass a different FormatSpecKind. CreateRange also stores the
 * text, the unit and the first and last values through the base setters before returning the spec.
 */
using System.Data.Sql;
using System.Runtime.CompilerServices;

internal class NumericFormatSpec : FormatSpec
{
    private int groupInterval;

    internal NumericFormatSpec()
    {
    }

    internal NumericFormatSpec(string text, FormatSpecKind kind) : base(text, kind)
    {
    }

    internal static NumericFormatSpec CreateIdentifier(string text)
    {
        return new NumericFormatSpec(text, FormatSpecKind.ᜋ);
    }

    internal static NumericFormatSpec CreateRange(string text, sprᢅ unit, long first, long last)
    {
        NumericFormatSpec spec = new NumericFormatSpec(text, FormatSpecKind.ᜐ);
        spec.ᜂ(text);
        spec.ᜀ(unit);
        spec.ᜀ(first);
        spec.ᜁ(last);
        return spec;
    }

    internal static NumericFormatSpec CreateEmpty(string text)
    {
        return new NumericFormatSpec(text, FormatSpecKind.ᜈ);
    }

    public int GroupInterval()
    {
        return this.groupInterval;
    }
}
