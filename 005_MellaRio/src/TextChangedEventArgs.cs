/*
 * Event data holding a text's old and new values: anyone can read them, but only code in the same
 * assembly can set them, through internal overloads.
 */
using System;

internal class TextChangedEventArgs : EventArgs
{
	private string oldText;

	private string newText;

	public string OldText()
	{
		return oldText;
	}

	internal void OldText(string value)
	{
		oldText = value;
	}

	public string NewText()
	{
		return newText;
	}

	internal void NewText(string value)
	{
		newText = value;
	}
}
