/*
 * Builds one fixed preset shape description from literal tables and passes them to the
 * ShapeGeometry3 constructor. The tables are three adjust values, 41 formula terms, five guide
 * definitions, one adjust-handle entry, a single closed path and two value pairs. The method
 * evaluates nothing itself. It only decodes names and fills arrays, so any meaning of the long
 * operands comes from whatever consumes the returned object. Every call decodes the names again
 * and allocates new arrays, and no array built here is kept or reused by this class between calls.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresetGeometryFactory2
{
	/// <summary>
	/// The method is static and takes no parameters, and the result depends only on the literals
	/// below. Repeated calls therefore produce geometries with equal content but distinct array
	/// instances.
	/// </summary>
	public static ShapeGeometry3 CreateGeometry()
	{
		// All three adjusts are registered under the same decoded name (the same encoded literal
		// with key 3). Only the numeric value differs: -20833, 62500 and 16667, so the first entry
		// is the only negative one.
		ShapeAdjust[] array = new ShapeAdjust[3]
		{
			new ShapeAdjust(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), -20833L),
			new ShapeAdjust(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), 62500L),
			new ShapeAdjust(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), 16667L)
		};
		// Each term gets the same decoded name, an EffectKind, three long operands and a flag. The
		// mix is 20 IfElse, 12 MultiplyDivide, 7 AddSubtract and 2 Absolute, totalling 41. The
		// first two terms use 27273042316901 and 27273042316902 as second operands, and those
		// constants reappear in the adjust entry below. Only the last three terms set the flag to
		// true. Those three share one first operand and use the operand pairs 3 and 4, 1 and 2,
		// and 1 and 4.
		FormulaTerm[] array2 = new FormulaTerm[41]
		{
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329612L, -27273042329603L, -27273042329602L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.Absolute, -27273042329613L, 0L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.Absolute, -27273042329616L, 0L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329618L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329612L, 7L, 2L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329612L, 10L, 5L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329602L, -27273042329620L, 12L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329602L, -27273042329621L, 12L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329613L, 7L, 2L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329613L, 10L, 5L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329603L, -27273042329624L, 12L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329603L, -27273042329625L, 12L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329612L, -27273042329608L, -27273042329614L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329608L, -27273042329628L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329613L, -27273042329622L, -27273042329614L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329630L, -27273042329622L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329612L, -27273042329614L, -27273042329610L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329610L, -27273042329632L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329613L, -27273042329614L, -27273042329622L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329634L, -27273042329622L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329612L, -27273042329626L, -27273042329615L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329626L, -27273042329636L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329613L, -27273042329609L, -27273042329615L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329638L, -27273042329609L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329612L, -27273042329615L, -27273042329626L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329626L, -27273042329640L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329613L, -27273042329615L, -27273042329611L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.IfElse, -27273042329619L, -27273042329642L, -27273042329611L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329644L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329644L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329644L, 29289L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329647L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329647L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘊ\u03a4ᙛޫໃ⽦ၴዕ卶䑺瀺⅜", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// There are five guide definitions of three longs each, and only the fourth has 0 as its
		// third value. Many of these long values also occur as operands in the terms above and as
		// coordinates in the path below. When editing one table, keep the shared values in step
		// across all three.
		ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[5]
		{
			new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329650L),
			new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329651L),
			new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329652L),
			new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
			new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329615L, -27273042329652L)
		};
		// The single adjust entry starts with a false flag. It then holds two groups, each a
		// positive constant followed by the bounds -2147483647 and 2147483647, and ends with two
		// long values that also appear in the guide table. The positive constants are the same
		// ones the first two formula terms take as operands.
		ShapeGeometry3.AdjustEntry[] array4 = new ShapeGeometry3.AdjustEntry[1]
		{
			new ShapeGeometry3.AdjustEntry(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		};
		// The path has 21 commands: a MoveTo, then four ArcTo each followed by a run of LineTo
		// (four, four, four, then three), and a Close. The 48 values match two per MoveTo and
		// LineTo (16 × 2 = 32) plus four per ArcTo (4 × 4 = 16). Adding or removing a command
		// therefore needs the value array changed by the matching count. The trailing 0, 0, Normal
		// fill mode and two true flags are passed as they stand.
		ShapePath[] obj = new ShapePath[1]
		{
			new ShapePath(new PathCommand[21]
			{
				PathCommand.MoveTo,
				PathCommand.ArcTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.ArcTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.ArcTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.ArcTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.Close
			}, new long[48]
			{
				-27273042329608L, -27273042329644L, -27273042329644L, -27273042329644L, -27273042329651L, -27273042329652L, -27273042329622L, -27273042329609L, -27273042329631L, -27273042329639L,
				-27273042329623L, -27273042329609L, -27273042329645L, -27273042329609L, -27273042329644L, -27273042329644L, -27273042329650L, -27273042329652L, -27273042329610L, -27273042329626L,
				-27273042329633L, -27273042329641L, -27273042329610L, -27273042329627L, -27273042329610L, -27273042329646L, -27273042329644L, -27273042329644L, 0L, -27273042329652L,
				-27273042329623L, -27273042329611L, -27273042329635L, -27273042329643L, -27273042329622L, -27273042329611L, -27273042329644L, -27273042329611L, -27273042329644L, -27273042329644L,
				-27273042329652L, -27273042329652L, -27273042329608L, -27273042329627L, -27273042329629L, -27273042329637L, -27273042329608L, -27273042329626L
			}, 0L, 0L, PathFillMode.Normal, true, true)
		};
		// The arguments follow the order adjusts, terms, guides, adjust entries, paths, and then
		// the two value pairs. The first pair repeats a single value in both slots, while the
		// second pair holds two different values.
		return new ShapeGeometry3(array, array2, array3, array4, obj, new ShapeGeometry3.ValuePair(-27273042329647L, -27273042329647L), new ShapeGeometry3.ValuePair(-27273042329648L, -27273042329649L));
	}
}
