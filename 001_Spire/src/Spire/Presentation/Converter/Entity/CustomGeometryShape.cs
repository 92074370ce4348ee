/*
 * Turns stored vertex and segment records into a drawable GDI+ path, and can write an assigned
 * path back into those records. The constructor reads the point table and the segment command
 * table from the slide's record map, scales the points into the shape's box and replays the
 * commands into `path`. A copy scaled to a unit box is kept in `normalizedPath`. Before drawing,
 * rendering or reading `Path`, `UpdateTransform` rebuilds `path` from that unit copy whenever the
 * shape's box has moved or resized. The `Path` setter reverses the process: it normalizes the new
 * path, rebuilds `points` and `segmentTypes`, and re-encodes both record tables.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
namespace Spire.Presentation.Converter.Entity
{
    internal sealed class CustomGeometryShape : ShapeRenderer
    {
        /// <summary>
        /// Vertices in the shape's coordinate space, truncated to integers; the segment commands
        /// address this array by a running index.
        /// </summary>
        private Point[] points;
        /// <summary>
        /// One entry per drawn segment, move or close, in path order; escape commands that are
        /// skipped add nothing here.
        /// </summary>
        private LevelKind2[] segmentTypes;
        /// <summary>
        /// Path positioned at the shape's current box; `UpdateTransform` replaces it from
        /// `normalizedPath` whenever that box changes.
        /// </summary>
        private GraphicsPath path;
        /// <summary>
        /// Same geometry mapped so the shape's box becomes the unit square; stays null when no
        /// segment record was found.
        /// </summary>
        private GraphicsPath normalizedPath;
        /// <summary>
        /// Box that `path` was last built for; `UpdateTransform` compares it with the current box
        /// to skip needless rebuilds.
        /// </summary>
        private Rectangle bounds;

        /// <summary>
        /// Decodes a vertex table: style 4 packs each point as two signed 16-bit halves of a uint,
        /// and style 8 packs two 32-bit halves of a ulong, with X in the low half in both cases.
        /// Any other style returns null, so the caller leaves the point list empty.
        /// </summary>
        internal static Point[] ReadPoints(GridRecord record)
        {
            if (record.Style() != 4 && record.Style() != 8)
            {
                return null;
            }
            Point[] result = new Point[record.RowCount()];
            if (record.Style() != 4)
            {
                for (int i = 0; i < record.RowCount(); i++)
                {
                    ulong value = record.GetUInt64(i);
                    // Low 32 bits give X and high 32 bits give Y; the int casts keep the bit
                    // patterns, so negative coordinates survive.
                    result[i] = new Point((int)(value & 4294967295ul), (int)(value >> 32));
                }
            }
            else
            {
                for (int i = 0; i < record.RowCount(); i++)
                {
                    uint value = record.GetUInt32(i);
                    // The short casts sign-extend each half; for example the half 0xFFFF becomes
                    // -1 rather than 65535.
                    result[i] = new Point((int)(short)(value & 65535u), (int)(short)(value >> 16));
                }
            }
            return result;
        }

        internal CustomGeometryShape(ItemContainer3 container) : base(container) { }

        internal CustomGeometryShape(ItemContainer3 container, SlideTiming timing) : base(container, timing)
        {
            Point[] source = null;
            points = new Point[0];
            BorderMap records = null;
            RecordList list = timing.GetSlide();
            if (null != list && null != list.GetRecords())
            {
                records = list.GetRecords();
            }
            if (null != records)
            {
                GridRecord vertices = records[325] as GridRecord;
                source = ReadPoints(vertices);
            }
            if (null != source)
            {
                // Source coordinates are scaled by the rotated width divided by GetRotation(), and
                // by the rotated height divided by GetSkewAngle(); a zero divisor is replaced by 1
                // so the division cannot fail.
                float scaleX = (float)ComputeRotatedWidth() / (float)(GetRotation() == 0 ? 1 : GetRotation());
                float scaleY = (float)ComputeRotatedHeight() / (float)(GetSkewAngle() == 0 ? 1 : GetSkewAngle());
                int offsetX = GetCenterX();
                int offsetY = GetCenterY();
                points = new Point[source.Length];
                for (int i = 0; i < source.Length; i++)
                {
                    points[i].X = (int)(source[i].X * scaleX + offsetX);
                    points[i].Y = (int)(source[i].Y * scaleY + offsetY);
                }
            }
            GridRecord segments = null;
            segmentTypes = new LevelKind2[0];
            if (null != records)
            {
                segments = records[326] as GridRecord;
            }
            path = new GraphicsPath();
            if (null != segments)
            {
                ArrayList types = new ArrayList();
                int index = 0;
                // Replays each packed command: the bits above 13 select the kind and the low 13
                // bits give a repeat count. `index` walks `points`, and each segment starts at the
                // point before `index`.
                for (int s = 0; s < segments.RowCount(); s++)
                {
                    uint info = segments.GetUInt32(s);
                    uint kind = info >> 13;
                    switch (kind)
                    {
                        // Kind 4 is accepted and draws nothing.
                        case 4:
                            break;
                        case 0:
                            for (int n = 0; n < (info & 8191u); n++)
                            {
                                // A line needs a previous point, so it is rejected at index 0 or
                                // past the last point.
                                if (index < 1 || index >= points.Length)
                                {
                                    throw new ValidationException("millisecond");
                                }
                                path.AddLine(points[index - 1], points[index]);
                                index++;
                                types.Add(LevelKind2.LineTo);
                            }
                            break;
                        case 1:
                            for (int n = 0; n < (info & 8191u); n++)
                            {
                                // A Bezier uses the previous point plus three more. With five
                                // points, a move brings `index` to 1, and one curve then uses
                                // points 0 through 3 and leaves `index` at 4.
                                if (index < 1 || index > points.Length - 3)
                                {
                                    throw new ValidationException("millisecond");
                                }
                                path.AddBezier(points[index - 1], points[index], points[index + 1], points[index + 2]);
                                index += 3;
                                types.Add(LevelKind2.CurveTo);
                            }
                            break;
                        case 2:
                            // A move draws nothing but consumes one point, and that point becomes
                            // the start of the next segment.
                            path.StartFigure();
                            index++;
                            types.Add(LevelKind2.MoveTo);
                            break;
                        case 3:
                            path.CloseFigure();
                            types.Add(LevelKind2.Close);
                            break;
                        default:
                            // For every other kind, bits 8 to 12 are checked: values 12 through 22
                            // are skipped without drawing or recording a type, and anything else
                            // is rejected.
                            uint escape = info >> 8 & 31u;
                            switch (escape)
                            {
                                case 12:
                                case 13:
                                case 14:
                                case 15:
                                case 16:
                                case 17:
                                case 18:
                                case 19:
                                case 20:
                                case 21:
                                case 22:
                                    continue;
                            }
                            throw new ValidationException("millisecond");
                        // Although it sits after `default`, this label still catches kind 6
                        // explicitly and rejects it.
                        case 6:
                            throw new ValidationException("millisecond");
                    }
                }
                if (types.Count > 0)
                {
                    segmentTypes = new LevelKind2[types.Count];
                    for (int i = 0; i < types.Count; i++)
                    {
                        segmentTypes[i] = (LevelKind2)types[i];
                    }
                }
                // Maps the shape box onto the unit square: it translates by minus the box origin,
                // then scales by the inverse size, with 1 used when a side is zero.
                // `UpdateTransform` later reverses this with the current box.
                normalizedPath = (GraphicsPath)path.Clone();
                RectangleF area = new RectangleF((float)ComputeCenterX(), (float)ComputeCenterY(), (float)ComputeRotatedWidth(), (float)ComputeRotatedHeight());
                Matrix matrix = new Matrix();
                matrix.Translate(-area.X, -area.Y);
                float scaleX = area.Width > 0f ? 1f / area.Width : 1f;
                float scaleY = area.Height > 0f ? 1f / area.Height : 1f;
                matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
                normalizedPath.Transform(matrix);
                // The stored box is rounded to the nearest integer so that it compares equal to
                // the integer box values in `UpdateTransform` and avoids an immediate rebuild.
                bounds = new Rectangle((int)(area.X + 0.5), (int)(area.Y + 0.5), (int)(area.Width + 0.5), (int)(area.Height + 0.5));
            }
        }

        /// <summary>
        /// Writes a fixed int and byte header followed by the parent group's data. Image bytes,
        /// preceded by marker byte 17, are appended only for pattern, texture or picture fills
        /// whose picture id resolves to an image.
        /// </summary>
        public override void WriteTo(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(288424245);
            writer.Write((byte)6);
            GetParentGroup().Write(writer);
            FillType fillType = GetGeometry().GetFillType();
            if (fillType != FillType.Pattern && fillType != FillType.Texture && fillType != FillType.Picture)
            {
                return;
            }
            ImagePart2 image = GetContainer().GetContext().GetImages().GetImage(GetGeometry().GetPictureId());
            if (null == image)
            {
                return;
            }
            writer.Write((byte)17);
            image.imageData.Write(writer);
        }

        /// <summary>
        /// Draws onto a bitmap. `entered` decides whether the body text and animation effects are
        /// drawn afterwards, independent of whether the shape itself was painted.
        /// </summary>
        internal override void Draw(Image image, TransformMatrix transform, ArrayList parents, ArrayList transforms, RenderContext2 context)
        {
            if (GetHidden())
            {
                return;
            }
            if (IsEmptySequence())
            {
                return;
            }
            // Rebuilds `path` if the box changed, so the fill and outline match the current
            // geometry.
            UpdateTransform();
            bool entered;
            if (this.TryEnter(context.State.Enter(this, parents), ref context.State, out entered))
            {
                Graphics graphics = Graphics.FromImage(image);
                float alpha;
                TransformMatrix shapeTransform = this.GetTransform(transforms, out alpha);
                // The clone keeps the shape-only transform for `ApplyTransform` before
                // `shapeTransform` is combined with the outer transform.
                TransformMatrix localTransform = shapeTransform.Clone();
                shapeTransform.Multiply(transform, MatrixOrder.Append);
                graphics.Transform = TransformConverter.ToMatrix(shapeTransform);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                RenderState3 state = null;
                this.ApplyTransform(localTransform, path, ref state);
                bool handled;
                // When the effects code reports that it handled the shape, the plain fill and
                // outline below are skipped.
                this.DrawEffects(graphics, transform, transforms, state, context, out handled);
                if (!handled)
                {
                    Brush brush = GetGeometry().CreateBrush(this, alpha);
                    graphics.FillPath(brush, path);
                    brush.Dispose();
                    Pen pen = GetStyle().CreatePen(shapeTransform);
                    // Errors while drawing the outline are logged and swallowed, so a failing pen
                    // does not abort the rest of the slide.
                    try
                    {
                        if (GetStyle().HasLine())
                        {
                            graphics.DrawPath(pen, path);
                        }
                    }
                    catch (Exception ex)
                    {
                        GraphicsUtils.LogException(ex);
                    }
                    pen.Dispose();
                }
                graphics.Dispose();
            }
            if (!entered)
            {
                return;
            }
            // The shape sits on `parents` while its body and effects draw, and it is popped
            // afterwards so the caller's list is unchanged.
            parents.Add(this);
            if (null != GetBody())
            {
                GetBody().Draw(image, transform, parents, transforms, context);
            }
            if (HasAnimation())
            {
                ChangeHandler handler = EnumerateEffects();
                if (null != handler)
                {
                    handler.Draw(image, transform, parents, transforms, this, context);
                }
            }
            parents.RemoveAt(parents.Count - 1);
        }

        /// <summary>
        /// Vector counterpart of `Draw`: it sends the path, line format and fill to the renderer
        /// instead of painting a bitmap. Body and effects are rendered with no enter or parents
        /// bookkeeping.
        /// </summary>
        internal override void Render(ShapeRenderer3 renderer, ArrayList transforms, RenderContext2 context)
        {
            if (GetHidden())
            {
                return;
            }
            if (IsEmptySequence())
            {
                return;
            }
            UpdateTransform();
            float alpha;
            TransformMatrix shapeTransform = this.GetTransform(transforms, out alpha);
            renderer.SetTransform(shapeTransform);
            RenderState3 state = null;
            this.ApplyTransform(shapeTransform, path, ref state);
            bool handled;
            this.DrawEffects(renderer, transforms, state, context, out handled);
            if (!handled)
            {
                renderer.DrawPath(path, new LineFormat2(GetStyle()), new ShapeFill(this, alpha, (GraphicsPath)null));
            }
            if (null != GetBody())
            {
                GetBody().Render(renderer, transforms, context);
            }
            if (HasAnimation())
            {
                ChangeHandler handler = EnumerateEffects();
                if (null != handler)
                {
                    // Effects get the middle 71% of the box, inset 14.5% on each side. For a box
                    // 200 wide at x=0, that is x=29 with a width of 142.
                    handler.SetBounds(new RectangleF(ComputeCenterX() + ComputeRotatedWidth() * 0.145f, ComputeCenterY() + ComputeRotatedHeight() * 0.145f, ComputeRotatedWidth() * 0.71f, ComputeRotatedHeight() * 0.71f));
                    handler.Render(renderer, transforms, this, context);
                }
            }
        }

        internal override ShapeRenderer2[] GetConnectionSites()
        {
            // A solid fill with no outline uses the base anchors; every other case exposes a
            // single site traced along a copy of the outline path.
            if (GetGeometry().GetFillType() == FillType.Solid && !GetStyle().HasLine())
            {
                return Anchors;
            }
            EnsureLayout();
            ShapeRenderer2 site = new ShapeRenderer2(this, Path, TransitionKind.None, TripleMode.Single, Color.Empty, OutlineLevel.Outer, (ElementOptions)null);
            ShapeRenderer2[] sites = new ShapeRenderer2[1];
            sites[0] = site;
            return sites;
        }

        public Point[] Points
        {
            get
            {
                return points;
            }
        }

        public LevelKind2[] SegmentTypes
        {
            get
            {
                return segmentTypes;
            }
        }

        /// <summary>
        /// The getter refreshes the path and returns a copy, so callers cannot change the internal
        /// path through it.
        /// </summary>
        public GraphicsPath Path
        {
            get
            {
                UpdateTransform();
                return (GraphicsPath)path.Clone();
            }
            // Rejects a null or empty path, normalizes it by its own bounds, places it in the
            // current shape box, then regenerates `points`, `segmentTypes` and both record tables
            // from the placed path.
            set
            {
                if (value == null)
                {
                    throw new ReadException("millisecond");
                }
                if (value.PointCount <= 0)
                {
                    throw new ReadException("millisecond");
                }
                GraphicsPath normalized = (GraphicsPath)value.Clone();
                RectangleF area = normalized.GetBounds();
                Matrix matrix = new Matrix();
                matrix.Translate(-area.X, -area.Y);
                matrix.Scale(area.Width > 0f ? 1f / area.Width : 1f, area.Height > 0f ? 1f / area.Height : 1f, MatrixOrder.Append);
                normalized.Transform(matrix);
                normalizedPath = normalized;
                path = (GraphicsPath)normalizedPath.Clone();
                matrix = new Matrix();
                matrix.Scale((float)ComputeRotatedWidth(), (float)ComputeRotatedHeight());
                matrix.Translate((float)ComputeCenterX(), (float)ComputeCenterY(), MatrixOrder.Append);
                path.Transform(matrix);
                PointF[] pathPoints = path.PathPoints;
                byte[] pathTypes = path.PathTypes;
                int count = pathPoints.Length;
                ArrayList types = new ArrayList();
                ArrayList vertexList = new ArrayList();
                for (int i = 0; i < count; i++)
                {
                    // GDI+ point types: 0 starts a figure, 1 is a line and 3 is a Bezier point;
                    // the 0x80 flag tested below closes the subpath.
                    switch (pathTypes[i] & 31)
                    {
                        case 0:
                            types.Add(LevelKind2.MoveTo);
                            vertexList.Add(pathPoints[i]);
                            break;
                        case 1:
                            types.Add(LevelKind2.LineTo);
                            vertexList.Add(pathPoints[i]);
                            break;
                        case 3:
                            types.Add(LevelKind2.CurveTo);
                            // A Bezier segment takes three points; `i` ends on the last one, so
                            // the close flag is read from the segment's end point.
                            vertexList.Add(pathPoints[i++]);
                            vertexList.Add(pathPoints[i++]);
                            vertexList.Add(pathPoints[i]);
                            break;
                    }
                    if ((pathTypes[i] & 128) != 0)
                    {
                        types.Add(LevelKind2.Close);
                    }
                }
                segmentTypes = new LevelKind2[types.Count];
                if (types.Count > 0)
                {
                    for (int i = 0; i < types.Count; i++)
                    {
                        segmentTypes[i] = (LevelKind2)types[i];
                    }
                }
                GridRecord vertices = new GridRecord(325, vertexList.Count, 4);
                EndianBinaryCodec.WriteUInt16At(vertices.GetBytes(), 4, 65520);
                points = new Point[vertexList.Count];
                if (vertexList.Count > 0)
                {
                    float scaleX = (float)ComputeRotatedWidth() / (float)(GetRotation() == 0 ? 1 : GetRotation());
                    float scaleY = (float)ComputeRotatedHeight() / (float)(GetSkewAngle() == 0 ? 1 : GetSkewAngle());
                    float offsetX = GetCenterX();
                    float offsetY = GetCenterY();
                    for (int i = 0; i < vertexList.Count; i++)
                    {
                        points[i].X = (int)((PointF)vertexList[i]).X;
                        points[i].Y = (int)((PointF)vertexList[i]).Y;
                        // These apply the inverse of the constructor's scaling: subtract the
                        // center offset, then divide by the same scale factors, which yields
                        // values in record units.
                        float y = (points[i].Y - offsetY) / scaleY;
                        float x = (points[i].X - offsetX) / scaleX;
                        // Absolute values are packed with Y in the high 16 bits and X in the low
                        // 16. For example, x=10 and y=3 give 0x0003000A.
                        uint packed = (uint)((int)Math.Abs(y) << 16);
                        packed |= (uint)((int)Math.Abs(x) & 65535);
                        vertices.SetUInt32(i, packed);
                    }
                }
                // The new tables are stored only when a parent group with a slide exists;
                // otherwise only the in-memory fields change.
                if (null != GetParentGroup() && null != GetParentGroup().GetSlide())
                {
                    GetParentGroup().GetSlide().GetRecords()[325] = vertices;
                }
                ArrayList commands = new ArrayList();
                // Consecutive lines or curves collapse into one command plus a count, which `run &
                // 255` limits to 8 bits. Tracing the constructor's decoder, move, line, line,
                // close becomes 16384, 44032, 2, 44032, 24577 and then the final 32768. In that
                // decoder, 16384 is a move, 44032 falls into the skipped escape range, 2 is a run
                // of two lines, 24577 closes the figure and 32768 is kind 4, which does nothing.
                for (int i = 0; i < segmentTypes.Length; i++)
                {
                    int run;
                    switch (segmentTypes[i])
                    {
                        case LevelKind2.LineTo:
                            commands.Add(44032);
                            run = 1;
                            while (i + 1 < segmentTypes.Length && segmentTypes[i + 1] == LevelKind2.LineTo)
                            {
                                run++;
                                i++;
                            }
                            commands.Add(run & 255);
                            if (i + 1 < segmentTypes.Length && segmentTypes[i + 1] == LevelKind2.Close)
                            {
                                commands.Add(44032);
                                commands.Add(24577);
                                i++;
                            }
                            break;
                        case LevelKind2.CurveTo:
                            commands.Add(44288);
                            run = 1;
                            while (i + 1 < segmentTypes.Length && segmentTypes[i + 1] == LevelKind2.CurveTo)
                            {
                                run++;
                                i++;
                            }
                            // Setting bit 13 makes the decoder read the count as a run of curves;
                            // without it the count would be taken as lines.
                            commands.Add((run & 255) | 8192);
                            if (i + 1 < segmentTypes.Length && segmentTypes[i + 1] == LevelKind2.Close)
                            {
                                commands.Add(44288);
                                commands.Add(24577);
                                i++;
                            }
                            break;
                        case LevelKind2.MoveTo:
                            commands.Add(16384);
                            break;
                        case LevelKind2.Close:
                            commands.Add(24577);
                            break;
                    }
                }
                commands.Add(32768);
                GridRecord segmentInfo = new GridRecord(326, commands.Count, 2);
                for (int i = 0; i < commands.Count; i++)
                {
                    segmentInfo.SetUInt32(i, (uint)(int)commands[i]);
                }
                if (null != GetParentGroup() && null != GetParentGroup().GetSlide())
                {
                    GetParentGroup().GetSlide().GetRecords()[326] = segmentInfo;
                }
            }
        }

        /// <summary>
        /// Rebuilds `path` only when the current box differs from `bounds`. A missing unit path
        /// becomes an empty path, so drawing still has something to fill.
        /// </summary>
        internal void UpdateTransform()
        {
            EnsureLayout();
            if (bounds.X == ComputeCenterX() && bounds.Y == ComputeCenterY() && bounds.Width == ComputeRotatedWidth() && bounds.Height == ComputeRotatedHeight())
            {
                return;
            }
            if (null == normalizedPath)
            {
                normalizedPath = new GraphicsPath();
            }
            path = (GraphicsPath)normalizedPath.Clone();
            Matrix matrix = new Matrix();
            // The scale is applied first and the translation is appended. A unit point (0.5, 0.25)
            // in a 200 by 80 box at (100, 50) lands at (200, 70).
            matrix.Scale((float)ComputeRotatedWidth(), (float)ComputeRotatedHeight());
            matrix.Translate((float)ComputeCenterX(), (float)ComputeCenterY(), MatrixOrder.Append);
            path.Transform(matrix);
            bounds = new Rectangle(ComputeCenterX(), ComputeCenterY(), ComputeRotatedWidth(), ComputeRotatedHeight());
        }
    }
}
