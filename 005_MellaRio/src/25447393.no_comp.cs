/*
 * CellValue5 keeps a cell's content in two forms, a plain value object and an encoded token byte
 * array, and converts between them only when needed: GetValue decodes tokens when no value is
 * cached, and GetTokens parses or encodes the value when no tokens exist. Parsing and formula text
 * rely on the owning record's position from Context.GetPosition and on the sheet's formula parser
 * and writer. ExplosionShape builds a 28-point jagged polygon scaled to a bounding rectangle and
 * lays text in an inner box. ShapeRenderer fills a frame rectangle, strokes the paths of a preset
 * geometry driven by one adjustment value, then draws the text.
 */
using System;
using System.Drawing;

internal class CellValue5
{
private byte[] tokens;
private object value;
private ExpressionKind kind;
private CellRecord7 record;

/// <summary>
/// Value, enabled flag and kind are always copied; when the source has no tokens, the method
/// returns early and this instance's existing tokens stay as they were. Otherwise tokens are copied
/// between contexts and shifted by the row and column offsets, and when a format is given that does
/// not keep references but has a reference set, the new tokens are rewritten against the target
/// context.
/// </summary>
internal void CopyFrom(CellValue5 source, SheetContext3 sourceContext, SheetContext3 targetContext, CellFormat9 format, int rowOffset, int columnOffset)
{  value = source.value;
  enabled = source.enabled;
  kind = source.kind;
if (source.tokens == null)
{    return;
}
tokens = BinaryCodec.CopyTokens(sourceContext, targetContext, source.tokens, -1, rowOffset, columnOffset);
if ((format != null))
{    if ((!format.KeepReferences))
    {      if ((format.References != null))
      {      CellWriter2.UpdateReferences(tokens, -1, tokens.Length, format.References, targetContext);
      }
    }
}}
/// <summary>
/// MinNumber and MaxNumber hold the same limits as double.MinValue and double.MaxValue.
/// </summary>
internal double MinNumber = -1.7976931348623157E+308d;
internal double MaxNumber = 1.7976931348623157E+308d;
private bool enabled = true;

internal CellValue5(CellRecord7 owner)
{  record = owner;
}
/// <summary>
/// SetValue clears tokens, so a new instance starts with only a value; tokens are built later by
/// GetTokens.
/// </summary>
internal CellValue5(CellRecord7 owner, ExpressionKind expressionKind, object cellValue)
{  record = owner;
  SetValue(cellValue);
  kind = expressionKind;
}
/// <summary>
/// A cached value takes precedence; otherwise decoding the tokens fills it, and the result can
/// still be null when there are no tokens or decoding yields nothing.
/// </summary>
public object GetValue()
{
  if (value != null)
  {    return value;
  }
  DecodeTokens();
  return value;
}
/// <summary>
/// Clearing tokens drops the old encoding, so the next GetTokens call encodes the new value.
/// </summary>
public void SetValue(object cellValue)
{  value = cellValue;
  tokens = null;
}
/// <summary>
/// Unlike SetValue, this leaves tokens untouched.
/// </summary>
internal void SetNumber(double number)
{  value = number;
}
/// <summary>
/// A null value leaves tokens as they are.
/// </summary>
internal void ParseFormula()
{
  if (value == null)
  {    return;
  }
  // A string starting with the prefix returned by RecordTableEnumerator.b is parsed as a formula
  // at the record's position with relative references; without a position nothing is set.
  if ((value is string) && ((string)value).StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
  {    string atype_ofaddress = (string)value;
    int[] val = record.Context.GetPosition();
    if (val == null)
    {      return;
    }
    int vut = val[0];
    int vut0 = val[1];
    tokens = record.Sheet().FormulaParser().Parse(atype_ofaddress, vut, vut0, BreakMode.None, ReferenceKind.Relative, true, true);
    return;
  }
  // All other values, including strings without the prefix, are encoded through
  // CellWriter2.Encode.
  tokens = CellWriter2.Encode(record.Sheet(), value);
}
/// <summary>
/// Token arrays of length 4 in a workbook where IsVersion2007 is true, or length 2 otherwise, are
/// skipped and the value stays unchanged.
/// </summary>
internal void DecodeTokens()
{
  if (tokens == null)
  {    return;
  }
  if (record.Sheet().Workbook().IsVersion2007())
  {    if ((tokens.Length == 4))
    {      return;
    }
  }
  else
  {    if ((tokens.Length == 2))
    {      return;
    }
  }
  // A constant decode is tried first; only when it returns null are the tokens rendered as formula
  // text at the cell position.
  value = CellWriter2.Decode(record.Sheet(), tokens, -1);
  if (value != null)
  {    return;
  }
  int[] val0 = record.Context.GetPosition();
  if (val0 == null)
  {    return;
  }
  int vut = val0[0];
  int vut0 = val0[1];
  value = record.Sheet().FormulaWriter().ToText(-1, tokens, vut, vut0, true);
}
/// <summary>
/// With tokens, text is rendered at the record's position, or at 0,0 when there is none, and its
/// first character is dropped. Without tokens, a string loses its prefix, other objects use
/// ToString, and a null value gives null.
/// </summary>
internal string GetFormula()
{  int[] val = null;
  string atype_ofaddress = null;
if (tokens != null)
{    val = record.Context.GetPosition();
    if (val == null)
    {      val = new int[2];
    }
    int vut = val[0];
    int vut0 = val[1];
    string atype_ofaddress0 = record.Sheet().FormulaWriter().ToText(-1, tokens, vut, vut0, true);
    return atype_ofaddress0.Substring(1);
}
if (value == null)
{    return null;
}
if (value is string)
{    atype_ofaddress = (string)value;
    if ((atype_ofaddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))))
    {      return atype_ofaddress.Substring(1);
    }
    return atype_ofaddress;
}
return value.ToString();
}
/// <summary>
/// The prefix is added before parsing; SetTokens then also refreshes the cached value from the new
/// tokens.
/// </summary>
internal void SetFormula(string formula)
{  string atype_ofaddress = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + formula;
  int[] val = record.Context.GetPosition();
  if (val == null)
  {    val = new int[2];
  }
  int vut = val[0];
  int vut0 = val[1];
  SetTokens(record.Sheet().FormulaParser().Parse(atype_ofaddress, vut, vut0, BreakMode.None, ReferenceKind.Relative, true, true));
}
/// <summary>
/// Int and double values are returned directly, and a DateTime becomes a serial date in the
/// workbook's date system; strings, null and any other type give 0.
/// </summary>
internal double GetNumber()
{
  if (value == null)
  {    return 0.0d;
  }
  if ((value is int))
  {    return (int)value;
  }
  if ((value is double))
  {    return (double)value;
  }
  if ((value is System.DateTime))
  {    return AddressParser.ToSerialDate((System.DateTime)value, record.Sheet().Workbook().Settings().DateSystem());
  }
  return 0.0d;
}
/// <summary>
/// Tokens take precedence: they count as a formula unless CellWriter2.IsConstant reports a
/// constant. Without tokens, only a string starting with "=" qualifies.
/// </summary>
internal bool IsFormula()
{
  if (tokens != null)
  {    return !CellWriter2.IsConstant(record.Sheet(), tokens, -1, false);
  }
  if ((value is string))
  {    string atype_ofaddress = (string)value;
    return atype_ofaddress.StartsWith("=");
  }
  return false;
}
/// <summary>
/// Tokens are built on first request and can still be null when the value is null or no position is
/// available.
/// </summary>
internal byte[] GetTokens()
{
  if (tokens == null)
  {    ParseFormula();
  }
  return tokens;
}
internal void SetTokens(byte[] formulaTokens)
{
  tokens = formulaTokens;
  // The value becomes the decoded constant, which may be null; GetValue then re-derives it through
  // DecodeTokens.
  value = CellWriter2.Decode(record.Sheet(), formulaTokens, -1);
}
/// <summary>
/// Does nothing when no tokens exist.
/// </summary>
internal void OffsetTokens(bool relative, int rowOffset, int columnOffset)
{
  if (tokens != null)
  {    tokens = BufferCodecs.Convert(relative, tokens, -1, rowOffset, columnOffset, true);
  }
}
public ExpressionKind GetKind()
{
  return kind;
}
/// <summary>
/// Error and Empty kinds discard the cached value; any other kind keeps it.
/// </summary>
public void SetKind(ExpressionKind expressionKind)
{
  this.kind = expressionKind;
  if ((expressionKind == ExpressionKind.Error))
  {    value = null;
  }
  else
  {    if ((expressionKind == ExpressionKind.Empty))
    {      value = null;
    }
  }
}
public bool IsEnabled()
{
  return enabled;
}
public void SetEnabled(bool isEnabled)
{
  this.enabled = isEnabled;
}
}


internal class ExplosionShape : ShapeBase
{
internal ExplosionShape(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
{
}
/// <summary>
/// Each point is a fixed fraction of the width and height added to the bounds origin. For bounds
/// (10, 20, 100, 50), point 10 is (110, 35.49). Points 6, 10, 22 and 26 reach the top, right,
/// bottom and left edges, and AddPolygon closes the outline.
/// </summary>
internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
{
  float num = bounds.X;
  float num0 = bounds.Y;
  float width = bounds.Width;
  float height = bounds.Height;
  System.Drawing.PointF[] vut = new System.Drawing.PointF[28];
  vut[0] = new System.Drawing.PointF(num + 0.0557f * width, num0 + 0.3832f * height);
  vut[1] = new System.Drawing.PointF(num + 0.2516f * width, num0 + 0.3641f * height);
  vut[2] = new System.Drawing.PointF(num + 0.2103f * width, num0 + 0.1712f * height);
  vut[3] = new System.Drawing.PointF(num + 0.3979f * width, num0 + 0.2962f * height);
  vut[4] = new System.Drawing.PointF(num + 0.4516f * width, num0 + 0.0898f * height);
  vut[5] = new System.Drawing.PointF(num + 0.532f * width, num0 + 0.2038f * height);
  vut[6] = new System.Drawing.PointF(num + 0.6866f * width, num0 + 0f * height);
  vut[7] = new System.Drawing.PointF(num + 0.6742f * width, num0 + 0.269f * height);
  vut[8] = new System.Drawing.PointF(num + 0.8351f * width, num0 + 0.1495f * height);
  vut[9] = new System.Drawing.PointF(num + 0.7588f * width, num0 + 0.3044f * height);
  vut[10] = new System.Drawing.PointF(num + 1f * width, num0 + 0.3098f * height);
  vut[11] = new System.Drawing.PointF(num + 0.7876f * width, num0 + 0.4375f * height);
  vut[12] = new System.Drawing.PointF(num + 0.8474f * width, num0 + 0.5245f * height);
  vut[13] = new System.Drawing.PointF(num + 0.7588f * width, num0 + 0.5734f * height);
  vut[14] = new System.Drawing.PointF(num + 0.8742f * width, num0 + 0.7228f * height);
  vut[15] = new System.Drawing.PointF(num + 0.6784f * width, num0 + 0.6658f * height);
  vut[16] = new System.Drawing.PointF(num + 0.6928f * width, num0 + 0.8043f * height);
  vut[17] = new System.Drawing.PointF(num + 0.5649f * width, num0 + 0.7391f * height);
  vut[18] = new System.Drawing.PointF(num + 0.5402f * width, num0 + 0.875f * height);
  vut[19] = new System.Drawing.PointF(num + 0.4598f * width, num0 + 0.8043f * height);
  vut[20] = new System.Drawing.PointF(num + 0.4062f * width, num0 + 0.913f * height);
  vut[21] = new System.Drawing.PointF(num + 0.3505f * width, num0 + 0.8397f * height);
  vut[22] = new System.Drawing.PointF(num + 0.2287f * width, num0 + 1f * height);
  vut[23] = new System.Drawing.PointF(num + 0.2247f * width, num0 + 0.8451f * height);
  vut[24] = new System.Drawing.PointF(num + 0.0619f * width, num0 + 0.8261f * height);
  vut[25] = new System.Drawing.PointF(num + 0.1567f * width, num0 + 0.712f * height);
  vut[26] = new System.Drawing.PointF(num + 0f * width, num0 + 0.5978f * height);
  vut[27] = new System.Drawing.PointF(num + 0.1835f * width, num0 + 0.538f * height);
  System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
  path.AddPolygon(vut);
  return path;
}
internal override void DrawText()
{
  float num = 0f;
  // The text box starts at 28% and 36% of the shape bounds and spans 37% by 40%. For bounds of 200
  // by 100 at the origin, it is (56, 36, 74, 40).
  System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(ShapeModel.Bounds().X + ShapeModel.Bounds().Width * 0.28f, ShapeModel.Bounds().Y + ShapeModel.Bounds().Height * 0.36f, ShapeModel.Bounds().Width * 0.37f, ShapeModel.Bounds().Height * 0.4f);
  // With a visible line, each side shrinks by half the line weight so the text stays inside the
  // stroke.
  if (!ShapeModel.Line().IsNone())
  {    textBounds.Inflate(-(ShapeModel.Line().Weight() / 2f), -(ShapeModel.Line().Weight() / 2f));
  }
  // The indent is converted from points to pixels. Horizontal and Vertical270 text loses that much
  // width, Vertical and WordArtVertical text shifts right, and other directions are unaffected.
  num = DrawingHelper2.PointsToPixels(ShapeModel.Indent());
  if (ShapeModel.TextDirection() == ShapeKind2.Horizontal)
  {    textBounds.Width -= num;
  }
  else
  {    if ((ShapeModel.TextDirection() == ShapeKind2.Vertical))
    {      textBounds.X += num;
    }
    else
    {      if ((ShapeModel.TextDirection() == ShapeKind2.Vertical270))
      {        textBounds.Width -= num;
      }
      else
      {        if ((ShapeModel.TextDirection() == ShapeKind2.WordArtVertical))
        {          textBounds.X += num;
        }
      }
    }
  }
  // Offsets are applied after the indent, so they move the final box.
  textBounds.X += (float)ShapeModel.Offset().Left();
  textBounds.Y += (float)ShapeModel.Offset().Top();
  DrawingHelper2.DrawText(Canvas, ShapeModel, textBounds, ShapeModel.Text(), ShapeModel.Font(), ShapeModel.Indent(), ShapeModel.VerticalAlignment(), ShapeModel.TextDirection(), ShapeModel.HorizontalAlignment());
}
}

internal class ShapeRenderer : ShapeBase
{
internal ShapeRenderer(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
{
}
internal override void Draw()
{
  PresetShape geometry = null;
  long num = 0L;
  // The first adjustment value drives the geometry; 50000 is used when the adjustment list is
  // missing or empty.
  if (ShapeModel.Adjustments != null)
{    if (ShapeModel.Adjustments.Values.Count > 0)
    {      num = System.Convert.ToInt64(ShapeModel.Adjustments.Values[0]);
    }
    else
    {      num = 50000L;
    }
}
  else
{    num = 50000L;
}

// The geometry has one adjustment, one axis segment, one guide and a single path of a move
// followed by three lines; the numeric arguments are passed through as given.
geometry = new PresetShape(new DataRange[]{new DataRange(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), num)}, new AxisSegment[]{new AxisSegment(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), AxisKind.Horizontal, -27273042329602L, 27273042316901L, 100000L, false)}, (PathSegment[])null, new GuideTemplate[]{new GuideTemplate(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)}, new PathBuilder2[]{new PathBuilder2(new PathCommand[]{PathCommand.MoveTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo}, new long[]{-27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L}, 0L, 0L, ShadowStyle.None, true, true)}, new GuideHandle(-27273042329608L, -27273042329609L), new GuideHandle(-27273042329610L, -27273042329611L));
geometry.Kind(ChartLayout2.Default);
float num0 = 0f;
float num1 = 0f;

// Grouped or child shapes draw at OriginX and OriginY, while other shapes offset by the negated
// clip-bounds origin.
if (ShapeModel.IsGrouped || ShapeModel.IsChild)
{
    num0 = OriginX;
    num1 = OriginY;
}
else
{
    num0 = -ShapeModel.ClipBounds().X;
    num1 = -ShapeModel.ClipBounds().Y;
}

System.Drawing.RectangleF __rectangle = new System.Drawing.RectangleF(num0, num1, ShapeModel.Frame().Width, ShapeModel.Frame().Height);
// The caller's smoothing mode is saved so it can be restored after antialiased drawing.
System.Drawing.Drawing2D.SmoothingMode devHandler = Canvas.GetSmoothingMode();
Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
System.Drawing.Drawing2D.GraphicsPath __path = new System.Drawing.Drawing2D.GraphicsPath();
__path.AddRectangle(__rectangle);
// The frame rectangle is filled with the shape fill, and the geometry paths are only stroked.
DrawingHelper2.FillPath(ShapeModel.Fill(), __path);
System.Drawing.Pen pen = DrawingHelper2.CreatePen(ShapeModel.Line());
System.Drawing.Drawing2D.GraphicsPath[] pathes = geometry.GetGraphicsPaths(__rectangle.X, __rectangle.Y, __rectangle.Width, __rectangle.Height);
int num2 = pathes.Length;
if (num2 == 0)
{
    return;
}
    // When the line is None, no outlines are drawn, but the text is still drawn.
    for (int k = 0; k < num2; k++)
    {
        if (!ShapeModel.Line().IsNone())
        {
            Canvas.DrawPath(pen, pathes[k]);
        }
    }
base.DrawText();
Canvas.SetSmoothingMode(devHandler);
}
}
