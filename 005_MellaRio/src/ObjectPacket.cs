/// <summary>
/// Builds the byte payload of a type-64 packet from a CellRange6: a 32-bit flags word packed from
/// the range's enums and booleans, then its screen regions, four strings and two length-prefixed
/// byte blocks. Serialize sizes the buffer in a first pass and then writes at running offsets, so
/// both passes must reserve the same bytes.
/// </summary>
internal class ObjectPacket : TaggedPayload
{
 internal ObjectPacket()
 {
  typeCode = 64;
 }

 internal void Serialize(CellRange6 range)
 {
  // The base of 20 covers the 4-byte flags word plus 16 more fixed bytes. The region block takes
  // 16 bytes per region plus 4, and each non-null string adds two bytes per character. Example:
  // two regions, name "AB", the other strings null and both blocks null gives 20+36+4+8+8 = 76.
  int a = 20;
  a += range.GetRegions().Count * 16 + 4;
  if (range.GetName() != null)
  {
   a += range.GetName().Length * 2;
  }
  if (range.GetDescription() != null)
  {
   a += range.GetDescription().Length * 2;
  }
  if (range.GetCategory() != null)
  {
   a += range.GetCategory().Length * 2;
  }
  if (range.GetComment() != null)
  {
   a += range.GetComment().Length * 2;
  }

  byte[] b = range.GetPrimaryData();
  // A null block still reserves 8 bytes, and a present block takes its length plus 8.
  if (b == null)
  {
   a += 8;
  }
  else
  {
   a += b.Length + 4 + 4;
  }

  byte[] c = range.GetSecondaryData();
  if (c == null)
  {
   a += 8;
  }
  else
  {
   a += c.Length + 4 + 4;
  }

  payload = new byte[a];
  // Flags layout: fill style in bits 0-2, source kind in bits 4-5, hidden bit 8, disabled bit 9,
  // field kind from bit 10, locked bit 18, printed bit 19, data kind from bit 20. Example: Solid,
  // Internal, Text field and Number data give 1|32|1024|4194304 = 4195361.
  uint d = 0u;
  uint e;

  switch (range.GetFillStyle())
  {
   case FillStyle2.None:
    e = 0u;
    break;
   case FillStyle2.Solid:
    e = 1u;
    break;
   case FillStyle2.Pattern:
    e = 2u;
    break;
   case FillStyle2.Gradient:
    e = 3u;
    break;
   case FillStyle2.Texture:
    e = 4u;
    break;
   case FillStyle2.Picture:
    e = 5u;
    break;
   case FillStyle2.Background:
    e = 6u;
    break;
   case FillStyle2.Automatic:
    e = 7u;
    break;
   default:
    e = 0u;
    break;
  }
  d |= e;

  switch (range.GetSourceKind())
  {
   case SourceKind.Internal:
    e = 32u;
    break;
   case SourceKind.External:
    e = 0u;
    break;
   case SourceKind.Embedded:
    e = 16u;
    break;
   default:
    e = 0u;
    break;
  }
  d |= e;

  if (range.IsHidden())
  {
   d |= 256u;
  }
  // The sense is inverted: the bit is set when the range is not enabled.
  if (!range.IsEnabled())
  {
   d |= 512u;
  }

  switch (range.GetFieldKind())
  {
   case FieldKind2.None:
    e = 0u;
    break;
   case FieldKind2.Text:
    e = 1u;
    break;
   case FieldKind2.Number:
    e = 2u;
    break;
   default:
    e = 0u;
    break;
  }
  d |= e << 10;

  if (range.IsLocked())
  {
   d |= 262144u;
  }
  if (range.IsPrinted())
  {
   d |= 524288u;
  }

  switch (range.GetDataKind())
  {
   case DataKind.Empty:
    e = 0u;
    break;
   case DataKind.Text:
    e = 2u;
    break;
   case DataKind.Number:
    e = 4u;
    break;
   case DataKind.Date:
    e = 6u;
    break;
   case DataKind.Boolean:
    e = 5u;
    break;
   case DataKind.Error:
    e = 7u;
    break;
   case DataKind.Blank:
    e = 0u;
    break;
   case DataKind.Formula:
    e = 1u;
    break;
   case DataKind.Array:
    e = 3u;
    break;
   default:
    e = 0u;
    break;
  }
  d |= e << 20;

  // Flags sit at offset 0 in BitConverter's machine byte order and regions start at 4. The string
  // cursor g starts just past the region block, which spans count*16+4 bytes.
  System.Array.Copy(System.BitConverter.GetBytes(d), 0, payload, 0, 4);
  PacketSerializer.WriteScreenRegions(range.GetRegions(), payload, 4);
  int g = range.GetRegions().Count * 16 + 4 + 4;
  PacketSerializer.WriteString(payload, ref g, range.GetName());
  PacketSerializer.WriteString(payload, ref g, range.GetDescription());
  PacketSerializer.WriteString(payload, ref g, range.GetCategory());
  PacketSerializer.WriteString(payload, ref g, range.GetComment());

  // A null primary block leaves its 8 reserved bytes zero. Otherwise a 4-byte length and the bytes
  // are written, and 4 further bytes are skipped to match the size pass.
  if (b == null)
  {
   g += 8;
  }
  else
  {
   System.Array.Copy(System.BitConverter.GetBytes(b.Length), 0, payload, g, 4);
   g += 4;
   System.Array.Copy(b, 0, payload, g, b.Length);
   g += b.Length + 4;
  }

  // A null secondary block writes nothing, which leaves the final 8 bytes zero.
  if (c != null)
  {
   System.Array.Copy(System.BitConverter.GetBytes(c.Length), 0, payload, g, 4);
   g += 4;
   System.Array.Copy(c, 0, payload, g, c.Length);
  }
 }
}
