/// <summary>
/// Holds text decoded from raw bytes at one byte per character, tied to a ContentSource and a
/// parent object.
/// </summary>
internal class TextBytesRecord : RecordBase
{
	internal const int RecordTypeCode = 4008;

	internal ContentSource source = null;

	protected string text = null;

	internal TextBytesRecord()
	{
		RecordType = 4008;
	}

	internal TextBytesRecord(ContentSource contentSource)
	{
		RecordType = 4008;
		source = contentSource;
		text = "";
		// contentSource must be non-null, and its GetRecord result must be a RecordBase, or this
		// line throws.
		Parent = ((RecordBase)contentSource.GetRecord()).Parent;
	}

	internal TextBytesRecord(object parent, int recordType, int offset, int length, byte[] data, ContentSource contentSource)
	{
		RecordType = recordType;
		source = contentSource;
		Parent = parent;
		// This constructor sets RecordType, source and Parent itself and then decodes directly, so
		// text is filled before the object is returned.
		Decode(data, offset, length);
	}

	protected override void Decode(byte[] data, int offset, int length)
	{
		char[] array = new char[length];
		for (int i = 0; i < length; i++)
		{
			// Each byte becomes the character with the same code, so 0xE9 becomes U+00E9 and no
			// multi-byte sequences are combined.
			array[i] = (char)data[offset + i];
		}
		text = new string(array);
	}

	internal override int Encode(int offset, byte[] data)
	{
		return 0;
	}

	internal override int Size()
	{
		return 0;
	}

	internal override int Kind()
	{
		return 4008;
	}

	internal string Text
	{
		get
		{
			return text;
		}
	}

	internal virtual string Name
	{
		get
		{
			return null;
		}
	}
}
