/*
 * Event data for a cell event: it holds the sender and the owning cell, plus a handled flag that
 * handlers can read and set.
 */
using System;

internal class CellObjectEventArgs : EventArgs
{
	private SheetCell owner;

	private object sender;

	private bool handled;

	public SheetCell Owner()
	{
		return owner;
	}

	public object Sender()
	{
		return sender;
	}

	public bool Handled()
	{
		return handled;
	}

	public void Handled(bool value)
	{
		handled = value;
	}

	internal CellObjectEventArgs(object sender, SheetCell owner)
	{
		this.sender = sender;
		this.owner = owner;
	}
}
