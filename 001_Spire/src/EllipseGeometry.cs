/*
 * Builds a new AnimationEffectTables for the spin timing with no adjust values and no block
 * entries. It draws on eleven formula terms, eight adjust records and one closed track of four
 * ArcTo commands, and two adjust guides finish the constructor call. Each call allocates fresh
 * arrays and caches nothing.
 */
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Collections;

internal class EllipseGeometry
{
	public static AnimationEffectTables CreateSpinTiming()
	{
		// As in the other methods, every name here comes from AnimationEffectCollection.b called
		// with an empty string and this value.
		int num = 7;
		// The first two terms apply Cosine and Sine to different operands with the same literal
		// 2700000. The four AddSubtract terms after them use two constant pairs, each pair once in
		// each operand order. Only the last five terms are flagged true.
		FormulaTerm[] guideList = new FormulaTerm[]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Cosine, -27273042329618L, 2700000L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Sine, -27273042329619L, 2700000L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329613L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// Of the eight records, only the seventh has 0 as its third value.
		AnimationEffectTables.AdjustRecord[] pathList = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329620L),
			new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329616L, -27273042329620L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329621L),
			new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329617L, -27273042329622L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329622L),
			new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329617L, -27273042329622L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329616L, -27273042329620L)
		};
		// A MoveTo with two operands and four ArcTo commands with four operands each give the
		// eighteen longs, and Close takes none. The ArcTo third operands (-27273042329621,
		// -27273042329620, 0, -27273042329622) all occur as third values of the adjust records.
		AnimationTrack[] listPath = new AnimationTrack[]
		{
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.ArcTo,
				ConnectorType.ArcTo,
				ConnectorType.ArcTo,
				ConnectorType.ArcTo,
				ConnectorType.Close
			}, new long[]
			{
				-27273042329608L,
				-27273042329607L,
				-27273042329618L,
				-27273042329619L,
				-27273042329621L,
				-27273042329622L,
				-27273042329618L,
				-27273042329619L,
				-27273042329620L,
				-27273042329622L,
				-27273042329618L,
				-27273042329619L,
				0L,
				-27273042329622L,
				-27273042329618L,
				-27273042329619L,
				-27273042329622L,
				-27273042329622L
			}, 0L, 0L, CodeKind.Norm, true, true)
		};
		// The adjust values are passed as an empty array while the block list is passed as null,
		// so the two absent tables are not represented the same way.
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], guideList, pathList, null, listPath, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329616L), new AnimationEffectTables.AdjustGuide(-27273042329615L, -27273042329617L));
	}
}
