/*
 * Builds, on each call, a fresh AnimationEffectTables from literal tables only: one shape adjust,
 * twelve formula terms, three adjust records, one block entry, two tracks and two adjust guides.
 * Nothing is read from input, so every call returns equal but separate arrays. The two tracks
 * share the same twelve coordinate values but differ in connector list, code kind and fill and
 * stroke flags. The track array is allocated with an empty second slot, which is filled just
 * before the return.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class EntranceEffectFactory
{
		public static AnimationEffectTables CreateEntranceEffect()
		{
			ShapeAdjust[] array = new ShapeAdjust[1];
			// The only adjust starts at 8333, and every formula term below passes the same name
			// argument as this adjust.
			array[0] = new ShapeAdjust(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), 8333L);
			ShapeAdjust[] array2 = array;
			// Term order is kept as written; the final three are the only flipped terms and pair
			// one operand with the ratios 1:4, 1:2 and 3:4.
			FormulaTerm[] array3 = new FormulaTerm[12]
			{
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.Pin, 0L, 27273042316901L, -27273042329612L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.Cosine, -27273042329602L, 2700000L, 0L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.Sine, -27273042329614L, 2700000L, 0L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, flipH: false),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, flipH: true),
				new FormulaTerm(AnimationEffectCollection.b("伂丄䧆啈嫊宬", 14), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, flipH: true)
			};
			AnimationEffectTables.AdjustRecord[] array5 = new AnimationEffectTables.AdjustRecord[3]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329609L, -27273042329621L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329622L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, -27273042329623L)
			};
			AnimationEffectTables.BlockEntry[] array7 = new AnimationEffectTables.BlockEntry[1]
			{
				new AnimationEffectTables.BlockEntry(pinSwapped: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
			};
			// The first track ends its connector list with End, uses mirrorY, and has fill and
			// stroke both set to false.
			AnimationTrack[] obj = new AnimationTrack[2]
			{
				new AnimationTrack(new ConnectorType[5]
				{
					ConnectorType.Line, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.End
				}, new long[12]
				{
					-27273042329610L,
					-27273042329611L,
					-27273042329602L,
					-27273042329614L,
					-27273042329621L,
					-27273042329621L,
					-27273042329608L,
					-27273042329614L,
					-27273042329602L,
					-27273042329614L,
					-27273042329622L,
					-27273042329621L
				}, 0L, 0L, CodeKind.mirrorY, fill: false, stroke: false),
				null
			};
			// The second track's connector and coordinate lists are built separately; the
			// coordinates repeat the first track's twelve values exactly, while the connector list
			// has no trailing End.
			ConnectorType[] obj2 = new ConnectorType[4]
			{
				ConnectorType.Line,
				ConnectorType.ArcTo,
				ConnectorType.LineTo,
				ConnectorType.ArcTo
			};
			long[] array9 = new long[12]
			{
				-27273042329610L,
				-27273042329611L,
				-27273042329602L,
				-27273042329614L,
				-27273042329621L,
				-27273042329621L,
				-27273042329608L,
				-27273042329614L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L
			};
			AnimationTrack[] array11 = obj;
			// array11 is the same array as obj, so this write fills the null slot of the array
			// that is returned; without it the returned tables would hold a null second track.
			array11[1] = new AnimationTrack(obj2, array9, 0L, 0L, CodeKind.noFill, fill: true, stroke: true);
			// Arguments go in the order adjusts, terms, adjust records, block entries, tracks,
			// then the two guides.
			return new AnimationEffectTables(array2, array3, array5, array7, obj, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329619L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329620L));
		}
}
