/*
 * Returns a new AnimationEffectTables for a single-path effect: no shape adjusts, five
 * multiply-divide terms, four adjust records, no block entries and one filled and stroked track.
 * Each call builds fresh arrays from literals, so callers may change the result without affecting
 * later calls.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class FlyEffectFactory
{
		public static AnimationEffectTables CreateFlyEffect()
		{
			// This is an empty array rather than null, unlike the block entries, which are passed
			// as null at the return.
			ShapeAdjust[] array = new ShapeAdjust[0];
			// Only the first term is unflipped and uses 3:4; the other four are flipped and use
			// 3:4, 1:4, 1:2 and 1:4.
			FormulaTerm[] array2 = new FormulaTerm[5]
			{
				new FormulaTerm(AnimationEffectCollection.b("仈丆䦊唌夎姐", 8), EffectKind.MultiplyDivide, -27273042329602L, 3L, 4L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("仈丆䦊唌夎姐", 8), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("仈丆䦊唌夎姐", 8), EffectKind.MultiplyDivide, -27273042329602L, 1L, 4L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("仈丆䦊唌夎姐", 8), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("仈丆䦊唌夎姐", 8), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, flipH: true)
			};
			AnimationEffectTables.AdjustRecord[] obj = new AnimationEffectTables.AdjustRecord[4]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L),
				new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329607L, -27273042329615L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329616L),
				new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329607L, 0L)
			};
			// The six coordinates are small literals between 0 and 2, the same bound as the two 2L
			// arguments that follow them.
			AnimationTrack[] obj2 = new AnimationTrack[1]
			{
				new AnimationTrack(new ConnectorType[4]
				{
					ConnectorType.Line,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.End
				}, new long[6]
				{
					0L,
					0L,
					2L,
					0L,
					1L,
					2L
				}, 2L, 2L, CodeKind.mirrorY, fill: true, stroke: true)
			};
			return new AnimationEffectTables(array, array2, obj, null, obj2, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329607L));
		}
}
