/*
 * Holds one drawing object's anchor range, a flags byte and raw data bytes, and keeps them in step
 * when the sheet changes. Resize, ResizeEdge and MoveBy optionally adjust the anchor and then pass
 * the data array to a BinaryCodecHelper routine; Resize and ResizeEdge return first without doing
 * either when count is zero. Reposition does the same through BinaryCodecHelper.WriteBlock,
 * passing the workbook. CopyFrom takes flags and anchor directly and gets the data through
 * ArrayHelper.CopyShapeData between workbooks. Bit 0x10 of flags marks the object hidden.
 */
#pragma warning disable
using System.Runtime.CompilerServices;
#pragma warning restore
namespace MellaRio.Core.Spreadsheet.Collections
{
    using MellaRio.Core.Spreadsheet.Escher;
	using MellaRio.Core.Spreadsheet.Shape;
	/// <summary>
	/// Drawing record holding anchor bounds, flags and data.
	/// </summary>
	internal class ShapeRecord
	{
        internal ShapeRecord()
		{
		}

		/// <summary>
		/// The array is stored as given and not copied, so later changes by the caller show here.
		/// </summary>
		internal ShapeRecord(CellBounds bounds, bool hidden, byte[] content)
		{
			anchor = bounds;
			this.SetHidden(hidden);
			data = content;
		}

        private CellBounds anchor;
		private byte[] data;
		private byte flags;

		internal void CopyFrom(ShapeRecord source, Workbook2 sourceBook, Workbook2 targetBook)
		{
			flags = source.flags;
			data = ArrayHelper.CopyShapeData(sourceBook, targetBook, source.data, -1, source.anchor.Left, source.anchor.Right);
			anchor = new CellBounds() { Left = source.anchor.Left, Top = source.anchor.Top, Right = source.anchor.Right, Bottom = source.anchor.Bottom };
		}

		[System.Runtime.CompilerServices.SpecialName] internal CellBounds Bounds()
		{
			return anchor;
		}
		[System.Runtime.CompilerServices.SpecialName] internal void SetBounds(CellBounds bounds)
		{
			anchor = bounds;
		}
		[System.Runtime.CompilerServices.SpecialName] internal bool IsHidden()
		{
			// Tests only bit 0x10.
			return (flags & 0x10) != 0 ? true : false;
		}
		[System.Runtime.CompilerServices.SpecialName] internal void SetHidden(bool hidden)
		{
			if (hidden)
			{
				flags |= 0x10;
				return;
			}

            // 0xEF clears bit 0x10 and leaves the other seven bits unchanged.
            flags &= 0xEF;
		}
		[System.Runtime.CompilerServices.SpecialName] internal byte Category()
		{
			// Returns the upper four bits, which include the hidden bit 0x10.
			return (byte)(flags & 0xF0);
		}
		[System.Runtime.CompilerServices.SpecialName] internal void SetCategory(byte category)
		{
			// Keeps the upper four bits, clears the lower four, then ORs category in. Bits of
			// category in the upper half add to the existing ones rather than replacing them. For
			// example, flags 0x1A with category 0x03 becomes 0x13.
			flags &= 0xF0;
			flags |= category;
		}
		[System.Runtime.CompilerServices.SpecialName] internal byte[] Data()
		{
			return data;
		}
		[System.Runtime.CompilerServices.SpecialName] internal void SetData(byte[] content)
		{
			data = content;
		}
		internal void Resize(MellaRio.Core.Spreadsheet.Worksheet2 sheet, bool updateAnchor, int start, int end, int count, int index)
		{
			if (count == 0)
			{
				return;
			}

			bool changed = false;
			if (updateAnchor)
			{
				// Rows are expanded around index by count, and the anchor is replaced with the
				// result.
				anchor = CellRangeZalnenor.ExpandRangeRows(anchor, index, count, ref changed);
			}

			// Uses data.Length, so data must be set before this runs.
			BinaryCodecHelper.WriteSessionData(sheet, updateAnchor, index, count, start, end, -1, data.Length - 1, data);
		}
        internal void MoveBy(MellaRio.Core.Spreadsheet.Worksheet2 sheet, bool updateAnchor, CellBounds range, int offset, MellaRio.Core.Spreadsheet.Shape.ItemKind kind, int value1, int value2, int value3, int value4)
		{
			// The anchor shifts sideways only for the default kind, and only when range starts at
			// or left of the anchor's left column and covers all its rows. For example, range Left
			// 2, Top 0, Bottom 10 with anchor columns 3..5, rows 1..4 and offset 2 gives columns
			// 5..7.
			if (updateAnchor
				&& kind == default(MellaRio.Core.Spreadsheet.Shape.ItemKind)
				&& range.Left <= Bounds().Left
				&& range.Top <= anchor.Top
				&& range.Bottom >= anchor.Bottom)
			{
				anchor.Left = anchor.Left + offset;
				anchor.Right = anchor.Right + offset;
			}

            // Runs whether or not the anchor moved.
            BinaryCodecHelper.WritePhased(range, offset, kind, sheet, updateAnchor, data, -1, -1, value1, value2, value3, value4);
		}
		internal void ResizeEdge(MellaRio.Core.Spreadsheet.Worksheet2 sheet, bool updateAnchor, int start, int end, int count, int index)
		{
			if (count == 0)
			{
				return;
			}

			bool changed = false;
			if (updateAnchor)
			{
				// Same as Resize, but on columns, and it calls the plain writer.
				anchor = CellRangeZalnenor.ExpandRangeColumns(anchor, index, count, ref changed);
			}

			BinaryCodecHelper.WriteSessionPlain(sheet, updateAnchor, index, count, start, end, -1, data.Length - 1, data);
		}
		internal void Reposition(MellaRio.Core.Spreadsheet.Worksheet2 sheet, bool updateAnchor, CellBounds source, int left, int top)
		{
			if (updateAnchor)
			{
				// The new anchor starts at (left, top) and takes its size from source, not from
				// the current anchor. For example, source columns 2..4 and rows 1..3 with left 10
				// and top 20 gives columns 10..12 and rows 20..22.
				anchor.Left = left;
				anchor.Top = top;
				anchor.Right = left + source.Right - source.Left;
				anchor.Bottom = top + source.Bottom - source.Top;
			}

			// For each axis, passes the new position, the shift from source, and the old position.
			BinaryCodecHelper.WriteBlock(sheet.GetWorkbook(), left, left - source.Left, source.Left, top, top - source.Top, source.Top, data, -1, -1);
		}
	}
}
