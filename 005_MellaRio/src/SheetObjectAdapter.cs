/*
 * Passes its handle, parent, owner and index unchanged to SpreadsheetObjectBase.
 */
using System.Runtime.CompilerServices;

internal class SheetObjectAdapter : SpreadsheetObjectBase
{
	internal SheetObjectAdapter(ObjectHandle handle, object parent, ObjectOwner owner, int index)
		: base(handle, parent, owner, index)
	{
	}
}
