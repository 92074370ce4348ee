/*
 * Builds a fixed preset geometry with no adjust values and no adjust entries. Five MultiplyDivide
 * formula terms, five guide definitions and three paths go to ShapeGeometry3 together with two
 * ValuePairs.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresetShapeDataB
{
    public static ShapeGeometry3 BuildDefinition()
    {
        // Empty rather than null, while the adjust-entry table is passed as null at the return.
        ShapeAdjust[] array = new ShapeAdjust[0];
        // The second and third operands are 2 and 3, then 3 and 4, 1 and 2, 1 and 4, and 1 and 6;
        // only the first term has a false flag.
        FormulaTerm[] array2 = new FormulaTerm[5]
        {
            new FormulaTerm(TextLineFormatCollection.GetText("", 15), EffectKind.MultiplyDivide, -27273042329602L, 2L, 3L, false),
            new FormulaTerm(TextLineFormatCollection.GetText("", 15), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 15), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 15), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(TextLineFormatCollection.GetText("", 15), EffectKind.MultiplyDivide, -27273042329602L, 1L, 6L, true)
        };
        ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[5]
        {
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329613L),
            new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329614L),
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329615L),
            new ShapeGeometry3.GuideDefinition(-27273042329612L, -27273042329607L, 0L),
            new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L)
        };
        // Each path has size 6 by 6. The first and third share the same commands and 14
        // coordinates: two each for the MoveTo and both LineTo, and four for each of the two
        // ArcTo. The first is filled with both flags false. The third repeats that outline with no
        // fill and both flags true. The second is a MoveTo plus one ArcTo in six values, unfilled,
        // with only the first flag true.
        ShapePath[] array4 = new ShapePath[3]
        {
            new ShapePath(new PathCommand[6]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo,
                PathCommand.ArcTo,
                PathCommand.LineTo,
                PathCommand.ArcTo,
                PathCommand.Close
            }, new long[14]
            {
                1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L,
                1L, 3L, -27273042329615L, -27273042329614L
            }, 6L, 6L, PathFillMode.Normal, false, false),
            new ShapePath(new PathCommand[2]
            {
                PathCommand.MoveTo,
                PathCommand.ArcTo
            }, new long[6]
            {
                5L, 6L, 1L, 3L, -27273042329615L, -27273042329614L
            }, 6L, 6L, PathFillMode.None, true, false),
            new ShapePath(new PathCommand[6]
            {
                PathCommand.MoveTo,
                PathCommand.LineTo,
                PathCommand.ArcTo,
                PathCommand.LineTo,
                PathCommand.ArcTo,
                PathCommand.Close
            }, new long[14]
            {
                1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L,
                1L, 3L, -27273042329615L, -27273042329614L
            }, 6L, 6L, PathFillMode.None, true, true)
        };
        // The fourth argument, which carries the adjust entries in the other presets, is null
        // here, matching the empty ShapeAdjust array.
        return new ShapeGeometry3(array, array2, array3, null, array4, new ShapeGeometry3.ValuePair(-27273042329616L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329612L, -27273042329611L));
    }
}
