/*
 * A mutable set of eleven shape style settings, each read and written through a getter and setter
 * pair with the same name. The constructor gives defaults, IsSameAs compares the fields one by
 * one, and Clone builds a new instance and copies every field through the accessors.
 */
using System;

internal class ShapeStyle2 : ICloneable, FormatBase
{
  private double transparency;
  private AlignmentMode2 alignment;
  private ColorSlot style;
  private ViewMode mode;
  private FillStyle3 transform;
  private ArrowType outline;
  private ArrowSize fill;
  private ArrowLength shadow;
  private ArrowType glow;
  private ArrowSize reflection;
  private ArrowLength bevel;

  internal ShapeStyle2()
  {
    // Mode and Transform are not assigned here, so they keep the default value of their types.
    this.transparency = 0.0;
    this.alignment = AlignmentMode2.Default;
    this.style = ColorSlot.Accent1;
    this.outline = ArrowType.None;
    this.fill = ArrowSize.Small;
    this.shadow = ArrowLength.Short;
    this.glow = ArrowType.None;
    this.reflection = ArrowSize.Small;
    this.bevel = ArrowLength.Short;
  }

  public double Transparency() => this.transparency;

  /// <summary>
  /// There is no range check, so any double, including a negative value or NaN, is stored as given.
  /// </summary>
  public void Transparency(double value)
  {
    this.transparency = value;
  }

  public AlignmentMode2 Alignment() => this.alignment;

  public void Alignment(AlignmentMode2 value) => this.alignment = value;

  public ColorSlot Style() => this.style;

  public void Style(ColorSlot value) => this.style = value;

  public ViewMode Mode() => this.mode;

  public void Mode(ViewMode value) => this.mode = value;

  public FillStyle3 Transform() => this.transform;

  public void Transform(FillStyle3 value) => this.transform = value;

  public ArrowType Outline() => this.outline;

  public void Outline(ArrowType value) => this.outline = value;

  public ArrowSize Fill() => this.fill;

  public void Fill(ArrowSize value) => this.fill = value;

  public ArrowLength Shadow() => this.shadow;

  public void Shadow(ArrowLength value) => this.shadow = value;

  public ArrowType Glow() => this.glow;

  public void Glow(ArrowType value) => this.glow = value;

  public ArrowSize Reflection() => this.reflection;

  public void Reflection(ArrowSize value) => this.reflection = value;

  public ArrowLength Bevel() => this.bevel;

  public void Bevel(ArrowLength value) => this.bevel = value;

  /// <summary>
  /// Returns true only when all eleven fields match and both outline and glow are ArrowType.None,
  /// so two equal styles with an arrow type set still return false. The other style must not be
  /// null.
  /// </summary>
  internal bool IsSameAs(ShapeStyle2 other)
  {
    // Transparency is compared with exact double equality, so values that differ only by rounding
    // count as different.
    if (this.Transparency() != other.Transparency())
      return false;
    if (this.Alignment() != other.Alignment())
      return false;
    if (this.Style() != other.Style())
      return false;
    if (this.Mode() != other.Mode())
      return false;
    if (this.Transform() != other.Transform())
      return false;
    if (this.Outline() != other.Outline())
      return false;
    if (this.Fill() != other.Fill())
      return false;
    if (this.Shadow() != other.Shadow())
      return false;
    if (this.Glow() != other.Glow())
      return false;
    if (this.Reflection() != other.Reflection())
      return false;
    if (this.Bevel() != other.Bevel())
      return false;
    // This check runs only after every field has matched, so testing this instance's Outline and
    // Glow covers the other style's too.
    if (this.Outline() != ArrowType.None)
      return false;
    return this.Glow() == ArrowType.None;
  }

  public object Clone()
  {
    // The new instance starts from the constructor defaults, and then every field, including Mode
    // and Transform, is overwritten from this one.
    ShapeStyle2 copy = new ShapeStyle2();
    copy.Transparency(this.Transparency());
    copy.Alignment(this.Alignment());
    copy.Style(this.Style());
    copy.Mode(this.Mode());
    copy.Transform(this.Transform());
    copy.Outline(this.Outline());
    copy.Fill(this.Fill());
    copy.Shadow(this.Shadow());
    copy.Glow(this.Glow());
    copy.Reflection(this.Reflection());
    copy.Bevel(this.Bevel());
    return copy;
  }
}
