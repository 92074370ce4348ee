/*
 * Reads text from a stream as an ordered list of segments: a segment with null Chars passes stream
 * characters through, and one with Chars supplies in-memory characters instead. SegmentTable edits
 * that list by splitting and trimming offset-sorted entries, and ToArray hands the segments to the
 * reader. The reader moves forward only. It skips stream text that falls between pass-through
 * segments. Single-character reads go through a buffer that points either at readBuffer or at a
 * segment's own array.
 */
using System;
using System.Collections;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SegmentTextReader : TextReader
{
 internal class Segment
 {
  public int Start;
  public int End;
  public readonly char[] Chars;

  internal Segment(int start, int end, char[] chars)
  {
   Start = start;
   End = end;
   Chars = chars;
  }

  public int Length()
  {
   return End - Start;
  }
 }

 internal class SegmentTable 
 {
  private ArrayList entries;

  public SegmentTable()
  {
   entries = new ArrayList(16);
   // The table starts as one pass-through segment covering the whole stream; IsDefault recognizes
   // exactly this state.
   entries.Add(new SegmentEntry(0, new Segment(0, int.MaxValue, null)));
  }

  /// <summary>
  /// Binary search for the last entry whose Offset is at most position. Example: offsets 0, 10, 20
  /// with position 15 set low to 1, then high to 2, and return 1.
  /// </summary>
  private int FindIndex(int position)
  {
   int low = 0;
   int high = entries.Count;
   while (high - low > 1)
   {
    int middle = low + high >> 1;
    SegmentEntry entry = (SegmentEntry)entries[middle];
    if (position < entry.Offset)
    {
     high = middle;
    }
    else
    { low = middle; }
   }
   return low;
  }
		
  /// <summary>
  /// Removes the range from start to start+length. The entry holding start is cut at start, and
  /// entries wholly inside the range are dropped. The following entry is moved to begin at end, and
  /// if none follows, a pass-through segment from end is appended.
  /// </summary>
  public void Delete(int start, int length)
  {
   int first = FindIndex(start);
   int end = start + length;
   int last = FindIndex(start + length);
   SegmentEntry entry = (SegmentEntry)entries[first];
   // A start before the found entry's offset is clamped, and length shrinks by the same amount.
   if (start < entry.Offset)
   {
    length -= entry.Offset - start;
    start = entry.Offset;
    if (length < 0)
    { return; }
   }
   // When start lies inside this entry, the entry stays but its segment End is lowered to start,
   // so removal begins with the next entry.
   if (start > entry.Offset)
   {
    if (entry.Segment.End > start)
    { entry.Segment.End = start; }
    first++;
   }
   if (last > first)
   {
    entries.RemoveRange(first, last - first);
   }
   if (first == entries.Count)
   {
    entries.Add(new SegmentEntry(end, new Segment(end, int.MaxValue, null)));
    return;
   }
   SegmentEntry next = (SegmentEntry)entries[first];
   // Shift is how far end reaches into the next entry; moving its offset and Start by that much
   // drops the deleted prefix. Example: offset 20, Start 20, end 25 give shift 5, so it begins at
   // 25.
   int shift = end - next.Offset;
   if (shift > 0)
   {
    next.Offset = end;
    next.Segment.Start += shift;
   }
  }

  public void AddSegment(char[] chars, int position)
  {
   InsertSegment(chars, 0, chars.Length, position);
  }

  /// <summary>
  /// Inserts the characters at the given stream position, splitting the segment there if necessary.
  /// </summary>
  /// <param name="chars"> characters to insert.</param>
  /// <param name="start"> first index of the characters to use.</param>
  /// <param name="end"> index after the last character to use.</param>
  /// <param name="position"> stream position at which the characters are inserted.</param>
  public void InsertSegment(char[] chars, int start, int end, int position)
  {
   // A position strictly inside an entry splits it: a tail sharing the same Chars starts at
   // position, and the original ends there. Example: offset 10, Start 10, End 30, position 15 give
   // 10..15, the new segment, then 15..30.
   int index = FindIndex(position);
		  
   SegmentEntry entry = (SegmentEntry)entries[index];
   if (position > entry.Offset)
   {
    if (position < entry.Offset + entry.Segment.Length())
    {
     Segment segment = entry.Segment;
     SegmentEntry tail = new SegmentEntry(position, new Segment(segment.Start + position - entry.Offset, segment.End, segment.Chars));
     segment.End = segment.Start + position - entry.Offset;
     entries.Insert(index + 1, tail);
    }
    index++;
   }
   // At an entry's exact offset the new segment goes ahead of it.
   entries.Insert(index, new SegmentEntry(position, new Segment(start, end, chars)));
  }

  internal Segment[] ToArray()
  {
   // The array holds the same Segment objects, so later edits to the table change them too.
   Segment[] result = new Segment[entries.Count];
   for (int i = 0; i < result.Length;i++)
   { result[i] = ((SegmentEntry)entries[i]).Segment;}
   return result;
  }

  public bool IsDefault()
  {
   if (entries.Count != 1)
   { return false; }
   Segment segment = ((SegmentEntry)entries[0]).Segment;
   return segment.Start == 0 && segment.End == int.MaxValue && segment.Chars == null;
  }

  internal class SegmentEntry 
  {
   internal int Offset;
   internal Segment Segment;
   public SegmentEntry(int offset, Segment segment)
   {
    Offset = offset;
    Segment = segment;
   }
  }
 }

 private const int BufferSize = 1024;
 private System.IO.TextReader reader;
 private Segment[] segments;
 /// <summary>
 /// Count of characters returned to callers, reported by Position.
 /// </summary>
 private int position;
 private char[] buffer;
 private int bufferPos;
 private int bufferEnd;
 private int segmentIndex;
 /// <summary>
 /// Read position within the current segment, in the same units as its Start and End.
 /// </summary>
 private int segmentOffset;
 /// <summary>
 /// Characters consumed from the underlying reader so far.
 /// </summary>
 private int streamPosition;
 private char[] readBuffer = new char[1024];

 public SegmentTextReader(System.IO.Stream stream)
 {
  // The second argument lets StreamReader detect the encoding from a byte order mark.
  StreamReader streamReader = new StreamReader(stream, true);
  
  Segment[] all = new Segment[1];
		
	all[0]=new Segment(0, int.MaxValue, null);
  Initialize(streamReader, all);
 }

 public SegmentTextReader(System.IO.Stream stream, SegmentTable table)
 {
  Initialize(new StreamReader(stream, true), table.ToArray());
 }

 /// <summary>
 /// If the first pass-through segment starts past zero, the stream text before it is read and
 /// discarded. A stream that ends early sets segmentIndex past the last segment, so reads return
 /// end of input.
 /// </summary>
 private void Initialize(System.IO.TextReader textReader, Segment[] parts)
 {
  reader = textReader;
  segments = parts;
  bufferPos = bufferEnd;
  streamPosition = 0;
  Segment first = segments[0];
  if (first.Chars == null && first.Start > streamPosition)
  {
   int remaining = first.Start - streamPosition;
   while (remaining > 0)
   {
    int count = reader.Read(readBuffer, 0, System.Math.Min(1024, remaining));
    if (count == 0)
    {
     segmentIndex = segments.Length;
     break;
    }
    remaining -= count;
   }
   segmentOffset = streamPosition = first.Start;
  }
 }

 public override void Close()
 {
  reader.Close();
  base.Close();
 }

 public override int Peek()
 {
  if (bufferPos >= bufferEnd && !FillBuffer())
  { return -1; }
  return buffer[bufferPos];
 }

 public override int Read()
 {
  if (bufferPos >= bufferEnd && !FillBuffer())
  { return -1; }
  position++;
  return buffer[bufferPos++];
 }

 /// <summary>
 /// First drains the buffer, then copies straight from segments. In-memory characters are copied,
 /// and pass-through text is read directly into destination. A short read from the stream ends the
 /// call with the count so far.
 /// </summary>
 public override int Read(char[] destination, int index, int count)
 {
  if (bufferPos >= bufferEnd && !FillBuffer())
  { return 0; }

  int total = 0;
  int chunk = System.Math.Min(count, bufferEnd - bufferPos);
  int stop = bufferPos + chunk;
  while (bufferPos < stop)
  { destination[index++] = buffer[bufferPos++];}
  count -= chunk;
  position += chunk;
  total += chunk;
  while (count > 0)
  {
   if (!AdvanceSegment())
   { return total; }
   Segment segment = segments[segmentIndex];
   chunk = System.Math.Min(segment.End - segmentOffset, count);
   if (segment.Chars != null)
   {
    int x = 0;
    while (x < chunk)
	{
     destination[index + x] = segment.Chars[segmentOffset + x];
	 x++;
    }
    position += chunk;
    segmentOffset += chunk;
    total += chunk;
    count -= chunk;
    index += chunk;
   }
   else
   {
    int read = reader.Read(destination, index, chunk);
    streamPosition += read;
    position += read;
    segmentOffset += read;
    total += read;
    count -= read;
    index += read;
    if (read < chunk)
    { return total;}
   }
  }
  return total;
 }

 /// <summary>
 /// Refills only when the buffer is empty. For a pass-through segment it reads at most 1024
 /// characters, bounded by the segment's End. An in-memory segment's Chars become the buffer, and
 /// segmentOffset jumps to End.
 /// </summary>
 private bool FillBuffer()
 {
  if (bufferPos != bufferEnd)
  { return true; }
  if (!AdvanceSegment())
  { return false; }
  Segment segment = segments[segmentIndex];
  if (segment.Chars == null)
  {
   buffer = readBuffer;
   bufferPos = 0;
   int count = reader.Read(readBuffer, 0, System.Math.Min(1024, segment.End - segmentOffset));
   if (count == 0)
   {
    segmentIndex = segments.Length;
    bufferEnd = bufferPos;
    return false;
   }
   bufferEnd = bufferPos + count;
   segmentOffset += count;
   streamPosition += count;
  }
  else
  {
   buffer = segment.Chars;
   bufferPos = segment.Start + segmentOffset;
   bufferEnd = segment.End;
   segmentOffset = segment.End;
  }
  return true;
 }

 /// <summary>
 /// Returns true while the current segment has characters left. Otherwise it moves to the next
 /// segment and discards stream text up to that segment's Start, then empties the buffer.
 /// </summary>
 private bool AdvanceSegment()
 {
  if (segmentIndex >= segments.Length)
  { return false; }
  Segment segment = segments[segmentIndex];
  if (segmentOffset < segment.End)
  { return true; }
  segmentIndex++;
  if (segmentIndex >= segments.Length)
  { return false;}
  segment = segments[segmentIndex];
  segmentOffset = segment.Start;
  if (segment.Chars == null)
  {
   if (segment.Start > streamPosition)
   {
    int remaining = segment.Start - streamPosition;
    while (remaining > 0)
    {
     int count = reader.Read(readBuffer, 0, System.Math.Min(1024, remaining));
     if (count == 0)
     {
      segmentIndex = segments.Length;
      return false;
     }
     remaining -= count;
    }
    streamPosition = segment.Start;
   }
   else if (segment.Start < streamPosition)
   { throw new AppException(AnimationEffectCollection.b("", 7)); }
  }
  bufferEnd = bufferPos = 0;
  return true;
 }

 internal int Position()
 {
  return position;
 }
}
