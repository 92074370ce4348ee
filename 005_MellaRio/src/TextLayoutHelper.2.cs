/*
 * Measures and draws text for layout, including text rotated by a whole number of degrees.
 * DrawText and the Measure* methods handle 0 and 90 degrees (either sign) by swapping width and
 * height, and handle other angles by measuring unwrapped text and rotating it about the centre of
 * the box. MeasureTextInBox refines GDI+ widths by drawing the text into a small bitmap and
 * scanning its rightmost columns for ink. The int-based overloads convert to float and forward to
 * the float versions. Callers supply a RenderContext3 for all measuring and drawing; pixel
 * scanning alone uses a private Graphics over a Bitmap.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct TextLayoutHelper
{
  public static void DrawText(RenderContext3 graphics, Rectangle clipRectangle, string text, int degrees, Font font, Color brushColor, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    RectangleF clipRectangle1 = new RectangleF((float) clipRectangle.X, (float) clipRectangle.Y, (float) clipRectangle.Width, (float) clipRectangle.Height);
    TextLayoutHelper.DrawText(graphics, clipRectangle1, text, degrees, font, brushColor, HAlignment, VAlignment);
  }

  /// <summary>
  /// Only the absolute angle selects the case, while the rotation itself uses -degrees, so 90 and
  /// -90 both take the swapped-rectangle path but turn in opposite directions.
  /// </summary>
  public static void DrawText(RenderContext3 graphics, RectangleF clipRectangle, string text, int degrees, Font font, Color brushColor, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    StringFormat stringFormat = new StringFormat();
    stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(HAlignment);
    stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(VAlignment);
    int absDegrees = Math.Abs(degrees);
    switch (absDegrees)
    {
      case 0:
        graphics.DrawString(text, font, (Brush) new SolidBrush(brushColor), clipRectangle, stringFormat);
        break;
      // The origin moves to the box centre and the box is rebuilt with width and height swapped
      // around it; e.g. a 100x40 box at (10,20) becomes (-20,-50,40,100) about the point (60,40).
      case 90:
        graphics.TranslateTransform(clipRectangle.Left + clipRectangle.Width / 2f, clipRectangle.Top + clipRectangle.Height / 2f);
        graphics.RotateTransform((float) -degrees);
        clipRectangle = new RectangleF((float) (-(double) clipRectangle.Height / 2.0), (float) (-(double) clipRectangle.Width / 2.0), clipRectangle.Height, clipRectangle.Width);
        graphics.DrawString(text, font, (Brush) new SolidBrush(brushColor), clipRectangle, stringFormat);
        // The transform is cleared with ResetTransform, not restored from a saved copy, before the
        // next drawing call.
        graphics.ResetTransform();
        break;
      default:
        // The diagonal of the box bounds the unwrapped measurement; a 30x40 box allows 50 units.
        double d1 = Math.Sqrt(Math.Pow((double) clipRectangle.Width, 2.0) + Math.Pow((double) clipRectangle.Height, 2.0));
        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
        SizeF sizeF = graphics.MeasureString(text, font, (int) d1, stringFormat);
        graphics.TranslateTransform(clipRectangle.Left + clipRectangle.Width / 2f, clipRectangle.Top + clipRectangle.Height / 2f);
        graphics.RotateTransform((float) -degrees);
        // A rectangle exactly the size of the measured text, centred on the rotated origin, so the
        // text sits on the centre of the clip box.
        RectangleF layoutRectangle = new RectangleF((float) (-(double) sizeF.Width / 2.0), (float) (-(double) sizeF.Height / 2.0), sizeF.Width, sizeF.Height);
        graphics.DrawString(text, font, (Brush) new SolidBrush(brushColor), layoutRectangle, stringFormat);
        graphics.ResetTransform();
        break;
    }
  }

  public static Size MeasureRotatedText(RenderContext3 graphics, string text, int degrees, Font font, Size boundingBox, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    SizeF boundingBox1 = new SizeF((float) boundingBox.Width, (float) boundingBox.Height);
    return TextLayoutHelper.MeasureRotatedText(graphics, text, degrees, font, boundingBox1, HAlignment, VAlignment);
  }

  public static Size MeasureRotatedText(RenderContext3 graphics, string text, int degrees, Font font, SizeF boundingBox, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    // When the text ends with the value RecordTableEnumerator.b returns for 19, that value is
    // appended once more before measuring.
    if (text.EndsWith(RecordTableEnumerator.b("", 19)))
      text += RecordTableEnumerator.b("", 19);
    Size size = TextLayoutHelper.MeasureLines(graphics, text, font, boundingBox, HAlignment, VAlignment);
    int absDegrees = Math.Abs(degrees);
    switch (absDegrees)
    {
      case 0:
        return size;
      case 90:
        // The box is truncated to whole units and swapped, then the result is swapped back, so 90
        // degrees reports the upright size of sideways text.
        Size rotated = TextLayoutHelper.MeasureLines(graphics, text, font, new SizeF((float) ((int) boundingBox.Height), (float) ((int) boundingBox.Width)), HAlignment, VAlignment);
        return new Size(rotated.Height, rotated.Width);
      default:
        // Other angles measure the text unwrapped from the origin and fit its rotated bounds into
        // the box.
        return TextLayoutHelper.FitRotatedSize(graphics.MeasureString(text, font, new PointF(0.0f, 0.0f), new StringFormat(StringFormat.GenericTypographic)), boundingBox, absDegrees);
    }
  }

  private static Size MeasureLines(RenderContext3 gdip, string text, Font font, SizeF boundingBox, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    StringFormat format = new StringFormat();
    format.Alignment = TextLayoutHelper.ToStringAlignment(HAlignment);
    format.LineAlignment = TextLayoutHelper.ToStringAlignment(VAlignment);
    SizeF layoutArea = gdip.MeasureString(text, font, boundingBox, format);
    int width = MathUtil.RoundToInt((double) layoutArea.Width);
    int height = MathUtil.RoundToInt((double) layoutArea.Height);
    // For EmfPageRenderer2, text containing newlines is measured one line at a time: the width is
    // the widest line and the height is the sum of the line heights.
    if (gdip is EmfPageRenderer2 && text != null && text.Contains("\n"))
    {
      string[] strArray = text.Split("\n".ToCharArray());
      width = 0;
      height = 0;
      for (int index = 0; index < strArray.Length; ++index)
      {
        SizeF sizeF = gdip.MeasureString(strArray[index], font, boundingBox, format);
        width = (double) width < (double) sizeF.Width ? MathUtil.RoundToInt((double) sizeF.Width) : width;
        height += MathUtil.RoundToInt((double) sizeF.Height);
      }
    }
    return new Size(width, height);
  }

  private static Size FitRotatedSize(SizeF textSize, SizeF boundingBox, int degrees)
  {
    // Only degrees modulo 90 count, so 135 gives the same result as 45.
    double d = Math.Abs((double) degrees % 90.0) / 180.0 * Math.PI;
    // Worked case: 100x20 text at 45 degrees gives about 84.85 by 84.85; in a 60x100 box the width
    // clamps to 60 and the height scales to 60, giving 60x60.
    double width = (double) textSize.Width * Math.Cos(d) + (double) textSize.Height * Math.Sin(d);
    double height = (double) textSize.Width * Math.Sin(d) + (double) textSize.Height * Math.Cos(d);
    // Each clamp scales the other side by the same ratio, keeping the aspect of the rotated
    // bounds.
    if (width > (double) boundingBox.Width)
    {
      height = (double) boundingBox.Width * height / width;
      width = (double) boundingBox.Width;
    }
    if (height > (double) boundingBox.Height)
    {
      width = (double) boundingBox.Height * width / height;
      height = (double) boundingBox.Height;
    }
    return new Size(MathUtil.RoundToInt(width), MathUtil.RoundToInt(height));
  }

  internal static Size MeasureTextSize(RenderContext3 gdip, string text, Font font)
  {
    SizeF sizeF = gdip.MeasureString(text, font);
    int width = MathUtil.RoundToInt((double) sizeF.Width);
    int height = MathUtil.RoundToInt((double) sizeF.Height);
    return new Size(width, height);
  }

  public static Size MeasureFittedText(RenderContext3 gdip, string text, int degrees, Font font, Size boundingBox, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    SizeF boundingBox1 = new SizeF((float) boundingBox.Width, (float) boundingBox.Height);
    return TextLayoutHelper.MeasureFittedText(gdip, text, degrees, font, boundingBox1, HAlignment, VAlignment);
  }

  /// <summary>
  /// Same angle handling as MeasureRotatedText, but it measures with a typographic format, has no
  /// per-line EMF handling and adds no suffix to the text.
  /// </summary>
  public static Size MeasureFittedText(RenderContext3 gdip, string text, int degrees, Font font, SizeF boundingBox, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    int absDegrees = Math.Abs(degrees);
    switch (absDegrees)
    {
      case 0:
        return TextLayoutHelper.MeasureAlignedText(gdip, text, font, boundingBox, HAlignment, VAlignment);
      case 90:
        Size rotated = TextLayoutHelper.MeasureAlignedText(gdip, text, font, new SizeF((float) ((int) boundingBox.Height), (float) ((int) boundingBox.Width)), HAlignment, VAlignment);
        return new Size(rotated.Height, rotated.Width);
      default:
        return TextLayoutHelper.FitRotatedSize(gdip.MeasureString(text, font, new PointF(0.0f, 0.0f), new StringFormat(StringFormat.GenericTypographic)), boundingBox, absDegrees);
    }
  }

  private static Size MeasureAlignedText(RenderContext3 gdip, string text, Font font, SizeF boundingBox, TextAlignment HAlignment, TextAlignment VAlignment)
  {
    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
    format.Alignment = TextLayoutHelper.ToStringAlignment(HAlignment);
    format.LineAlignment = TextLayoutHelper.ToStringAlignment(VAlignment);
    SizeF sizeF = gdip.MeasureString(text, font, boundingBox, format);
    int width = MathUtil.RoundToInt((double) sizeF.Width);
    int height = MathUtil.RoundToInt((double) sizeF.Height);
    return new Size(width, height);
  }

  /// <summary>
  /// A maximum width of int.MaxValue means no wrapping occurs in practice; both sides are rounded
  /// to whole units.
  /// </summary>
  public static SizeF MeasureUnboundedText(RenderContext3 gdip, string text, Font font)
  {
    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
    SizeF sizeF = gdip.MeasureString(text, font, int.MaxValue, format);
    int width = MathUtil.RoundToInt((double) sizeF.Width);
    return new SizeF((float) width, (float) MathUtil.RoundToInt((double) sizeF.Height));
  }

  public static SizeF MeasureTextInBox(RenderContext3 gdip, string text, Font font, Size boundingBox)
  {
    SizeF boundingBox1 = new SizeF((float) boundingBox.Width, (float) boundingBox.Height);
    return TextLayoutHelper.MeasureTextInBox(gdip, text, font, boundingBox1);
  }

  /// <summary>
  /// Returns a width of zero and one line height for null or empty text.
  /// </summary>
  public static SizeF MeasureTextInBox(RenderContext3 gdip, string text, Font font, SizeF boundingBox)
  {
    int lineHeight = MathUtil.RoundToInt(gdip.GetFontMetrics().GetLineHeight(font));
    if (text == null || text.Length == 0)
      return new SizeF(0.0f, (float) lineHeight);
    Regex regex = new Regex("^\\s+");
    Regex regex2 = new Regex("\\s+$");
    if (!regex2.IsMatch(text) && regex2.IsMatch(text.Substring(text.Length - 1)))
      text += RecordTableEnumerator.b("", 16);
    // Text ending, but not starting, with whitespace is measured with trailing spaces counted;
    // multi-line results are returned as they are.
    if (!regex.IsMatch(text) && regex2.IsMatch(text))
    {
      SizeF textSize = gdip.MeasureString(text, font, new PointF(0.0f, 0.0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
      if ((double) textSize.Height > (double) lineHeight * 1.5)
        return textSize;
      // The text is wrapped in "1" markers and the width of both markers is subtracted, giving the
      // width of the text including its trailing space. The wrapped string neither starts nor ends
      // with whitespace, so the recursive calls take the bitmap path below. A non-positive
      // difference falls back to a fifth of a line height, e.g. 3 for a 15-unit line.
      string marker = "1";
      string wrapped = marker + text + marker;
      SizeF boundingBox1 = new SizeF((float) int.MaxValue, (float) int.MaxValue);
      SizeF sizeF3 = TextLayoutHelper.MeasureTextInBox(gdip, marker, font, boundingBox1);
      SizeF sizeF2 = TextLayoutHelper.MeasureTextInBox(gdip, wrapped, font, boundingBox1);
      float num4 = (double) sizeF2.Width - 2.0 * (double) sizeF3.Width > 0.0 ? sizeF2.Width - 2f * sizeF3.Width : (float) lineHeight / 5f;
      return new SizeF(num4, textSize.Height);
    }
    StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
    stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    SizeF sizeF1 = gdip.MeasureString(text, font, boundingBox, stringFormat);
    bool padded = false;
    // A single-line result (under 1.5 line heights) gets the value of RecordTableEnumerator.b for
    // 16 appended, and the box is widened by one line height so the extra text fits on the same
    // line.
    if ((double) sizeF1.Height < (double) lineHeight * 1.5)
    {
      text += RecordTableEnumerator.b("", 16);
      boundingBox.Width += (float) lineHeight;
      sizeF1 = gdip.MeasureString(text, font, boundingBox, stringFormat);
      padded = true;
    }
    int height = MathUtil.RoundToInt((double) sizeF1.Height);
    // A zero-height or zero-width result skips the pixel scan.
    if (height < 1 || (double) sizeF1.Width < 1.0)
      return sizeF1;
    // The bitmap covers only the right end of the text: 10% of its width, at least 10 pixels; e.g.
    // 250 gives 25, and 60 gives 10.
    int num1 = (int) ((double) sizeF1.Width * 0.1);
    if (num1 < 10)
      num1 = 10;
    Bitmap bitmap = new Bitmap(num1, height);
    Graphics graphics1 = Graphics.FromImage((Image) bitmap);
    float width = (float) MathUtil.RoundToInt((double) sizeF1.Width);
    if (padded)
    {
      graphics1.Clear(Color.White);
      // The text is drawn so that its measured right edge meets the bitmap's right edge. Each
      // column scanned leftward lowers the width by one, and the scan stops at the first non-white
      // pixel in the middle row.
      graphics1.DrawString(text, font, Brushes.Black, (float) num1 - width, 0.0f, stringFormat);
      // Because the width is lowered before the pixel test, the inked column is also removed. With
      // width 100 and ink first found at column 7 of 10, the result is 97.
      for (int x = num1 - 1; x >= 0; --x)
      {
        --width;
        if (bitmap.GetPixel(x, lineHeight / 2).R != (byte) 255)
          break;
      }
    }
    else
    {
      graphics1.Clear(Color.White);
      RectangleF layoutRectangle = new RectangleF((float) num1 - width, 0.0f, width, (float) height);
      graphics1.DrawString(text, font, Brushes.Black, layoutRectangle, stringFormat);
      // Every row of a column is tested here, and a found ink pixel adds the last step back. With
      // the same ink at column 7 of 10, the result is 98.
      for (int x = num1 - 1; x >= 0; --x)
      {
        --width;
        int y = 0;
        while (y < height && bitmap.GetPixel(x, y).R == (byte) 255)
          ++y;
        if (y < height)
        {
          ++width;
          break;
        }
      }
    }
    if (bitmap != null)
      bitmap.Dispose();
    if (graphics1 != null)
      graphics1.Dispose();
    return new SizeF(width, (float) height);
  }

  public static StringAlignment ToStringAlignment(TextAlignment alignment)
  {
    // Left and Top map to Near, Right and Bottom map to Far, and Center or any other value maps to
    // Center.
    switch (alignment)
    {
      case TextAlignment.Center:
        return StringAlignment.Center;
      case TextAlignment.Left:
      case TextAlignment.Top:
        return StringAlignment.Near;
      case TextAlignment.Right:
      case TextAlignment.Bottom:
        return StringAlignment.Far;
      default:
        return StringAlignment.Center;
    }
  }

  /// <summary>
  /// Splits only on "\n", so a "\r" stays in its line and is measured. Empty input is one empty
  /// line; the result is the widest line, or 0. With setWidth, each width is rounded to a whole
  /// unit.
  /// </summary>
  public static float MeasureLongestLine2(RenderContext3 gdip, string value, Font font, bool setWidth)
  {
    string[] strArray = new Regex("\n").Split(value);
    float val1_1 = 0.0f;
    for (int index = 0; index < strArray.Length; ++index)
    {
      SizeF sizeF2 = !setWidth ? gdip.MeasureString(strArray[index], font) : MathUtil.ToSizeF(TextLayoutHelper.MeasureTextSize(gdip, strArray[index], font));
      if ((double) sizeF2.Width > (double) val1_1)
        val1_1 = sizeF2.Width;
    }
    return val1_1;
  }

  public static float MeasureLongestLine(RenderContext3 gdip, string value, Font font, bool setWidth)
  {
    string[] strArray = new Regex("\n").Split(value);
    float val1_1 = 0.0f;
    for (int index = 0; index < strArray.Length; ++index)
    {
      // With setWidth, each line is measured unwrapped with a typographic format and rounded.
      SizeF sizeF = !setWidth ? gdip.MeasureString(strArray[index], font) : TextLayoutHelper.MeasureUnboundedText(gdip, strArray[index], font);
      if ((double) sizeF.Width > (double) val1_1)
        val1_1 = sizeF.Width;
    }
    return val1_1;
  }

  public static SizeF MeasureTextOverflow(RenderContext3 gdip, string text, Font font)
  {
    // Returns how much the plain rounded measurement exceeds the pixel-refined measurement in an
    // unbounded box, per dimension.
    Size size1 = new Size(int.MaxValue, int.MaxValue);
    Size size2 = TextLayoutHelper.MeasureTextSize(gdip, text, font);
    SizeF sizeF = TextLayoutHelper.MeasureTextInBox(gdip, text, font, size1);
    return new SizeF((float) (size2.Width - sizeF.Width), (float) (size2.Height - sizeF.Height));
  }
}
