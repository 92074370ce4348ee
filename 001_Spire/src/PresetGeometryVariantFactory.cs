/*
 * Builds a second fixed preset shape description in the same manner and hands it to
 * ShapeGeometry3. It uses three equal adjusts, 23 formula terms, eight guide definitions, three
 * adjust entries and one closed path made only of straight segments. Names are decoded from a
 * shorter literal with key 6, one decode per entry. New arrays are allocated on every call, and
 * nothing is cached between calls.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// The class declares no fields and only one static member, so creating instances gives nothing
/// that calls need.
/// </summary>
internal class PresetGeometryVariantFactory
{
	/// <summary>
	/// The method is static and parameterless, and the output depends only on the literals below.
	/// </summary>
	public static ShapeGeometry3 CreateGeometry()
	{
		// All three adjusts share the same decoded name and the same value, 25000.
		ShapeAdjust[] array = new ShapeAdjust[3]
		{
			new ShapeAdjust(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), 25000L),
			new ShapeAdjust(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), 25000L),
			new ShapeAdjust(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), 25000L)
		};
		// The mix is 9 MultiplyDivide, 9 AddSubtract, 3 Pin and 2 AddDivide, totalling 23. Each
		// Pin term has 0 as its first operand and one of the constants 27273042316902,
		// 27273042316901 or 27273042316903 in the middle. The first Pin term is the only one whose
		// third operand is a literal (50000). Several AddSubtract terms come in pairs that use the
		// same operands but move one of them between the second and third slots. Both AddDivide
		// terms use 2 as their third operand. As in the other factory, only the last three terms
		// set the flag to true, with operand pairs 3 and 4, 1 and 2, and 1 and 4.
		FormulaTerm[] array2 = new FormulaTerm[23]
		{
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329612L, 2L, 1L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, 100000L, 0L, -27273042329613L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.Pin, 0L, 27273042316903L, -27273042329615L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329616L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 50000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329618L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329618L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329621L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 200000L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329622L, 0L, -27273042329624L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329622L, -27273042329624L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329623L, 0L, -27273042329624L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddSubtract, -27273042329623L, -27273042329624L, 0L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329624L, -27273042329617L, -27273042329621L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddDivide, -27273042329617L, -27273042329626L, 2L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.AddDivide, -27273042329617L, -27273042329628L, 2L, false),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(TextLineFormatCollection.DecodeString("ᘈ\u03a6ᙟ", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// There are eight guide definitions of three longs, and only the last two use 0 as their
		// third value.
		ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[8]
		{
			new ShapeGeometry3.GuideDefinition(-27273042329622L, -27273042329609L, -27273042329632L),
			new ShapeGeometry3.GuideDefinition(-27273042329619L, -27273042329617L, -27273042329633L),
			new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329620L, -27273042329632L),
			new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329623L, -27273042329633L),
			new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329611L, -27273042329634L),
			new ShapeGeometry3.GuideDefinition(-27273042329630L, -27273042329628L, -27273042329634L),
			new ShapeGeometry3.GuideDefinition(-27273042329626L, -27273042329631L, 0L),
			new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329617L, 0L)
		};
		// Each entry fills one of its two triples with a positive constant, 0 and a bound, and
		// sets every slot of the other triple to long.MaxValue. The first and third entries fill
		// the second triple, and the middle entry fills the first. The middle entry's bound is the
		// literal 50000, the same third operand as the first Pin term. The other two entries take
		// their bounds from long operands that also appear in the Pin terms.
		ShapeGeometry3.AdjustEntry[] array4 = new ShapeGeometry3.AdjustEntry[3]
		{
			new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329625L, -27273042329627L),
			new ShapeGeometry3.AdjustEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329619L, -27273042329609L),
			new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329615L, -27273042329625L, -27273042329617L)
		};
		// The path has twelve points (one MoveTo and eleven LineTo) followed by a Close, with no
		// arcs. The 24 values give exactly two per point (12 × 2 = 24), so the two arrays must
		// grow or shrink together.
		ShapePath[] obj = new ShapePath[1]
		{
			new ShapePath(new PathCommand[13]
			{
				PathCommand.MoveTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.LineTo,
				PathCommand.Close
			}, new long[24]
			{
				-27273042329608L, -27273042329623L, -27273042329617L, -27273042329620L, -27273042329617L, -27273042329627L, -27273042329625L, -27273042329627L, -27273042329625L, -27273042329617L,
				-27273042329619L, -27273042329617L, -27273042329622L, -27273042329609L, -27273042329610L, -27273042329617L, -27273042329626L, -27273042329617L, -27273042329626L, -27273042329628L,
				-27273042329617L, -27273042329628L, -27273042329617L, -27273042329611L
			}, 0L, 0L, PathFillMode.Normal, true, true)
		};
		// The two value pairs are passed last, after the single-path array, in the same argument
		// order as the other factory uses.
		return new ShapeGeometry3(array, array2, array3, array4, obj, new ShapeGeometry3.ValuePair(-27273042329629L, -27273042329627L), new ShapeGeometry3.ValuePair(-27273042329622L, -27273042329628L));
	}
}
