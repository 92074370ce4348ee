/*
 * Reads one section of a nested record stream into the workbook, building a CellIterator with its
 * blobs, flags and filter cells. Each loop asks upj for the next record type, hands known types to
 * a reader method, and skips unknown ones by their length; each nesting level stops at its own
 * closing type. All methods share the buffer, recordType, recordLength and node fields, so the
 * header record (343) has to come before the blob, flag and range records that use node. The built
 * iterator stays reachable through Node.
 */
using System;

internal class SectionReader
{
	private EvaluationContext evaluationContext;

	private PackageLoader loader;

	private RecordStream3 stream;

	private WorkbookContext workbook;

	private PathResolver pathResolver;

	private RecordTable2 recordTable;

	private int recordType;

	/// <summary>
	/// Holds the latest record's bytes; every reader method overwrites it, and CheckPayloadLength
	/// measures against whatever it holds at that moment.
	/// </summary>
	private byte[] buffer;

	private int recordLength;

	private CellGrid grid;

	private CellIterator node;

	/// <summary>
	/// The blob, flag and range readers act on the iterator held here, which ReadHeader replaces
	/// and the setter can also supply.
	/// </summary>
	public CellIterator Node
	{
		get
		{
			return node;
		}
		set
		{
			node = value;
		}
	}

	internal SectionReader(PackageLoader packageLoader)
	{
		loader = packageLoader;
		evaluationContext = packageLoader.workbookContext;
		recordTable = packageLoader.partTable;
	}

	/// <summary>
	/// Loops until record 344 closes the section; every nested reader takes its records from the
	/// same stream, so they come back in stream order.
	/// </summary>
	internal void Read(PathResolver resolver, RecordStream3 recordStream)
	{
		pathResolver = resolver;
		workbook = resolver.RootDirectory;
		grid = workbook.lnm();
		stream = recordStream;
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 161:
				ReadRange();
				break;
			case 343:
				ReadHeader();
				break;
			case 344:
				stream.upm(1L);
				return;
			case 345:
				ReadBlobs();
				break;
			case 513:
				ReadFlags();
				break;
			default:
				// Unrecognised records are skipped by passing the length from upk to upm.
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Header layout: screen region at offset 0, kind at 16, count at 20, mode at 24, level at 28,
	/// flag byte at 32, six qri values from 36 to 56, one more int at 60, then three strings from
	/// 64. The iterator is registered through workbook.lop().tle before its other fields are set.
	/// </summary>
	private void ReadHeader()
	{
		buffer = loader.ReadByteArray(stream);
		CellRange4 region = PacketSerializer.ReadScreenRegion(buffer, 0);
		node = new CellIterator(workbook.lop());
		node.qro(region.aedv);
		node.qrq(region.aedx);
		node.qrm(region.aedw);
		node.qrs(region.aedy);
		workbook.lop().tle(node);
		int kind = System.BitConverter.ToInt32(buffer, 16);
		node.qrm(Checksum.bblr(kind));
		int count = System.BitConverter.ToInt32(buffer, 20);
		node.qsd(count);
		int mode = System.BitConverter.ToInt32(buffer, 24);
		// A mode of 0 leaves qrv uncalled.
		if (mode != 0)
		{
			node.qrv(mode);
		}
		// Flag bits 1, 2, 8 and 16 each go to one setter; bit 4 is not read.
		byte flags = buffer[32];
		node.qsm((flags & 1) != 0);
		node.qro((flags & 2) != 0);
		node.qsk((flags & 8) != 0);
		node.qsr((flags & 16) != 0);
		// Level 0 forces qsm(false) after flag bit 1 was applied, so flags 0x01 with level 0 still
		// end with qsm false; a nonzero level goes to qsg instead.
		int level = System.BitConverter.ToInt32(buffer, 28);
		if (level == 0)
		{
			node.qsm(false);
		}
		else
		{
			node.qsg(level);
		}
		node.qri[0] = System.BitConverter.ToInt32(buffer, 36);
		node.qri[1] = System.BitConverter.ToInt32(buffer, 40);
		node.qri[2] = System.BitConverter.ToInt32(buffer, 44);
		node.qri[3] = System.BitConverter.ToInt32(buffer, 48);
		node.qri[4] = System.BitConverter.ToInt32(buffer, 52);
		node.qri[5] = System.BitConverter.ToInt32(buffer, 56);
		node.qsr(System.BitConverter.ToInt32(buffer, 60));
		// ReadString advances offset by ref, so the three strings must be read in this order; the
		// first two are skipped when null or empty, and the third is passed on as read.
		int offset = 64;
		string firstText = PacketSerializer.ReadString(buffer, ref offset);
		if (firstText != null && firstText.Length > 0)
		{
			node.qse(firstText);
		}
		string secondText = PacketSerializer.ReadString(buffer, ref offset);
		if (secondText != null && secondText.Length > 0)
		{
			node.qsu(secondText);
		}
		node.qsr(PacketSerializer.ReadString(buffer, ref offset));
	}

	/// <summary>
	/// Opens a blob list: the int at offset 0 is read but not kept, node gets a NodeWrapper, and
	/// each 347 record becomes a blob numbered from 0 in arrival order until 346 arrives.
	/// </summary>
	private void ReadBlobs()
	{
		buffer = loader.ReadByteArray(stream);
		System.BitConverter.ToInt32(buffer, 0);
		node.qrm(new NodeWrapper(node));
		int index = 0;
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 346:
				stream.upm(1L);
				return;
			case 347:
				ReadBlob(index);
				index++;
				break;
			default:
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Fixed ints sit at offsets 0 to 20, and the strings start at 24; the name is read first
	/// because the BlobSource needs it, and the source is added to node.qrt() before its fields are
	/// filled.
	/// </summary>
	private void ReadBlob(int index)
	{
		buffer = loader.ReadByteArray(stream);
		int offset = 24;
		string name = PacketSerializer.ReadString(buffer, ref offset);
		BlobSource source = new BlobSource(node.qrt(), name, index);
		node.qrt().attq(source);
		source.aaja = System.BitConverter.ToInt32(buffer, 0);
		TypeDescriptor2 descriptor = Checksum.bbls(System.BitConverter.ToInt32(buffer, 4));
		source.aajh(descriptor);
		source.aais[0] = System.BitConverter.ToInt32(buffer, 8);
		source.aais[1] = System.BitConverter.ToInt32(buffer, 12);
		source.aais[2] = System.BitConverter.ToInt32(buffer, 16);
		source.aajf(System.BitConverter.ToInt32(buffer, 20));
		string text = PacketSerializer.ReadString(buffer, ref offset);
		source.aajh(text);
		source.aajf(text);
		string extraText = PacketSerializer.ReadString(buffer, ref offset);
		source.aaje(extraText);
		int length;
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 348:
				stream.upm(1L);
				return;
			// Both payload records use the layout BytesPacket writes: a byte at 0, the length at 1
			// and the bytes from 5. A repeated 351 or 352 replaces the earlier array.
			case 351:
				buffer = loader.ReadByteArray(stream);
				_ = buffer[0];
				length = System.BitConverter.ToInt32(buffer, 1);
				CheckPayloadLength(length);
				source.aail = new byte[length];
				System.Array.Copy(buffer, 5, source.aail, 0, length);
				break;
			case 352:
				buffer = loader.ReadByteArray(stream);
				_ = buffer[0];
				length = System.BitConverter.ToInt32(buffer, 1);
				CheckPayloadLength(length);
				source.aaim = new byte[length];
				System.Array.Copy(buffer, 5, source.aaim, 0, length);
				break;
			default:
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Keeps the length within the bytes after the 5-byte header, so Array.Copy stays inside
	/// buffer; a 12-byte buffer allows 0 to 7, while -1 or 8 throw.
	/// </summary>
	private void CheckPayloadLength(int length)
	{
		if (length < 0 || length > buffer.Length - 5)
		{
			throw new ArgumentOutOfRangeException("length");
		}
	}

	/// <summary>
	/// Flag bits 1, 2, 4 and 8 go to four setters, and a prefixed string starts at offset 2.
	/// </summary>
	private void ReadFlags()
	{
		buffer = loader.ReadByteArray(stream);
		byte flags = buffer[0];
		node.qsu((flags & 1) != 0);
		node.qtg((flags & 2) != 0);
		node.qrs((flags & 4) != 0);
		node.qsg((flags & 8) != 0);
		node.qsk(PacketSerializer.ReadPrefixedString(buffer, 2));
	}

	/// <summary>
	/// The range header ints at 0, 8 and 12 go to SetBounds, and the one at 4 is read and dropped;
	/// each 163 record then holds one group of cells until 162 arrives.
	/// </summary>
	private void ReadRange()
	{
		buffer = loader.ReadByteArray(stream);
		RangeEditor editor = node.qta();
		int firstBound = System.BitConverter.ToInt32(buffer, 0);
		System.BitConverter.ToInt32(buffer, 4);
		int secondBound = System.BitConverter.ToInt32(buffer, 8);
		int thirdBound = System.BitConverter.ToInt32(buffer, 12);
		editor.SetBounds(firstBound, secondBound, thirdBound);
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 162:
				stream.upm(1L);
				return;
			case 163:
				ReadCells(editor);
				break;
			default:
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// The index at 0 and flag byte 4 apply to every cell in the group; secondFlag is true when bit
	/// 2 is clear, so a byte of 0x03 gives firstFlag true and secondFlag false. Each content record
	/// replaces cell with a new Cell4, and only the one held when 164 arrives is passed to aric; a
	/// group with no content record adds nothing.
	/// </summary>
	private void ReadCells(RangeEditor editor)
	{
		buffer = loader.ReadByteArray(stream);
		int index = System.BitConverter.ToInt32(buffer, 0);
		bool firstFlag = (buffer[4] & 1) == 1;
		bool secondFlag = (buffer[4] & 2) == 0;
		Cell4 cell = null;
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 164:
				stream.upm(1L);
				if (cell != null)
				{
					editor.CellList.aric(cell);
				}
				return;
			case 165:
				cell = new Cell4(editor.CellList, index, firstFlag, secondFlag);
				cell.ario(ElementKind5.Attributes);
				AttributeBag2 attributes = new AttributeBag2();
				cell.arim((object)attributes);
				ReadAttributes(attributes);
				break;
			case 168:
				buffer = loader.ReadByteArray(stream);
				cell = new Cell4(editor.CellList, index, firstFlag, secondFlag);
				cell.ario(ElementKind5.Formula);
				ArrayFormula formula = new ArrayFormula(cell);
				cell.arim((object)formula);
				formula.xxm(buffer[4] == 1);
				formula.xxm(System.BitConverter.ToInt32(buffer, 0));
				break;
			case 169:
				buffer = loader.ReadByteArray(stream);
				int errorCode = System.BitConverter.ToInt32(buffer, 0);
				int errorValue = System.BitConverter.ToInt32(buffer, 4);
				cell = new Cell4(editor.CellList, index, firstFlag, secondFlag);
				cell.ario(ElementKind5.Error);
				ErrorCell error = new ErrorCell(cell);
				cell.arim((object)error);
				error.abel(Checksum.bbll(errorCode));
				error.abel(errorValue);
				break;
			case 170:
				buffer = loader.ReadByteArray(stream);
				cell = new Cell4(editor.CellList, index, firstFlag, secondFlag);
				cell.ario(ElementKind5.Style);
				bool styleFirst = (buffer[0] & 1) != 0;
				bool styleSecond = (buffer[0] & 2) != 0;
				bool hasSize = (buffer[0] & 4) != 0;
				// Size defaults to 10 and takes the double at offset 1 only when bit 4 is set,
				// truncated by the cast, so 12.7 gives 12.
				double sizeValue = System.BitConverter.ToDouble(buffer, 1);
				double styleValue = System.BitConverter.ToDouble(buffer, 9);
				int size = 10;
				if (hasSize)
				{
					size = (int)sizeValue;
				}
				CellStyleInfo style = new CellStyleInfo(styleFirst, styleSecond, size);
				cell.arim((object)style);
				// Any exception from hdt is dropped, leaving the style without that value.
				try
				{
					style.hdt((object)styleValue);
				}
				catch
				{
				}
				break;
			case 171:
				buffer = loader.ReadByteArray(stream);
				cell = new Cell4(editor.CellList, index, firstFlag, secondFlag);
				cell.ario(ElementKind5.DateRange);
				DateRangeFilter filter = new DateRangeFilter();
				cell.arim((object)filter);
				int rangeType = System.BitConverter.ToInt32(buffer, 0);
				filter.SetRange(Checksum.bbln(rangeType));
				// The end date at offset 13 is applied only when byte 4 is 1; the start date at
				// offset 5 is always set.
				bool hasEnd = buffer[4] == 1;
				double startDate = System.BitConverter.ToDouble(buffer, 5);
				double endDate = System.BitConverter.ToDouble(buffer, 13);
				if (hasEnd)
				{
					filter.SetEndDate(endDate);
				}
				filter.SetStartDate(startDate);
				break;
			case 172:
				cell = new Cell4(editor.CellList, index, firstFlag, secondFlag);
				cell.ario(ElementKind5.Criteria);
				CriteriaCollection criteria = new CriteriaCollection();
				cell.arim((object)criteria);
				ReadCriteria(criteria);
				break;
			default:
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}

	private void ReadCriteria(CriteriaCollection criteria)
	{
		buffer = loader.ReadByteArray(stream);
		// Only a byte value of 1 sets match-all; any other value clears it.
		bool matchAll = buffer[0] == 1;
		criteria.MatchAll = matchAll;
		// Any record type other than 173 or 174 is skipped by its length.
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 173:
				stream.upm(1L);
				return;
			case 174:
				buffer = loader.ReadByteArray(stream);
				byte valueType = buffer[0];
				byte comparison = buffer[1];
				Slot slot = new Slot();
				criteria.AddCriterion(slot);
				slot.Primary = Checksum.bblo(comparison);
				// Value type 6 takes a prefixed string at offset 10; every other type reads a
				// double at offset 2.
				if (valueType != 6)
				{
					slot.Extra = System.BitConverter.ToDouble(buffer, 2);
				}
				else
				{
					string text = PacketSerializer.ReadPrefixedString(buffer, 10);
					slot.Extra = text;
				}
				break;
			default:
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}

	private void ReadAttributes(AttributeBag2 attributes)
	{
		buffer = loader.ReadByteArray(stream);
		// A byte other than 1 makes no ayah call, so the bag keeps its own default.
		bool enabled = buffer[0] == 1;
		if (enabled)
		{
			attributes.ayah(true);
		}
		int kind = System.BitConverter.ToInt32(buffer, 4);
		attributes.ayaf = Checksum.bblm(kind);
		// Each text record's string is read from the start of its own buffer.
		int offset = 0;
		while (true)
		{
			recordType = stream.upj();
			switch (recordType)
			{
			case 166:
				stream.upm(1L);
				return;
			case 167:
				buffer = loader.ReadByteArray(stream);
				offset = 0;
				string text = PacketSerializer.ReadString(buffer, ref offset);
				attributes.ayah(text);
				break;
			case 175:
				buffer = loader.ReadByteArray(stream);
				CellStyle2 style = new CellStyle2();
				attributes.ayah(style);
				// Six shorts at offsets 0 to 10 and a mapped int at 20 fill the style; bytes 12 to
				// 19 are not read.
				style.xxe(System.BitConverter.ToInt16(buffer, 0));
				style.xxb(System.BitConverter.ToInt16(buffer, 2));
				style.xxa(System.BitConverter.ToInt16(buffer, 4));
				style.xxc(System.BitConverter.ToInt16(buffer, 6));
				style.xxh(System.BitConverter.ToInt16(buffer, 8));
				style.xxf(System.BitConverter.ToInt16(buffer, 10));
				style.xxa(Checksum.bblp(System.BitConverter.ToInt32(buffer, 20)));
				break;
			default:
				recordLength = stream.upk();
				stream.upm(recordLength);
				break;
			}
		}
	}
}
