/*
 * Splits a byte range into chunks of at most maxRecordSize bytes, capped at 8224. Each chunk is
 * emitted as a four-byte header followed by the chunk data. The header is record type 0x3c and
 * then the chunk length, both as 16-bit values. Chunks go either to the wrapped BinaryWriter or
 * into a BiffDataRecord starting at a given position. The convenience methods only fill in the
 * length or size limit and delegate to the two Segment methods. Each returns the total bytes
 * produced, headers included.
 */
using System;
using System.IO;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class RecordWriter8
{
   private BinaryWriter writer;

   public RecordWriter8(BinaryWriter writer)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 11));
      }
      this.writer = writer;
   }

   public int WriteChunks(byte[] data, int offset)
   {
      if (data == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 3));
      }
      // Covers everything from offset to the end of the array.
      return this.WriteSegment(data, offset, data.Length - offset, 8224);
   }

   public int WriteRange(byte[] data, int offset, int length)
   {
      return this.WriteSegment(data, offset, length, 8224);
   }

   /// <summary>
   /// Arguments are checked in order: null, offset beyond the array, range beyond the array, then
   /// negative values and the size cap. A length of zero writes nothing and returns 0.
   /// </summary>
   public int WriteSegment(byte[] data, int offset, int length, int maxRecordSize)
   {
      if (data == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 15));
      }
      if ((data.Length < offset))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 15));
      }
      if ((data.Length < (offset + length)))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 15));
      }
      if ((offset < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 15));
      }
      if ((length < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 15));
      }
      if ((maxRecordSize < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 15));
      }
      if ((maxRecordSize > 8224))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 15));
      }
      int count = 0;
      int end = (offset + length);
      int index = offset;
      while ((index < end))
      {
         int size;
         // Example: length 20000 with max 8224 gives chunks of 8224, 8224 and 3552, and a return
         // of 20000 + 3 * 4 = 20012.
         if (((end - index) < maxRecordSize))
         {
            size = (end - index);
         }
         else
         {
            size = maxRecordSize;
         }
         // BinaryWriter writes ushort values little-endian, type first and size second.
         this.writer.Write((ushort) 0x3c);
         this.writer.Write((ushort) size);
         this.writer.Write(data, index, size);
         count += (size + 4);
         // Only the final chunk can be shorter than maxRecordSize, so stepping by the maximum ends
         // exactly at or past end.
         index += maxRecordSize;
      }
      return count;
   }

   public int WriteToBuffer(byte[] data, int offset, BiffDataRecord record, int position)
   {
      if (data == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 4));
      }
      return this.WriteSegmentToBuffer(data, offset, data.Length - offset, 8224, record, position);
   }

   public int WriteRangeToBuffer(byte[] data, int offset, int length, BiffDataRecord record, int position)
   {
      return this.WriteSegmentToBuffer(data, offset, length, 8224, record, position);
   }

   public int WriteSegmentToBuffer(byte[] data, int offset, int length, int maxRecordSize, BiffDataRecord record, int position)
   {
      if (data == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((data.Length < offset))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((data.Length < (offset + length)))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((offset < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((length < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((maxRecordSize < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((maxRecordSize > 8224))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      if ((record == null))
      {
         throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 10));
      }
      // The position is the byte offset inside the record where the first chunk header goes.
      if ((position < 0))
      {
         throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 10));
      }
      int num = 0;
      int end = (offset + length);
      int index = offset;
      // Saves the record's AutoGrowData setting and turns it on for the writes. The caller's
      // setting is restored after the loop.
      bool autoGrowData = record.AutoGrowData;
      record.AutoGrowData = true;
      while ((index < end))
      {
         int size;
         if (((end - index) < maxRecordSize))
         {
            size = (end - index);
         }
         else
         {
            size = maxRecordSize;
         }
         record.WriteAt(position, (ushort) 0x3c);
         record.WriteAt((position + 2), ((ushort) size));
         record.WriteAt((position + 4), data, index, size);
         num += (size + 4);
         // Keeps the chunks contiguous in the record. The caller's position is passed by value and
         // stays unchanged, so callers use the returned count to continue past the written bytes.
         position += (size + 4);
         index += maxRecordSize;
      }
      record.AutoGrowData = autoGrowData;
      return num;
   }
}
