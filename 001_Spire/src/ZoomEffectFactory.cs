/*
 * Returns a new AnimationEffectTables with one shape adjust starting at 50000, one multiply-divide
 * term, one block entry and one track of four straight connectors. It passes null for the adjust
 * records.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ZoomEffectFactory
{
		public static AnimationEffectTables CreateZoomEffect()
		{
			ShapeAdjust[] array = new ShapeAdjust[1];
			array[0] = new ShapeAdjust(AnimationEffectCollection.b("伏丆䧔啖嫘定", 14), 50000L);
			ShapeAdjust[] array2 = array;
			FormulaTerm[] array3 = new FormulaTerm[1]
			{
				new FormulaTerm(AnimationEffectCollection.b("伏丆䧔啖嫘定", 14), EffectKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, flipH: false)
			};
			// The block entry bounds one slot by -2147483647 and 2147483647 and leaves three slots
			// at long.MaxValue.
			AnimationEffectTables.BlockEntry[] array5 = new AnimationEffectTables.BlockEntry[1]
			{
				new AnimationEffectTables.BlockEntry(pinSwapped: false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
			};
			// Like the entrance effect's second track, this connector list has no End entry; its
			// eight coordinates reuse four constants in pairs.
			AnimationTrack[] array7 = new AnimationTrack[1]
			{
				new AnimationTrack(new ConnectorType[4]
				{
					ConnectorType.Line,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo
				}, new long[8]
				{
					-27273042329608L,
					-27273042329609L,
					-27273042329612L,
					-27273042329609L,
					-27273042329612L,
					-27273042329611L,
					-27273042329610L,
					-27273042329611L
				}, 0L, 0L, CodeKind.noFill, fill: true, stroke: true)
			};
			return new AnimationEffectTables(array2, array3, null, array5, array7, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
		}
}
