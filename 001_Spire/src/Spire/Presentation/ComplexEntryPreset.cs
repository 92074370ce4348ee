/*
 * Builds a fixed AnimationEffectTables from literal data: one shape adjust value, a long list of
 * formula terms, four adjust records, one block entry and one track made of two arcs, followed by
 * two closing guides. The block entry repeats the reference and bounds of the first formula term,
 * which is a Pin term. Both must be edited together to stay matched. Each call allocates new
 * tables, and there is no state shared between calls.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Spire.Presentation.Collections;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.Animation;

using Color = System.Drawing.Color;

namespace Spire.Presentation
{
	/// <summary>
	/// Holds a single static factory and no fields, so there is nothing to construct or initialise
	/// first.
	/// </summary>
	internal class ComplexEntryPreset
	{
		/// <summary>
		/// Every argument is a literal or a name from AnimationEffectCollection.b. Changing any
		/// value changes only the tables this method returns. The term list mixes several kinds:
		/// Pin, MultiplyDivide and AddSubtract, plus one SquareRoot and two ArcTan terms. Kinds
		/// that need fewer operands leave their trailing slots at 0L. One AddSubtract term uses the
		/// literal 21600000L where the other terms use references.
		/// </summary>
		public static AnimationEffectTables CreateComplexEntry()
		{
			// This key is passed to every AnimationEffectCollection.b call in this method. It
			// differs from the keys used by the other presets.
			int key = 15;
			// The adjust default of 50000 falls within the Pin term's bounds, 0 to 87500. The
			// BlockEntry repeats that reference and range as its first triple, (27273042316901, 0,
			// 87500), and fills its second triple with long.MaxValue. The simple entry preset
			// places its pinned triple in the second slot instead. The track has one MoveTo, two
			// ArcTo and a Close, with ten values: 2 for MoveTo and 4 for each ArcTo. Its extents
			// are 0,0, not 1,1 as in the blank preset. Only the last four formula terms pass true
			// as their final flag.
			return new AnimationEffectTables(new ShapeAdjust[]
			{
				new ShapeAdjust(AnimationEffectCollection.b("", key), 50000)
			}, new FormulaTerm[]
			{
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 87500L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, -27273042329602L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329604L, 0L, -27273042329613L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, -27273042329613L, -27273042329615L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329604L, -27273042329615L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329617L, 2L, 1L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329618L, 0L, -27273042329616L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329619L, 0L, -27273042329613L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329620L, -27273042329602L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329619L, 1L, 2L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329622L, 0L, -27273042329613L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329623L, -27273042329646L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329624L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, 9598L, 32768L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329627L, -27273042329602L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329604L, 0L, -27273042329627L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329604L, 1L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329629L, -27273042329629L, 1L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329630L, 0L, -27273042329631L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SquareRoot, -27273042329632L, 0L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329633L, -27273042329646L, -27273042329604L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329634L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329634L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329621L, 0L, -27273042329614L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329637L, 1L, 2L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329614L, -27273042329638L, -27273042329602L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329639L, -1L, 1L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329646L, -1L, 1L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.ArcTan, -27273042329640L, -27273042329641L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.ArcTan, -27273042329640L, -27273042329646L, 0L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329643L, 0L, 21600000L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329644L, 0L, -27273042329642L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			}, new AnimationEffectTables.AdjustRecord[]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329609L, -27273042329647L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329648L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, -27273042329649L),
				new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329607L, 0L)
			}, new AnimationEffectTables.BlockEntry[]
			{
				new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 87500L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329614L, -27273042329607L)
			}, new AnimationTrack[]
			{
				new AnimationTrack(new ConnectorType[]
				{
					ConnectorType.MoveTo,
					ConnectorType.ArcTo,
					ConnectorType.ArcTo,
					ConnectorType.Close
				}, new long[]
				{
					-27273042329610L,
					-27273042329611L,
					-27273042329602L,
					-27273042329646L,
					-27273042329649L,
					-27273042329648L,
					-27273042329638L,
					-27273042329624L,
					-27273042329642L,
					-27273042329645L
				}, 0L, 0L, CodeKind.Normal, true, true)
			}, new AnimationEffectTables.AdjustGuide(-27273042329628L, -27273042329635L), new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329636L));
		}
	}
}
