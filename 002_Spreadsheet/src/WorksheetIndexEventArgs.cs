using Spire.Spreadsheet.Forms;
using System;
internal class WorksheetIndexEventArgs : EventArgs
{
	private WorksheetEvents events;

	private int index;

	private int[] indices;

	internal WorksheetIndexEventArgs(WorksheetEvents A_0, int A_1)
	{
		events = A_0;
		index = A_1;
	}

	internal WorksheetIndexEventArgs(WorksheetEvents A_0, int[] A_1)
	{
		events = A_0;
		index = A_1[0];
		indices = A_1;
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
