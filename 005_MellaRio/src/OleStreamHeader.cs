/*
 * Reads and writes a header stream made of a 28-byte class-id block followed by length-prefixed
 * strings. The stream constructor copies the input into a buffer and passes it to ReadFields.
 * ReadFields reads the block, then an ASCII name, a marker, and an ASCII alias. Only when a
 * signature value matches does it read the same three parts again in UTF-16. Writing emits the
 * block, three ASCII strings each with a four-byte length prefix, then sixteen zero bytes.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class OleStreamHeader : spr4281
{
  /// <summary>
  /// Returns the buffer length stored by ReadFields; an object from the parameterless constructor
  /// has kwp zero, so 93 is stored and returned instead.
  /// </summary>
  internal override int __n5feceb66ffc86f38d952786c()
  {
    if (this.kwp == 0)
      this.kwp = 93;
    return this.kwp;
  }

  internal string GetPrimaryName()
  {
    return this.kwr;
  }

  internal string GetAlternateName()
  {
    return this.kwt;
  }

  internal OleStreamHeader(spr1420 A_0)
  {
    // Every string field starts empty, so the getters return empty strings for any part ReadFields
    // skips or returns before reaching.
    this.kwr = string.Empty;
    this.kws = string.Empty;
    this.kwt = string.Empty;
    // Preset to the same value ReadFields compares against, so an unparsed object holds the
    // matching signature.
    this.kwu = 1907505652U;
    this.kwv = string.Empty;
    this.kww = string.Empty;
    this.kwx = string.Empty;
    // The buffer is sized to the stream's full length and parsed from offset 0.
    byte[] A_0_1 = new byte[A_0.Length];
    A_0.Read(A_0_1, 0, A_0_1.Length);
    this.ReadFields(A_0_1, 0);
  }

  internal OleStreamHeader()
  {
    this.kwr = string.Empty;
    this.kws = string.Empty;
    this.kwt = string.Empty;
    this.kwu = 1907505652U;
    this.kwv = string.Empty;
    this.kww = string.Empty;
    this.kwx = string.Empty;
    int num = 2;
    // A fresh block is created so the write method has one to emit even though nothing was parsed.
    this.kwq = new OleStreamHeader.ClassIdBlock();
    this.kwr = RecordTableEnumerator.b("", num);
  }

  internal override void ReadFields(byte[] A_0, int A_1)
  {
    int errorId = 8;
    // The size reported later is the whole buffer length, not the number of bytes consumed.
    this.kwp = A_0.Length;
    int length = 0;
    ASCIIEncoding ascii = new ASCIIEncoding();
    UnicodeEncoding unicode = new UnicodeEncoding();
    this.kwq = new OleStreamHeader.ClassIdBlock();
    this.kwq.ReadFields(A_0, A_1);
    // Skips the block's reported 28 bytes, for example moving an offset of 0 to 28.
    A_1 += this.kwq.__n5feceb66ffc86f38d952786c();

    length = spr4281.kwj(A_0, ref A_1);
    if (length > 0)
    {
      byte[] nameBytes = spr4281.__n5feceb66ffc86f38d952786c(A_0, length, ref A_1);
      this.kwr = ascii.GetString(nameBytes);
    }
    // The marker is checked only when a name was read; either of the two high values makes four
    // more bytes replace the name, and any other value above 400 throws.
    uint marker = spr4281.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
    if (length > 0)
    {
      if (marker == uint.MaxValue || marker == 4294967294U)
      {
        byte[] formatBytes = spr4281.__n5feceb66ffc86f38d952786c(A_0, 4, ref A_1);
        this.kwr = ascii.GetString(formatBytes);
      }
      else if (marker > 400U)
      {
        throw new InvalidDataException(RecordTableEnumerator.b("", errorId));
      }
    }

    length = spr4281.kwj(A_0, ref A_1);
    // Lengths outside 1 to 40 consume no bytes here, so the next read starts right after the
    // length field.
    if (length > 0 && length <= 40)
    {
      byte[] aliasBytes = spr4281.__n5feceb66ffc86f38d952786c(A_0, length, ref A_1);
      this.kwt = ascii.GetString(aliasBytes);
    }

    this.kwu = spr4281.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
    // Any other signature value ends parsing with the UTF-16 fields still empty.
    if (this.kwu != 1907505652U)
      return;

    length = spr4281.kwj(A_0, ref A_1);
    if (length > 0)
    {
      byte[] unicodeNameBytes = spr4281.__n5feceb66ffc86f38d952786c(A_0, length, ref A_1);
      // UnicodeEncoding is UTF-16 little-endian, so a length of 10 bytes yields 5 characters.
      this.kwv = unicode.GetString(unicodeNameBytes);
    }
    marker = spr4281.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
    // Unlike the ASCII marker, this one is checked whenever it is nonzero, whether or not a name
    // was read.
    if (marker > 0U)
    {
      if (marker == uint.MaxValue || marker == 4294967294U)
      {
        byte[] unicodeFormatBytes = spr4281.__n5feceb66ffc86f38d952786c(A_0, 4, ref A_1);
        this.kww = unicode.GetString(unicodeFormatBytes);
      }
      else if (marker > 400U)
      {
        throw new InvalidDataException(RecordTableEnumerator.b("", errorId));
      }
    }

    length = spr4281.kwj(A_0, ref A_1);
    if (length > 0 && length <= 40)
    {
      byte[] unicodeAliasBytes = spr4281.__n5feceb66ffc86f38d952786c(A_0, length, ref A_1);
      this.kwx = unicode.GetString(unicodeAliasBytes);
    }
  }

  internal void __n5feceb66ffc86f38d952786c(CompoundFileStream A_0)
  {
    int num = 4;
    this.kwq.__n5feceb66ffc86f38d952786c(A_0);
    this.WriteString(A_0, this.kwr);
    this.WriteString(A_0, this.kws);
    this.WriteString(A_0, this.kwt);
    // Four 4-byte writes give sixteen zero bytes after the strings.
    this.WritePadding(A_0, num);
    this.WritePadding(A_0, num);
    this.WritePadding(A_0, num);
    this.WritePadding(A_0, num);
  }

  private void WritePadding(CompoundFileStream A_0, int A_1)
  {
    byte[] buffer = new byte[A_1];
    A_0.Write(buffer, 0, A_1);
  }

  private void WriteString(CompoundFileStream A_0, string A_1)
  {
    byte[] numArray1 = new byte[4];
    ASCIIEncoding ascii = new ASCIIEncoding();
    int num = 0;
    byte[] bytes = ascii.GetBytes(A_1);
    // The byte count becomes a four-byte prefix, so an empty string writes only four bytes.
    spr4281.__n5feceb66ffc86f38d952786c(numArray1, ref num, bytes.Length);
    A_0.Write(numArray1, 0, numArray1.Length);
    if (bytes.Length > 0)
      A_0.Write(bytes, 0, bytes.Length);
  }

  /// <summary>
  /// Holds two integers and a 20-byte block.
  /// </summary>
  private class ClassIdBlock : spr4281
  {
    internal override int __n5feceb66ffc86f38d952786c() => 28;

    internal ClassIdBlock()
    {
      this.kxc = -131071;
      this.kxd = 2563;
      this.kxe = new byte[20];
    }

    internal override void ReadFields(byte[] A_0, int A_1)
    {
      this.kxc = spr4281.kwj(A_0, ref A_1);
      this.kxd = spr4281.kwj(A_0, ref A_1);
      this.kxe = spr4281.__n5feceb66ffc86f38d952786c(A_0, 20, ref A_1);
    }

    /// <summary>
    /// Writes two fixed integers and a fixed 20-byte table at offset A_1, replacing kxe with that
    /// table, and returns the offset after them.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c(byte[] A_0, int A_1)
    {
      spr4281.__n5feceb66ffc86f38d952786c(A_0, ref A_1, -131071);
      spr4281.__n5feceb66ffc86f38d952786c(A_0, ref A_1, 2563);
      this.kxe = new byte[20]
      {
        byte.MaxValue,
        byte.MaxValue,
        byte.MaxValue,
        byte.MaxValue,
        (byte) 101,
        (byte) 202,
        (byte) 1,
        (byte) 184,
        (byte) 252,
        (byte) 161,
        (byte) 208,
        (byte) 17,
        (byte) 133,
        (byte) 173,
        (byte) 68,
        (byte) 69,
        (byte) 83,
        (byte) 84,
        (byte) 0,
        (byte) 0
      };
      spr4281.__n5feceb66ffc86f38d952786c(A_0, ref A_1, this.kxe);
      return A_1;
    }

    internal void __n5feceb66ffc86f38d952786c(CompoundFileStream A_0)
    {
      byte[] bytes1 = BitConverter.GetBytes(this.kxc);
      A_0.Write(bytes1, 0, 4);
      byte[] bytes2 = BitConverter.GetBytes(this.kxd);
      A_0.Write(bytes2, 0, 4);
      // A null kxe is written as 20 zero bytes, so the block always takes 28 bytes.
      if (this.kxe != null)
        A_0.Write(this.kxe, 0, 20);
      else
        A_0.Write(new byte[20], 0, 20);
    }
  }
}
