/*
 * Reads and writes a binary archive made of an 8-byte header holding two uint sizes, then an index
 * block, then a payload that starts with the item count and continues with the packed entries. The
 * header and the payload are each run through block 0 of the key deriver, while the index block is
 * copied as is. The bytes of one item are sliced out of IndexData and transformed with the key
 * block for that item's index. Deserialize checks the header sizes, the remaining stream length
 * and the item count before it allocates.
 */
using System;
using System.IO;

internal partial class ResourceArchive
{
 public uint TotalSize;
 public uint PayloadSize;
 public byte[] IndexData;
 public uint ItemCount;
 public PackedEntry[] Items;

 /// <summary>
 /// Adds 8 header bytes, the index block and 4 bytes for the item count to the sum of the entries'
 /// own sizes; e.g. a 100-byte index and two 10-byte entries give 8+100+4+20=132.
 /// </summary>
 internal int ComputeSize() {
  int itemsSize = 0;
  for (int index = 0; index < Items.Length;) {
   itemsSize += Items[index].ᜀ();
   index++;
  }
  return (8 + IndexData.Length + 4 + itemsSize);
 }

 internal byte[] Serialize(KeyDeriver keyDeriver) {
  byte[] result = new byte[this.ComputeSize()];
  byte[] header = new byte[8];
  sprᩣ.ᜂ(header, 0, (int)TotalSize);
  sprᩣ.ᜂ(header, 4, (int)PayloadSize);
  // The header is encoded with block 0 and placed at offset 0, and the index block follows
  // unencoded at offset 8.
  ByteTransformer headerTransformer = keyDeriver.GetBlock(0);
  byte[] encodedHeader = headerTransformer.Transform(header);
  System.Array.Copy(encodedHeader, 0, result, 0, encodedHeader.Length);
  System.Array.Copy(this.IndexData, 0, result, 8, this.IndexData.Length);
  byte[] payload = new byte[PayloadSize];
  sprᩣ.ᜂ(payload, 0, (int)ItemCount);
  int index = 0;
  // Entries are written from offset 4, after the item count, and each one moves the offset forward
  // by its own size.
  int offset = 4;
  while (index < Items.Length) {
   Items[index].ᜀ(offset, payload);
   offset += Items[index].ᜀ();
   index++;
  }
  // The payload also uses block 0, the same block as the header.
  ByteTransformer payloadTransformer = keyDeriver.GetBlock(0);
  byte[] encodedPayload = payloadTransformer.Transform(payload);
  System.Array.Copy(encodedPayload, 0, result, 8 + this.IndexData.Length, encodedPayload.Length);
  return result;
 }

 public static ResourceArchive Deserialize(Stream stream, KeyDeriver keyDeriver)
 {
  ResourceArchive archive = new ResourceArchive();
  ByteTransformer headerTransformer = keyDeriver.GetBlock(0);
  byte[] encodedHeader = sprᩣ.ᜀ(stream, 8);
  byte[] header = headerTransformer.TransformBytes(encodedHeader);
  archive.TotalSize = BitConverter.ToUInt32(header, 0);
  archive.PayloadSize = BitConverter.ToUInt32(header, 4);
  // TotalSize counts the 8 header bytes plus the index block, so it must be at least 8; both
  // lengths must fit in an int because they size arrays.
  if (archive.TotalSize < 8 || archive.TotalSize - 8 > int.MaxValue || archive.PayloadSize > int.MaxValue)
   throw new InvalidDataException("Invalid archive header.");
  uint indexLength = archive.TotalSize - 8;
  // Truncation can be checked ahead of time only on seekable streams; e.g. an index of 100 bytes
  // and a payload of 50 bytes need 150 bytes left after the header.
  if (stream.CanSeek && (long)indexLength + archive.PayloadSize > stream.Length - stream.Position)
   throw new InvalidDataException("Archive is truncated.");
  archive.IndexData = sprᩣ.ᜀ(stream, (int)indexLength);
  ByteTransformer payloadTransformer = keyDeriver.GetBlock(0);
  byte[] encodedPayload = sprᩣ.ᜀ(stream, (int)archive.PayloadSize);
  byte[] payload = payloadTransformer.TransformBytes(encodedPayload);
  Stream payloadStream = new MemoryStream(payload);
  try
  {
   archive.ItemCount = (uint)sprᩣ.ᜁ(payloadStream);
   // A count above the number of bytes left in the payload is rejected before the entry array is
   // allocated.
   if (archive.ItemCount > payloadStream.Length - payloadStream.Position)
    throw new InvalidDataException("Invalid archive item count.");
   archive.Items = new PackedEntry[archive.ItemCount];
   int index = 0;
   while (index < archive.ItemCount) {
    PackedEntry entry = PackedEntry.ᜀ(payloadStream);
    archive.Items[index] = entry;
    index++;
   }

  }
  finally
  {
   // The memory stream is disposed even when an entry fails to parse.
   if (payloadStream != null)
    ((IDisposable)payloadStream).Dispose();
  }
  return archive;
 }

 public byte[] ReadItemData(KeyDeriver keyDeriver, int itemIndex) {
  PackedEntry entry = Items[itemIndex];
  // yix is measured from the start of the archive, so subtracting the 8 header bytes maps it into
  // IndexData; e.g. yix 20 with yiy 5 copies IndexData[12..16]. The bounds are checked in long.
  long start = (long)entry.yix - 8;
  long length = entry.yiy;
  if (start < 0 || length < 0 || start + length > this.IndexData.Length)
   throw new InvalidDataException("Invalid archive item bounds.");
  byte[] buffer = new byte[entry.yiy];
  System.Array.Copy(this.IndexData, entry.yix - 8, buffer, 0, entry.yiy);
  // Each item is transformed with the block that matches its own index, not with block 0.
  ByteTransformer transformer = keyDeriver.GetBlock(itemIndex);
  byte[] data = transformer.TransformBytes(buffer);
  return data;
 }
}
