/*
 * Five factories each build one fixed GeometryXmlWriter from literal data and hand it to the
 * constructor in the same order: ShapeAdjust defaults, PackedField entries, AdjustItem entries,
 * CellItem entries, GeometryPath outlines, then two LinkItem pairs. The factories share no state
 * and keep none, and every call allocates new arrays and a new writer. The same long literals
 * recur across the arrays of one factory and from one factory to the next. When a value changes in
 * one array, a maintainer has to look for the same literal in the sibling arrays of that factory.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.License;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex;
using System.Web;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Xml.XPath;

#region FirstGeometryFactory

class FirstGeometryFactory
{
	/// <summary>
	/// Passes two ShapeAdjust defaults (16667 and 0), sixteen PackedField entries, four AdjustItem
	/// entries, two CellItem entries and one path of ten commands, and ends with two LinkItem
	/// pairs, the first of which repeats one literal in both places.
	/// </summary>
	public static GeometryXmlWriter CreateFirstGeometry()
	{
		// All sixteen entries take their name from b with argument 15. The first two apply
		// StretchX to 27273042316901 and 27273042316902, the same positive literals that head the
		// two CellItem entries, each with 50000. The middle entries combine sum, prod and min.
		// Only the last three set the final flag, and they carry the operand pairs (1, 4), (1, 2)
		// and (3, 4).
		PackedField[] veca = new PackedField[]
			{
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.StretchX, 0,
					27273042316901,
					50000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.StretchX, 0,
					27273042316902,
					50000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329604, -27273042329612,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.prod, -27273042329611, 0, -27273042329614,
					false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329604, -27273042329613,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.prod, -27273042329610, 0, -27273042329616,
					false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.prod, -27273042329611, 0, -27273042329616,
					false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329614, 29289,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329616, 29289,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.prod, -27273042329619, 0,
					-27273042329620, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.min, -27273042329621,
					-27273042329619, -27273042329620, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.prod, -27273042329610, 0,
					-27273042329622, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.prod, -27273042329611, 0,
					-27273042329622, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329601, 1, 4, true),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329601, 1, 2, true),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329601, 3, 4, true)
			};
		// Each entry takes three long values, and only the first passes 0 as its third. The Fifth
		// factory repeats these first two values in the same order.
		GeometryXmlWriter.AdjustItem[] vecb = new GeometryXmlWriter.AdjustItem[]
			{
				new GeometryXmlWriter.AdjustItem(-27273042329610,
					-27273042329607, 0),
				new GeometryXmlWriter.AdjustItem(-27273042329606,
					-27273042329611, -27273042329625),
				new GeometryXmlWriter.AdjustItem(-27273042329608,
					-27273042329607, -27273042329626),
				new GeometryXmlWriter.AdjustItem(-27273042329606,
					-27273042329609, -27273042329627)
			};

		// Bắt đầu khởi tạo các thông số cho hình dạng này
		GeometryXmlWriter.CellItem[] vecc = new GeometryXmlWriter.CellItem[]
			{
				new GeometryXmlWriter.CellItem(false, 27273042316901,
					0, 50000, long.MaxValue,
					long.MaxValue, long.MaxValue,
					-27273042329614, -27273042329609),
				new GeometryXmlWriter.CellItem(false, 27273042316902,
					0, 50000, long.MaxValue,
					long.MaxValue, long.MaxValue,
					-27273042329617, -27273042329609)
			};
		// The command list is MoveTo, four alternating LineTo and ArcTo commands, then Close. The
		// value array holds 26 values for those nine non-Close commands, and unlike the Second and
		// Fourth factories the two size arguments after it are 0.
		GeometryPath[] vecd = new GeometryPath[]
			{
				new GeometryPath
					(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close},
					new long[]
						{-27273042329614, -27273042329609, -27273042329617, -27273042329609, -27273042329616, -27273042329616, -27273042329627, -27273042329625, -27273042329610,
						 -27273042329615, -27273042329614, -27273042329614,                0, -27273042329625, -27273042329616, -27273042329611, -27273042329616, -27273042329616, -27273042329625, -27273042329625, -27273042329608, -27273042329614, -27273042329614, -27273042329614, -27273042329626, -27273042329625},
					0,0, ByteFlag.Normal,true, true)
			};
		// Kết thúc khởi tạo các thông số cho hình dạng này
		return new GeometryXmlWriter(
			new ShapeAdjust[]
				{
					new ShapeAdjust(TextLineFormatCollection.b("", 15), 16667),
					new ShapeAdjust(TextLineFormatCollection.b("", 15), 0)
				},
			veca, vecb, vecc, vecd,
			new GeometryXmlWriter.LinkItem(-27273042329622,
					-27273042329622),
			new GeometryXmlWriter.LinkItem(-27273042329623,
					-27273042329624)
			);
	}
}

#endregion

#region SecondGeometryFactory

class SecondGeometryFactory
{
	/// <summary>
	/// Passes an empty ShapeAdjust array, seven PackedField entries, four AdjustItem entries, null
	/// for the CellItem array and one closed path. The path's eight values pair as (0,0), (5,0),
	/// (4,5) and (1,5): one pair for the MoveTo and one for each of the three LineTo commands
	/// before Close. The two 5s after the array match the largest coordinate used.
	/// </summary>
	public static GeometryXmlWriter CreateSecondGeometry()
	{
		// Every entry takes its name from b with argument 14 and carries a small integer pair: (4,
		// 5), (9, 10), (3, 4), (1, 10), (1, 2), (1, 4) and (1, 5). The first two leave the final
		// flag false, and the other five set it.
		PackedField[] veca = new PackedField[]
			{
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329602, 4, 5, false),
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329602, 9, 10, false),
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329601, 3, 4, true),
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329602, 1, 10, true),
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329601, 1, 2, true),
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329601, 1, 4, true),
				new PackedField(TextLineFormatCollection.b("", 14),
					ByteCode.sum, -27273042329602, 1, 5, true)
			};

		// Four entries. Only the fourth passes 0 in its third position, and the first and third
		// share their first value.
		GeometryXmlWriter.AdjustItem[] vecb = new GeometryXmlWriter.AdjustItem[]
			{
				new GeometryXmlWriter.AdjustItem(-27273042329606,
					-27273042329609, -27273042329614),
				new GeometryXmlWriter.AdjustItem(-27273042329615,
					-27273042329607, -27273042329616),
				new GeometryXmlWriter.AdjustItem(-27273042329606,
					-27273042329611, -27273042329617),
				new GeometryXmlWriter.AdjustItem(-27273042329613,
					-27273042329607, 0)
			};

		// Bắt đầu khởi tạo các thông số cho hình dạng này
		GeometryPath[] vecc = new GeometryPath[]
			{
				new GeometryPath
					(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close},
					new long[]{0, 0, 5, 0, 4, 5, 1, 5}, 5,
					5, ByteFlag.Normal, true, true)
			};
		// Kết thúc khởi tạo các thông số cho hình dạng này

		return new GeometryXmlWriter(new ShapeAdjust[]{},
			veca, vecb, null, vecc,
			new GeometryXmlWriter.LinkItem(-27273042329618,
					-27273042329609),
			new GeometryXmlWriter.LinkItem(-27273042329612,
					-27273042329611));
	}
}

#endregion

#region ThirdGeometryFactory

class ThirdGeometryFactory
{
	/// <summary>
	/// Passes three ShapeAdjust defaults (25000, 50000, 25000), forty-five PackedField entries,
	/// five AdjustItem entries, three CellItem entries and three paths with the flags Normal,
	/// Lighten and None. It ends with the same two LinkItem pairs that the Fifth factory uses.
	/// </summary>
	public static GeometryXmlWriter CreateThirdGeometry()
	{
		// Every entry takes its name from b with argument 19. The entries mix sum, prod, val, cos,
		// atan2 and StretchX. Each StretchX entry applies one of the positive literals
		// 27273042316901 to 27273042316903, which also appear in the CellItem entries, to a
		// negative literal. Only the last five set the final flag, with the pairs (1, 2), (1, 2),
		// (1, 3), (1, 4) and (3, 4).
		PackedField[] veca = new PackedField[]
			{
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, 50000,
					-27273042329603,
					-27273042329604, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.StretchX, 0,
					27273042316902,
					-27273042329612, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.StretchX, 0,
					27273042316901,
					-27273042329613, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329604,
					-27273042329614, 100000, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329604,
					-27273042329613, 100000, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.val, -27273042329615,
					-27273042329616, 4, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329652, 0,
					-27273042329617, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329618, 2, 1, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329619,
					-27273042329619, 1, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329615,
					-27273042329615, 1, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329620, 0,
					-27273042329621, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.cos, -27273042329622, 0, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329623,
					-27273042329602, -27273042329619, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, 100000,
					-27273042329624, -27273042329604, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.StretchX, 0,
					27273042316903,
					-27273042329625, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329604,
					-27273042329626, 100000, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329618,
					-27273042329615, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329602,
					-27273042329602, 1, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329627,
					-27273042329627, 1, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329629, 0,
					-27273042329630, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.cos, -27273042329631, 0, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329632,
					-27273042329618, -27273042329602, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329618,
					-27273042329633, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329628,
					-27273042329633, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329616, 0,
					-27273042329615, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329636, 1, 2, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329634, 0,
					-27273042329637, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329635,
					-27273042329637, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329616, 1, 2, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329611, 0,
					-27273042329640, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329608,
					-27273042329627, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.atan2, -27273042329627,
					-27273042329633, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, 0, 0,
					-27273042329643, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329608,
					-27273042329624, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.val, -27273042329618,
					-27273042329628, 2, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329615, 1, 2, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.atan2, -27273042329624,
					-27273042329647, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329648, 0,
					-27273042329643, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, -27273042329643,
					-27273042329648, 0, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.prod, 0, 0,
					-27273042329648, false),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329603, 1, 2, true),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329601, 1, 2, true),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329601, 1, 3, true),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329601, 1, 4, true),
				new PackedField(TextLineFormatCollection.b("", 19),
					ByteCode.sum, -27273042329601, 3, 4, true)
			};

		// The first four entries have a nonzero third value, and the first two share the same one.
		// The fifth entry passes 0.
		GeometryXmlWriter.AdjustItem[] vecb = new GeometryXmlWriter.AdjustItem[]
			{
				new GeometryXmlWriter.AdjustItem(-27273042329608,
					-27273042329647,
					-27273042329653),
				new GeometryXmlWriter.AdjustItem(-27273042329642,
					-27273042329638,
					-27273042329653),
				new GeometryXmlWriter.AdjustItem(-27273042329608,
					-27273042329641,
					-27273042329654),
				new GeometryXmlWriter.AdjustItem(-27273042329642,
					-27273042329639,
					-27273042329655),
				new GeometryXmlWriter.AdjustItem(-27273042329610,
					-27273042329646, 0)
			};

		// Bắt đầu khởi tạo các thông số cho hình dạng này
		GeometryXmlWriter.CellItem[] vecc = new GeometryXmlWriter.CellItem[]
			{
				new GeometryXmlWriter.CellItem(false,
					long.MaxValue, long.MaxValue, long.MaxValue,
					27273042316901, 0,
					-27273042329613,
					-27273042329642,
					-27273042329634),
				new GeometryXmlWriter.CellItem(false,
					long.MaxValue, long.MaxValue, long.MaxValue,
					27273042316902, 0,
					-27273042329612,
					-27273042329610,
					-27273042329638),
				new GeometryXmlWriter.CellItem(false,
					27273042316903, 0,
					-27273042329625,
					long.MaxValue, long.MaxValue, long.MaxValue,
					-27273042329642,
					-27273042329611)
			};
		// The first path (Normal) and the second (Lighten) both end with false, false, while the
		// third (None) ends with true, false. The third path opens with the second path's twelve
		// values unchanged. After a further eight values, it repeats the first ten values of the
		// first path. Editing either of the first two paths therefore means updating the matching
		// run in the third.
		GeometryPath[] vecd = new GeometryPath[]
			{
				new GeometryPath
					(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.Close},
					new long[]
						{-27273042329608, -27273042329641, -27273042329642, -27273042329638,
						 -27273042329642, -27273042329634,
						 -27273042329602, -27273042329618, -27273042329643,
						 -27273042329649,
						 -27273042329602, -27273042329618, -27273042329651,
						 -27273042329650, -27273042329642, -27273042329639},
					0,0,ByteFlag.Normal, false, false),
				new GeometryPath
					(
					new ByteKind[]{ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close},
					new long[]
						{
							-27273042329610, -27273042329628, -27273042329602,
							-27273042329618,
							0, -5400000, -27273042329608,
							-27273042329609,
							-27273042329602, -27273042329618, -27273042329656,
							-27273042329655
						},
					0,0,
					ByteFlag.Lighten,false, false),
				new GeometryPath(
					new ByteKind[]{ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.ArcTo},
					new long[]
						{-27273042329610, -27273042329628, -27273042329602, -27273042329618,
						 0, -5400000, -27273042329608, -27273042329609, -27273042329602, -27273042329618, -27273042329656,
						 -27273042329655, -27273042329610, -27273042329628, -27273042329602, -27273042329618,  0,
						 -27273042329643, -27273042329642, -27273042329639, -27273042329608, -27273042329641, -27273042329642,
						 -27273042329638, -27273042329642, -27273042329634, -27273042329602, -27273042329618,
						 -27273042329643, -27273042329649},
					0,0, ByteFlag.None,true, false)
			};

		// Kết thúc khởi tạo các thông số cho hình dạng này
		return new GeometryXmlWriter(
			new ShapeAdjust[]
				{
					new ShapeAdjust(TextLineFormatCollection.b("", 19), 25000),
					new ShapeAdjust(TextLineFormatCollection.b("", 19), 50000),
					new ShapeAdjust(TextLineFormatCollection.b("", 19), 25000),
				},
			veca, vecb,
			vecc, vecd,
			new GeometryXmlWriter.LinkItem(-27273042329608,
					-27273042329609),
			new GeometryXmlWriter.LinkItem(-27273042329610,
					-27273042329611));
	}
}

#endregion

#region FourthGeometryFactory

class FourthGeometryFactory
{
	/// <summary>
	/// Passes empty ShapeAdjust and PackedField arrays, null for the AdjustItem, CellItem and both
	/// link parameters, and two paths laid out in a 10 by 10 space given directly by the size
	/// arguments.
	/// </summary>
	public static GeometryXmlWriter CreateFourthGeometry()
	{
		// The first path's values pair as (0,0) to (10,10) and (0,10) to (10,0). That gives two
		// separate segments, one started by each MoveTo. The second path visits (0,0), (0,10),
		// (10,10) and (10,0), then closes, tracing the border of the same space. The segments use
		// None with true, false, and the border uses Normal with false, true.
		GeometryPath[] vecc = new GeometryPath[]
			{
				new GeometryPath
					(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.MoveTo, ByteKind.LineTo},
					new long[]{0,0,10,10,0,10,10,0}, 10,10, ByteFlag.None, true, false),
				new GeometryPath
					(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close},
					new long[]{0,0,0,10,10,10,10,0}, 10,10, ByteFlag.Normal,false, true)
			};
		// The first two parameters get empty arrays, while the AdjustItem, CellItem and link
		// parameters get null, so the writer receives both kinds of absence from this one call.
		return new GeometryXmlWriter(new ShapeAdjust[]{}, new PackedField[]{}, null, null, vecc, null, null);
	}
}

#endregion

#region FifthGeometryFactory

class FifthGeometryFactory
{
	/// <summary>
	/// Passes four ShapeAdjust defaults (18750, -8333, 112500, -38333), seven PackedField entries,
	/// four AdjustItem entries, two CellItem entries and three paths. Each CellItem pairs one
	/// positive literal with another (27273042316902 with 27273042316901, and 27273042316904 with
	/// 27273042316903), each bounded by -2147483647 and 2147483647, the int maximum and its
	/// negation. The First factory's entries instead hold 0, 50000 and long.MaxValue in those
	/// places.
	/// </summary>
	public static GeometryXmlWriter CreateFifthGeometry()
	{
		// Each of the first four entries sums one of the positive literals 27273042316901 to
		// 27273042316904, the ones the CellItem entries use, with 100000. The last three match the
		// First factory's final three entries exactly, operands and flag included.
		PackedField[] veca = new PackedField[]
			{
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329603, 27273042316901,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329602, 27273042316902,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329603, 27273042316903,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329602, 27273042316904,
					100000, false),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329601, 1, 4, true),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329601, 1, 2, true),
				new PackedField(TextLineFormatCollection.b("", 15),
					ByteCode.sum, -27273042329601, 3, 4, true)
			};

		// These repeat the First factory's AdjustItem entries in the same order: the first two
		// values match, and only the nonzero third values differ.
		GeometryXmlWriter.AdjustItem[] vecb = new GeometryXmlWriter.AdjustItem[]
			{
				new GeometryXmlWriter.AdjustItem(-27273042329610,
					-27273042329607, 0),
				new GeometryXmlWriter.AdjustItem(-27273042329606,
					-27273042329611, -27273042329616),
				new GeometryXmlWriter.AdjustItem(-27273042329608,
					-27273042329607, -27273042329617),
				new GeometryXmlWriter.AdjustItem(-27273042329606,
					-27273042329609, -27273042329618)
			};

		// Bắt đầu khởi tạo các thông số cho hình dạng này
		GeometryXmlWriter.CellItem[] vecc = new GeometryXmlWriter.CellItem[]
			{
				new GeometryXmlWriter.CellItem(false, 27273042316902,
					-2147483647, 2147483647, 27273042316901,
					-2147483647, 2147483647, -27273042329613,
					-27273042329612),
				new GeometryXmlWriter.CellItem(false, 27273042316904,
					-2147483647, 2147483647, 27273042316903,
					-2147483647, 2147483647, -27273042329615,
					-27273042329614)
			};
		// The first path closes an outline whose eight values use four literals, each twice. They
		// are the same four literals carried by the two LinkItem pairs below. The other two paths
		// are open two-point strokes with ByteFlag.None. The last one runs between the value pairs
		// that end the two CellItem entries, (-27273042329613, -27273042329612) and
		// (-27273042329615, -27273042329614).
		GeometryPath[] vecd = new GeometryPath[]
			{
				new GeometryPath
					(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
					new long[]
						{
							-27273042329608,
							-27273042329609, -27273042329610, -27273042329609,
							-27273042329610, -27273042329611, -27273042329608,
							-27273042329611
						}, 0, 0, ByteFlag.Normal, false, false),
				new GeometryPath
					(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo },
					new long[] { -27273042329613, -27273042329609, -27273042329613, -27273042329611
					}, 0, 0, ByteFlag.None,true, false),
				new GeometryPath
					(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo },
					new long[] { -27273042329613, -27273042329612, -27273042329615, -27273042329614
					}, 0, 0, ByteFlag.None,true, false)
			};
		// Kết thúc khởi tạo các thông số cho hình dạng này
		return new GeometryXmlWriter(
			new ShapeAdjust[]
				{
					new ShapeAdjust(TextLineFormatCollection.b("", 15), 18750),
					new ShapeAdjust(TextLineFormatCollection.b("", 15), -8333),
					new ShapeAdjust(TextLineFormatCollection.b("", 15), 112500),
					new ShapeAdjust(TextLineFormatCollection.b("", 15), -38333),
				},
			veca, vecb, vecc, vecd,
			new GeometryXmlWriter.LinkItem(-27273042329608,
					-27273042329609),
			new GeometryXmlWriter.LinkItem(-27273042329610,
					-27273042329611)
			);
	}
}

#endregion
