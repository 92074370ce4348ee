/*
 * Pairs a cell address with a style and key and applies such a pair to that address. ApplyCurrent
 * uses the stored pair and ApplyStyle a supplied one. Both go through ApplyCore, which sets style
 * then key.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;
using System.Runtime.CompilerServices;

internal  class CellStyleApplier
{
	private CellAddress address;
	
	private CellStyle style;
	
	private ObjectKey key;

    internal CellStyleApplier(CellAddress address, CellStyle style, ObjectKey key)
	{
		this.address = address;
		this.style = style;
		this.key = key;
	}

    private void ApplyCore(CellStyle style, ObjectKey key)
	{
		address.ᜀ(style);
		address.ᜀ(key);
	}

    internal void ApplyStyle(CellStyle style, ObjectKey key)
	{
		ApplyCore(style, key);
	}

	internal void ApplyCurrent()
	{
		ApplyCore(this.style, this.key);
	}
}
