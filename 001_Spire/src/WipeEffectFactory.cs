/*
 * Returns a new AnimationEffectTables made of five multiply-divide terms, four adjust records and
 * one track, with no shape adjusts and no block entries. It has the same layout as the fly
 * effect's tables, but with different ratios, guides and a longer path.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class WipeEffectFactory
{
		public static AnimationEffectTables CreateWipeEffect()
		{
			ShapeAdjust[] array = new ShapeAdjust[0];
			// Only the first term is unflipped and uses 4:5; the flipped ones use 3:4, 1:2, 1:4
			// and 1:5.
			FormulaTerm[] array2 = new FormulaTerm[5]
			{
				new FormulaTerm(AnimationEffectCollection.b("仵丷䧹启嫻怽", 16), EffectKind.MultiplyDivide, -27273042329602L, 4L, 5L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("仵丷䧹启嫻怽", 16), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("仵丷䧹启嫻怽", 16), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("仵丷䧹启嫻怽", 16), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("仵丷䧹启嫻怽", 16), EffectKind.MultiplyDivide, -27273042329602L, 1L, 5L, flipH: true)
			};
			// As in the fly effect's records, the last record has 0 as its third value.
			AnimationEffectTables.AdjustRecord[] obj = new AnimationEffectTables.AdjustRecord[4]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329614L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329615L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			};
			// The twelve coordinates, all between 0 and 10, go with one Line, five LineTo steps
			// and End; 10 is also the value of both arguments after the list.
			AnimationTrack[] obj2 = new AnimationTrack[1]
			{
				new AnimationTrack(new ConnectorType[7]
				{
					ConnectorType.Line,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.End
				}, new long[12]
				{
					0L,
					5L,
					2L,
					0L,
					8L,
					0L,
					10L,
					5L,
					8L,
					10L,
					2L,
					10L
				}, 10L, 10L, CodeKind.mirrorY, fill: true, stroke: true)
			};
			return new AnimationEffectTables(array, array2, obj, null, obj2, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329611L));
		}
}
