/*
 * Builds one fixed AnimationEffectTables preset from literal data: two adjust values, four formula
 * terms, two block entries, one five-point track and two adjust guides. The long values that are
 * not 50000, a small divisor or an Int32 or Int64 bound lie just below FormulaTerm.MinSentinel or
 * just above MaxSentinel. These are the same operand slots that FormulaTerm.Parse fills with
 * AnimationEffectTables.ParseReference results. Every call constructs and returns a new instance.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class AnimationFactory2
{
	public static AnimationEffectTables Create()
	{
		int key = 17;
		ShapeAdjust[] array = new ShapeAdjust[2];
		// Both adjusts use the identical name string and the same default of 50000.
		array[0] = new ShapeAdjust(AnimationEffectCollection.b("ࡑࡣࡷࡲࡲࡣࡣࡩ࡯ࡿࡉࡹࡥࡵࠧࡠ", key), 50000L);
		array[1] = new ShapeAdjust(AnimationEffectCollection.b("ࡑࡣࡷࡲࡲࡣࡣࡩ࡯ࡿࡉࡹࡥࡵࠧࡠ", key), 50000L);
		ShapeAdjust[] adjusts = array;
		// Each term uses the six-argument constructor, so the final false goes to IsOptional; for
		// example, -27273042329602 is MinSentinel minus 2 and 27273042316901 is MaxSentinel plus
		// 1.
		FormulaTerm[] array2 = new FormulaTerm[4]
		{
			new FormulaTerm(AnimationEffectCollection.b("ࡑࡣ࡯ࡰࡰࡣࡣࡩ࡯ࡿࡴ࠷ࠫࡠ", key), EffectKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("ࡑࡣ࡯ࡰࡰࡣࡣࡩ࡯ࡿࡨࡐࡱࡱࡤ࡛࡜ࡤࡅࡩࠧࡠ", key), EffectKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
			new FormulaTerm(AnimationEffectCollection.b("ࡑࡣ࡯ࡰࡰࡣࡣࡩ࡯ࡿࡳ࠶࠵ࡠ×ࡠ", key), EffectKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("ࡑࡣ࡯ࡰࡰࡣࡣࡩ࡯ࡿࡉࡹࡥࡵࡀࡑࡳ࠶࠵ࡠࡣࡷࠫࡠ", key), EffectKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
		};
		FormulaTerm[] array3 = array2;
		AnimationEffectTables.BlockEntry[] array4 = new AnimationEffectTables.BlockEntry[2];
		// Each entry fills one triple with a reference value and the Int32 range of -2147483647 to
		// 2147483647, and leaves the other triple at long.MaxValue; the second entry mirrors the
		// first.
		array4[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L);
		array4[1] = new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L);
		AnimationEffectTables.BlockEntry[] array5 = array4;
		AnimationTrack[] array6 = new AnimationTrack[1];
		// The five connector types pair in order with the ten longs, two values per connector.
		array6[0] = new AnimationTrack(new ConnectorType[5]
		{
			ConnectorType.MoveTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo
		}, new long[10]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329612L,
			-27273042329609L,
			-27273042329612L,
			-27273042329614L,
			-27273042329610L,
			-27273042329614L,
			-27273042329610L,
			-27273042329611L
		}, 0L, 0L, CodeKind.None, true, true);
		// The first guide reuses the track's starting pair and the second guide its final pair;
		// the third table argument is passed as null.
		return new AnimationEffectTables(adjusts, array3, null, array5, array6, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
	}
}
