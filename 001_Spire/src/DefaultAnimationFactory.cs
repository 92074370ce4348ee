/// <summary>
/// Builds the default AnimationEffectTables from fixed literal data, allocating new arrays on every
/// call and passing them all to one constructor call at the end. Unlike the alternate factory it
/// supplies one shape adjust and one block entry, along with far more formula terms, adjust records
/// and track values. Large negative constants recur across the terms, records, track values and
/// guides, and one positive constant appears in both the first term and the block entry, so the
/// tables repeat each other's values and are best read side by side when any one is edited.
/// </summary>
internal class DefaultAnimationFactory
{
	public static AnimationEffectTables CreateDefaultAnimationData()
	{
		// Thirteen is the key index given, with an empty string, to every b call in this method,
		// where the alternate factory uses 14.
		int keyIndex = 13;
		// The single adjust takes the literal 37500 as its value, while the alternate factory
		// passes an empty adjust array.
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
			{
				new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), 37500L)
			};
		// The array is sized for exactly 37 entries and every index from 0 to 36 is assigned
		// below, so adding or removing a term means changing this size as well, or an index throws
		// or a slot stays null.
		FormulaTerm[] terms = new FormulaTerm[37];
		// Term 0 is the only term of kind 11, and its second argument 27273042316901L is the same
		// positive constant the block entry uses, as is its third argument 50000.
		terms[0] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)11, 0L, 27273042316901L, 50000L, false);
		// Every kind 7 and kind 13 term takes a recurring constant first, a large literal such as
		// 1800000 second and 0 third.
		terms[1] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)7, -27273042329642L, 1800000L, 0L, false);
		terms[2] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)13, -27273042329643L, 3600000L, 0L, false);
		// Every kind 1 term puts 0 in either its second or its third argument, and most come in
		// mirrored pairs, such as term 3 with 0 then ...613 and term 5 with ...613 then 0.
		terms[3] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, 0L, -27273042329613L, false);
		terms[4] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329602L, 3L, 4L, false);
		terms[5] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, -27273042329613L, 0L, false);
		terms[6] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, 0L, -27273042329614L, false);
		terms[7] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329603L, 3L, 4L, false);
		terms[8] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, -27273042329614L, 0L, false);
		// Terms 9 and 10 both divide by 50000 in the third slot, the same literal used by term 0
		// and the block entry, and both take ...612 as the second argument.
		terms[9] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329642L, -27273042329612L, 50000L, false);
		terms[10] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329643L, -27273042329612L, 50000L, false);
		// Terms 11 to 13 apply kind 7 to 900000, 2700000 and 4500000 in that order, and terms 14
		// to 16 apply kind 13 to the same three literals in reverse.
		terms[11] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)7, -27273042329621L, 900000L, 0L, false);
		terms[12] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)7, -27273042329621L, 2700000L, 0L, false);
		terms[13] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)7, -27273042329621L, 4500000L, 0L, false);
		terms[14] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)13, -27273042329622L, 4500000L, 0L, false);
		terms[15] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)13, -27273042329622L, 2700000L, 0L, false);
		terms[16] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)13, -27273042329622L, 900000L, 0L, false);
		// Terms 17 to 22 mirror each other around the middle: 17 pairs with 22, 18 with 21 and 19
		// with 20, each swapping 0 and the constant; terms 23 to 28 repeat that layout with ...607
		// as the first argument.
		terms[17] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, 0L, -27273042329623L, false);
		terms[18] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, 0L, -27273042329624L, false);
		terms[19] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, 0L, -27273042329625L, false);
		terms[20] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, -27273042329625L, 0L, false);
		terms[21] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, -27273042329624L, 0L, false);
		terms[22] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329606L, -27273042329623L, 0L, false);
		terms[23] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, 0L, -27273042329626L, false);
		terms[24] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, 0L, -27273042329627L, false);
		terms[25] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, 0L, -27273042329628L, false);
		terms[26] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, -27273042329628L, 0L, false);
		terms[27] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, -27273042329627L, 0L, false);
		terms[28] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, -27273042329626L, 0L, false);
		terms[29] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)1, -27273042329607L, 0L, -27273042329622L, false);
		// Only the last seven terms, 30 to 36, pass true as the final argument, and all of them
		// are kind 0 with ratio pairs 1/2, 1/4 or 3/4.
		terms[30] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329602L, 1L, 2L, true);
		terms[31] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329603L, 1L, 2L, true);
		terms[32] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329603L, 1L, 4L, true);
		terms[33] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329601L, 1L, 4L, true);
		terms[34] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329602L, 1L, 4L, true);
		terms[35] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329601L, 1L, 2L, true);
		terms[36] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329601L, 3L, 4L, true);
		// Twelve records are assigned, indices 0 to 11; the first three have 0 as the third
		// argument and the other nine form three groups of three sharing a third argument (...645,
		// ...647, ...648).
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[12];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329617L, -27273042329644L, 0L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329617L, -27273042329619L, 0L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329620L, -27273042329645L);
		records[4] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329645L);
		records[5] = new AnimationEffectTables.AdjustRecord(-27273042329646L, -27273042329620L, -27273042329645L);
		records[6] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329619L, -27273042329647L);
		records[7] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329647L);
		records[8] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329644L, -27273042329647L);
		records[9] = new AnimationEffectTables.AdjustRecord(-27273042329646L, -27273042329618L, -27273042329648L);
		records[10] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329648L);
		records[11] = new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329618L, -27273042329648L);
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1];
		// The single block entry passes long.MaxValue for its second to fourth arguments and
		// repeats 27273042316901L and 50000L from term 0.
		blocks[0] = new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329641L);
		AnimationTrack[] tracks = new AnimationTrack[1];
		// Only indices 0 to 23 are assigned below, so index 24 keeps the enum default of 0, giving
		// the same shape as the alternate factory's list: one 1, then 2s, then a closing 0.
		ConnectorType[] segmentTypes = new ConnectorType[25];
		segmentTypes[0] = (ConnectorType)1;
		segmentTypes[1] = (ConnectorType)2;
		segmentTypes[2] = (ConnectorType)2;
		segmentTypes[3] = (ConnectorType)2;
		segmentTypes[4] = (ConnectorType)2;
		segmentTypes[5] = (ConnectorType)2;
		segmentTypes[6] = (ConnectorType)2;
		segmentTypes[7] = (ConnectorType)2;
		segmentTypes[8] = (ConnectorType)2;
		segmentTypes[9] = (ConnectorType)2;
		segmentTypes[10] = (ConnectorType)2;
		segmentTypes[11] = (ConnectorType)2;
		segmentTypes[12] = (ConnectorType)2;
		segmentTypes[13] = (ConnectorType)2;
		segmentTypes[14] = (ConnectorType)2;
		segmentTypes[15] = (ConnectorType)2;
		segmentTypes[16] = (ConnectorType)2;
		segmentTypes[17] = (ConnectorType)2;
		segmentTypes[18] = (ConnectorType)2;
		segmentTypes[19] = (ConnectorType)2;
		segmentTypes[20] = (ConnectorType)2;
		segmentTypes[21] = (ConnectorType)2;
		segmentTypes[22] = (ConnectorType)2;
		segmentTypes[23] = (ConnectorType)2;
		// The 48 values give exactly two for each of the 24 nonzero segment types, and many pairs
		// repeat the first two arguments of a record, for example the first pair equals record 7's
		// and the second pair of constants after it equals record 8's.
		tracks[0] = new AnimationTrack(segmentTypes, new long[]{-27273042329608L, -27273042329607L, -27273042329629L, -27273042329637L, -27273042329615L, -27273042329644L, -27273042329630L, -27273042329636L, -27273042329646L, -27273042329618L, -27273042329631L, -27273042329635L, -27273042329606L, -27273042329609L, -27273042329632L, -27273042329635L, -27273042329616L, -27273042329618L, -27273042329633L, -27273042329636L, -27273042329617L, -27273042329644L, -27273042329634L, -27273042329637L, -27273042329610L, -27273042329607L, -27273042329634L, -27273042329638L, -27273042329617L, -27273042329619L, -27273042329633L, -27273042329639L, -27273042329616L, -27273042329620L, -27273042329632L, -27273042329640L, -27273042329606L, -27273042329611L, -27273042329631L, -27273042329640L, -27273042329646L, -27273042329620L, -27273042329630L, -27273042329639L, -27273042329615L, -27273042329619L, -27273042329629L, -27273042329638L}, 0L, 0L, (CodeKind)1, true, true);
		// Both guides reuse constants that also appear among the track values, ...630 with ...636
		// and ...633 with ...639.
		return new AnimationEffectTables(adjusts, terms, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329630L, -27273042329636L), new AnimationEffectTables.AdjustGuide(-27273042329633L, -27273042329639L));
	}
}
