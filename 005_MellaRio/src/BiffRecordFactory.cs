/*
 * Builds BIFF record objects by numeric record id from a static table of prototype instances, and
 * reads or parses them from streams, readers and a DataProvider. The static constructor fills the
 * table once. CreateRecord clones the prototype stored for an id; for an id with no entry, it
 * first sets that id on the shared RawBiffRecord stored under key 0 and then clones it. The
 * ReadRecord overloads that take or peek an id call CreateRecord and then FillRecord, while
 * ParseRecord reads the id and length header itself before calling ParseStructure. The two
 * overloads taking only a Stream or a BinaryReader skip the table and construct a RawBiffRecord
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal partial class BiffRecordFactory
{
	/// <summary>
	/// This is only the starting capacity of the table; the dictionary grows beyond it as
	/// InitializeRecords adds entries.
	/// </summary>
	private const int DefaultCapacity = 200;
	/// <summary>
	/// Holds one prototype per record id, filled by InitializeRecords. CreateRecord hands out
	/// clones, but for each unknown id it overwrites the code of the entry under key 0 in place.
	/// </summary>
	private static Dictionary<int, BiffRecordRaw> s_records;

	/// <summary>
	/// Runs once before any static member is used, so every CreateRecord and ReadRecord call sees
	/// the filled table.
	/// </summary>
	static BiffRecordFactory()
	{
		s_records = new Dictionary<int, BiffRecordRaw>(DefaultCapacity);
		InitializeRecords();
	}

	/// <summary>
	/// Maps each record id to one prototype instance. Assignment through the indexer replaces any
	/// earlier entry for the same key, so when an id appears twice, the later line decides which
	/// class CreateRecord clones.
	/// </summary>
	private static void InitializeRecords()
	{
		s_records[449] = new spr10915();
		s_records[448] = new spr11147();
		s_records[29] = new SelectionInfo();
		s_records[42] = new spr8860();
		s_records[246] = new spr2538();
		s_records[80] = new spr13054();
		s_records[516] = new LabelRecord();
		s_records[10] = new belsarel334();
		s_records[34] = new spr13094();
		s_records[4197] = new spr5600();
		s_records[4099] = new spr11228();
		s_records[4121] = new spr10404();
		s_records[4130] = new spr8299();
		s_records[4125] = new ChartAxisRecord();
		s_records[4166] = new spr5879();
		s_records[92] = new spr10177();
		s_records[54] = new spr6857();
		s_records[18] = new ProtectRecord();
		s_records[180] = new spr10192();
		s_records[181] = new LineItemArrayRecord();
		s_records[189] = new MulRkRecord();
		s_records[236] = new spr13669();
		// SubtypedRecordA serves ids 38 to 41. Each id gets its own instance, passed its id
		// through cvd, so the four keys do not share one object and each clone carries its own id.
		BiffRecordRaw record = new SubtypedRecordA();
		record.cvd(38);
		s_records[38] = record;
		record = new SubtypedRecordA();
		record.cvd(41);
		s_records[41] = record;
		record = new SubtypedRecordA();
		record.cvd(39);
		s_records[39] = record;
		record = new SubtypedRecordA();
		record.cvd(40);
		s_records[40] = record;
		s_records[434] = new ValidationRecord();
		s_records[549] = new DefaultRowHeightRecord();
		s_records[1048] = new spr3366();
		s_records[2129] = new spr7841();
		s_records[4165] = new spr7690();
		s_records[4135] = new spr3915();
		s_records[4198] = new ChartGelFrameRecord();
		s_records[4098] = new spr933();
		s_records[4191] = new spr57();
		s_records[218] = new BookBoolRecord();
		s_records[445] = new belsarel315();
		s_records[6] = new FormulaRecord3();
		s_records[47] = new FilePassRecord();
		s_records[4129] = new spr4922();
		s_records[2057] = new spr6360();
		s_records[129] = new spr1461();
		s_records[26] = new spr337();
		s_records[443] = new SqlDataTypeRecord();
		s_records[205] = new PivotStringRecord();
		s_records[28] = new NoteRecord2();
		s_records[432] = new ConditionalFormatContext();
		s_records[4097] = new belsarel974();
		s_records[4170] = new spr13708();
		s_records[4171] = new spr10127();
		s_records[4158] = new spr1735();
		s_records[4175] = new ChartPosRecord();
		s_records[2155] = new spr6799();
		s_records[4108] = new spr372();
		s_records[517] = new BoolErrCell();
		s_records[95] = new spr10432();
		s_records[220] = new spr3516();
		s_records[19] = new PasswordHash();
		s_records[93] = new SpecialRecord();
		s_records[440] = new spr6596();
		s_records[4193] = new spr11529();
		s_records[4161] = new ChartAxisParentRecord();
		s_records[2135] = new spr1069();
		s_records[433] = new belsarel825();
		s_records[12] = new spr10204();
		s_records[61] = new spr2144();
		s_records[161] = new spr6365();
		s_records[523] = new spr629();
		s_records[235] = new spr4728();
		s_records[2150] = new spr3842();
		s_records[1054] = new NumberFormatEntry();
		s_records[4164] = new spr13515();
		s_records[4199] = new spr780();
		s_records[89] = new spr5290();
		s_records[352] = new spr152();
		s_records[214] = new belsarel759();
		s_records[222] = new belsarel39();
		s_records[437] = new spr13705();
		s_records[66] = new CodepageRecord();
		s_records[4132] = new ChartDefaultTextRecord();
		s_records[4102] = new spr3617();
		s_records[4122] = new spr7316();
		s_records[134] = new spr7708();
		s_records[431] = new spr4106();
		s_records[241] = new spr1346();
		s_records[227] = new spr7395();
		s_records[202] = new spr1864();
		s_records[290] = new belsarel989();
		s_records[444] = new spr3901();
		s_records[190] = new MulBlankRecord();
		s_records[253] = new LabelSstRecord();
		s_records[353] = new spr13784();
		s_records[82] = new spr11088();
		s_records[4133] = new spr10201();
		s_records[4149] = new ChartPlotAreaRecord();
		s_records[4103] = new ChartLineFormatRecord();
		s_records[4117] = new spr397();
		s_records[15] = new spr3411();
		s_records[14] = new spr3689();
		s_records[178] = new PivotViewItemRecord();
		s_records[177] = new PivotViewFieldRecord();
		s_records[248] = new PivotNamePairRecord();
		s_records[99] = new spr6100();
		s_records[27] = new spr11091();
		s_records[141] = new spr6();
		s_records[23] = new spr10716();
		s_records[4123] = new spr11176();
		s_records[4107] = new spr11463();
		s_records[4105] = new spr11028();
		s_records[2132] = new spr7745();
		s_records[4119] = new belsarel66();
		s_records[4106] = new spr8364();
		s_records[4177] = new spr2569();
		s_records[64] = new spr957();
		s_records[25] = new spr5628();
		s_records[438] = new RawRecord();
		s_records[430] = new SupBookRecord();
		s_records[240] = new belsarel092();
		s_records[182] = new PageBreakRecord2();
		s_records[24] = new NameRecord3();
		s_records[211] = new spr2386();
		s_records[91] = new FileSharingRecord();
		s_records[215] = new spr2932();
		s_records[125] = new ColumnInfo();
		s_records[153] = new spr9115();
		s_records[4163] = new ChartLegendRecord();
		s_records[2133] = new ChartEndDispUnitRecord();
		s_records[233] = new spr3093();
		s_records[1212] = new CellBlock2();
		s_records[200] = new GrowableRecord();
		s_records[446] = new FormulaSizeCalculator();
		s_records[4174] = new ChartIfmtRecord();
		s_records[4192] = new ChartFbiRecord();
		s_records[4195] = new spr5522();
		s_records[4147] = new spr3060();
		// Key 0 holds the fallback prototype. CreateRecord uses it for any id missing from the
		// table, and PeekRecordId(Stream) returns 0 for such ids.
		s_records[0] = new RawBiffRecord();
		s_records[2146] = new SheetLayoutRecord();
		s_records[520] = new RowRecord();
		s_records[203] = new spr5543();
		s_records[197] = new spr9510();
		s_records[226] = new InterfaceEndRecord();
		s_records[128] = new spr3825();
		s_records[130] = new spr9534();
		s_records[155] = new FilterModeRecord();
		s_records[140] = new CountryRecord();
		s_records[4109] = new spr10109();
		s_records[133] = new spr9807();
		s_records[574] = new SettingsFlags();
		s_records[317] = new spr1755();
		s_records[77] = new PrinterSettingsRecord();
		s_records[208] = new spr6922();
		s_records[201] = new spr10848();
		s_records[206] = new spr4507();
		s_records[209] = new spr7626();
		s_records[193] = new spr7142();
		// As with SubtypedRecordA, HeaderFooterRecord is stored twice, under 20 and 21, with each
		// instance given its own id via cvd.
		record = new HeaderFooterRecord();
		record.cvd(20);
		s_records[20] = record;
		record = new HeaderFooterRecord();
		record.cvd(21);
		s_records[21] = record;
		s_records[2204] = new HeaderFooterRecord2();
		s_records[156] = new spr10898();
		s_records[255] = new ExtSstRecord();
		s_records[4095] = new ExtSstInfoEntry();
		s_records[22] = new ExternCountRecord();
		s_records[224] = new BooleanOption();
		s_records[4148] = new EndRecord2();
		s_records[16] = new spr7978();
		s_records[85] = new DefaultColWidthRecord();
		s_records[80] = new spr13572();
		s_records[60] = new StringRecord7();
		s_records[442] = new CodeNameRecord();
		s_records[4118] = new spr7228();
		s_records[4196] = new spr13765();
		s_records[4120] = new spr7876();
		s_records[513] = new CellRecord8();
		s_records[519] = new StringRecord4();
		s_records[252] = new SstRecord();
		// SubtypedRecordC likewise gets one instance per id, one for 131 and one for 132.
		record = new SubtypedRecordC();
		record.cvd(131);
		s_records[131] = record;
		record = new SubtypedRecordC();
		record.cvd(132);
		s_records[132] = record;
		s_records[2048] = new QuickTipRecord();
		s_records[43] = new spr10129();
		s_records[213] = new UInt16Record();
		s_records[176] = new PivotViewDefinitionRecord();
		s_records[251] = new spr4666();
		s_records[90] = new ValueListRecord();
		s_records[51] = new spr802();
		s_records[4126] = new spr7382();
		s_records[4160] = new spr3436();
		s_records[4146] = new spr787();
		s_records[4134] = new spr9269();
		s_records[4116] = new spr2748();
		s_records[239] = new spr2434();
		s_records[96] = new TemplateRecord();
		s_records[659] = new StyleRecord3();
		s_records[638] = new RkValueRecord();
		s_records[439] = new spr1753();
		s_records[2152] = new spr13476();
		s_records[247] = new spr5605();
		s_records[242] = new RuleFilterRecord();
		s_records[207] = new spr3786();
		s_records[210] = new PageItemIndexesRecord();
		s_records[515] = new spr7586();
		s_records[351] = new spr353();
		s_records[225] = new spr10808();
		s_records[81] = new belsarel217();
		s_records[4127] = new belsarel702();
		s_records[4189] = new spr6823();
		s_records[2134] = new spr4404();
		s_records[545] = new ArrayFormulaRecord();
		s_records[160] = new spr4642();
		s_records[221] = new spr2064();
		s_records[256] = new spr5745();
		s_records[199] = new spr7258();
		s_records[249] = new spr1319();
		s_records[65] = new PaneInfo();
		s_records[146] = new spr3120();
		s_records[49] = new FontRecord();
		s_records[512] = new spr6903();
		s_records[4159] = new spr1066();
		s_records[4187] = new spr2594();
		s_records[4157] = new ChartDropBarRecord();
		s_records[4124] = new spr1682();
		s_records[13] = new CalculationModeRecord();
		s_records[158] = new AutoFilterRecord();
		s_records[144] = new spr13459();
		s_records[2151] = new belsarel938();
		s_records[259] = new spr11862();
		s_records[198] = new spr455();
		s_records[229] = new MergeCellsRecord();
		s_records[17] = new spr11889();
		s_records[35] = new ExternNameRecord();
		s_records[4168] = new spr6859();
		s_records[4156] = new spr613();
		s_records[4128] = new spr641();
		s_records[4194] = new ChartAxisExtRecord();
		s_records[4176] = new ChartRunContainer();
		s_records[4154] = new Chart3DRecord();
		s_records[157] = new spr10174();
		s_records[127] = new spr2700();
		s_records[2188] = new spr5006();
		s_records[2173] = new spr3239();
	}

	/// <summary>
	/// The enum value is cast to int, so a TBIFFRecord member reaches a specific prototype only
	/// when its numeric value matches a key in the table.
	/// </summary>
	public static BiffRecordRaw CreateRecord(TBIFFRecord type)
	{
		int id = (int)type;
		return CreateRecord(id);
	}

	/// <summary>
	/// Returns a clone, so callers can modify the result without touching the table. A known id
	/// whose prototype does not implement ICloneable gives null. For an unknown id, say 9999, the
	/// RawBiffRecord under key 0 is given code 9999 in place and then cloned; that shared prototype
	/// keeps 9999 until the next unknown id.
	/// </summary>
	public static BiffRecordRaw CreateRecord(int id)
	{
		BiffRecordRaw record = s_records.ContainsKey(id) ? s_records[id] : null;
		ICloneable prototype = null;
		if (record != null)
		{
			prototype = record as ICloneable;
		}
		else if (s_records.ContainsKey(0))
		{
			RawBiffRecord rawRecord = (RawBiffRecord)s_records[0];
			rawRecord.SetCode(id);
			prototype = rawRecord;
		}
		if (prototype == null)
		{
			return null;
		}
		// The as cast returns null rather than throwing if the clone is not a BiffRecordRaw.
		return prototype.Clone() as BiffRecordRaw;
	}

	/// <summary>
	/// Bypasses the table: the RawBiffRecord constructor reads from the stream and reports a
	/// length, which is discarded here.
	/// </summary>
	public static BiffRecordRaw ReadRecord(Stream stream)
	{
		int length;
		RawBiffRecord record = new RawBiffRecord(stream, out length);
		return record;
	}

	/// <summary>
	/// Same as the Stream overload but reads through the BinaryReader; the reported length is again
	/// discarded.
	/// </summary>
	public static BiffRecordRaw ReadRecord(BinaryReader reader)
	{
		int length;
		RawBiffRecord record = new RawBiffRecord(reader, out length);
		return record;
	}

	/// <summary>
	/// A null reader is rejected before any lookup. If CreateRecord yields null, nothing is read
	/// and null is returned, so callers must check the result.
	/// </summary>
	public static BiffRecordRaw ReadRecord(int id, BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] data)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		BiffRecordRaw record = CreateRecord(id);
		if (record != null)
		{
			record.FillRecord(reader, provider, decryptor, data);
		}
		return record;
	}

	public static BiffRecordRaw ReadRecord(TBIFFRecord type, BinaryReader reader, byte[] data)
	{
		return ReadRecord((int)type, reader, data);
	}

	/// <summary>
	/// Same as the five-argument overload, with provider and decryptor both passed to FillRecord as
	/// null.
	/// </summary>
	public static BiffRecordRaw ReadRecord(int id, BinaryReader reader, byte[] data)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		BiffRecordRaw record = CreateRecord(id);
		if (record != null)
		{
			record.FillRecord(reader, null, null, data);
		}
		return record;
	}

	/// <summary>
	/// PeekRecordId leaves the reader where it was, so FillRecord starts at the same bytes the id
	/// was taken from. A zero id makes PeekRecordId throw before any record is created.
	/// </summary>
	public static BiffRecordRaw ReadRecord(BinaryReader reader, DataProvider provider, byte[] data)
	{
		return ReadRecord(PeekRecordId(reader), reader, provider, null, data);
	}

	public static BiffRecordRaw ReadRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] data)
	{
		return ReadRecord(PeekRecordId(reader), reader, provider, decryptor, data);
	}

	/// <summary>
	/// Reads at offset two bytes of id, then two bytes of length, then the body. For offset 100,
	/// the id comes from 100, the length from 102, and ParseStructure receives offset 104 with that
	/// length. The length is stored on the record before parsing.
	/// </summary>
	public static BiffRecordRaw ParseRecord(DataProvider provider, int offset, ExcelVersion version)
	{
		if (provider == null)
		{
			throw new ArgumentNullException("provider");
		}
		int id = provider.ReadInt16(offset);
		offset += 2;
		BiffRecordRaw record = CreateRecord(id);
		int length = provider.ReadInt16(offset);
		record.Length = length;
		offset += 2;
		record.ParseStructure(provider, offset, length, version);
		return record;
	}

	/// <summary>
	/// Reads a little-endian signed 16-bit value, then restores BaseStream.Position so the reader
	/// is not advanced. Bytes 0x09 0x08 give 2057, and ids of 0x8000 and above come back negative.
	/// Zero throws ApplicationException, so id 0 is never returned.
	/// </summary>
	public static int PeekRecordId(BinaryReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		Stream baseStream = reader.BaseStream;
		long position = baseStream.Position;
		int result = reader.ReadInt16();
		baseStream.Position = position;
		if (result != 0)
		{
			return result;
		}
		throw new ApplicationException();
	}

	/// <summary>
	/// Unlike the BinaryReader overload, this one does not restore the position, so the stream is
	/// left two bytes further on. The stream must be seekable and readable, checked in that order.
	/// Unknown ids are mapped to 0, the key of the RawBiffRecord fallback.
	/// </summary>
	public static int PeekRecordId(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!stream.CanSeek)
		{
			throw new ApplicationException();
		}
		if (!stream.CanRead)
		{
			throw new ApplicationException();
		}
		_ = stream.Position;
		// Builds the id little-endian by hand. ReadByte returns -1 at the end of the stream, and
		// -1 & 0xFF is 255. So a stream with no bytes left yields 65535 rather than 0, passes the
		// zero check, and, having no entry in the table, is returned as 0.
		int result = (stream.ReadByte() & 0xFF) + ((stream.ReadByte() & 0xFF) << 8);
		if (result == 0)
		{
			throw new ApplicationException();
		}
		if (!s_records.ContainsKey(result))
		{
			result = 0;
		}
		return result;
	}
}
