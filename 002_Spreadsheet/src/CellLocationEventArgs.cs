/*
 * Event data that pairs a value with a SheetCell location and carries a cancel flag that handlers
 * can read or set.
 */
using System;

internal class CellLocationEventArgs : EventArgs
{
	private SheetCell location;

	private object value;

	/// <summary>
	/// Starts as false, so nothing is cancelled unless a handler sets it.
	/// </summary>
	private bool cancel;

	internal CellLocationEventArgs(object value, SheetCell location)
	{
		this.value = value;
		this.location = location;
	}

	public SheetCell Location()
	{
		return location;
	}

	public object Value()
	{
		return value;
	}

	public bool Cancel()
	{
		return cancel;
	}

	public void Cancel(bool value)
	{
		cancel = value;
	}
}
