/*
 * Builds one fixed geometry description as a new AnimationEffectTables instance, assembled only
 * from literal tables: three named adjust defaults, 41 formula terms, five adjust records, one
 * block entry, one track and two adjust guides. Each call allocates new arrays and reads no
 * outside state, so results from separate calls share no table instances. Most operands are large
 * signed values whose meaning is left to AnimationEffectTables and the code that evaluates it, so
 * the order and count of each table should stay as they are.
 */
using System.Windows.Forms;
using Spire.Presentation;

/// <summary>
/// Carries no fields; it only hosts the static builder.
/// </summary>
internal class PresetGeometryFactory
{
	/// <summary>
	/// Static and stateless. The constructor arguments are positional (adjusts, terms, records,
	/// block entries, tracks, then two guides), so any reordering must match the
	/// AnimationEffectTables constructor signature.
	/// </summary>
	public static AnimationEffectTables BuildGeometry()
	{
		// The adjust defaults are -20833, 62500 and 16667, so the first default is negative. Among
		// the terms, only dh, dw and bhw pass true as a sixth argument, and the name b2 occurs
		// twice. The fourth adjust record passes 0 as its third value. The single block entry
		// bounds both of its axes with -2147483647 and int.MaxValue, a symmetric 32-bit range,
		// whereas the alternate factory uses long.MaxValue. The track starts with connector type 1
		// and ends with 0. Between them, type 3 appears four times: the first three are each
		// followed by four type-2 entries and the last by three. It pairs these 21 types with 48
		// values, one of which is 0. The first guide passes the same value twice.
		return new AnimationEffectTables(new ShapeAdjust[3]
		{
			new ShapeAdjust("adj1", -20833L),
			new ShapeAdjust("adj2", 62500L),
			new ShapeAdjust("adj3", 16667L)
		}, new FormulaTerm[41]
		{
			new FormulaTerm("w", (EffectKind)0, -27273042329602L, 27273042316901L, 100000L),
			new FormulaTerm("h", (EffectKind)0, -27273042329603L, 27273042316902L, 100000L),
			new FormulaTerm("il", (EffectKind)1, -27273042329606L, -27273042329612L, 0L),
			new FormulaTerm("ir", (EffectKind)1, -27273042329607L, -27273042329613L, 0L),
			new FormulaTerm("it", (EffectKind)0, -27273042329612L, -27273042329603L, -27273042329602L),
			new FormulaTerm("ib", (EffectKind)4, -27273042329613L, 0L, 0L),
			new FormulaTerm("x1", (EffectKind)4, -27273042329616L, 0L, 0L),
			new FormulaTerm("lx", (EffectKind)1, -27273042329617L, 0L, -27273042329618L),
			new FormulaTerm("t1", (EffectKind)3, -27273042329612L, 7L, 2L),
			new FormulaTerm("t2", (EffectKind)3, -27273042329612L, 10L, 5L),
			new FormulaTerm("tslope", (EffectKind)0, -27273042329602L, -27273042329620L, 12L),
			new FormulaTerm("b2", (EffectKind)0, -27273042329602L, -27273042329621L, 12L),
			new FormulaTerm("b1", (EffectKind)3, -27273042329613L, 7L, 2L),
			new FormulaTerm("b2", (EffectKind)3, -27273042329613L, 10L, 5L),
			new FormulaTerm("bslope", (EffectKind)0, -27273042329603L, -27273042329624L, 12L),
			new FormulaTerm("rb", (EffectKind)0, -27273042329603L, -27273042329625L, 12L),
			new FormulaTerm("rx1", (EffectKind)3, -27273042329612L, -27273042329608L, -27273042329614L),
			new FormulaTerm("rx2", (EffectKind)3, -27273042329619L, -27273042329608L, -27273042329628L),
			new FormulaTerm("rx3", (EffectKind)3, -27273042329613L, -27273042329622L, -27273042329614L),
			new FormulaTerm("rx4", (EffectKind)3, -27273042329619L, -27273042329630L, -27273042329622L),
			new FormulaTerm("ry1", (EffectKind)3, -27273042329612L, -27273042329614L, -27273042329610L),
			new FormulaTerm("ry2", (EffectKind)3, -27273042329619L, -27273042329610L, -27273042329632L),
			new FormulaTerm("ry3", (EffectKind)3, -27273042329613L, -27273042329614L, -27273042329622L),
			new FormulaTerm("ry4", (EffectKind)3, -27273042329619L, -27273042329634L, -27273042329622L),
			new FormulaTerm("lx1", (EffectKind)3, -27273042329612L, -27273042329626L, -27273042329615L),
			new FormulaTerm("ly1", (EffectKind)3, -27273042329619L, -27273042329626L, -27273042329636L),
			new FormulaTerm("lx2", (EffectKind)3, -27273042329613L, -27273042329609L, -27273042329615L),
			new FormulaTerm("ly2", (EffectKind)3, -27273042329619L, -27273042329638L, -27273042329609L),
			new FormulaTerm("lx3", (EffectKind)3, -27273042329612L, -27273042329615L, -27273042329626L),
			new FormulaTerm("ly3", (EffectKind)3, -27273042329619L, -27273042329626L, -27273042329640L),
			new FormulaTerm("lx4", (EffectKind)3, -27273042329613L, -27273042329615L, -27273042329611L),
			new FormulaTerm("ly4", (EffectKind)3, -27273042329619L, -27273042329642L, -27273042329611L),
			new FormulaTerm("cl", (EffectKind)0, -27273042329604L, 27273042316903L, 100000L),
			new FormulaTerm("b", (EffectKind)1, -27273042329610L, 0L, -27273042329644L),
			new FormulaTerm("r", (EffectKind)1, -27273042329611L, 0L, -27273042329644L),
			new FormulaTerm("cm", (EffectKind)0, -27273042329644L, 29289L, 100000L),
			new FormulaTerm("bcm", (EffectKind)1, -27273042329610L, 0L, -27273042329647L),
			new FormulaTerm("rcm", (EffectKind)1, -27273042329611L, 0L, -27273042329647L),
			new FormulaTerm("dh", (EffectKind)0, -27273042329601L, 3L, 4L, true),
			new FormulaTerm("dw", (EffectKind)0, -27273042329601L, 1L, 2L, true),
			new FormulaTerm("bhw", (EffectKind)0, -27273042329601L, 1L, 4L, true)
		}, new AnimationEffectTables.AdjustRecord[5]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329650L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329651L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329652L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329615L, -27273042329652L)
		}, new AnimationEffectTables.BlockEntry[1]
		{
			new AnimationEffectTables.BlockEntry(stretch: false, 27273042316901L, -2147483647L, int.MaxValue, 27273042316902L, -2147483647L, int.MaxValue, -27273042329614L, -27273042329615L)
		}, new AnimationTrack[1]
		{
			new AnimationTrack(new ConnectorType[21]
			{
				(ConnectorType)1,
				(ConnectorType)3,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)3,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)3,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)3,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)0
			}, new long[48]
			{
				-27273042329608L,
				-27273042329644L,
				-27273042329644L,
				-27273042329644L,
				-27273042329651L,
				-27273042329652L,
				-27273042329622L,
				-27273042329609L,
				-27273042329631L,
				-27273042329639L,
				-27273042329623L,
				-27273042329609L,
				-27273042329645L,
				-27273042329609L,
				-27273042329644L,
				-27273042329644L,
				-27273042329650L,
				-27273042329652L,
				-27273042329610L,
				-27273042329626L,
				-27273042329633L,
				-27273042329641L,
				-27273042329610L,
				-27273042329627L,
				-27273042329610L,
				-27273042329646L,
				-27273042329644L,
				-27273042329644L,
				0L,
				-27273042329652L,
				-27273042329623L,
				-27273042329611L,
				-27273042329635L,
				-27273042329643L,
				-27273042329622L,
				-27273042329611L,
				-27273042329644L,
				-27273042329611L,
				-27273042329644L,
				-27273042329644L,
				-27273042329652L,
				-27273042329652L,
				-27273042329608L,
				-27273042329627L,
				-27273042329629L,
				-27273042329637L,
				-27273042329608L,
				-27273042329626L
			}, 0L, 0L, (CodeKind)1, plusXMinusY: true, pv: true)
		}, new AnimationEffectTables.AdjustGuide(-27273042329647L, -27273042329647L), new AnimationEffectTables.AdjustGuide(-27273042329648L, -27273042329649L));
	}
}
