/*
 * Links a shape to its frame, its property table and its nested text body, and keeps the text
 * placed when the shape changes. Flip setters and other edits call IncrementChangeCount, which
 * raises the value GetVersion reports. ApplyAlignment compares that value with the one from its
 * last run and skips layout when they match. Layout builds a transform from this shape's own flips
 * and rotation and from those of every ancestor (CollectShapes), then moves the shape so the
 * text's anchor point stays where it was.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;

internal partial class PathRenderer
{
    public virtual void SetCalibrated(bool value)
    {
        // Returns early when the state already matches, so the change count only rises on a real
        // change.
        if (IsCalibrated() == value)
            return;
        // With no owner or frame the flag is not stored, yet the change count is still raised.
        if (Owner() != null && Owner().Frame() != null)
            Owner().Frame().SetFlipHorizontal(value);
        IncrementChangeCount();
    }

    public virtual bool IsEnabled()
    {
        if (Owner() == null || Owner().Frame() == null)
            return false;
        return Owner().Frame().IsFlipVertical();
    }

    public virtual void SetSelected(bool value)
    {
        if (IsEnabled() == value)
            return;
        if (Owner() != null && Owner().Frame() != null)
            Owner().Frame().SetFlipVertical(value);
        IncrementChangeCount();
    }

    internal virtual int GetGeometryRight()
    {
        // Fallback used when the table has no entry under this key.
        const int defaultRef = 21600;

        if (Owner() != null && Owner().Properties() != null)
        {
            // A missing key, or an entry that is not a Cell2, falls through to the default.
            Cell2 sp = Owner().Properties().Table()[322] as Cell2;
            if (sp != null)
                return (int)sp.GetValue();
        }
        return defaultRef;
    }

    internal virtual int GetGeometryBottom()
    {
        const int defaultRef = 21600;

        if (Owner() != null && Owner().Properties() != null)
        {
            Cell2 sp = Owner().Properties().Table()[323] as Cell2;
            if (sp != null)
                return (int)sp.GetValue();
        }
        return defaultRef;
    }

    public virtual int ReadInsetCount()
    {
        if (Owner() == null || Owner().Frame() == null)
            return 0;
        return Owner().Frame().GetInsetCount();
    }

    internal virtual int ReadLineWidth()
    {
        // Returns 0 when the property is absent, which matches SetLineWidth, where storing 0
        // removes the entry.
        Cell2 sp = PropertyHelper.FindProperty(Owner(), 769);
        if (sp != null)
        {
            return (int)sp.GetValue();
        }
        return 0;
    }

    internal PathRenderer GetOwnerShape()
    {
        if (Sink() == null)
            return null;
        Encoder2 encoder = Sink().GetEncoder();
        if (encoder == null)
            return null;
        // The stored value from ReadLineWidth is the key passed to FindShape.
        return encoder.FindShape(ReadLineWidth());
    }

    internal virtual void SetLineWidth(int value)
    {
        if (Owner() == null || Owner().Properties() == null)
            return;
        // Nonzero values replace the entry; zero removes it, so an absent entry and 0 read back
        // the same.
        if (value != 0)
        {
            Owner().Properties().Table()[769] = new Cell2(769, false, (uint)value);
            return;
        }
        if (Owner().Properties().Table().ContainsKey(769))
            Owner().Properties().Table().Remove(769);
    }

    public FillConverterBase Body()
    {
        return NestedRenderer;
    }

    public void SetBody(FillConverterBase value)
    {
        NestedRenderer = value;
    }

    public virtual FillConverterBase SetText(string path)
    {
        // A null path is treated as empty, so the final SetText below always gets a string.
        if (path == null || path.Length == 0)
            path = "";
        // Once a body exists, it is returned unchanged and the path argument is ignored.
        if (NestedRenderer != null)
            return NestedRenderer;
        MemoryStream stream = new MemoryStream(defaultTextBytes);
        BinaryReader br = new BinaryReader(stream);
        EmbeddedData data = EmbeddedDataLoader.Load(NotifierSlot.Document, br) as EmbeddedData;
        Owner().Children().Add(data);
        Owner().SetPersistFlags(24921676);
        NestedRenderer = new FillConverterBase(NotifierSlot, Owner());
        NestedRenderer.Host = this;
        // For each '\r' the last paragraph is cloned, the text before the '\r' goes into the first
        // run of the original, and the rest is carried on. For "a\rb" this gives paragraph 0 = "a"
        // and paragraph 1 = "b".
        int tempLoc = path.IndexOf('\r');
        while (tempLoc >= 0)
        {
            int lastIndex = NestedRenderer.Paragraphs().Count - 1;
            NestedRenderer.Paragraphs().Add(new Paragraph(NestedRenderer.Paragraphs().GetAt(lastIndex)));
            NestedRenderer.Paragraphs().GetAt(lastIndex).Runs().GetAt(0).SetText(path.Substring(0, tempLoc));
            path = path.Substring(tempLoc + 1);
            tempLoc = path.IndexOf('\r');
        }
        // The text after the last '\r', or the whole path when there is none, goes into the final
        // paragraph.
        NestedRenderer.Paragraphs().GetAt(NestedRenderer.Paragraphs().Count - 1).Runs().GetAt(0).SetText(path);
        // Invalidates with both flag values.
        NotifierSlot.Invalidate(null, true);
        NotifierSlot.Invalidate(null, false);
        return NestedRenderer;
    }

    public ChangeTracker Style()
    {
        return textStyle;
    }

    public bool HasLineStyle()
    {
        ParagraphSpan line = Owner().GetLineFormat();
        if (line == null)
            return false;
        FillFormat2 fill = line.GetFill();
        if (fill == null)
            return false;
        return true;
    }

    internal virtual void ApplyAlignment()
    {
        if (NestedRenderer == null || NestedRenderer.Paragraphs().Count == 0)
            return;
        // IsUpdating blocks a re-entrant call while this method runs.
        if (!NestedRenderer.HasText() || NestedRenderer.IsUpdating)
            return;
        // The version check skips repeated layout until this shape or its body changes.
        if (lastLayoutVersion == GetVersion())
            return;
        NestedRenderer.IsUpdating = true;
        if (HasContainer())
        {
            ShapeCollection4 container = GetContainer() as ShapeCollection4;
            if (container != null)
                container.UpdateLayout();
        }
        else
        {
            // x and y are fractions of the text size giving the anchor point: 0 means left or top,
            // 0.5 the center, 1 right or bottom.
            float x = 0f;
            float y = 0f;
            switch (NestedRenderer.Paragraphs().GetAt(0).GetAlignment())
            {
                case AlignmentCode.Center:
                    x = 0.5f;
                    break;
                case AlignmentCode.Right:
                    x = 1f;
                    break;
            }
            // Centered anchors override the x taken from paragraph alignment. Any anchor not
            // listed is treated as middle.
            switch (NestedRenderer.GetAnchor())
            {
                case AnchorCode.Top:
                case AnchorCode.TopBaseline:
                    break;
                case AnchorCode.Middle:
                    y = 0.5f;
                    break;
                case AnchorCode.Bottom:
                case AnchorCode.BottomBaseline:
                    y = 1f;
                    break;
                case AnchorCode.TopCentered:
                case AnchorCode.TopCenteredBaseline:
                    x = 0.5f;
                    break;
                case AnchorCode.MiddleCentered:
                    x = 0.5f;
                    y = 0.5f;
                    break;
                case AnchorCode.BottomCentered:
                case AnchorCode.BottomCenteredBaseline:
                    x = 0.5f;
                    y = 1f;
                    break;
                default:
                    y = 0.5f;
                    break;
            }
            SizeF sf;
            ArrayList shapes = CollectShapes();
            Camera matrix = NestedRenderer.GetTextTransform(BuildTransform(shapes), out sf);
            // The anchor point is first mapped through the current transform, before layout
            // changes the size.
            PointF[] _shapeOriginPosition = new PointF[] { new PointF(x * sf.Width, y * sf.Height) };
            matrix.TransformPoints(_shapeOriginPosition);
            PointF prevPoint = _shapeOriginPosition[0];
            NestedRenderer.Layout();
            sf = NestedRenderer.GetSize();
            // Resizes the shape to the laid-out text size before the transform is rebuilt.
            MoveTo(sf.Width, sf.Height);
            matrix = NestedRenderer.GetTextTransform(BuildTransform(shapes), out sf);
            _shapeOriginPosition[0].X = x * sf.Width;
            _shapeOriginPosition[0].Y = y * sf.Height;
            matrix.TransformPoints(_shapeOriginPosition);
            // Shifts position by the anchor's movement, rounded half up. If the anchor was at 100
            // and is now at 90.2, yaw grows by (int)(10.3) = 10.
            ApplyYaw(ComputeYaw() + (int)(prevPoint.X - _shapeOriginPosition[0].X + 0.5f));
            ApplyTilt(ComputeTilt() + (int)(prevPoint.Y - _shapeOriginPosition[0].Y + 0.5f));
            NestedRenderer.Cache = null;
        }
        NestedRenderer.IsUpdating = false;
        lastLayoutVersion = GetVersion();
    }

    internal virtual void MoveTo(float x, float y)
    {
        // Width only follows the text when there is no body or the body does not wrap. Height
        // always follows.
        if (Body() == null || !Body().WrapsText())
            ApplyRoll((int)(x + 0.5));
        ApplyPitch((int)(y + 0.5));
    }

    internal ArrayList CollectShapes()
    {
        ArrayList shapeModel = new ArrayList();
        PathRenderer shape = this;
        // Walks up Parent links and records only ancestors, not this shape. The loop stops at the
        // first parent whose owner is not a PathRenderer.
        while (shape != null)
        {
            Container2 node = shape.Parent;
            shape = node == null ? null : node.GetOwner() as PathRenderer;
            if (shape == null)
                break;
            int angle = shape.GetRotation();
            // The angle is negated when exactly one flip is set, as BuildTransform also does for
            // this shape.
            if (shape.IsEnabled() != shape.IsCalibrated())
                angle = -angle;
            // The center uses integer division, so an odd roll of 5 adds 2.
            PlacedShape modelFrame = new PlacedShape(shape.GetYaw() + shape.ComputeRoll() / 2, shape.GetTilt() + shape.ComputePitch() / 2, angle, shape.IsCalibrated(), shape.IsEnabled());
            shapeModel.Add(modelFrame);
        }
        // After reversal the outermost ancestor comes first and the nearest parent last.
        shapeModel.Reverse();
        return shapeModel;
    }

    internal Camera BuildTransform(ArrayList value, out float rotation)
    {
        Camera a = new Camera();
        Camera b1 = new Camera(1f, 0f, 0f, -1f, 0f, 0f);
        Camera c = new Camera(-1f, 0f, 0f, 1f, 0f, 0f);
        float x = ComputeYaw() + ComputeRoll() / 2f;
        float y = ComputeTilt() + ComputePitch() / 2f;

        // A vertical flip scales y by -1, then translates by 2y, which mirrors about the center
        // line. For y = 50, the point 30 maps to -30 + 100 = 70.
        if (IsEnabled())
        {
            a.Multiply(b1, MatrixOrder.Append);
            a.Translate(0f, y * 2f, MatrixOrder.Append);
        }
        if (IsCalibrated())
        {
            a.Multiply(c, MatrixOrder.Append);
            a.Translate(x * 2f, 0f, MatrixOrder.Append);
        }
        // Rotation is applied about this shape's center, after its own flips.
        float i = GetRotation();
        if (IsEnabled() != IsCalibrated())
            i = -i;
        rotation = i;
        a.RotateAt(i, new PointF(x, y), MatrixOrder.Append);

        // Iterating from the end appends the nearest parent first and the root last, so the
        // transforms compose from the inside out.
        for (int w = value.Count - 1; w >= 0; w--)
        {
            PlacedShape frame = (PlacedShape)value[w];
            x = frame.Center().X;
            y = frame.Center().Y;
            if (frame.FlipVertical())
            {
                a.Multiply(b1, MatrixOrder.Append);
                a.Translate(0f, y * 2f, MatrixOrder.Append);
            }
            if (frame.FlipHorizontal())
            {
                a.Multiply(c, MatrixOrder.Append);
                a.Translate(x * 2f, 0f, MatrixOrder.Append);
            }
            if (frame.Rotation() != 0)
            {
                a.RotateAt(frame.Rotation(), new PointF(x, y), MatrixOrder.Append);
                // rotation returns the total angle: this shape's signed angle plus every nonzero
                // ancestor angle.
                rotation = rotation + frame.Rotation();
            }
        }
        return a;
    }

    internal Camera BuildTransform(ArrayList model)
    {
        float rotation;
        return BuildTransform(model, out rotation);
    }

    internal void IncrementChangeCount()
    {
        // Marks the container as changed too, so grouped layouts notice edits to a child.
        if (HasContainer())
        {
            ShapeCollection4 container = GetContainer() as ShapeCollection4;
            if (container != null)
                container.MarkChanged();
        }
        changeCount++;
    }

    internal uint GetVersion()
    {
        if (NestedRenderer == null)
            return changeCount;
        // The version combines both counters, so a change in the body also makes ApplyAlignment
        // run again.
        return changeCount + NestedRenderer.GetVersion();
    }

    internal virtual void Update(ConfigHolder config)
    {
        // Alignment runs before the body refreshes.
        ApplyAlignment();
        if (Body() != null)
            Body().Refresh();
    }

    internal virtual void OnLoaded()
    {
    }

    internal virtual void OnUnloaded()
    {
    }

    internal virtual void OnReset()
    {
    }

    protected bool TryResolve(ShapeKind kind, ref IKeyResolver resolver, out bool isContains)
    {
        // Unknown sets isContains to false and returns false. Own returns true. Blocked sets
        // isContains to true but returns false. In these three cases resolver is left as passed.
        switch (kind)
        {
            case ShapeKind.Unknown:
            {
                isContains = false;
                return false;
            }
            case ShapeKind.Own:
            {
                isContains = true;
                return true;
            }
            case ShapeKind.Blocked:
            {
                isContains = true;
                return false;
            }
        }
        // Any other kind replaces resolver with the default one and succeeds.
        resolver = DefaultValues.Resolver;
        isContains = true;
        return true;
    }
}
