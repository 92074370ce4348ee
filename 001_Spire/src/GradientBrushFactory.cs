using System;

/// <summary>
/// Creates gradient brushes from a list of color stops.
/// </summary>
internal class GradientBrushFactory : GradientStyleBase
{
    /// <summary>
    /// The angle of a linear gradient.
    /// </summary>
    private float angle;

    /// <summary>
    /// The color stops of the gradient.
    /// </summary>
    private ColorStopList stops;

    /// <summary>
    /// The corner or center from which a path gradient spreads.
    /// </summary>
    private SixPhase origin;

    /// <summary>
    /// The kind of the gradient.
    /// </summary>
    private GradientKind kind;

    /// <summary>
    /// Gets or sets the kind of the gradient.
    /// </summary>
    public GradientKind Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            kind = value;
        }
    }

    /// <summary>
    /// Gets or sets the angle of a linear gradient.
    /// </summary>
    public float Angle
    {
        get
        {
            return angle;
        }
        set
        {
            angle = value;
        }
    }

    /// <summary>
    /// Gets the color stops of the gradient.
    /// </summary>
    internal ColorStopList Stops2
    {
        get
        {
            return this.stops;
        }
    }

    /// <summary>
    /// Gets the color stops of the gradient.
    /// </summary>
    public IWeightedTint Stops
    {
        get
        {
            return this.stops;
        }
    }

    /// <summary>
    /// Gets or sets the corner or center from which a path gradient spreads.
    /// </summary>
    public SixPhase Origin
    {
        get
        {
            return this.origin;
        }
        set
        {
            this.origin = value;
        }
    }

    internal GradientBrushFactory()
        : base()
    {
        this.kind = GradientKind.Linear;
        this.angle = 0f;
        this.stops = new ColorStopList();
        this.origin = SixPhase.Center;
    }

    /// <summary>
    /// Creates a Brush from specified parameters.
    /// </summary>
    /// <param name="path">The path of the shape to fill.</param>
    /// <param name="pen">When set, the path is widened with this pen first.</param>
    /// <param name="hasStroke">Not used.</param>
    /// <param name="brightness">Factor applied to the red, green and blue parts of every color.</param>
    internal System.Drawing.Brush CreateBrush(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Pen pen, bool hasStroke, float brightness)
    {
        if (pen != null)
        {
            // Widening changes the caller's path in place, so the bounds and any path gradient
            // below cover the stroke as well as the fill.
            path.Widen(pen);
        }
        System.Drawing.RectangleF bounds = PathConverter.GetBounds(path);

        // GDI+ cannot build a gradient over a zero-width or zero-height rectangle, so an empty
        // shape gets a brush of Color.Empty instead.
        if (bounds.Width <= 0 || bounds.Height <= 0)
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);

        System.Drawing.Drawing2D.ColorBlend blend = CreateColorBlend(brightness);

        if (this.Kind == GradientKind.Linear)
        {
            // Red and green are only placeholders required by the constructor; setting
            // InterpolationColors replaces them with the blend.
            System.Drawing.Drawing2D.LinearGradientBrush linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds
                    , System.Drawing.Color.Red, System.Drawing.Color.Green, this.Angle);
            linearBrush.InterpolationColors = blend;
            return linearBrush;
        }
        if (this.Kind == GradientKind.Rectangle || this.Kind == GradientKind.Circle)
        {
            // Rectangle and circle gradients fill a path built from the bounds and Origin; every
            // other kind spreads over the shape's own path.
            return new System.Drawing.Drawing2D.PathGradientBrush(this.CreatePath(bounds)) { InterpolationColors = blend };
        }

        return new System.Drawing.Drawing2D.PathGradientBrush(path) { InterpolationColors = blend };
    }

    /// <summary>
    /// Get InterpolationColors of Gradient.
    /// The stops are sorted; a stop at position 0 and at position 1 is added when missing.
    /// </summary>
    ///<param name="brightness">Factor applied to the red, green and blue parts of every color.</param>
    private System.Drawing.Drawing2D.ColorBlend CreateColorBlend(float brightness)
    {
        System.Collections.ArrayList sortedStops = new System.Collections.ArrayList();
        for (int i = 0; i < this.stops.Count; i++)
        {
            sortedStops.Add(this.stops.GetStop(i));
        }
        // Stops are copied before sorting so the stored list keeps its own order.
        sortedStops.Sort(new SegmentKeyComparer());

        //Get All Colors and Positions of Gradient
        int count = sortedStops.Count;
        System.Collections.ArrayList colors = new System.Collections.ArrayList();
        System.Collections.ArrayList positions = new System.Collections.ArrayList();

        for (int i = 0; i < count; i++)
        {
            ColorStop stop = (ColorStop)sortedStops[i];
            System.Drawing.Color source = stop.Color;
            // Each channel is scaled and cast without clamping, so with R at 200 a factor of 0.5
            // gives 100, but a factor above 1 can push a channel past 255 and make FromArgb throw.
            // Alpha is never scaled.
            System.Drawing.Color color = System.Drawing.Color.FromArgb((int)source.A,
                (int)(source.R * brightness),
                (int)(source.G * brightness),
                (int)(source.B * brightness));

            float position = (float)stop.Position;
            colors.Add(color);
            positions.Add(position);

            // ColorBlend needs its first position at 0 and its last at 1; the end colors are
            // repeated there. For stops at 0.2 and 0.8 the positions become 0, 0.2, 0.8, 1.
            if (i == 0 && position != 0f)
            {
                colors.Insert(0, color);
                positions.Insert(0, 0);
            }
            // With a single stop both ends are added, giving three entries of the same color.
            if (i == count - 1 && position != 1f)
            {
                colors.Add(color);
                positions.Add(1);
            }
        }

        System.Drawing.Color[] blendColors = new System.Drawing.Color[colors.Count];
        float[] blendPositions = new float[positions.Count];
        //Gradients other than linear use the colors and positions in reverse order
        bool reversed = this.Kind != GradientKind.Linear;
        for (int i = 0; i < colors.Count; i++)
        {
            int index = reversed ? colors.Count - 1 - i : i;
            float position = (float)System.Convert.ToDouble(positions[index]);
            blendColors[i] = (System.Drawing.Color)colors[index];
            blendPositions[i] = reversed ? 1f - position : position;
        }

        System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
        blend.Colors = blendColors;
        blend.Positions = blendPositions;
        return blend;
    }

    /// <summary>
    /// Get the Gradient GraphicsPath.
    /// From the center the path is the bounds or the circle around them;
    /// from a corner it is a rectangle or circle around that corner that covers the bounds.
    /// </summary>
    ///<param name="bounds">Bounds of the shape.</param>
    private System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.PointF focus;
        switch (this.Origin)
        {
            case SixPhase.TopLeft:
                focus = new System.Drawing.PointF(bounds.Left, bounds.Top);
                break;
            case SixPhase.BottomRight:
                focus = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                break;
            case SixPhase.BottomLeft:
                focus = new System.Drawing.PointF(bounds.Left, bounds.Bottom);
                break;
            case SixPhase.Center:
                // Focus is unused for the center; the path below is built around the middle of the
                // bounds.
                focus = System.Drawing.PointF.Empty;
                break;
            default:
                focus = new System.Drawing.PointF(bounds.Right, bounds.Top);
                break;
        }

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

        if (this.Origin == SixPhase.Center)
        {
            if (this.Kind == GradientKind.Rectangle)
            {
                path.AddRectangle(bounds);
            }
            else
            {
                // Half the diagonal, so the circle passes through all four corners. For a 6 by 8
                // box the radius is 5.
                float radius = (float)System.Math.Sqrt(bounds.Width / 2 * bounds.Width / 2 + bounds.Height / 2 * bounds.Height / 2);
                System.Drawing.PointF center = new System.Drawing.PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
                path.AddEllipse(center.X - radius, center.Y
                    - radius, 2 * radius, 2 * radius);
            }
        }
        else if (this.Kind == GradientKind.Rectangle)
        {
            System.Drawing.RectangleF rectangle = System.Drawing.RectangleF.Empty;
            // A rectangle twice the size of the bounds centered on the corner, so the corner is
            // its middle and the bounds fill one quarter.
            rectangle.X = focus.X - bounds.Width;
            rectangle.Y = focus.Y - bounds.Height;
            rectangle.Width = 2 * bounds.Width;
            rectangle.Height = 2 * bounds.Height;
            path.AddRectangle(rectangle);
        }
        else
        {
            // The full diagonal reaches the opposite corner, so the circle around the chosen
            // corner covers the whole bounds. For 6 by 8 the radius is 10.
            float radius = (float)System.Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
            path.AddEllipse(focus.X - radius, focus.Y
                - radius, 2 * radius, 2 * radius);
        }
        return path;
    }

    #region internal methods 
    /// <summary>
    /// Return true if the two gradients are equal.
    /// </summary>
    /// <param name="other">Gradient being compared.</param>
    internal bool IsEqual(GradientBrushFactory other)
    {
        if (other == null)
        {
            return false;
        }
        if (this.Kind != other.Kind)
        {
            return false;
        }
        if (this.Angle != other.Angle)
        {
            return false;
        }
        if (this.Origin != other.Origin)
        {
            return false;
        }
        // Stops are compared through the list's own IsEqual, after the cheaper field checks.
        if (this.Stops2.IsEqual(other.Stops2) == false)
        {
            return false;
        }
        
        return true;
    }
    #endregion
}
