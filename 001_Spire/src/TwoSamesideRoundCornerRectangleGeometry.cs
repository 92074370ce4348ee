/*
 * Builds a new AnimationEffectTables for the wipe timing. It holds two named adjust values with
 * defaults 16667 and 0, sixteen formula terms, four adjust records and two block entries. One
 * closed track alternates four LineTo and four ArcTo commands after its MoveTo, and two adjust
 * guides close the constructor call. Each call allocates fresh arrays.
 */
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Collections;

internal class TwoSamesideRoundCornerRectangleGeometry
{
	public static AnimationEffectTables CreateWipeTiming()
	{
		// Every name here comes from AnimationEffectCollection.b called with an empty string and
		// this value.
		int num = 16;
		// The two adjust values match the two positive constants, 27273042316901 and
		// 27273042316902, that the Pin terms and block entries use.
		Spire.Presentation.ShapeAdjust[] adjustValueList = new Spire.Presentation.ShapeAdjust[]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), 16667L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), 0L)
		};
		// The two Pin terms bound 27273042316901 and 27273042316902 between 0 and the literal
		// 50000, and both block entries repeat those bounds. The ninth and tenth terms apply the
		// same pair, 29289 and 100000, to two different constants. Only one IfElse term appears,
		// and only the last three terms are flagged true.
		FormulaTerm[] guideList = new FormulaTerm[]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329616L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329616L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329614L, 29289L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329616L, 29289L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.IfElse, -27273042329619L, -27273042329620L, -27273042329621L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329622L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329621L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		// Of the four records, only the first has 0 as its third value.
		AnimationEffectTables.AdjustRecord[] pathList = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329625L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329626L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329627L)
		};
		// Both entries fill the first slot triple as (constant, 0, 50000) and set the second
		// triple to long.MaxValue; only their constants and their last two values differ.
		AnimationEffectTables.BlockEntry[] connectorList = new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329615L, -27273042329609L),
			new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329616L, -27273042329611L)
		};
		// MoveTo's 2 longs, plus 2 for each of the four LineTo and 4 for each of the four ArcTo,
		// make 26. Every ArcTo ends with -27273042329625. Their third operands (-27273042329627,
		// 0, -27273042329625, -27273042329626) are exactly the third values of the four adjust
		// records.
		AnimationTrack[] listPath = new AnimationTrack[]
		{
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo,
				ConnectorType.Close
			}, new long[]
			{
				-27273042329614L,
				-27273042329609L,
				-27273042329615L,
				-27273042329609L,
				-27273042329614L,
				-27273042329614L,
				-27273042329627L,
				-27273042329625L,
				-27273042329610L,
				-27273042329618L,
				-27273042329616L,
				-27273042329616L,
				0L,
				-27273042329625L,
				-27273042329616L,
				-27273042329611L,
				-27273042329616L,
				-27273042329616L,
				-27273042329625L,
				-27273042329625L,
				-27273042329608L,
				-27273042329614L,
				-27273042329614L,
				-27273042329614L,
				-27273042329626L,
				-27273042329625L
			}, 0L, 0L, CodeKind.Norm, true, true)
		};
		return new AnimationEffectTables(adjustValueList, guideList, pathList, connectorList, listPath, new AnimationEffectTables.AdjustGuide(-27273042329622L, -27273042329620L), new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329624L));
	}
}
