/*
 * Assembles one ShapeGeometry3 from literal tables and returns it, keeping no state between calls,
 * so each call allocates new arrays and a new geometry. The pieces go to the ShapeGeometry3
 * constructor in a fixed order: adjust values, formula terms, guide definitions, adjust entries,
 * paths, then two ValuePair arguments. The tables are tied to one another only by repeated long
 * constants. For example, the positive 27273042316901 and 27273042316902 appear both in the Pin
 * terms and in the AdjustEntry records.
 */
namespace Spire.Presentation
{
    /// <summary>
    /// Holds no fields; its one static method is all of its behaviour.
    /// </summary>
    internal class BasicLayoutFactory
    {
        /// <summary>
        /// Nothing is cached, so two calls return distinct objects and a caller may change its copy
        /// without affecting another's. Because the tables are linked only by equal constants, any
        /// constant edited here must be checked everywhere else it recurs.
        /// </summary>
        public static ShapeGeometry3 CreateBasicLayout()
        {
            // This one key is passed, with an empty first argument, to every
            // TextLineFormatCollection.b call below, so changing it changes the argument of all of
            // them at once.
            int stringKey = 1;
            // Two adjust values with defaults 16667 and 0; the constructor receives them in this
            // array's order.
            Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 16667L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 0L)
            };
            // Sixteen terms. Two Pin terms each take the literal operands 0 and 50000 around a
            // positive constant, and two MultiplyDivide terms take 29289 and 100000 as their last
            // operands. Several AddSubtract terms have 0 as their middle operand, and one IfElse
            // term picks among three formula constants. Only the last three terms carry the true
            // flag, with 1 and 4, 1 and 2, and 3 and 4 as their second and third operands.
            FormulaTerm[] formulas = new FormulaTerm[]
            {
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329616L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329614L, 29289L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329616L, 29289L, 100000L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329619L, 0L, -27273042329620L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.IfElse, -27273042329621L, -27273042329619L, -27273042329620L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329622L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329622L, false),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            };
            // Four guide definitions; the first has 0 as its third value, while the other three
            // name a constant in every slot.
            ShapeGeometry3.GuideDefinition[] guides = new ShapeGeometry3.GuideDefinition[]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329625L),
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329626L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329627L)
            };
            // Both entries pass false first, then 0 and 50000 after their positive constant (the
            // same bounds the two Pin terms use), and then long.MaxValue in all three following
            // slots. Their last two values name coordinate constants, and both share
            // -27273042329609 as the second.
            ShapeGeometry3.AdjustEntry[] handles = new ShapeGeometry3.AdjustEntry[]
            {
                new ShapeGeometry3.AdjustEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329617L, -27273042329609L)
            };
            // Nine drawing commands, a MoveTo followed by four LineTo and ArcTo pairs, plus a
            // trailing default(PathCommand).
            PathCommand[] commands = new PathCommand[]
            {
                PathCommand.MoveTo, PathCommand.LineTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo,
                PathCommand.LineTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo, default(PathCommand)
            };
            // The 26 values line up with the commands at two per MoveTo or LineTo and four per
            // ArcTo, giving 2 + 4 × (2 + 4) = 26, with none for the trailing default command.
            // Adding or removing a command therefore means adding or removing its values in step.
            // This path uses PathFillMode.Normal with both trailing flags true.
            ShapePath[] paths = new ShapePath[]
            {
                new ShapePath(commands, new long[]{-27273042329614L, -27273042329609L, -27273042329617L, -27273042329609L, -27273042329616L, -27273042329616L, -27273042329627L, -27273042329625L, -27273042329610L, -27273042329615L, -27273042329614L, -27273042329614L, 0L, -27273042329625L, -27273042329616L, -27273042329611L, -27273042329616L, -27273042329616L, -27273042329625L, -27273042329625L, -27273042329608L, -27273042329614L, -27273042329614L, -27273042329614L, -27273042329626L, -27273042329625L}, 0L, 0L, PathFillMode.Normal, true, true)
            };
            // The first ValuePair repeats -27273042329622, which an AddSubtract term in the
            // formula table also references; the second pair's constants appear nowhere else in
            // this method.
            return new ShapeGeometry3(adjusts, formulas, guides, handles, paths, new ShapeGeometry3.ValuePair(-27273042329622L, -27273042329622L), new ShapeGeometry3.ValuePair(-27273042329623L, -27273042329624L));
        }
    }
}
