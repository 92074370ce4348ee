/*
 * Holds an item index and an enabled flag, and tests cells against the workbook list entry that
 * the index selects. MatchesEntry takes the cell's own entry, or the workbook's sgy() entry when
 * the cell has none, and compares kinds and colors one way when enabled and another way when not.
 * An out-of-range index matches every cell. ResolveStyle caches one of the selected entry's two
 * colors in style, and GetColor turns that into a Color.
 */
using System;
using System.Drawing;

internal class ItemStyleCursor
{
	private NodeEntry node;
	/// <summary>
	/// The index defaults to 0, which IsSingleItem treats as single, so ResolveStyle does nothing
	/// until the index is set above 1.
	/// </summary>
	private int itemIndex;
	private bool enabled = true;
	private ColorValue style = new ColorValue(false);
	internal ItemStyleCursor(NodeEntry node)
	{
		this.node = node;
	}
	internal bool MatchesEntry(Cell2 cell, int row, int column)
	{
		RecordContext context = node.apmr().apmf().afcz();
		WorkbookContext workbook = context.kuf();
		// A negative index, or one above the list's count, leaves nothing to compare against, so
		// every cell matches.
		if (itemIndex < 0)
		{
			return true;
		}
		if (itemIndex > workbook.sgv().Count)
		{
			return true;
		}
		CellXfData expected = workbook.sgv().aeqb(itemIndex);
		CellXfData actual = null;
		// A result of -1 means the cell has no entry of its own, so the workbook's sgy() entry is
		// compared instead.
		int index = context.kui().afbk(cell, 0, 0);
		if (index != -1)
		{
			actual = workbook.sfd(index);
		}
		else
		{
			actual = workbook.sgy();
		}
		if (enabled)
		{
			// When enabled, None must match None, Solid compares anfz only, and any other kind
			// needs the same kind and matching anfz and anfy.
			Kind expectedKind = expected.angy();
			if (expectedKind == Kind.None)
			{
				return actual.angy() == Kind.None;
			}
			if (expectedKind == Kind.Solid)
			{
				if (actual.angy() != Kind.Solid)
				{
					return false;
				}
				return actual.anfz.gpx(expected.anfz, workbook.sfj(), workbook.sfj());
			}
			if (actual.angy() != expected.angy())
			{
				return false;
			}
			if (!actual.anfz.gpx(expected.anfz, workbook.sfj(), workbook.sfj()))
			{
				return false;
			}
			return actual.anfy.gpx(expected.anfy, workbook.sfj(), workbook.sfj());
		}
		// When disabled, only the actual entry's anhv() color is checked. If expected.anfz.gpz()
		// holds, that color needs zero red, green and blue, because the 0xffffff mask drops alpha;
		// e.g. ARGB 0x80000000 matches.
		if (expected.anfz.gpz())
		{
			return (actual.anhv().wii().ToArgb() & 0xffffff) == 0;
		}
		return actual.anhv().wgw.gpx(expected.anfz, workbook.sfj(), workbook.sfj());
	}
	/// <summary>
	/// Only enabled and itemIndex are copied, so style keeps its current value.
	/// </summary>
	internal void CopyStateFrom(ItemStyleCursor source, bool copyAll)
	{
		enabled = source.enabled;
		itemIndex = source.itemIndex;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return enabled;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		enabled = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetItemIndex()
	{
		return itemIndex;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetItemIndex(int value)
	{
		itemIndex = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ColorValue GetStyle()
	{
		return style;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStyle(ColorValue value)
	{
		style = value;
	}
	public Color GetColor(WorkbookContext workbook)
	{
		return style.gpy(workbook.sfj());
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSingleItem()
	{
		// Indices of 0 or less, and exactly 1, count as single; e.g. 2 returns false.
		if (itemIndex > 0)
		{
			return itemIndex == 1;
		}
		return true;
	}
	internal void ResolveStyle(WorkbookContext workbook)
	{
		// Single-item indices leave style unchanged, so GetColor keeps returning the earlier or
		// initial color.
		if (IsSingleItem())
		{
			return;
		}
		CellXfData entry = workbook.sgv().aeqb(itemIndex);
		// Enabled takes anfz, the same color that MatchesEntry compares for Solid entries;
		// disabled takes anfy.
		if (enabled)
		{
			style = entry.anfz;
			return;
		}
		style = entry.anfy;
	}
}
