/*
 * Draws text as a GDI+ GraphicsPath with a fill, either a solid color or a supplied brush, and an
 * outline built from stacked pens. The two Configure methods choose the fill mode and reset the
 * shear, scale and translate values, each with its own translate offset. DrawOutlinedText hands a
 * matrix built from those values to the target before drawing, while the rectangle variant draws
 * without it. GetTextLocation and GetTextExtent get a point or size from PathHelper for the same
 * path and add an offset derived from the outline width.
 */
#nullable disable
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextEffect : EffectBase
{
  protected Color FillColor;
  protected Color OutlineColor;
  protected int OutlineWidth;
  protected Brush FillBrush;
  protected bool UseSolidFill;
  private float shearX;
  private float shearY;
  private float scaleX;
  private float scaleY;
  private float translateX;
  private float translateY;

  public float ShearX
  {
    get => this.shearX;
    set => this.shearX = value;
  }

  public float ShearY
  {
    get => this.shearY;
    set => this.shearY = value;
  }

  public float ScaleX
  {
    get => this.scaleX;
    set => this.scaleX = value;
  }

  public float ScaleY
  {
    get => this.scaleY;
    set => this.scaleY = value;
  }

  public float TranslateX
  {
    get => this.translateX;
    set => this.translateX = value;
  }

  public float TranslateY
  {
    get => this.translateY;
    set => this.translateY = value;
  }

  public void ConfigureSolidFill(Color fillColor, Color outlineColor, int outlineWidth)
  {
    this.FillColor = fillColor;
    this.UseSolidFill = true;
    this.OutlineColor = outlineColor;
    this.OutlineWidth = outlineWidth;
    // Same shear and scale as ConfigureBrushFill; only the translate differs, 130,88 here against
    // 50,40 there.
    this.shearX = -1.5f;
    this.shearY = 0.0f;
    this.scaleX = 1f;
    this.scaleY = 0.5f;
    this.translateX = 130f;
    this.translateY = 88f;
  }

  public void ConfigureBrushFill(Brush fillBrush, Color outlineColor, int outlineWidth)
  {
    this.FillBrush = fillBrush;
    this.UseSolidFill = false;
    this.OutlineColor = outlineColor;
    this.OutlineWidth = outlineWidth;
    this.shearX = -1.5f;
    this.shearY = 0.0f;
    this.scaleX = 1f;
    this.scaleY = 0.5f;
    this.translateX = 50f;
    this.translateY = 40f;
  }

  public bool DrawOutlinedText(
    GraphicsTarget target,
    FontFamily family,
    FontStyle style,
    int size,
    string text,
    Point location,
    StringFormat format)
  {
    // With the default prepend order of Matrix, points are translated first, then scaled, then
    // sheared.
    GraphicsPath path = new GraphicsPath();
    path.AddString(text, family, (int) style, size, location, format);
    Matrix matrix = new Matrix();
    matrix.Shear(this.shearX, this.shearY);
    matrix.Scale(this.scaleX, this.scaleY);
    matrix.Translate(this.translateX, this.translateY);
    target.__n6b86b273ff34fce19d6b804e(matrix);
    // A new SolidBrush is created for each fill when UseSolidFill is set; otherwise the caller's
    // FillBrush is used.
    if (this.UseSolidFill)
      target.__n5feceb66ffc86f38d952786c(new SolidBrush(this.FillColor), path);
    else
      target.__n5feceb66ffc86f38d952786c(this.FillBrush, path);
    target.__n4e07408562bedb8b60ce05c1();
    // Pens of width 1 up to OutlineWidth are stroked in turn, e.g. 1, 2 and 3 for width 3; zero or
    // less draws no outline.
    for (int index = 1; index <= this.OutlineWidth; ++index)
    {
      Pen pen = new Pen(this.OutlineColor, index);
      pen.LineJoin = LineJoin.Round;
      target.__n5feceb66ffc86f38d952786c(pen, path);
    }
    // Filling again after the strokes covers their inner halves, since a pen is centred on the
    // path, so the outline shows only outside the glyphs.
    if (this.UseSolidFill)
      target.__n5feceb66ffc86f38d952786c(new SolidBrush(this.FillColor), path);
    else
      target.__n5feceb66ffc86f38d952786c(this.FillBrush, path);
    return true;
  }

  /// <summary>
  /// Lays the path out inside bounds and draws outline then fill, with no matrix call and no first
  /// fill.
  /// </summary>
  public bool DrawOutlinedTextInRect(
    GraphicsTarget target,
    FontFamily family,
    FontStyle style,
    int size,
    string text,
    Rectangle bounds,
    StringFormat format)
  {
    GraphicsPath path = new GraphicsPath();
    path.AddString(text, family, (int) style, size, bounds, format);
    for (int index = 1; index <= this.OutlineWidth; ++index)
    {
      Pen pen = new Pen(this.OutlineColor, index);
      pen.LineJoin = LineJoin.Round;
      target.__n5feceb66ffc86f38d952786c(pen, path);
    }
    if (this.UseSolidFill)
      target.__n5feceb66ffc86f38d952786c(new SolidBrush(this.FillColor), path);
    else
      target.__n5feceb66ffc86f38d952786c(this.FillBrush, path);
    return true;
  }

  /// <summary>
  /// x and y start at location and may be adjusted by PathHelper.ahzj; a false result from either
  /// helper returns false with x and y possibly already changed.
  /// </summary>
  public bool GetTextLocation(
    GraphicsTarget target,
    FontFamily family,
    FontStyle style,
    int size,
    string text,
    Point location,
    StringFormat format,
    ref float x,
    ref float y)
  {
    GraphicsPath path = new GraphicsPath();
    path.AddString(text, family, (int) style, size, location, format);
    x = location.X;
    y = location.Y;
    if (!PathHelper.ahzj(target, path, ref x, ref y))
      return false;
    float offsetX = 0.0f;
    float offsetY = 0.0f;
    if (!PathHelper.ahzk(target, this.OutlineWidth, 0.0f, ref offsetX, ref offsetY))
      return false;
    x += offsetX;
    y += offsetX;
    return true;
  }

  /// <summary>
  /// width and height start at the size of bounds and are adjusted the same way as in
  /// GetTextLocation.
  /// </summary>
  public bool GetTextExtent(
    GraphicsTarget target,
    FontFamily family,
    FontStyle style,
    int size,
    string text,
    Rectangle bounds,
    StringFormat format,
    ref float width,
    ref float height)
  {
    GraphicsPath path = new GraphicsPath();
    path.AddString(text, family, (int) style, size, bounds, format);
    width = bounds.Width;
    height = bounds.Height;
    if (!PathHelper.ahzj(target, path, ref width, ref height))
      return false;
    float offsetX = 0.0f;
    float offsetY = 0.0f;
    if (!PathHelper.ahzk(target, this.OutlineWidth, 0.0f, ref offsetX, ref offsetY))
      return false;
    width += offsetX;
    height += offsetX;
    return true;
  }
}
