/*
 * Holds one 16-byte record of four 32-bit fields (an unsigned id, then start, length and extent)
 * and copies it to or from a byte array through ByteHelper. ReadFrom and WriteTo use the same
 * offsets, 0, 4, 8 and 12, from the given position.
 */
using System;using System.Text;using System.Runtime.InteropServices;using Spire.License;
internal class EntryRecord2
{
uint id;
int start;
int length;
int extent;
public EntryRecord2(){}
public EntryRecord2(uint id,int start,int length,int extent)
{
this.id=id;
this.start=start;
this.length=length;
this.extent=extent;
}
[System.Runtime.CompilerServices.SpecialName]public uint Id()
{
return id;
}
[System.Runtime.CompilerServices.SpecialName]public int Start()
{
return start;
}
[System.Runtime.CompilerServices.SpecialName]public int Length()
{
return length;
}
[System.Runtime.CompilerServices.SpecialName]public int Extent()
{
return extent;
}
public void ReadFrom(byte[]buffer,int offset,int size)
{
// Reads bytes offset through offset+15, so the buffer must extend at least that far.
id=(uint)ByteHelper.ReadUInt32(buffer,offset);
start=ByteHelper.ReadInt32(buffer,offset+4);
length=ByteHelper.ReadInt32(buffer,offset+8);
extent=ByteHelper.ReadInt32(buffer,offset+12);
}
public void WriteTo(int offset,byte[]buffer)
{
ByteHelper.WriteUInt32(buffer,offset,id);
ByteHelper.WriteInt32(buffer,4+offset,start);
ByteHelper.WriteInt32(buffer,8+offset,length);
ByteHelper.WriteInt32(buffer,12+offset,extent);
}
}
