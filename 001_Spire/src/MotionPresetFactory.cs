/*
 * Builds one fixed geometry description as an AnimationEffectTables. It has two named adjust
 * values, thirty guide terms, three adjust records, two handles and one closed arc path. The guide
 * terms mix pin, add-subtract, if-else, sine, cosine, Cat2, Sat2, add-divide and multiply-divide
 * kinds. Several of the negative references that these terms take also appear in the handles, the
 * adjust records and the path values. Each call allocates new arrays and objects; nothing is
 * cached.
 */
using System.Runtime.CompilerServices;

internal class MotionPresetFactory
{
    public static AnimationEffectTables CreateMotionPreset()
    {
        // Two adjust values, 2700000 and 16200000, both under the name from b("", 7). Every guide
        // term below uses that same name.
        Spire.Presentation.ShapeAdjust[] shapeAdjustArray = new Spire.Presentation.ShapeAdjust[] { new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), 2700000L), new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), 16200000L) };
        // Thirty terms. The first two are Pin terms that hold the positive references
        // 27273042316901 and 27273042316902 between 0 and 21599999, the same range the two handles
        // declare. Next come add-subtract, if-else, Sin, Cos, Cat2 and Sat2 terms, and the literal
        // 2700000 reappears in a Cos and Sin pair near the end. Only the closing three
        // MultiplyDivide terms, each with 1 over 2, set the final flag.
        FormulaTerm[] _lstGuide = new FormulaTerm[] {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Pin, 0L, 27273042316901L, 21599999L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Pin, 0L, 27273042316902L, 21599999L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329613L, 0L, -27273042329612L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329614L, 21600000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.IfElse, -27273042329614L, -27273042329614L, -27273042329615L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Sin, -27273042329639L, -27273042329612L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Cos, -27273042329640L, -27273042329612L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Cat2, -27273042329639L, -27273042329618L, -27273042329617L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Sat2, -27273042329640L, -27273042329618L, -27273042329617L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Sin, -27273042329639L, -27273042329613L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Cos, -27273042329640L, -27273042329613L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Cat2, -27273042329639L, -27273042329622L, -27273042329621L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Sat2, -27273042329640L, -27273042329622L, -27273042329621L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329619L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329620L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329623L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddDivide, -27273042329625L, -27273042329627L, 2L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddDivide, -27273042329626L, -27273042329628L, 2L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329612L, -27273042329631L, -27273042329641L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Cos, -27273042329639L, 2700000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.Sin, -27273042329640L, 2700000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329633L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329633L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329634L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329634L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
        };
        // Three records. The first two reuse the reference pairs ending in 625/626 and 627/628,
        // which the handles also carry as their last two fields. The two AddDivide terms divide
        // the sums of 625 with 627 and of 626 with 628 by 2.
        AnimationEffectTables.AdjustRecord[] _lstConnectionSegment = new AnimationEffectTables.AdjustRecord[] { new AnimationEffectTables.AdjustRecord(-27273042329625L, -27273042329626L, -27273042329612L), new AnimationEffectTables.AdjustRecord(-27273042329627L, -27273042329628L, -27273042329613L), new AnimationEffectTables.AdjustRecord(-27273042329629L, -27273042329630L, -27273042329632L) };
        // The two handles differ only in the positive reference they name and the reference pair
        // they carry. Both use the range 0 to 21599999 and set the same three slots to
        // long.MaxValue.
        AnimationEffectTables.BlockEntry[] _lstHandle = new AnimationEffectTables.BlockEntry[] { new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 21599999L, -27273042329625L, -27273042329626L), new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, 21599999L, -27273042329627L, -27273042329628L) };
        // MoveTo, one ArcTo and Close, giving a single closed arc outline.
        ConnectorType[] pathCommands = new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.Close };
        // Six values: two for the MoveTo, which starts at the first handle's reference pair, and
        // four for the ArcTo. Width and height are 0 here, where the other preset uses 43200.
        AnimationTrack[] _lstPath = new AnimationTrack[] { new AnimationTrack(pathCommands, new long[] { -27273042329625L, -27273042329626L, -27273042329639L, -27273042329640L, -27273042329612L, -27273042329616L }, 0L, 0L, CodeKind.Normal, true, true) };
        // The two adjust guide pairs come last, after the non-null handle table.
        return new AnimationEffectTables(shapeAdjustArray, _lstGuide, _lstConnectionSegment, _lstHandle, _lstPath, new AnimationEffectTables.AdjustGuide(-27273042329635L, -27273042329637L), new AnimationEffectTables.AdjustGuide(-27273042329636L, -27273042329638L));
    }
}
