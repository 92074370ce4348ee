/*
 * Builds one GeometryXmlWriter entirely from constant tables: six adjust values, nine packed
 * fields, four adjust items, three cell items, two paths and two link items. Nothing is read or
 * computed at run time, so every call passes the same data, and the tables are tied together by
 * repeated values.
 */
using Spire.Presentation;

/// <summary>
/// Holds no instance state; the class only hosts the static factory below.
/// </summary>
internal class PresetGeometryDataThird
{
	/// <summary>
	/// Returns a new writer on each call, so callers never share an instance through this method.
	/// </summary>
	public static GeometryXmlWriter CreateThirdGeometry()
	{
		// The cross-references must stay in step. The values 27273042316901 to 27273042316906 are
		// the second argument of the first six PackedField entries, and the same values appear in
		// the three CellItem entries. The last two values of each CellItem are exactly the six
		// coordinates of the second GeometryPath. The first path's coordinates reuse the values in
		// the AdjustItem and LinkItem entries. Editing one table without the others breaks those
		// links.
		return new GeometryXmlWriter(new ShapeAdjust[6]
		{
			new ShapeAdjust("", 18750L),
			new ShapeAdjust("", -8333L),
			new ShapeAdjust("", 18750L),
			new ShapeAdjust("", -16667L),
			new ShapeAdjust("", 112500L),
			new ShapeAdjust("", -46667L)
		}, new PackedField[9]
		{
			new PackedField("", (ByteCode)0, -27273042329603L, 27273042316901L, 100000L, false),
			new PackedField("", (ByteCode)0, -27273042329602L, 27273042316902L, 100000L, false),
			new PackedField("", (ByteCode)0, -27273042329603L, 27273042316903L, 100000L, false),
			new PackedField("", (ByteCode)0, -27273042329602L, 27273042316904L, 100000L, false),
			new PackedField("", (ByteCode)0, -27273042329603L, 27273042316905L, 100000L, false),
			new PackedField("", (ByteCode)0, -27273042329602L, 27273042316906L, 100000L, false),
			new PackedField("", (ByteCode)0, -27273042329601L, 1L, 4L, true),
			new PackedField("", (ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField("", (ByteCode)0, -27273042329601L, 3L, 4L, true)
		}, new GeometryXmlWriter.AdjustItem[4]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329618L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329619L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329620L)
		}, new GeometryXmlWriter.CellItem[3]
		{
			new GeometryXmlWriter.CellItem(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
			new GeometryXmlWriter.CellItem(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L),
			new GeometryXmlWriter.CellItem(false, 27273042316906L, -2147483647L, 2147483647L, 27273042316905L, -2147483647L, 2147483647L, -27273042329617L, -27273042329616L)
		}, new GeometryPath[2]
		{
			new GeometryPath(new ByteKind[5]
			{
				(ByteKind)1,
				(ByteKind)2,
				(ByteKind)2,
				(ByteKind)2,
				(ByteKind)0
			}, new long[8]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L,
				-27273042329608L,
				-27273042329611L
			}, 0L, 0L, (ByteFlag)1, true, false),
			new GeometryPath(new ByteKind[3]
			{
				(ByteKind)1,
				(ByteKind)2,
				(ByteKind)2
			}, new long[6]
			{
				-27273042329613L,
				-27273042329612L,
				-27273042329615L,
				-27273042329614L,
				-27273042329617L,
				-27273042329616L
			}, 0L, 0L, (ByteFlag)0, true, false)
		}, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
	}
}
