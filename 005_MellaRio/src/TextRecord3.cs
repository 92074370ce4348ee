/// <summary>
/// Kind-355 record holding the text as written by BinarySerializer.WriteString.
/// </summary>
internal class TextRecord3 : SerializableRecord
	{
		internal TextRecord3(string text)
		{
			this.Kind = 355;
			this.Payload = new byte[text.Length * 2 + 4];
			int num = 0;
			BinarySerializer.WriteString(this.Payload, ref num, text);
		}
	} 
