/*
 * Defines a font description with a list of entries, a bitmap layer anchored to a cell range, and
 * a typed shape collection. BitmapLayer keeps its alpha flag and mode in one flags byte. Each of
 * its Draw methods can first adjust the layer's bounds and then hands the pixel bytes to
 * BlitHelper. ShapeList stores ShapeStyle items and applies each to a render context in list
 * order.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Runtime;
using System.Security;
using System.Windows.Forms;
using Spire.License;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex.Security;
internal partial class FontSpec
{
	internal string Name;
	internal int Size;
	internal FontStyle Style;
	internal ArrayList Entries = new ArrayList();
}
internal class BitmapLayer
{
	private CellRange3 bounds;
	private byte[] pixels;
	/// <summary>
	/// Bit 16 holds HasAlpha; the Mode getter reads the high four bits, which include that bit.
	/// </summary>
	private byte flags;
	internal BitmapLayer(CellRange3 range, bool hasAlpha, byte[] data)
	{
		bounds = range;
		HasAlpha = hasAlpha;
		pixels = data;
	}
	internal BitmapLayer()
	{
	}
	/// <summary>
	/// Pixels are transcoded between the two workbook contexts using the source's row span. Bounds
	/// are then rebuilt field by field from the source's bounds.
	/// </summary>
	internal void CopyFrom(BitmapLayer source, WorkbookContext sourceContext, WorkbookContext targetContext)
	{
		flags = source.flags;
		pixels = ImageCodec.Transcode(sourceContext, targetContext, source.pixels, -1, source.bounds.FirstRow, source.bounds.LastRow);
		bounds = default(CellRange3);
		bounds.FirstRow = source.bounds.FirstRow;
		bounds.FirstColumn = source.bounds.FirstColumn;
		bounds.LastRow = source.bounds.LastRow;
		bounds.LastColumn = source.bounds.LastColumn;
	}
	internal CellRange3 Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}
	internal bool HasAlpha
	{
		get
		{
			// Bit 16 is part of the high nibble, so a layer whose only set flag is alpha reads
			// Mode as 16.
			return (flags & 16) != 0;
		}
		set
		{
			if (value)
			{
				flags = (byte)(flags | 16);
			}
			else
			{
				flags = (byte)(flags & ~16);
			}
		}
	}
	internal byte Mode
	{
		get
		{
			return (byte)(flags & 240);
		}
		set
		{
			flags &= 240;
			flags |= value;
		}
	}
	internal byte[] Pixels
	{
		get
		{
			return pixels;
		}
		set
		{
			pixels = value;
		}
	}
	internal void Draw(RecordContext context, bool updateBounds, int first, int last, int count, int index)
	{
		// A zero count returns at once, leaving both bounds and pixels untouched.
		if (count == 0)
		{
			return;
		}
		bool changed = false;
		if (updateBounds)
		{
			bounds = LayoutMath.ShiftOnInsert(bounds, index, count, ref changed);
		}
		// The pixel bytes are processed whether or not updateBounds is set; only the bounds change
		// depends on it.
		BlitHelper.InsertBlock(context, updateBounds, index, count, first, last, -1, pixels.Length - 1, pixels);
	}
	internal void DrawOffset(RecordContext context, bool updateBounds, CellRange3 range, int offset, ColorKey key, int sourceStart, int sourceEnd, int targetStart, int targetEnd)
	{
		// Bounds move only for key 0 and when the range starts at or above the layer and covers
		// all its columns. For example, rows 5–8 with offset 3 become rows 8–11.
		if (updateBounds && key == 0 && range.FirstRow <= Bounds.FirstRow && range.FirstColumn <= bounds.FirstColumn && range.LastColumn >= bounds.LastColumn)
		{
			bounds.FirstRow += offset;
			bounds.LastRow += offset;
		}
		BlitHelper.MoveBlock(range, offset, key, context, updateBounds, pixels, -1, -1, sourceStart, sourceEnd, targetStart, targetEnd);
	}
	internal void DrawFlipped(RecordContext context, bool updateBounds, int first, int last, int count, int index)
	{
		if (count == 0)
		{
			return;
		}
		bool changed = false;
		if (updateBounds)
		{
			bounds = LayoutMath.ShiftOnRemove(bounds, index, count, ref changed);
		}
		BlitHelper.MoveBlock(context, updateBounds, index, count, first, last, -1, pixels.Length - 1, pixels);
	}
	internal void DrawAt(RecordContext context, bool updateBounds, CellRange3 range, int row, int column)
	{
		// The new bounds keep the range's size: range rows 2–4 and columns 1–3 placed at row 10,
		// column 5 give rows 10–12 and columns 5–7.
		if (updateBounds)
		{
			bounds.FirstRow = row;
			bounds.FirstColumn = column;
			bounds.LastRow = row + range.LastRow - range.FirstRow;
			bounds.LastColumn = column + range.LastColumn - range.FirstColumn;
		}
		BlitHelper.MoveBlock(context.GetData(), row, row - range.FirstRow, range.FirstRow, column, column - range.FirstColumn, range.FirstColumn, pixels, -1, -1);
	}
}
internal class ShapeList : CollectionBase
{
	private object owner;
	internal ShapeList(object owner)
	{
		this.owner = owner;
	}
	public ShapeStyle this[int index]
	{
		get
		{
			return (ShapeStyle)base.InnerList[index];
		}
	}
	public int Add(ShapeStyle style)
	{
		return base.InnerList.Add(style);
	}
	public ShapeStyle CreateShape(ShapeDefinition definition)
	{
		ShapeStyle style = new ShapeStyle(this, definition);
		base.InnerList.Add(style);
		return style;
	}
	/// <summary>
	/// Each style is applied in list order, with false as the second argument.
	/// </summary>
	public void ApplyToAll(RenderContext3 context)
	{
		IEnumerator enumerator = base.InnerList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				((ShapeStyle)enumerator.Current).Apply(context, false);
			}
		}
		finally
		{
			// The enumerator is disposed only if it implements IDisposable, even when an Apply
			// call throws.
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}
}
