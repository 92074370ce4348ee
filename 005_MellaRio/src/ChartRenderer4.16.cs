/*
 * Draws an axis line and places one text label per entry of the series' label list along it. It
 * first derives a pixel shift from the axis values and the model's length, draws the shifted
 * and/or unshifted line, and may move the line endpoints by that shift. It then splits the line
 * into equal steps from a date-difference count and computes a box for each label. The box goes
 * beside the line, above or below it depending on its slope and on the sign of a model value. It
 * finishes by drawing a dashed edge with the same shift.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4 {
  private static void PlaceLabels(RenderContext2 context, ChartSeries2 series) {
    ChartModel4 model = series.pab();
    model.ahcy();
    PointF[] points = GeometryHelper.arxv(model);
    bool flatAxis = false;
    // Set when the two compared axis values are equal; only used later to keep the negative-value
    // branch from placing labels.
    if (model.ahcu().__nf5ca38f748a1d6eaf726b8a4() == model.ahcu().__n4b227777d4dd1fc61c6f884f()) {
      flatAxis = true;
    }

    // Which pair of axis values is subtracted depends on the axis flag; the result is the span
    // that is converted to a pixel shift.
    double distance;
    if (model.ahcu().__n44cb730c420480a0477b505a()) {
      distance = model.ahcu().__nb17ef6d19c7a5b1ee83b907c() - model.ahcu().__n4b227777d4dd1fc61c6f884f();
    } else {
      distance = model.ahcu().__n4b227777d4dd1fc61c6f884f() - model.ahcu().__nf5ca38f748a1d6eaf726b8a4();
    }
    // Shift is the distance's fraction of the full range times the model length, truncated toward
    // zero; e.g. distance 5 over a range of 20 with length 200 gives 50 pixels.
    int shift = (int)(distance / (model.ahcu().__nb17ef6d19c7a5b1ee83b907c() -
        model.ahcu().__nf5ca38f748a1d6eaf726b8a4()) * model.ahcy().hmt());
    if (shift != 0) {
      LineRenderer.DrawLine(context, points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift, series.pae());
    }
    if (model.__n59e19706d51d39f66711c265() >= 0) {
      LineRenderer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, series.pae());
    }
    // Moving both endpoints here makes every label position below follow the shifted line, not the
    // original one.
    if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.NextToAxis) {
      points[0].Y -= shift;
      points[1].Y -= shift;
    }

    model.ahcs();
    TextStyle textStyle = series.pah();
    ArrayList cellValues = model.ahcs().aryk();
    float margin = series.pah().hni();

    double angle;
    // A vertical line has no finite slope, so its angle is set to a right angle directly instead
    // of dividing by zero.
    if (points[1].X == points[0].X) {
      angle = Math.PI / 2;
    } else {
      angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
    }
    int degrees = MathHelper.ayjp(180d * angle / Math.PI);
    bool nearlyHorizontal = false;
    // Small rounded angles are treated like a horizontal line, so labels go below or above it
    // instead of to its side.
    if (degrees <= MathHelper.ayjl) {
      nearlyHorizontal = true;
    }

    int rangeMax = (int)series.__nb17ef6d19c7a5b1ee83b907c();
    int rangeMin = (int)series.__nf5ca38f748a1d6eaf726b8a4();
    AxisScale2 scale = series.__nd4735e3a265e16eee03f5971();
    bool onTickMarks = series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();

    // On tick marks there is one slot more than the date difference; otherwise at least one slot
    // is kept so the step division below never divides by zero.
    int count;
    if (onTickMarks) {
      count = GetDateDifference(scale, rangeMax, rangeMin, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
    } else {
      count = GetDateDifference(scale, rangeMax, rangeMin, series.pab().__n7a61b53701befdae0eeeffae());
      if (count == 0) {
        count = 1;
      }
    }

    float stepX = (float)(points[1].X - points[0].X) / count;
    float stepY = (float)(points[1].Y - points[0].Y) / count;
    ArrayList labels = series.ozh;
    for (int index = 0; index < labels.Count; index++) {
      int labelIndex = index;
      // With this series flag set, labels are read from the end of the list, while index still
      // drives the position, so the order on the axis is reversed.
      if (series.__n44cb730c420480a0477b505a()) {
        labelIndex = labels.Count - 1 - index;
      }
      object value = series.ozh[labelIndex];
      Color color = textStyle.__n6b86b273ff34fce19d6b804e();
      string text = FormatCellValue(series, value);
      color = TextFormatter.bbja(value, textStyle.__nd4735e3a265e16eee03f5971(), color);
      // The first cell whose converted value equals the label value supplies the number format and
      // linked flag, replacing the text and colour computed above; later matches are ignored.
      if (textStyle.__n4e07408562bedb8b60ce05c1() && model.ahcs().aryf) {
        string numberFormat = "";
        bool linked = false;
        foreach (CellValue3 cell in cellValues) {
          if (AxisTickCalculator.ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae()) ==
              Convert.ToInt32(value)) {
            numberFormat = cell.__nd4735e3a265e16eee03f5971();
            linked = cell.__n6b86b273ff34fce19d6b804e();
            text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), value, numberFormat, linked);
            color = TextFormatter.bbja(value, numberFormat, color);
            break;
          }
        }
      }

      // Text and colour are still computed for this kind, but no box is built or drawn.
      if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.None) {
        continue;
      }

      RectangleF bounds = RectangleF.Empty;
      TextAlignment horizontalAlign = TextAlignment.Center;
      TextAlignment verticalAlign = TextAlignment.Center;
      if (model.__n59e19706d51d39f66711c265() >= 0) {
        if (points[0].Y == points[1].Y) {
          // Box is centred on the middle of slot index; e.g. start 100, step 50, index 2, width 40
          // gives X 205. Without tick marks it moves back half a step to 180, centring on the slot
          // boundary.
          bounds.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
          bounds.Y = points[0].Y + margin;
          verticalAlign = TextAlignment.Top;
          if (!onTickMarks) {
            bounds.X -= stepX / 2f;
          }
          bounds.Width = series.ozb;
          bounds.Height = series.ozc;
        } else if (nearlyHorizontal) {
          bounds.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
          bounds.Y = points[0].Y + index * stepY + stepY / 2f;
          bounds.Y += margin;
          verticalAlign = TextAlignment.Top;
          bounds.Width = series.ozb;
          bounds.Height = series.ozc;
          if (!onTickMarks) {
            bounds.X -= stepX / 2f;
            bounds.Y -= stepY / 2f;
          }
        } else {
          // Horizontal distance that keeps a box of this height plus the margin clear of a line at
          // this angle; at a right angle the first term is near zero and the offset is about the
          // margin.
          float sideOffset = (float)(series.ozc / 2f / Math.Tan(angle) + margin / Math.Sin(angle));
          // The signs of the two steps give the line's direction; the box goes on the side that
          // matches it and is aligned toward the line.
          if (stepX > 0f && stepY > 0f) {
            bounds.X = points[0].X + index * stepX + stepX / 2f - sideOffset - series.ozb;
            horizontalAlign = TextAlignment.Right;
          } else if (stepX < 0f && stepY > 0f) {
            bounds.X = points[0].X + index * stepX + stepX / 2f + sideOffset;
            horizontalAlign = TextAlignment.Left;
          } else if (stepX < 0f && stepY < 0f) {
            bounds.X = points[0].X + index * stepX + stepX / 2f - sideOffset - series.ozb;
            horizontalAlign = TextAlignment.Right;
          } else {
            bounds.X = points[0].X + index * stepX + stepX / 2f + sideOffset;
            horizontalAlign = TextAlignment.Left;
          }
          bounds.Y = points[0].Y + index * stepY + stepY / 2f - series.ozc / 2f;
          bounds.Width = series.ozb;
          bounds.Height = series.ozc;
          if (!onTickMarks) {
            bounds.X -= stepX / 2f;
            bounds.Y -= stepY / 2f;
          }
        }
      } else if (model.__n59e19706d51d39f66711c265() < 0) {
        if (!flatAxis && series.__n6f4b6612125fb3a0daecd279() == ValueKind8.NextToAxis) {
          if (points[0].Y == points[1].Y) {
            bounds.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
            // Here the box sits above the line: its full height plus the margin is taken off the
            // line's Y.
            bounds.Y = points[0].Y - series.ozc - margin;
            if (!onTickMarks) {
              bounds.X -= stepX / 2f;
            }
            bounds.Width = series.ozb;
            bounds.Height = series.ozc;
          } else if (nearlyHorizontal) {
            bounds.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
            bounds.Y = points[0].Y + index * stepY + stepY / 2f;
            bounds.Y -= margin;
            bounds.Y -= series.ozc;
            verticalAlign = TextAlignment.Bottom;
            bounds.Width = series.ozb;
            bounds.Height = series.ozc;
            if (!onTickMarks) {
              bounds.X -= stepX / 2f;
              bounds.Y -= stepY / 2f;
            }
          } else {
            float edgeOffset = (float)(series.ozc / 2f / Math.Tan(angle) + margin / Math.Sin(angle));
            if (stepX > 0f && stepY < 0f) {
              bounds.X = points[0].X + index * stepX + stepX / 2f - edgeOffset - series.ozb;
              horizontalAlign = TextAlignment.Right;
            } else if (stepX < 0f && stepY < 0f) {
              bounds.X = points[0].X + index * stepX + stepX / 2f + edgeOffset;
              horizontalAlign = TextAlignment.Left;
            } else if (stepX < 0f && stepY > 0f) {
              bounds.X = points[0].X + index * stepX + stepX / 2f - edgeOffset - series.ozb;
              horizontalAlign = TextAlignment.Right;
            } else {
              bounds.X = points[0].X + index * stepX + stepX / 2f + edgeOffset;
              horizontalAlign = TextAlignment.Left;
            }
            bounds.Y = points[0].Y + index * stepY + stepY / 2f - series.ozc / 2f;
            bounds.Width = series.ozb;
            bounds.Height = series.ozc;
            if (!onTickMarks) {
              bounds.X -= stepX / 2f;
              bounds.Y -= stepY / 2f;
            }
          }
        }
      }

      // Empty or non-positive boxes from the skipped branches are not drawn; the float box is
      // rounded to whole pixels for drawing.
      if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f) {
        DrawRotatedText(context, Rectangle.Round(bounds), text, textStyle.__nef2d127de37b942baad06145(),
            textStyle.__n5feceb66ffc86f38d952786c(), color, horizontalAlign, verticalAlign);
      }
    }

    // Uses the same shift as the lines drawn at the start.
    DrawDashedEdge(context, series, shift);
  }
}
