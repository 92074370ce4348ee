/*
 * Builds a fresh AnimationEffectTables for the fade timing on each call and caches nothing. It is
 * made from literal tables: one named adjust value with default 50000, eleven formula terms, four
 * adjust records, one block entry and one track of drawing commands, and two adjust guides close
 * the constructor call. Many of the same long constants recur across these tables, so a constant
 * changed in one table no longer lines up with the tables where it still appears.
 */
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Collections;

internal partial class ChevronGeometry
{
	public static AnimationEffectTables CreateFadeTiming()
	{
		// Every name in this method is requested from AnimationEffectCollection.b with the same
		// empty string and this value.
		int num = 3;
		Spire.Presentation.ShapeAdjust[] adjustValueList = new Spire.Presentation.ShapeAdjust[]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), 50000L)
		};
		// The Pin term uses the positive constant 27273042316901 with bounds 0 and
		// -27273042329612, and the block entry below repeats those three values. The last three
		// terms take the same first operand with the pairs (3,4), (1,2) and (1,4), and they are
		// the only terms whose flag is true.
		FormulaTerm[] guideList = new FormulaTerm[]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329614L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.IfElse, -27273042329617L, -27273042329614L, -27273042329608L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.IfElse, -27273042329617L, -27273042329615L, -27273042329610L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		AnimationEffectTables.AdjustRecord[] pathList = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329609L, -27273042329620L),
			new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329607L, -27273042329621L),
			new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329611L, -27273042329622L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
		};
		// Only the first slot triple is filled, as (27273042316901, 0, -27273042329612), the Pin
		// term's operands in that order, while the second triple is three copies of long.MaxValue.
		AnimationEffectTables.BlockEntry[] connectorList = new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329612L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329615L, -27273042329609L)
		};
		// The seven commands consume the twelve longs in order: MoveTo and each of the five LineTo
		// commands take two, and Close takes none. A command added or removed needs its operands
		// added or removed at the matching position.
		AnimationTrack[] listPath = new AnimationTrack[]
		{
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.Close
			}, new long[]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329615L,
				-27273042329609L,
				-27273042329610L,
				-27273042329607L,
				-27273042329615L,
				-27273042329611L,
				-27273042329608L,
				-27273042329611L,
				-27273042329614L,
				-27273042329607L
			}, 0L, 0L, CodeKind.Norm, true, true)
		};
		return new AnimationEffectTables(adjustValueList, guideList, pathList, connectorList, listPath, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329619L, -27273042329611L));
	}
}
