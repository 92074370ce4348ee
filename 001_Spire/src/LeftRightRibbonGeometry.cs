/*
 * Builds a new AnimationEffectTables for the zoom timing, the largest table set in these files. It
 * holds three named adjust values, twenty-eight formula terms, six adjust records, three block
 * entries and three tracks, and two adjust guides close the constructor call. The third track
 * repeats the first track's commands and all thirty-eight of its operands, then appends two
 * MoveTo/LineTo pairs. The second track is a short closed outline of its own. The tracks differ in
 * their CodeKind and their two trailing flags.
 */
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Collections;

internal class LeftRightRibbonGeometry
{
	public static AnimationEffectTables CreateZoomTiming()
	{
		// Every name here comes from AnimationEffectCollection.b called with an empty string and
		// this value.
		int num = 12;
		// The defaults are 50000, 50000 and 16667. The count of three matches the three positive
		// constants 27273042316901, 27273042316902 and 27273042316903, which the Pin terms and
		// block entries use.
		Spire.Presentation.ShapeAdjust[] adjustValueList = new Spire.Presentation.ShapeAdjust[]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), 50000L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), 50000L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), 16667L)
		};
		// The three Pin terms all have lower bound 0. The term on 27273042316903 has the literal
		// upper bound 33333, while those on 27273042316901 and 27273042316902 take constants as
		// their upper bounds. The ninth and tenth terms differ only in their second operand and in
		// the last literal, 200000 versus -200000. Only the last five terms are flagged true: they
		// use -27273042329602 with (1,2) and (1,32), and -27273042329601 with (1,4), (1,2) and
		// (3,4).
		FormulaTerm[] guideList = new FormulaTerm[]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Pin, 0L, 27273042316903L, 33333L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, 100000L, 0L, -27273042329612L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329635L, 0L, -27273042329636L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, 100000L, -27273042329615L, -27273042329604L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Pin, 0L, 27273042316902L, -27273042329616L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329617L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329618L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329603L, -27273042329614L, 200000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, -200000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, -27273042329621L, -27273042329620L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, -27273042329620L, -27273042329621L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329622L, -27273042329620L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329624L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329624L, 2L, 1L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329626L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329626L, 0L, -27273042329622L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329628L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329612L, -27273042329604L, 400000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329636L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, -27273042329636L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329622L, -27273042329630L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329602L, 1L, 32L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		// Of the six records, only the first has 0 as its third value.
		AnimationEffectTables.AdjustRecord[] pathList = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329625L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329611L, -27273042329637L),
			new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329626L, -27273042329637L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329624L, -27273042329638L),
			new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329609L, -27273042329639L),
			new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329627L, -27273042329639L)
		};
		// Each entry fills exactly one of its two slot triples and sets the other to long.MaxValue
		// three times. The first and third entries fill the second triple, and the middle entry
		// fills the first. Every filled triple repeats a Pin term with the constant moved to the
		// front. For example, Pin(0, 27273042316901, -27273042329613) becomes (27273042316901, 0,
		// -27273042329613) in the first entry.
		AnimationEffectTables.BlockEntry[] connectorList = new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329613L, -27273042329619L, -27273042329629L),
			new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, -27273042329616L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329618L, -27273042329609L),
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316903L, 0L, 33333L, -27273042329632L, -27273042329629L)
		};
		// The first track's seventeen commands consume thirty-eight longs: MoveTo 2, three LineTo
		// 6, two ArcTo 8, six LineTo 12, one ArcTo 4 and three LineTo 6. The literal -10800000 is
		// the fourth operand of the second ArcTo in every track. The second track uses 2+4+4+2=12
		// longs. The third track adds MoveTo/LineTo twice, for 46 longs, and its Close comes
		// before those pairs. An edit to the first track needs the same edit in the third.
		AnimationTrack[] listPath = new AnimationTrack[]
		{
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.Close
			}, new long[]
			{
				-27273042329608L,
				-27273042329624L,
				-27273042329618L,
				-27273042329609L,
				-27273042329618L,
				-27273042329622L,
				-27273042329606L,
				-27273042329622L,
				-27273042329636L,
				-27273042329630L,
				-27273042329639L,
				-27273042329638L,
				-27273042329636L,
				-27273042329630L,
				-27273042329639L,
				-10800000L,
				-27273042329619L,
				-27273042329629L,
				-27273042329619L,
				-27273042329627L,
				-27273042329610L,
				-27273042329625L,
				-27273042329619L,
				-27273042329611L,
				-27273042329619L,
				-27273042329623L,
				-27273042329606L,
				-27273042329623L,
				-27273042329636L,
				-27273042329630L,
				-27273042329637L,
				-27273042329637L,
				-27273042329631L,
				-27273042329628L,
				-27273042329618L,
				-27273042329628L,
				-27273042329618L,
				-27273042329626L
			}, 0L, 0L, CodeKind.Norm, false, false),
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.ArcTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.Close
			}, new long[]
			{
				-27273042329632L,
				-27273042329633L,
				-27273042329636L,
				-27273042329630L,
				0L,
				-27273042329637L,
				-27273042329636L,
				-27273042329630L,
				-27273042329639L,
				-10800000L,
				-27273042329632L,
				-27273042329629L
			}, 0L, 0L, CodeKind.DarkenLess, false, false),
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.Close,
				ConnectorType.MoveTo,
				ConnectorType.LineTo,
				ConnectorType.MoveTo,
				ConnectorType.LineTo
			}, new long[]
			{
				-27273042329608L,
				-27273042329624L,
				-27273042329618L,
				-27273042329609L,
				-27273042329618L,
				-27273042329622L,
				-27273042329606L,
				-27273042329622L,
				-27273042329636L,
				-27273042329630L,
				-27273042329639L,
				-27273042329638L,
				-27273042329636L,
				-27273042329630L,
				-27273042329639L,
				-10800000L,
				-27273042329619L,
				-27273042329629L,
				-27273042329619L,
				-27273042329627L,
				-27273042329610L,
				-27273042329625L,
				-27273042329619L,
				-27273042329611L,
				-27273042329619L,
				-27273042329623L,
				-27273042329606L,
				-27273042329623L,
				-27273042329636L,
				-27273042329630L,
				-27273042329637L,
				-27273042329637L,
				-27273042329631L,
				-27273042329628L,
				-27273042329618L,
				-27273042329628L,
				-27273042329618L,
				-27273042329626L,
				-27273042329632L,
				-27273042329633L,
				-27273042329632L,
				-27273042329629L,
				-27273042329631L,
				-27273042329634L,
				-27273042329631L,
				-27273042329628L
			}, 0L, 0L, CodeKind.None, true, false)
		};
		// The adjust guide pairs (-27273042329618, -27273042329622) and (-27273042329619,
		// -27273042329623) both occur as LineTo operand pairs in the first track.
		return new AnimationEffectTables(adjustValueList, guideList, pathList, connectorList, listPath, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329622L), new AnimationEffectTables.AdjustGuide(-27273042329619L, -27273042329623L));
	}
}
