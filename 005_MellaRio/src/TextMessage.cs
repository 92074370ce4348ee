/// <summary>
/// Record 632 whose payload holds text written by BinaryHelper.asgk.
/// </summary>
internal class TextMessage : BinaryRecord
{
	internal TextMessage(string text)
	{
		RecordId = 632;
		Payload = new byte[4 + text.Length * 2];
		int offset = 0;
		BinaryHelper.asgk(Payload, ref offset, text);
	}
}
