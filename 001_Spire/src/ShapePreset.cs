/*
 * Builds three preset shape geometries, each in a static CreateGeometry method that returns a
 * newly constructed ShapeGeometry3 from literal tables. Every call passes its parts in the same
 * order: adjust defaults, formula terms, guide definitions, adjust entries, one path, and two
 * closing value pairs. None of the methods reads or writes fields, so they share no state, can be
 * called in any order, and allocate fresh arrays and objects on every call. In each factory the
 * counts line up: there is one AdjustEntry per ShapeAdjust, and the path's value array holds
 * exactly two values for each point its commands use.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresetGeometryFactoryOne
{
    /// <summary>
    /// The two adjust defaults, 12500 and 0, fall inside the literal ranges of the two AdjustEntry
    /// rows, 0 to 20000 and -10000 to 10000. The first two Pin terms carry the same literal bounds,
    /// so a range change belongs in both the Pin term and the AdjustEntry. C# requires each
    /// initializer to hold exactly the declared number of elements. Adding or removing a formula
    /// term therefore also means changing the 33, and the same applies to the other array sizes.
    /// The last three terms are the only ones flagged true; each applies MultiplyDivide to one
    /// shared operand with literal pairs 1 and 4, 1 and 2, and 3 and 4.
    /// </summary>
    public static ShapeGeometry3 CreateGeometry()
    {
        // The path's five commands consume its sixteen values in order. MoveTo uses one point,
        // each CubicBezierTo uses three, and LineTo uses one. That gives 1 + 3 + 1 + 3 = 8 points,
        // or 16 values at two per point. The trailing default(PathCommand) is not counted in that
        // total. Inserting or removing a command means inserting or removing its pairs at the
        // matching position and resizing the long[16]. Otherwise every later command would read
        // shifted values.
        return new ShapeGeometry3(
            new ShapeAdjust[2]
            {
                new ShapeAdjust(TextLineFormatCollection.DecodeString("", 3), 12500L),
                new ShapeAdjust(TextLineFormatCollection.DecodeString("", 3), 0L)
            },
            new FormulaTerm[33]
            {
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Pin, 0L, 27273042316901L, 20000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Pin, -10000L, 27273042316902L, 10000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329614L, 10L, 3L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329615L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329614L, -27273042329615L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329618L, 0L, -27273042329615L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329602L, -27273042329613L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329602L, -27273042329613L, 50000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Absolute, -27273042329621L, 0L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.IfElse, -27273042329622L, 0L, -27273042329622L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329608L, 0L, -27273042329624L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.IfElse, -27273042329622L, -27273042329622L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329626L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddDivide, -27273042329624L, -27273042329627L, 3L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329625L, -27273042329628L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddDivide, -27273042329629L, -27273042329627L, 2L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329608L, -27273042329626L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329610L, -27273042329624L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329631L, -27273042329628L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddDivide, -27273042329633L, -27273042329632L, 2L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329623L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329621L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Maximum, -27273042329625L, -27273042329631L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Minimum, -27273042329627L, -27273042329632L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 50000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            },
            new ShapeGeometry3.GuideDefinition[4]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329637L, -27273042329614L, -27273042329642L),
                new ShapeGeometry3.GuideDefinition(-27273042329623L, -27273042329607L, -27273042329643L),
                new ShapeGeometry3.GuideDefinition(-27273042329636L, -27273042329618L, -27273042329644L),
                new ShapeGeometry3.GuideDefinition(-27273042329635L, -27273042329607L, 0L)
            },
            new ShapeGeometry3.AdjustEntry[2]
            {
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 20000L, -27273042329608L, -27273042329614L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316902L, -10000L, 10000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329636L, -27273042329611L)
            },
            new ShapePath[1]
            {
                new ShapePath(new PathCommand[5]
                {
                    PathCommand.MoveTo,
                    PathCommand.CubicBezierTo,
                    PathCommand.LineTo,
                    PathCommand.CubicBezierTo,
                    default(PathCommand)
                },
                new long[16]
                {
                    -27273042329625L,
                    -27273042329614L,
                    -27273042329629L,
                    -27273042329616L,
                    -27273042329630L,
                    -27273042329617L,
                    -27273042329627L,
                    -27273042329614L,
                    -27273042329632L,
                    -27273042329618L,
                    -27273042329634L,
                    -27273042329620L,
                    -27273042329633L,
                    -27273042329619L,
                    -27273042329631L,
                    -27273042329618L
                },
                0L, 0L, PathFillMode.Normal, true, true)
            },
            new ShapeGeometry3.ValuePair(-27273042329638L, -27273042329640L),
            new ShapeGeometry3.ValuePair(-27273042329639L, -27273042329641L));
    }
}

internal partial class PresetGeometryFactoryTwo
{
    /// <summary>
    /// Both defaults sit inside their ranges. 25000 lies within the literal range 1 to 75000, which
    /// starts at 1 rather than 0 in both the first Pin term and the first AdjustEntry. The second
    /// AdjustEntry has a literal lower bound of 0, but its upper bound is not a literal. The same
    /// constant appears as the upper operand of the second Pin term, so the two should be edited
    /// together. This factory is the only one that uses the Tangent and Value kinds. Its second
    /// term has a literal 70000 as its first operand rather than a reference-style constant.
    /// </summary>
    public static ShapeGeometry3 CreateGeometry()
    {
        // The eight commands account for the eighteen values. MoveTo takes one point, each
        // QuadBezierTo takes two, and the four LineTo commands take one each. That makes 1 + 2 + 4
        // + 2 = 9 points, or 18 values. The first and last pairs are identical, so the final
        // QuadBezierTo ends exactly where MoveTo began. The six true-flagged terms at the end of
        // the formula list use literal ratios 1/8, 1/4, 1/6, 1/6, 1/4 and 3/4.
        return new ShapeGeometry3(
            new ShapeAdjust[2]
            {
                new ShapeAdjust(TextLineFormatCollection.DecodeString("", 3), 25000L),
                new ShapeAdjust(TextLineFormatCollection.DecodeString("", 3), 16667L)
            },
            new FormulaTerm[31]
            {
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Pin, 1L, 27273042316901L, 75000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, 70000L, -27273042329602L, -27273042329604L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Pin, 0L, 27273042316902L, -27273042329613L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329609L, -27273042329637L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329638L, 1L, 14L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Tangent, -27273042329637L, -27273042329619L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329620L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Tangent, -27273042329615L, -27273042329619L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329617L, -27273042329622L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329624L, -27273042329620L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329623L, -27273042329637L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329626L, 0L, -27273042329609L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329627L, 1L, 2L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329603L, 1L, 20L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329609L, -27273042329628L, -27273042329629L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329639L, 1L, 1L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329639L, -27273042329631L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Value, -27273042329640L, 0L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329639L, 1L, 2L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.AddSubtract, -27273042329623L, -27273042329634L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.Value, -27273042329641L, 0L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329604L, 1L, 8L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329603L, 1L, 6L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329602L, 1L, 6L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329602L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            },
            new ShapeGeometry3.GuideDefinition[4]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329611L, -27273042329638L),
                new ShapeGeometry3.GuideDefinition(-27273042329621L, -27273042329609L, -27273042329642L),
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329630L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329625L, -27273042329626L, -27273042329638L)
            },
            new ShapeGeometry3.AdjustEntry[2]
            {
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 1L, 75000L, -27273042329624L, -27273042329623L),
                new ShapeGeometry3.AdjustEntry(false, 27273042316902L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329617L, -27273042329618L)
            },
            new ShapePath[1]
            {
                new ShapePath(new PathCommand[8]
                {
                    PathCommand.MoveTo,
                    PathCommand.QuadBezierTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.QuadBezierTo,
                    default(PathCommand)
                },
                new long[18]
                {
                    -27273042329608L,
                    -27273042329611L,
                    -27273042329633L,
                    -27273042329632L,
                    -27273042329617L,
                    -27273042329618L,
                    -27273042329621L,
                    -27273042329609L,
                    -27273042329610L,
                    -27273042329630L,
                    -27273042329625L,
                    -27273042329626L,
                    -27273042329624L,
                    -27273042329623L,
                    -27273042329636L,
                    -27273042329635L,
                    -27273042329608L,
                    -27273042329611L
                },
                0L, 0L, PathFillMode.Normal, true, true)
            },
            new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L),
            new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
    }
}

internal partial class PresetGeometryFactoryThree
{
    /// <summary>
    /// A single adjust with default 37500 is checked against the range 0 to 50000, and that range
    /// appears both in the first Pin term and in the only AdjustEntry. The Cosine and Sine terms
    /// take literal second operands of 900000, 1800000, 2700000, 3600000 and 4500000, which are one
    /// to five times 900000. This factory declares twelve guide definitions, three times as many as
    /// the other two. Its last seven formula terms are flagged true, and they use literal ratios of
    /// 1/2, 1/4 and 3/4 on three different operands.
    /// </summary>
    public static ShapeGeometry3 CreateGeometry()
    {
        // The path is built only from straight segments: one MoveTo followed by twenty-three
        // LineTo commands, then default(PathCommand). That is 24 points, and at two values each it
        // gives the 48 entries of the long array. Unlike the second factory, the last pair here
        // differs from the first. To add a vertex, insert one LineTo and its two values at the
        // same position, then raise both the 25 and the 48. A mismatch would pair each later
        // command with the wrong coordinates.
        return new ShapeGeometry3(
            new ShapeAdjust[1]
            {
                new ShapeAdjust(TextLineFormatCollection.DecodeString("", 10), 37500L)
            },
            new FormulaTerm[37]
            {
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Cosine, -27273042329642L, 1800000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Sine, -27273042329643L, 3600000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329613L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329602L, 3L, 4L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329613L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329614L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329603L, 3L, 4L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, -27273042329614L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329642L, -27273042329612L, 50000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329643L, -27273042329612L, 50000L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Cosine, -27273042329621L, 900000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Cosine, -27273042329621L, 2700000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Cosine, -27273042329621L, 4500000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Sine, -27273042329622L, 4500000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Sine, -27273042329622L, 2700000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.Sine, -27273042329622L, 900000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329623L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329624L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329625L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329624L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329606L, -27273042329623L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329626L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329627L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329628L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, -27273042329628L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, -27273042329627L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329622L, false),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329603L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329602L, 1L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.DecodeString("", 10), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            },
            new ShapeGeometry3.GuideDefinition[12]
            {
                new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329644L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329619L, 0L),
                new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329620L, -27273042329645L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329645L),
                new ShapeGeometry3.GuideDefinition(-27273042329646L, -27273042329620L, -27273042329645L),
                new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329619L, -27273042329647L),
                new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329647L),
                new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329644L, -27273042329647L),
                new ShapeGeometry3.GuideDefinition(-27273042329646L, -27273042329618L, -27273042329648L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329648L),
                new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329618L, -27273042329648L)
            },
            new ShapeGeometry3.AdjustEntry[1]
            {
                new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329641L)
            },
            new ShapePath[1]
            {
                new ShapePath(new PathCommand[25]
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
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    PathCommand.LineTo,
                    default(PathCommand)
                },
                new long[48]
                {
                    -27273042329608L,
                    -27273042329607L,
                    -27273042329629L,
                    -27273042329637L,
                    -27273042329615L,
                    -27273042329644L,
                    -27273042329630L,
                    -27273042329636L,
                    -27273042329646L,
                    -27273042329618L,
                    -27273042329631L,
                    -27273042329635L,
                    -27273042329606L,
                    -27273042329609L,
                    -27273042329632L,
                    -27273042329635L,
                    -27273042329616L,
                    -27273042329618L,
                    -27273042329633L,
                    -27273042329636L,
                    -27273042329617L,
                    -27273042329644L,
                    -27273042329634L,
                    -27273042329637L,
                    -27273042329610L,
                    -27273042329607L,
                    -27273042329634L,
                    -27273042329638L,
                    -27273042329617L,
                    -27273042329619L,
                    -27273042329633L,
                    -27273042329639L,
                    -27273042329616L,
                    -27273042329620L,
                    -27273042329632L,
                    -27273042329640L,
                    -27273042329606L,
                    -27273042329611L,
                    -27273042329631L,
                    -27273042329640L,
                    -27273042329646L,
                    -27273042329620L,
                    -27273042329630L,
                    -27273042329639L,
                    -27273042329615L,
                    -27273042329619L,
                    -27273042329629L,
                    -27273042329638L
                },
                0L, 0L, PathFillMode.Normal, true, true)
            },
            new ShapeGeometry3.ValuePair(-27273042329630L, -27273042329636L),
            new ShapeGeometry3.ValuePair(-27273042329633L, -27273042329639L));
    }
}
