/*
 * Builds the geometry for one preset shape as a ShapeGeometry3 made from five tables: named adjust
 * defaults, formula terms, guide definitions, one adjust entry and one closed path. The large
 * positive and negative long constants are passed through unchanged. Several of them occur in more
 * than one table, so each entry must keep its position and values for those shared constants to
 * stay matched.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresetShapeDataA
{
    /// <summary>
    /// Takes no input. Every value is fixed in code, so each call builds the same geometry from new
    /// arrays.
    /// </summary>
    public static ShapeGeometry3 BuildDefinition()
    {
        // Three adjust values with defaults 19098, 105146 and 110557; each name is fetched through
        // TextLineFormatCollection.GetText.
        ShapeAdjust[] array = new ShapeAdjust[3]
        {
            new ShapeAdjust(TextLineFormatCollection.GetText("", 10), 19098L),
            new ShapeAdjust(TextLineFormatCollection.GetText("", 10), 105146L),
            new ShapeAdjust(TextLineFormatCollection.GetText("", 10), 110557L)
        };
        // Thirty-three terms of the kinds Pin, MultiplyDivide, Cosine, Sine and AddSubtract, each
        // with three long operands and a trailing flag. The first term is the only Pin, with
        // operands 0, 27273042316901 and 50000; that constant and 50000 reappear in the single
        // adjust entry. The Cosine and Sine terms come in two sets of four, in which each kind
        // shares its first operand. Their second operands are 1080000 and 18360000 in the first
        // set and 20520000 and 3240000 in the second. Only the last five terms set the flag to
        // true. All five are MultiplyDivide with second and third operands of 1 and 2, 1 and 2, 3
        // and 4, 1 and 2, and 1 and 4.
        FormulaTerm[] array2 = new FormulaTerm[33]
        {
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329640L, 27273042316902L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329641L, 27273042316903L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329607L, 27273042316903L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Cosine, -27273042329613L, 1080000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Cosine, -27273042329613L, 18360000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Sine, -27273042329614L, 1080000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Sine, -27273042329614L, 18360000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329616L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329617L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329617L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329616L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329618L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329619L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329613L, -27273042329612L, 50000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329614L, -27273042329612L, 50000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Cosine, -27273042329626L, 20520000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Cosine, -27273042329626L, 3240000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Sine, -27273042329627L, 3240000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.Sine, -27273042329627L, 20520000L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329628L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329629L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329629L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329628L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329630L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329631L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329615L, -27273042329627L, 0L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329627L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 10), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        // Five guide definitions, each a triple of constants; only the last has 0 as its third
        // value.
        ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[5]
        {
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329642L),
            new ShapeGeometry3.GuideDefinition(-27273042329620L, -27273042329624L, -27273042329643L),
            new ShapeGeometry3.GuideDefinition(-27273042329621L, -27273042329625L, -27273042329644L),
            new ShapeGeometry3.GuideDefinition(-27273042329622L, -27273042329625L, -27273042329644L),
            new ShapeGeometry3.GuideDefinition(-27273042329623L, -27273042329624L, 0L)
        };
        // The single adjust entry fills its first three long slots with long.MaxValue, then takes
        // 27273042316901, 0 and 50000, then two further constants.
        ShapeGeometry3.AdjustEntry[] array4 = new ShapeGeometry3.AdjustEntry[1]
        {
            new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329639L)
        };
        // One closed path whose counts match one x,y pair for each MoveTo and LineTo. One MoveTo
        // plus nine LineTo give ten points in the 20 coordinates, and Close takes none. The path
        // passes 0 for both size values, Normal fill, and true for both flags.
        ShapePath[] array5 = new ShapePath[1]
        {
            new ShapePath(new PathCommand[11]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.Close
            }, new long[20]
            {
                -27273042329620L, -27273042329624L, -27273042329633L, -27273042329636L, -27273042329606L, -27273042329609L, -27273042329634L, -27273042329636L, -27273042329623L, -27273042329624L,
                -27273042329635L, -27273042329637L, -27273042329622L, -27273042329625L, -27273042329606L, -27273042329638L, -27273042329621L, -27273042329625L, -27273042329632L, -27273042329637L
            }, 0L, 0L, PathFillMode.Normal, true, true)
        };
        // Both ValuePair arguments reuse path coordinates: -27273042329632 with -27273042329636,
        // and -27273042329635 with -27273042329638.
        return new ShapeGeometry3(array, array2, array3, array4, array5, new ShapeGeometry3.ValuePair(-27273042329632L, -27273042329636L), new ShapeGeometry3.ValuePair(-27273042329635L, -27273042329638L));
    }
}
