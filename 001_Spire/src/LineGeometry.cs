/*
 * Builds a new AnimationEffectTables for the fly timing from two formula terms, two adjust records
 * and one two-command track. The adjust array is empty, and the block list and both adjust guides
 * are null.
 */
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Collections;

internal class LineGeometry
{
	public static AnimationEffectTables CreateFlyTiming()
	{
		int num = 10;
		FormulaTerm[] guideList = new FormulaTerm[]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		AnimationEffectTables.AdjustRecord[] pathList = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329609L, -27273042329612L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, -27273042329613L)
		};
		// MoveTo and LineTo take two longs each, four in all. These four are, in order, the first
		// two values of the two adjust records.
		AnimationTrack[] listPath = new AnimationTrack[]
		{
			new AnimationTrack(new ConnectorType[]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo
			}, new long[]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, CodeKind.Norm, true, true)
		};
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], guideList, pathList, null, listPath, null, null);
	}
}
