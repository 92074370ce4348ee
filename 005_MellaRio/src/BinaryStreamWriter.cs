/*
 * Writes raw bytes and fixed-size numbers to a wrapped stream, converting each number with
 * BitConverter so its bytes come out in the platform's byte order, and lets callers read or set
 * the stream position.
 */
using System;
using System.IO;
using System.Text;

internal class BinaryStreamWriter
{
  protected Stream Output;
  /// <summary>
  /// Holds only the bytes of the latest number written; each numeric Write replaces it, so nothing
  /// carries over between calls.
  /// </summary>
  protected byte[] Scratch;
  
  internal BinaryStreamWriter(Stream stream)
  {
    Output = stream;
  }

  // VersionRecord writes its stream through static WriteText/WriteInt32 under this class's name: the
  // length-prefixed, 4-byte padded string and the 32-bit number of BinaryHelper2.
  internal static void WriteText(Stream stream, string value) { BinaryHelper2.WriteString(stream, value); }
  internal static void WriteInt32(Stream stream, int value) { BinaryHelper2.WriteInt32(stream, value); }

  internal Stream BaseStream
  {
    get
    {
      return Output;
    }
  }
  internal void Write(byte[] data, int len)
  {
    Output.Write(data, 0, len); 
  }
  internal void Write(byte[] data, int offset, int len)
  {
    Output.Write(data, offset, len); 
  }
  internal void Write(byte[] data)
  {
    Output.Write(data, 0, data.Length); 
  }
  internal void Write(byte b)
  {
    Output.WriteByte(b); 
  }
  internal void Write(char data)
  {
    // A char is written as its two UTF-16 code-unit bytes, not as encoded text.
    Scratch = BitConverter.GetBytes(data);
    Write(Scratch); 
  }
  internal void Write(uint data)
  {
    Scratch = BitConverter.GetBytes(data);
    Write(Scratch); 
  }
  internal void Write(int data)
  {
    Scratch = BitConverter.GetBytes(data);
    Write(Scratch); 
  }
  internal void Write(ushort data)
  {
    Scratch = BitConverter.GetBytes(data);
    Write(Scratch); 
  }
  internal void Write(short data)
  {
    Scratch = BitConverter.GetBytes(data);
    Write(Scratch); 
  }
  internal void WriteInt16(int data)
  {
    // Only the low 16 bits of the int are kept, so 70000 is written as 4464 and 40000 as -25536.
    Scratch = BitConverter.GetBytes((short)data);
    Write(Scratch); 
  }
  internal void Write(double data)
  {
    Scratch = BitConverter.GetBytes(data);
    Write(Scratch);
  }

  internal long GetPosition()
  {
    return Output.Position;
  }

  internal void SetPosition(long data)
  {
    // Seeks from the start of the stream, so the stream must support seeking.
    Output.Seek(data, SeekOrigin.Begin);
  }

  internal void Flush()
  {
  }
}
