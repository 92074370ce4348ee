/*
 * Fills a 0x1AE record payload according to the kind of a sheet entry. WriteStringTable keeps the
 * main payload within 8224 bytes and moves any items that do not fit into SstString chunks.
 * WriteRecordsTo then emits the main record followed by those chunks, so one of the Write methods
 * must run first to fill fxh.
 */
using System;
using System.Collections;
using System.IO;
internal class SharedStringTableRecord:RecordBase
{
/// <summary>
/// Stays null unless WriteStringTable overflows; each element is an SstString chunk written after
/// the main record.
/// </summary>
ArrayList continueRecords;
 internal SharedStringTableRecord()
{
fxp(
0x1AE);
}
 internal void WriteCellRecord(SheetEntry entry,int index)
{
switch(entry.aoig())
{
case CellKind5.Jagged:
 // Payload is the index as two little-endian bytes, followed by the bytes 1 and 4.
 WriteUInt16Record((ushort)index);
break;
case CellKind5.Hyperlink:
 WriteEmptyRecord();
break;
case CellKind5.File:
case CellKind5.Unc:
WriteStringRecord(entry.aoiq());
break;
case CellKind5.URL:
WriteStringTable(entry.aoiq(),entry.aoij());
break;
}
}
 internal void WriteUInt16Record(ushort value)
{
fxl(4);fxh=new byte[4];
fxh[0]
=System.BitConverter.GetBytes(value)[0];fxh[1]=
System.BitConverter.GetBytes(value)[1];fxh[2]=
1;fxh[3]=4;
}
 internal void WriteEmptyRecord()
{
fxl(4);
fxh=new byte[4];
fxh[0]
=1;fxh[2]=
1;fxh[3]=
58;
}
 internal void WriteStringRecord(string text)
{
// Layout: bytes 0-1 zero, 2-3 the character count, 4 a flag that is 1 when the encoded byte count
// differs from the character count, then the text bytes.
byte[] textBytes=TextHelper2.bbio(text);
fxl((short)(5+textBytes.Length));fxh=new byte[
fxk()];
 Array.Copy(BitConverter.GetBytes(text.Length),0,fxh,2,2);
fxh[
4]=textBytes.Length!=text.Length?(byte)1:(byte)0;Array.Copy(
textBytes,0,fxh,5,textBytes.Length);
}
 /// <summary>
 /// Layout: item count at 0, text character count at 2, flag at 4, text bytes from 5, then for each
 /// item a 2-byte character count, a flag byte and its bytes.
 /// </summary>
 internal void WriteStringTable(string text,string[] items)
{
byte[] textBytes=TextHelper2.bbio(text);fxl((short)(5+
textBytes.Length));byte[][] itemBytes=new byte[items.Length][];
int index=-1;
for(int h=0;h<items.Length;h++)
{
itemBytes[h]=TextHelper2.bbio(items[h]);
// index marks the first item that does not fit; from then on no later item is added to the main
// payload length.
if(index==-1)
{
// An item with no encoded bytes still takes 3 bytes for its count and flag.
int itemSize=3+(itemBytes[h]==null?0:itemBytes[h].Length);
// Example: a 8200-byte payload plus a 30-byte item gives 8230 > 8224, so that item and every later
// one go to continuation chunks.
if(fxk()+itemSize>8224)
{
index=h;}
else
{
fxl((short)(fxk()+itemSize));
}
}
}
fxh=new byte[fxk()];
Array.Copy(BitConverter.GetBytes(
(ushort)items.Length),0,fxh,0,2);
Array.Copy(BitConverter.GetBytes((ushort)text.Length),0,fxh,2,2);
fxh[4]=textBytes.Length!=text.Length?(byte)1:(byte)0;
Array.Copy(textBytes,0,fxh,5,textBytes.Length);
int offset=5+textBytes.Length;
int count=index==-1?items.Length:index;
for(int h=0;h<count;h++)
{
Array.Copy(BitConverter.GetBytes((ushort)
items[h].Length),0,fxh,offset,2);
if(itemBytes[h]==null)
{
fxh[offset+2]=0;
offset+=3;
}else
{
fxh[offset+2]=items[h].Length!=itemBytes[h].Length
?(byte)1:   (byte)0;
Array.Copy(itemBytes[h],0,fxh,
offset+3,itemBytes[h].Length);
offset+=3+itemBytes[h].Length;
}
}
if(index!=-1)
{
int chunkSize=0;
continueRecords=new ArrayList();
// Item sizes accumulate until the next one would pass 8224. The items from index up to next-1 are
// then copied into a chunk, and the inner loop advances index to next.
for(int next=index;next<items.Length;next++)
{
int itemSize=3+(itemBytes[next]==null?0:itemBytes[next].Length);
if(chunkSize+itemSize>8224)
{
byte[] chunk=new byte[chunkSize];
offset=0;
for(;index<next;index++)
{
Array.Copy(BitConverter.GetBytes((ushort)items[index].Length),0,
chunk,offset,2);
if(itemBytes[index]==null)
{
chunk[offset+2]=0;
offset+=3;
}else
{
chunk[offset+2]=items[index].Length!=itemBytes[index].Length
?(byte)1:   (byte)0;
Array.Copy(itemBytes[index],0,chunk,offset+3,
itemBytes[index].Length);
offset+=3+itemBytes[index].Length;
}
}
SstString chunkRecord=new SstString();
chunkRecord.fxp(chunk);
continueRecords.Add(chunkRecord);
chunkSize=0;
}
chunkSize+=itemSize;
}
// Items left after the last full chunk go into one final chunk.
if(chunkSize != 0)
{
offset=0;
byte[] lastChunk=new byte[chunkSize];
for(;index<items.Length;index++)
{
Array.Copy(BitConverter.GetBytes((ushort)
items[index].Length),0,lastChunk,offset,2);
if(items[index]==null)
{
lastChunk[offset+2]=0;
offset+=3;
}else
{
lastChunk[offset+2]=items[index].Length!=itemBytes[index].Length
?(byte)1:   (byte)0;
Array.Copy(itemBytes[index],0,lastChunk,offset+3,
itemBytes[index].Length);
offset+=3+itemBytes[index].Length;
}
}
SstString lastRecord=new SstString();
lastRecord.fxp(lastChunk);
continueRecords.Add(lastRecord);
}
}
}
 /// <summary>
 /// Writes an uppercased path in one of three forms: a bare name, a drive path with ':' at position
 /// 1, or a path with backslash separators.
 /// </summary>
 internal void WriteFileLink(string path)
{
string upperPath=path.ToUpper();
string[] parts=upperPath.Split('\\');
if(parts.Length==1)
{
fxl((short)(7+parts[0].Length+9));fxh=new byte[fxk()];
ushort length=(ushort)(2+parts[0].Length);
Array.Copy(BitConverter.GetBytes(length),0,fxh,2,2);
Array.Copy(System.Text.Encoding.ASCII.GetBytes(parts[0]),
0,fxh,7,parts[0].Length);fxh[7+upperPath.Length
]=0x06;
string suffix="";Array.Copy(System.Text.Encoding.ASCII.GetBytes
(suffix),0,fxh,parts[0].Length+10,6);fxh[6]=8;
}else if(upperPath[1]==':')
{
upperPath=upperPath.Replace('\\','\u0003');
upperPath=upperPath[0]+upperPath.Substring(3);
fxl((short)(upperPath.Length+16));fxh=new byte[fxk()];
fxh[6]=1;
Array.Copy(BitConverter.GetBytes((ushort)(upperPath.Length+2)),0,fxh,2,2);
Array.Copy(System.Text.Encoding.ASCII.GetBytes(upperPath),0,fxh,
7,upperPath.Length);
int end=fxh.Length-9;
fxh[end]=0x06;string suffix="";
Array.Copy(System.Text.Encoding.ASCII.GetBytes(suffix),0,fxh,
end+3,6);
}else
{
fxl((short)(upperPath.Length+16));fxh=new byte[fxk()];
ushort length=(ushort)(2+upperPath.Length);
Array.Copy(BitConverter.GetBytes(length),0,fxh,2,2);
int position=7;
// Copies the parts with a 0x03 byte between them, so the byte count equals the path length.
for(int i=0;i<parts.Length;i++)
{
Array.Copy(System.Text.Encoding.ASCII.GetBytes(parts[i]),0,fxh,
position,parts[i].Length);position+=parts[i].Length;
if(i<parts.Length-1)
{
fxh[position]=0x03;position+=1;
}
}
fxh[6]=8;fxh[position]=0x06;string suffix="";
Array.Copy(System.Text.Encoding.ASCII.GetBytes(suffix),0,fxh,
position+3,6);
}
// All three forms set bytes 0 and 5 to 1.
fxh[0]=1;fxh[5]=1;
}
 /// <summary>
 /// Writes a 4-byte header (type from fxo, length from fxk), then the payload, then each
 /// continuation chunk in order.
 /// </summary>
 internal void WriteRecordsTo(RecordWriter5 writer)
{
byte[] buffer=null;
buffer=new byte[fxh.Length+4];
Array.Copy(BitConverter.GetBytes(fxo()),0,buffer,0,2);
Array.Copy(BitConverter.GetBytes(fxk()),0,buffer,2,2);
Array.Copy(fxh,0,buffer,4,fxh.Length);
writer.abps(buffer);
if(continueRecords!=null)
{
if(continueRecords.Count!=0)
{
for(int i=0;i<continueRecords.Count;i++)
{
SstString record=(SstString)continueRecords[i];
record.__n5feceb66ffc86f38d952786c(writer);
}
}
}
}
}
