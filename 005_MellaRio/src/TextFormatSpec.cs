/*
 * The constructor taking text and kind is private, so a text spec with a kind is built through the
 * factories. CreateLiteral and CreateText differ only in their FormatSpecKind, while CreateScaled
 * also stores a count and a unit.
 */
using System.Runtime.CompilerServices;

internal class TextFormatSpec : FormatSpec
{
    internal TextFormatSpec()
    {
    }

    private TextFormatSpec(string text, FormatSpecKind kind) : base(text, kind)
    {
    }

    internal static TextFormatSpec CreateLiteral(string text)
    {
        return new TextFormatSpec(text, FormatSpecKind.ᜂ);
    }

    internal static TextFormatSpec CreateScaled(string text, sprᢅ unit, int count)
    {
        TextFormatSpec spec = new TextFormatSpec(text, FormatSpecKind.ᜁ);
        spec.ᜀ(count);
        spec.ᜀ(unit);
        return spec;
    }

    internal static TextFormatSpec CreateText(string text)
    {
        return new TextFormatSpec(text, FormatSpecKind.ᜀ);
    }
}
