/*
 * Lays out and paints a pie chart from an array of values. Layout turns Values, StartAngle,
 * ExplodeOffsets, Spacing and Palette into Slice objects, reorders them so the slice crossing 270
 * degrees comes first, and records each slice's original value index in SliceOrder. LoadFromModel
 * copies the start angle, explode offsets, font and text colour from a ChartSeries2, runs Layout
 * and can rescale the slices into the chart box. Render and DrawContent then work over the Slices
 * array, and GetSliceAt maps a point back to a value index through SliceOrder. The setters only
 * store values, so Slices changes only when Layout runs again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PieChartBase : IDisposable
{
    /// <summary>
    /// Top-left corner of the chart box. GetPieSize and GetExplodedSize share Width and Height out
    /// between the pie and its exploded slices.
    /// </summary>
    protected float OriginX;
    protected float OriginY;
    protected float Width;
    protected float Height;
    /// <summary>
    /// A fraction of the height that becomes slice depth (GetRadius); the rest goes to the pie
    /// ellipse (GetPieSize). When it is zero, Render skips ArrangeLabels.
    /// </summary>
    protected float Spacing;
    /// <summary>
    /// Kept in the range 0 up to but not including 360 by SetStartAngle. Layout starts sweeping
    /// slices from this angle.
    /// </summary>
    protected float StartAngle;
    /// <summary>
    /// Holds slices in drawing order, not value order. SliceOrder[i] is the index in Values that
    /// produced Slices[i].
    /// </summary>
    protected Slice[] Slices;
    /// <summary>
    /// Optional per-value entries. Layout passes entry i to CreateSlice only when i is below
    /// Series.Count.
    /// </summary>
    protected PointCollection Series;
    /// <summary>
    /// Indexed by value index, not by position in Slices.
    /// </summary>
    protected string[] Labels;
    protected Font Font;
    protected ShadowStyle Shadow;
    private bool disposed;
    /// <summary>
    /// Rebuilt by every Layout call, in step with Slices. GetSliceAt reads it to turn an array
    /// position back into a value index.
    /// </summary>
    protected ArrayList SliceOrder = new ArrayList();
    protected double[] Values = new double[0];
    /// <summary>
    /// Layout uses the colours in turn and wraps to the first one after the last, so a 14-value
    /// chart reuses Red and Green for values 12 and 13.
    /// </summary>
    protected Color[] Palette = new Color[] {
        Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Purple, Color.Olive,
        Color.Navy, Color.Aqua, Color.Lime, Color.Maroon, Color.Teal, Color.Fuchsia };
    protected Color TextColor = SystemColors.WindowText;
    /// <summary>
    /// Explode fractions by value index. Layout keeps using the last entry once it runs out, so a
    /// single entry applies to every slice.
    /// </summary>
    protected float[] ExplodeOffsets = new float[1];
    protected ExportFormat LabelMode = (ExportFormat)1;
    protected float Scale = 1f;
    protected bool ShowLabels = true;
    /// <summary>
    /// The value index whose slice Layout builds through CreateSliceDefault, which shades the
    /// colour and passes no series entry. -1 matches no value.
    /// </summary>
    protected int HighlightIndex = -1;

    protected PieChartBase()
    {
    }
    
    /// <summary>
    /// Stores geometry and values only. No slices exist until Layout runs.
    /// </summary>
    public PieChartBase(float x, float y, float width, float height, 
                   double[] values) : 
            this()
    {
        this.OriginX = x;
        this.OriginY = y;
        this.Width = width;
        this.Height = height;
        this.SetValues(values);
    }
    
    public PieChartBase(float x, float y, float width, float height, 
                   double[] values, float spacing) : 
            this(x, y, width, height, values)
    {
        this.Spacing = spacing;
    }
    
    public PieChartBase(RectangleF bounds, double[] values, float spacing) : 
            this(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, spacing)
    {
    }
    
    /// <summary>
    /// Chains through the spacing constructor, then replaces the default palette.
    /// </summary>
    public PieChartBase(float x, float y, float width, float height, 
                   double[] values, Color[] palette, float spacing) : 
            this(x, y, width, height, values, spacing)
    {
        this.Palette = palette;
    }
    
    public PieChartBase(RectangleF bounds, double[] values, Color[] palette, 
                   float spacing) : 
            this(bounds, values, spacing)
    {
        this.Palette = palette;
    }
    
    public PieChartBase(float x, float y, float width, float height, 
                   double[] values, Color[] palette, float spacing, string[] labels) : 
            this(x, y, width, height, values, palette, spacing)
    {
        this.Labels = labels;
    }
    
    public PieChartBase(float x, float y, float width, float height, 
                   double[] values, Color[] palette, float spacing, string[] labels, 
                   PointCollection series) : 
            this(x, y, width, height, values, palette, spacing, labels)
    {
        this.Series = series;
    }
    
    public PieChartBase(float x, float y, float width, float height, 
                   double[] values, float spacing, string[] labels) : 
            this(x, y, width, height, values, spacing)
    {
        this.Labels = labels;
    }
    
    /// <summary>
    /// The finalizer passes false, so Dispose2 leaves the Slice objects alone and only sets the
    /// disposed flag.
    /// </summary>
    ~PieChartBase()
    {
        this.Dispose2(false);
    }
    
    /// <summary>
    /// Disposes the slices at once and suppresses the finalizer, because Dispose2 has already done
    /// its work.
    /// </summary>
    public void Dispose()
    {
        this.Dispose2(true);
        System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// The disposed flag makes repeated calls no-ops. Slices are disposed only on the explicit
    /// path, and only when Layout has built them.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing && this.Slices != null)
            {
                Slice[] slices = this.Slices;
                for (int index = 0; index < slices.Length; index++)
                {
                    Slice slice = slices[index];
                    slice.Dispose();
                }
            }
            this.disposed = true;
        }
    }
	
    internal Slice[] GetSlices()
    {
        return this.Slices;
    }
    
    public double[] GetValues()
    {
        return this.Values;
    }
    
    /// <summary>
    /// Stores the caller's array itself, not a copy, so later edits to it show up on the next
    /// Layout.
    /// </summary>
    public void SetValues(double[] values)
    {
        this.Values = values;
    }
    
    public PointCollection GetSeries()
    {
        return this.Series;
    }
    
    public void SetSeries(PointCollection series)
    {
        this.Series = series;
    }
    
    public void SetPalette(Color[] palette)
    {
        this.Palette = palette;
    }
    
    public void SetLabels(string[] labels)
    {
        this.Labels = labels;
    }
    
    public Font GetFont()
    {
        return this.Font;
    }
    
    public void SetFont(Font font)
    {
        this.Font = font;
    }
    
    public Color GetTextColor()
    {
        return this.TextColor;
    }
    
    public void SetTextColor(Color color)
    {
        this.TextColor = color;
    }
    
    public void SetLabelMode(ExportFormat mode)
    {
        this.LabelMode = mode;
    }
    
    public void SetScale(float scale)
    {
        this.Scale = scale;
    }
    
    public void SetSpacing(float spacing)
    {
        this.Spacing = spacing;
    }
    
    /// <summary>
    /// Wraps the single value in an array, which Layout then applies to every slice.
    /// </summary>
    public void SetExplodeOffset(float offset)
    {
        this.ExplodeOffsets = new float[] { offset };
    }
    
    public void SetExplodeOffsets(float[] offsets)
    {
        this.ExplodeOffsets = offsets;
    }
    
    /// <summary>
    /// Stores only. The existing Slices keep their old geometry until Layout runs again.
    /// </summary>
    public void SetSize(SizeF size)
    {
        this.Width = size.Width;
        this.Height = size.Height;
    }
    
    public float GetWidth()
    {
        return this.Width;
    }
    
    public void SetWidth(float width)
    {
        this.Width = width;
    }
    
    public float GetHeight()
    {
        return this.Height;
    }
    
    public void SetHeight(float height)
    {
        this.Height = height;
    }
    
    public float GetTop()
    {
        return this.OriginY;
    }
    
    public float GetBottom()
    {
        return this.OriginY + this.Height;
    }
    
    public float GetLeft()
    {
        return this.OriginX;
    }
    
    public float GetRight()
    {
        return this.OriginX + this.Width;
    }
    
    public float GetLeftBound()
    {
        return this.OriginX;
    }
    
    public void SetLeft(float x)
    {
        this.OriginX = x;
    }
    
    public float GetTopEdge()
    {
        return this.OriginY;
    }
    
    public void SetTop(float y)
    {
        this.OriginY = y;
    }
    
    public void SetStyle(ShadowStyle shadow)
    {
        this.Shadow = shadow;
    }
    
    public void SetShowLabels(bool show)
    {
        this.ShowLabels = show;
    }
    
    /// <summary>
    /// Normalises into [0, 360). For example, -30 % 360 is -30, which becomes 330, and 450 becomes
    /// 90.
    /// </summary>
    public void SetStartAngle(float angle)
    {
        this.StartAngle = angle % 360f;
        if (this.StartAngle < 0)
        {
            this.StartAngle += 360;
        }
    }
    
    public void SetHighlightIndex(int index)
    {
        this.HighlightIndex = index;
    }
    
    /// <summary>
    /// Order matters here. The start angle and offsets must be set before Layout reads them, and
    /// GetUnionBounds needs the slices Layout creates.
    /// </summary>
    internal void LoadFromModel(ChartSeries2 model)
    {
        PointCollection points = model.oeq();
        // The model angle is shifted back by 90 degrees, so a model angle of 0 gives a start angle
        // of 270.
        int angle = model.oei().__n785f3ec7eb32f30b90cd0fcf();
        this.SetStartAngle(angle - 90);
        float[] offsets = new float[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            // Divides by 100, so a value of 25 becomes an explode fraction of 0.25.
            offsets[i] = points.__n5feceb66ffc86f38d952786c(i).__nf5ca38f748a1d6eaf726b8a4() / 100.0f;
        }
        this.SetExplodeOffsets(offsets);
        SliceLabel2 label = model.oej();
        this.SetFont(label.dna().__nef2d127de37b942baad06145());
        this.SetTextColor(label.dna().__n4e07408562bedb8b60ce05c1()); 
        this.Layout();
        // With labels shown, the union of the slices' uqv() rectangles is stretched to fill the
        // chart box (see ScaleSlices).
        if (this.ShowLabels)
        {
            RectangleF bounds = this.GetUnionBounds();
            this.ScaleSlices(bounds);
        }
    }
    
    /// <summary>
    /// Calls uqf(context) on every slice in array order, then ArrangeLabels when Spacing is
    /// positive, then uqm(context) on every slice.
    /// </summary>
    public void Render(RenderContext context)
    {
        this.DrawSlices(context);
        if (this.Spacing > 0)
        {
            this.ArrangeLabels(context);
        }
        this.DrawOutlines(context);
    }
    
    /// <summary>
    /// For each slice with a non-empty uql() and an enabled label, works out the label size from
    /// the slice's share of the total. It then picks a position by LabelPlacement, clamps it to the
    /// page layout, passes the final bounds back to ColumnLayout.gpf, and may draw a leader line.
    /// </summary>
    public virtual void DrawContent(RenderContext context)
    {
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;
        PrintLayout layout = this.Series.__n5feceb66ffc86f38d952786c();
        // Sum of the raw values. It is the denominator for each label's share, so negative values
        // reduce it.
        double total = 0;
        double[] values = this.Values;
        for (int k = 0; k < values.Length; k++)
        {
            total += values[k];
        }
        Brush brush = new SolidBrush(this.TextColor);
        try
        {
            Slice[] slices = this.Slices;
            for (int index = 0; index < slices.Length; index++)
            {
                Slice slice = slices[index];
                if (slice == null || slice.uql().Length < 1)
                {
                    continue;
                }
                AnimationSequence2 point = slice.uqw();
                ChartSeries2 series = point.Container().Series();
                SliceLabel2 label = point.Trigger();
                if (!label.dnc())
                {
                    continue;
                }
                double share;
                if (total != 0)
                {
                    share = Math.Abs(point.Offset()) / total;
                }
                else
                {
                    // A zero total would divide by zero, so every label is sized as a 1% share.
                    share = 0.01;
                }
                float wrapWidth;
                // The wrap width for the label text is 17.5% of the layout value when htk() is
                // active, otherwise 20%. A value of 400 gives 70 or 80.
                if (label.dna().htk().IsActive())
                {
                    wrapWidth = layout.__n5feceb66ffc86f38d952786c() * 0.175f;
                }
                else
                {
                    wrapWidth = layout.__n5feceb66ffc86f38d952786c() * 0.2f;
                }
                float pageHeight = layout.GetPageHeightValue();
                SizeF size = ColumnLayout.gpf(context, layout.GetPageList(), series.ofb(), point.FindIndex(), share, wrapWidth, pageHeight, 0.0d);
                PointF location = PointF.Empty;
                bool placed = false;
                LabelPlacement placement = label.__n7902699be42c8a8e46fbbb45();
                float angle;
                // Only the default branch can leave placed false. It then switches to placement 4,
                // which always sets placed, so the loop runs at most twice.
                while (!placed)
                {
                    switch (placement)
                    {
                        // Aligns the label outside the slice, rounds the rectangle up, and clamps
                        // it to the layout. It stores the result in label.dna().hsv, and after
                        // htq() reads the final location back from hsu.
                        case (LabelPlacement)0:
                            location = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                            this.AlignLabelOutside(slice, ref location, angle, size);
                            RectangleF manual = new RectangleF((float)ShapeLayoutHelper.RoundUp(location.X), (float)ShapeLayoutHelper.RoundUp(location.Y),
                                (float)ShapeLayoutHelper.RoundUp(size.Width), (float)ShapeLayoutHelper.RoundUp(size.Height));
                            layout.ClampBounds(ref manual);
                            label.dna().hsv = ShapeLayoutHelper.CloneRectangle(Rectangle.Round(manual));
                            label.dna().htq();
                            location = new PointF((float) label.dna().hsu.X, (float) label.dna().hsu.Y);
                            placed = true;
                            break;
                        case (LabelPlacement)1:
                            // Centres the label on the point that the call returns for 0.25.
                            location = slice.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                            location.X -= size.Width / 2;
                            location.Y -= size.Height / 2;
                            placed = true;
                            break;
                        case (LabelPlacement)3:
                            location = slice.__n5feceb66ffc86f38d952786c(0.485f, out angle);
                            this.AlignLabelToAngle(slice, ref location, angle, size);
                            placed = true;
                            break;
                        case (LabelPlacement)4:
                            location = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                            this.AlignLabelOutside(slice, ref location, angle, size);
                            placed = true;
                            break;
                        case (LabelPlacement)2:
                        default:
                            // Puts the label inward of the point at 0.47. If it does not pass
                            // FitsInside there, FindLabelPosition scans nearby angles, and when
                            // that also fails the label falls back to placement 4.
                            location = slice.__n5feceb66ffc86f38d952786c(0.47f, out angle);
                            this.AlignLabelToAngle(slice, ref location, angle, size);
                            if (this.FitsInside(context, slice, new RectangleF(location, size)))
                            {
                                placed = true;
                            }
                            else
                            {
                                PointF fitted = this.FindLabelPosition(context, slice, size, angle);
                                if (!fitted.IsEmpty)
                                {
                                    location = fitted;
                                    placed = true;
                                }
                                else
                                {
                                    placement = (LabelPlacement)4;
                                }
                            }
                            break;
                    }
                }
                RectangleF bounds = new RectangleF(location, size);
                layout.ClampBounds(ref bounds);
                // Hands the final clamped rectangle back to ColumnLayout.gpf. The earlier gpf call
                // only measured the label size.
                ColumnLayout.gpf(context, layout, series.ofb(), point.FindIndex(), share, bounds, 0.0d);
                if (!series.__nc2356069e9d1e79ca9243781())
                {
                    continue;
                }
                // No leader line is drawn when both dna() flags are set.
                if (label.dna().__n19581e27de7ced00ff1ce50b() && label.dna().__n4a44dc15364204a80fe80e90())
                {
                    continue;
                }
                PointF anchor = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                // For angles from 0 to 180, the anchor is moved down by uqt(), the same shift
                // AlignLabelOutside applies to labels.
                if (angle >= 0 && angle <= 180)
                {
                    anchor.Y += slice.uqt();
                }
                this.DrawLeaderLine(context, slice, series.oeu(), bounds, anchor);
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
    }
    
    private PointF GetLabelPosition(Slice slice, SizeF size)
    {
        float angle;
        PointF location = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
        this.AlignLabelOutside(slice, ref location, angle, size);
        return location;
    }
    
    /// <summary>
    /// Places a label of the given size relative to the point on its slice, so it lies away from
    /// the pie. Near 90 and 270 the horizontal shift blends over 45 degrees. At 90 the label moves
    /// left by (90 - 67.5) * w / 45 = w / 2, which centres it, while anywhere from 112.5 to 247.5
    /// it sits fully to the left of the point.
    /// </summary>
    private void AlignLabelOutside(Slice slice, ref PointF location, float angle, SizeF size)
    {
        if ((angle > 67.5) && (angle < 112.5))
        {
            location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
        }
        else if ((angle >= 112.5) && (angle <= 247.5))
        {
            location.X = location.X - size.Width;
        }
        else if ((angle > 247.5) && (angle < 292.5))
        {
            location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
        }

        // Vertical placement. From 0 to 180 the label moves down by uqt(). Between 180 and 225 the
        // upward shift grows from h/2 towards h; from 225 to 315 it is h; from 315 to 360 it
        // shrinks back to h/2.
        if ((angle >= 0) && (angle <= 180))
        {
            location.Y += slice.uqt();
        }
        else if ((angle > 180) && (angle < 225))
        {
            location.Y = location.Y - (angle - 135f) * size.Height / 90f;
        }
        else if ((angle >= 225) && (angle <= 315))
        {
            location.Y = location.Y - size.Height;
        }
        else if ((angle > 315) && (angle <= 360))
        {
            location.Y = location.Y - size.Height + (angle - 315f) * size.Height / 90f;
        }
    }
    
    /// <summary>
    /// Places a label inward of the point, towards the pie centre. Right-side angles (67.5 or
    /// below, 292.5 or above) put it fully left of the point, 112.5 to 247.5 leaves X unchanged,
    /// and the bands in between blend linearly. At 90 the shift is (112.5 - 90) * w / 45 = w / 2.
    /// </summary>
    private void AlignLabelToAngle(Slice slice, ref PointF location, float angle, SizeF size)
    {
        if ((angle > 67.5) && (angle < 112.5))
        {
            location.X = (float) (location.X - (112.5 - angle) * size.Width / 45d);
        }
        else if ((angle > 247.5) && (angle < 292.5))
        {
            location.X = (float)(location.X - (angle - 247.5) * size.Width / 45d);
        }
        else if ((angle <= 67.5) || (angle >= 292.5))
        {
            location.X = location.X - size.Width;
        }

        // Near 0 and 360 the label is centred vertically at h/2 and moves by up to another h/2
        // over 22.5 degrees. From 22.5 to 157.5 it sits fully above the point. Near 180 it blends,
        // so 180 gives h/2. From 202.5 to 337.5 Y is unchanged.
        if (angle < 22.5)
        {
            location.Y = location.Y - size.Height / 2f - angle * size.Height / 45f;
        }
        else if (angle > 337.5)
        {
            location.Y = location.Y - size.Height / 2f + (360f - angle) * size.Height / 45f;
        }
        else if ((angle > 157.5) && (angle < 202.5))
        {
            location.Y = (float)(location.Y - (202.5 - angle) * size.Height / 45d);
        }
        else if ((angle >= 22.5) && (angle <= 157.5))
        {
            location.Y = location.Y - size.Height;
        }
    }

    /// <summary>
    /// Draws a two-segment line from an edge of the label to the anchor point. It tries a
    /// horizontal connector first, then a vertical one for diagonal cases, and each try is rejected
    /// if its path touches the pie.
    /// </summary>
    private void DrawLeaderLine(RenderContext context, Slice slice, LineFormat line, RectangleF labelBounds, PointF anchor)
    {
        GraphicsPath piePath = this.CreatePiePath();
        // The bend sticks out 5% of half the slice width, so a slice 200 wide gives a bend 5 long.
        float bend = slice.uqs().Width / 2 * 0.05f;
        RectangleF pieBounds = GeometryConverter.GetPathBounds(piePath);
        PointF center = new PointF(pieBounds.X + pieBounds.Width / 2, pieBounds.Y + pieBounds.Height / 2);
        // The probe is the anchor moved one unit away from the pie centre on each axis.
        // TryDrawLeader tests its path against the pie outline with this probe instead of the
        // anchor, which lies on the slice.
        PointF probe = anchor;
        if (anchor.X < center.X)
        {
            probe.X -= 1;
        }
        else
        {
            probe.X += 1;
        }
        if (anchor.Y < center.Y)
        {
            probe.Y -= 1;
        }
        else
        {
            probe.Y += 1;
        }
        // The attachment points sit a third of the way along each label edge, and each bend point
        // is moved outward from its edge by bend.
        PointF left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 3);
        PointF top = new PointF(labelBounds.Left + labelBounds.Width / 3, labelBounds.Top);
        PointF right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 3);
        PointF bottom = new PointF(labelBounds.Left + labelBounds.Width / 3, labelBounds.Bottom);
        PointF leftBend = new PointF(left.X - bend, left.Y);
        PointF topBend = new PointF(top.X, top.Y - bend);
        PointF rightBend = new PointF(right.X + bend, right.Y);
        PointF bottomBend = new PointF(bottom.X, bottom.Y + bend);
        // The side numbers come from GetLeaderSide. Odd cases (1, 3, 5, 7) try one edge. Even
        // cases are diagonals: they try the horizontal edge, then fall back to the bottom edge (2,
        // 4) or the top edge (6, 8). Case 0, an anchor inside the label, draws nothing.
        switch (this.GetLeaderSide(anchor, labelBounds))
        {
            case 1:
                this.TryDrawLeader(context, line, piePath, right, rightBend, probe, anchor, rightBend.X <= anchor.X);
                break;
            case 2:
                if (!this.TryDrawLeader(context, line, piePath, right, rightBend, probe, anchor, rightBend.X <= anchor.X))
                {
                    this.TryDrawLeader(context, line, piePath, bottom, bottomBend, probe, anchor, bottomBend.Y <= anchor.Y);
                }
                break;
            case 3:
                this.TryDrawLeader(context, line, piePath, bottom, bottomBend, probe, anchor, bottomBend.Y <= anchor.Y);
                break;
            case 4:
                if (!this.TryDrawLeader(context, line, piePath, left, leftBend, probe, anchor, leftBend.X >= anchor.X))
                {
                    this.TryDrawLeader(context, line, piePath, bottom, bottomBend, probe, anchor, bottomBend.Y <= anchor.Y);
                }
                break;
            case 5:
                this.TryDrawLeader(context, line, piePath, left, leftBend, probe, anchor, leftBend.X >= anchor.X);
                break;
            case 6:
                if (!this.TryDrawLeader(context, line, piePath, left, leftBend, probe, anchor, leftBend.X >= anchor.X))
                {
                    this.TryDrawLeader(context, line, piePath, top, topBend, probe, anchor, topBend.Y >= anchor.Y);
                }
                break;
            case 7:
                this.TryDrawLeader(context, line, piePath, top, topBend, probe, anchor, topBend.Y >= anchor.Y);
                break;
            case 8:
                if (!this.TryDrawLeader(context, line, piePath, right, rightBend, probe, anchor, rightBend.X <= anchor.X))
                {
                    this.TryDrawLeader(context, line, piePath, top, topBend, probe, anchor, topBend.Y >= anchor.Y);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns false without drawing when the context test on the widened probe path's overlap with
    /// the pie fails, or when towardsAnchor is false. towardsAnchor is false when the bend would
    /// overshoot the anchor, for example a right-side bend lying past an anchor to its right.
    /// </summary>
    private bool TryDrawLeader(RenderContext context, LineFormat line, GraphicsPath piePath, PointF start, PointF bend, PointF probe, PointF anchor, bool towardsAnchor)
    {
        GraphicsPath probePath = new GraphicsPath();
        probePath.AddLine(start, bend);
        probePath.AddLine(bend, probe);
        Pen pen = line.CreatePen(probePath);
        probePath.Widen(pen);
        Region region = new Region(probePath);
        region.Intersect(piePath);
        if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) || !towardsAnchor)
        {
            return false;
        }
        GraphicsPath leader = new GraphicsPath();
        leader.AddLine(start, bend);
        leader.AddLine(bend, anchor);
        // The pen is built from probePath again, the same way as for the widening test, before the
        // leader itself is drawn.
        pen = line.CreatePen(probePath);
        context.__n5feceb66ffc86f38d952786c(pen, leader);
        return true;
    }
    
    /// <summary>
    /// Returns 1 to 8 for where the point lies around the rectangle: 1 right, 2 right-below, 3
    /// below, 4 left-below, 5 left, 6 left-above, 7 above, 8 right-above. It returns 0 when the
    /// point lies inside. Y grows downward, so Bottom &lt; point.Y means the point lies below.
    /// </summary>
    private int GetLeaderSide(PointF point, RectangleF bounds)
    {
        int side = 0;
        if (bounds.Right < point.X) 
        { 
            if (bounds.Bottom < point.Y)
            {
                side = 2;
            }
            else if (bounds.Top > point.Y)
            {
                side = 8;
            }
            else
            {
                side = 1;
            }
        }
        else if (bounds.Left > point.X)
        {
            if (bounds.Bottom < point.Y)
            {
                side = 4;
            }
            else if (bounds.Top > point.Y)
            {
                side = 6;
            }
            else
            {
                side = 5;
            }
        }
        else if (bounds.Bottom < point.Y)
        {
            side = 3;
        }
        else if (bounds.Top > point.Y)
        {
            side = 7;
        }
        else
        {
            side = 0;
        }
        return side;
    }
    
    /// <summary>
    /// Adds each slice's pie twice, at its uqs() rectangle and again moved down by uqt(). The union
    /// is the area that leader lines must avoid. AddPie measures angles clockwise from the positive
    /// X axis.
    /// </summary>
    private GraphicsPath CreatePiePath()
    {
        GraphicsPath path = new GraphicsPath();
        Slice[] slices = this.Slices;
        for (int i = 0; i < slices.Length; i++)
        {
            Slice slice = slices[i];
            path.AddPie(slice.uqs().X, slice.uqs().Y, slice.uqs().Width, slice.uqs().Height, slice.uqf(), slice.uqg());
            path.AddPie(slice.uqs().X, slice.uqs().Y + slice.uqt(), slice.uqs().Width, slice.uqs().Height, slice.uqf(), slice.uqg());
        }
        return path;
    }
    
	/// <summary>
	/// Takes the chart box XOR the slice's pie, keeps the part that overlaps the label bounds, and
	/// returns whether the context test accepts that region.
	/// </summary>
	private bool FitsInside(RenderContext context, Slice slice, RectangleF bounds)
    {
        bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        GraphicsPath area = new GraphicsPath();
        area.AddRectangle(new RectangleF(this.OriginX, this.OriginY, this.Width, this.Height));
        GraphicsPath pie = new GraphicsPath();
        pie.AddPie(slice.uqs().X, slice.uqs().Y, slice.uqs().Width, slice.uqs().Height,
            slice.uqf(), slice.uqg());
        Region region = new Region(area);
        region.Xor(pie);
        // The label rectangle is shrunk by the padding on every side when htk() reports state 0 or
        // an empty colour. A padding of 2 turns a 100x20 label into 96x16, moved in by 2 on each
        // side.
        bool inflate = (int) slice.uqw().Trigger().dna().htk().State() == 0;
        if (!inflate)
        {
            Color color = slice.uqw().Trigger().dna().htk().__n5feceb66ffc86f38d952786c();
            inflate = color.IsEmpty;
        }
        if (inflate)
        {
            bounds.Inflate((float) (-TextBlockRenderer.PaddingPixels), (float) (-TextBlockRenderer.PaddingPixels));
        }
        region.Intersect(bounds);
        if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region))
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Returns an empty point when neither scan direction finds a run of fitting positions. The
    /// caller then falls back to outside placement.
    /// </summary>
    private PointF FindLabelPosition(RenderContext context, Slice slice, SizeF size, float angle)
    {
        float rotation = 0;
        float fitting = 0;
        float step = 0.5f;
        PointF location;
        // Angles below 90 or in [180, 270) scan with a positive step first; the others scan
        // negative first. Both scans share rotation and fitting by ref, so the second starts from
        // the totals the first one left.
        if (angle < 90 || (angle >= 180 && angle < 270))
        {
            if (this.ScanLabelPosition(context, slice, size, step, ref rotation, ref fitting, out location))
            {
                return location;
            }
            if (this.ScanLabelPosition(context, slice, size, -step, ref rotation, ref fitting, out location))
            {
                return location;
            }
        }
        else
        {
            if (this.ScanLabelPosition(context, slice, size, -step, ref rotation, ref fitting, out location))
            {
                return location;
            }
            if (this.ScanLabelPosition(context, slice, size, step, ref rotation, ref fitting, out location))
            {
                return location;
            }
        }
        return PointF.Empty;
    }

    /// <summary>
    /// Rotates a copy of the slice in steps until uqj() passes half of uqk() beyond the original,
    /// and tests label bounds at each step against the original slice. Once a run of fitting steps
    /// ends, it returns the position rotation - fitting / 2 back from the current rotation. With
    /// step 0.5, misses at 0.5, fits from 1.0 to 3.0 and a miss at 3.5, that is 3.5 - 2.5 / 2 =
    /// 2.25. A run that still fits when the loop ends returns false.
    /// </summary>
    private bool ScanLabelPosition(RenderContext context, Slice slice, SizeF size, float step, ref float rotation, ref float fitting, out PointF location)
    {
        Slice probe = this.RotateSlice(slice, 0);
        bool found = false;
        while (step > 0
            ? probe.uqj() < slice.uqj() + slice.uqk() / 2f
            : probe.uqj() > slice.uqj() - slice.uqk() / 2f)
        {
            probe = this.RotateSlice(probe, step);
            RectangleF bounds = this.GetLabelBounds(probe, size);
            rotation += step;
            if (this.FitsInside(context, slice, bounds))
            {
                fitting += step;
                found = true;
            }
            else if (found)
            {
                Slice best = this.RotateSlice(slice, 0);
                best = this.RotateSlice(best, rotation - fitting / 2f);
                location = this.GetLabelBounds(best, size).Location;
                return true;
            }
        }
        location = PointF.Empty;
        return false;
    }
    
    private Slice RotateSlice(Slice slice, float angle)
    {
        Slice rotated = slice.uqe(angle);
        return rotated;
    }
    
    /// <summary>
    /// Takes the point at 0.485 and moves the label left when the angle is on the right half (90 or
    /// below, or 270 or above). It moves the label up when the angle is in [0, 180], so the box
    /// lies toward the pie centre.
    /// </summary>
    private RectangleF GetLabelBounds(Slice slice, SizeF size)
    {
        float angle;
        PointF location = slice.__n5feceb66ffc86f38d952786c(0.485f, out angle);
        if (angle <= 90 || angle >= 270)
        {
            location.X -= size.Width;
        }
        if (angle >= 0 && angle <= 180)
        {
            location.Y -= size.Height;
        }
        return new RectangleF(location, size);
    }

    /// <summary>
    /// Returns the value index under the point, or -1. It tries a direct hit test per slice first,
    /// then the two-ended walk, then the forward and backward scans from FindFrontSlice, and last
    /// the uqh(point) test.
    /// </summary>
    public int GetSliceAt(PointF point)
    {
        for (int index = 0; index < this.Slices.Length; index++)
        {
            if (this.Slices[index].__n4b227777d4dd1fc61c6f884f(point))
            {
                return (int) this.SliceOrder[index];
            }
        }
        ArrayList list = new ArrayList();
        list.AddRange(this.Slices);
        // The first slice is split at 270: part 1 replaces it and part 0 is appended. The list can
        // therefore hold one more entry than Slices.
        Slice[] parts = this.Slices[0].uqh(270f);
        if (parts.Length > 1)
        {
            list[0] = parts[1];
            if (parts[0].uqg() > 0)
            {
                list.Add(parts[0]);
            }
        }
        Slice[] ordered = (Slice[]) list.ToArray(typeof(Slice));
        int found = -1;
        int front = 0;
        int back = ordered.Length - 1;
        // Works inward from both ends. At each step it tests whichever end has (first end + 90) %
        // 360 below 270 minus the last start. A later hit overwrites an earlier one, so the last
        // match wins.
        while (front <= back)
        {
            Slice last = ordered[back];
            float limit = 270 - last.uqf();
            Slice first = ordered[front];
            float end = (first.uqi() + 90) % 360;
            if (end < limit)
            {
                if (first.uqe(point))
                {
                    found = front;
                }
                front++;
            }
            else
            {
                if (last.uqe(point))
                {
                    found = back;
                }
                back--;
            }
        }
        if (found < 0)
        {
            // FindFrontSlice picks the slice covering 90 degrees. The forward scan uses one hit
            // test and the backward scan from the same slice uses uqu(point).
            int start = this.FindFrontSlice(ordered);
            for (int index = start; index < ordered.Length; index++)
            {
                if (ordered[index].__n5feceb66ffc86f38d952786c(point))
                {
                    found = index;
                    break;
                }
            }
            if (found < 0)
            {
                for (int index = start; index >= 0; index--)
                {
                    if (ordered[index].uqu(point))
                    {
                        found = index;
                        break;
                    }
                }
            }
        }
        if (found < 0)
        {
            for (int index = 0; index < this.Slices.Length; index++)
            {
                if (this.Slices[index].uqh(point))
                {
                    return (int) this.SliceOrder[index];
                }
            }
        }
        if (found <= -1)
        {
            return -1;
        }
        // Folds the extra appended part back onto index 0. With 4 slices the list has 5 entries,
        // and found = 4 becomes 0, the slice that was split.
        found %= this.SliceOrder.Count;
        return (int) this.SliceOrder[found];
    }
    
    /// <summary>
    /// Returns the first slice whose span covers 90 degrees, including spans past 360 that cover
    /// 450. A slice starting at 300 with sweep 180 ends at 480, so it matches. Returns -1 when none
    /// does.
    /// </summary>
    private int FindFrontSlice(Slice[] slices)
    {
        for (int index = 0; index < slices.Length; index++)
        {
            Slice slice = slices[index];
            float start = slice.uqf();
            float end = slice.uqf() + slice.uqg();
            if (start <= 90 && end >= 90)
            {
                return index;
            }
            if (end > 360 && start <= 450 && end >= 450)
            {
                return index;
            }
        }
        return -1;
    }
    
    /// <summary>
    /// Reads Slices[0] without a check, so Layout must have produced at least one slice.
    /// </summary>
    protected RectangleF GetUnionBounds()
    {
        RectangleF bounds = this.Slices[0].uqv();
        int x = 1;
        while (x < this.Slices.Length)
        {
            bounds = RectangleF.Union(bounds, this.Slices[x].uqv());
            x++;
        }
        return bounds;
    }
    
    /// <summary>
    /// Moves each slice by the union's offset from the chart origin and scales its size and depth.
    /// For a chart 300 wide and a union 360 wide, widths are multiplied by 0.833. Positions are
    /// shifted but not scaled.
    /// </summary>
    protected void ScaleSlices(RectangleF bounds)
    {
        float scaleX = this.Width / bounds.Width;
        float scaleY = this.Height / bounds.Height;
        float offsetX = bounds.X - this.OriginX;
        float offsetY = bounds.Y - this.OriginY;
        Slice[] slices = this.Slices;
        for (int index = 0; index < slices.Length; index++)
        {
            Slice slice = slices[index];      
            RectangleF area = slice.uqs();
            float left = area.X - offsetX;
            area = slice.uqs();
            float top = area.Y - offsetY;
            area = slice.uqs();
            float width = area.Width * scaleX; 
            area = slice.uqs();
            float height = area.Height * scaleY;
            float depth = slice.uqt() * scaleY;
            slice.uqm(left, top, width, height, depth);
        }
    }
    
    /// <summary>
    /// Only offsets that have a matching value count. With offsets {0.1, 0.3, 0.5} and two values,
    /// the result is 0.3.
    /// </summary>
    protected float GetMaxExplode()
    {
        float max = 0;
        int i = 0;
        while (i < this.ExplodeOffsets.Length && i < this.Values.Length)
        {
            if (this.ExplodeOffsets[i] > max)
            {
                max = this.ExplodeOffsets[i];
            }
            i++;
        }
        return max;
    }
    
    /// <summary>
    /// Shrinks the box so the largest explode fits, then gives Spacing's share of the height to
    /// depth. Width 300, Height 200, max explode 0.2 and Spacing 0.1 give 250 x 150, and GetRadius
    /// gives 16.67: together 166.67, which is 200 / 1.2.
    /// </summary>
    protected SizeF GetPieSize()
    {
        float a = 1 + this.GetMaxExplode();
        float b = this.Width / a;
        float c = this.Height / a * (1 - this.Spacing);
        return new SizeF(b, c);
    }
    
    /// <summary>
    /// The room kept for explosion: the pie size times the largest explode, 50 x 30 in the example
    /// above. Layout uses half of it as the margin before each slice.
    /// </summary>
    protected SizeF GetExplodedSize()
    {
        float a = this.GetMaxExplode();
        float b = this.GetPieSize().Width * a;
        float c = this.GetPieSize().Height * a;
        return new SizeF(b, c);
    }
    
    protected float GetRadius()
    {
        return this.Height / (1 + this.GetMaxExplode()) * this.Spacing;
    }
    
    /// <summary>
    /// Builds Slices and SliceOrder from Values in sweep order, starting at StartAngle. Each
    /// slice's sweep is its value's share of 360, and exploded slices are moved along their
    /// mid-angle.
    /// </summary>
    protected virtual void Layout()
    {
        double total = 0;
        double[] values = this.Values;
        for (int x = 0; x < values.Length; x++)
        {
            total += values[x];
        }
        SizeF pieSize = this.GetPieSize();
        SizeF explodedSize = this.GetExplodedSize();
        int lastOffset = this.ExplodeOffsets.Length - 1;
        ArrayList slices = new ArrayList();
        this.SliceOrder.Clear();
        int colorIndex = 0;
        int insertIndex = -1;
        int offsetIndex = 0;
        double angle = this.StartAngle;
        for (int index = 0; index < this.Values.Length; index++)
        {
            double value = this.Values[index];
            // Value / total * 360. Values {1, 1, 2} give sweeps of 90, 90 and 180.
            double sweep = value / total * 360;
            float offsetX = this.ExplodeOffsets[offsetIndex];
            float offsetY = this.ExplodeOffsets[offsetIndex];
            // A positive offset becomes a vector along the slice's mid-angle. A zero offset leaves
            // offsetX and offsetY at 0.
            if (offsetX > 0)
            {
                SizeF offset = this.GetOffsetVector((float)(angle + sweep / 2), this.ExplodeOffsets[offsetIndex]);
                offsetX = offset.Width;
                offsetY = offset.Height;
            }
            float left = this.OriginX + explodedSize.Width / 2 + offsetX;
            float top = this.OriginY + explodedSize.Height / 2 + offsetY;
            Slice slice;
            if (index == this.HighlightIndex)
            {
                slice = this.CreateSliceDefault(left, top, pieSize.Width, pieSize.Height, this.GetRadius(),
                    (float)(angle % 360), (float)sweep, this.Palette[colorIndex], this.Shadow, this.LabelMode, this.Scale);
            }
            else
            {
                AnimationSequence2 entry = null;
                if (this.Series != null && index < this.Series.Count)
                {
                    entry = this.Series.GetEntry(index);
                }
                slice = this.CreateSlice(left, top, pieSize.Width, pieSize.Height, this.GetRadius(),
                    (float)(angle % 360), (float)sweep, this.Palette[colorIndex], this.Shadow, this.LabelMode, this.Scale, entry);
            }
            // Labels, when set, must have at least as many entries as Values. A shorter array throws
            // here.
            slice.__n5feceb66ffc86f38d952786c(this.Labels != null ? this.Labels[index] : "");
            // From the first slice that crosses 270 onward, each slice is inserted after the
            // previous insert instead of appended. With a start of 0 and sweeps 90, 90, 180, the
            // third slice (180 to 360) crosses 270 and goes first, giving SliceOrder [2, 0, 1].
            if (insertIndex > -1
                || (angle <= 270 && angle + sweep > 270)
                || (angle >= 270 && angle + sweep > 630))
            {
                insertIndex++;
                slices.Insert(insertIndex, slice);
                this.SliceOrder.Insert(insertIndex, index);
            }
            else
            {
                slices.Add(slice);
                this.SliceOrder.Add(index);
            }
            if (offsetIndex < lastOffset)
            {
                offsetIndex++;
            }
            colorIndex++;
            if (colorIndex >= this.Palette.Length)
            {
                colorIndex = 0;
            }
            // Wraps the running angle only once it exceeds 360, so exactly 360 stays as it is. The
            // slices themselves receive angle % 360.
            angle += sweep;
            if (angle > 360)
            {
                angle -= 360;
            }
        }
        this.Slices = (Slice[]) slices.ToArray(typeof(Slice));
    }
    
    protected virtual Slice CreateSlice(float x, float y, float width, float height, float depth,
        float startAngle, float sweepAngle, Color color, ShadowStyle shadow, ExportFormat mode, float scale, AnimationSequence2 entry)
    {
        return new Slice(x, y, width, height, depth, startAngle % 360f, sweepAngle, color, shadow, mode, scale, entry);
    }
    
    /// <summary>
    /// Used for HighlightIndex: the colour is passed through ColorPalette2.tun with tul, and no
    /// series entry is attached.
    /// </summary>
    protected virtual Slice CreateSliceDefault(float x, float y, float width, float height, float depth,
        float startAngle, float sweepAngle, Color color, ShadowStyle shadow, ExportFormat mode, float scale)
    {
        Color shaded = ColorPalette2.tun(color, ColorPalette2.tul);
        return new Slice(x, y, width, height, depth,
            startAngle % 360f, sweepAngle, shaded, shadow, mode, scale);
    }
    
    /// <summary>
    /// Gives half the pie size times the offset, split by cosine and sine of the angle in degrees.
    /// With a 250 x 150 pie, offset 0.2 and angle 45, that is about (17.68, 10.61).
    /// </summary>
    protected SizeF GetOffsetVector(float angle, float offset)
    {
        if (offset == 0)
        {
            return SizeF.Empty;
        }
        SizeF a = this.GetPieSize(); 
        float b = (float) (a.Width * offset / 2 * Math.Cos(angle * Math.PI / 180));
        float c = (float) (this.GetPieSize().Height * offset / 2 * Math.Sin(angle * Math.PI / 180));
        return new SizeF(b, c);
    }

    /// <summary>
    /// Calls uqe(context) on every slice once, in an order chosen by angle. The first slice may be
    /// split first so that its parts can be handled at both ends.
    /// </summary>
    protected void ArrangeLabels(RenderContext context)
    {
        ArrayList slices = new ArrayList();
        slices.AddRange(this.Slices);
        Slice first = null;
        float start = this.Slices[0].uqf();
        float end = this.Slices[0].uqf() + this.Slices[0].uqg();
        // A first slice that starts in (90, 270] and ends past 450 is split at 0. Part 0 replaces
        // it and part 1 follows it when its sweep is positive.
        if (start > 90 && start <= 270 && end > 450)
        {
            first = (Slice) slices[0];
            Slice[] parts = first.uqh(0f);
            slices[0] = parts[0];
            if (parts[1].uqg() > 0)
            {
                slices.Insert(1, parts[1]);
            }
        }
        else if ((start > 270 && end > 450) || (start < 90 && end > 270))
        {
            first = (Slice) slices[0];
            Slice[] parts = first.uqh(180f);
            slices[0] = parts[1];
            if (parts[0].uqg() > 0)
            {
                slices.Add(parts[0]);
            }
        }
        first = (Slice) slices[0];
        first.uqe(context);
        int front = 1;
        int back = slices.Count - 1;
        // Each pass handles the end with the larger clamped angle: the back slice's start minus
        // 90, or 450 minus the front slice's uqi(), mod 360. Values outside [0, 180] count as 0,
        // and ties go to the front. When the indices meet, the remaining slice is handled last.
        while (front < back)
        {
            Slice backSlice = (Slice) slices[back];
            float backAngle = backSlice.uqf() - 90;
            if (backAngle > 180 || backAngle < 0)
            {
                backAngle = 0;
            }
            Slice frontSlice = (Slice) slices[front];
            float frontAngle = (450 - frontSlice.uqi()) % 360;
            if (frontAngle > 180 || frontAngle < 0)
            {
                frontAngle = 0;
            }
            if (frontAngle >= backAngle)
            {
                frontSlice.uqe(context);
                front++;
            }
            else if (frontAngle < backAngle)
            {
                backSlice.uqe(context);
                back--;
            }
        }
        first = (Slice) slices[back];
        first.uqe(context);
    }
    	
    protected void DrawSlices(RenderContext context)
    {
        Slice[] slices = this.Slices;
        for (int x = 0; x < slices.Length; x++)
        {
            Slice slice = slices[x];
            slice.uqf(context);
        }
    }
    
    protected void DrawOutlines(RenderContext context)
    {
        Slice[] slices = this.Slices;
        for (int x = 0; x < slices.Length; x++)
        {
            Slice slice = slices[x];
            slice.uqm(context);
        }
    }
    
    private bool AreValidFractions(float[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (!this.IsValidFraction(values[i]))
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Accepts values from 0 to 1 inclusive.
    /// </summary>
    private bool IsValidFraction(float value)
    {
        return value >= 0 && value <= 1;
    }
}
