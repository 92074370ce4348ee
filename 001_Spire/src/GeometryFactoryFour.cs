/*
 * Returns a GeometryXmlWriter built only from constants: eight PackedField entries, four
 * AdjustItem triples, three GeometryPath outlines and two LinkItem pairs, with an empty
 * ShapeAdjust array and null in the fourth argument. The three paths draw on largely the same
 * coordinate numbers, ordered and split into subpaths differently, and each passes 21600, 21600
 * after its values. The method takes no input, so repeated calls produce equal tables in new
 * arrays.
 */
using System.Drawing.Text;
using Spire.Presentation.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
    internal class GeometryFactoryFour
    {
        /// <summary>
        /// The first five PackedField entries take fractions over 21600 whose numerators also
        /// appear in the paths. 3675 and 20782 appear as the second value of pairs such as (18595,
        /// 3675) and (0, 20782), and 9298 and 18595 appear as the first value of pairs such as
        /// (9298, 18022). The last three entries use 3/4, 1/2 and 1/4 with the trailing flag set.
        /// </summary>
        public static GeometryXmlWriter CreateDetailedGeometry()
        {
			// The value counts fit two per MoveTo or LineTo and six per CubicBezierTo. The first
			// path's three closed subpaths take 12, 16 and 16 values, 44 in all. The second path
			// leaves its last two subpaths without Close and takes 12, 14 and 14, 40 in all. The
			// third path is a single closed subpath of 2 + 6 + 2 + 6 + 2 + 6 + 6×2 = 36 values.
			return new GeometryXmlWriter(
				new ShapeAdjust[0],
				new PackedField[]
				{
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329603L, 3675L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329603L, 20782L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329602L, 9298L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329602L, 12286L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329602L, 18595L, 21600L, false),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
					new PackedField(TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
				},
				new GeometryXmlWriter.AdjustItem[]
				{
					new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329609L, -27273042329617L),
					new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329618L),
					new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329613L, -27273042329619L),
					new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
				},
				null,
				new GeometryPath[]
				{
					new GeometryPath(
						new ByteKind[]
						{
							ByteKind.MoveTo, ByteKind.CubicBezierTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close,
							ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.CubicBezierTo, ByteKind.LineTo, ByteKind.Close,
							ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.CubicBezierTo, ByteKind.LineTo, ByteKind.Close
						},
						new long[] { 0L, 20782L, 9298L, 23542L, 9298L, 18022L, 18595L, 18022L, 18595L, 3675L, 0L, 3675L, 1532L, 3675L, 1532L, 1815L, 20000L, 1815L, 20000L, 16252L, 19298L, 16252L, 18595L, 16352L, 18595L, 16352L, 18595L, 3675L, 2972L, 1815L, 2972L, 0L, 21600L, 0L, 21600L, 14392L, 20800L, 14392L, 20000L, 14467L, 20000L, 14467L, 20000L, 1815L },
						21600L, 21600L, ByteFlag.Normal, false, false),
					new GeometryPath(
						new ByteKind[]
						{
							ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.CubicBezierTo, ByteKind.Close,
							ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.CubicBezierTo,
							ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.CubicBezierTo
						},
						new long[] { 0L, 3675L, 18595L, 3675L, 18595L, 18022L, 9298L, 18022L, 9298L, 23542L, 0L, 20782L, 1532L, 3675L, 1532L, 1815L, 20000L, 1815L, 20000L, 16252L, 19298L, 16252L, 18595L, 16352L, 18595L, 16352L, 2972L, 1815L, 2972L, 0L, 21600L, 0L, 21600L, 14392L, 20800L, 14392L, 20000L, 14467L, 20000L, 14467L },
						21600L, 21600L, ByteFlag.None, true, false),
					new GeometryPath(
						new ByteKind[]
						{
							ByteKind.MoveTo, ByteKind.CubicBezierTo, ByteKind.LineTo, ByteKind.CubicBezierTo, ByteKind.LineTo, ByteKind.CubicBezierTo,
							ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
							ByteKind.Close
						},
						new long[] { 0L, 20782L, 9298L, 23542L, 9298L, 18022L, 18595L, 18022L, 18595L, 16352L, 18595L, 16352L, 19298L, 16252L, 20000L, 16252L, 20000L, 14467L, 20000L, 14467L, 20800L, 14392L, 21600L, 14392L, 21600L, 0L, 2972L, 0L, 2972L, 1815L, 1532L, 1815L, 1532L, 3675L, 0L, 3675L },
						21600L, 21600L, ByteFlag.None, false, true)
				},
				new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329612L),
				new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329613L));
        }
    }
