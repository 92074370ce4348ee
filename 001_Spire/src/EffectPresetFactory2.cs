/*
 * Builds one fixed geometry description as an AnimationEffectTables. It holds eleven
 * multiply-divide guide terms, four adjust records and two paths on a 43200 by 43200 grid,
 * followed by two adjust guide pairs. It has no shape adjust values and no handle table. Nothing
 * is cached: each call allocates fresh arrays and objects. Guide terms, records and path values
 * refer to each other through the large negative numbers, which are passed through unchanged.
 */
using System.Runtime.CompilerServices;

internal class EffectPresetFactory2
{
    public static AnimationEffectTables CreateEffectPreset()
    {
        // The array is empty, not null, so this preset carries no adjust values.
        Spire.Presentation.ShapeAdjust[] shapeAdjustArray = new Spire.Presentation.ShapeAdjust[0];
        // All eleven terms are MultiplyDivide and share the name from b("", 12). The first eight
        // alternate between two references, each with a numerator over 21600, for example 2977 and
        // then 3262. The last three take a single reference with 1 over 4, 1 over 2 and 3 over 4,
        // and they are the only terms with the final flag set.
        FormulaTerm[] _lstGuide = new FormulaTerm[] {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329602L, 2977L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329603L, 3262L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329602L, 17087L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329603L, 17337L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329602L, 67L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329603L, 21577L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329602L, 21582L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329603L, 1235L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // Four records built from references. Only the first one has a literal 0 as its third
        // field, where the others carry a reference.
        AnimationEffectTables.AdjustRecord[] _lstConnectionSegment = new AnimationEffectTables.AdjustRecord[] {
            new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329617L, -27273042329620L),
            new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329607L, -27273042329621L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329619L, -27273042329622L)
        };
        // The array has exactly two slots, and both are filled below before the tables are built.
        AnimationTrack[] _lstPath = new AnimationTrack[2];
        // Thirteen commands: one MoveTo, eleven ArcTo and a closing Close, so this path forms one
        // closed outline.
        ConnectorType[] firstCommands = new ConnectorType[] {
            ConnectorType.MoveTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.ArcTo,
            ConnectorType.Close
        };
        // The 46 values line up as two for the MoveTo followed by four for each of the eleven
        // ArcTo commands. Adding or removing a command needs the matching values changed here. The
        // path is 43200 by 43200, uses CodeKind.Normal, and both flags are true.
        _lstPath[0] = new AnimationTrack(firstCommands, new long[] {
            3900L, 14370L,
            6753L, 9190L, -11429249L, 7426832L,
            5333L, 7267L, -8646143L, 5396714L,
            4365L, 5945L, -8748475L, 5983381L,
            4857L, 6595L, -7859164L, 7034504L,
            5333L, 7273L, -4722533L, 6541615L,
            6775L, 9220L, -2776035L, 7816140L,
            5785L, 7867L, 37501L, 6842000L,
            6752L, 9215L, 1347096L, 6910353L,
            7720L, 10543L, 3974558L, 4542661L,
            4360L, 5918L, -16496525L, 8804134L,
            4345L, 5945L, -14809710L, 9151131L
        }, 43200L, 43200L, CodeKind.Normal, true, true);
        // Eleven MoveTo and ArcTo pairs with no Close. Each arc starts from its own point instead
        // of continuing the previous one.
        ConnectorType[] secondCommands = new ConnectorType[] {
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo,
            ConnectorType.MoveTo, ConnectorType.ArcTo
        };
        // There are 66 values, six per pair: two for the MoveTo and four for its ArcTo, for
        // example 4693, 26177 then 4345, 5945, 5204520, 1585770. Unlike the first path, this one
        // uses CodeKind.None and a false last flag.
        _lstPath[1] = new AnimationTrack(secondCommands, new long[] {
            4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L,
            6928L, 34899L, 4360L, 5918L, 4416628L, 686848L,
            16478L, 39090L, 6752L, 9215L, 8257449L, 844866L,
            28827L, 34751L, 6752L, 9215L, 387196L, 959901L,
            34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L,
            41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L,
            38324L, 5426L, 4857L, 6595L, -824660L, 891534L,
            29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L,
            22141L, 4720L, 4365L, 5945L, -9809656L, 1061181L,
            14000L, 5192L, 6753L, 9190L, -4002417L, 739161L,
            4127L, 15789L, 6753L, 9190L, 9459261L, 711490L
        }, 43200L, 43200L, CodeKind.None, true, false);
        // Null is passed where the motion preset passes its handle array. The last two arguments
        // are the adjust guide pairs.
        return new AnimationEffectTables(shapeAdjustArray, _lstGuide, _lstConnectionSegment, null, _lstPath, new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329613L), new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329615L));
    }
}
