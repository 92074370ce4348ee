/*
 * Gathers the parts of one shape entry: a property writer, an optional path writer, a style table,
 * a byte stream and raw byte chunks. It sizes these parts and serializes them into a caller's
 * buffer as one container header followed by child records. WriteObjects turns the layout's path
 * records into a point array (property 49477) and a segment array (property 49478), and
 * DecodePoints reads those two arrays back into shape records. WriteFill then turns the document's
 * fill settings into PathBuilder calls. The writers and the style table are created lazily on
 * first access, and WriteBlock writes GetDataSize's result into the container header before any
 * child.
 */
using System.Collections;
using System;
using System.Drawing;
internal class ShapeEncoder
{
private BinaryDocument document;
private RenderOptions options;
private ByteStream stream;
private ChunkWriter writer;
private StyleTable styles;
/// <summary>
/// Created by PathWriter and dropped by ResetPathWriter; it is only sized and written while azdy()
/// reports entries.
/// </summary>
private ChunkWriter pathWriter;
/// <summary>
/// Raw byte arrays that WriteBlock copies unchanged after the writers and that GetDataSize counts
/// by length alone.
/// </summary>
private ArrayList chunks;
#region Properties
internal BinaryDocument Document()
{
return document;
}
internal ArrayList Chunks()
{
if(chunks == null)
chunks = new ArrayList();
return chunks;
}
#endregion
#region Constructors
internal ShapeEncoder(BinaryDocument doc,RenderOptions renderOptions)
{
document = doc;
options = renderOptions;
// The stream is created here and never reassigned, so the stream != null checks in GetDataSize and
// WriteBlock pass for every encoder.
stream = new ByteStream(doc.fss(),1025,2560);
}
#endregion
#region Methods
/// <summary>
/// Merges each part the source has into this encoder through that part's own merge call. Chunks are
/// deep-copied and replace any existing list, but an empty source list leaves this encoder's chunks
/// untouched.
/// </summary>
internal void CopyFrom(ShapeEncoder source)
{
if(source.writer != null)
Writer().azdx(source.Writer());
if(source.pathWriter != null)
PathWriter().azdx(source.pathWriter);
if(source.styles != null)
Styles().foz(source.Styles());
if(source.stream != null)
ByteStreamAccess().angf(source.stream);
if(source.chunks != null)
if(source.chunks.Count > 0)
{
chunks = new ArrayList();
foreach(byte[] chunk in source.chunks)
{
byte[] t = new byte[chunk.Length];
Array.Copy(chunk,0,t,0,t.Length);
chunks.Add(t);
}
}
}
internal ChunkWriter Writer()
{
if(writer == null)
writer = new ChunkWriter(this);
return writer;
}
internal ChunkWriter GetPathWriter()
{
return pathWriter;
}
internal void ResetPathWriter()
{
pathWriter = null;
}
internal ChunkWriter PathWriter()
{
if(pathWriter == null)
pathWriter = new ChunkWriter(this);
return pathWriter;
}
internal RenderOptions Options()
{
return options;
}
internal StyleTable Styles()
{
if(styles == null)
styles = new StyleTable(this);
return styles;
}
internal void SetStyles(StyleTable table)
{
styles = table;
}
internal ByteStream ByteStreamAccess()
{
return stream;
}
/// <summary>
/// Every present part adds its payload plus an 8-byte header. The fsc() case adds 24, which is the
/// 8-byte header plus the 16-byte bounds that WriteBlock writes. For example, a stream payload of
/// 8, a writer payload of 30 and fsc() true give 16 + 38 + 24 = 78 before styles and chunks.
/// </summary>
internal int GetDataSize()
{
int length = 0;
if(stream != null)
length += (int)ByteStreamAccess().ango() + 8;
if(!document.fsf())
length += Styles().fpb() + 8;
if(writer != null)
length += Writer().azea() + 8;
// Uses the same azdy() > 0 test as WriteBlock, so an empty path writer is neither counted nor
// written.
if(pathWriter != null)
if(pathWriter.azdy() > 0)
{
length += pathWriter.azea() + 8;
}
if(document.fsc())
length = length + 24;
if(document.fri())
length = length + 8;
if(chunks != null)
{
foreach(byte[] b in chunks)
length += (int)b.Length;
}
return length;
}
/// <summary>
/// Returns null when there is no segment array. The point array has a 6-byte header with the count
/// in its first two bytes. When bytes 4 and 5 are 240 and 255, each point is two 16-bit values (4
/// bytes); otherwise it is two 32-bit values (8 bytes). For example, three half-size points sit at
/// offsets 6, 10 and 14.
/// </summary>
internal ArrayList DecodePoints()
{
ChunkSource element = (ChunkSource)Writer().azeb(49477);
ChunkSource element2 = (ChunkSource)Writer().azeb(49478);
if(element2 == null)
return null;
ArrayList shapes = new ArrayList();
ArrayList points = new ArrayList();
byte[] data;
if(element != null)
{
data = (byte[])element.izv();
int pointCount = BitConverter.ToUInt16(data,0);
bool halfSize = false;
if(data[4] == 240 && data[5] == 255)
halfSize = true;
int offset = 6;
for(int i = 0; i < pointCount; i++)
{
if(halfSize)
{
points.Add(new Point(BitConverter.ToInt16(data,offset),BitConverter.ToInt16(data,offset+2)));
offset += 4;
}
else
{
points.Add(new Point(BitConverter.ToInt32(data,offset),BitConverter.ToInt32(data,offset+4)));
offset += 8;
}
}
}
data = (byte[])element2.izv();
int segmentCount = BitConverter.ToUInt16(data,0);
int index = 6;
int pointIndex = 0;
ShapeRecord record = new ShapeRecord();
// Each segment is two little-endian bytes: the kind in the top 3 bits and a count in the low 13.
// For example, the bytes 3 and 0x20 give kind code (0x20&224)>>5 = 1 and count ((0x20&31)<<8)+3 =
// 3.
for(int i = 0; i < segmentCount; i++)
{
PartKind kind = ErrorFactory.xme((data[index+1]&224)>>5);
if(kind != PartKind.Invalid)
{
int partCount = ((data[index+1]&31)<<8)+data[index];
ShapePart part;
switch(kind)
{
case PartKind.LineTo:
for(int j = 0; j < partCount; j++)
{
if(pointIndex+1 > points.Count-1)
{
shapes.Clear();
break;
}
part = new ShapePart(PartKind.LineTo);
// pointIndex advances only once, so each part's end point becomes the next part's start. With
// points P0, P1, P2, two LineTo parts become (P0,P1) and (P1,P2).
part.pye().Add(points[pointIndex++]);
part.pye().Add(points[pointIndex]);
record.aiyx(part);
}
break;
case PartKind.CurveTo:
for(int j = 0; j < partCount; j++)
{
if(pointIndex+3 > points.Count-1)
{
shapes.Clear();
break;
}
part = new ShapePart(PartKind.CurveTo);
part.pye().Add(points[pointIndex++]);
part.pye().Add(points[pointIndex++]);
part.pye().Add(points[pointIndex++]);
part.pye().Add(points[pointIndex]);
record.aiyx(part);
}
break;
case PartKind.MoveTo:
part = new ShapePart(PartKind.MoveTo);
part.pye().Add(points[pointIndex]);
record.aiyx(part);
break;
case PartKind.Close:
part = new ShapePart(PartKind.Close);
record.aiyx(part);
break;
case PartKind.End:
part = new ShapePart(PartKind.End);
record.aiyx(part);
// Steps past the figure's last point so that the next MoveTo reads a fresh point.
pointIndex++;
shapes.Add(record);
record = new ShapeRecord();
break;
case PartKind.Escape:
{
// These codes come from the 0,170 and 0,171 pairs that WriteObjects writes after a MoveTo. The
// byte 170 gives kind (170&224)>>5 = 5 and 170&31 = 10, and 171 gives 11.
int escape = data[index+1]&31;
if(escape == 10)
{
record.aiyr = FillMode.None;
record.aiyq = false;
}
else if(escape == 11)
{
record.aiys = false;
record.aiyq = false;
}
break;
}
}
}
// Every entry, escapes included, takes exactly two bytes.
index += 2;
}
return shapes;
}
/// <summary>
/// Only runs when fst() is 0 and the layout has records. It writes properties 320 to 324 first,
/// then the point array, then the segment array. WriteFill runs in every case.
/// </summary>
internal void WriteObjects()
{
if((int)document.fst() == 0)
{
Layout layout = document.fvu();
ArrayList records = layout.sxd();
if(records != null && records.Count > 0)
{
layout.sxg();
Writer().azdx(320,CommandKind.Simple,0);
Writer().azdx(321,CommandKind.Simple,0);
Writer().azdx(322,CommandKind.Simple,(int)layout.sxb);
Writer().azdx(323,CommandKind.Simple,(int)layout.sxa);
Writer().azdx(324,CommandKind.Simple,4);
// Collects only points that are not shared with a previous part: a LineTo's end, a CurveTo's last
// three points, and a MoveTo only when it opens the record. DecodePoints rebuilds the shared start
// points from these.
ArrayList points = new ArrayList();
for(int i = 0; i < records.Count; i++)
{
ShapeRecord record = (ShapeRecord)records[i];
for(int j = 0; j < record.aiyw().Count; j++)
{
ShapePart part = (ShapePart)record.aiyw()[j];
switch(part.pyd())
{
case PartKind.LineTo:
points.Add((Point)part.pye()[1]);
break;
case PartKind.CurveTo:
points.Add((Point)part.pye()[1]);
points.Add((Point)part.pye()[2]);
points.Add((Point)part.pye()[3]);
break;
case PartKind.MoveTo:
if(j == 0)
points.Add((Point)part.pye()[0]);
break;
}
}
}
byte[] data;
int position;
if(points.Count > 0)
{
// For example, three points with sxc set need 4*3+6 = 18 bytes.
if(layout.sxc)
data = new byte[4*points.Count+6];
else
data = new byte[8*points.Count+6];
// The count is written twice, as the low two bytes of the int.
Array.Copy(BitConverter.GetBytes(points.Count),0,data,0,2);
Array.Copy(BitConverter.GetBytes(points.Count),0,data,2,2);
if(layout.sxc)
{
data[4] = 240;
data[5] = 255;
}
else
{
Array.Copy(BitConverter.GetBytes(8),0,data,4,2);
}
position = 6;
for(int i = 0; i < points.Count; i++)
{
Point point = (Point)points[i];
if(layout.sxc)
{
Array.Copy(BitConverter.GetBytes(point.X),0,data,position,2);
Array.Copy(BitConverter.GetBytes(point.Y),0,data,position+2,2);
position += 4;
}
else
{
Array.Copy(BitConverter.GetBytes(point.X),0,data,position,4);
Array.Copy(BitConverter.GetBytes(point.Y),0,data,position+4,4);
position += 8;
}
}
Writer().azdx(49477,CommandKind.Complex,data);
}
// sxf() is the segment array size in bytes, escape pairs included, so halving it gives the entry
// count. The header's element size is 2.
data = new byte[layout.sxf()+6];
int segmentCount = layout.sxf()/2;
Array.Copy(BitConverter.GetBytes(segmentCount),0,data,0,2);
Array.Copy(BitConverter.GetBytes(segmentCount),0,data,2,2);
Array.Copy(BitConverter.GetBytes(2),0,data,4,2);
position = 6;
for(int i = 0; i < records.Count; i++)
{
ShapeRecord record = (ShapeRecord)records[i];
for(int j = 0; j < record.aiyw().Count; j++)
{
ShapePart part = (ShapePart)record.aiyw()[j];
int pointCount = 0;
int kindCode = ErrorFactory.xme(part.pyd());
switch(part.pyd())
{
case PartKind.LineTo:
case PartKind.CurveTo:
case PartKind.Close:
pointCount = 1;
break;
}
// Puts the kind code in the top 3 bits and the count in the low 13. LineTo, CurveTo and Close
// carry a count of 1, and other kinds carry 0. For example, kind code 1 with count 1 is 8193,
// written as bytes 1 and 0x20.
Array.Copy(BitConverter.GetBytes((kindCode<<13)+pointCount),0,data,position,2);
position += 2;
if(part.pyd() == PartKind.MoveTo)
{
if(record.aiyr == FillMode.None)
{
data[position++] = 0;
data[position++] = 170;
}
if(!record.aiys)
{
data[position++] = 0;
data[position++] = 171;
}
}
}
}
Writer().azdx(49478,CommandKind.Complex,data);
}
}
WriteFill();
}
/// <summary>
/// Written before any fill output, so every non-null fill source carries these two properties.
/// </summary>
private void WriteDefaults()
{
Writer().azdx(384, 0x1BF);
Writer().azdx(385, CommandKind.Simple, 134217793);
}
/// <summary>
/// Returns without writing anything, defaults included, when there is no fill source. Each fill
/// kind has its own branch and returns after its builder calls; gradients are handled last.
/// </summary>
private void WriteFill()
{
FillSource source = document.frb();
if(source == null)
return;
WriteDefaults();
PathBuilder builder = document.fra();
SegmentKind kind = source.azul();
if(kind == SegmentKind.Automatic)
{
// An Automatic fill only sets a solid color when both fqo() and artt are present; the color is
// resolved against fry().srs().
if(document.fqo() != null && document.fqo().artt != null)
{
builder.ivp(StyleCode.Solid);
builder.ivr(document.fqo().artt.artx.gxt(document.fry().srs()));
}
return;
}
if(kind == SegmentKind.None)
{
Writer().azdx(447,CommandKind.Simple,1048576);
return;
}
if(kind == SegmentKind.Solid)
{
builder.ivp(StyleCode.Solid);
builder.ivr(source.azum().aszm());
builder.ivr(source.azum().aszn());
return;
}
if(kind == SegmentKind.Pattern)
{
byte[] pattern = PathBuilder.ivp(source.azut().aafe());
// When the pattern has no byte form, only the defaults remain written.
if(pattern == null)
return;
builder.ivp(StyleCode.Pattern);
builder.ivu(pattern);
builder.ivr(source.azut().aafi());
builder.ivr(source.azut().aafl());
builder.ivp(source.azut().aaff());
// Inverts the value, so 0.25 is passed as 0.75.
builder.ivz(1.0 - source.azut().aafm());
return;
}
if(kind == SegmentKind.Texture)
{
Brush2 brush = source.azus();
if(brush.afgn() == BrushKind.Picture)
builder.ivp(StyleCode.Picture);
else
builder.ivp(StyleCode.Texture);
if(brush.afgj() != null)
builder.ivu(brush.afgj().apfj());
builder.ivr(brush.afgv());
return;
}
if(kind != SegmentKind.Gradient)
return;
Descriptor gradient = source.azur();
byte[] colors = null;
if(gradient.tkj() == Alignment3.MultiColor)
{
// Builds the color table: a 6-byte header with the stop count written twice and 8 in byte 4, then
// 8 bytes per stop. RGB fills the first three bytes, byte 3 stays zero, and the position is stored
// as 16.16 fixed point of mbj()/100. For example, 150 gives whole part 1 and fraction 32768.
if(gradient.tkk() == DataTag.Custom)
{
PointList stops = gradient.tjy();
colors = new byte[stops.Count*8+6];
Array.Copy(BitConverter.GetBytes((ushort)stops.Count),0,colors,0,2);
Array.Copy(BitConverter.GetBytes((ushort)stops.Count),0,colors,2,2);
colors[4] = 8;
int offset = 6;
for(int i = 0; i < stops.Count; i++)
{
GradientStop stop = stops.aocf(i);
Color color = stop.mbh.gxt(document.fry().srs());
colors[offset] = color.R;
colors[offset+1] = color.G;
colors[offset+2] = color.B;
int whole = (int)(stop.mbj()/100.0);
Array.Copy(BitConverter.GetBytes((ushort)((stop.mbj()/100.0 - whole)*65536.0)),0,colors,offset+4,2);
Array.Copy(BitConverter.GetBytes((ushort)whole),0,colors,offset+6,2);
offset += 8;
}
}
else
{
// This can be null, in which case no color table is sent.
colors = PathBuilder.ivr(gradient.tkk());
}
}
if(colors != null)
builder.ivz(colors);
FillMode3 style = gradient.tkm();
if(style == FillMode3.FromCenter)
builder.ivp(StyleCode.ShadeShape);
else if(style == FillMode3.FromCorner)
builder.ivp(StyleCode.ShadeCenter);
else
builder.ivp(StyleCode.ShadeScale);
if(gradient.tkj() == Alignment3.OneColor || gradient.tkj() == Alignment3.TwoColor)
builder.ivr(gradient.tkh());
switch(gradient.tkj())
{
case Alignment3.OneColor:
{
byte[] focus = EncodeFocus(gradient.tki());
// Packs the focus into one int. For example, 0.25 encodes as [1,128], giving 268435456 + 128*65536
// + 1*256 + 240 = 276824560.
int value = 268435456 + (focus[1]<<16) + (focus[0]<<8) + 240;
builder.ivx(value);
break;
}
case Alignment3.TwoColor:
builder.ivp(gradient.tjx());
break;
}
// Only these three styles write an angle; all other styles write none.
switch(style)
{
case FillMode3.DiagonalUp:
builder.ivr(-45f);
break;
case FillMode3.DiagonalDown:
builder.ivr(-135f);
break;
case FillMode3.Vertical:
builder.ivr(90f);
break;
}
// The variant picks one of three float arguments. Under Horizontal with MultiColor, variants 3 and
// 4 swap their arguments compared with the other cases.
int variant = gradient.tkl();
switch(style)
{
case FillMode3.DiagonalUp:
switch(variant)
{
case 2:
builder.ivp(1f);
break;
case 3:
builder.ivp(42949672f);
break;
case 4:
builder.ivp(0.5f);
break;
}
break;
case FillMode3.FromCorner:
builder.ivp(1f);
break;
case FillMode3.Horizontal:
if(gradient.tkj() == Alignment3.MultiColor)
{
switch(variant)
{
case 1:
builder.ivp(1f);
break;
case 3:
builder.ivp(0.5f);
break;
case 4:
builder.ivp(42949672f);
break;
}
}
else
{
switch(variant)
{
case 1:
builder.ivp(1f);
break;
case 3:
builder.ivp(42949672f);
break;
case 4:
builder.ivp(0.5f);
break;
}
}
break;
default:
switch(variant)
{
case 1:
builder.ivp(1f);
break;
case 3:
builder.ivp(42949672f);
break;
case 4:
builder.ivp(0.5f);
break;
}
break;
}
// FromCenter sets all four values to 32768, which is 0.5 in 16.16. FromCorner uses 65536 according
// to the variant: 2 sets ivz and iwi, 3 sets iwg and iwk, 4 sets all four, and 1 sets none.
if(style == FillMode3.FromCenter)
builder.ivz(32768);
else if(style == FillMode3.FromCorner && (variant == 2 || variant == 4))
builder.ivz(65536);
if(style == FillMode3.FromCenter)
builder.iwg(32768);
else if(style == FillMode3.FromCorner && (variant == 3 || variant == 4))
builder.iwg(65536);
if(style == FillMode3.FromCenter)
builder.iwi(32768);
else if(style == FillMode3.FromCorner && (variant == 2 || variant == 4))
builder.iwi(65536);
if(style == FillMode3.FromCenter)
builder.iwk(32768);
else if(style == FillMode3.FromCorner && (variant == 3 || variant == 4))
builder.iwk(65536);
switch(gradient.tkj())
{
case Alignment3.OneColor:
builder.ivp(1073741835);
break;
case Alignment3.MultiColor:
builder.ivp(0);
break;
case Alignment3.TwoColor:
builder.ivp(1073741827);
break;
}
}
/// <summary>
/// Encodes a value as a side byte plus a distance byte. Below 0.5 it gives [1, value*512], exactly
/// 0.5 gives [1,255], and above 0.5 it gives [2,(1-value)*512]. For example, 0.75 gives [2,128].
/// </summary>
private byte[] EncodeFocus(double value)
{
byte[] array = new byte[2];
if(value < 0.5)
{
array[0] = 1;
array[1] = (byte)(value * 512.0);
}
else if(value == 0.5)
{
array[0] = 1;
array[1] = 255;
}
else
{
array[0] = 2;
array[1] = (byte)((1.0 - value) * 512.0);
}
return array;
}
/// <summary>
/// Writes the container header with GetDataSize's result, then the optional bounds child, the
/// stream child, both writers and the raw chunks, in that order. It returns the offset just past
/// the last byte written, not a byte count.
/// </summary>
internal int WriteBlock(byte[] buffer,int offset,Extent extent)
{
buffer[offset] = 0xF;
buffer[offset+2] = 4;
buffer[offset+3] =0xF0;
Array.Copy (BitConverter.GetBytes (GetDataSize()),0, buffer, offset+4, 4);
offset += 8;
ushort num = 0;
if(document.fsc())
{
buffer[offset] = 1;
buffer[offset+2] = 9;
buffer[offset+3] = 0xF0;
buffer[offset+4] = 16;
offset += 8;
Array.Copy (BitConverter.GetBytes (extent.acfc), 0, buffer, offset, 4);
Array.Copy (BitConverter.GetBytes (extent.acfe), 0, buffer, offset+4, 4);
// Right and bottom are stored as edges. For example, acfc 10 and acfd 100 give 110.
Array.Copy (BitConverter.GetBytes ((extent.acfd + extent.acfc)), 0, buffer, offset+8, 4);
Array.Copy (BitConverter.GetBytes ((extent.acff + extent.acfe)), 0, buffer, offset+12, 4);
offset += 16;
}
if(stream != null)
{
num |= 2;
// The low 4 bits hold 2, and angf() fills the upper 12 bits of the 16-bit first word.
num |= (ushort)(ByteStreamAccess().angf() << 4);
Array.Copy (BitConverter.GetBytes (num), 0, buffer, offset, 2);
buffer[offset+2] = 10;
buffer[offset+3] = 0xF0;
buffer[offset+4] =8;
offset += 8;
Array.Copy (BitConverter.GetBytes (ByteStreamAccess().angg()), 0, buffer, offset, 4);
Array.Copy (BitConverter.GetBytes (ByteStreamAccess().angi()), 0, buffer, offset+4, 4);
offset += 8;
}
if(writer != null)
offset += Writer().azdx(document,buffer,offset,false);
if(pathWriter != null)
{
if(pathWriter.azdy() > 0)
offset += pathWriter.azdx(document,buffer,offset,true);
}
if(chunks != null)
{
foreach(byte[] b in chunks)
{
Array.Copy (b,0, buffer,offset,b.Length);
offset += (int)b.Length;
}
}
return offset;
}
#endregion
}
