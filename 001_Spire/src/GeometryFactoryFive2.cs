/*
 * Builds one fixed GeometryXmlWriter description entirely from literal tables. These are five
 * PackedField entries, four AdjustItem triples, three GeometryPath outlines and two LinkItem
 * pairs, with an empty ShapeAdjust array and null in the fourth argument. Nothing is read from
 * input, so each call yields the same tables in newly allocated arrays.
 */
using System.Drawing.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;
    internal class GeometryFactoryFive2
    {

        public static GeometryXmlWriter CreateSimpleGeometry() {
			// The first and third paths carry the same five commands and the same eight values,
			// followed by the same 1, 1 pair, and differ only in ByteFlag and the two trailing
			// booleans. The middle path passes 8, 8 after its values and holds two MoveTo/LineTo
			// pairs with no Close, so its eight values give two values to each of its four
			// commands.
			return new GeometryXmlWriter(
				new ShapeAdjust[0],
				new PackedField[]
				{
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329602L, 1L, 8L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329603L, 1L, 8L, true)
				},
				new GeometryXmlWriter.AdjustItem[]
				{
					new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329612L),
					new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329613L),
					new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329614L),
					new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
				},
				null,
				new GeometryPath[]
				{
					new GeometryPath(
						new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
						new long[] { 0L, 0L, 1L, 0L, 1L, 1L, 0L, 1L },
						1L, 1L, ByteFlag.Normal, false, false),
					new GeometryPath(
						new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.MoveTo, ByteKind.LineTo },
						new long[] { 1L, 0L, 1L, 8L, 0L, 1L, 8L, 1L },
						8L, 8L, ByteFlag.None, true, false),
					new GeometryPath(
						new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
						new long[] { 0L, 0L, 1L, 0L, 1L, 1L, 0L, 1L },
						1L, 1L, ByteFlag.None, true, true)
				},
				new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329616L),
				new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));	
		}
    }
