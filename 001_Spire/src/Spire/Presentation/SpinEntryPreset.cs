/*
 * Builds a fixed AnimationEffectTables from literal data: four shape adjust values, a list of
 * formula terms with four Pin steps, four adjust records, four block entries and a closed
 * eleven-point track. It ends with two guides. Each Pin term pairs with one block entry through a
 * shared positive reference, 27273042316901 to 27273042316904. If either side is edited, the other
 * must follow. Each call allocates new tables.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	/// <summary>
	/// Holds only the static factory below and has no fields.
	/// </summary>
	internal class SpinEntryPreset
	{
		/// <summary>
		/// The result depends only on the literals below and on the names that
		/// AnimationEffectCollection.b returns for key 19. The four ShapeAdjust defaults are 25000,
		/// 25000, 25000 and 64977. Unlike the simple and complex presets, the Pin terms here take
		/// their upper bounds from references rather than literals such as 50000 or 87500.
		/// </summary>
		public static AnimationEffectTables CreateSpinEntry()
		{
			// The key is used for every term name in this method.
			int key = 19;
			// Each BlockEntry repeats one Pin term's reference, its lower bound 0 and its upper
			// bound. For example, Pin(0, 27273042316901, -27273042329614) reappears as the triple
			// (27273042316901, 0, -27273042329614). The entries for 901 and 902 put that triple
			// second and fill the first with long.MaxValue. The entries for 903 and 904 do the
			// opposite. Among the terms are literals 100000 and 200000 and one AddDivide with 2.
			// The track has MoveTo, ten LineTo and Close, which is 11 points and 22 reference
			// values.
			return new AnimationEffectTables(new ShapeAdjust[]
			{
				new ShapeAdjust(AnimationEffectCollection.b("", key), 25000),
				new ShapeAdjust(AnimationEffectCollection.b("", key), 25000),
				new ShapeAdjust(AnimationEffectCollection.b("", key), 25000),
				new ShapeAdjust(AnimationEffectCollection.b("", key), 64977)
			}, new FormulaTerm[]
			{
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, 2L, 1L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, -27273042329614L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316903L, -27273042329616L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329617L, -27273042329604L, -27273042329602L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 100000L, 0L, -27273042329618L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316904L, -27273042329619L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329615L, 200000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329621L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329622L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329621L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329617L, 100000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329620L, 100000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329628L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329629L, -27273042329610L, 2L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			}, new AnimationEffectTables.AdjustRecord[]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329630L, -27273042329609L, -27273042329631L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329632L),
				new AnimationEffectTables.AdjustRecord(-27273042329630L, -27273042329611L, -27273042329633L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			}, new AnimationEffectTables.BlockEntry[]
			{
				new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329614L, -27273042329627L, -27273042329624L),
				new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, 0L, -27273042329612L, -27273042329608L, -27273042329623L),
				new AnimationEffectTables.BlockEntry(false, 27273042316903L, 0L, -27273042329616L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329627L, -27273042329609L),
				new AnimationEffectTables.BlockEntry(false, 27273042316904L, 0L, -27273042329619L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329629L, -27273042329611L)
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
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.Close
				}, new long[]
				{
					-27273042329608L,
					-27273042329607L,
					-27273042329627L,
					-27273042329623L,
					-27273042329627L,
					-27273042329624L,
					-27273042329629L,
					-27273042329624L,
					-27273042329629L,
					-27273042329609L,
					-27273042329610L,
					-27273042329609L,
					-27273042329610L,
					-27273042329611L,
					-27273042329629L,
					-27273042329611L,
					-27273042329629L,
					-27273042329625L,
					-27273042329627L,
					-27273042329625L,
					-27273042329627L,
					-27273042329626L
				}, 0L, 0L, CodeKind.Normal, true, true)
			}, new AnimationEffectTables.AdjustGuide(-27273042329629L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
		}
	}
}
