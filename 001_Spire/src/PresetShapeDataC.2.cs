/*
 * Builds a fixed preset geometry from four adjust values, two with negative defaults, and seven
 * MultiplyDivide formula terms. Four guide definitions, two adjust entries and three paths
 * complete the ShapeGeometry3, and two ValuePairs taken from the first path's corners are passed
 * with them.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresetShapeDataC
{
    public static ShapeGeometry3 BuildDefinition()
    {
        // Defaults are 18750, -8333, 112500 and -38333; the negative defaults are passed on as
        // they are.
        ShapeAdjust[] array = new ShapeAdjust[4]
        {
            new ShapeAdjust(TextLineFormatCollection.GetText("", 0), 18750L),
            new ShapeAdjust(TextLineFormatCollection.GetText("", 0), -8333L),
            new ShapeAdjust(TextLineFormatCollection.GetText("", 0), 112500L),
            new ShapeAdjust(TextLineFormatCollection.GetText("", 0), -38333L)
        };
        // The first four terms take 27273042316901 through 27273042316904 in order, each with
        // third operand 100000 and a false flag. Their first operands alternate between two
        // constants. The last three terms have operands 1 and 4, 1 and 2, and 3 and 4, with the
        // flag true.
        FormulaTerm[] array2 = new FormulaTerm[7]
        {
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 0), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // Only the first guide definition has 0 as its third value.
        ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[4]
        {
            new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329616L),
            new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329617L),
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329618L)
        };
        // Both entries follow one layout: a constant, then -2147483647 and 2147483647, a second
        // constant, again -2147483647 and 2147483647, then two closing constants. The first entry
        // pairs 27273042316902 with 27273042316901, and the second pairs 27273042316904 with
        // 27273042316903. The closing constants of each entry are exactly the points of the third
        // path.
        ShapeGeometry3.AdjustEntry[] array4 = new ShapeGeometry3.AdjustEntry[2]
        {
            new ShapeGeometry3.AdjustEntry(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
            new ShapeGeometry3.AdjustEntry(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L)
        };
        // The first path is a closed, filled four-point outline: a MoveTo and three LineTo in
        // eight coordinates. The second and third are open two-point lines with no fill, and all
        // three paths set only the first flag.
        ShapePath[] array5 = new ShapePath[3]
        {
            new ShapePath(new PathCommand[5]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.LineTo,
                PathCommand.Close
            }, new long[8]
            {
                -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L
            }, 0L, 0L, PathFillMode.Normal, true, false),
            new ShapePath(new PathCommand[2]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo
            }, new long[4]
            {
                -27273042329613L, -27273042329609L, -27273042329613L, -27273042329611L
            }, 0L, 0L, PathFillMode.None, true, false),
            new ShapePath(new PathCommand[2]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo
            }, new long[4]
            {
                -27273042329613L, -27273042329612L, -27273042329615L, -27273042329614L
            }, 0L, 0L, PathFillMode.None, true, false)
        };
        // The two ValuePairs are opposite corners of the first path: -27273042329608 with
        // -27273042329609, and -27273042329610 with -27273042329611.
        return new ShapeGeometry3(array, array2, array3, array4, array5, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
    }
}
