/*
 * Reads and writes one property set section. A section is a header holding its byte size and entry
 * count, then a directory of property identifier and offset pairs, then each typed value at its
 * offset. The reading constructor loads the directory first. It then resolves the code page and
 * the optional name dictionary from their reserved identifiers, and decodes every other value into
 * a property paired with its dictionary name. Serialize does the reverse: it writes the values
 * after a reserved header area, then rewinds to fill in the size and the directory.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;

using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal class PropertyStorage
{
    #region Identifiers
    /// <summary>
    /// Header size used by Serialize: the section length and the entry count, four bytes each.
    /// </summary>
    const int formatIdOffsetSize = 8;
    /// <summary>
    /// Space reserved per directory entry when Serialize computes where the values begin.
    /// </summary>
    const int propertyIdentifierAndOffsetSize = 8;
    private Guid storageId;
    /// <summary>
    /// Code page assumed on read when the directory has no code page entry.
    /// </summary>
    const short codePageEnglish = 1252;
    /// <summary>
    /// Serialize always writes this code page, so dictionary names it writes are read back as
    /// Unicode strings.
    /// </summary>
    const short codePageUnicode = 1200;
    const int paddingAlignment = 4;
    /// <summary>
    /// Reserved identifiers: the constructor reads these entries first and keeps them out of the
    /// property list.
    /// </summary>
    const int dictionaryPropertyId = 0;
    const int codePagePropertyId = 1;
    internal static Guid FirstGuid;
    internal static Guid SecondGuid;
    internal static Guid ThirdGuid;

    #endregion

    RecordList properties =
       new RecordList();

    internal PropertyStorage(Guid formatId)
    {
        this.storageId = formatId;
    }

    internal PropertyStorage(Guid formatId, BinaryReader reader)
    {
        storageId = formatId;
        // Directory offsets are relative to the section start, so every seek below adds them to
        // this position.
        long start = reader.BaseStream.Position;

        // The section size is read only to get past it; the entry count follows.
        reader.ReadInt32();
        int entryCount = reader.ReadInt32();
        DirectoryList entries = new DirectoryList();

        for (int i = 0; i < entryCount; i++)
        {
            entries.Add(new DirectoryEntry(reader));
        }

        int codePage = codePageEnglish;
        // A result of -1 means the directory has no code page entry, and the default stays in
        // force.
        int codePageOffset = entries.vnu(codePagePropertyId);

        if (codePageOffset != -1)
        {
            reader.BaseStream.Position = start + codePageOffset;
            // The cast through ushort keeps code pages above 32767 positive; a stored short of -1
            // becomes 65535, not -1.
            short codePageValue = (short)ReadValue(reader, 0);
            codePage = (ushort)codePageValue;
        }

        Hashtable names =
            new Hashtable();

        // The dictionary is read before the values so each property can be paired with its name
        // below.
        int dictionaryOffset = entries.vnu(dictionaryPropertyId);

        if (dictionaryOffset != -1)
        {
            reader.BaseStream.Position =
                start + dictionaryOffset;

            ReadDictionary(reader, names, codePage);
        }

        for (int i = 0; i < entries.Count; i++)
        {
            int propertyId = entries.vnv(i).azla;

            if (propertyId == dictionaryPropertyId)
            {
                continue;
            }
            else if (propertyId == codePagePropertyId)
            {
                continue;
            }

            // Each value is reached by its own seek, so a value that reads fewer bytes than it
            // holds cannot shift the ones after it.
            reader.BaseStream.Position = start + entries.vnv(i).azlb;

            object value = ReadValue(reader, codePage);

            // ReadValue gives null for VT_R4 and for type tags it has no case for, so those
            // properties are dropped.
            if (value == null)
            {
                continue;
            }

            // The name is null when no dictionary exists or it lacks this identifier.
            string name = (string)names[propertyId];

            properties.Add(new RecordItem2(propertyId, name, value));
        }
    }

    internal byte[] Serialize()
    {
        MemoryStream stream = new MemoryStream();

        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

        // For 3 properties with a dictionary, values start at 8 + 3*8 + 8 + 8 = 48 bytes, past the
        // space the directory will need.
        int offset =
            formatIdOffsetSize + propertyIdentifierAndOffsetSize *
            properties.Count;

        if (properties.tdn())
        {
            offset += propertyIdentifierAndOffsetSize;
        }

        offset += propertyIdentifierAndOffsetSize;

        // Values are written first, after the reserved area; the header is filled in once all
        // offsets are known.
        stream.Position = offset;

        DirectoryList entries = new DirectoryList();

        if (properties.tdn())
        {
            // The offset recorded is the position right before the value is written, matching how
            // the constructor seeks.
            entries.Add(new DirectoryEntry(dictionaryPropertyId, (int)stream.Position));

            WriteProperties(writer, properties);
        }

        // A code page entry is written in every case, as a short, so it goes out tagged VT_I2.
        entries.Add(new DirectoryEntry(codePagePropertyId, (int)stream.Position));

        WriteValue(writer, codePageUnicode);

        for (int i = 0; i < properties.Count; i++)
        {
            RecordItem2 item = properties.tdm(i);

            entries.Add(new DirectoryEntry(item.acmq, (int)stream.Position));

            WriteValue(writer, item.acms);
        }

        // The rewind overwrites only the reserved area, which must match the entry count or it
        // would clobber values.
        stream.Position = 0;

        // The stream length already reaches the end of the last value, so this size counts the
        // header too.
        writer.Write((int)stream.Length);

        writer.Write(entries.Count);

        for (int i = 0; i < entries.Count; i++)
        {
            entries.vnv(i).azlc(writer);
        }

        return stream.ToArray();
    }

    internal RecordList Properties()
    {
        return properties;
    }

    internal Guid StorageId()
    {
        return storageId;
    }

    private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
    {
        int count = reader.ReadInt32();

        for (int i = 0; i < count; i++)
        {
            int propertyId = reader.ReadInt32();
            string name;

            // Non-Unicode names are byte strings; only Unicode names are followed by the alignment
            // call.
            if (codePage != codePageUnicode)
            {
                name = ReadString(reader, codePage);
            }
            else
            {
                name = ReadUnicodeString(reader);

                StreamHelper.aldd(reader.BaseStream, paddingAlignment);
            }

            // A repeated identifier replaces the earlier name instead of making Hashtable.Add
            // throw.
            if (names[propertyId] != null)
            {
                names[propertyId] = name;
            }
            else
            {
                names.Add(propertyId, name);
            }
        }
    }

    private static void WriteProperties(BinaryWriter writer, RecordList list)
    {
        writer.Write(list.tdm());

        for (int i = 0; i < list.Count; i++)
        {
            RecordItem2 item = list.tdm(i);

            // Items whose acmt() is false get no dictionary entry.
            if (!item.acmt())
            {
                continue;
            }

            writer.Write(item.acmq);

            WriteUnicodeString(writer, item.acmr);

            StreamHelper.aldd(writer.BaseStream, paddingAlignment);
        }
    }

    private static object ReadValue(BinaryReader reader, int codePage)
    {
        // The four-byte tag picks how many bytes follow and which type the result has.
        VarEnum type = (VarEnum)reader.ReadInt32();

        switch (type)
        {
            case VarEnum.VT_I2:
                return reader.ReadInt16();
            case VarEnum.VT_I4:
                return reader.ReadInt32();
            case VarEnum.VT_R4:
                return null;
            case VarEnum.VT_R8:
                return reader.ReadDouble();
            case VarEnum.VT_BOOL:
                // Any nonzero value counts as true; WriteValue writes -1 for true.
                return reader.ReadInt16() != 0;
            case VarEnum.VT_UI4:
                return reader.ReadUInt32();
            case VarEnum.VT_LPSTR:
                return ReadString(reader, codePage);
            case VarEnum.VT_LPWSTR:
                return ReadUnicodeString(reader);
            case VarEnum.VT_FILETIME:
                object time;
                try
                {
                    long fileTime = reader.ReadInt64();

                    // A zero file time maps to DateTime.MinValue, the same value WriteValue turns
                    // back into zero.
                    if (fileTime != 0)
                    {
                        time = StreamHelper.aldd(fileTime, RecordTableEnumerator.b("", 1));
                    }
                    else
                    {
                        time = DateTime.MinValue;
                    }
                }
                catch (Exception)
                {
                    // If the read or conversion throws, the current time is returned in place of
                    // the stored one.
                    time = DateTime.Now;
                }

                return time;
            case VarEnum.VT_BLOB:
                // The length is capped to the bytes left in the stream, so a huge or negative
                // count cannot over-read.
                int count = BoundLength(reader, reader.ReadInt32());
                byte[] value = reader.ReadBytes(count);

                return value;
            default:
                return null;
        }
    }

    private static void WriteValue(BinaryWriter writer, object value)
    {
        if (value is String)
        {
            writer.Write((int)VarEnum.VT_LPWSTR);

            WriteUnicodeString(writer, Convert.ToString(value));
        }
        else if (value is short)
        {
            writer.Write((int)VarEnum.VT_I2);
            writer.Write(Convert.ToInt16(value));
        }
        else if (value is int)
        {
            writer.Write((int)VarEnum.VT_I4);

            writer.Write(Convert.ToInt32(value));
        }
        else if (value is UInt32)
        {
            writer.Write((int)VarEnum.VT_UI4);

            writer.Write(Convert.ToUInt32(value));
        }
        else if (value is Double)
        {
            writer.Write((int)VarEnum.VT_R8);

            writer.Write(Convert.ToDouble(value));
        }
        else if (value is bool)
        {
            writer.Write((int)VarEnum.VT_BOOL);

            bool flag = (bool)value;

            // True is stored as -1 (all bits set) and false as 0.
            writer.Write((short)(flag ? -1 : 0));
        }
        else if (value is DateTime)
        {
            writer.Write((int)VarEnum.VT_FILETIME);

            DateTime time = Convert.ToDateTime(value);

            if (time != DateTime.MinValue)
            {
                writer.Write(StreamHelper.aldd(time, RecordTableEnumerator.b("", 11)));
            }
            else
            {
                writer.Write((long)0);
            }
        }
        else if (value is Byte[])
        {
            writer.Write((int)VarEnum.VT_BLOB);

            byte[] data = (Byte[])value;

            writer.Write(data.Length);

            writer.Write(data);
        }
        else
        {
            // Reached for any other type, null included, before the alignment call.
            throw new NotSupportedException(RecordTableEnumerator.b("", 11));
        }

        // StreamHelper.aldd gets the stream and paddingAlignment after every value, before the
        // next directory offset is taken.
        StreamHelper.aldd(writer.BaseStream, paddingAlignment);
    }

    private static string ReadString(BinaryReader reader, int codePage)
    {
        int length = BoundLength(reader, reader.ReadInt32());

        byte[] bytes = reader.ReadBytes(length);

        // The bytes are decoded with the section's code page, and every occurrence of the
        // RecordTableEnumerator string is removed.
        return Encoding.GetEncoding(codePage).GetString(bytes, 0, bytes.Length).
            Replace(RecordTableEnumerator.b("", 9), "");
    }

    private static string ReadUnicodeString(BinaryReader reader)
    {
        // The stored count is in characters, so it is doubled as a long to avoid int overflow
        // before bounding.
        int length = BoundLength(reader, (long)reader.ReadInt32() * 2);
        byte[] bytes = reader.ReadBytes(length);

        // The last two bytes are the terminator and are dropped; a count of 4 reads 8 bytes and
        // yields three characters.
        return Encoding.Unicode.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0));
    }

    private static int BoundLength(BinaryReader reader, long length)
    {
        Stream stream = reader.BaseStream;
        // Clamped at zero in case the position is already past the end.
        long remaining = Math.Max(stream.Length - stream.Position, 0);

        if (length < 0)
        {
            return 0;
        }

        // For a requested 100 bytes with 40 left, this returns 40; a negative request returned 0
        // above.
        return (int)Math.Min(Math.Min(length, remaining), int.MaxValue);
    }

    private static void WriteUnicodeString(BinaryWriter writer, string value)
    {
        // The count includes the terminator written below, matching what ReadUnicodeString
        // expects.
        writer.Write(value.Length + 1);
        writer.Write(Encoding.Unicode.GetBytes(value));
        writer.Write((short)0);
    }

    static PropertyStorage()
    {
        // The static constructor sets these three identifiers once, before any member of the class
        // is used.
        FirstGuid =
            new Guid(
                "f29f85e0-4ff9-1068-ab91-08002b27b3d9");

        SecondGuid =
            new Guid(
                "d5cdd502-2e9c-101b-9397-08002b2cf9ae");

        ThirdGuid =
            new Guid(
                "d5cdd505-2e9c-101b-9397-08002b2cf9ae");
    }
}
