/*
 * Fills a record buffer sized by fol() from a SheetSource: two bytes each from aorf, aorg and
 * aorh, then the aork() count.
 */
using System;

internal class ObjectHeaderRecord : PacketBase
{
  internal ObjectHeaderRecord(SheetSource source)
  {
    foq((short) 246);
    fom(8);
    foi = new byte[(int) fol()];
    Array.Copy((Array) BitConverter.GetBytes(source.aorf), 0, (Array) foi, 0, 2);
    Array.Copy((Array) BitConverter.GetBytes(source.aorg), 0, (Array) foi, 2, 2);
    Array.Copy((Array) BitConverter.GetBytes(source.aorh), 0, (Array) foi, 4, 2);
    if (source.aorj() == null)
      return;
    // Only reached when aorj() is non-null; otherwise bytes 6 and 7 stay zero.
    Array.Copy((Array) BitConverter.GetBytes((ushort) source.aork().Count), 0, (Array) foi, 6, 2);
  }
}
