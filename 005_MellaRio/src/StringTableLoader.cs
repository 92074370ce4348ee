/// <summary>
/// Reads typed records from a byte stream until record type 629, keeping every string from 632
/// records in a list. Each 635 record picks a sink from a cell position and gives it the listed
/// string at the record's index. Each 637 record passes its bytes to the most recently chosen sink.
/// Other record types are skipped by their length.
/// </summary>
internal class StringTableLoader
{
	private PayloadReader payloadReader;

	private StyleSheet styleSheet;

	private AuxStore auxStore;

	private ByteStream stream;

	private int recordType;

	private byte[] buffer;

	private int recordLength;

	private System.Collections.ArrayList strings;

	private NameTable2 nameTable;

	private RecordContext context;

	internal StringTableLoader(PayloadReader reader)
	{
		payloadReader = reader;
		styleSheet = reader.hha;
		auxStore = reader.hhb;
		// The list is created once, so strings from earlier Load calls stay in it and keep their
		// indices.
		strings = new System.Collections.ArrayList();
	}

	internal void Load(NameTable2 table, ByteStream byteStream)
	{
		stream = byteStream;
		nameTable = table;
		context = table.Context;
		StringSink sink = null;
		while (true)
		{
			recordType = stream.tsk();
			int type = recordType;
			if (type == 629)
			{
				stream.tsn(1L);
				return;
			}
			switch (type)
			{
			case 632:
			{
				buffer = payloadReader.hhd(stream);
				string value = BinaryHelper.atjl(buffer, 0);
				strings.Add(value);
				break;
			}
			case 635:
			{
				buffer = payloadReader.hhd(stream);
				int index = System.BitConverter.ToInt32(buffer, 4);
				CellRange3 range = BinaryHelper.atji(buffer, 4);
				int cellId = context.kuh().nje(range.acpk, range.acpm);
				sink = context.kuh().njd(cellId);
				// An index outside the list, such as 3 when three strings are held, still selects
				// the sink but gives it no string.
				if (index < strings.Count && index >= 0)
				{
					sink.slp((string)strings[index]);
				}
				break;
			}
			case 637:
				buffer = payloadReader.hhd(stream);
				BinaryHelper.atjh(styleSheet.adzh(), auxStore.awrp(), sink.sls(), buffer, 0);
				break;
			default:
				recordLength = stream.tsl();
				stream.tsn((long)recordLength);
				break;
			}
		}
	}
}
