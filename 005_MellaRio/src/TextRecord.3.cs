/// <summary>
/// Record 632 holding one string, in a buffer of four bytes plus two per character.
/// </summary>
internal class TextRecord : BiffRecordBase
{
	internal TextRecord(string text)
	{
		this.RecordType = 632;
		this.Data = new byte[4 + text.Length * 2];
		int offset = 0;
		BinaryHelper2.WriteUnicodeString(this.Data, ref offset, text);
	}
}
