/*
 * Exposes a drawing shape's line and fill settings as typed properties over a keyed property store
 * that is fetched from the shape on every access. Getters read a key with a default and translate
 * stored integer codes into enums. Most setters call NotifyChange on the shape before writing.
 * Mode and Alignment remove their key instead of storing a zero code, so an unset key and the
 * default value read back the same.
 */
using MellaRio;
using System;
using System.Drawing;

internal partial class ShapeProperties
{
  private DrawingShape shape;
  private GradientFill gradientFill;
  private BitFormat presentation;

  internal ShapeProperties(DrawingShape shape) => this.shape = shape;

  /// <summary>
  /// Kept in a plain field, not in the shape's property store like the other properties.
  /// </summary>
  internal BitFormat Presentation
  {
    get { return this.presentation; }
    set { this.presentation = value; }
  }

  internal BitFlagHelper2 Store
  {
    // Looked up through the shape each time, so this wrapper keeps no copy of the store.
    get { return this.shape.Commands().GetPropertyStore(); }
  }

  internal GradientFill Container
  {
    // Reads from the store, not from the cached gradientFill field; a missing key gives null.
    get { return this.Store.GetProperty((ushort) 453) != null ? (GradientFill) this.Store.GetProperty((ushort) 453).GetValue() : null; }
    set
    {
      // A null value is ignored and leaves any stored gradient in place.
      if (value == null)
        return;
      this.gradientFill = value;
      this.Store.SetValue((ushort) 453, PropertyKind.Object, this.gradientFill);
    }
  }

  public bool Visible
  {
    get
    {
      // Default used when bit 3 of key 511 is unset: false for Picture and Note shapes, true for
      // all others.
      bool flag = true;
      if (this.shape != null)
      {
        NodeKind kind = this.shape.GetAlignment();
        if (kind == NodeKind.Picture || kind == NodeKind.Note)
          flag = false;
      }
      return this.Store.GetBit((ushort) 511, 3, flag);
    }
    set { this.Store.SetBit((ushort) 511, 3, value); }
  }

  public BandInput Mode
  {
    get
    {
      // Unknown codes read as Single, the same as an unset key.
      switch (this.Store.GetInt((ushort) 461, 0))
      {
        case 0:
          return BandInput.Single;
        case 1:
          return BandInput.Double;
        case 2:
          return BandInput.ThickThin;
        case 3:
          return BandInput.ThinThick;
        case 4:
          return BandInput.Triple;
        default:
          return BandInput.Single;
      }
    }
    set
    {
      this.shape.NotifyChange(AttributeFlags.LineStyle);
      int num = 0;
      switch (value)
      {
        case BandInput.Single:
          num = 0;
          break;
        case BandInput.Triple:
          num = 4;
          break;
        case BandInput.ThinThick:
          num = 3;
          break;
        case BandInput.ThickThin:
          num = 2;
          break;
        case BandInput.Double:
          num = 1;
          break;
      }
      // Single maps to 0 and removes the key, which the getter also reads as Single.
      if (num != 0)
        this.Store.SetValue((ushort) 461, PropertyKind.Integer, num);
      else
        this.Store.Remove((ushort) 461);
    }
  }

  internal bool IsEnabled
  {
    // True once key 448 holds any value, and the BorderColor setter writes that key.
    get { return this.Store.HasValue((ushort) 448); }
  }

  public Color BorderColor
  {
    get
    {
      Color color = this.Store.GetColor((ushort) 448, Color.Black);
      // A stored color that is empty also falls back to black.
      return ColorHelper.IsEmpty(color) ? Color.Black : color;
    }
    set
    {
      this.shape.NotifyChange(AttributeFlags.LineColor);
      this.Store.SetValue((ushort) 448, PropertyKind.Color, value);
      // Setting a color also turns the visibility bit on, so the line shows.
      this.Visible = true;
    }
  }

  public Color FillColor
  {
    get { return this.Store.GetColor((ushort) 450, Color.White); }
    set { this.Store.SetValue((ushort) 450, PropertyKind.Color, value); }
  }

  public FillType2 Alignment
  {
    get
    {
      // Code 2 is split by key 471, where 1 gives RoundDot and any other value gives SquareDot;
      // codes outside the table read as Dash.
      int num = this.Store.GetInt((ushort) 462, 0);
      switch (num)
      {
        case 0:
          return FillType2.Solid;
        case 2:
          return this.Store.GetInt((ushort) 471, 0) == 1 ? FillType2.RoundDot : FillType2.SquareDot;
        case 6:
          return FillType2.Dash;
        case 7:
          return FillType2.LongDash;
        case 8:
          return FillType2.DashDot;
        case 9:
          return FillType2.LongDashDot;
        case 10:
          return FillType2.DashDotDot;
        default:
          return FillType2.Dash;
      }
    }
    set
    {
      this.shape.NotifyChange(AttributeFlags.LineDash);
      // Cleared first so that a marker left by an earlier RoundDot cannot make a later SquareDot
      // read back as RoundDot.
      this.Store.Remove((ushort) 471);
      int num = 0;
      switch (value)
      {
        case FillType2.Dash:
          num = 6;
          break;
        case FillType2.DashDot:
          num = 8;
          break;
        case FillType2.DashDotDot:
          num = 10;
          break;
        case FillType2.LongDash:
          num = 7;
          break;
        case FillType2.LongDashDot:
          num = 9;
          break;
        case FillType2.RoundDot:
          this.Store.SetValue((ushort) 471, PropertyKind.Integer, 1);
          num = 2;
          break;
        case FillType2.Solid:
          num = 0;
          break;
        case FillType2.SquareDot:
          num = 2;
          break;
      }
      // Solid, and any value not listed, leaves 0 and drops the key, which reads back as Solid.
      if (num != 0)
        this.Store.SetValue((ushort) 462, PropertyKind.Integer, num);
      else
        this.Store.Remove((ushort) 462);
    }
  }

  public double Opacity
  {
    // The value is stored inverted: setting Opacity to 0.25 writes 0.75 to key 449.
    get { return 1.0 - this.Alpha; }
    set
    {
      this.shape.NotifyChange(AttributeFlags.LineColor);
      this.SetAlpha(1.0 - value);
    }
  }

  internal double Alpha
  {
    get { return (double) this.Store.GetFloat((ushort) 449, 1f); }
  }

  internal void SetAlpha(double value) => this.Store.SetFloat((ushort) 449, (float) value);

  /// <summary>
  /// The enum value itself is used as the store key to test.
  /// </summary>
  internal bool TestFlag(PageSetupKind kind) => this.Store.Contains((ushort) kind);

  internal ValueKind2 Unit
  {
    get { return ValueKind2.Point; }
    set
    {
    }
  }

  public double LineWidth
  {
    get
    {
      // The fallback of 9525 reads as 9525 / 12700 = 0.75, unless the options report a theme and
      // the shape has one.
      int num = 9525;
      if (this.shape.Options().Settings().HasTheme() && this.shape.Theme() != null)
        num = this.shape.Theme().GetDefaultLineWidth(this.shape);
      return (float) this.Store.GetInt((ushort) 459, num) / 12700f;
    }
    set
    {
      this.shape.NotifyChange(AttributeFlags.LineWidth);
      // Scaled by 12700 and rounded for non-negative widths: 1.5 becomes 19050.5, which is stored
      // as 19050.
      this.Store.SetValue((ushort) 459, PropertyKind.Integer, (int) (value * 12700.0 + 0.5));
    }
  }

  /// <summary>
  /// Like the five properties after it, this stores the enum's integer value directly and reads 0
  /// when the key is absent.
  /// </summary>
  internal DataFormatKind Justification
  {
    get { return (DataFormatKind) this.Store.GetInt((ushort) 464, 0); }
    set { this.Store.SetValue((ushort) 464, PropertyKind.Integer, (int) value); }
  }

  internal Alignment2 Dash
  {
    get { return (Alignment2) this.Store.GetInt((ushort) 466, 0); }
    set { this.Store.SetValue((ushort) 466, PropertyKind.Integer, (int) value); }
  }

  internal Rotation2 Spacing
  {
    get { return (Rotation2) this.Store.GetInt((ushort) 467, 0); }
    set { this.Store.SetValue((ushort) 467, PropertyKind.Integer, (int) value); }
  }

  internal DataFormatKind Indent
  {
    get { return (DataFormatKind) this.Store.GetInt((ushort) 465, 0); }
    set { this.Store.SetValue((ushort) 465, PropertyKind.Integer, (int) value); }
  }

  internal Alignment2 Cap
  {
    get { return (Alignment2) this.Store.GetInt((ushort) 468, 0); }
    set { this.Store.SetValue((ushort) 468, PropertyKind.Integer, (int) value); }
  }

  internal Rotation2 Scale
  {
    get { return (Rotation2) this.Store.GetInt((ushort) 469, 0); }
    set { this.Store.SetValue((ushort) 469, PropertyKind.Integer, (int) value); }
  }
}
