/*
 * Builds a fixed AnimationEffectTables from literal data: no shape adjust values, seven formula
 * terms, four adjust records, no block entries and a single closed track of lines and arcs on a
 * 21600 by 21600 extent. It ends with two guides. Each call returns newly allocated tables.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Stream = System.IO.Stream;
using Spire.Presentation;
using Color = System.Drawing.Color;

namespace Spire.Presentation
{
	internal class ExitEffectPreset2
	{
		/// <summary>
		/// The tables depend on the literals below and on the names that
		/// AnimationEffectCollection.b returns for key 8.
		/// </summary>
		public static AnimationEffectTables CreateExitEffect()
		{
			int key = 8;
			// The first four terms come in pairs that add up to the track extent: 1018 + 20582 =
			// 21600 and 3163 + 18437 = 21600. The track's 14 values split as 2 for MoveTo, 2 for
			// each LineTo and 4 for each ArcTo. It starts at (3475,0), then runs to (18125,0).
			// Each ArcTo carries the literals 3475 and 10800 followed by two references. Between
			// the two arcs there is a line to (3475,21600).
			return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], new FormulaTerm[]
			{
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1018L, 21600L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 20582L, 21600L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 3163L, 21600L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 18437L, 21600L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			}, new AnimationEffectTables.AdjustRecord[]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329616L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329617L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329618L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			}, null, new AnimationTrack[]
			{
				new AnimationTrack(new ConnectorType[]
				{
					ConnectorType.MoveTo,
					ConnectorType.LineTo,
					ConnectorType.ArcTo,
					ConnectorType.LineTo,
					ConnectorType.ArcTo,
					ConnectorType.Close
				}, new long[]
				{
					3475L,
					0L,
					18125L,
					0L,
					3475L,
					10800L,
					-27273042329616L,
					-27273042329617L,
					3475L,
					21600L,
					3475L,
					10800L,
					-27273042329618L,
					-27273042329617L
				}, 21600L, 21600L, CodeKind.Normal, true, true)
			}, new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329614L), new AnimationEffectTables.AdjustGuide(-27273042329613L, -27273042329615L));
		}
	}
}
