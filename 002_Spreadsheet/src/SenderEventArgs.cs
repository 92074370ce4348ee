using System;
internal class SenderEventArgs : EventArgs
{
	private SheetCell cell;

	private object sender;

	internal SenderEventArgs(object A_0, SheetCell A_1)
	{
		sender = A_0;
		cell = A_1;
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
