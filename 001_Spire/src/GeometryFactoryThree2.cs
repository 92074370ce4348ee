/*
 * Returns a GeometryXmlWriter built from constants: five PackedField entries, four AdjustItem
 * triples, one closed GeometryPath passing 6, 6 after its values, and two LinkItem pairs.
 * ShapeAdjust is empty and the fourth argument is null.
 */
using System.Drawing.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

    internal class GeometryFactoryThree2
    {
        public static GeometryXmlWriter CreateCompactGeometry() 
		{
			// The path mixes plain numbers with constant operands. Its 14 values fit two per
			// MoveTo or LineTo and four per ArcTo, as 2 + 2 + 4 + 2 + 4, and the first ArcTo's
			// group holds the literal -10800000.
			return new GeometryXmlWriter(
				new ShapeAdjust[0],
				new PackedField[]
				{
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329602L, 5L, 6L, false),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 6), ByteCode.MultiplyDivide, -27273042329602L, 1L, 6L, true)
				},
				new GeometryXmlWriter.AdjustItem[]
				{
					new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L),
					new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L),
					new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L),
					new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329607L, 0L)
				},
				null,
				new GeometryPath[]
				{
					new GeometryPath(
						new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close },
						new long[] { 1L, 0L, 6L, 0L, 1L, 3L, -27273042329613L, -10800000L, 1L, 6L, 1L, 3L, -27273042329615L, -27273042329614L },
						6L, 6L, ByteFlag.Normal, true, true)
				},
				new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329609L),
				new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329611L));
		}
    }
