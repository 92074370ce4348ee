internal partial class RecordParser
{
	private EvaluationContext context;

	private PackageLoader loader;

	private RecordStream3 reader;

	private WorkbookContext workbook;

	private PathResolver pathResolver;

	private RecordTable2 recordTable;

	/// <summary>
	/// recordType, data and length are scratch shared by every Read method and are overwritten by
	/// each record read.
	/// </summary>
	private int recordType;

	private byte[] data;

	private int length;

	private bool stateFlag;

	private bool extraFlag;

	private CellGrid grid;

	/// <summary>
	/// Takes the evaluation context and part table from the loader, which is also used later to
	/// read each record's bytes.
	/// </summary>
	internal RecordParser(PackageLoader packageLoader)
	{
		loader = packageLoader;
		context = packageLoader.workbookContext;
		recordTable = packageLoader.partTable;
	}

	/// <summary>
	/// Reads record types from the stream and dispatches each one until type 130 appears; the
	/// handlers write into the resolver's root workbook.
	/// </summary>
	internal void ReadRecord(PathResolver resolver, RecordStream3 stream)
	{
		pathResolver = resolver;
		workbook = resolver.RootDirectory;
		grid = workbook.lnm();
		// The sheet kind is set and a WorkbookContext2 is attached before any record is read, so
		// handlers find these already in place.
		workbook.lnf((SheetKind)2);
		workbook.loj().amnc(new WorkbookContext2(workbook));
		reader = stream;
		while (true)
		{
			recordType = reader.upj();
			switch (recordType)
			{
			// Type 130 ends the loop; only upm(1L) is applied to it, and nothing after it is read.
			case 130:
				reader.upm(1L);
				return;
			// Type 139 opens a nested section that ReadStatusBlock consumes through its closing
			// 142.
			case 139:
				ReadStatusBlock();
				break;
			case 476:
				ReadMargins();
				break;
			case 479:
				ReadTextSections();
				break;
			// Records 550, 551, 552 and 562 each carry one prefixed string at offset 0, stored in
			// a separate resolver field.
			case 550:
				data = loader.ReadByteArray(reader);
				resolver.ProtocolPrefix = PacketSerializer.ReadPrefixedString(data, 0);
				break;
			case 551:
				data = loader.ReadByteArray(reader);
				resolver.ServerPath = PacketSerializer.ReadPrefixedString(data, 0);
				break;
			case 552:
				data = loader.ReadByteArray(reader);
				resolver.ShareRoot = PacketSerializer.ReadPrefixedString(data, 0);
				break;
			case 562:
				data = loader.ReadByteArray(reader);
				resolver.DisplayName = PacketSerializer.ReadPrefixedString(data, 0);
				break;
			case 651:
				ReadColor();
				break;
			case 652:
				ReadPrintOptions();
				break;
			case 669:
				ReadCapabilities();
				break;
			// Any other type is skipped by reading its length with upk and passing that length to
			// upm, so unknown records do not stop parsing.
			default:
				length = reader.upk();
				reader.upm(length);
				break;
			}
		}
	}

	/// <summary>
	/// The color from the rich value at offset 2 is applied only when it is neither a reference nor
	/// indexed; the string at offset 10 is applied in every case.
	/// </summary>
	private void ReadColor()
	{
		data = loader.ReadByteArray(reader);
		bool isReference = false;
		ThemeColor color = WorkbookDeserializer.ReadRichValue(data, 2, out isReference);
		if (!isReference && !color.IsIndexed())
		{
			workbook.lni(color.ResolveColor(context));
		}
		workbook.lni(PacketSerializer.ReadPrefixedString(data, 10));
	}

	/// <summary>
	/// upm(1L) follows the 139 marker, and an ExtraBytes is installed before the loop. Type 141
	/// sets the loj flag from bit 0 of byte 0 and passes the int at offset 2 to lnf. Type 142 ends
	/// the section.
	/// </summary>
	private void ReadStatusBlock()
	{
		reader.upm(1L);
		ExtraBytes extraBytes = new ExtraBytes(workbook);
		workbook.lnf(extraBytes);
		while (true)
		{
			recordType = reader.upj();
			switch (recordType)
			{
			case 141:
				data = loader.ReadByteArray(reader);
				workbook.loj((data[0] & 1) != 0);
				workbook.lnf(System.BitConverter.ToInt32(data, 2));
				break;
			case 142:
				reader.upm(1L);
				return;
			default:
				length = reader.upk();
				reader.upm(length);
				break;
			}
		}
	}

	/// <summary>
	/// The ushort at 0 goes to qjq; bytes 2 and 6 are read inverted, so a zero byte yields true.
	/// </summary>
	private void ReadCapabilities()
	{
		data = loader.ReadByteArray(reader);
		CapabilitySource capabilities = workbook.lnd();
		capabilities.qjq(System.BitConverter.ToUInt16(data, 0));
		capabilities.qkr(data[2] == 0);
		capabilities.qjt(data[6] == 0);
	}

	/// <summary>
	/// Needs at least 48 bytes: six doubles at offsets 0, 8, 16, 24, 32 and 40.
	/// </summary>
	private void ReadMargins()
	{
		data = loader.ReadByteArray(reader);
		CellFormat11 format = workbook.lpe();
		format.wgc(System.BitConverter.ToDouble(data, 0));
		format.wgn(System.BitConverter.ToDouble(data, 8));
		format.wgh(System.BitConverter.ToDouble(data, 16));
		format.wgr(System.BitConverter.ToDouble(data, 24));
		format.wgd(System.BitConverter.ToDouble(data, 32));
		format.wgj(System.BitConverter.ToDouble(data, 40));
	}

	/// <summary>
	/// Byte 18 is a flag set. When bit 2 is clear, three ints come from offsets 0, 4 and 8, and if
	/// bit 8 is also clear a unit is chosen from bit 1. For example, 0x05 leaves bit 2 clear and
	/// bit 8 clear, and bit 1 is set, so the unit is 0; bit 0x10 is clear, so the int16 at 16 is
	/// skipped; wgn gets true and wgu gets false.
	/// </summary>
	private void ReadPrintOptions()
	{
		data = loader.ReadByteArray(reader);
		CellFormat11 format = workbook.lpe();
		if ((data[18] & 2) == 0)
		{
			format.wgc((ColorIndex)System.BitConverter.ToInt32(data, 0));
			format.whx(System.BitConverter.ToInt32(data, 4));
			format.whd(System.BitConverter.ToInt32(data, 8));
			if ((data[18] & 8) == 0)
			{
				MeasureUnit unit;
				if ((data[18] & 1) == 0)
				{
					unit = (MeasureUnit)1;
				}
				else
				{
					unit = (MeasureUnit)0;
				}
				format.wgc(unit);
			}
		}
		if ((data[18] & 0x10) != 0)
		{
			format.whi((int)System.BitConverter.ToInt16(data, 16));
			format.wgj(false);
		}
		format.wgn((data[18] & 4) != 0);
		format.wgu((data[18] & 0x20) != 0);
	}

	/// <summary>
	/// Byte 0 goes to wgc, then six strings are read back to back from offset 2. Each read advances
	/// offset, so their order fixes which setter receives which string.
	/// </summary>
	private void ReadTextSections()
	{
		data = loader.ReadByteArray(reader);
		CellFormat11 format = workbook.lpe();
		format.wgc(data[0]);
		int offset = 2;
		string[] parts = SplitParts(PacketSerializer.ReadString(data, ref offset));
		for (int i = 0; i < parts.Length; i++)
		{
			// Null entries are skipped but keep their index, so each part still reaches its own
			// slot i.
			if (parts[i] != null)
			{
				format.wgh(i, parts[i]);
			}
		}
		parts = SplitParts(PacketSerializer.ReadString(data, ref offset));
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] != null)
			{
				format.wgn(i, parts[i]);
			}
		}
		parts = SplitParts(PacketSerializer.ReadString(data, ref offset));
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] != null)
			{
				format.wgc(i, parts[i]);
			}
		}
		parts = SplitParts(PacketSerializer.ReadString(data, ref offset));
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] != null)
			{
				format.wgj(i, parts[i]);
			}
		}
		parts = SplitParts(PacketSerializer.ReadString(data, ref offset));
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] != null)
			{
				format.wgd(i, parts[i]);
			}
		}
		parts = SplitParts(PacketSerializer.ReadString(data, ref offset));
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] != null)
			{
				format.wgf(i, parts[i]);
			}
		}
	}

	/// <summary>
	/// Null or empty text gives an empty array, so the caller's loop does nothing.
	/// </summary>
	private static string[] SplitParts(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return new string[0];
		}
		return StringSplitter.ayny(text);
	}
}
