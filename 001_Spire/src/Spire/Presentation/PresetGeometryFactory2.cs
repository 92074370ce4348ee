/*
 * Builds a second fixed preset geometry as a GeometryXmlWriter. It assembles two adjust values,
 * sixteen PackedField entries, four adjust items, two cell items, one closed path mixing LineTo
 * and ArcTo, and two link items, and passes them to the constructor in that order. Each call
 * returns a new writer with the same data. The first three fields, the last three fields, the
 * adjust items and the second link item match CreateGeometryVariant1. The middle fields, the
 * cells, the path and the first link item differ.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory2
    {
		public static GeometryXmlWriter CreateGeometryVariant2()
        {
			int seed=7;
			// Holds the same two adjust values as CreateGeometryVariant1, 16667 and 0, but in
			// reverse order.
			ShapeAdjust[] adjusts = new ShapeAdjust[] {
				new ShapeAdjust(TextLineFormatCollection.b("", seed), 16667L), 
				new ShapeAdjust(TextLineFormatCollection.b("", seed), 0L)};
			// Two entries pair different operands with 29289 and 100000. The single IfElse entry
			// takes three of the shared negative constants as its operands.
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.Pin, 0L, 27273042316901L, 50000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.Pin, 0L, 27273042316902L, 50000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329616L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329614L, 0L, -27273042329616L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329614L, 29289L, 100000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329616L, 29289L, 100000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.IfElse, -27273042329619L, -27273042329620L, -27273042329621L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329622L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329621L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)};
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329625L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329626L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329627L)};
			// The cells keep the Pin constants with 0 and 50000, and three long.MaxValue slots, as
			// in CreateGeometryVariant1. Only their final two constants differ from that variant.
			GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[] {
				new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329615L, -27273042329609L),
				new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329616L, -27273042329611L)};
			// Ten commands read 26 values, which is 13 pairs. MoveTo and the four LineTo take one
			// pair each, leaving eight pairs, two for each of the four ArcTo; Close takes none.
			// The array is laid out pair by pair in command order, so inserting or removing a
			// command shifts every later pair.
			GeometryPath[] paths = new GeometryPath[] {
				new GeometryPath(new ByteKind[] {
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.LineTo,
					ByteKind.ArcTo,
					ByteKind.Close}, new long[] {
					-27273042329614L, -27273042329609L,
					-27273042329615L, -27273042329609L,
					-27273042329614L, -27273042329614L,
					-27273042329627L, -27273042329625L,
					-27273042329610L, -27273042329618L,
					-27273042329616L, -27273042329616L,
					0L, -27273042329625L,
					-27273042329616L, -27273042329611L,
					-27273042329616L, -27273042329616L,
					-27273042329625L, -27273042329625L,
					-27273042329608L, -27273042329614L,
					-27273042329614L, -27273042329614L,
					-27273042329626L, -27273042329625L}, 0L, 0L, ByteFlag.Normal, true, true)};
			// The second link item is the same as in CreateGeometryVariant1; the first differs
			// only in its second member.
			return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329622L, -27273042329620L), new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329624L));
        }
    }
}
