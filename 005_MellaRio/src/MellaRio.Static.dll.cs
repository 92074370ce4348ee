/*
 * Holds a small render state whose threshold setter enforces a range that depends on the active
 * flag. It also builds a four-byte chart options payload from flags read off an xd context, and
 * traces a 24-point star outline inside a bounding rectangle. The record constructor and Refresh
 * run the same payload steps, so Refresh rebuilds the bytes after the context changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal partial class RenderState2
{
  private int threshold = 10;
  private bool active;
  private bool visible;

  internal void CopyFrom(RenderState2 other)
  {
    this.active = other.active;
    this.visible = other.visible;
    this.threshold = other.threshold;
  }

  [SpecialName]
  public bool Active()
  {
    return this.active;
  }

  [SpecialName]
  public void SetActive(bool value)
  {
    this.active = value;
  }

  [SpecialName]
  public bool Visible()
  {
    return this.visible;
  }

  [SpecialName]
  public void SetVisible(bool value)
  {
    this.visible = value;
  }

  [SpecialName]
  public int Threshold()
  {
    return this.threshold;
  }

  /// <summary>
  /// Out-of-range values are silently ignored. While active, 0 to 100 is accepted; otherwise 1 to
  /// 1000 is accepted. For example, SetThreshold(0) is kept only when active.
  /// </summary>
  [SpecialName]
  public void SetThreshold(int value)
  {
    if (this.active)
    {
      if (value < 0 || value > 100)
        return;
    }
    else if (value <= 0 || value > 1000)
      return;
    this.threshold = value;
  }
}

internal class ChartOptionsRecord : bv
{
  internal long recordOffset;

  internal ChartOptionsRecord(xd context)
  {
    this.ᜁ((short) 0x104c);
    this.ᜂ(4);
    // Bytes 0-1 carry the flags as a ushort in the platform's byte order. Byte 2 is 1 or 2 for the
    // two akm cases and stays 0 otherwise. Byte 3 stays 0.
    this.epv = new byte[4];
    int flags = context.ᝈ();
    if (!context.jet().jbl() || !context.jet().ᝑ())
      flags |= 24;
    if (context.jcw.Count > 1)
      flags |= 1;
    Array.Copy((Array) BitConverter.GetBytes((ushort) flags), 0, (Array) this.epv, 0, 2);
    // Only the low byte of the combined flags is written back to the context.
    context.ᜀ((byte) flags);
    switch (context.jel())
    {
      case akm.ᜁ:
        this.epv[2] = (byte) 1;
        break;
      case akm.ᜂ:
        this.epv[2] = (byte) 2;
        break;
    }
  }

  /// <summary>
  /// Rebuilds the payload on a fresh array from the current context; the values passed to ᜁ and ᜂ
  /// in the constructor are not set again.
  /// </summary>
  internal void Refresh(xd context)
  {
    this.epv = new byte[4];
    int flags = context.ᝈ();
    if (!context.jet().jbl() || !context.jet().ᝑ())
      flags |= 24;
    if (context.jcw.Count > 1)
      flags |= 1;
    Array.Copy((Array) BitConverter.GetBytes((ushort) flags), 0, (Array) this.epv, 0, 2);
    context.ᜀ((byte) flags);
    switch (context.jel())
    {
      case akm.ᜁ:
        this.epv[2] = (byte) 1;
        break;
      case akm.ᜂ:
        this.epv[2] = (byte) 2;
        break;
    }
  }
}

internal class ValueHolder
{
  internal object Value;
  internal PropertyKey Source;
}

internal class Star24Shape : ShapeBase2
{
  internal Star24Shape(RenderContext2 context, float x, float y, spr័ format)
    : base(context, x, y, format)
  {
  }

  internal override GraphicsPath CreateOutline(RectangleF bounds)
  {
    float num1 = bounds.X;
    float num2 = bounds.Y;
    float num3 = bounds.Width;
    float num4 = bounds.Height;
    // Both branches yield the height: with height 100, width 200 picks the min (100) and width 50
    // picks the max (100).
    float size = num3 > num4 ? Math.Min(num3, num4) : Math.Max(num3, num4);
    float height1;
    // The inner depth comes from the first tnk adjust value when one exists, else from 38542,
    // scaled by 1/100000 of size.
    if (this.transform.tnk == null || this.transform.tnk.ᜀ.Count <= 0)
      height1 = size * 38542f / 100000f;
    else
      height1 = size * Convert.ToSingle(this.transform.tnk.ᜀ[0]) / 100000f;
    // With height 100 and the default, height1 is 38.542, num8 is 11.458 and the inner ellipse
    // height a4 is 77.084. num9 scales a4 by width over height.
    float num8 = bounds.Height / 2f - height1;
    float a4 = num4 - 2f * num8;
    float num9 = a4 * num3 / num4;
    GraphicsPath graphicsPath = new GraphicsPath();
    PointF[] pointF1 = new PointF[3];
    // Each step adds two lines: from the outer point at by*15, to an inner point 7.5 further on,
    // then to the next outer point. Coordinates are truncated to whole numbers, and the sine is
    // negated because screen y grows downward.
    for (int by = 0; by < 24; ++by)
    {
      pointF1[0] = new PointF((float) (int) ((double) (num1 + num3 / 2f) + Math.Cos(AngleMath.ᜁ(by * 15)) * (double) num3 / 2.0), (float) (int) ((double) (num2 + num4 / 2f) + -Math.Sin(AngleMath.ᜁ(by * 15)) * (double) num4 / 2.0));
      pointF1[2] = new PointF((float) (int) ((double) (num1 + num3 / 2f) + Math.Cos(AngleMath.ᜁ((by + 1) * 15)) * (double) num3 / 2.0), (float) (int) ((double) (num2 + num4 / 2f) + -Math.Sin(AngleMath.ᜁ((by + 1) * 15)) * (double) num4 / 2.0));
      pointF1[1] = new PointF((float) (int) ((double) (num1 + num3 / 2f) + Math.Cos(AngleMath.ᜁ(7.5 + (double) by * 15.0)) * (double) num9 / 2.0), (float) (int) ((double) (num2 + num4 / 2f) + -Math.Sin(AngleMath.ᜁ(7.5 + (double) by * 15.0)) * (double) a4 / 2.0));
      graphicsPath.AddLine(pointF1[0], pointF1[1]);
      graphicsPath.AddLine(pointF1[1], pointF1[2]);
    }
    return graphicsPath;
  }
}
