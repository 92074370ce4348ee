/// <summary>
/// Kind-167 record holding the text as written by BinarySerializer.WriteString.
/// </summary>
internal class LabelRecord2 : SerializableRecord
	{
		internal LabelRecord2(string text)
		{
			this.Kind = 167;
			this.Payload = new byte[text.Length * 2 + 4];
			int num = 0;
			BinarySerializer.WriteString(this.Payload, ref num, text);
		}
	} 
