/*
 * Copies a shape's layout, held as string fields, onto one of several targets picked by the
 * WriteLayout overload called: a cell, the renderer's layout record, a cell format, a chart node
 * or an OLE object. Each overload compares the fields with strings from RecordTableEnumerator to
 * choose which writes run. For each chosen write it parses a position string as an
 * invariant-culture double, scales it by 4000 and rounds it to an int. It then turns off the
 * matching auto-size flag. The overloads only read the fields and keep no other state between
 * calls.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ShapeLayoutWriter
{
	/// <summary>
	/// Compared with a string to decide pinning in the cell, format and OLE overloads, and which
	/// write path the renderer overload takes.
	/// </summary>
	internal string Anchor;

	/// <summary>
	/// Null or a matching string selects which position writes run; Width gates TopPosition and
	/// Height gates LeftPosition.
	/// </summary>
	internal string Width;

	internal string Height;

	/// <summary>
	/// RightPosition is written only when this is null or matches; any other value leaves the
	/// target's right value untouched.
	/// </summary>
	internal string RightOffset;

	internal string BottomOffset;

	/// <summary>
	/// Decimal strings parsed with the invariant culture, so "0.25" converts the same under any
	/// locale; null skips the write that uses it.
	/// </summary>
	internal string TopPosition;

	internal string LeftPosition;

	internal string RightPosition;

	internal string BottomPosition;

	/// <summary>
	/// Writes positions only when Width and Height are both null or matching; each position present
	/// then sets a raw coordinate and turns off auto sizing, with the anchored and docked flags set
	/// false.
	/// </summary>
	internal void WriteLayout(SheetRenderer2 renderer, CellData cell)
	{
		if (Anchor == RecordTableEnumerator.b("", 9))
		{
			cell.SetPinned(true);
		}
		if ((Width == null || Width == RecordTableEnumerator.b("", 9)) && (Height == null || Height == RecordTableEnumerator.b("", 9)))
		{
			if (TopPosition != null)
			{
				// Worked example: "0.25" gives 0.25*4000+0.5 = 1000.5, cast to 1000. The int cast
				// truncates toward zero, so the +0.5 rounds half up only for non-negative values;
				// "-0.25" gives -999.
				cell.SetLeftRaw((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
				cell.SetAutoWidth(false);
				cell.SetAnchored(false);
			}
			if (LeftPosition != null)
			{
				cell.SetTopRaw((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
				cell.SetAutoHeight(false);
				cell.SetDocked(false);
			}
		}
		else if (Width == RecordTableEnumerator.b("", 9) && Height == RecordTableEnumerator.b("", 9))
		{
			cell.SetEnabledState(false);
			if (TopPosition != null)
			{
				cell.SetLeftRaw((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
				cell.SetAutoWidth(false);
				cell.SetAnchored(true);
			}
			if (LeftPosition != null)
			{
				cell.SetTopRaw((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
				cell.SetAutoHeight(false);
				cell.SetDocked(true);
			}
		}
	}

	internal void WriteLayout(SheetRenderer2 renderer)
	{
		// Both branches write the same four positions to this record. They differ only in using
		// setters when Anchor does not match, and direct field assignments or other members when
		// it does.
		BlobRecord layout = renderer.Layout();
		if (Anchor != RecordTableEnumerator.b("", 18))
		{
			if (Width == RecordTableEnumerator.b("", 18) && TopPosition != null)
			{
				layout.SetLeftRaw((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
				layout.SetAutoWidth(false);
				layout.SetAnchored(true);
			}
			if (Height == RecordTableEnumerator.b("", 18) && LeftPosition != null)
			{
				layout.SetTopRaw((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
				layout.SetAutoHeight(false);
				layout.SetDocked(true);
			}
			if ((RightOffset == null || RightOffset == RecordTableEnumerator.b("", 18)) && RightPosition != null)
			{
				layout.__nef2d127de37b942baad06145((int)(4000.0 * CodeMapper.ParseInvariantDouble(RightPosition) + 0.5));
				layout.SetFloating(false);
			}
			if ((BottomOffset == null || BottomOffset == RecordTableEnumerator.b("", 18)) && BottomPosition != null)
			{
				layout.SetRight((int)(4000.0 * CodeMapper.ParseInvariantDouble(BottomPosition) + 0.5));
				layout.SetHiddenFlag(false);
			}
		}
		else
		{
			if (Width == RecordTableEnumerator.b("", 18) && TopPosition != null)
			{
				layout.aaei = (int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5);
				layout.SetAutoWidth(false);
				layout.SetAnchored(true);
			}
			if (Height == RecordTableEnumerator.b("", 18) && LeftPosition != null)
			{
				layout.aaej = (int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5);
				layout.SetAutoHeight(false);
				layout.SetDocked(true);
			}
			if ((RightOffset == null || RightOffset == RecordTableEnumerator.b("", 18)) && RightPosition != null)
			{
				layout.aaet((int)(4000.0 * CodeMapper.ParseInvariantDouble(RightPosition) + 0.5));
				layout.SetFloating(false);
			}
			if ((BottomOffset == null || BottomOffset == RecordTableEnumerator.b("", 18)) && BottomPosition != null)
			{
				layout.aaer((int)(4000.0 * CodeMapper.ParseInvariantDouble(BottomPosition) + 0.5));
				layout.SetHiddenFlag(false);
			}
		}
		// Runs after either branch: OR with 24 sets the 8 and 16 bits of the renderer flags and
		// keeps the rest, so 0x01 becomes 0x19.
		renderer.SetFlags((byte)(renderer.GetFlags() | 24));
	}

	/// <summary>
	/// Each check stands alone, so any mix of the four positions can be written; unlike the cell
	/// overload, Width and Height need not match together.
	/// </summary>
	internal void WriteLayout(SheetRenderer2 renderer, CellFormat5 format)
	{
		if (Anchor == RecordTableEnumerator.b("", 10))
		{
			format.SetPinned(true);
		}
		if (Width == RecordTableEnumerator.b("", 10) && TopPosition != null)
		{
			format.SetLeftRaw((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
			format.SetAutoWidth(false);
			format.SetAnchored(true);
		}
		if (Height == RecordTableEnumerator.b("", 10) && LeftPosition != null)
		{
			format.SetTopRaw((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
			format.SetAutoHeight(false);
			format.SetDocked(true);
		}
		if ((RightOffset == null || RightOffset == RecordTableEnumerator.b("", 10)) && RightPosition != null)
		{
			format.__nef2d127de37b942baad06145((int)(CodeMapper.ParseInvariantDouble(RightPosition) * 4000.0 + 0.5));
			format.SetFloating(false);
		}
		if ((BottomOffset == null || BottomOffset == RecordTableEnumerator.b("", 10)) && BottomPosition != null)
		{
			format.SetRight((int)(CodeMapper.ParseInvariantDouble(BottomPosition) * 4000.0 + 0.5));
			format.SetHiddenFlag(false);
		}
	}

	internal void WriteLayout(SheetRenderer2 renderer, ChartNode node)
	{
		// When Width matches, this block and the one at 163 both run: the slice value is set with
		// anchored false, then the other setter runs and anchored ends true. When Width is null,
		// only this block runs.
		if ((Width == null || Width == RecordTableEnumerator.b("", 16)) && TopPosition != null)
		{
			node.SetSliceLeft((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
			node.SetAutoWidth(false);
			node.SetAnchored(false);
		}
		if ((Height == null || Height == RecordTableEnumerator.b("", 16)) && LeftPosition != null)
		{
			node.SetSliceTop((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
			node.SetAutoHeight(false);
			node.SetDocked(false);
		}
		if (Width == RecordTableEnumerator.b("", 16) && TopPosition != null)
		{
			node.__n4e07408562bedb8b60ce05c1((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
			node.SetAutoWidth(false);
			node.SetAnchored(true);
		}
		if (Height == RecordTableEnumerator.b("", 16) && LeftPosition != null)
		{
			node.SetTop((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
			node.SetAutoHeight(false);
			node.SetDocked(true);
		}
		// Called on every path, even when no position was written.
		node.aczu(FormatCode.Absolute);
	}

	/// <summary>
	/// Reads only Anchor, Width, Height, TopPosition and LeftPosition; the right and bottom fields
	/// have no effect on OLE objects.
	/// </summary>
	internal void WriteLayout(SheetRenderer2 renderer, OleObject oleObject)
	{
		if (Anchor == RecordTableEnumerator.b("", 5))
		{
			oleObject.SetPinned(true);
		}
		if (Width == RecordTableEnumerator.b("", 5) && TopPosition != null)
		{
			oleObject.SetLeftRaw((int)(CodeMapper.ParseInvariantDouble(TopPosition) * 4000.0 + 0.5));
			oleObject.SetAutoWidth(false);
			oleObject.SetAnchored(true);
		}
		if (Height == RecordTableEnumerator.b("", 5) && LeftPosition != null)
		{
			oleObject.SetTopRaw((int)(CodeMapper.ParseInvariantDouble(LeftPosition) * 4000.0 + 0.5));
			oleObject.SetAutoHeight(false);
			oleObject.SetDocked(true);
		}
	}
}
