/*
 * Reads and writes a property set section made of a header holding total size and entry count, a
 * table of id/offset pairs, and typed values at those offsets. The reading constructor first loads
 * the whole offset table, then takes the code page from id 1 and the name dictionary from id 0,
 * and then reads every other id into the properties list with its dictionary name. Serialize
 * reserves room for the header and table, writes the dictionary, the code page and the values, and
 * only then seeks back to fill in the header. Offsets are relative to the section's start.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal class PropertySetStream2
{
  private const int HeaderSize = 8;

  private const int EntrySize = 8;

  private const short DefaultCodePage = 1252;

  private const short UnicodeCodePage = 1200;

  private const int Alignment = 4;

  private const int DictionaryPropertyId = 0;

  private const int CodePagePropertyId = 1;
  private Guid formatId;
  internal static Guid SummaryInfoFormatId = new Guid(RecordTableEnumerator.b("", 4));
  internal static Guid DocSummaryInfoFormatId = new Guid(RecordTableEnumerator.b("", 4));
  internal static Guid UserDefinedFormatId = new Guid(RecordTableEnumerator.b("", 4));
  private DataItem properties = new DataItem();

  internal PropertySetStream2(Guid formatId) => this.formatId = formatId;

  internal PropertySetStream2(Guid formatId, BinaryReader reader)
  {
    this.formatId = formatId;
    // All offsets in the table are relative to this start position, so it must be captured before
    // the header is read.
    long position = reader.BaseStream.Position;
    reader.ReadInt32();
    int count = reader.ReadInt32();
    EntryCollection4 entries = new EntryCollection4();
    for (int index = 0; index < count; ++index)
      entries.Add((object) new IndexEntry(reader));
    int codePage = 1252;
    // IndexOfKey here yields the stored offset for an id, or -1 when the id is absent; without id
    // 1, page 1252 is used.
    int codePageOffset = entries.IndexOfKey(1);
    if (codePageOffset != -1)
    {
      reader.BaseStream.Position = position + (long) codePageOffset;
      // The code page is stored as a 16-bit value, and the cast through ushort keeps large pages
      // positive, e.g. a stored -535 becomes 65001.
      codePage = (int) (ushort) (short) PropertySetStream2.ReadValue(reader, 0);
    }
    Hashtable names = new Hashtable();
    int dictionaryOffset = entries.IndexOfKey(0);
    if (dictionaryOffset != -1)
    {
      reader.BaseStream.Position = position + (long) dictionaryOffset;
      PropertySetStream2.ReadDictionary(reader, names, codePage);
    }
    for (int index = 0; index < entries.Count; ++index)
    {
      int id = entries.wke(index).bavp;
      // Ids 0 and 1 were already consumed above and are not user properties.
      if (id != 0 && id != 1)
      {
        reader.BaseStream.Position = position + (long) entries.wke(index).bavq;
        object value = PropertySetStream2.ReadValue(reader, codePage);
        // Value types that ReadValue does not handle come back null and are dropped.
        if (value != null)
        {
          // The name is null when the dictionary has no entry for this id.
          string name = (string) names[(object) id];
          this.properties.Add((object) new CacheEntry(id, name, value));
        }
      }
    }
  }

  internal byte[] Serialize()
  {
    MemoryStream stream = new MemoryStream();
    BinaryWriter writer = new BinaryWriter((Stream) stream, Encoding.Unicode);
    // Space for the header plus one 8-byte entry per property, e.g. 3 properties with no
    // dictionary give 8 + 24 + 8 = 40 bytes before the first value.
    int offset = 8 + 8 * this.properties.Count;
    if (this.properties.tox())
      offset += 8;
    offset += 8;
    stream.Position = (long) offset;
    EntryCollection4 entries = new EntryCollection4();
    if (this.properties.tox())
    {
      entries.Add((object) new IndexEntry(0, (int) stream.Position));
      PropertySetStream2.WriteDictionary(writer, this.properties);
    }
    entries.Add((object) new IndexEntry(1, (int) stream.Position));
    // The code page is always written as 1200, matching WriteValue, which writes every string as
    // UTF-16.
    PropertySetStream2.WriteValue(writer, (object) (short) 1200);
    for (int index = 0; index < this.properties.Count; ++index)
    {
      CacheEntry property = this.properties.tox(index);
      entries.Add((object) new IndexEntry(property.adod, (int) stream.Position));
      PropertySetStream2.WriteValue(writer, property.adof);
    }
    // The header goes last because the total length and entry count are known only after all
    // values are written.
    stream.Position = 0L;
    writer.Write((int) stream.Length);
    writer.Write(entries.Count);
    for (int index = 0; index < entries.Count; ++index)
      entries.wke(index).bavr(writer);
    return stream.ToArray();
  }

  internal DataItem Properties => this.properties;

  internal Guid FormatId => this.formatId;

  private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
  {
    int count = reader.ReadInt32();
    for (int index = 0; index < count; ++index)
    {
      int id = reader.ReadInt32();
      string name;
      if (codePage == 1200)
      {
        name = PropertySetStream2.ReadUnicodeString(reader);
        ArgumentChecker.amhn(reader.BaseStream, 4);
      }
      else
        name = PropertySetStream2.ReadAnsiString(reader, codePage);
      // With a duplicate id, the later name replaces the earlier one.
      if (names[(object) id] == null)
        names.Add((object) id, (object) name);
      else
        names[(object) id] = (object) name;
    }
  }

  private static void WriteDictionary(BinaryWriter writer, DataItem properties)
  {
    // ReadDictionary treats this number as its entry count, so it has to equal the number of
    // properties for which adog() is true.
    writer.Write(properties.toy());
    for (int index = 0; index < properties.Count; ++index)
    {
      CacheEntry property = properties.tox(index);
      if (property.adog())
      {
        writer.Write(property.adod);
        PropertySetStream2.WriteUnicodeString(writer, property.adoe);
        ArgumentChecker.amhn(writer.BaseStream, 4);
      }
    }
  }

  private static object ReadValue(BinaryReader reader, int defaultCodePage)
  {
    VarEnum type = (VarEnum) reader.ReadInt32();
    switch (type)
    {
      case VarEnum.VT_I2:
        return (object) reader.ReadInt16();
      case VarEnum.VT_I4:
        return (object) reader.ReadInt32();
      case VarEnum.VT_R8:
        return (object) reader.ReadDouble();
      case VarEnum.VT_BOOL:
        return (object) (reader.ReadInt16() != (short) 0);
      case VarEnum.VT_UI4:
        return (object) reader.ReadUInt32();
      case VarEnum.VT_LPSTR:
        return (object) PropertySetStream2.ReadAnsiString(reader, defaultCodePage);
      case VarEnum.VT_LPWSTR:
        return (object) PropertySetStream2.ReadUnicodeString(reader);
      // A zero FILETIME maps to DateTime.MinValue, mirroring WriteValue; any failure while reading
      // or converting yields DateTime.Now rather than an exception.
      case VarEnum.VT_FILETIME:
        object result;
        try
        {
          long fileTime = reader.ReadInt64();
          if (fileTime != 0L)
            result = (object) ArgumentChecker.amhn(fileTime, RecordTableEnumerator.b("", 15));
          else
            result = (object) DateTime.MinValue;
        }
        catch (Exception)
        {
          result = (object) DateTime.Now;
        }
        return result;
      case VarEnum.VT_BLOB:
        // A declared blob length is capped by the bytes left in the stream, and a negative length
        // reads nothing.
        int count = PropertySetStream2.LimitToRemaining(reader.BaseStream, (long) reader.ReadInt32());
        return (object) reader.ReadBytes(count);
      default:
        return (object) null;
    }
  }

  private static void WriteValue(BinaryWriter writer, object value)
  {
    if (value is string)
    {
      // Type codes are the VarEnum values: 31 VT_LPWSTR, 2 VT_I2, 3 VT_I4, 19 VT_UI4, 5 VT_R8, 11
      // VT_BOOL, 64 VT_FILETIME, 65 VT_BLOB.
      writer.Write(31);
      PropertySetStream2.WriteUnicodeString(writer, Convert.ToString(value));
    }
    else if (value is short)
    {
      writer.Write(2);
      writer.Write(Convert.ToInt16(value));
    }
    else if (value is int)
    {
      writer.Write(3);
      writer.Write(Convert.ToInt32(value));
    }
    else if (value is uint)
    {
      writer.Write(19);
      writer.Write(Convert.ToUInt32(value));
    }
    else if (value is double)
    {
      writer.Write(5);
      writer.Write(Convert.ToDouble(value));
    }
    else if (value is bool)
    {
      writer.Write(11);
      bool flag = (bool) value;
      // VT_BOOL stores true as -1 and false as 0, while reading treats any nonzero value as true.
      writer.Write((short) (flag ? -1 : 0));
    }
    else if (value is DateTime)
    {
      writer.Write(64 /*0x40*/);
      DateTime dateTime = Convert.ToDateTime(value);
      if (dateTime == DateTime.MinValue)
        writer.Write(0L);
      else
        writer.Write(ArgumentChecker.amhn(dateTime, RecordTableEnumerator.b("", 7)));
    }
    else
    {
      // Any type not listed above throws NotSupportedException.
      if (!(value is byte[]))
        throw new NotSupportedException(RecordTableEnumerator.b("", 7));
      writer.Write(65);
      byte[] buffer = (byte[]) value;
      writer.Write(buffer.Length);
      writer.Write(buffer);
    }
    ArgumentChecker.amhn(writer.BaseStream, 4);
  }

  private static string ReadAnsiString(BinaryReader reader, int defaultCodePage)
  {
    int count = reader.ReadInt32();
    Stream baseStream = reader.BaseStream;
    // The count is clamped so a length running past the end reads only the remaining bytes;
    // embedded and trailing null characters are then removed.
    if (count + baseStream.Position > baseStream.Length)
      count = (int) (baseStream.Length - baseStream.Position);
    return Encoding.GetEncoding(defaultCodePage).GetString(reader.ReadBytes(count), 0, count).Replace("\0", "");
  }

  private static string ReadUnicodeString(BinaryReader reader)
  {
    // The stored length counts UTF-16 characters including the terminator, e.g. 4 means 8 bytes,
    // of which the last 2 are dropped, leaving 3 characters.
    int count = PropertySetStream2.LimitToRemaining(reader.BaseStream, (long) reader.ReadInt32() * 2L);
    byte[] buffer = reader.ReadBytes(count);
    return Encoding.Unicode.GetString(buffer, 0, Math.Max(buffer.Length - 2, 0));
  }

  private static int LimitToRemaining(Stream stream, long count)
  {
    long remaining = Math.Max(stream.Length - stream.Position, 0L);
    if (count < 0L)
      return 0;
    return (int) Math.Min(count, remaining);
  }

  private static void WriteUnicodeString(BinaryWriter writer, string value)
  {
    // The length written includes the terminating null, e.g. "ab" writes 3, then 4 bytes of text
    // and a 2-byte zero.
    writer.Write(value.Length + 1);
    writer.Write(Encoding.Unicode.GetBytes(value));
    writer.Write((short) 0);
  }
}
