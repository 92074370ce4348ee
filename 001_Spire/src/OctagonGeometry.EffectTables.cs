/*
 * Builds a fixed table set of one adjust value, ten formulas, eight adjust records, one block
 * entry and one drawing track, then bundles them with two guides into an AnimationEffectTables.
 * Every entry is built fresh on each call, and all of them take the same name string from the
 * shared string table.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class OctagonGeometry
{
	public static AnimationEffectTables CreatePreset()
	{
		ShapeAdjust[] adjusts = new ShapeAdjust[1];
		adjusts[0] = new ShapeAdjust(AnimationEffectCollection.GetString("", 14), 29289L);
		FormulaTerm[] formulas = new FormulaTerm[10];
		// The pin term uses the constant 27273042316901 and the values 0 and 50000, which the
		// block entry also takes.
		formulas[0] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.Pin, 0L, 27273042316901L, 50000L, false);
		// The large negative operands recur verbatim in later formulas, the records, the block,
		// the track and the guides.
		formulas[1] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
		formulas[2] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L, false);
		formulas[3] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329613L, false);
		// Terms 4, 7, 8 and 9 pass the pairs 1 and 2, 1 and 4, 1 and 2, and 3 and 4 as their last
		// two operands.
		formulas[4] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329613L, 1L, 2L, false);
		formulas[5] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false);
		formulas[6] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329616L, false);
		// The last three terms set the final flag to true, unlike the first seven.
		formulas[7] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		formulas[8] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		formulas[9] = new FormulaTerm(AnimationEffectCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		// Each record takes three operands, and the first two records take 0 as their third.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[8];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329613L, 0L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329615L, 0L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329611L, -27273042329619L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329611L, -27273042329619L);
		records[4] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329615L, -27273042329620L);
		records[5] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329613L, -27273042329620L);
		records[6] = new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329609L, -27273042329621L);
		records[7] = new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329609L, -27273042329621L);
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1];
		// The block is not flagged, fills three slots with long.MaxValue and ends with two
		// operands that the track also uses.
		blocks[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L);
		AnimationTrack[] tracks = new AnimationTrack[1];
		ConnectorType[] commands = new ConnectorType[9];
		commands[0] = ConnectorType.MoveTo;
		commands[1] = ConnectorType.LineTo;
		commands[2] = ConnectorType.LineTo;
		commands[3] = ConnectorType.LineTo;
		commands[4] = ConnectorType.LineTo;
		commands[5] = ConnectorType.LineTo;
		commands[6] = ConnectorType.LineTo;
		commands[7] = ConnectorType.LineTo;
		// The track starts with one MoveTo followed by seven LineTo commands, and passes two
		// zeros, CodeKind.Normal and two true flags.
		tracks[0] = new AnimationTrack(commands, new long[]
		{
			-27273042329608L,
			-27273042329613L,
			-27273042329613L,
			-27273042329609L,
			-27273042329614L,
			-27273042329609L,
			-27273042329610L,
			-27273042329613L,
			-27273042329610L,
			-27273042329615L,
			-27273042329614L,
			-27273042329611L,
			-27273042329613L,
			-27273042329611L,
			-27273042329608L,
			-27273042329615L
		}, 0L, 0L, CodeKind.Normal, true, true);
		// The first guide repeats one operand for both arguments, while the second takes two
		// different ones.
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329616L), new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329618L));
	}
}
