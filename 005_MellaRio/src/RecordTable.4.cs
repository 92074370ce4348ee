/*
 * Loads a table that maps integer codes to targets, either as groups of consecutive codes with
 * consecutive targets or as per-segment arrays with an extra value pool, and writes it back only
 * in the segment form. The constructor picks entries from a header list and hands each accepted
 * one to a reader. BuildIndex derives segment arrays from a RecordIndex. FindCells turns each
 * mapped code into a CellAddress.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

partial class RecordTable : RecordBase2
{
  internal RecordTable(RecordReader A_0)
  {
    recordIndex = new RecordIndex();
    int start = (int) A_0.ajkg().Position;
    if (A_0.ajkk() != 0)
      throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    int count = A_0.ajkk();
    for (int index = 0; index < count; ++index)
    {
      // These are kept for WriteData; each entry overwrites them, so the last one read wins.
      sectionType = A_0.ajkk();
      sectionKind = A_0.ajkk();
      int offset = A_0.ajkh();
      if (sectionType != 3 || (sectionKind != 1 && sectionKind != 10 && sectionKind != 0))
        continue;
      int position = (int) A_0.ajkg().Position;
      int target = start + offset;
      A_0.ajkg().Position = (long) target;
      int format = A_0.ajkk();
      if (format == 12)
      {
        A_0.ajkg().Position = (long) target;
        ReadGroupTable(A_0);
        return;
      }
      if (format == 4)
      {
        A_0.ajkg().Position = (long) target;
        ReadSegmentTable(A_0);
        // Unless this is the last entry, the scan resumes; the loop then needs a later accepted
        // entry that returns, or it reaches the throw.
        if (index >= count - 1)
          return;
        A_0.ajkg().Position = (long) position;
      }
    }
    throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
  }

  private void ReadSegmentTable(RecordReader A_0)
  {
    int num1 = (int) A_0.ajkg().Position;
    int num2 = A_0.ajkk();
    if (num2 != 4)
      throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    int num3 = A_0.ajkk();
    version = A_0.ajkk();
    blockSize = A_0.ajkk();
    powerOfTwoSize = A_0.ajkk();
    levelCount = A_0.ajkk();
    overflowCount = A_0.ajkk();
    // blockSize is twice the segment count, so a blockSize of 8 gives four values per array.
    int num4 = blockSize / 2;
    startValues = ReadValues(A_0, num4);
    // This value is dropped; WriteSegmentTable writes a zero in its place.
    A_0.ajkk();
    lowerBounds = ReadValues(A_0, num4);
    spanLengths = ReadSignedValues(A_0, num4);
    rangeOffsets = ReadValues(A_0, num4);
    // The pool fills the rest of the declared length at two position units per value: start 100,
    // length 54 and arrays ending at 148 leave 6 units, so 3 values, or 5 when the stream reaches
    // 158.
    int num5 = num1 + num3;
    int A_1 = num5 - (int) A_0.ajkg().Position;
    int num6 = A_1 / 2;
    if (num5 + 4 <= A_0.ajkg().Length)
      num6 += 2;
    if (num6 < 0)
      num6 = 0;
    extraValues = ReadValues(A_0, num6);
  }

  private void ReadGroupTable(RecordReader A_0)
  {
    A_0.ajkk();
    A_0.ajkk();
    A_0.ajkh();
    A_0.ajkh();
    int num2 = A_0.ajkh();
    recordIndex = new RecordIndex();
    // Codes in each group get consecutive targets: first 65, last 67 and target 10 map 65, 66 and
    // 67 to 10, 11 and 12.
    for (int group = 0; group < num2; ++group)
    {
      int num5 = A_0.ajkh();
      int num6 = A_0.ajkh();
      int num7 = A_0.ajkh();
      if (num5 > num6 || num5 < 0 || num7 < 0 || num6 > 0x10FFFF)
        throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
      for (int index = num5; index <= num6; ++index)
        recordIndex.acro(index, (object) num7++);
    }
    // This closing entry maps 65535 to 0, and BuildIndex also requires it last in its input.
    recordIndex.acro(65535, (object) 0);
  }

  internal CellRecordList FindCells(BlockSource A_0, string A_1)
  {
    CellRecordList cells = new CellRecordList();
    if (recordIndex != null && recordIndex.acro() > 0)
    {
      for (int index = 0; index < recordIndex.acro(); ++index)
      {
        int key = recordIndex.acrr(index);
        int value = (int) recordIndex.acro(index);
        TableEntry entry = A_0.asnd(value);
        CellAddress address = new CellAddress(key, value, entry.vnn, entry.vno);
        cells.avsy(address);
        if (address.jod() == 0)
          cells.avsz(address);
      }
    }
    int length = startValues.Length;
    for (int segment = 0; segment < length; ++segment)
    {
      for (int code = lowerBounds[segment]; code <= startValues[segment]; ++code)
      {
        int target;
        if (code == 65535)
        {
          target = 0;
        }
        else
        {
          int offset = rangeOffsets[segment];
          if (offset == 0)
          {
            // The signed span value is added with 16-bit wrap: code 10 with -20 gives 65526, and a
            // result of 65535 becomes 0.
            target = (code + spanLengths[segment]) & 65535;
            if (target == 65535)
              target = 0;
          }
          else if (offset == 65535)
          {
            target = 0;
          }
          else
          {
            // The pool index counts from this segment's slot in rangeOffsets: offset 8, segment 1
            // of 4 and code 2 past the lower bound give 4 + 2 - 4 + 1 = 3.
            int delta = code - lowerBounds[segment];
            int position = rangeOffsets[segment] / 2 + delta - length + segment;
            if (position < 0 || position >= extraValues.Length)
            {
              target = 0;
            }
            else
            {
              target = extraValues[position];
              if (target != 0)
                target = (target + spanLengths[segment]) & 65535;
            }
          }
        }
        TableEntry entry = A_0.asnd(target);
        int key = code;
        // When asnb is shorter than 255, codes above 61440 other than 65535 keep only their low 12
        // bits as key, so 61505 becomes 65, while the target still comes from the full code.
        if (A_0.asnb.Length < 255 && code > 61440 && code != 65535)
          key &= 4095;
        CellAddress address = new CellAddress(key, target, entry.vnn, entry.vno);
        cells.avsy(address);
        if (address.jod() == 0)
          cells.avsz(address);
      }
    }
    return cells;
  }

  internal void BuildIndex(RecordIndex A_0)
  {
    if (recordIndex != null && recordIndex.acro() > 0)
    {
      recordIndex = A_0;
      return;
    }
    int last = A_0.acro() - 1;
    if (A_0.acrr(last) != 65535)
      throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    if ((int) A_0.acro(last) != 0)
      throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    // Five entries give blockSize 10, powerOfTwoSize 2 << 2 = 8, levelCount 2 and overflowCount 10
    // - 8 = 2.
    int count = A_0.acro();
    blockSize = count * 2;
    powerOfTwoSize = 2 << (int) Math.Floor(Math.Log((double) count) / Math.Log(2.0));
    levelCount = (int) (Math.Log((double) powerOfTwoSize / 2.0) / Math.Log(2.0));
    overflowCount = 2 * count - powerOfTwoSize;
    startValues = new int[count];
    lowerBounds = new int[count];
    spanLengths = new int[count];
    rangeOffsets = new int[count];
    extraValues = new int[0];
    // Each entry becomes a one-code segment with a zero range offset, so FindCells adds the span
    // back: key 65 with value 3 stores -62, and (65 - 62) & 65535 is 3.
    for (int Index = 0; Index < A_0.acro(); ++Index)
    {
      int index = A_0.acrr(Index);
      int index1 = (int) A_0.acro(Index);
      startValues[Index] = index;
      lowerBounds[Index] = index;
      spanLengths[Index] = index1 - index;
    }
  }

  private static int[] ReadValues(RecordReader A_0, int A_1)
  {
    int[] numArray = new int[A_1];
    for (int index = 0; index < A_1; ++index)
      numArray[index] = A_0.ajkk();
    return numArray;
  }

  private static int[] ReadSignedValues(RecordReader A_0, int A_1)
  {
    int[] numArray = new int[A_1];
    for (int index = 0; index < A_1; ++index)
      numArray[index] = (int) A_0.ajkj();
    return numArray;
  }

  private static void WriteValues(int[] A_0, RecordWriter2 A_1)
  {
    int[] numArray = A_0;
    for (int index = 0; index < numArray.Length; ++index)
    {
      int A_0_1 = numArray[index];
      A_1.ajkd(A_0_1);
    }
  }

  internal override void WriteData(RecordWriter2 A_0)
  {
    // The constructor adds offset 12 to the table start, so it must equal the size of this
    // one-entry header, which the segment table directly follows.
    A_0.ajkd(0);
    A_0.ajkd(1);
    A_0.ajkd(sectionType);
    A_0.ajkd(sectionKind);
    A_0.ajkd(12u);
    WriteSegmentTable(A_0);
  }

  private void WriteSegmentTable(RecordWriter2 A_0)
  {
    A_0.ajkd(4);
    // The length is a fixed 16 plus four per blockSize unit and two per extra value, so blockSize
    // 8 with 3 extra values gives 54, which ReadSegmentTable uses to size the pool.
    int A_0_1 = 16 + 4 * blockSize + 2 * extraValues.Length;
    A_0.ajkd(A_0_1);
    A_0.ajkd(version);
    A_0.ajkd(blockSize);
    A_0.ajkd(powerOfTwoSize);
    A_0.ajkd(levelCount);
    A_0.ajkd(overflowCount);
    WriteValues(startValues, A_0);
    A_0.ajkd(0);
    WriteValues(lowerBounds, A_0);
    WriteValues(spanLengths, A_0);
    WriteValues(rangeOffsets, A_0);
    WriteValues(extraValues, A_0);
  }
}
