/*
 * A record type that adds nothing to RecordBase; it passes the source through as its container.
 */
using System.Drawing.Imaging;

internal class WrappedRecord : RecordBase
{
	#region .ctor
	internal WrappedRecord(RecordSource records, object parent)
		: base((RecordContainer)records, parent)
	{
	}
	#endregion
}
