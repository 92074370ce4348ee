/*
 * Forwards its buffer source and parent to the base collection unchanged and adds nothing.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetCellRecordCollection : XlsCellRecordCollection
{
	internal SheetCellRecordCollection(BufferSource source, object parent)
		: base(source, parent)
	{
	}
}
