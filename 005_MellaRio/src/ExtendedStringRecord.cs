/// <summary>
/// Kind-661 record holding the text as written by BinarySerializer.WriteString, four bytes plus two
/// per character.
/// </summary>
internal class ExtendedStringRecord : SerializableRecord
	{
		internal ExtendedStringRecord(string text)
		{
			this.Kind = 661;
			int length = text.Length;
			this.Payload = new byte[4 + length * 2];
			int num = 0;
			BinarySerializer.WriteString(this.Payload, ref num, text);
		}
	} 
