/*
 * Carries a worksheet event kind with one index, or with an array whose first element also becomes
 * the single index.
 */
using Spire.Spreadsheet.Forms;
using System;
internal class WorksheetIndexEventArgs : EventArgs
{
	private WorksheetEvents events;

	private int index;

	private int[] indices;

	internal WorksheetIndexEventArgs(WorksheetEvents worksheetEvent, int itemIndex)
	{
		events = worksheetEvent;
		index = itemIndex;
	}

	/// <summary>
	/// An empty array throws here, and the array is stored and returned as it is, not copied.
	/// </summary>
	internal WorksheetIndexEventArgs(WorksheetEvents worksheetEvent, int[] itemIndices)
	{
		events = worksheetEvent;
		index = itemIndices[0];
		indices = itemIndices;
	}

	public int GetIndex()
	{
		return index;
	}

	public int[] GetIndices()
	{
		return indices;
	}

	public WorksheetEvents GetEvents()
	{
		return events;
	}
}
