/*
 * Wraps an XlsBorder, converting the handle to ApplicationHost, and ApplyBorder copies a
 * CellBorder's wrapped border onto it through CopyFrom.
 */
using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal class BorderAdapter : XlsBorder
{

	internal BorderAdapter(ObjectHandle handle, object owner, IInternalAddtionalFormat parentCell, BordersLineType borderIndex) : base((ApplicationHost)handle, owner, parentCell, borderIndex)
	{
	}

	public void ApplyBorder(CellBorder border)
	{
		CopyFrom(border.Wrapped);
	}
}
