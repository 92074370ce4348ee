/*
 * Builds one fixed geometry description as a new AnimationEffectTables instance, filled entirely
 * from literal tables: named adjust defaults, formula terms, adjust records, block entries, a
 * single track and two adjust guides. Nothing is read or cached, and every call constructs fresh
 * arrays, so separate calls never share table instances. The long operands mix small plain
 * constants with large signed values. Their meaning is left to AnimationEffectTables and the code
 * that evaluates it, so entries should keep their current order and counts.
 */
using System.Windows.Forms;
using Spire.Presentation;

/// <summary>
/// Holds no state and exposes only the static builder below.
/// </summary>
internal class AlternatePresetGeometryFactory
{
	/// <summary>
	/// Static and side-effect free. The arguments go positionally to the AnimationEffectTables
	/// constructor: adjusts, formula terms, adjust records, block entries, tracks, then the two
	/// guides, so their order must match that constructor.
	/// </summary>
	public static AnimationEffectTables BuildAlternateGeometry()
	{
		// The two adjusts default to 25000 and 16667. Of the 31 terms, only the last five pass
		// true as a sixth argument, and the names il, ir and ib each appear twice. The first block
		// entry puts long.MaxValue in its first three bound fields and the second puts it in its
		// last three. The track pairs eight connector types with eighteen values, and its last two
		// values repeat its first two.
		return new AnimationEffectTables(new ShapeAdjust[2]
		{
			new ShapeAdjust("adj1", 25000L),
			new ShapeAdjust("adj2", 16667L)
		}, new FormulaTerm[31]
		{
			new FormulaTerm("w", (EffectKind)11, 1L, 27273042316901L, 75000L),
			new FormulaTerm("h", (EffectKind)0, 70000L, -27273042329602L, -27273042329604L),
			new FormulaTerm("il", (EffectKind)11, 0L, 27273042316902L, -27273042329613L),
			new FormulaTerm("ir", (EffectKind)0, -27273042329603L, -27273042329612L, 100000L),
			new FormulaTerm("ib", (EffectKind)0, -27273042329604L, -27273042329614L, 100000L),
			new FormulaTerm("sx", (EffectKind)1, -27273042329610L, 0L, -27273042329616L),
			new FormulaTerm("sy", (EffectKind)1, -27273042329609L, -27273042329637L, 0L),
			new FormulaTerm("sw", (EffectKind)0, -27273042329638L, 1L, 14L),
			new FormulaTerm("sh", (EffectKind)15, -27273042329637L, -27273042329619L, 0L),
			new FormulaTerm("cx", (EffectKind)1, -27273042329617L, 0L, -27273042329620L),
			new FormulaTerm("cy", (EffectKind)15, -27273042329615L, -27273042329619L, 0L),
			new FormulaTerm("cp", (EffectKind)1, -27273042329618L, -27273042329615L, 0L),
			new FormulaTerm("x2l", (EffectKind)1, -27273042329617L, -27273042329622L, 0L),
			new FormulaTerm("x3l", (EffectKind)1, -27273042329624L, -27273042329620L, 0L),
			new FormulaTerm("x3r", (EffectKind)1, -27273042329623L, -27273042329637L, 0L),
			new FormulaTerm("x2r", (EffectKind)1, -27273042329626L, 0L, -27273042329609L),
			new FormulaTerm("yh", (EffectKind)0, -27273042329627L, 1L, 2L),
			new FormulaTerm("th", (EffectKind)0, -27273042329603L, 1L, 20L),
			new FormulaTerm("tw", (EffectKind)1, -27273042329609L, -27273042329628L, -27273042329629L),
			new FormulaTerm("r", (EffectKind)0, -27273042329639L, 1L, 1L),
			new FormulaTerm("rO", (EffectKind)1, -27273042329639L, -27273042329631L, 0L),
			new FormulaTerm("ct", (EffectKind)16, -27273042329640L, 0L, 0L),
			new FormulaTerm("wd2", (EffectKind)0, -27273042329639L, 1L, 2L),
			new FormulaTerm("hd2", (EffectKind)1, -27273042329623L, -27273042329634L, 0L),
			new FormulaTerm("cd", (EffectKind)16, -27273042329641L, 0L, 0L),
			new FormulaTerm("t", (EffectKind)0, -27273042329604L, 1L, 8L, true),
			new FormulaTerm("l", (EffectKind)0, -27273042329601L, 1L, 4L, true),
			new FormulaTerm("it", (EffectKind)0, -27273042329603L, 1L, 6L, true),
			new FormulaTerm("il", (EffectKind)0, -27273042329602L, 1L, 6L, true),
			new FormulaTerm("ir", (EffectKind)0, -27273042329602L, 1L, 4L, true),
			new FormulaTerm("ib", (EffectKind)0, -27273042329601L, 3L, 4L, true)
		}, new AnimationEffectTables.AdjustRecord[4]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329611L, -27273042329638L),
			new AnimationEffectTables.AdjustRecord(-27273042329621L, -27273042329609L, -27273042329642L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329630L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329625L, -27273042329626L, -27273042329638L)
		}, new AnimationEffectTables.BlockEntry[2]
		{
			new AnimationEffectTables.BlockEntry(stretch: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 1L, 75000L, -27273042329624L, -27273042329623L),
			new AnimationEffectTables.BlockEntry(stretch: false, 27273042316902L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329617L, -27273042329618L)
		}, new AnimationTrack[1]
		{
			new AnimationTrack(new ConnectorType[8]
			{
				(ConnectorType)1,
				(ConnectorType)4,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)4,
				(ConnectorType)0
			}, new long[18]
			{
				-27273042329608L,
				-27273042329611L,
				-27273042329633L,
				-27273042329632L,
				-27273042329617L,
				-27273042329618L,
				-27273042329621L,
				-27273042329609L,
				-27273042329610L,
				-27273042329630L,
				-27273042329625L,
				-27273042329626L,
				-27273042329624L,
				-27273042329623L,
				-27273042329636L,
				-27273042329635L,
				-27273042329608L,
				-27273042329611L
			}, 0L, 0L, (CodeKind)1, plusXMinusY: true, pv: true)
		}, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
	}
}
