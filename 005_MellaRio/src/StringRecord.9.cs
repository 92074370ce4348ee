/// <summary>
/// Record 552 holding text, sized four bytes plus two per character.
/// </summary>
internal class StringRecord : MessageBase
{
	internal StringRecord(string text)
	{
		hjc = 552;
		hjb = new byte[4 + text.Length * 2];
		int offset = 0;
		BinaryHelper.atjh(hjb, ref offset, text);
	}
}
