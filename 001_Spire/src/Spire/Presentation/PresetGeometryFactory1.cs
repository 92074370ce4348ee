/*
 * Builds one fixed preset geometry and returns it as a GeometryXmlWriter. The method assembles two
 * adjust values, sixteen PackedField entries, four adjust items, two cell items, one closed
 * eight-point path and two link items as literal arrays, and hands them to the constructor in that
 * order. Nothing is kept between calls, so each call returns a new writer with the same contents.
 * The large negative constants reappear across several arrays; editing one occurrence changes only
 * that use and leaves the others on the old value.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory1
    {
		public static GeometryXmlWriter CreateGeometryVariant1()
        {
			// seed is used only as the second argument to each b call below, and each factory
			// passes its own value.
			int seed=17;
			// Two adjust values, 0 and 16667. CreateGeometryVariant2 lists the same two values in
			// reverse order.
			ShapeAdjust[] adjusts = new ShapeAdjust[] {
				new ShapeAdjust(TextLineFormatCollection.b("", seed), 0L), 
				new ShapeAdjust(TextLineFormatCollection.b("", seed), 16667L)};
			// The first two entries are Pin entries with operands 0, a positive constant and
			// 50000. Their positive constants, 27273042316901 and 27273042316902, reappear as the
			// second argument of the two cell items. The last three entries carry true as their
			// final flag and pair one shared operand with 1 and 4, 1 and 2, and 3 and 4.
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.Pin, 0L, 27273042316901L, 50000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.Pin, 0L, 27273042316902L, 50000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329617L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329617L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.IfElse, -27273042329620L, -27273042329614L, -27273042329617L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329621L, 1L, 2L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329622L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329622L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)};
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329625L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329626L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329627L)};
			// Each cell item repeats the 0 and 50000 of its matching Pin field. Three slots hold
			// 9223372036854775807, which is long.MaxValue.
			GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[] {
				new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329614L, -27273042329609L),
				new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329618L, -27273042329609L)};
			// Nine commands read sixteen values. MoveTo and the seven LineTo take one pair each,
			// which is eight pairs, and Close takes none. Width and height are passed as 0.
			GeometryPath[] paths = new GeometryPath[] {
				new GeometryPath(new ByteKind[] {
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.Close}, new long[] {
					-27273042329614L, -27273042329609L,
					-27273042329618L, -27273042329609L,
					-27273042329610L, -27273042329617L,
					-27273042329610L, -27273042329616L,
					-27273042329615L, -27273042329611L,
					-27273042329617L, -27273042329611L,
					-27273042329608L, -27273042329619L,
					-27273042329608L, -27273042329614L}, 0L, 0L, ByteFlag.Normal, true, true)};
			// The first link item repeats one constant for both members.
			return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329622L, -27273042329622L), new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329624L));
        }
    }
}
