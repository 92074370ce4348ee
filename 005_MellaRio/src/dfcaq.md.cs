/*
 * Exposes a pivot-style cell record's geometry and its many flags as get/set method pairs over
 * shared state held in the other parts of this partial class. The bounds methods (HeaderBounds,
 * DataBounds, Span, FullBounds, Anchor) read the same row and column fields, and HeaderBounds and
 * DataBounds first call Start() when Dirty is false. MoveTo shifts all of those fields by one row
 * delta and one column delta so they stay aligned. ApplyFormatting stores a BlockKind2 state,
 * rewrites each entry's status kind and marks footer records dirty; it also clears Dirty, so the
 * next bounds query runs Start() again.
 */
using System;

internal partial class CellRecord14
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int RowCount()
	{
		// Reports the number of ColumnIndexes, not a row list, and gives 0 when that list is null.
		if (ColumnIndexes != null)
		{
			return ColumnIndexes.Count;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ColumnCount()
	{
		// Counts ColumnFields and gives 0 when the list is null.
		if (ColumnFields != null)
		{
			return ColumnFields.Count;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellBounds HeaderBounds()
	{
		// Start() runs only when Dirty is false; either way the rectangle is built from the same
		// fields, with Top one less than BaseIndex.
		if (Dirty)
		{
			return new CellBounds { Left = BaseRow, Top = BaseIndex - 1, Right = ColumnOffset, Bottom = StartColumn };
		}
		Start();
		return new CellBounds { Left = BaseRow, Top = BaseIndex - 1, Right = ColumnOffset, Bottom = StartColumn };
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellBounds DataBounds()
	{
		CellBounds result = default(CellBounds);
		if (!Dirty)
		{
			Start();
		}
		result = default(CellBounds);
		// Left depends on footers: FirstIndex when any footer exists, otherwise BaseIndex.
		if (Footers().GetCount() != 0)
		{
			result.Left = FirstIndex;
		}
		else
		{
			result.Left = BaseIndex;
		}
		result.Right = EndRow;
		// Bottom drops by one only when ColumnOffset is past EndRow, e.g. EndRow 3 and
		// ColumnOffset 7 give Bottom 6, while ColumnOffset 3 stays 3.
		if (ColumnOffset > EndRow)
		{
			result.Bottom = ColumnOffset - 1;
		}
		else
		{
			result.Bottom = ColumnOffset;
		}
		result.Top = BottomRow;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellBounds Span()
	{
		CellBounds tableOpCell = HeaderBounds();
		CellBounds tableOpCell2 = DataBounds();
		// Adding 1 back to the header's Top makes Left equal BaseIndex; Right and Bottom come from
		// the header and Top from the data rectangle (BottomRow).
		return new CellBounds { Left = tableOpCell.Top + 1, Right = tableOpCell.Right, Top = tableOpCell2.Top, Bottom = tableOpCell.Bottom };
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellBounds FullBounds()
	{
		CellBounds result = default(CellBounds);
		// With a record list, the bounds come from the first blob as four unsigned 16-bit values
		// at byte offsets 4, 6, 8 and 12, so that blob must hold at least 14 bytes.
		if (HasRecordList())
		{
			byte[] array = (byte[])Blobs[0];
			result.Left = BitConverter.ToUInt16(array, 4);
			result.Top = BitConverter.ToUInt16(array, 6);
			result.Right = BitConverter.ToUInt16(array, 8);
			result.Bottom = BitConverter.ToUInt16(array, 12);
			return result;
		}
		// The && short-circuits, so Link is only dereferenced when the record is dirty; in that
		// case a partial cache is written before the live fields are returned.
		if (get_IsDirty() && Link.Source != null)
		{
			new SheetRenderer(this).WritePartialCache();
		}
		result.Left = BaseRow;
		result.Right = EndRow;
		result.Top = BottomRow;
		result.Bottom = StartColumn;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellBounds Anchor()
	{
		int b = 0;
		// Reserves one row per page field plus one, with a minimum of 2, so zero and one page
		// field both give 2; e.g. 3 page fields and BaseRow 10 give Left 6.
		int a = ((FieldSet.PageFields.GetCount() != 0) ? (FieldSet.PageFields.GetCount() + 1) : 2);
		b = BaseRow - a;
		// Clamps at row 0, e.g. BaseRow 1 with no page fields gives -1, stored as 0.
		if (b <= 0)
		{
			b = 0;
		}
		CellBounds result = FullBounds();
		result.Left = b;
		return result;
	}

	public void MoveTo(int row, int column)
	{
		NameValidator.ValidateRow(row);
		NameValidator.ValidateColumn(column);
		// Both deltas are taken before BaseRow and EndRow are overwritten; e.g. moving from row 5,
		// column 2 to row 8, column 4 adds 3 to the three row fields and 2 to the two column
		// fields.
		int num = row - BaseRow;
		// The column delta is cast to short, matching the short stored in EndRow.
		short num2 = (short)(column - EndRow);
		BaseRow = row;
		EndRow = (short)column;
		BaseIndex += num;
		FirstIndex += num;
		ColumnOffset += num2;
		StartColumn += num2;
		BottomRow += num;
	}

	public void SetAddress(string value)
	{
		// Parsing into row and column and then calling MoveTo means the row and column validation
		// also applies to addresses given as strings.
		DateConverter.ParseCell(value, out var row, out var column);
		MoveTo(row, column);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSelected()
	{
		return FieldSet.HasOption(1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSelected(bool value)
	{
		FieldSet.SetOption(value, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPinned()
	{
		return IsLocked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPinned(bool value)
	{
		// Pinning also sets IsVisible and IsCompressed, but unpinning clears only IsLocked and
		// leaves those two as they are.
		if (value)
		{
			IsVisible = true;
			IsCompressed = true;
		}
		IsLocked = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLocked3()
	{
		return FieldSet.HasOption(2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocked(bool value)
	{
		FieldSet.SetOption(value, 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden3()
	{
		// The Layout accessors each own one attribute bit (1, 2, 4, 8, 16, 32, 64, 128), so
		// setting one never touches another.
		return Layout.HasAttribute(64);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHidden(bool value)
	{
		Layout.SetAttribute(value, 64);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Title2()
	{
		// Never returns null; a null Author reads as an empty string.
		if (Layout.Author == null)
		{
			return "";
		}
		return Layout.Author;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		Layout.Author = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsReadOnly()
	{
		return Layout.HasAttribute(32);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetReadOnly(bool value)
	{
		Layout.SetAttribute(value, 32);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Caption2()
	{
		if (Layout.Caption == null)
		{
			return "";
		}
		return Layout.Caption;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCaption(string value)
	{
		Layout.Caption = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFixed()
	{
		return FieldSet.HasOption(8);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFixed(bool value)
	{
		// Clearing the option does not reset the stored kind; only setting it applies the Merge
		// formatting.
		FieldSet.SetOption(value, 8);
		if (value)
		{
			ApplyFormatting(BlockKind2.AIXCTXTIDMerge);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEditable()
	{
		// Returns true only for the twelve kinds listed; every other kind is not editable.
		BlockKind2 cellForm = Bits.get_State();
		switch (cellForm)
		{
		case BlockKind2.AIXCTXTIDLink:
		case BlockKind2.AIXCTXTIDMerge:
		case BlockKind2.AIXCTXTIDCscs:
		case BlockKind2.AIXCTXTIDLimit:
		case BlockKind2.AIXCTXTIDpictIdCounter:
		case BlockKind2.AIXCTXTIDPictIdPreassigned:
		case BlockKind2.AIXCTXTIDPictIdReserved:
		case BlockKind2.AIXCTXTIDPictRectIdPreassigned:
		case BlockKind2.AIXCTXTIDPorts:
		case BlockKind2.AIXCTXTIDKCal:
		case BlockKind2.AIXCTXTIDLotus:
		case BlockKind2.AIXCTXTIDWeb:
			return true;
		default:
			return false;
		}
	}

	internal void StoreKind(BlockKind2 value)
	{
		// Stores the kind directly, without ApplyFormatting's changes to entries, footers and
		// Dirty.
		Bits.set_State(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BlockKind2 Kind()
	{
		return Bits.get_State();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ApplyFormatting(BlockKind2 value)
	{
		// Clearing Dirty makes the next HeaderBounds or DataBounds call run Start() again.
		Dirty = false;
		Bits.set_State(value);
		// The footer marking happens inside the entry loop, so with no entries no footer is marked
		// dirty.
		for (int i = 0; i < Entries().GetCount(); i++)
		{
			ItemStatus status = Entries().GetRecordAt(i).Status;
			switch (value)
			{
			case BlockKind2.AIXCTXTIDName:
			case BlockKind2.AIXCTXTIDCss:
			case BlockKind2.AIXCTXTIDPDFFixups:
				status.Kind = 160;
				// This group marks only the first footer, and only when there are at least two
				// footers.
				if (Footers().GetCount() > 1)
				{
					Footers().GetRecordAt(0).SetDirty(true);
				}
				break;
			case BlockKind2.AIXCTXTIDCharts:
			case BlockKind2.AIXCTXTIDSOAP:
				status.Kind = 32;
				if (Footers().GetCount() > 1)
				{
					Footers().GetRecordAt(0).SetDirty(true);
				}
				break;
			case BlockKind2.AIXCTXTIDDProps:
			case BlockKind2.AIXCTXTIDColors:
			case BlockKind2.AIXCTXTIDRPC:
				status.Kind = 32;
				if (Footers().GetCount() > 1)
				{
					// This group marks every footer except the last.
					for (int j = 0; j < Footers().GetCount() - 1; j++)
					{
						Footers().GetRecordAt(j).SetDirty(true);
					}
				}
				break;
			case BlockKind2.AIXCTXTIDToll:
			case BlockKind2.AIXCTXTIDRelax:
				status.Kind = 160;
				if (Footers().GetCount() > 1)
				{
					for (int k = 0; k < Footers().GetCount() - 1; k++)
					{
						Footers().GetRecordAt(k).SetDirty(true);
					}
				}
				break;
			case BlockKind2.AIXCTXTIDCscs:
			case BlockKind2.AIXCTXTIDLimit:
			case BlockKind2.AIXCTXTIDpictIdCounter:
			case BlockKind2.AIXCTXTIDPictIdPreassigned:
			case BlockKind2.AIXCTXTIDPictIdReserved:
			case BlockKind2.AIXCTXTIDPorts:
				// The kinds in this group reset the status kind to 0; kinds not named in any case
				// leave entry statuses untouched.
				status.Kind = 0;
				if (Footers().GetCount() > 1)
				{
					Footers().GetRecordAt(0).SetDirty(true);
				}
				break;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDirty2()
	{
		return hasContent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void MarkAllDirty(bool value)
	{
		// Unlike ApplyFormatting, this sets every footer including the last, and it also records
		// the value in hasContent.
		hasContent = value;
		for (int i = 0; i < Footers().GetCount(); i++)
		{
			Footers().GetRecordAt(i).SetDirty(value);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPrinted()
	{
		return Layout.HasAttribute(16);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPrinted(bool value)
	{
		Layout.SetAttribute(value, 16);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsGrouped()
	{
		return Layout.HasAttribute(8);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetGrouped(bool value)
	{
		Layout.SetAttribute(value, 8);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsAnchoredFlag()
	{
		return AllowSort;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAnchored(bool value)
	{
		AllowSort = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsMoveable()
	{
		return Layout.HasAttribute(2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMoveable(bool value)
	{
		Layout.SetAttribute(value, 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSizeable()
	{
		return Layout.HasAttribute(4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSizeable(bool value)
	{
		Layout.SetAttribute(value, 4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHighlighted()
	{
		return isBound;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHighlighted(bool value)
	{
		isBound = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible2()
	{
		return Layout.HasAttribute(1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVisible(bool value)
	{
		Layout.SetAttribute(value, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasShadow()
	{
		return Layout.HasAttribute(128);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetShadow(bool value)
	{
		Layout.SetAttribute(value, 128);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name2()
	{
		int cmd = 7;
		if (Bits.Name == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cmd);
		}
		return Bits.Name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetName(string value)
	{
		Bits.Name = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBorderless()
	{
		// Uses Layout's option set, which is separate from its attribute set, so bit 64 here is
		// not the hidden attribute.
		return Layout.HasOption(64);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBorderless(bool value)
	{
		Layout.SetOption(value, 64);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTransparentFlag()
	{
		return IsCached;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTransparent(bool value)
	{
		IsCached = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ViewKind Layout2()
	{
		if (Link != null)
		{
			// Limits above 32500 read as BIG_PAST_POSN, exactly 0 reads as FOCUSOFFSET, and
			// anything else (including -1) reads as the default view.
			if (Link.Limit <= 32500)
			{
				if (Link.Limit == 0)
				{
					return ViewKind.FOCUSOFFSET;
				}
				return default(ViewKind);
			}
			return ViewKind.BIG_PAST_POSN;
		}
		return default(ViewKind);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLayout(ViewKind value)
	{
		// With no Link, setting the layout does nothing. Values written here map back on reading:
		// 1048576 reads as BIG_PAST_POSN, 0 as FOCUSOFFSET and -1 as the default.
		if (Link != null)
		{
			switch (value)
			{
			case ViewKind.FOCUSOFFSET:
				Link.Limit = 0;
				break;
			case ViewKind.BIG_PAST_POSN:
				Link.Limit = 1048576;
				break;
			default:
				Link.Limit = -1;
				break;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSnapped()
	{
		return HasStyles;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSnapped(bool value)
	{
		HasStyles = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLinkedFlag()
	{
		return IsHidden2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLinked(bool value)
	{
		IsHidden2 = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFrozenFlag()
	{
		return AllowEdit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFrozen(bool value)
	{
		AllowEdit = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsUnlocked()
	{
		// Stored inverted: being unlocked means AllowFilter is false.
		return !AllowFilter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetUnlocked(bool value)
	{
		AllowFilter = !value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDisplayedFlag()
	{
		return HasBorders;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDisplayed(bool value)
	{
		HasBorders = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabledFlag()
	{
		return HasFormulas;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		HasFormulas = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsMarkedFlag()
	{
		return HasComments;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMarked(bool value)
	{
		HasComments = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsActiveFlag()
	{
		return HasValues;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActive(bool value)
	{
		HasValues = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label3()
	{
		return Label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		Label = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Description2()
	{
		return Caption;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescription(string value)
	{
		Caption = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Expression()
	{
		return FieldSet.Name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetExpression(string value)
	{
		FieldSet.Name = value;
	}
}
