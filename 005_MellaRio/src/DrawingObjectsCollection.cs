/*
 * Concrete drawing-objects collection whose constructor passes handle, client object, application
 * and size unchanged to DrawingObjectsCollectionBase and adds nothing else.
 */
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

#region DrawingObjectsCollection
internal class DrawingObjectsCollection : DrawingObjectsCollectionBase
{
	#region Construction

	internal DrawingObjectsCollection(BindingSource handle, object clientObject, IApplication application, int size)
		: base(handle,clientObject,application, size)
	{
	}

	#endregion
}
#endregion
