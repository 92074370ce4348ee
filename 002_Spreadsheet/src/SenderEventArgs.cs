/*
 * Passes an event's source object and the SheetCell it concerns, both fixed at construction.
 */
using System;
internal class SenderEventArgs : EventArgs
{
	private SheetCell cell;

	private object sender;

	internal SenderEventArgs(object source, SheetCell sourceCell)
	{
		sender = source;
		cell = sourceCell;
	}

	public SheetCell GetData()
	{
		return cell;
	}

	public object GetSender()
	{
		return sender;
	}
}
