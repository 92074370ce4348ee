/// <summary>
/// Turns a GradientFill into a GDI+ brush that covers a path's bounds. CreateBrush measures the
/// target from the path and gets the stop colors from BuildColorBlend. It then picks a linear brush
/// or a path gradient brush by Mode(), and uses BuildGradientPath to build the shape for the
/// Rectangle and Circle modes. BuildColorBlend sorts the fill's stops, scales their color by
/// brightness, pads them to span 0 to 1 and mirrors them for path gradients. The only stored state
/// is the fill given to the constructor.
/// </summary>
internal class GradientBrushBuilder2 {
  private GradientFill gradientFill;

  internal GradientBrushBuilder2(GradientFill fill) {
    gradientFill = fill;
  }

  internal System.Drawing.Brush CreateBrush(System.Drawing.Drawing2D.GraphicsPath
  path, System.Drawing.Pen pen, Worksheet2 sheet, bool flag, float brightness) {
    System.Drawing.RectangleF bounds = default;
    System.Drawing.Drawing2D.ColorBlend blend = default;
    System.Drawing.Drawing2D.LinearGradientBrush linearBrush;
    System.Drawing.Drawing2D.GraphicsPath rectanglePath;
    System.Drawing.Drawing2D.PathGradientBrush rectangleBrush;
    System.Drawing.Drawing2D.GraphicsPath circlePath;
    System.Drawing.Drawing2D.PathGradientBrush circleBrush, shapeBrush;
    // Widen replaces the caller's path with the outline a stroke of this pen covers, so the
    // gradient spans the stroke, and the passed path stays changed afterwards.
    if (pen != null) {
      path.Widen(pen);
    }
    bounds = path.GetBounds();
    // A zero or negative extent gives a brush of Color.Empty, which is fully transparent, because
    // LinearGradientBrush rejects a zero-size rectangle.
    if (bounds.Width <= 0.0f) {
      return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
    }
    if (bounds.Height <= 0.0f) {
      return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
    }
    blend = BuildColorBlend(sheet, brightness);
    if (gradientFill.Mode() == FillMode2.Linear) {
      // Setting InterpolationColors on the next line replaces the two constructor colors, so only
      // the blend decides the colors; the angle is in degrees.
      linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, System.Drawing.Color.Red, System.Drawing.Color.Green, (float) gradientFill.Angle());
      linearBrush.InterpolationColors = blend;
      return linearBrush;
    }
    if (gradientFill.Mode() == FillMode2.Rectangle) {
      rectanglePath = BuildGradientPath(bounds);
      rectangleBrush = new System.Drawing.Drawing2D.PathGradientBrush(rectanglePath);
      rectangleBrush.InterpolationColors = blend;
      return rectangleBrush;
    }
    if (gradientFill.Mode() == FillMode2.Circle) {
      circlePath = BuildGradientPath(bounds);
      circleBrush = new System.Drawing.Drawing2D.PathGradientBrush(circlePath);
      circleBrush.InterpolationColors = blend;
      return circleBrush;
    }
    // Any other mode shades the path itself, widened if a pen was given, from its edge toward its
    // centroid.
    shapeBrush = new System.Drawing.Drawing2D.PathGradientBrush(path);
    shapeBrush.InterpolationColors = blend;
    return shapeBrush;
  }

  private System.Drawing.Drawing2D.ColorBlend BuildColorBlend(Worksheet2 sheet, float brightness) {
    System.Collections.ArrayList stops;
    ZOrderComparer comparer;
    int count;
    System.Collections.ArrayList colors, positions;
    System.Drawing.Color[] blendColors;
    float[] blendPositions;
    bool reverse;
    System.Drawing.Drawing2D.ColorBlend blend;
    stops = new System.Collections.ArrayList();
    // Copying into a new list lets the sort run without reordering whatever Stops() returned.
    stops.AddRange(gradientFill.Stops());
    comparer = new ZOrderComparer();
    stops.Sort(comparer);
    count = stops.Count;
    colors = new System.Collections.ArrayList();
    positions = new System.Collections.ArrayList();
    for (int index = 0; index < count; index++) {
      ColorSettings stop = (ColorSettings) stops[index];
      System.Drawing.Color stopColor = stop.GetColor().Color;
      // Alpha is GetWholeScale() as a percentage with integer division, e.g. 50 gives 12750 / 100
      // = 127; each RGB channel is multiplied by brightness and truncated.
      System.Drawing.Color color = System.Drawing.Color.FromArgb(stop.GetWholeScale() * 255 / 100, (int) (stopColor.R * brightness), (int) (stopColor.G * brightness), (int) (stopColor.B * brightness));
      float position = (float) (stop.GetScale() / 100d);
      colors.Add(color);
      positions.Add(position);
      // Padding makes the blend run from 0 to 1: stops at 20 and 80 give positions 0, 0.2, 0.8, 1
      // with the end colors repeated, and a single stop at 50 becomes three entries of one color.
      if (index == 0 && position != 0f) {
        colors.Insert(0, color);
        positions.Insert(0, 0);
      }
      if (index == count - 1 && position != 1f) {
        colors.Add(color);
        positions.Add(1);
      }
    }
    blendColors = new System.Drawing.Color[colors.Count];
    blendPositions = new float[positions.Count];
    // PathGradientBrush puts position 0 at the path's edge and 1 at its center, so for non-linear
    // modes the entries are read back to front and mirrored: positions 0, 0.2, 1 become 0, 0.8, 1
    // with the colors reversed, which puts the first stop at the center.
    reverse = gradientFill.Mode() != FillMode2.Linear;
    for (int index = 0; index < colors.Count; index++) {
      int source = reverse ? colors.Count - 1 - index : index;
      System.Drawing.Color color = (System.Drawing.Color) colors[source];
      float position =
      (float) System.Convert.ToDouble(positions[source]);
      blendColors[index] = color;
      blendPositions[index] = reverse ? 1f - position : position;
    }
    blend = new System.Drawing.Drawing2D.ColorBlend();
    blend.Colors = blendColors;
    blend.Positions = blendPositions;
    return blend;
  }

  private System.Drawing.Drawing2D.GraphicsPath BuildGradientPath(System.Drawing.RectangleF
  bounds) {
    System.Drawing.PointF focus = default;
    System.Drawing.Drawing2D.GraphicsPath path;
    float radius;
    System.Drawing.PointF center;
    System.Drawing.RectangleF focusRect;
    float diagonal;
    path = new System.Drawing.Drawing2D.GraphicsPath();
    // For Center the gradient path encloses the bounds: either the rectangle itself or a circle
    // whose radius is half the diagonal, e.g. 6 by 8 bounds give radius 5, so every corner lies on
    // the circle.
    if (gradientFill.Direction() == PathShapeKind.Center) {
      if (gradientFill.Mode() == FillMode2.Rectangle) {
        path.AddRectangle(bounds);
      } else {
        radius = (float) System.Math.Sqrt(bounds.Width / 2.0f * bounds.Width / 2.0f + bounds.Height / 2.0f * bounds.Height / 2.0f);
        center = new System.Drawing.PointF(bounds.Left + bounds.Width / 2.0f, bounds.Top +
        bounds.Height / 2.0f);
        path.AddEllipse(center.X - radius, center.Y - radius, 2.0f * radius, 2.0f * radius);
      }
      return path;
    }
    // Other directions center the shape on one corner; TopRight and any value not listed fall to
    // the default case.
    switch (gradientFill.Direction()) {
      case PathShapeKind.TopLeft:
        focus = new System.Drawing.PointF(bounds.Left, bounds.Top);
        break;
      case PathShapeKind.BottomLeft:
        focus = new System.Drawing.PointF(bounds.Left, bounds.Bottom);
        break;
      case PathShapeKind.BottomRight:
        focus = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
        break;
      default:
        focus = new System.Drawing.PointF(bounds.Right, bounds.Top);
        break;
    }
    if (gradientFill.Mode() == FillMode2.Rectangle) {
      // A rectangle twice the size of the bounds, centered on the corner, puts its centroid and so
      // the gradient's center on that corner, with the bounds filling one quarter of it.
      focusRect = System.Drawing.RectangleF.Empty;
      focusRect.X = focus.X - bounds.Width;
      focusRect.Y = focus.Y - bounds.Height;
      focusRect.Width = 2.0f * bounds.Width;
      focusRect.Height = 2.0f * bounds.Height;
      path.AddRectangle(focusRect);
    } else {
      // A circle centered on the corner with the full diagonal as radius just reaches the opposite
      // corner: 6 by 8 bounds give radius 10.
      diagonal = (float) System.Math.Sqrt(bounds.Width * bounds.Width + bounds.Height *
      bounds.Height);
      path.AddEllipse(focus.X - diagonal, focus.Y - diagonal, 2.0f * diagonal, 2.0f * diagonal);
    }
    return path;
  }
}
