/*
 * Holds a small ICollection type and four static factories. Each factory builds a fixed shape
 * description and returns it as a new ShapeGeometry3. Every factory fills its arrays in the same
 * order: adjust defaults, formula terms, guide definitions, adjust entries, then one path made of
 * a command list and a coordinate list. These go to the ShapeGeometry3 constructor together with
 * two ValuePair arguments. Each call allocates its own arrays, so separate calls never share them.
 * The same large long constants recur across formulas, guides, adjust entries, path coordinates
 * and ValuePairs, so an edit to one occurrence has to be matched in the others.
 */
using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Wraps BaseCollection as an ICollection and forwards copying to zqs. IsSynchronized and SyncRoot
/// are implemented explicitly, so they are reachable only through an ICollection reference.
/// </summary>
internal sealed class InternalCollection : BaseCollection, ICollection
{
	/// <summary>
	/// The internal constructor keeps creation inside this assembly.
	/// </summary>
	internal InternalCollection()
	{
	}

	#region ICollection Members

	/// <summary>
	/// Copies into A_0 starting at index A_1 by delegating to zqs. Nothing is checked here, so any
	/// bounds or type errors come from zqs.CopyTo.
	/// </summary>
	public void CopyTo(Array A_0, int A_1)
	{
		zqs.CopyTo(A_0, A_1);
	}

	/// <summary>
	/// Always false: the collection takes no lock of its own, so callers that share it across
	/// threads must synchronize around it themselves.
	/// </summary>
	bool ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the instance itself, so locking SyncRoot uses the same monitor as any other code
	/// that locks this collection object.
	/// </summary>
	object ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}
	#endregion
}

internal class FullLayoutPreset
{
	public static ShapeGeometry3 CreateFullLayout()
	{
		// Every name in this method comes from TextLineFormatCollection.b with an empty string and
		// this keyIndex; the other factories pass 2, 15 and 14 instead of 4.
		int keyIndex = 4;
		ShapeAdjust[] adjusts;
		FormulaTerm[] formulas;
		ShapeGeometry3.GuideDefinition[] guideDefinitions;
		ShapeGeometry3.AdjustEntry[] adjustEntries;
		spr᳒[] paths;
		PathCommand[] commands;

		// Three adjust defaults of 25000 and one of 64977. Their count matches the four positive
		// codes 27273042316901 to 27273042316904, which appear below in formulas[1], [3], [5], [8]
		// and in the four adjust entries.
		adjusts = new ShapeAdjust[4];
		adjusts[0] = new ShapeAdjust(TextLineFormatCollection.b("", keyIndex), 25000L);
		adjusts[1] = new ShapeAdjust(TextLineFormatCollection.b("", keyIndex), 25000L);
		adjusts[2] = new ShapeAdjust(TextLineFormatCollection.b("", keyIndex), 25000L);
		adjusts[3] = new ShapeAdjust(TextLineFormatCollection.b("", keyIndex), 64977L);
		// Twenty-two terms, each with an EffectKind (0, 1, 2 or 11 here), three long operands and
		// a flag. Plain numbers such as 50000, 100000 and 200000 mix with the large negative codes
		// that guides and path coordinates also use.
		formulas = new FormulaTerm[22];
		formulas[0] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		50000L, -27273042329602L, 
		-27273042329604L, false);
		// This is the first of the four EffectKind 11 terms, at indices 1, 3, 5 and 8. Each has 0
		// as its first operand and one positive adjust code as its second. Its third operand, here
		// -27273042329612, is the same value that the adjust entry with that code holds as its
		// third argument.
		formulas[1] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)11, 
		0L, 27273042316902L, 
		-27273042329612L, false);
		formulas[2] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329613L, 2L, 
		1L, false);
		formulas[3] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)11, 
		0L, 27273042316901L, 
		-27273042329614L, false);
		formulas[4] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		100000L, -27273042329603L, 
		-27273042329604L, false);
		formulas[5] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)11, 
		0L, 27273042316903L, 
		-27273042329616L, false);
		formulas[6] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329617L, -27273042329604L, 
		-27273042329603L, false);
		formulas[7] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)1, 
		100000L, 0L, 
		-27273042329618L, false);
		formulas[8] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)11, 
		0L, 27273042316904L, 
		-27273042329619L, false);
		formulas[9] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329604L, -27273042329613L, 
		100000L, false);
		formulas[10] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329604L, -27273042329615L, 
		200000L, false);
		formulas[11] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)1, 
		-27273042329606L, 0L, 
		-27273042329621L, false);
		formulas[12] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)1, 
		-27273042329606L, 0L, 
		-27273042329622L, false);
		formulas[13] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)1, 
		-27273042329606L, -27273042329622L, 
		0L, false);
		formulas[14] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)1, 
		-27273042329606L, -27273042329621L, 
		0L, false);
		formulas[15] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329604L, -27273042329617L, 
		100000L, false);
		formulas[16] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, -27273042329620L, 
		100000L, false);
		formulas[17] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)1, 
		-27273042329611L, 0L, 
		-27273042329628L, false);
		formulas[18] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329629L, -27273042329611L, 
		2L, false);
		// The last three terms are the only ones here with the flag set to true. They pair
		// -27273042329601 with 3 and 4, with 1 and 2, and then with 1 and 4. The compact preset
		// ends with the same trio, and the short preset ends with it in reverse order.
		formulas[19] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 3L, 
		4L, true);
		formulas[20] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 1L, 
		2L, true);
		formulas[21] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 1L, 
		4L, true);
		// Each guide has three values. The last guide has 0 as its third value, as do the final
		// guide of the compact preset and the first four guides of the short preset.
		guideDefinitions = new ShapeGeometry3.GuideDefinition[4];
		guideDefinitions[0] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329631L);
		guideDefinitions[1] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329629L, -27273042329632L);
		guideDefinitions[2] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329633L);
		guideDefinitions[3] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329629L, 0L);
		// Entries 0 and 1 fill the first trio of long arguments and set the second trio to
		// long.MaxValue; entries 2 and 3 do the reverse. Each entry's last two values also form a
		// coordinate pair in the path. For example, entry 3 ends with (-27273042329608,
		// -27273042329629), which is the path's first pair.
		adjustEntries = new ShapeGeometry3.AdjustEntry[4];
		adjustEntries[0] = new ShapeGeometry3.AdjustEntry(false, 27273042316901L, 0L, -27273042329614L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329624L, -27273042329627L);
		adjustEntries[1] = new ShapeGeometry3.AdjustEntry(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329623L, -27273042329609L);
		adjustEntries[2] = new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329616L, -27273042329610L, -27273042329627L);
		adjustEntries[3] = new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316904L, 0L, -27273042329619L, -27273042329608L, -27273042329629L);
		// One path, whose command list starts with PathCommand.ᜁ and continues with PathCommand.ᜂ
		// entries.
		paths = new spr᳒[1];
		commands = new PathCommand[12];
		commands[0] = PathCommand.ᜁ;
		commands[1] = PathCommand.ᜂ;
		commands[2] = PathCommand.ᜂ;
		commands[3] = PathCommand.ᜂ;
		commands[4] = PathCommand.ᜂ;
		commands[5] = PathCommand.ᜂ;
		commands[6] = PathCommand.ᜂ;
		commands[7] = PathCommand.ᜂ;
		commands[8] = PathCommand.ᜂ;
		commands[9] = PathCommand.ᜂ;
		commands[10] = PathCommand.ᜂ;
		// All 22 values are large negative codes, read as 11 pairs, and the two values after the
		// array are 0. The first pair, (-27273042329608, -27273042329629), is repeated as the
		// first ValuePair below.
		paths[0] = new spr᳒(commands, new[]
		{
		-27273042329608L, -27273042329629L, -27273042329624L, -27273042329629L, -27273042329624L, -27273042329627L, -27273042329623L, -27273042329627L, -27273042329606L, 
		-27273042329609L, -27273042329626L, -27273042329627L, -27273042329625L, -27273042329627L, -27273042329625L, -27273042329629L, -27273042329610L, -27273042329629L, 
		-27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L
		}
		, 0L, 0L, (sprⱺ)1, true, true);
		// The first ValuePair equals the path's first coordinate pair. The second,
		// (-27273042329610, -27273042329611), equals its second-to-last pair.
		return new ShapeGeometry3(adjusts, formulas, 
		guideDefinitions, adjustEntries, paths, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329629L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
	}
}

internal class CompactLayoutPreset
{
	public static ShapeGeometry3 CreateCompactLayout()
	{
		// This preset's names use keyIndex 2.
		int keyIndex = 2;

		// No adjust defaults here, and the adjust entry argument to the constructor is null.
		ShapeAdjust[] adjusts = new ShapeAdjust[0];
		FormulaTerm[] formulas = new FormulaTerm[14];
		// The first eleven terms all have the form (code, constant, 21600). Terms 0 to 3 pair
		// -27273042329602 with 9722, 5372, 11612 and 14640, and each of those constants appears as
		// the first member of a literal coordinate pair. Terms 4 to 10 pair -27273042329603 with
		// constants from 1887 to 19712, and each of those appears as a second member. For example,
		// 9722 and 1887 form the path's final pair.
		formulas[0] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 9722L, 
		21600L, false);
		formulas[1] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 5372L, 
		21600L, false);
		formulas[2] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 11612L, 
		21600L, false);
		formulas[3] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 14640L, 
		21600L, false);
		formulas[4] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 1887L, 
		21600L, false);
		formulas[5] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 6382L, 
		21600L, false);
		formulas[6] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 12877L, 
		21600L, false);
		formulas[7] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 19712L, 
		21600L, false);
		formulas[8] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 18842L, 
		21600L, false);
		formulas[9] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 15935L, 
		21600L, false);
		formulas[10] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 6645L, 
		21600L, false);
		// The same trio of flagged terms that closes the full preset, in the same order: 3 and 4,
		// 1 and 2, 1 and 4.
		formulas[11] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 3L, 
		4L, true);
		formulas[12] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 1L, 
		2L, true);
		formulas[13] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 1L, 
		4L, true);
		// Four guides; unlike the full and short presets, their first two values do not occur as a
		// pair in this path's coordinates.
		ShapeGeometry3.GuideDefinition[] guideDefinitions = new ShapeGeometry3.GuideDefinition[4];
		guideDefinitions[0] = new ShapeGeometry3.GuideDefinition(-27273042329612L, -27273042329616L, -27273042329623L);
		guideDefinitions[1] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329618L, -27273042329624L);
		guideDefinitions[2] = new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329620L, -27273042329625L);
		guideDefinitions[3] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329622L, 0L);
		spr᳒[] paths = new spr᳒[1];
		PathCommand[] commands = new PathCommand[29];
		commands[0] = PathCommand.ᜁ;
		commands[1] = PathCommand.ᜂ;
		commands[2] = PathCommand.ᜂ;
		commands[3] = PathCommand.ᜂ;
		commands[4] = PathCommand.ᜂ;
		commands[5] = PathCommand.ᜂ;
		commands[6] = PathCommand.ᜂ;
		commands[7] = PathCommand.ᜂ;
		commands[8] = PathCommand.ᜂ;
		commands[9] = PathCommand.ᜂ;
		commands[10] = PathCommand.ᜂ;
		commands[11] = PathCommand.ᜂ;
		commands[12] = PathCommand.ᜂ;
		commands[13] = PathCommand.ᜂ;
		commands[14] = PathCommand.ᜂ;
		commands[15] = PathCommand.ᜂ;
		commands[16] = PathCommand.ᜂ;
		commands[17] = PathCommand.ᜂ;
		commands[18] = PathCommand.ᜂ;
		commands[19] = PathCommand.ᜂ;
		commands[20] = PathCommand.ᜂ;
		commands[21] = PathCommand.ᜂ;
		commands[22] = PathCommand.ᜂ;
		commands[23] = PathCommand.ᜂ;
		commands[24] = PathCommand.ᜂ;
		commands[25] = PathCommand.ᜂ;
		commands[26] = PathCommand.ᜂ;
		commands[27] = PathCommand.ᜂ;
		// All 56 values are literals, 28 pairs ranging from 0 to 21600. The two values after the
		// array are 21600 each, whereas the other presets use coded coordinates and pass 0 there.
		paths[0] = new spr᳒(commands, new[]
		{
		11462L, 4342L, 14790L, 0L, 14525L, 5777L, 18007L, 3172L, 16380L, 6532L, 21600L, 6645L, 16985L, 9402L, 
		18270L, 11290L, 16380L, 12310L, 18877L, 15632L, 14640L, 14350L, 14942L, 17370L, 12180L, 15935L, 11612L, 18842L, 
		9872L, 17370L, 8700L, 19712L, 7527L, 18125L, 4917L, 21600L, 4805L, 18240L, 1285L, 17825L, 3330L, 15370L, 
		0L, 12877L, 3935L, 11592L, 1172L, 8270L, 5372L, 7817L, 4502L, 3625L, 8550L, 6382L, 9722L, 1887L
		}
		, 21600L, 21600L, (sprⱺ)1, true, true);
		// Neither ValuePair repeats a path coordinate here, because the path holds only literal
		// numbers.
		return new ShapeGeometry3(adjusts, formulas, 
		guideDefinitions, (ShapeGeometry3.AdjustEntry[])null, paths, new ShapeGeometry3.ValuePair(-27273042329613L, -27273042329617L), new ShapeGeometry3.ValuePair(-27273042329615L, -27273042329621L));
	}
}

internal class ShortLayoutPreset
{
	public static ShapeGeometry3 CreateShortLayout()
	{
		// This preset's names use keyIndex 15.
		int keyIndex = 15;

		ShapeAdjust[] adjusts = new ShapeAdjust[0];
		FormulaTerm[] formulas = new FormulaTerm[11];
		// Eight terms pair -27273042329602 and then -27273042329603 with the same four constants
		// over 21600. The constants mirror each other: 2894 + 18706 and 7906 + 13694 both equal
		// 21600.
		formulas[0] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 2894L, 
		21600L, false);
		formulas[1] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 7906L, 
		21600L, false);
		formulas[2] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 13694L, 
		21600L, false);
		formulas[3] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 18706L, 
		21600L, false);
		formulas[4] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 2894L, 
		21600L, false);
		formulas[5] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 7906L, 
		21600L, false);
		formulas[6] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 13694L, 
		21600L, false);
		formulas[7] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 18706L, 
		21600L, false);
		formulas[8] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 1L, 
		4L, true);
		formulas[9] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 1L, 
		2L, true);
		formulas[10] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329601L, 3L, 
		4L, true);
		// Twelve guides, more than in any other preset. The first four end in 0; the rest end in
		// -27273042329620, -27273042329621 or -27273042329622.
		ShapeGeometry3.GuideDefinition[] guideDefinitions = new ShapeGeometry3.GuideDefinition[12];
		guideDefinitions[0] = new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329616L, 0L);
		guideDefinitions[1] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329617L, 0L);
		guideDefinitions[2] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329618L, 0L);
		guideDefinitions[3] = new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329619L, 0L);
		guideDefinitions[4] = new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329611L, -27273042329620L);
		guideDefinitions[5] = new ShapeGeometry3.GuideDefinition(-27273042329613L, -27273042329611L, -27273042329620L);
		guideDefinitions[6] = new ShapeGeometry3.GuideDefinition(-27273042329612L, -27273042329619L, -27273042329621L);
		guideDefinitions[7] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329618L, -27273042329621L);
		guideDefinitions[8] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329617L, -27273042329621L);
		guideDefinitions[9] = new ShapeGeometry3.GuideDefinition(-27273042329612L, -27273042329616L, -27273042329621L);
		guideDefinitions[10] = new ShapeGeometry3.GuideDefinition(-27273042329613L, -27273042329609L, -27273042329622L);
		guideDefinitions[11] = new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329609L, -27273042329622L);
		spr᳒[] paths = new spr᳒[1];
		PathCommand[] commands = new PathCommand[13];
		commands[0] = PathCommand.ᜁ;
		commands[1] = PathCommand.ᜂ;
		commands[2] = PathCommand.ᜂ;
		commands[3] = PathCommand.ᜂ;
		commands[4] = PathCommand.ᜂ;
		commands[5] = PathCommand.ᜂ;
		commands[6] = PathCommand.ᜂ;
		commands[7] = PathCommand.ᜂ;
		commands[8] = PathCommand.ᜂ;
		commands[9] = PathCommand.ᜂ;
		commands[10] = PathCommand.ᜂ;
		commands[11] = PathCommand.ᜂ;
		// Twelve coordinate pairs, each equal to the first two values of exactly one guide
		// definition. For example, the first pair (-27273042329608, -27273042329617) matches
		// guideDefinitions[8], and the last pair matches guideDefinitions[7].
		paths[0] = new spr᳒(commands, new[]
		{
		-27273042329608L, -27273042329617L, -27273042329612L, -27273042329616L, -27273042329613L, -27273042329609L, -27273042329614L, -27273042329609L, 
		-27273042329615L, -27273042329616L, -27273042329610L, -27273042329617L, -27273042329610L, -27273042329618L, -27273042329615L, -27273042329619L, 
		-27273042329614L, -27273042329611L, -27273042329613L, -27273042329611L, -27273042329612L, -27273042329619L, -27273042329608L, -27273042329618L
		}
		, 0L, 0L, (sprⱺ)1, true, true);
		// Both ValuePairs reuse guide pairs: the first matches guideDefinitions[9], the second
		// guideDefinitions[3].
		return new ShapeGeometry3(adjusts, formulas, 
		guideDefinitions, (ShapeGeometry3.AdjustEntry[])null, paths, new ShapeGeometry3.ValuePair(-27273042329612L, -27273042329616L), new ShapeGeometry3.ValuePair(-27273042329615L, -27273042329619L));
	}
}

internal class MinimalLayoutPreset
{
	public static ShapeGeometry3 CreateMinimalLayout()
	{
		// This preset's names use keyIndex 14.
		int keyIndex = 14;
		ShapeAdjust[] adjusts;
		FormulaTerm[] formulas;
		ShapeGeometry3.AdjustEntry[] adjustEntries;
		spr᳒[] paths;
		PathCommand[] commands;

		// Two adjust defaults of 50000, matching the two positive codes 27273042316901 and
		// 27273042316902 used below.
		adjusts = new ShapeAdjust[2];
		adjusts[0] = new ShapeAdjust(TextLineFormatCollection.b("", keyIndex), 50000L);
		adjusts[1] = new ShapeAdjust(TextLineFormatCollection.b("", keyIndex), 50000L);
		formulas = new FormulaTerm[10];
		// Terms 0 and 5 scale -27273042329602 and -27273042329603 by those adjust codes over
		// 100000. The other eight terms all use EffectKind 2 with 2 as the last operand.
		formulas[0] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329602L, 27273042316901L, 
		100000L, false);
		formulas[1] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329608L, -27273042329612L, 
		2L, false);
		formulas[2] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329610L, -27273042329612L, 
		2L, false);
		formulas[3] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329612L, -27273042329614L, 
		2L, false);
		formulas[4] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329614L, -27273042329610L, 
		2L, false);
		formulas[5] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)0, 
		-27273042329603L, 27273042316902L, 
		100000L, false);
		formulas[6] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329609L, -27273042329617L, 
		2L, false);
		formulas[7] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329609L, -27273042329618L, 
		2L, false);
		formulas[8] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329618L, -27273042329617L, 
		2L, false);
		formulas[9] = new FormulaTerm
		(TextLineFormatCollection.b("", keyIndex), (EffectKind)2, 
		-27273042329611L, -27273042329617L, 
		2L, false);
		// Each entry fills one trio with an adjust code and the bounds -2147483647 and 2147483647,
		// and sets the other trio to long.MaxValue. Entry 0 uses the first trio with code ...901;
		// entry 1 uses the second trio with ...902.
		adjustEntries = new ShapeGeometry3.AdjustEntry[2];
		adjustEntries[0] = new ShapeGeometry3.AdjustEntry(false, 27273042316901L, -2147483647L, 2147483647L, 
		long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329618L);
		adjustEntries[1] = new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 
		27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329617L);
		paths = new spr᳒[1];
		// Four commands: PathCommand.ᜁ followed by three PathCommand.ᜅ, rather than the ᜂ runs in
		// the other presets.
		commands = new PathCommand[4];
		commands[0] = PathCommand.ᜁ;
		commands[1] = PathCommand.ᜅ;
		commands[2] = PathCommand.ᜅ;
		commands[3] = PathCommand.ᜅ;
		// Twenty coded values, ten pairs; the sprⱺ argument here is 0, where the other presets
		// pass 1.
		paths[0] = new spr᳒(commands, new[]
		{
		-27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, 
		-27273042329612L, -27273042329620L, -27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, 
		-27273042329610L, -27273042329621L, -27273042329610L, -27273042329611L
		}
		, 0L, 0L, (sprⱺ)0, true, true);
		// Guide definitions are passed as null. The ValuePairs reuse the path's first pair
		// (-27273042329608, -27273042329609) and its last pair (-27273042329610, -27273042329611).
		return new ShapeGeometry3(adjusts, formulas, (ShapeGeometry3.GuideDefinition[])null, adjustEntries, paths, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
	}
}
