/*
 * Reads and writes a summary record made of a ClassHeader followed by length-prefixed strings. The
 * stream constructor copies the whole stream into one array and passes it to ReadFields at index
 * 0. The parameterless constructor builds a default header and title instead. ParseBody walks the
 * buffer with a single index: first the ASCII title and author, then the Unicode last author,
 * keywords and comments, but only when the signature matches. SerializeRecordData writes the
 * header, three ASCII strings and sixteen zero bytes. It needs header set, which the parameterless
 * constructor and ParseBody both do.
 */
using System.Text;
using System.IO;

partial class SummaryRecord : BinaryRecord
{
  private ClassHeader header;

  #region Constructors

  internal SummaryRecord(InputStream stream)
  {
    this.Title = string.Empty;
    this.Subject = string.Empty;
    this.Author = string.Empty;
    // Default equals the value ParseBody requires before it reads the Unicode fields.
    this.Signature = 0x71B239F4u;
    this.LastAuthor = string.Empty;
    this.Keywords = string.Empty;
    this.Comments = string.Empty;

    byte[] data = new byte[stream.Length];
    stream.Read(data, 0, data.Length);

    this.ReadFields(data, 0);
  }

  /// <summary>
  /// 创建一个新的实例
  /// </summary>
  internal SummaryRecord()
  {
    this.Title = string.Empty;
    this.Subject = string.Empty;
    this.Author = string.Empty;
    this.Signature = 0x71B239F4u;
    this.LastAuthor = string.Empty;
    this.Keywords = string.Empty;
    this.Comments = string.Empty;
    int titleStrId = 10;
    this.header = new ClassHeader();
    this.Title = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", titleStrId);
  }

  internal override void ParseBody(byte[] data, int index)
  {
    int errorStrId = 5;
    // Keeps the whole buffer length as this record's size, which the size override returns.
    this.jep = data.Length;

    int ansiDataLen = 0;
    ASCIIEncoding ascii = new ASCIIEncoding();
    UnicodeEncoding unicode = new UnicodeEncoding();

    this.header = new ClassHeader();
    this.header.ReadFields(data, index);
    // ReadFields takes the index by value, so the 28 header bytes are skipped here by hand.
    index += this.header.__n5feceb66ffc86f38d952786c();

    ansiDataLen = BinaryRecord.jej(data, ref index);

    // Bytes are taken only if the length is positive and fits in what is left; for example, with
    // 100 bytes and index 36, a length of 80 is skipped, so Title keeps its old value.
    if (ansiDataLen > 0 && ansiDataLen <= data.Length - index)
    {
      byte[] temp = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ansiDataLen, ref index);
      this.Title = ascii.GetString(temp);
    }

    uint dataType = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref index);
    if (ansiDataLen > 0)
    {
      // These two markers make the next four bytes replace Title. Values above 400 are rejected,
      // and smaller ones are passed over without reading.
      if (dataType == 0xffffffff || dataType == 0xfffffffe)
      {
        byte[] b = BinaryRecord.__n5feceb66ffc86f38d952786c(data, 4, ref index);
        this.Title = ascii.GetString(b);
      }
      else if (dataType > 400)
      {
        throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorStrId));
      }
    }

    ansiDataLen = BinaryRecord.jej(data, ref index);
    // A length outside 1 to 40 consumes nothing more, so the signature is then read from where
    // author text would begin.
    if (ansiDataLen > 0 && ansiDataLen <= 40)
    {
      byte[] b = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ansiDataLen, ref index);
      this.Author = ascii.GetString(b);
    }

    this.Signature = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref index);
    // A different signature ends parsing and leaves LastAuthor, Keywords and Comments unchanged.
    if (this.Signature != 0x71B239F4u)
    {
      return;
    }

    int len = BinaryRecord.jej(data, ref index);
    if (len > 0 && len <= data.Length - index)
    {
      byte[] move = BinaryRecord.__n5feceb66ffc86f38d952786c(data, len, ref index);
      // UnicodeEncoding decodes UTF-16 little-endian, so len counts bytes, two per character.
      this.LastAuthor = unicode.GetString(move);
    }

    dataType = BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref index);
    // Here the marker being nonzero decides the branch, not the preceding length as for the title.
    if (dataType != 0)
    {
      if (dataType == 0xffffffff || dataType == 0xfffffffe)
      {
        byte[] b = BinaryRecord.__n5feceb66ffc86f38d952786c(data, 4, ref index);
        this.Keywords = unicode.GetString(b);
      }
      else if (dataType > 400)
      {
        throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorStrId));
      }
    }

    len = BinaryRecord.jej(data, ref index);
    // A limit of 40 bytes allows at most 20 UTF-16 characters.
    if (len > 0 && len <= 40)
    {
      byte[] b = BinaryRecord.__n5feceb66ffc86f38d952786c(data, len, ref index);
      this.Comments = unicode.GetString(b);
    }
  }

  #endregion

  #region Public

  internal override int __n5feceb66ffc86f38d952786c()
  {
    // A record that was never parsed reports 93 and keeps that size from then on.
    if (this.jep == 0)
    {
      this.jep = 93;
    }
    return this.jep;
  }

  internal string GetTitle()
  {
    return this.Title;
  }

  internal string GetAuthor()
  {
    return this.Author;
  }

  internal void SerializeRecordData(OutputStream stream)
  {
    int paddingLength = 4;
    this.header.Serialize(stream);

    WriteAsciiString(stream, this.Title);
    WriteAsciiString(stream, this.Subject);
    WriteAsciiString(stream, this.Author);
    // Four 4-byte writes add 16 zero bytes after the strings.
    WriteZeroBytes(stream, paddingLength);
    WriteZeroBytes(stream, paddingLength);
    WriteZeroBytes(stream, paddingLength);
    WriteZeroBytes(stream, paddingLength);
  }

  #endregion

  #region Private

  /// <summary>
  /// Writes a 4-byte length and then the ASCII bytes: "Book" gives 4 followed by 4 bytes, and an
  /// empty string gives only the zero length.
  /// </summary>
  private void WriteAsciiString(OutputStream stream, string value)
  {
    byte[] data;
    
    byte[] length32 = new byte[4];
    var encoding = new ASCIIEncoding();
    int index = 0;

    data = encoding.GetBytes(value);

    BinaryRecord.__n5feceb66ffc86f38d952786c(length32, ref index, data.Length);
    stream.Write(length32, 0, length32.Length);

    if (data.Length > 0)
    {
      stream.Write(data, 0, data.Length);
    }
  }

  private void WriteZeroBytes(OutputStream stream, int length)
  {
    byte[] data = new byte[length];
    stream.Write(data, 0, length);
  }
     
  #endregion
}
