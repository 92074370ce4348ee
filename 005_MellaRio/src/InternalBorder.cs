/*
 * A border whose CopyFromWrapped copies its settings from the object that a CellBorder wraps.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal class InternalBorder : XlsBorder
{
	internal InternalBorder(object parent, IInternalAddtionalFormat format, BordersLineType lineType)
		: base(parent, format, lineType)
	{
	}

	public void CopyFromWrapped(CellBorder border)
	{
		CopyFrom(border.Wrapped);
	}
}
