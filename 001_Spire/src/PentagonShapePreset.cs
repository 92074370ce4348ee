/*
 * Builds a ShapeGeometry3 for a path of five points from fixed tables: two adjust values, nineteen
 * formula terms, six guide definitions, one path and two value pairs. The adjust-entry table is
 * passed as null. The tables reuse the same large negative constants; for example, -27273042329623
 * is an operand of a formula term, appears in two guide definitions and appears twice in the path.
 * Nothing is cached, so each CreateDefaults call allocates new arrays and new objects.
 */
using System.Drawing.Drawing2D;
using Spire.Presentation.Collections;

internal class PentagonShapePreset {
    /// <summary>
    /// Each FormulaTerm takes the name, an EffectKind, three operands and a flag. The first
    /// fourteen terms use large negative constants, with zero in some operand slots, and pass
    /// false. The last five pass a negative constant with the small literal pairs 1 and 2, 1 and 2,
    /// 3 and 4, 1 and 2, and 1 and 4, and pass true. The two Cosine terms share one first operand,
    /// and so do the two Sine terms. Within each pair, the terms differ only in a second operand of
    /// 1080000 or 18360000, with 0 as the third. In the path, MoveTo and four LineTo commands are
    /// followed by a default-valued PathCommand. The path gets ten long values, twice the count of
    /// its five non-default commands.
    /// </summary>
    public static ShapeGeometry3 CreateDefaults() {
        // length is only the second argument handed to TextLineFormatCollection.b. Every adjust
        // value and formula term passes the same encoded literal with it, so all of them get one
        // identical name.
        const int length = 6;
        return new ShapeGeometry3(
            new Spire.Presentation.ShapeAdjust[]{
                new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), 105146L),
                new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), 110557L) },
            new FormulaTerm[]{
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329626L, 27273042316901L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329627L, 27273042316902L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329607L, 27273042316902L, 100000L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.Cosine, -27273042329612L, 1080000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.Cosine, -27273042329612L, 18360000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.Sine, -27273042329613L, 1080000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.Sine, -27273042329613L, 18360000L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329616L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.AddSubtract, -27273042329606L, -27273042329616L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329618L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329623L, -27273042329616L, -27273042329615L, false),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(TextLineFormatCollection.b("\u7438\u713C\u7545\u715D\u74E1", length), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true) },
            new ShapeGeometry3.GuideDefinition[]{
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329628L),
                new ShapeGeometry3.GuideDefinition(-27273042329619L, -27273042329623L, -27273042329629L),
                new ShapeGeometry3.GuideDefinition(-27273042329620L, -27273042329624L, -27273042329630L),
                new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329630L),
                new ShapeGeometry3.GuideDefinition(-27273042329621L, -27273042329624L, -27273042329630L),
                new ShapeGeometry3.GuideDefinition(-27273042329622L, -27273042329623L, 0L) },
            (ShapeGeometry3.AdjustEntry[])null,
            new spr᳒[]{
                new spr᳒(new PathCommand[]{ PathCommand.MoveTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, default(PathCommand) }, new long[]{ -27273042329619L, -27273042329623L, -27273042329606L, -27273042329609L, -27273042329622L, -27273042329623L, -27273042329621L, -27273042329624L, -27273042329620L, -27273042329624L }, 0L, 0L, sprⱺ.Normal, true, true) },
            new ShapeGeometry3.ValuePair(-27273042329620L, -27273042329625L),
            new ShapeGeometry3.ValuePair(-27273042329621L, -27273042329624L));
    }
}
