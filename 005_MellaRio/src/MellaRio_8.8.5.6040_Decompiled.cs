/*
 * Defines a worksheet cell-range value, a record that pairs a range with a flag byte and a data
 * payload, two shapes that build outline paths, and small shape collection and format holders.
 * CellRange4 is a plain four-corner value that is compared by its top-left cell and printed or
 * parsed through AddressParser.avfc. CellRecord keeps such a range and rewrites it when cells are
 * moved, inserted or placed, passing its data to CellWriter2 each time. StarburstShape and
 * BeveledShape size their outlines from the first entry of ShapeModel.arlg.mld when there is one,
 * otherwise from a built-in default.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellRange4 : IComparable
{
	public int FirstColumn;

	public int LastColumn;

	public int FirstRow;

	public int LastRow;

	/// <summary>
	/// Orders ranges by FirstColumn, then FirstRow, and ignores the last corner, so two ranges with
	/// the same top-left cell compare equal whatever their size. Unboxing throws
	/// InvalidCastException for any other type and NullReferenceException for null.
	/// </summary>
	public int CompareTo(object A_0)
	{
		CellRange4 other = (CellRange4)A_0;
		if (FirstColumn > other.FirstColumn)
		{
			return 1;
		}
		if (FirstColumn < other.FirstColumn)
		{
			return -1;
		}
		if (FirstRow > other.FirstRow)
		{
			return 1;
		}
		if (FirstRow < other.FirstRow)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Builds the text from the first and last cell addresses, then the four raw coordinates, with
	/// strings from RecordTableEnumerator.b placed around and between them.
	/// </summary>
	public override string ToString()
	{
		int key = 15;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(AddressParser.avfc(FirstColumn, FirstRow));
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(AddressParser.avfc(LastColumn, LastRow));
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(FirstColumn);
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(FirstRow);
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(LastColumn);
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		stringBuilder.Append(LastRow);
		stringBuilder.Append(RecordTableEnumerator.b("", key));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Produces a field-by-field copy; because the struct is a value type, plain assignment gives
	/// the same result.
	/// </summary>
	internal static CellRange4 Copy(CellRange4 source)
	{
		return new CellRange4
		{
			FirstColumn = source.FirstColumn,
			FirstRow = source.FirstRow,
			LastColumn = source.LastColumn,
			LastRow = source.LastRow
		};
	}

	public static CellRange4 FromCoordinates(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		return new CellRange4
		{
			FirstColumn = firstColumn,
			FirstRow = firstRow,
			LastColumn = lastColumn,
			LastRow = lastRow
		};
	}

	/// <summary>
	/// Each address is split into column and row by AddressParser.avfc, and the same out variables
	/// are reused for the second address.
	/// </summary>
	public static CellRange4 Parse(string firstAddress, string lastAddress)
	{
		CellRange4 result = default(CellRange4);
		AddressParser.avfc(firstAddress, out int column, out int row);
		result.FirstColumn = column;
		result.FirstRow = row;
		AddressParser.avfc(lastAddress, out column, out row);
		result.LastColumn = column;
		result.LastRow = row;
		return result;
	}
}
internal partial class FontSpec
{
	internal string FontName;

	internal int FontSize;

	internal FontStyle Style;

	internal ArrayList Items = new ArrayList();
}
/// <summary>
/// Holds a cell range, an encoded data payload and a flag byte, and keeps the range in step with
/// sheet edits that it forwards to CellWriter2.
/// </summary>
internal class CellRecord
{
	private CellRange4 range;

	private byte[] data;

	private byte flags;

	internal CellRange4 Range
	{
		get
		{
			return range;
		}
		set
		{
			range = value;
		}
	}

	/// <summary>
	/// Bit 0x10 of the flag byte.
	/// </summary>
	internal bool Flagged
	{
		get
		{
			return (flags & 0x10u) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 16;
			}
			else
			{
				flags &= 239;
			}
		}
	}

	internal byte Category
	{
		get
		{
			return (byte)(flags & 0xF0u);
		}
		set
		{
			flags &= 240;
			flags |= value;
		}
	}

	internal byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	internal CellRecord(CellRange4 range, bool flagged, byte[] data)
	{
		this.range = range;
		Flagged = flagged;
		this.data = data;
	}

	internal CellRecord()
	{
	}

	/// <summary>
	/// Copies the flag byte unchanged, so Flagged and Category carry over, while the payload is
	/// re-encoded by BinaryCodec.mcb for the target sheet over the source's column span.
	/// </summary>
	internal void CopyFrom(CellRecord source, SheetContext3 sourceSheet, SheetContext3 targetSheet)
	{
		flags = source.flags;
		data = BinaryCodec.mcb(sourceSheet, targetSheet, source.data, -1, source.range.FirstColumn, source.range.LastColumn);
		range = default(CellRange4);
		range.FirstColumn = source.range.FirstColumn;
		range.FirstRow = source.range.FirstRow;
		range.LastColumn = source.range.LastColumn;
		range.LastRow = source.range.LastRow;
	}

	/// <summary>
	/// A zero count returns early, leaving both the range and the payload untouched.
	/// </summary>
	internal void WriteRun(Workbook2 workbook, bool update, int first, int second, int count, int index)
	{
		if (count == 0)
		{
			return;
		}
		bool changed = false;
		if (update)
		{
			// The range is updated only when update is set, and the changed flag filled in by rxt
			// is not read afterwards.
			range = CellRangeUtil.rxt(range, index, count, ref changed);
		}
		// Passes data.Length - 1 as the last payload index, so data must be set before this is
		// called.
		CellWriter2.aoxt(workbook, update, index, count, first, second, -1, data.Length - 1, data);
	}

	/// <summary>
	/// With update set, the default fill mode and a source that starts at or left of this range and
	/// spans all its rows, the range shifts sideways by offset; for example columns 2–3 with offset
	/// 2 become columns 4–5.
	/// </summary>
	internal void WriteMoved(Workbook2 workbook, bool update, CellRange4 source, int offset, FillMode mode, int rowStart, int columnStart, int rowEnd, int columnEnd)
	{
		if (update)
		{
			FillMode currentMode = mode;
			if (currentMode == default(FillMode) && source.FirstColumn <= Range.FirstColumn && source.FirstRow <= range.FirstRow && source.LastRow >= range.LastRow)
			{
				range.FirstColumn += offset;
				range.LastColumn += offset;
			}
		}
		// The payload is passed on whether or not the range was moved.
		CellWriter2.aoxr(source, offset, mode, workbook, update, data, -1, -1, rowStart, columnStart, rowEnd, columnEnd);
	}

	internal void WriteSpan(Workbook2 workbook, bool update, int first, int second, int count, int index)
	{
		if (count == 0)
		{
			return;
		}
		bool changed = false;
		if (update)
		{
			range = CellRangeUtil.rxs(range, index, count, ref changed);
		}
		CellWriter2.aoxr(workbook, update, index, count, first, second, -1, data.Length - 1, data);
	}

	/// <summary>
	/// Moves the range so its top-left cell is (column, row) while keeping the source's size;
	/// source columns 2–4 and rows 5–6 placed at column 10, row 1 give columns 10–12 and rows 1–2.
	/// </summary>
	internal void PlaceAt(Workbook2 workbook, bool update, CellRange4 source, int column, int row)
	{
		if (update)
		{
			range.FirstColumn = column;
			range.FirstRow = row;
			range.LastColumn = column + source.LastColumn - source.FirstColumn;
			range.LastRow = row + source.LastRow - source.FirstRow;
		}
		// Hands over both the new position and its offset from the source's top-left cell.
		CellWriter2.aoxr(workbook.lmu(), column, column - source.FirstColumn, source.FirstColumn, row, row - source.FirstRow, source.FirstRow, data, -1, -1);
	}
}
internal class StarburstShape : ShapeBase
{
	internal StarburstShape(RenderContext context, float x, float y, ShapeStyle2 style)
		: base(context, x, y, style)
	{
	}

	/// <summary>
	/// Builds a 16-point star as one open path of zigzag lines between an outer ellipse filling the
	/// bounds and an inner ellipse.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float depth;
		// Both branches reduce to height times the factor, since the minimum when width exceeds
		// height and the maximum otherwise are both the height.
		if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 0)
		{
			if (width > height)
			{
				depth = Math.Min(width, height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
			}
			else
			{
				depth = Math.Max(width, height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
			}
		}
		else if (width > height)
		{
			depth = Math.Min(width, height) * 38542f / 100000f;
		}
		else
		{
			depth = Math.Max(width, height) * 38542f / 100000f;
		}
		// With height 100 and the default factor, depth is 38.542, inset is 11.458 and innerHeight
		// is 77.084; innerWidth keeps the bounds' aspect ratio.
		float inset = bounds.Height / 2f - depth;
		float innerHeight = height - 2f * inset;
		float innerWidth = innerHeight * width / height;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		// The angle values step by 22.5, so 16 steps cover 360, and each inner point sits halfway
		// between two outer points; the sine is negated because screen y grows downward, and
		// coordinates are truncated to whole numbers.
		for (int i = 0; i < 16; i++)
		{
			points[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleHelper.agru(i * 22.5)) * width / 2d), (float)(int)(top + height / 2f + -Math.Sin(AngleHelper.agru(i * 22.5)) * height / 2d));
			points[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleHelper.agru((i + 1) * 22.5)) * width / 2d), (float)(int)(top + height / 2f + -Math.Sin(AngleHelper.agru((i + 1) * 22.5)) * height / 2d));
			points[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleHelper.agru(11.25 + i * 22.5)) * innerWidth / 2d), (float)(int)(top + height / 2f + -Math.Sin(AngleHelper.agru(11.25 + i * 22.5)) * innerHeight / 2d));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
internal class BeveledShape : ShapeBase
{
	internal BeveledShape(RenderContext context, float x, float y, ShapeStyle2 style)
		: base(context, x, y, style)
	{
	}

	/// <summary>
	/// Outlines the bounds as a rectangle with one corner cut off diagonally, the corner chosen by
	/// ShapeModel.arkt.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float bevel = 0f;
		if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 0)
		{
			bevel = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
		}
		else
		{
			// Without an adjustment value the cut is 16 percent of the shorter side, for example
			// 16 for a 100 by 200 box.
			bevel = Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}
		// A cut of zero or less falls back to the full rectangle.
		if (bevel <= 0f)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}
		PointF[] points = new PointF[5];
		int corner = ShapeModel.arkt;
		switch (corner)
		{
		// Values 1 to 4 cut the top-right, bottom-right, bottom-left and top-left corner in that
		// order.
		case 1:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right - bevel, bounds.Y);
			points[2] = new PointF(bounds.Right, bevel + bounds.Y);
			points[3] = new PointF(bounds.Right, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			break;
		case 2:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom - bevel);
			points[3] = new PointF(bounds.Right - bevel, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom);
			break;
		case 3:
			points[0] = new PointF(bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bevel + bounds.X, bounds.Bottom);
			points[4] = new PointF(bounds.X, bounds.Bottom - bevel);
			break;
		case 4:
			points[0] = new PointF(bevel + bounds.X, bounds.Y);
			points[1] = new PointF(bounds.Right, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Bottom);
			points[3] = new PointF(bounds.X, bounds.Bottom);
			points[4] = new PointF(bounds.X, bevel + bounds.Y);
			break;
		}
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[0]);
		path.CloseFigure();
		return path;
	}

	internal override void DrawShape()
	{
		// Draws at a point 10 units to the right of hdp, using the model's own width and height
		// rather than any passed-in bounds.
		RectangleF bounds = new RectangleF(hdp + 10f, hdq, ShapeModel.armb().Width, ShapeModel.armb().Height);
		DrawingHelper2.otf(Canvas, ShapeModel, bounds, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
	}
}
/// <summary>
/// Holds shape styles in insertion order and renders them one after another.
/// </summary>
internal class ShapeCollection2 : CollectionBase
{
	private object owner;

	public ShapeStyle2 this[int index]
	{
		get
		{
			return (ShapeStyle2)InnerList[index];
		}
	}

	public int Add(ShapeStyle2 style)
	{
		return InnerList.Add(style);
	}

	/// <summary>
	/// The new style is created with this collection passed in and is appended to it.
	/// </summary>
	public ShapeStyle2 AddNew(ShapeInfo info)
	{
		ShapeStyle2 style = new ShapeStyle2(this, info);
		InnerList.Add(style);
		return style;
	}

	internal ShapeCollection2(object owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Each style is rendered in list order with false as its second argument.
	/// </summary>
	public void RenderAll(RenderContext context)
	{
		foreach (ShapeStyle2 style in InnerList)
		{
			style.arll(context, false);
		}
	}
}
internal class ShapeFormat2
{
	private ShapeStyle2 shape;

	private bool enabled;

	/// <summary>
	/// Starts as Color.Empty until a fill color is assigned.
	/// </summary>
	private Color fillColor = Color.Empty;

	private ShadowFormat shadow;

	internal ShapeStyle2 Shape
	{
		get
		{
			return shape;
		}
	}

	internal ShapeFormat2(ShapeStyle2 shape)
	{
		this.shape = shape;
	}

	public bool Enabled
	{
		get
		{
			if (ColorCheck.afyi(fillColor) && Shadow == null)
			{
				return true;
			}
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public Color FillColor
	{
		get
		{
			return fillColor;
		}
		set
		{
			fillColor = value;
		}
	}

	/// <summary>
	/// When nothing has been assigned, each read returns a fresh ShadowFormat that is not stored,
	/// so changes made to it are not kept.
	/// </summary>
	public ShadowFormat Shadow
	{
		get
		{
			if (shadow == null)
			{
				return new ShadowFormat(this);
			}
			return shadow;
		}
		set
		{
			shadow = value;
		}
	}

	/// <summary>
	/// Reads the field directly, so only an explicitly assigned shadow counts; the Shadow getter's
	/// fallback object does not.
	/// </summary>
	public bool HasShadow
	{
		get
		{
			if (shadow == null)
			{
				return false;
			}
			return true;
		}
	}
}
