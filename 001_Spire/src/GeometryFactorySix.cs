/*
 * Returns a GeometryXmlWriter defined by constants: nine PackedField entries, four AdjustItem
 * triples, one closed GeometryPath and two LinkItem pairs, with an empty ShapeAdjust array and
 * null in the fourth argument. The path lists only large constant operands and 0 rather than plain
 * numbers, and it passes 0, 0 after its values. The first LinkItem repeats one operand for both of
 * its arguments.
 */
using System.Drawing.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

    internal class GeometryFactorySix
    {

		public static GeometryXmlWriter CreateBorderedGeometry() 
		{
			// After a MoveTo, the path alternates ArcTo and LineTo, and its 24 values fit two per
			// MoveTo or LineTo and four per ArcTo: 2 + 4×4 + 3×2 = 24. The PackedField list opens
			// with AddSubtract entries of the form (a, 0, b). It also holds a MultiplyDivide by
			// 29289 over 100000 whose first operand is the same constant that fills most of the
			// path's values.
			return new GeometryXmlWriter(
				new ShapeAdjust[0],
				new PackedField[]
				{
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329617L, false),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329617L, false),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.MultiplyDivide, -27273042329617L, 29289L, 100000L, false),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.MultiplyDivide, -27273042329604L, 1L, 6L, true),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
					new PackedField(TextLineFormatCollection.b("", 1), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
				},
				new GeometryXmlWriter.AdjustItem[]
				{
					new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329618L),
					new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329619L),
					new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329620L),
					new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
				},
				null,
				new GeometryPath[]
				{
					new GeometryPath(
						new ByteKind[] { ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close },
						new long[] { -27273042329608L, -27273042329617L, -27273042329617L, -27273042329617L, -27273042329619L, -27273042329620L, -27273042329612L, -27273042329609L, -27273042329617L, -27273042329617L, -27273042329618L, -27273042329620L, -27273042329610L, -27273042329613L, -27273042329617L, -27273042329617L, 0L, -27273042329620L, -27273042329617L, -27273042329611L, -27273042329617L, -27273042329617L, -27273042329620L, -27273042329620L },
						0L, 0L, ByteFlag.Normal, true, true)
				},
				new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329614L),
				new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329616L));
		}
    }
