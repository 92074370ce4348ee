/// <summary>
/// Record 562 holding one string, in a buffer of four bytes plus two per character.
/// </summary>
internal class LabelRecord2 : BiffRecordBase
{
	internal LabelRecord2(string text)
	{
		this.RecordType = 562;
		this.Data = new byte[4 + text.Length * 2];
		int offset = 0;
		BinaryHelper2.WriteUnicodeString(this.Data, ref offset, text);
	}
}
