/*
 * Maps numeric BIFF record codes to prototype record objects and hands out clones of them, either
 * empty, filled from a reader or parsed from a data provider. The only shared state is a static
 * dictionary, which the static constructor fills once. Every lookup goes through ᜀ(int): it clones
 * the registered prototype or, for an unregistered code, falls back to the instance registered
 * under code 0 after passing it the requested code. The reader and stream helpers peek the next
 * record code, so callers can create and fill a record in a single call.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.Collections.Generic;
using System.IO;

[System.CLSCompliant(false)]
internal class spr᩷
{
	/// <summary>
	/// This is only the starting capacity of the dictionary; the dictionary still grows if more
	/// codes are registered than this.
	/// </summary>
	private const int DefaultCapacity = 200;

	/// <summary>
	/// Prototypes keyed by record code. Lookups never hand these objects out directly, only clones
	/// of them, so each caller gets its own record object.
	/// </summary>
	private static Dictionary<int, BiffRecordRaw> records;

	/// <summary>
	/// Runs once before any static member is used, so every lookup sees the complete table.
	/// </summary>
	static spr᩷()
	{
		records = new Dictionary<int, BiffRecordRaw>(DefaultCapacity);
		RegisterRecords();
	}

	/// <summary>
	/// Every entry is set through the indexer, so assigning a code again replaces the earlier
	/// prototype instead of throwing as Add would.
	/// </summary>
	private static void RegisterRecords()
	{
		records[449] = new sprᩞ();
		records[448] = new sprᜅ();
		records[29] = new sprᣒ();
		records[42] = new sprᬒ();
		records[246] = new sprᦫ();
		records[80] = new sprᨠ();
		records[516] = new sprᨆ();
		records[10] = new sprᨴ();
		records[34] = new sprᤁ();
		records[4197] = new du();
		records[4099] = new sprᠤ();
		records[4121] = new fu();
		records[4130] = new sprᡌ();
		records[4125] = new sprᣢ();
		records[4166] = new hp();
		records[92] = new sprᨌ();
		records[54] = new sprᡉ();
		records[18] = new dr();
		records[180] = new sprᜮ();
		records[181] = new sprᤧ();
		records[189] = new sprᣐ();
		records[236] = new sprᡖ();
		// Codes 38 to 41 use the same class but get separate instances, and each instance is
		// passed its own code through bmn before it is registered.
		BiffRecordRaw record = new gb();
		record.bmn(38);
		records[38] = record;
		record = new gb();
		record.bmn(41);
		records[41] = record;
		record = new gb();
		record.bmn(39);
		records[39] = record;
		record = new gb();
		record.bmn(40);
		records[40] = record;
		records[434] = new sprᬢ();
		records[549] = new sprᬜ();
		records[1048] = new sprᬬ();
		records[2129] = new jm();
		records[4165] = new spr៓();
		records[4135] = new sprᤢ();
		records[4198] = new sprᩨ();
		records[4098] = new sprᦞ();
		records[4191] = new sprឡ();
		records[218] = new sprᥫ();
		records[445] = new sprᣡ();
		records[6] = new sprᠰ();
		records[47] = new FilePassRecord();
		records[4129] = new sprᣋ();
		records[2057] = new sprᦦ();
		records[129] = new spr᫂();
		records[26] = new bg();
		records[443] = new sprᦩ();
		records[205] = new sprᦵ();
		records[28] = new eh();
		records[432] = new sprᝲ();
		records[4097] = new sprេ();
		records[4170] = new gd();
		records[4171] = new aw();
		records[4158] = new sprឯ();
		records[4175] = new sprឦ();
		records[2155] = new ay();
		records[4108] = new sprᡜ();
		records[517] = new sprᣱ();
		records[95] = new sprᬨ();
		records[220] = new fp();
		records[19] = new ds();
		records[93] = new sprᝡ();
		records[440] = new sprᠡ();
		records[4193] = new sprᣀ();
		records[4161] = new spr᧗();
		records[2135] = new sprᝥ();
		records[433] = new sprᥘ();
		records[12] = new cr();
		records[61] = new sprᬪ();
		records[161] = new sprᩆ();
		records[523] = new sprᬐ();
		records[235] = new spr᪕();
		records[2150] = new sprᣁ();
		records[1054] = new jb();
		records[4164] = new sprᡘ();
		records[4199] = new sprᡳ();
		records[89] = new sprᥱ();
		records[352] = new sprᢨ();
		records[214] = new sprᥕ();
		records[222] = new sprᠴ();
		records[437] = new sprᨈ();
		records[66] = new sprᩲ();
		records[4132] = new cq();
		records[4102] = new sprᡫ();
		records[4122] = new sprᡶ();
		records[134] = new sprᢡ();
		records[431] = new sprᝎ();
		records[241] = new sprᠲ();
		records[227] = new sprᦸ();
		records[202] = new sprᡙ();
		records[290] = new cm();
		records[444] = new fq();
		records[190] = new sprᦑ();
		records[253] = new sprល();
		records[353] = new sprᦂ();
		records[82] = new sprᢉ();
		records[4133] = new gc();
		records[4149] = new sprឪ();
		records[4103] = new sprᩐ();
		records[4117] = new sprᠹ();
		records[15] = new sprᨍ();
		records[14] = new sprᤥ();
		records[178] = new jk();
		records[177] = new hx();
		records[248] = new sprᨤ();
		records[99] = new sprᨐ();
		records[27] = new spr᤺();
		records[141] = new hb();
		records[23] = new sprᨬ();
		records[4123] = new hn();
		records[4107] = new ax();
		records[4105] = new jn();
		records[2132] = new spr᩠();
		records[4119] = new spr᧐();
		records[4106] = new sprᩔ();
		records[4177] = new sprា();
		records[64] = new az();
		records[25] = new fz();
		records[438] = new sprᨄ();
		records[430] = new sprᥑ();
		records[240] = new sprᦉ();
		records[182] = new hi();
		records[24] = new sprᢸ();
		records[211] = new sprᨖ();
		records[91] = new sprᤪ();
		records[215] = new sprᣈ();
		records[125] = new sprᦃ();
		records[153] = new sprᩙ();
		records[4163] = new dc();
		records[2133] = new sprᡗ();
		records[233] = new sprᥳ();
		records[1212] = new sprᦿ();
		records[200] = new sprᤊ();
		records[446] = new sprᩕ();
		records[4174] = new ia();
		records[4192] = new dd();
		records[4195] = new de();
		records[4147] = new sprᢹ();
		// The code-0 entry is the fallback that ᜀ(int) uses for any code without its own
		// prototype; without it, such lookups return null.
		records[0] = new sprᤔ();
		records[2146] = new dq();
		records[520] = new sprᣤ();
		records[203] = new sprᦻ();
		records[197] = new sprᤨ();
		records[226] = new hy();
		records[128] = new spr០();
		records[130] = new sprᢜ();
		records[155] = new fr();
		records[140] = new spr់();
		records[4109] = new sprᢔ();
		records[133] = new fv();
		records[574] = new sprᡢ();
		records[317] = new sprᣖ();
		records[77] = new sprᠩ();
		records[208] = new spr᠘();
		records[201] = new sprᡲ();
		records[206] = new cl();
		records[209] = new sprᩜ();
		records[193] = new sprᩬ();
		// Codes 20 and 21 follow the same pattern as 38 to 41: one class, separate instances, each
		// passed its own code through bmn.
		record = new sprᬳ();
		record.bmn(20);
		records[20] = record;
		record = new sprᬳ();
		record.bmn(21);
		records[21] = record;
		records[156] = new sprᠶ();
		records[255] = new sprᤣ();
		records[4095] = new sprᝋ();
		records[22] = new sprុ();
		records[224] = new sprᩅ();
		records[4148] = new sprᨕ();
		records[16] = new sprឥ();
		records[85] = new sprៅ();
		records[80] = new sprᡪ();
		records[60] = new sprᩖ();
		records[442] = new hm();
		records[4118] = new sprᤲ();
		records[4196] = new sprᠥ();
		records[4120] = new sprᤅ();
		records[513] = new sprᩏ();
		records[519] = new ef();
		records[252] = new ck();
		// The same per-code pattern applies to 131 and 132.
		record = new sprᬇ();
		record.bmn(131);
		records[131] = record;
		record = new sprᬇ();
		record.bmn(132);
		records[132] = record;
		records[2048] = new hw();
		records[43] = new fo();
		records[213] = new spr᧘();
		records[176] = new sprᦲ();
		records[251] = new spr᤹();
		records[90] = new sprᦐ();
		records[51] = new spr᜴();
		records[4126] = new sprᬁ();
		records[4160] = new sprᡧ();
		records[4146] = new sprᣂ();
		records[4134] = new sprᢝ();
		records[4116] = new sprᨗ();
		records[239] = new au();
		records[96] = new sprᨇ();
		records[659] = new sprᥤ();
		records[638] = new sprᩣ();
		records[439] = new hh();
		records[2152] = new sprᜤ();
		records[247] = new eg();
		records[242] = new sprᧆ();
		records[207] = new sprឲ();
		records[210] = new sprᤇ();
		records[515] = new sprᬍ();
		records[351] = new ez();
		records[225] = new sprᬟ();
		records[81] = new sprᣔ();
		records[4127] = new ft();
		records[4189] = new sprᢪ();
		records[2134] = new sprᡸ();
		records[545] = new sprᠣ();
		records[160] = new sprᝍ();
		records[221] = new spr័();
		records[256] = new cz();
		records[199] = new sprᦍ();
		records[249] = new sprឭ();
		records[65] = new sprᩌ();
		records[146] = new sprᢻ();
		records[49] = new sprᨉ();
		records[512] = new sprᦺ();
		records[4159] = new sprᬎ();
		records[4187] = new sprᡤ();
		records[4157] = new bw();
		records[4124] = new sprᬏ();
		records[13] = new sprᡃ();
		records[158] = new sprគ();
		records[144] = new bi();
		records[2151] = new sprᣛ();
		records[259] = new sprᡟ();
		records[198] = new sprᠼ();
		records[229] = new spr២();
		records[17] = new ja();
		records[35] = new jc();
		records[4168] = new sprᥟ();
		records[4156] = new sprᣇ();
		records[4128] = new ho();
		records[4194] = new sprᨪ();
		records[4176] = new ib();
		records[4154] = new sprᣟ();
		records[157] = new sprᡈ();
		records[127] = new sprᤸ();
		records[2188] = new sprᡁ();
	}

	/// <summary>
	/// Casts the enum to its numeric code and uses the int lookup.
	/// </summary>
	public static BiffRecordRaw ᜀ(TBIFFRecord recordType)
	{
		return ᜀ((int)recordType);
	}

	/// <summary>
	/// Returns null when the entry is not ICloneable or when its clone is not a BiffRecordRaw.
	/// </summary>
	public static BiffRecordRaw ᜀ(int recordCode)
	{
		object prototype = records.ContainsKey(recordCode) ? records[recordCode] : null;
		ICloneable cloneable = prototype as ICloneable;
		// For an unregistered code such as 9999, the code-0 prototype is given 9999 through ᜀ and
		// is then cloned. That call changes the registered instance itself, so the instance holds
		// the last code requested.
		if (prototype == null && records.ContainsKey(0))
		{
			sprᤔ unknownRecord = (sprᤔ)records[0];
			unknownRecord.ᜀ(recordCode);
			cloneable = unknownRecord;
		}
		return cloneable?.Clone() as BiffRecordRaw;
	}

	/// <summary>
	/// Builds a record directly through the sprᤔ constructor, bypassing the table; the code
	/// reported through the out parameter is discarded.
	/// </summary>
	public static BiffRecordRaw ᜁ(Stream stream)
	{
		int recordCode;
		sprᤔ record = new sprᤔ(stream, out recordCode);
		return record;
	}

	/// <summary>
	/// Same as the stream overload, but constructs the record from the reader.
	/// </summary>
	public static BiffRecordRaw ᜁ(BinaryReader reader)
	{
		int recordCode;
		sprᤔ record = new sprᤔ(reader, out recordCode);
		return record;
	}

	/// <summary>
	/// Looks up a clone for the code and, if one exists, lets it read its contents from the reader,
	/// passing the provider, decryptor and buffer through unchanged. An unknown code with no code-0
	/// fallback yields null and reads nothing.
	/// </summary>
	public static BiffRecordRaw ᜀ(int recordCode, BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("records");
		}
		BiffRecordRaw biffRecordRaw = ᜀ(recordCode);
		if (biffRecordRaw != null)
		{
			biffRecordRaw.FillRecord(reader, provider, decryptor, buffer);
		}
		return biffRecordRaw;
	}

	public static BiffRecordRaw ᜀ(TBIFFRecord recordType, BinaryReader reader, byte[] buffer)
	{
		return ᜀ((int)recordType, reader, buffer);
	}

	/// <summary>
	/// Same as the overload above but passes null for both the provider and the decryptor.
	/// </summary>
	public static BiffRecordRaw ᜀ(int recordCode, BinaryReader reader, byte[] buffer)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("records");
		}
		BiffRecordRaw biffRecordRaw = ᜀ(recordCode);
		if (biffRecordRaw != null)
		{
			biffRecordRaw.FillRecord(reader, null, null, buffer);
		}
		return biffRecordRaw;
	}

	/// <summary>
	/// Peeks the next code without consuming it, so FillRecord receives the reader still positioned
	/// at that code.
	/// </summary>
	public static BiffRecordRaw ᜀ(BinaryReader reader, DataProvider provider, byte[] buffer)
	{
		return ᜀ(ᜀ(reader), reader, provider, null, buffer);
	}

	/// <summary>
	/// Same path as the overload above, with a decryptor passed through to FillRecord.
	/// </summary>
	public static BiffRecordRaw ᜀ(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
	{
		return ᜀ(ᜀ(reader), reader, provider, decryptor, buffer);
	}

	/// <summary>
	/// The header is two 16-bit values, the code followed by the body length. With offset 100, the
	/// code is read at 100, the length at 102, and a body of that length is parsed starting at 104.
	/// </summary>
	public static BiffRecordRaw ᜀ(DataProvider provider, int offset, ExcelVersion version)
	{
		if (provider == null)
		{
			throw new ArgumentNullException("dataProvider");
		}
		int num = provider.ReadInt16(offset);
		offset += 2;
		BiffRecordRaw biffRecordRaw = ᜀ(num);
		int num2 = provider.ReadInt16(offset);
		biffRecordRaw.Length = num2;
		offset += 2;
		biffRecordRaw.ParseStructure(provider, offset, num2, version);
		return biffRecordRaw;
	}

	/// <summary>
	/// Saves the stream position, reads the code and rewinds, so the reader ends up where it
	/// started. BinaryReader reads little-endian, so bytes 09 08 give 2057. A zero code throws.
	/// </summary>
	public static int ᜀ(BinaryReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("dataProvider");
		}
		Stream stream = reader.BaseStream;
		long position = stream.Position;
		int recordCode = reader.ReadInt16();
		stream.Position = position;
		if (recordCode == 0)
		{
			throw new ApplicationException("only biff8");
		}
		return recordCode;
	}

	/// <summary>
	/// Unlike the reader overload, this consumes the two bytes it reads and does not rewind.
	/// </summary>
	public static int ᜀ(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("dataProvider");
		}
		if (!stream.CanSeek)
		{
			throw new ApplicationException("code");
		}
		if (!stream.CanRead)
		{
			throw new ApplicationException("code");
		}
		// The low byte comes first, so bytes 3C 00 give 60. ReadByte returns -1 at the end of the
		// stream, and -1 & 0xFF is 255, so a stream with no bytes left yields 65535 instead of
		// failing here.
		int num = (stream.ReadByte() & 0xFF) + ((stream.ReadByte() & 0xFF) << 8);
		if (num == 0)
		{
			throw new ApplicationException("code");
		}
		// Codes without a registered prototype are reported as 0, the code of the fallback entry.
		if (!records.ContainsKey(num))
		{
			num = 0;
		}
		return num;
	}
}
