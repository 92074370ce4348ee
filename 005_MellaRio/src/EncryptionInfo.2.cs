/*
 * Reads and writes a binary information block made of a fixed header (version, flags, type,
 * reserved) and, unless the flags are 0 or 8, three length-prefixed FileMoniker blocks, a marker,
 * a 16-byte ClassIdentifier and five trailing ints. Parsing checks the version, the reserved field
 * and the class marker, and throws on a mismatch. Serialize writes the fields back in the same
 * order in which they were parsed. Each nested type parses and writes its own slice, and the outer
 * code advances the offset using their size getters. The two WriteHeader overloads emit only the
 * 20-byte start.
 */
using System;
internal partial class EncryptionInfo : spr1065
{
    /// <summary>
    /// Every parsed block must begin with this value, and the path constructor sets the same value,
    /// so blocks built that way pass the check when read back.
    /// </summary>
    const int VersionSignature = 0x2000001;
    const int NoFlags = 0;
    const int HeaderSize = 20;
    const int NoClassId = -1;
    const int ExtendedFlags = 8;
    const int SingleEntry = 1;
    /// <summary>
    /// Holds the length of the whole parsed buffer; it stays 0 for the path constructor until the
    /// size getter replaces it with HeaderSize.
    /// </summary>
    int m_size;
    int m_version;
    int m_flags;
    int m_type;
    int m_reserved;
    /// <summary>
    /// Each length prefixes its moniker's bytes; a zero first or second length means that moniker
    /// is absent and stays null.
    /// </summary>
    int m_firstLength;
    FileMoniker m_firstMoniker;
    int m_secondLength;
    FileMoniker m_secondMoniker;
    int m_thirdLength;
    FileMoniker m_thirdMoniker;
    int m_classMarker;
    ClassIdentifier m_classId;
    int m_value1;
    int m_value2;
    int m_value3;
    int m_value4;
    int m_value5;
    /// <summary>
    /// Reports the parsed buffer length after a parse; otherwise it reports HeaderSize (20), which
    /// it caches in m_size on the first call.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c() { if (m_size == 0) m_size = HeaderSize; return m_size; }
    /// <summary>
    /// This path is handed to every FileMoniker, and blocks read from a stream leave it empty.
    /// </summary>
    string m_path = string.Empty;
    internal EncryptionInfo(NamedStream stream)
    {
        // The buffer is sized from the stream length and parsed from position 0, so the whole
        // stream is treated as one block.
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        __n5feceb66ffc86f38d952786c(data, 0);
    }
    /// <summary>
    /// Flags stay 0, so Serialize emits only the four header fields, and no monikers or class
    /// identifier are created.
    /// </summary>
    internal EncryptionInfo(string path) { m_version = 0x2000001; m_reserved = 0; m_firstLength = 0; m_path = path; m_type = 3; }
    internal override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
    {
        // m_size takes the full buffer length, not the number of bytes consumed; offset is shared
        // by reference across every read that follows.
        m_size = data.Length; m_version = lfg(data, ref offset);
        if (m_version != VersionSignature)
        {
            throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        m_flags = lfg(data, ref offset);
        m_type = lfg(data, ref offset); m_reserved = lfg(data, ref offset);
        if (m_reserved != 0)
        {
            throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        // Flags of 0 or 8 mark a header-only block: parsing ends here and the monikers, the class
        // identifier and the trailing values stay unset.
        if (m_flags == NoFlags || m_flags == ExtendedFlags)
        {
            return;
        }

        m_firstLength = lfg(data, ref offset);
        // A non-zero length cuts exactly that many bytes out, and the moniker parses them from
        // position 0 of the cut, which it needs because it sizes its payload from the whole buffer
        // it is given.
        if (m_firstLength != 0)
        {
            byte[] buffer = __n5feceb66ffc86f38d952786c(data, m_firstLength, ref offset);
            m_firstMoniker = new FileMoniker(m_path);
            m_firstMoniker.__n5feceb66ffc86f38d952786c(buffer, 0);
        }

        m_secondLength = lfg(data, ref offset);
        if (m_secondLength != 0)
        {
            byte[] buffer = __n5feceb66ffc86f38d952786c(data, m_secondLength, ref offset);
            m_secondMoniker = new FileMoniker(m_path);
            m_secondMoniker.__n5feceb66ffc86f38d952786c(buffer, 0);
        }

        m_thirdLength = lfg(data, ref offset);
        byte[] thirdBuffer = __n5feceb66ffc86f38d952786c(data, m_thirdLength, ref offset);
        m_thirdMoniker = new FileMoniker(m_path);
        m_thirdMoniker.__n5feceb66ffc86f38d952786c(thirdBuffer, 0);

        m_classMarker = lfg(data, ref offset);
        // A marker of -1 ends parsing with an error; any other value is followed by a 16-byte
        // class identifier.
        if (m_classMarker == NoClassId)
        {
            throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        byte[] classBuffer = __n5feceb66ffc86f38d952786c(data, 16, ref offset);
        m_classId = new ClassIdentifier();
        m_classId.__n5feceb66ffc86f38d952786c(classBuffer, 0);
        m_value1 = lfg(data, ref offset); m_value2 = lfg(data, ref offset); m_value3 = lfg(data, ref offset); m_value4 = lfg(data, ref offset); m_value5 = lfg(data, ref offset);
    }

    /// <summary>
    /// Writes the fields in parse order and returns data.Length, not the number of bytes written;
    /// data must already be large enough, because nothing here grows it.
    /// </summary>
    internal override int Serialize(byte[] data, int offset)
    {
        __n5feceb66ffc86f38d952786c(data, ref offset, m_version);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_flags);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_type);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_reserved);
        // With NoFlags only version, flags, type and reserved are written.
        if (m_flags == NoFlags)
        {
            return data.Length;
        }

        __n5feceb66ffc86f38d952786c(data, ref offset, m_firstLength);
        if (m_firstLength != 0)
        {
            // The moniker's Serialize returns 0, so the offset is advanced by its size getter
            // instead: payload length plus 16 identifier bytes, which matches the length written
            // just before it.
            m_firstMoniker.Serialize(data, offset);
            offset += m_firstMoniker.__n5feceb66ffc86f38d952786c();
        }

        __n5feceb66ffc86f38d952786c(data, ref offset, m_secondLength);
        if (m_secondLength != 0)
        {
            m_secondMoniker.Serialize(data, offset);
            offset += m_secondMoniker.__n5feceb66ffc86f38d952786c();
        }

        __n5feceb66ffc86f38d952786c(data, ref offset, m_thirdLength);
        m_thirdMoniker.Serialize(data, offset);
        offset += m_thirdMoniker.__n5feceb66ffc86f38d952786c();

        __n5feceb66ffc86f38d952786c(data, ref offset, m_classMarker);
        m_classId.Serialize(data, offset);
        offset += m_classId.__n5feceb66ffc86f38d952786c();
        __n5feceb66ffc86f38d952786c(data, ref offset, m_value1);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_value2);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_value3);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_value4);
        __n5feceb66ffc86f38d952786c(data, ref offset, m_value5);
        return data.Length;
    }

    /// <summary>
    /// Writes five ints into a HeaderSize buffer; unlike Serialize it always includes the first
    /// length, whatever the flags hold.
    /// </summary>
    internal void WriteHeader(NamedStream stream)
    {
        int position = 0;
        byte[] header = new byte[HeaderSize];
        __n5feceb66ffc86f38d952786c(header, ref position, m_version);
        __n5feceb66ffc86f38d952786c(header, ref position, m_flags);
        __n5feceb66ffc86f38d952786c(header, ref position, m_type);
        __n5feceb66ffc86f38d952786c(header, ref position, m_reserved);
        __n5feceb66ffc86f38d952786c(header, ref position, m_firstLength);
        stream.Write(header, 0, header.Length);
    }

    /// <summary>
    /// Produces the same header as the NamedStream overload, written to an spr7287 stream.
    /// </summary>
    internal void WriteHeader(spr7287 stream)
    {
        int position = 0;
        byte[] header = new byte[HeaderSize];
        __n5feceb66ffc86f38d952786c(header, ref position, m_version);
        __n5feceb66ffc86f38d952786c(header, ref position, m_flags);
        __n5feceb66ffc86f38d952786c(header, ref position, m_type);
        __n5feceb66ffc86f38d952786c(header, ref position, m_reserved);
        __n5feceb66ffc86f38d952786c(header, ref position, m_firstLength);
        stream.Write(header, 0, header.Length);
    }

    /// <summary>
    /// Holds one sub-block: a 16-byte class identifier followed by raw payload bytes.
    /// </summary>
    class FileMoniker : spr1065
    {
        const int NoData = 0;
        const int MonikerMarker = -559022081;
        const int LengthFieldSize = 4;
        internal ClassIdentifier ClassId;
        internal byte[] Data;
        internal string SourcePath;
        /// <summary>
        /// Reports the payload length plus 16 identifier bytes, or 0 before a parse has set Data.
        /// </summary>
        internal override int __n5feceb66ffc86f38d952786c() { return Data != null ? Data.Length + 16 : 0; }
        internal FileMoniker(string sourcePath) { SourcePath = sourcePath; }
        internal override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
        {
            ClassId = new ClassIdentifier();
            ClassId.__n5feceb66ffc86f38d952786c(data, offset);
            offset += ClassId.__n5feceb66ffc86f38d952786c();
            // The payload is measured from the whole buffer, so offset must be 0: a 40-byte buffer
            // gives 16 identifier bytes and 24 payload bytes.
            int dataLength = data.Length - ClassId.__n5feceb66ffc86f38d952786c();
            Data = __n5feceb66ffc86f38d952786c(data, dataLength, ref offset);
        }

        internal override int Serialize(byte[] data, int offset)
        {
            ClassId.Serialize(data, offset);
            offset += ClassId.__n5feceb66ffc86f38d952786c();
            __n5feceb66ffc86f38d952786c(data, ref offset, Data);
            return 0;
        }
    }

    /// <summary>
    /// Splits sixteen bytes the way a GUID does: a 4-byte int, two 2-byte shorts and an 8-byte
    /// long, read and written in that order.
    /// </summary>
    class ClassIdentifier : spr1065
    {
        internal const int SizeInBytes = 16;
        internal int Data1;
        internal short Data2;
        internal short Data3;
        internal long Data4;
        internal override int __n5feceb66ffc86f38d952786c() { return SizeInBytes; }
        internal ClassIdentifier() { }
        internal override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
        {
            Data1 = lfg(data, ref offset);
            Data2 = lff(data, ref offset);
            Data3 = lff(data, ref offset);
            Data4 = lfh(data, ref offset);
        }

        internal override int Serialize(byte[] data, int offset)
        {
            __n5feceb66ffc86f38d952786c(data, ref offset, Data1);
            __n5feceb66ffc86f38d952786c(data, ref offset, Data2);
            __n5feceb66ffc86f38d952786c(data, ref offset, Data3);
            __n5feceb66ffc86f38d952786c(data, ref offset, Data4);
            return SizeInBytes;
        }
    }
}
