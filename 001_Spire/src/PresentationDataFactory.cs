/*
 * Builds one fixed ShapeGeometry3 from constant tables: two adjust values, 48 formula terms, five
 * guide definitions, one adjust entry and five paths, then two value pairs. Nothing is read or
 * kept between calls, and each call allocates new arrays and a new ShapeGeometry3. The same large
 * negative constants recur as formula operands, guide fields, adjust-entry fields, path values and
 * value-pair members, so an edit to one table has to be checked against the others.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Has no fields, and its one member is static, so it is never instantiated.
/// </summary>
internal class PresentationDataFactory
{
    /// <summary>
    /// Every array and object is constructed anew, so two calls never return the same
    /// ShapeGeometry3 instance. The constructor receives the tables in the order they are built
    /// here: adjust values, formulas, guides, adjust entries, paths, then the two value pairs.
    /// </summary>
    public static ShapeGeometry3 BuildPresentationData()
    {
        // The same key goes, with an empty string, to TextLineFormatCollection.b for every adjust
        // value and formula term, so all 50 first arguments come from one identical call, and
        // changing the key changes all of them at once.
        int stringKey = 9;
        // Two entries, each pairing a result of TextLineFormatCollection.b with a long; the first
        // long is negative (-0x5161) and the second positive (0xF424).
        ShapeAdjust[] adjustValues = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", stringKey), -0x5161L),
            new ShapeAdjust(TextLineFormatCollection.b("", stringKey), 0xF424L)
        };
        // Each of the 48 terms has an EffectKind, three long operands and a final flag. Only the
        // last five set that flag to true, and all five are MultiplyDivide terms with small ratios
        // of 1/2, 1/4 or 3/4. Other MultiplyDivide terms take small numbers such as 6600 and
        // 21600, 1 and 3, or 2 and 1, take 100000 as the last operand, or take two large negative
        // constants. All five trigonometric terms use the pair -27273042329612/-27273042329613 or
        // the pair -27273042329616/-27273042329617. The CosArcTan and SinArcTan terms swap their
        // first operands, -27273042329655 and -27273042329656, between those pairs.
        FormulaTerm[] formulas = new FormulaTerm[]
        {
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L,  27273042316901L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L,  27273042316902L, 100000L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329612L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, -27273042329613L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.CosArcTan, -27273042329655L, -27273042329612L, -27273042329613L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.SinArcTan, -27273042329656L, -27273042329612L, -27273042329613L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.CosArcTan, -27273042329656L, -27273042329616L, -27273042329617L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.SinArcTan, -27273042329655L, -27273042329616L, -27273042329617L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329618L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, -27273042329619L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329620L, 0L,      -27273042329614L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329621L, 0L,      -27273042329615L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.Modulo, -27273042329622L, -27273042329623L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L,   6600L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329624L, 0L,      -27273042329625L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329626L,      1L,      3L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L,   1800L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329627L, -27273042329628L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329629L, -27273042329622L, -27273042329624L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329629L, -27273042329623L, -27273042329624L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329630L, -27273042329614L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329631L, -27273042329615L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L,   4800L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329627L,      2L,      1L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329634L, -27273042329635L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329636L, -27273042329622L, -27273042329624L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329636L, -27273042329623L, -27273042329624L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329637L, -27273042329614L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329638L, -27273042329615L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L,   1200L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329604L,    600L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329614L, -27273042329642L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329632L, -27273042329641L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329639L, -27273042329628L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L,  2977L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L,  3262L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L, 17087L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L, 17337L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L,    67L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L, 21577L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L, 21582L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L,  1235L,  21600L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.ArcTan, -27273042329612L, -27273042329613L,      0L, false),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L,      1L,     2L, true),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L,      1L,     2L, true),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L,      1L,     2L, true),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L,      1L,     4L, true),
            new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L,      3L,     4L, true),
        };
        // Five definitions of three constants each. Only the third has 0 as its last field.
        // -27273042329606 and -27273042329607, which the AddSubtract formula terms also use, recur
        // in the first four, and the fifth starts with -27273042329614 and -27273042329615.
        ShapeGeometry3.GuideDefinition[] guideDefinitions = new ShapeGeometry3.GuideDefinition[]
        {
            new ShapeGeometry3.GuideDefinition(-27273042329650L, -27273042329607L, -27273042329657L),
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329651L, -27273042329658L),
            new ShapeGeometry3.GuideDefinition(-27273042329652L, -27273042329607L, 0L),
            new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329653L, -27273042329659L),
            new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329615L, -27273042329654L),
        };
        // A single entry, flagged false. Its two positive constants, 27273042316901 and
        // 27273042316902, are the ones the first two MultiplyDivide terms take as second operand.
        // Each is followed by -2147483647 and 2147483647, that is minus and plus int.MaxValue. The
        // last two fields, -27273042329614 and -27273042329615, also appear in the fifth guide
        // definition and in several AddSubtract terms.
        ShapeGeometry3.AdjustEntry[] adjustEntries = new ShapeGeometry3.AdjustEntry[]
        {
            new ShapeGeometry3.AdjustEntry(false, 27273042316901L, -2147483647, 2147483647, 27273042316902L, -2147483647, 2147483647, -27273042329614L, -27273042329615L)
        };
        // Each path is a command array, a value array, two longs, a sprⱺ value and two flags.
        // Value counts match two values for each ᜁ and four for each ᜃ. The first path has one ᜁ
        // and eleven ᜃ, so 2 + 11 × 4 = 46 values, and the last has eleven ᜁ/ᜃ pairs, so 11 × 6 =
        // 66. The first four end with default(PathCommand), which adds no values, and the last
        // does not. Only the first path passes 43200 twice. The middle three share the trailing
        // values 0 and 21600000, and the last uses sprⱺ.None with false as its final flag.
        spr᳒[] paths = new spr᳒[]
        {
            new spr᳒(new PathCommand[]{PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, PathCommand.ᜃ, default(PathCommand)},
                new[]{3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L, 4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L, -4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L, 6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L, -16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L}, 43200L, 43200L,
                sprⱺ.Normal, true, true),
            new  spr᳒(new[]{PathCommand.ᜁ, PathCommand.ᜃ, default(PathCommand)},
                new[]{-27273042329643L, -27273042329615L, -27273042329642L, -27273042329642L, 0L, 21600000L}, 0L, 0L,
                sprⱺ.Normal, true, true),
            new  spr᳒(new[]{PathCommand.ᜁ, PathCommand.ᜃ, default(PathCommand)},
                new[]{-27273042329644L, -27273042329633L, -27273042329641L, -27273042329641L, 0L, 21600000L}, 0L, 0L,
                sprⱺ.Normal, true, true),
            new  spr᳒(new[]{PathCommand.ᜁ, PathCommand.ᜃ, default(PathCommand)},
                new[]{-27273042329645L, -27273042329640L, -27273042329628L, -27273042329628L, 0L, 21600000L}, 0L, 0L,
                sprⱺ.Normal, true, true),
            new spr᳒(new[]{PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ, PathCommand.ᜁ, PathCommand.ᜃ},
                new[]{4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L, 4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L, 6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L, 41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L, -824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L, 4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L, 4127L, 15789L, 6753L, 9190L, 9459261L, 711490L}, 43200L, 43200L,
                sprⱺ.None, true, false)
        };

        // The two value pairs hold four consecutive constants, -27273042329646 to -27273042329649,
        // and none of them appears elsewhere in these tables.
        return new ShapeGeometry3(adjustValues, formulas, guideDefinitions, adjustEntries, paths, new ShapeGeometry3.ValuePair(-27273042329646L, -27273042329647L), new ShapeGeometry3.ValuePair(-27273042329648L, -27273042329649L));
    }
}
