/// <summary>
/// Sets record type 550 and encodes the string into a buffer of four bytes plus two per character.
/// </summary>
internal class StringRecord : RecordBase
{
	internal StringRecord(string value)
	{
		base.hqv = 550;
		base.hqu = new byte[4 + value.Length * 2];
		int offset = 0;
		BiffStringWriter.atys(base.hqu, ref offset, value);
	}
}
