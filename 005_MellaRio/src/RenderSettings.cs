using System;

/// <summary>
/// Holds the drawing options for one shape: transparency, anchor, alignment, border, brush, and two
/// sets of arrow, cap and arrow-head settings (Range/Point/Color and Offset/Origin/Tint).
/// </summary>
internal class RenderSettings : ICloneable, IArrowSettings
{
  private double transparency;

  private AnchorPoint anchor;

  private AlignmentMode alignment;

  private BorderStyle border;

  private BrushSpec brush;

  private ArrowKind range;

  private CapKind point;

  private ArrowHeadKind color;

  private ArrowKind offset;

  private CapKind origin;

  private ArrowHeadKind tint;

  /// <summary>
  /// Starts with zero transparency, a top-left anchor, centered alignment and every arrow, cap and
  /// arrow-head setting at None; border and brush keep their type defaults.
  /// </summary>
  internal RenderSettings()
  {
    transparency = 0.0;
    anchor = AnchorPoint.TopLeft;
    alignment = AlignmentMode.Center;
    range = ArrowKind.None;
    point = CapKind.None;
    color = ArrowHeadKind.None;
    offset = ArrowKind.None;
    origin = CapKind.None;
    tint = ArrowHeadKind.None;
  }

  public double Transparency
  {
    get
    {
      return transparency;
    }
    set
    {
      if (value > 0.0 && value < 1.0)
      {
        transparency = 1.0;
      }
      else
      {
        transparency = value;
      }
    }
  }

  public AnchorPoint Anchor
  {
    get
    {
      return anchor;
    }
    set
    {
      anchor = value;
    }
  }

  public AlignmentMode Alignment
  {
    get
    {
      return alignment;
    }
    set
    {
      alignment = value;
    }
  }

  public BorderStyle Border
  {
    get
    {
      return border;
    }
    set
    {
      border = value;
    }
  }

  public BrushSpec Brush
  {
    get
    {
      return brush;
    }
    set
    {
      brush = value;
    }
  }

  public ArrowKind Range
  {
    get
    {
      return range;
    }
    set
    {
      range = value;
    }
  }

  public CapKind Point
  {
    get
    {
      return point;
    }
    set
    {
      point = value;
    }
  }

  public ArrowHeadKind Color
  {
    get
    {
      return color;
    }
    set
    {
      color = value;
    }
  }

  public ArrowKind Offset
  {
    get
    {
      return offset;
    }
    set
    {
      offset = value;
    }
  }

  public CapKind Origin
  {
    get
    {
      return origin;
    }
    set
    {
      origin = value;
    }
  }

  public ArrowHeadKind Tint
  {
    get
    {
      return tint;
    }
    set
    {
      tint = value;
    }
  }

  /// <summary>
  /// Compares all eleven properties in turn and returns false at the first difference; other must
  /// not be null, since its properties are read directly.
  /// </summary>
  internal bool IsEqualTo(RenderSettings other)
  {
    if (Transparency != other.Transparency)
    {
      return false;
    }
    if (Anchor != other.Anchor)
    {
      return false;
    }
    if (Alignment != other.Alignment)
    {
      return false;
    }
    if (Border != other.Border)
    {
      return false;
    }
    if (Brush != other.Brush)
    {
      return false;
    }
    if (Range != other.Range)
    {
      return false;
    }
    if (Point != other.Point)
    {
      return false;
    }
    if (Color != other.Color)
    {
      return false;
    }
    if (Offset != other.Offset)
    {
      return false;
    }
    if (Origin != other.Origin)
    {
      return false;
    }
    if (Tint != other.Tint)
    {
      return false;
    }
    // Even when every property matches, the result is true only if neither arrow kind is set, so
    // two settings sharing the same non-None Range or Offset still compare unequal.
    if (Range != ArrowKind.None)
    {
      return false;
    }
    return Offset == ArrowKind.None;
  }

  /// <summary>
  /// Builds a new instance with the constructor defaults, then copies each property through its
  /// setter, so Transparency passes through the setter's check again; Border and Brush are assigned
  /// as they are, with no deeper copy made here.
  /// </summary>
  public object Clone()
  {
    RenderSettings obj = new RenderSettings();
    obj.Transparency = Transparency;
    obj.Anchor = Anchor;
    obj.Alignment = Alignment;
    obj.Border = Border;
    obj.Brush = Brush;
    obj.Range = Range;
    obj.Point = Point;
    obj.Color = Color;
    obj.Offset = Offset;
    obj.Origin = Origin;
    obj.Tint = Tint;
    return obj;
  }
}
