/*
 * Thin view that passes its handle and object straight to StreamRecordBase.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class StreamRecordView : StreamRecordBase
	{
		internal StreamRecordView(SheetHandle A_0, object A_1)
			: base(A_0, A_1)
		{
		}
	}
}
