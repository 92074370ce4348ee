/// <summary>
/// Encodes a sheet into a code-651 record of 14 bytes plus two per name character, with the sheet
/// id written at offset 2 and the name written from offset 10.
/// </summary>
internal class StringValueEncoder : BaseRecord
{
	internal StringValueEncoder()
	{
		Code = 651;
	}

	internal void Encode(SheetContext3 sheet)
	{
		string text = sheet.GetName();
		int size = 14;
		if (text != null)
		{
			size += text.Length * 2;
		}
		Data = new byte[size];
		WriteValue(Data, 2, sheet.GetId());
		int offset = 10;
		BiffTextReader.WriteString(Data, ref offset, text);
	}
}
