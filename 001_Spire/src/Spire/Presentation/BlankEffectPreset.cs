/*
 * Builds a fixed AnimationEffectTables from literal data: no shape adjust values, a short list of
 * formula terms, four adjust records, no block entries, three tracks and two closing guides.
 * Nothing is cached, so each call returns a newly allocated set of tables.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Color = System.Drawing.Color;
using Spire.Presentation.Diagrams;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
namespace Spire.Presentation
{
	internal class BlankEffectPreset
	{
		/// <summary>
		/// The only input is the local key that is passed to AnimationEffectCollection.b for every
		/// formula term name.
		/// </summary>
		public static AnimationEffectTables CreateBlankEffect()
		{
			// This key is shared by all five name lookups below. The other presets use their own
			// keys: 15, 8, 1 and 19.
			int key = 4;
			// The first track's eight values match its four point commands, and Close takes none.
			// Read as pairs, they give (0,0), (1,0), (1,1) and (0,1) against the 1 by 1 extent
			// that follows. The second track draws two separate strokes, 1,0 to 1,8 and 7,0 to
			// 7,8, because each stroke starts with its own MoveTo. The third track uses the first
			// track's points with CodeKind.None and both flags true. The null fills the slot where
			// other presets pass BlockEntry rows.
			return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], new FormulaTerm[]
			{
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 7L, 8L, false),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1L, 8L, true)
			}, new AnimationEffectTables.AdjustRecord[]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329614L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329615L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			}, null, new AnimationTrack[]
			{
				new AnimationTrack(new ConnectorType[]
				{
					ConnectorType.MoveTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.Close
				}, new long[]
				{
					0L,
					0L,
					1L,
					0L,
					1L,
					1L,
					0L,
					1L
				}, 1L, 1L, CodeKind.Normal, false, false),
				new AnimationTrack(new ConnectorType[]
				{
					ConnectorType.MoveTo,
					ConnectorType.LineTo,
					ConnectorType.MoveTo,
					ConnectorType.LineTo
				}, new long[]
				{
					1L,
					0L,
					1L,
					8L,
					7L,
					0L,
					7L,
					8L
				}, 8L, 8L, CodeKind.None, true, false),
				new AnimationTrack(new ConnectorType[]
				{
					ConnectorType.MoveTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.LineTo,
					ConnectorType.Close
				}, new long[]
				{
					0L,
					0L,
					1L,
					0L,
					1L,
					1L,
					0L,
					1L
				}, 1L, 1L, CodeKind.None, true, true)
			}, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329611L));
		}
	}
}
