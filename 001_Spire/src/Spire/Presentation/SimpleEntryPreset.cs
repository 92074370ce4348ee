/*
 * Builds a fixed AnimationEffectTables from literal data: one shape adjust value, a Pin-bounded
 * list of formula terms that includes Cosine and Sine steps, four adjust records, one block entry
 * and a closed eight-point track. It ends with two guides. The Pin term and the block entry carry
 * the same reference and range, so changing one without the other leaves them out of step. Each
 * call allocates new tables.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	/// <summary>
	/// Holds only the static factory below and keeps no state.
	/// </summary>
	internal class SimpleEntryPreset
	{
		/// <summary>
		/// Every value below is fixed, except the names that AnimationEffectCollection.b produces
		/// from key 1.
		/// </summary>
		public static AnimationEffectTables CreateSimpleEntry()
		{
			// This key is shared by every name lookup in the method.
			int key = 1;
			// The default adjust of 12500 lies inside the Pin bounds, 0 to 50000. The BlockEntry
			// keeps its first triple at long.MaxValue and repeats the Pin data as its second
			// triple, (27273042316901, 0, 50000). The Cosine and Sine terms both use the literal
			// 2700000. The track has MoveTo, seven LineTo and Close, which is 8 points and 16
			// values. Every coordinate is a reference rather than a literal, and the extents are
			// 0,0. The last five terms pass true as their final flag.
			return new AnimationEffectTables(new ShapeAdjust[]
			{
				new ShapeAdjust(AnimationEffectCollection.b("", key), 12500)
			}, new FormulaTerm[]
			{
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329622L, -27273042329612L, 50000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329623L, -27273042329612L, 50000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cosine, -27273042329613L, 2700000L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sine, -27273042329614L, 2700000L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329616L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329616L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329614L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			}, new AnimationEffectTables.AdjustRecord[]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329624L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329625L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329626L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			}, new AnimationEffectTables.BlockEntry[]
			{
				new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329621L)
			}, new AnimationTrack[]
			{
				new AnimationTrack(new ConnectorType[]
				{
					ConnectorType.MoveTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.Close
				}, new long[]
				{
					-27273042329608L,
					-27273042329607L,
					-27273042329617L,
					-27273042329619L,
					-27273042329606L,
					-27273042329609L,
					-27273042329618L,
					-27273042329619L,
					-27273042329610L,
					-27273042329607L,
					-27273042329618L,
					-27273042329620L,
					-27273042329606L,
					-27273042329611L,
					-27273042329617L,
					-27273042329620L
				}, 0L, 0L, CodeKind.Normal, true, true)
			}, new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329619L), new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329620L));
		}
	}
}
