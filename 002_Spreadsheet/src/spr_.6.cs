/*
 * Event arguments pairing a WorksheetEvents reference with either one index or an array of
 * indices.
 */
using Spire.Spreadsheet.Forms;
using System;

internal class sprὤ : System.EventArgs
{
	internal sprὤ(WorksheetEvents events, int index)
	{
		this.events = events;
		this.index = index;
	}
	internal sprὤ(WorksheetEvents events, int[] indices)
	{
		this.events = events;
		// Index takes the array's first element, so an empty or null array throws here; the
		// single-index constructor leaves Indices null.
		this.index = indices[0];
		this.indices = indices;
	}
	public int Index
	{
		get
		{
			return this.index;
		}
	}
	public int[] Indices
	{
		get
		{
			return this.indices;
		}
	}
	public WorksheetEvents Events
	{
		get
		{
			return this.events;
		}
	}
	private WorksheetEvents events;
	private int index;
	private int[] indices;
}
