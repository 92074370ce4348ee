/*
 * Builds a new ShapeGeometry3 from literal tables, passed in this order with two ValuePair
 * arguments: three adjust values, forty-five formula terms, five guide definitions, three adjust
 * entries and three paths. The formula table mixes Pin, MultiplyDivide, AddDivide, AddSubtract,
 * SquareRoot and ArcTan terms, which refer to one another only through repeated long constants.
 * The third path retraces all of the second and part of the first, so edits to one path's
 * constants usually have to be repeated in another.
 */
namespace Spire.Presentation
{
    /// <summary>
    /// Has no fields or instance members; CreateThreeLevelLayout is its only entry point.
    /// </summary>
    internal class ThreeLevelLayoutFactory
    {
        /// <summary>
        /// Every array and object is allocated anew on each call, so returned geometries never
        /// share arrays.
        /// </summary>
        public static ShapeGeometry3 CreateThreeLevelLayout()
        {
            // This key goes, with an empty first argument, to every TextLineFormatCollection.b
            // call below.
            int stringKey = 3;
            // Defaults 25000, 50000 and 25000. The positive constants 27273042316901 to
            // 27273042316903 each appear exactly once among the Pin terms and once among the
            // adjust entries.
            Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 25000L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 50000L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 25000L)
            };
            // Forty-five terms. The three Pin terms each have 0 as their first operand and a
            // formula constant, not a literal, as their third. The two SquareRoot terms take 0 for
            // their second and third operands, and the two ArcTan terms take 0 last. Two
            // AddSubtract terms have 0 in both of their first two operands, and the eighth term
            // takes 2 and 1. Only the last five terms carry the true flag, with second and third
            // operands of 1 and 2 twice, then 1 and 3, 1 and 4, and 3 and 4.
            FormulaTerm[] formulas = new FormulaTerm[]
            {
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329652L, 0L, -27273042329617L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329618L, 2L, 1L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.SquareRoot, -27273042329622L, 0L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329623L, -27273042329602L, -27273042329619L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.Pin, 0L, 27273042316903L, -27273042329625L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L, -27273042329626L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L, -27273042329602L, 1L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.SquareRoot, -27273042329631L, 0L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329602L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329636L, 1L, 2L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329608L, -27273042329627L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.ArcTan, -27273042329627L, -27273042329633L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, 0L, 0L, -27273042329643L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329608L, -27273042329624L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.ArcTan, -27273042329624L, -27273042329647L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329648L, 0L, -27273042329643L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329643L, -27273042329648L, 0L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, 0L, 0L, -27273042329648L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 3L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            };
            // Five guide definitions. The first two share -27273042329653 as their third value,
            // and only the last ends in 0, whereas in the other two factories the 0-ended guide
            // comes first.
            ShapeGeometry3.GuideDefinition[] guides = new ShapeGeometry3.GuideDefinition[]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329647L, -27273042329653L),
                new ShapeGeometry3.GuideDefinition(-27273042329642L, -27273042329638L, -27273042329653L),
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329641L, -27273042329654L),
                new ShapeGeometry3.GuideDefinition(-27273042329642L, -27273042329639L, -27273042329655L),
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329646L, 0L)
            };
            // The first two entries put long.MaxValue in their first triple and fill the second,
            // and the third entry does the reverse. Each filled triple repeats a Pin term exactly:
            // 27273042316901 with 0 and -27273042329613, 27273042316902 with 0 and
            // -27273042329612, and 27273042316903 with 0 and -27273042329625. Changing a Pin bound
            // therefore calls for the same change here.
            ShapeGeometry3.AdjustEntry[] handles = new ShapeGeometry3.AdjustEntry[]
            {
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329642L, -27273042329634L),
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329638L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316903L, 0L, -27273042329625L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642L, -27273042329611L)
            };
            // MoveTo, two LineTo, two ArcTo, one LineTo and the trailing default, which take 16
            // values at two per MoveTo or LineTo and four per ArcTo.
            PathCommand[] outlineCommands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.ArcTo, PathCommand.ArcTo, PathCommand.LineTo, default(PathCommand)
            };
            // MoveTo, ArcTo, LineTo, ArcTo and the trailing default, which take 12 values.
            PathCommand[] shadeCommands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo, default(PathCommand)
            };
            // Eleven commands and, unlike the other two arrays, no trailing default(PathCommand);
            // at two values per MoveTo or LineTo and four per ArcTo they take 30 values.
            PathCommand[] strokeCommands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo,
                PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.ArcTo
            };
            // The outline path uses PathFillMode.Normal, the shade path PathFillMode.DarkenLess,
            // and the stroke path PathFillMode.None with only the first flag set. The stroke's
            // first 12 values repeat the shade path's exactly, including the literal arc operands
            // 0 and -5400000. Its last ten repeat the outline's first ten, with the outline's
            // MoveTo point reappearing as a LineTo. Every ArcTo in all three paths begins with
            // (-27273042329602, -27273042329618), so changing that pair alters every arc at once.
            ShapePath[] paths = new ShapePath[]
            {
                new ShapePath(outlineCommands, new long[]{-27273042329608L, -27273042329641L, -27273042329642L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329602L, -27273042329618L, -27273042329643L, -27273042329649L, -27273042329602L, -27273042329618L, -27273042329651L, -27273042329650L, -27273042329642L, -27273042329639L}, 0L, 0L, PathFillMode.Normal, false, false),
                new ShapePath(shadeCommands, new long[]{-27273042329610L, -27273042329628L, -27273042329602L, -27273042329618L, 0L, -5400000L, -27273042329608L, -27273042329609L, -27273042329602L, -27273042329618L, -27273042329656L, -27273042329655L}, 0L, 0L, PathFillMode.DarkenLess, false, false),
                new ShapePath(strokeCommands, new long[]{-27273042329610L, -27273042329628L, -27273042329602L, -27273042329618L, 0L, -5400000L, -27273042329608L, -27273042329609L, -27273042329602L, -27273042329618L, -27273042329656L, -27273042329655L, -27273042329610L, -27273042329628L, -27273042329602L, -27273042329618L, 0L, -27273042329643L, -27273042329642L, -27273042329639L, -27273042329608L, -27273042329641L, -27273042329642L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329602L, -27273042329618L, -27273042329643L, -27273042329649L}, 0L, 0L, PathFillMode.None, true, false)
            };
            // These are the same two ValuePair constant pairs that FourAdjustLayoutFactory passes.
            // Here the first, (-27273042329608, -27273042329609), is also the LineTo point shared
            // by the shade and stroke paths.
            return new ShapeGeometry3(adjusts, formulas, guides, handles, paths, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
        }
    }
}
