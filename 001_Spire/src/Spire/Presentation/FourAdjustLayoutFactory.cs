/*
 * Produces a new ShapeGeometry3 from literals laid out in the order its constructor takes them:
 * four adjust values, seven formula terms, four guide definitions, two adjust entries and three
 * paths. The first path has a normal fill, and the other two, each a single MoveTo and LineTo,
 * have no fill. The tables are linked only by repeated constants, so a change to one constant must
 * be made everywhere it appears.
 */
namespace Spire.Presentation
{
    internal class FourAdjustLayoutFactory
    {
        public static ShapeGeometry3 CreateFourAdjustLayout()
        {
            int stringKey = 8;
            // Defaults 18750, -8333, 112500 and -38333. Two are negative and one exceeds 100000,
            // so nothing in this table holds an adjust within 0 to 100000.
            Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 18750L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), -8333L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 112500L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), -38333L)
            };
            // Each of the first four MultiplyDivide terms takes one of the positive constants
            // 27273042316901 through 27273042316904, with 100000 as its third operand. The last
            // three, the only ones flagged true, take 1 and 4, 1 and 2, and 3 and 4 as their
            // second and third operands.
            FormulaTerm[] formulas = new FormulaTerm[]
            {
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            };
            // The first two values of every guide match BasicLayoutFactory's exactly, including
            // the leading 0-ended entry; only the third constants differ.
            ShapeGeometry3.GuideDefinition[] guides = new ShapeGeometry3.GuideDefinition[]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329616L),
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329617L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329618L)
            };
            // Unlike BasicLayoutFactory's entries, both slot triples are filled here, each bounded
            // by -2147483647 and 2147483647. The first entry names 27273042316902 and then
            // 27273042316901, and the second names 27273042316904 and then 27273042316903.
            ShapeGeometry3.AdjustEntry[] handles = new ShapeGeometry3.AdjustEntry[]
            {
                new ShapeGeometry3.AdjustEntry(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L)
            };
            // A MoveTo, three LineTo commands and the trailing default command, which take eight
            // values at two per drawing command.
            PathCommand[] outlineCommands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, default(PathCommand)
            };
            // A single MoveTo and LineTo, so this path takes exactly four values.
            PathCommand[] firstLineCommands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.LineTo
            };
            // Same two-command form as the first line path, likewise four values.
            PathCommand[] secondLineCommands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.LineTo
            };
            // The outline uses PathFillMode.Normal with both flags false, while the two line paths
            // use PathFillMode.None and set only the first flag. The second line path runs from
            // (-27273042329613, -27273042329612) to (-27273042329615, -27273042329614). Those are
            // the same pairs the two AdjustEntry records end with, so moving one means moving the
            // other.
            ShapePath[] paths = new ShapePath[]
            {
                new ShapePath(outlineCommands, new long[]{-27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L}, 0L, 0L, PathFillMode.Normal, false, false),
                new ShapePath(firstLineCommands, new long[]{-27273042329613L, -27273042329609L, -27273042329613L, -27273042329611L}, 0L, 0L, PathFillMode.None, true, false),
                new ShapePath(secondLineCommands, new long[]{-27273042329613L, -27273042329612L, -27273042329615L, -27273042329614L}, 0L, 0L, PathFillMode.None, true, false)
            };
            // The two ValuePair arguments reuse the first and third coordinate pairs of the
            // outline path.
            return new ShapeGeometry3(adjusts, formulas, guides, handles, paths, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
        }
    }
}
