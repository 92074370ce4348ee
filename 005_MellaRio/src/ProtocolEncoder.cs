/*
 * Wraps a legacy encoder and a modern encoder, both built from the same sheet context, and
 * forwards most calls to one of them depending on whether the workbook is modern. The workbook
 * reference and both encoders are captured at construction. WriteBlock always uses the legacy
 * encoder, and BuildHeader lays out its bytes itself instead of delegating.
 */
using System;

internal class ProtocolEncoder
{
  private Workbook3 workbook;
  private LegacyEncoder legacyEncoder;
  private ModernEncoder modernEncoder;

  internal ProtocolEncoder(SheetContext3 context)
  {
    this.workbook = context.GetWorkbook();
    this.legacyEncoder = new LegacyEncoder(context);
    this.modernEncoder = new ModernEncoder(context);
  }

  internal bool IsReady()
  {
    if (this.workbook.IsModern())
      return this.modernEncoder.IsReady();
    return this.legacyEncoder.IsReady();
  }

  /// <summary>
  /// Encodes with the legacy encoder whatever the workbook format. The cell is set and its region
  /// written before Encode runs.
  /// </summary>
  internal byte[] WriteBlock(DecodeState state, SheetContext3 context, Cell5 cell, int row, int column, int count, ReferenceKind kind, BreakMode mode, bool flag)
  {
    LegacyEncoder encoder = this.legacyEncoder;
    encoder.SetCell(cell);
    encoder.WriteRegion(cell, row, column, count);
    return encoder.Encode(state, kind, mode, flag);
  }

  /// <summary>
  /// Runs the same three steps as WriteBlock, but on the encoder that matches the workbook format.
  /// </summary>
  internal byte[] WriteBlockAdaptive(DecodeState state, SheetContext3 context, Cell5 cell, int row, int column, int count, ReferenceKind kind, BreakMode mode, bool flag)
  {
    if (this.workbook.IsModern())
    {
      ModernEncoder modern = this.modernEncoder;
      modern.SetCell(cell);
      modern.WriteRegion(cell, row, column, count);
      return modern.Encode(state, kind, mode, flag);
    }
    LegacyEncoder legacy = this.legacyEncoder;
    legacy.SetCell(cell);
    legacy.WriteRegion(cell, row, column, count);
    return legacy.Encode(state, kind, mode, flag);
  }

  internal byte[] BuildHeader(byte type, int first, int second)
  {
    if (this.workbook.IsModern())
    {
      // The modern layout is 15 bytes. Byte 0 is 7, byte 4 is the type, bytes 5-8 hold all of
      // first, and bytes 9-10 hold the low two bytes of second, both in BitConverter's machine
      // byte order. All other bytes stay zero.
      byte[] numArray = new byte[15];
      numArray[0] = (byte) 7;
      numArray[4] = type;
      Array.Copy((Array) BitConverter.GetBytes(first), 0, (Array) numArray, 5, 4);
      Array.Copy((Array) BitConverter.GetBytes(second), 0, (Array) numArray, 9, 2);
      return numArray;
    }
    // The legacy layout is 7 bytes. Byte 0 is 5, byte 2 is the type, bytes 3-4 hold the low two
    // bytes of first, and byte 5 holds the low byte of second, so larger values are cut down to
    // those bytes.
    byte[] numArray3 = new byte[7]{ (byte) 5, (byte) 0, type, (byte) 0, (byte) 0, (byte) 0, (byte) 0 };
    Array.Copy((Array) BitConverter.GetBytes(first), 0, (Array) numArray3, 3, 2);
    numArray3[5] = (byte) second;
    return numArray3;
  }

  internal void WriteRegion(Cell5 cell, int row, int column, int count)
  {
    if (this.workbook.IsModern())
      this.modernEncoder.WriteRegion(cell, row, column, count);
    else
      this.legacyEncoder.WriteRegion(cell, row, column, count);
  }

  internal bool TryParse(string text, out int row, out int column, bool strict, ref bool rowAbsolute, ref bool columnAbsolute, ref bool rowRelative, ref bool columnRelative)
  {
    if (this.workbook.IsModern())
      return ModernEncoder.TryParse(text, out row, out column, strict, ref rowAbsolute, ref columnAbsolute, ref rowRelative, ref columnRelative);
    return LegacyEncoder.TryParse(text, out row, out column, strict, ref rowAbsolute, ref columnAbsolute, ref rowRelative, ref columnRelative);
  }
}
