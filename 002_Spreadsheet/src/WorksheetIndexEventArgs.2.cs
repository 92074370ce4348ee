/*
 * Event data carrying a WorksheetEvents reference and either one index or an array of indexes; in
 * the array form, Index mirrors the first element.
 */
using System;
using Spire.Spreadsheet.Forms;

class WorksheetIndexEventArgs : EventArgs
{
    private WorksheetEvents worksheetEvents;
    private int index;
    private int[] indexes;

    /// <summary>
    /// The single-index form leaves Indexes null.
    /// </summary>
    internal WorksheetIndexEventArgs(WorksheetEvents worksheetEvents, int index)
    {
        this.worksheetEvents = worksheetEvents;
        this.index = index;
    }

    internal WorksheetIndexEventArgs(WorksheetEvents worksheetEvents, int[] indexes)
    {
        this.worksheetEvents = worksheetEvents;
        // Reads element 0, so a null or empty array throws here.
        this.index = indexes[0];
        // The array is kept by reference, so later changes by the caller show through Indexes.
        this.indexes = indexes;
    }

    public int Index
    {
        get
        {
            return index;
        }
    }

    public int[] Indexes
    {
        get
        {
            return indexes;
        }
    }

    public WorksheetEvents WorksheetEvents
    {
        get
        {
            return worksheetEvents;
        }
    }
}
