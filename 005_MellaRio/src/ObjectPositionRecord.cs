/*
 * Fills a 20-byte buffer with bytes 0 and 2 and four 4-byte slots at offsets 4, 8, 12 and 16. Each
 * Write method reads the slot values from a different object type. Some of them scale sizes by
 * factors over 4000 or express offsets relative to a parent frame. The constructor allocates the
 * buffer, so it must run first.
 */
using System;

internal class ObjectPositionRecord : PacketBase
{
  internal ObjectPositionRecord(bool A_0)
  {
    this.fye((short) 4175);
    this.fya(20);
    this.fxw = new byte[20];
    if (!A_0)
      this.fxw[0] = (byte) 2;
    else
      this.fxw[0] = (byte) 5;
    this.fxw[2] = (byte) 2;
  }

  internal void WriteDefaultBounds()
  {
    // Writes only low bytes, so with the other bytes zero the slots read as 44 and 23 in
    // little-endian order.
    this.fxw[12] = (byte) 44;
    this.fxw[16] = (byte) 23;
  }

  internal void WriteFrameGeometry(RecordBase5 A_0)
  {
    // When both size values sum to zero, roj(false, false) runs before any value is read.
    if (A_0.rla() + A_0.__n6b51d431df5d7f141cbececc() == 0)
      A_0.rka().roj(false, false);

    // Only two bytes are copied into the slot at offset 4.
    Array.Copy((Array) BitConverter.GetBytes(A_0.__n4a44dc15364204a80fe80e90()), 0, (Array) this.fxw, 4, 2);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rkj()), 0, (Array) this.fxw, 8, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rla()), 0, (Array) this.fxw, 12, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.__n6b51d431df5d7f141cbececc()), 0, (Array) this.fxw, 16, 4);
  }

  internal int[] WriteScaledPoints(CellValueWriter A_0)
  {
    int[] numArray = new int[2];

    Array.Copy((Array) BitConverter.GetBytes(A_0.__n4a44dc15364204a80fe80e90()), 0, (Array) this.fxw, 4, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rkj()), 0, (Array) this.fxw, 8, 4);
    if (!A_0.rkr())
    {
      // Truncates toward zero. For example, rla() 8000, fvk() 100 and abby() 50 give 8000 / 4000 *
      // 100 - 50 = 150.
      numArray[0] = (int) (A_0.rla() / 4000f * A_0.rka().roc().fvk() - A_0.abby());
      numArray[1] = (int) (A_0.__n6b51d431df5d7f141cbececc() / 4000f * A_0.rka().roc().fvp() - A_0.abbw());
      Array.Copy((Array) BitConverter.GetBytes(numArray[0]), 0, (Array) this.fxw, 12, 4);
      Array.Copy((Array) BitConverter.GetBytes(numArray[1]), 0, (Array) this.fxw, 16, 4);
      // When rkr() is true, slots 12 and 16 and byte 2 are untouched and both returned values are
      // 0.
      this.fxw[2] = (byte) 1;
    }
    return numArray;
  }

  internal void WriteSeriesState(ShapeTextBox A_0)
  {
    CellData cellData;
    int offsetX;
    int offsetY;
    int x = 0;
    int y = 0;

    // A Label writes raw differences. A TextBox with a parent writes per-mille offsets within the
    // parent's frame. Anything else copies rkw() and rky().
    if (A_0.rkb() == ObjectKind2.Label && (A_0.rjs() || A_0.rju()))
    {
      A_0.rka().roj(false, false);
      int left = A_0.GetTop() - A_0.rll();
      int top = A_0.rkj() - A_0.rlm();
      Array.Copy((Array) BitConverter.GetBytes(left), 0, (Array) this.fxw, 4, 4);
      Array.Copy((Array) BitConverter.GetBytes(top), 0, (Array) this.fxw, 8, 4);
    }
    else if (A_0.rkb() == ObjectKind2.TextBox && (A_0.rjs() || A_0.rju()) && A_0.parent != null)
    {
      A_0.rka().roj(false, false);
      int deltaX = A_0.GetTop() - A_0.rll();
      int deltaY = A_0.rkj() - A_0.rlm();
      cellData = A_0.parent;
      float scaledX = deltaX * cellData.txg().roc().fvh() / 4000f;
      float scaledY = deltaY * cellData.txg().roc().fvm() / 4000f;
      float frameWidth = cellData.txg().rph().rla() * cellData.txg().roc().fvh() / 4000f;
      float frameHeight = cellData.txg().rph().__n6b51d431df5d7f141cbececc() * cellData.txg().roc().fvm() / 4000f;
      // The scale factor cancels, giving deltaX * 1000 / frame width: a delta of 500 in a
      // 2000-wide frame gives 250. Adding 0.5 rounds half up only for positive values.
      offsetX = (int) (scaledX * 1000f / frameWidth + 0.5);
      offsetY = (int) (scaledY * 1000f / frameHeight + 0.5);
      // Normal negates Y, Reversed negates both, Rotated swaps the axes, and RotatedReversed
      // negates Y then swaps. Any other value leaves both at 0.
      switch (cellData.txj())
      {
        case SeriesType.Normal:
          offsetY = -offsetY;
          x = offsetX;
          y = offsetY;
          break;
        case SeriesType.Reversed:
          offsetX = -offsetX;
          offsetY = -offsetY;
          x = offsetX;
          y = offsetY;
          break;
        case SeriesType.Rotated:
          x = offsetY;
          y = offsetX;
          break;
        case SeriesType.RotatedReversed:
          offsetY = -offsetY;
          x = offsetY;
          y = offsetX;
          break;
      }
      Array.Copy((Array) BitConverter.GetBytes(x), 0, (Array) this.fxw, 4, 4);
      Array.Copy((Array) BitConverter.GetBytes(y), 0, (Array) this.fxw, 8, 4);
    }
    else
    {
      Array.Copy((Array) BitConverter.GetBytes(A_0.rkw()), 0, (Array) this.fxw, 4, 4);
      Array.Copy((Array) BitConverter.GetBytes(A_0.rky()), 0, (Array) this.fxw, 8, 4);
    }

    // Only the width source is tested. When it is zero, the size slots get the low bytes 25 and
    // 23.
    if (A_0.rla() != 0)
    {
      double width = A_0.rla() * A_0.rka().roc().fvk() / 4000d;
      double height = A_0.__n6b51d431df5d7f141cbececc() * A_0.rka().roc().fvp() / 4000d;
      Array.Copy((Array) BitConverter.GetBytes((int) width), 0, (Array) this.fxw, 12, 4);
      Array.Copy((Array) BitConverter.GetBytes((int) height), 0, (Array) this.fxw, 16, 4);
    }
    else
    {
      this.fxw[12] = (byte) 25;
      this.fxw[16] = (byte) 23;
    }
  }

  internal void WriteRectangleFromBox(BorderRecord2 A_0)
  {
    Array.Copy((Array) BitConverter.GetBytes(A_0.rkw()), 0, (Array) this.fxw, 4, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rky()), 0, (Array) this.fxw, 8, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rla()), 0, (Array) this.fxw, 12, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.__n6b51d431df5d7f141cbececc()), 0, (Array) this.fxw, 16, 4);
  }

  internal void WriteRectangleFromFrame(CellStyle6 A_0)
  {
    Array.Copy((Array) BitConverter.GetBytes(A_0.rkw()), 0, (Array) this.fxw, 4, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rky()), 0, (Array) this.fxw, 8, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.rla()), 0, (Array) this.fxw, 12, 4);
    Array.Copy((Array) BitConverter.GetBytes(A_0.__n6b51d431df5d7f141cbececc()), 0, (Array) this.fxw, 16, 4);
  }
}
