/// <summary>
/// Builds a record body of 6 + 2 × length bytes: a two-byte id, then the text written from offset
/// 2.
/// </summary>
internal class StringValueRecord : BaseRecord
{
	internal StringValueRecord()
	{
		ᜁ = 44;
	}

	internal void WriteStringRecord(int id, string text)
	{
		int a = 6 + 2 * text.Length;
		fne = new byte[a];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, fne, 0, 2);
		int b = 2;
		PrimitiveReader.ᜀ(fne, ref b, text);
	}
}
