/// <summary>
/// Bundles a message's text, title, priority, enabled flag and owner; GetMessage and SetMessage
/// read and replace the text.
/// </summary>
internal class MessageState
{
	internal int Priority;

	internal string MessageText;

	internal bool IsEnabled;

	internal string Title;

	internal Owner Owner;

	public string GetMessage()
	{
		return MessageText;
	}

	public void SetMessage(string value)
	{
		MessageText = value;
	}
}
