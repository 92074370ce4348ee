/*
 * Builds one fixed geometry. BuildDocument fills constant arrays of adjust values, formula terms,
 * guide definitions, one adjust entry and one drawing path, then passes them with two value pairs
 * to a single ShapeGeometry3 constructor. It reads no input and keeps no state, so every call
 * yields a new object with the same contents. The same large negative constants recur in the
 * formulas, guides, path operands and value pairs, which ties these arrays to one another.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Has no fields or instance members; it serves only as the holder of the static factory below.
/// </summary>
internal class sprⱵ
{
	/// <summary>
	/// Every array is allocated inside this method, so each call produces fresh arrays and a caller
	/// changing one result does not alter what later calls return.
	/// </summary>
	public static ShapeGeometry3 BuildDocument()
	{
		// Every name below comes from TextLineFormatCollection.b with an empty string and this one
		// key, so all entries receive their names from identical arguments.
		int stringKey = 7;
		// The two constants here, 42533 and 105146, are not used anywhere else in this method.
		ShapeAdjust[] adjusts = new ShapeAdjust[2]
		{
			new ShapeAdjust(TextLineFormatCollection.b("", stringKey), 42533L),
			new ShapeAdjust(TextLineFormatCollection.b("", stringKey), 105146L)
		};
		// The first term is a Pin over 0, 27273042316901 and 50000. The MultiplyDivide terms
		// mostly divide by 100000, two by 50000. AddSubtract terms come in pairs over the same two
		// values, one with 0 as the second operand and one with 0 as the third; for example the
		// fifth term is (-27273042329606, 0, -27273042329614) and the eighth is (-27273042329606,
		// -27273042329614, 0). Only the last five terms set the flag to true, scaling a value by
		// 1/2, 1/4 or 3/4.
		FormulaTerm[] formulas = new FormulaTerm[36]
		{
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329643L, 27273042316902L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329613L, 95106L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329613L, 58779L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329614L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329614L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329644L, 80902L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329644L, 30902L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329620L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329621L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, -27273042329621L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, -27273042329620L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329613L, -27273042329612L, 50000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329644L, -27273042329612L, 50000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329626L, 80902L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329626L, 30902L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329627L, 95106L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329627L, 58779L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329626L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329628L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329629L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329629L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329628L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329606L, -27273042329626L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329630L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329631L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, -27273042329631L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, -27273042329630L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329627L, false),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(TextLineFormatCollection.b("", stringKey), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		// The first two definitions end in 0. The remaining eight share one of three third values,
		// in runs of three, two and three.
		ShapeGeometry3.GuideDefinition[] guideDefinitions = new ShapeGeometry3.GuideDefinition[10]
		{
			new ShapeGeometry3.GuideDefinition(-27273042329619L, -27273042329623L, 0L),
			new ShapeGeometry3.GuideDefinition(-27273042329619L, -27273042329624L, 0L),
			new ShapeGeometry3.GuideDefinition(-27273042329618L, -27273042329625L, -27273042329645L),
			new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329645L),
			new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329625L, -27273042329645L),
			new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329624L, -27273042329646L),
			new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329623L, -27273042329646L),
			new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329622L, -27273042329647L),
			new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329647L),
			new ShapeGeometry3.GuideDefinition(-27273042329618L, -27273042329622L, -27273042329647L)
		};
		// The single entry repeats the 27273042316901, 0 and 50000 operands of the first (Pin)
		// formula term.
		ShapeGeometry3.AdjustEntry[] adjustEntries = new ShapeGeometry3.AdjustEntry[1]
		{
			new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329642L)
		};
		// The 21 commands are one ᜁ, nineteen ᜂ, and finally the enum's default value. The 40
		// operands fall into ten groups of four, and the first two values of each group equal the
		// first two values of one guide definition. For example, the first group starts with
		// -27273042329616 and -27273042329623, like the seventh guide. All ten guides are matched
		// once.
		spr᳒[] paths = new spr᳒[1]
		{
			new spr᳒(new PathCommand[21]
			{
				PathCommand.ᜁ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				PathCommand.ᜂ,
				default(PathCommand)
			}, new long[40]
			{
				-27273042329616L, -27273042329623L, -27273042329633L, -27273042329639L, -27273042329617L, -27273042329622L, -27273042329634L, -27273042329638L, -27273042329606L, -27273042329609L,
				-27273042329635L, -27273042329638L, -27273042329618L, -27273042329622L, -27273042329636L, -27273042329639L, -27273042329619L, -27273042329623L, -27273042329637L, -27273042329607L,
				-27273042329619L, -27273042329624L, -27273042329636L, -27273042329640L, -27273042329618L, -27273042329625L, -27273042329635L, -27273042329641L, -27273042329606L, -27273042329611L,
				-27273042329634L, -27273042329641L, -27273042329617L, -27273042329625L, -27273042329633L, -27273042329640L, -27273042329616L, -27273042329624L, -27273042329632L, -27273042329607L
			}, 0L, 0L, sprⱺ.Normal, true, true)
		};
		// Both value pairs are taken from the path operands. The first equals the last two values
		// of the first operand group, and the second those of the sixth group.
		return new ShapeGeometry3(adjusts, formulas, guideDefinitions, adjustEntries, paths, new ShapeGeometry3.ValuePair(-27273042329633L, -27273042329639L), new ShapeGeometry3.ValuePair(-27273042329636L, -27273042329640L));
	}
}
