/*
 * Draws value labels along a horizontal band of a chart rectangle, then evenly spaced tick marks
 * across the same span. DrawDataLabels passes a segment from the rectangle's left to right edge at
 * height A_3 to aqnf().afxf, and computes one label row height shared by every label. It walks the
 * values in A_1.aqmi, mapping each linearly between the range's minimum and maximum onto the
 * rectangle width, in mirrored order when A_1's flag is set. For each value not skipped it draws
 * formatted text and calls DrawLeaderLine, then DrawSeriesLabels adds the ticks, and shape.aqiy()
 * runs last.
 */
using System;
using System.Drawing;

internal partial struct GridRenderer
{
 internal static void DrawDataLabels(RenderContext A_0, AxisRange A_1, bool A_2, float A_3, Rectangle A_4, DataSeries2 A_5)
 {
  // When aduu reports the rectangle, the method returns before anything is drawn, so
  // DrawSeriesLabels and shape.aqiy() are skipped as well.
  if (MathHelper.aduu(A_4))
  {
   return;
  }

  ElementKind2 kind = A_5.afwe();
  ChartArea area = A_1.aqnd();
  TextStyle2 style = A_1.__ne7f6c011776e8db7cd330b54();
  // Only the item at index 0 supplies the format and linked flag; with no such item the format is
  // empty, linked is false and usePointFormat stays false.
  DataPoint2 point = A_5.afvs().hgz(0);
  string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
  bool linked = point != null && point.__n4ec9599fc203d176a301536c();
  bool usePointFormat = false;

  if (style.__n4e07408562bedb8b60ce05c1() && point != null)
  {
   usePointFormat = true;
  }

  A_1.aqnf().afxf(A_4.X, A_3, A_4.Right, A_3);
  LabelShape2 shape = A_1.__n4b227777d4dd1fc61c6f884f();
  float top = 0f;
  // Example: aqng of 3 gives padding 6, so with placement 1 and Bottom 200 the row starts at 206
  // and the shape's Y becomes 206 plus aqmd.
  float padding = 2 * A_1.aqng();
  float halfWidth = A_1.aqmc / 2f;

  // aqmj picks the row: 1 below the rectangle, 2 above it, 3 beside the A_3 line (above when A_2
  // is true, below otherwise); any other value leaves top at 0.
  if (A_1.aqmj == 1)
  {
   top = A_4.Bottom;
   top += padding;
   shape.aqix().hhm.Y = (int) (top + A_1.aqmd);
  }
  else if (A_1.aqmj == 2)
  {
   top = A_4.Y - A_1.aqmd;
   shape.aqix().hhm.Y = (int) top - shape.aqix().__n535fa30d7e25dd8a49f15367();
  }
  else if (A_1.aqmj == 3)
  {
   if (A_2)
   {
    top = A_3 - A_1.aqmd;
    shape.aqix().hhm.Y = (int) top - shape.aqix().__n535fa30d7e25dd8a49f15367();
   }
   else
   {
    top = A_3;
    top += padding;
    shape.aqix().hhm.Y = (int) (top + A_1.aqmd);
   }
  }

  // Right-aligns the shape with the rectangle's right edge.
  shape.aqix().hhm.X = A_4.Right - shape.aqix().hhm.Width;

  if (A_1.__n2c624232cdd221771294dfbb())
  {
   for (int index = A_1.aqmi.Count - 1; index >= 0; index--)
   {
    double value = (double) A_1.aqmi[index];

    // Indexes 2 and up are compared with their predecessor, indexes 0 and 1 with their successor;
    // the value is skipped unless the pair's absolute aduv result equals aduq of the range's value
    // at the pair's digit count. A single-value list enters neither branch, so that value is
    // always drawn.
    if (index - 1 > 0)
    {
     double previous = (double) A_1.aqmi[index - 1];
     int digits = MathHelper.aduq(new double[] { value, previous });
     if (Math.Abs(MathHelper.aduv(value, previous)) != MathHelper.aduq(A_1.__n8527a891e224136950ff32ca(), digits))
     {
      continue;
     }
    }
    else if (index + 1 < A_1.aqmi.Count)
    {
     double next = (double) A_1.aqmi[index + 1];
     int digits = MathHelper.aduq(new double[] { value, next });
     if (Math.Abs(MathHelper.aduv(value, next)) != MathHelper.aduq(A_1.__n8527a891e224136950ff32ca(), digits))
     {
      continue;
     }
    }

    // Mirrored mapping: with min 0, max 10, X 100 and Width 200, value 10 lands at 100 and value 0
    // at 300.
    float x = (float) (A_4.X + (A_1.__nb17ef6d19c7a5b1ee83b907c() - value) / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * A_4.Width);

    // aqmj 0 draws no text, but the leader line below is still drawn.
    if (A_1.aqmj != 0)
    {
     if (ListBuilder.awyi(kind))
     {
      // Both this division and the replaced format persist, so the new format also applies to
      // later values in the loop.
      value /= 100d;
      format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
     }

     string text;
     Color color = style.__n6b86b273ff34fce19d6b804e();
     // Scales by ten to the power of the shape's value truncated to int, after any division by
     // 100.
     value *= Math.Pow(10d, (int) A_1.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());

     if (usePointFormat)
     {
      text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object) value, format, linked);
      color = TextFormatter2.xfv((object) value, format, color);
     }
     else
     {
      text = FormatCellValue(A_1, value);
      color = TextFormatter2.xfv((object) value, style.__nd4735e3a265e16eee03f5971(), color);
     }

     // The text box is centred on x with width aqmc, starts at the shared top and is aqmd minus
     // padding tall.
     RectangleF bounds = new RectangleF(x - halfWidth, top, A_1.aqmc, A_1.aqmd - padding);
     DrawRotatedText(A_0, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, TextAlignment.Center, TextAlignment.Center);
    }

    DrawLeaderLine(A_0, A_1, A_2, x, A_3, A_4);
   }
  }
  else
  {
   for (int index = 0; index < A_1.aqmi.Count; index++)
   {
    double value = (double) A_1.aqmi[index];

    if (index - 1 > 0)
    {
     double previous = (double) A_1.aqmi[index - 1];
     int digits = MathHelper.aduq(new double[] { value, previous });
     if (Math.Abs(MathHelper.aduv(value, previous)) != MathHelper.aduq(A_1.__n8527a891e224136950ff32ca(), digits))
     {
      continue;
     }
    }
    else if (index + 1 < A_1.aqmi.Count)
    {
     double next = (double) A_1.aqmi[index + 1];
     int digits = MathHelper.aduq(new double[] { value, next });
     if (Math.Abs(MathHelper.aduv(value, next)) != MathHelper.aduq(A_1.__n8527a891e224136950ff32ca(), digits))
     {
      continue;
     }
    }

    // Forward mapping: with min 0, max 10, value 10 lands at the right edge X + Width.
    float x = (float) (A_4.X + (value - A_1.__nf5ca38f748a1d6eaf726b8a4()) / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * A_4.Width);

    if (A_1.aqmj != 0)
    {
     if (ListBuilder.awyi(kind))
     {
      value /= 100d;
      format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
     }

     string text;
     Color color = style.__n6b86b273ff34fce19d6b804e();
     value *= Math.Pow(10d, (int) A_1.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());

     if (usePointFormat)
     {
      text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object) value, format, linked);
      color = TextFormatter2.xfv((object) value, format, color);
     }
     else
     {
      text = FormatCellValue(A_1, value);
      color = TextFormatter2.xfv((object) value, style.__nd4735e3a265e16eee03f5971(), color);
     }

     RectangleF bounds = new RectangleF(x - halfWidth, top, A_1.aqmc, A_1.aqmd - padding);
     DrawRotatedText(A_0, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, TextAlignment.Center, TextAlignment.Center);
    }

    DrawLeaderLine(A_0, A_1, A_2, x, A_3, A_4);
   }
  }

  // Ticks cover the same horizontal span as the labels.
  DrawSeriesLabels(A_0, A_1, A_2, A_3, A_4.X, A_4.Right, A_4);
  shape.aqiy();
 }

 private static void DrawSeriesLabels(RenderContext A_0, AxisRange A_1, bool A_2, float A_3, float A_4, float A_5, Rectangle A_6)
 {
  if (A_1.__n4523540f1504cd17100c4835() == Alignment3.None)
  {
   return;
  }

  // The crossing range's aqml flag reverses the direction chosen from A_2 for Inside and Outside.
  AxisRange crossing = SelectChildSource(A_1);
  bool drawUp = false;
  bool drawDown = false;
  Alignment3 alignment = A_1.__n4523540f1504cd17100c4835();

  // Alignment values matched by no case leave both flags false, so the loop still runs but draws
  // nothing.
  switch (alignment)
  {
   case Alignment3.Cross:
    drawUp = true;
    drawDown = true;
    break;

   case Alignment3.Inside:
    drawUp = true;
    if (A_2)
    {
     drawUp = false;
     drawDown = true;
    }
    if (crossing.aqml)
    {
     if (A_2)
     {
      drawUp = true;
      drawDown = false;
     }
     else
     {
      drawUp = false;
      drawDown = true;
     }
    }
    break;

   case Alignment3.Outside:
    drawDown = true;
    if (A_2)
    {
     drawDown = false;
     drawUp = true;
    }
    if (crossing.aqml)
    {
     if (A_2)
     {
      drawUp = false;
      drawDown = true;
     }
     else
     {
      drawUp = true;
      drawDown = false;
     }
    }
    break;
  }

  // Example: interval 2 over a range of 10 and a span of 200 gives 40 pixels, placing six ticks
  // from 0 to 200.
  float step = (float) (A_1.__n4ec9599fc203d176a301536c() / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * (A_5 - A_4));
  float position;

  if (A_1.__n2c624232cdd221771294dfbb())
  {
   position = A_5;
   // Mirrored ticks start at the right edge and walk left.
   step = -step;
  }
  else
  {
   position = A_4;
  }

  // The first tick is always drawn; the loop stops once position leaves the closed span A_4 to
  // A_5.
  do
  {
   if (drawUp)
   {
    // Up ticks run from A_3 to A_3 minus aqnn, down ticks to A_3 plus aqnn.
    A_1.aqnf().afxf(position, A_3, position, A_3 - A_1.aqnn());
   }

   if (drawDown)
   {
    A_1.aqnf().afxf(position, A_3, position, A_3 + A_1.aqnn());
   }

   position += step;
  }
  while (A_4 <= position && position <= A_5);
 }
}
