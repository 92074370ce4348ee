/*
 * Produces a GeometryXmlWriter from constant tables describing one closed outline: eleven
 * PackedField entries, four AdjustItem triples, a single GeometryPath and two LinkItem pairs, with
 * no ShapeAdjust entries and null in the fourth argument. Nothing varies between calls apart from
 * the freshly allocated arrays.
 */
using System.Drawing.Text;
using Spire.Presentation.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

    internal class GeometryFactoryOne
    {
        /// <summary>
        /// The path has one MoveTo, twenty-three LineTo and a Close. Its 48 values form 24 pairs,
        /// one for each point command, followed by 21600, 21600.
        /// </summary>
        public static GeometryXmlWriter CreateOutlineGeometry() 
		{
			// Eight PackedField entries take fractions over 21600 whose numerators are path
			// values. Those sharing one first operand (4627, 8485, 16702, 14522) match first
			// values of pairs such as (4627, 7617) and (14522, 0). Those sharing the other (6320,
			// 8615, 13937, 13290) match second values such as (7312, 6320) and (21600, 13290). The
			// remaining three entries use 3/4, 1/2 and 1/4 with the trailing flag set. Every entry
			// repeats the same TextLineFormatCollection.b call with identical arguments.
			return new GeometryXmlWriter(
				new ShapeAdjust[0],
				new PackedField[]
				{
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329602L, 4627L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329602L, 8485L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329602L, 16702L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329602L, 14522L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329603L, 6320L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329603L, 8615L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329603L, 13937L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329603L, 13290L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
					new PackedField(TextLineFormatCollection.b("", 17), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
				},
				new GeometryXmlWriter.AdjustItem[]
				{
					new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329609L, -27273042329620L),
					new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329617L, -27273042329621L),
					new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329611L, -27273042329622L),
					new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329619L, 0L)
				},
				null,
				new GeometryPath[]
				{
					new GeometryPath(
						new ByteKind[]
						{
							ByteKind.MoveTo,
							ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
							ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
							ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
							ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
							ByteKind.Close
						},
						new long[] { 10800L, 5800L, 14522L, 0L, 14155L, 5325L, 18380L, 4457L, 16702L, 7315L, 21097L, 8137L, 17607L, 10475L, 21600L, 13290L, 16837L, 12942L, 18145L, 18095L, 14020L, 14457L, 13247L, 19737L, 10532L, 14935L, 8485L, 21600L, 7715L, 15627L, 4762L, 17617L, 5667L, 13937L, 135L, 14587L, 3722L, 11775L, 0L, 8615L, 4627L, 7617L, 370L, 2295L, 7312L, 6320L, 8352L, 2295L },
						21600L, 21600L, ByteFlag.Normal, true, true)
				},
				new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329616L),
				new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329618L));
		}
    }
