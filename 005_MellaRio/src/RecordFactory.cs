/*
 * Builds one prototype record object for each known BIFF record type code at class load time, then
 * serves parsers by cloning the prototype that matches a code read from a stream, a BinaryReader
 * or a DataProvider. Every read path ends in CreateRecord, which falls back to the UnknownRecord
 * prototype stored under key 0 when a code has no entry of its own. The ReadRecordBody overloads
 * then let the new record fill itself from the reader, and ParseRecordStructure has it parse a
 * header-plus-body block at a given offset. The prototypes live in one static dictionary shared by
 * all callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal partial class RecordFactory
{
    #region Constants

    /// <summary>
    /// Initial capacity given to the prototype dictionary so it does not have to grow during
    /// FillInstances; it is not an upper limit, and further entries simply enlarge the dictionary.
    /// </summary>
    private const int INITIAL_HASHTABLE_SIZE = 200;

    #endregion

    #region Fields
    /// <summary>
    /// Maps a record type code to the prototype that CreateRecord clones. Callers get clones, so
    /// these objects stay in the map for the whole process, with one exception: the key 0 prototype
    /// has its record code rewritten on each fallback lookup.
    /// </summary>
    private static Dictionary<int, BiffRecordRaw> m_instances;

    #endregion

    #region .ctor
    /// <summary>
    /// The runtime runs a static constructor once, before the first use of any static member, so
    /// the map is always filled before CreateRecord or ReadRecordLength consult it.
    /// </summary>
    static RecordFactory()
    {
        m_instances = new Dictionary<int, BiffRecordRaw>(INITIAL_HASHTABLE_SIZE);

        // Must run before any lookup, because an empty map would send every code to the
        // missing-key path and CreateRecord would return null.
        FillInstances();
    }

    /// <summary>
    /// Registers the prototypes through the dictionary indexer, so a code written twice keeps its
    /// last value instead of throwing. Key 80 is set at the top and again further down, and it
    /// resolves to RecordType80Variant.
    /// </summary>
    private static void FillInstances()
    {
        m_instances[449] = new RecordType449();
        m_instances[448] = new RecordType448();
        m_instances[29] = new RecordType29();
        m_instances[42] = new RecordType42();
        m_instances[246] = new RecordType246();
        m_instances[80] = new RecordType80();
        m_instances[516] = new LabelRecord2();
        m_instances[10] = new RecordType10();
        m_instances[34] = new RecordType34();
        m_instances[4197] = new RecordType4197();
        m_instances[4099] = new RecordType4099();
        m_instances[4121] = new RecordType4121();
        m_instances[4130] = new RecordType4130();
        m_instances[4125] = new RecordType4125();
        m_instances[4166] = new RecordType4166();
        m_instances[92] = new RecordType92();
        m_instances[54] = new RecordType54();
        m_instances[18] = new RecordType18();
        m_instances[180] = new RecordType180();
        m_instances[181] = new RecordType181();
        m_instances[189] = new MulRkRecord();
        m_instances[236] = new RecordType236();

        // TypeIdRecord serves several codes, so each code gets its own instance with SetRecordType
        // applied; the clones CreateRecord makes from it then carry the code they were looked up
        // by.
        BiffRecordRaw arec = new TypeIdRecord();
        arec.SetRecordType(38);
        m_instances[38] = arec;
        arec = new TypeIdRecord();
        arec.SetRecordType(41);
        m_instances[41] = arec;
        arec = new TypeIdRecord();
        arec.SetRecordType(39);
        m_instances[39] = arec;
        arec = new TypeIdRecord();
        arec.SetRecordType(40);
        m_instances[40] = arec;

        m_instances[434] = new RecordType434();
        m_instances[549] = new RecordType549();
        m_instances[1048] = new RecordType1048();
        m_instances[2129] = new RecordType2129();
        m_instances[4165] = new RecordType4165();
        m_instances[4135] = new RecordType4135();
        m_instances[4198] = new RecordType4198();
        m_instances[4098] = new RecordType4098();
        m_instances[4191] = new RecordType4191();
        m_instances[218] = new RecordType218();
        m_instances[445] = new RecordType445();
        m_instances[6] = new FormulaRecord();
        m_instances[47] = new FilePassRecord();
        m_instances[4129] = new RecordType4129();
        m_instances[2057] = new RecordType2057();
        m_instances[129] = new RecordType129();
        m_instances[26] = new RecordType26();
        m_instances[443] = new RecordType443();
        m_instances[205] = new RecordType205();
        m_instances[28] = new RecordType28();
        m_instances[432] = new RecordType432();
        m_instances[4097] = new RecordType4097();
        m_instances[4170] = new RecordType4170();
        m_instances[4171] = new RecordType4171();
        m_instances[4158] = new RecordType4158();
        m_instances[4175] = new RecordType4175();
        m_instances[2155] = new RecordType2155();
        m_instances[4108] = new RecordType4108();
        m_instances[517] = new BoolErrRecord();
        m_instances[95] = new RecordType95();
        m_instances[220] = new RecordType220();
        m_instances[19] = new ProtectionPassword();
        m_instances[93] = new RecordType93();
        m_instances[440] = new RecordType440();
        m_instances[4193] = new RecordType4193();
        m_instances[4161] = new RecordType4161();
        m_instances[2135] = new RecordType2135();
        m_instances[433] = new RecordType433();
        m_instances[12] = new RecordType12();
        m_instances[61] = new RecordType61();
        m_instances[161] = new RecordType161();
        m_instances[523] = new RecordType523();
        m_instances[235] = new RecordType235();
        m_instances[2150] = new RecordType2150();
        m_instances[1054] = new NumberFormat3();
        m_instances[4164] = new RecordType4164();
        m_instances[4199] = new RecordType4199();
        m_instances[89] = new RecordType89();
        m_instances[352] = new RecordType352();
        m_instances[214] = new RecordType214();
        m_instances[222] = new RecordType222();
        m_instances[437] = new RecordType437();
        m_instances[66] = new RecordType66();
        m_instances[4132] = new RecordType4132();
        m_instances[4102] = new RecordType4102();
        m_instances[4122] = new RecordType4122();
        m_instances[134] = new RecordType134();
        m_instances[431] = new RecordType431();
        m_instances[241] = new RecordType241();
        m_instances[227] = new RecordType227();
        m_instances[202] = new RecordType202();
        m_instances[290] = new RecordType290();
        m_instances[444] = new RecordType444();
        m_instances[190] = new RecordType190();
        m_instances[253] = new RecordType253();
        m_instances[353] = new RecordType353();
        m_instances[82] = new RecordType82();
        m_instances[4133] = new RecordType4133();
        m_instances[4149] = new RecordType4149();
        m_instances[4103] = new RecordType4103();
        m_instances[4117] = new RecordType4117();
        m_instances[15] = new RecordType15();
        m_instances[14] = new RecordType14();
        m_instances[178] = new RecordType178();
        m_instances[177] = new RecordType177();
        m_instances[248] = new RecordType248();
        m_instances[99] = new RecordType99();
        m_instances[27] = new RecordType27();
        m_instances[141] = new RecordType141();
        m_instances[23] = new RecordType23();
        m_instances[4123] = new RecordType4123();
        m_instances[4107] = new RecordType4107();
        m_instances[4105] = new RecordType4105();
        m_instances[2132] = new RecordType2132();
        m_instances[4119] = new RecordType4119();
        m_instances[4106] = new ChartAreaFormatRecord();
        m_instances[4177] = new RecordType4177();
        m_instances[64] = new RecordType64();
        m_instances[25] = new RecordType25();
        m_instances[438] = new RecordType438();
        m_instances[430] = new RecordType430();
        m_instances[240] = new RecordType240();
        m_instances[182] = new RecordType182();
        m_instances[24] = new RecordType24();
        m_instances[211] = new RecordType211();
        m_instances[91] = new RecordType91();
        m_instances[215] = new RecordType215();
        m_instances[125] = new ColumnInfo2();
        m_instances[153] = new RecordType153();
        m_instances[4163] = new RecordType4163();
        m_instances[2133] = new RecordType2133();
        m_instances[233] = new BitmapRecord();
        m_instances[1212] = new CellBounds();
        m_instances[200] = new RecordType200();
        m_instances[446] = new RecordType446();
        m_instances[4174] = new RecordType4174();
        m_instances[4192] = new RecordType4192();
        m_instances[4195] = new RecordType4195();
        m_instances[4147] = new RecordType4147();
        // Fallback entry: CreateRecord clones this prototype for any code missing from the map,
        // and ReadRecordLength returns 0 to point at it.
        m_instances[0] = new UnknownRecord();
        m_instances[2146] = new RecordType2146();
        m_instances[520] = new RecordType520();
        m_instances[203] = new RecordType203();
        m_instances[197] = new RecordType197();
        m_instances[226] = new RecordType226();
        m_instances[128] = new RecordType128();
        m_instances[130] = new RecordType130();
        m_instances[155] = new RecordType155();
        m_instances[140] = new RecordType140();
        m_instances[4109] = new RecordType4109();
        m_instances[133] = new RecordType133();
        m_instances[574] = new RecordType574();
        m_instances[317] = new RecordType317();
        m_instances[77] = new RecordType77();
        m_instances[208] = new RecordType208();
        m_instances[201] = new RecordType201();
        m_instances[206] = new RecordType206();
        m_instances[209] = new RecordType209();
        m_instances[193] = new RecordType193();

        // Like TypeIdRecord above, SubtypeRecord gets a separate instance per code (20 and 21),
        // each tagged with its own code.
        arec = new SubtypeRecord();
        arec.SetRecordType(20);
        m_instances[20] = arec;
        arec = new SubtypeRecord();
        arec.SetRecordType(21);
        m_instances[21] = arec;

        m_instances[156] = new RecordType156();
        m_instances[255] = new RecordType255();
        m_instances[4095] = new RecordType4095();
        m_instances[22] = new ExternCountRecord();
        m_instances[224] = new RecordType224();
        m_instances[4148] = new RecordType4148();
        m_instances[16] = new RecordType16();
        m_instances[85] = new RecordType85();
        // Overwrites the entry set for code 80 at the top of this method; lookups for 80 yield
        // this type.
        m_instances[80] = new RecordType80Variant();
        m_instances[60] = new RecordType60();
        m_instances[442] = new RecordType442();
        m_instances[4118] = new RecordType4118();
        m_instances[4196] = new RecordType4196();
        m_instances[4120] = new RecordType4120();
        m_instances[513] = new CellRecord10();
        m_instances[519] = new LabelRecord();
        m_instances[252] = new RecordType252();

        // VariantRecord is registered twice, for codes 131 and 132, each instance carrying its own
        // code.
        arec = new VariantRecord();
        arec.SetRecordType(131);
        m_instances[131] = arec;
        arec = new VariantRecord();
        arec.SetRecordType(132);
        m_instances[132] = arec;

        m_instances[2048] = new RecordType2048();
        m_instances[43] = new RecordType43();
        m_instances[213] = new RecordType213();
        m_instances[176] = new RecordType176();
        m_instances[251] = new RecordType251();
        m_instances[90] = new RecordType90();
        m_instances[51] = new RecordType51();
        m_instances[4126] = new RecordType4126();
        m_instances[4160] = new RecordType4160();
        m_instances[4146] = new RecordType4146();
        m_instances[4134] = new RecordType4134();
        m_instances[4116] = new RecordType4116();
        m_instances[239] = new RecordType239();
        m_instances[96] = new RecordType96();
        m_instances[659] = new RecordType659();
        m_instances[638] = new RecordType638();
        m_instances[439] = new RecordType439();
        m_instances[2152] = new RecordType2152();
        m_instances[247] = new RecordType247();
        m_instances[242] = new RecordType242();
        m_instances[207] = new RecordType207();
        m_instances[210] = new RecordType210();
        m_instances[515] = new NumericRecordReader();
        m_instances[351] = new RecordType351();
        m_instances[225] = new RecordType225();
        m_instances[81] = new RecordType81();
        m_instances[4127] = new RecordType4127();
        m_instances[4189] = new RecordType4189();
        m_instances[2134] = new RecordType2134();
        m_instances[545] = new ArrayFormulaRecord2();
        m_instances[160] = new RecordType160();
        m_instances[221] = new RecordType221();
        m_instances[256] = new RecordType256();
        m_instances[199] = new RecordType199();
        m_instances[249] = new RecordType249();
        m_instances[65] = new RecordStream();
        m_instances[146] = new RecordType146();
        m_instances[49] = new RecordType49();
        m_instances[512] = new RecordType512();
        m_instances[4159] = new RecordType4159();
        m_instances[4187] = new RecordType4187();
        m_instances[4157] = new ChartDropBarRecord();
        m_instances[4124] = new RecordType4124();
        m_instances[13] = new RecordType13();
        m_instances[158] = new RecordType158();
        m_instances[144] = new RecordType144();
        m_instances[2151] = new RecordType2151();
        m_instances[259] = new RecordType259();
        m_instances[198] = new RecordType198();
        m_instances[229] = new RecordType229();
        m_instances[17] = new RecordType17();
        m_instances[35] = new ExternNameRange();
        m_instances[4168] = new RecordType4168();
        m_instances[4156] = new RecordType4156();
        m_instances[4128] = new RecordType4128();
        m_instances[4194] = new RecordType4194();
        m_instances[4176] = new RecordType4176();
        m_instances[4154] = new RecordType4154();
        m_instances[157] = new RecordType157();
        m_instances[127] = new RecordType127();
        m_instances[2188] = new RecordType2188();
    }

    #endregion

    #region Static methods


    /// <summary>
    /// Converts the enum to its integer code and uses the integer lookup, so both overloads share
    /// the same fallback and null rules.
    /// </summary>
    public static BiffRecordRaw CreateRecord(TBIFFRecord recType)
    {
        return CreateRecord((int)recType);
    }

    /// <summary>
    /// Returns a fresh clone of the matching prototype. Missing codes use the key 0 UnknownRecord
    /// tagged with the requested code, and the method returns null if no prototype is found or it
    /// does not implement ICloneable. For example, code 2057 clones the RecordType2057 entry, while
    /// an unregistered code such as 3000 clones UnknownRecord after SetRecordCode(3000).
    /// </summary>
    public static BiffRecordRaw CreateRecord(int recType)
    {
        BiffRecordRaw record = null;
        ICloneable cloneable = null;

        // ContainsKey is checked first because the dictionary indexer throws KeyNotFoundException
        // for a missing key.
        if (m_instances.ContainsKey(recType))
            record = m_instances[recType];

        if (record != null)
        {
            // The "as" cast yields null for a prototype that does not implement ICloneable, which
            // leads to the null return below.
            cloneable = record as ICloneable;
        }
        else if (m_instances.ContainsKey(0))
        {
            // SetRecordCode is called on the shared prototype itself before cloning, so the clone
            // is tagged with the requested code and the prototype keeps that code until the next
            // fallback lookup.
            UnknownRecord unknown = (UnknownRecord)m_instances[0];
            unknown.SetRecordCode(recType);
            cloneable = unknown;
        }

        if (cloneable == null)
            return null;

        // Clone produces the instance handed to the caller; the "as" cast returns null rather than
        // throwing if Clone yields something that is not a BiffRecordRaw.
        return cloneable.Clone() as BiffRecordRaw;
    }

    /// <summary>
    /// Builds an UnknownRecord straight from the stream and discards the type code that its
    /// constructor reports through the out parameter.
    /// </summary>
    public static BiffRecordRaw ReadRecordLength2(Stream arec)
    {
        int iRecordType;

        return new UnknownRecord(arec, out iRecordType);
    }

    /// <summary>
    /// Same as the Stream version but reads through a BinaryReader; the type code from the out
    /// parameter is again dropped.
    /// </summary>
    public static BiffRecordRaw PeekRecordLength2(BinaryReader reader)
    {
        int iRecordType;

        return new UnknownRecord(reader, out iRecordType);
    }

    /// <summary>
    /// Checks the reader before creating anything, so a null reader throws ArgumentNullException
    /// without a clone being made. A null from CreateRecord is returned as is, and nothing is read
    /// from the reader in that case.
    /// </summary>
    public static BiffRecordRaw ReadRecordBody(int recType, BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
    {
        BiffRecordRaw result = null;

        if (reader != null)
        {
            result = CreateRecord(recType);
        }
        else
            throw new ArgumentNullException("reader");

        if (result != null)
        {
            // FillRecord gets the provider, decryptor and scratch buffer unchanged; how it uses
            // them, including null values, is up to the record type.
            result.FillRecord(reader, provider, decryptor, buffer);
        }

        return result;
    }

    /// <summary>
    /// Casts the enum to its code and uses the three-argument integer overload, which passes null
    /// for provider and decryptor.
    /// </summary>
    public static BiffRecordRaw ReadRecordBody(TBIFFRecord recType, BinaryReader reader, byte[] buffer)
    {
        return ReadRecordBody((int)recType, reader, buffer);
    }

    /// <summary>
    /// Same flow as the five-argument overload, but with no DataProvider or IDecryptor to pass on.
    /// </summary>
    public static BiffRecordRaw ReadRecordBody(int recType, BinaryReader reader, byte[] buffer)
    {
        BiffRecordRaw result = null;

        if (reader != null)
        {
            result = CreateRecord(recType);
        }
        else
            throw new ArgumentNullException("reader");

        if (result != null)
        {
            // Provider and decryptor are passed as null, so this path suits only records whose
            // FillRecord copes without them.
            result.FillRecord(reader, null, null, buffer);
        }

        return result;
    }

    /// <summary>
    /// Passes a null decryptor to the overload that takes one.
    /// </summary>
    public static BiffRecordRaw ReadRecordBody(BinaryReader reader, DataProvider provider, byte[] buffer)
    {
        return ReadRecordBody(reader, provider, null, buffer);
    }

    /// <summary>
    /// Takes the record type from the reader itself instead of from the caller.
    /// </summary>
    public static BiffRecordRaw ReadRecordBody(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
    {
        // PeekRecordLength reads the type code and puts the stream position back, so FillRecord
        // starts reading from the same position the caller left the reader at. A zero code throws
        // there before any record is created.
        return ReadRecordBody(PeekRecordLength(reader), reader, provider, decryptor, buffer);
    }

    /// <summary>
    /// Reads a 4-byte header from the provider at offset, the type code first and then the body
    /// length, and lets the new record parse its body from offset + 4. For example, offset 100
    /// reads the type at 100 and the length at 102, and the body is parsed from 104 with that
    /// length.
    /// </summary>
    public static BiffRecordRaw ParseRecordStructure(DataProvider provider, int offset, ExcelVersion ver)
    {
        if (provider == null)
            throw new ArgumentNullException("provider");

        int recType = provider.ReadInt16(offset);
        offset += 2;

        BiffRecordRaw record = CreateRecord(recType);
        // The stored Length is the value read from the header, not a size derived from the data
        // that follows.
        int length = provider.ReadInt16(offset);
        record.Length = length;
        offset += 2;

        record.ParseStructure(provider, offset, length, ver);

        return record;
    }


    /// <summary>
    /// Despite returning a type code, this only peeks: it reads one Int16 through the reader and
    /// restores the stream position afterwards. A zero code throws. BinaryReader.ReadInt16 is
    /// little-endian and signed, so codes above 32767 come back negative; no key matches them, and
    /// CreateRecord gives them the UnknownRecord fallback.
    /// </summary>
    public static int PeekRecordLength(BinaryReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        int type;

        Stream stream = reader.BaseStream;

        // Saving and restoring the position needs a seekable BaseStream; setting Position on a
        // stream without seek support throws NotSupportedException.
        long pos = stream.Position;
        type = reader.ReadInt16();
        stream.Position = pos;

        // A zero code is refused here because 0 is the key of the UnknownRecord fallback, not a
        // real record type.
        if (type == 0)
            throw new ApplicationException(ExceptionStrings.CannotReadTypeFromStream);

        return type;
    }

    /// <summary>
    /// Unlike PeekRecordLength, this consumes two bytes of the stream and does not rewind. It
    /// returns the code only if a prototype is registered for it, and otherwise returns 0 so that
    /// callers are pointed at the UnknownRecord fallback.
    /// </summary>
    public static int ReadRecordLength(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        int type = 0;

        // Only seekable, readable streams are accepted; anything else throws the same exception as
        // a zero code.
        if ((stream.CanSeek) && (stream.CanRead))
        {
            // Builds the code little-endian: the first byte is the low part and the second byte is
            // shifted up 8 bits. For example, bytes 0x09 then 0x08 give 0x0809 = 2057. At end of
            // stream ReadByte returns -1, which the mask turns into 0xFF.
            type = (stream.ReadByte() & 0xFF) + ((stream.ReadByte() & 0xFF) << 8);
        }
        else
            throw new ApplicationException(ExceptionStrings.CannotReadTypeFromStream);

        // The zero check runs before the map lookup, so a returned 0 always means a nonzero code
        // with no registered prototype, never a zero read from the stream.
        if (type == 0)
            throw new ApplicationException(ExceptionStrings.CannotReadTypeFromStream);

        // Maps any unregistered code to 0, the UnknownRecord key; for example 0xFFFF read from two
        // end-of-stream bytes is not in the map and becomes 0.
        if (!m_instances.ContainsKey(type))
            type = 0;

        return type;
    }
    #endregion
}
