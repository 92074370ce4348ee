/*
 * Builds a fixed preset shape geometry on each call. It has no adjust handles, five
 * multiply-divide formula terms, four guide definitions and one closed path. Each formula term's
 * label comes from DecodeString. The large negative constants are passed through to ShapeGeometry3
 * as given.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
internal partial class PresetShapeDataB
{
    public static ShapeGeometry3 CreatePreset()
    {
        // An empty array rather than null, so the shape has no adjust values.
        ShapeAdjust[] adjusts = new ShapeAdjust[0];
        // The factor pairs of the five terms, in order, are 1 and 10, 3 and 4, 1 and 2, 1 and 4,
        // and 1 and 5.
        FormulaTerm[] guides = new FormulaTerm[] { new FormulaTerm(TextLineFormatCollection.DecodeString("", 2), EffectKind.MultiplyDivide, -27273042329603L, 1L, 10L, true), new FormulaTerm(TextLineFormatCollection.DecodeString("", 2), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true), new FormulaTerm(TextLineFormatCollection.DecodeString("", 2), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), new FormulaTerm(TextLineFormatCollection.DecodeString("", 2), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true), new FormulaTerm(TextLineFormatCollection.DecodeString("", 2), EffectKind.MultiplyDivide, -27273042329603L, 1L, 5L, true) };
        ShapeGeometry3.GuideDefinition[] definitions = new ShapeGeometry3.GuideDefinition[] { new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329612L, -27273042329613L), new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329614L), new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329615L), new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L) };
        // Five commands use eight coordinates: MoveTo and three LineTo take one pair each, and
        // Close takes none. The path's extent is 5 by 5.
        GeometryPath[] paths = new GeometryPath[] { new GeometryPath(new PathCommand[] { PathCommand.MoveTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.Close }, new long[] { 0L, 1L, 5L, 0L, 5L, 5L, 0L, 5L }, 5L, 5L, GeometryFillMode.Normal, true, true) };
        // The fourth argument is null. All other parts come from the arrays built above.
        return new ShapeGeometry3(adjusts, guides, definitions, null, paths, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329616L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
    }
}
