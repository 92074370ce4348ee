/*
 * Reads and writes a shape's flip flags and numbered flag records through its parent group, lazily
 * builds its text body, and moves the shape when the laid-out text changes size. Setters write
 * through GetParentGroup() and then call MarkDirty, which bumps BaseVersion. GetVersion adds the
 * body's own counter, and AdjustToText compares that sum with EmptyIndex so it re-fits only after
 * a change. CollectShapes gathers each ancestor's center, sign-adjusted angle and flips, and
 * BuildTransform composes them with this shape's own flips and angle into one matrix. Refresh runs
 * AdjustToText before asking the body to ensure its defaults.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Spire.Presentation.Collections;

internal partial class ShapeRenderer
{
    public virtual void SetLoaded(bool value)
    {
        // Writes only on a real change, so the version counter is not bumped by redundant sets;
        // with no parent group or no ijv() holder the value is dropped but MarkDirty still runs.
        if (this.IsLoaded() != value)
        {
            if (this.GetParentGroup() != null && this.GetParentGroup().ijv() != null)
            {
                this.GetParentGroup().ijv().tjy(value);
            }
            this.MarkDirty();
        }
    }

    public virtual bool IsVisible()
    {
        // Returns false whenever the parent group or its ijv() holder is missing.
        return this.GetParentGroup() != null && this.GetParentGroup().ijv() != null && this.GetParentGroup().ijv().tkc();
    }

    public virtual void SetSelected(bool value)
    {
        // Compares against IsVisible and writes through tkd, mirroring SetLoaded's
        // write-if-changed rule.
        if (this.IsVisible() != value)
        {
            if (this.GetParentGroup() != null && this.GetParentGroup().ijv() != null)
            {
                this.GetParentGroup().ijv().tkd(value);
            }
            this.MarkDirty();
        }
    }

    internal virtual int GetRotation()
    {
        // The default is returned both when the parent group or its ika() table is missing and
        // when entry 322 is absent or not a FlagRecord.
        int num = 21600;
        if (this.GetParentGroup() == null || this.GetParentGroup().ika() == null)
        {
            return num;
        }
        FlagRecord record = this.GetParentGroup().ika().bxi()[322] as FlagRecord;
        return (record != null) ? (int)record.Flags() : num;
    }

    internal virtual int GetSkewAngle()
    {
        // Same lookup and fallback as GetRotation, but for entry 323.
        int num = 21600;
        if (this.GetParentGroup() == null || this.GetParentGroup().ika() == null)
        {
            return num;
        }
        FlagRecord record = this.GetParentGroup().ika().bxi()[323] as FlagRecord;
        return (record != null) ? (int)record.Flags() : num;
    }

    public virtual int GetPageIndex()
    {
        // Falls back to 0 when either the parent group or its ijv() holder is missing.
        return (this.GetParentGroup() == null) ? 0 : ((this.GetParentGroup().ijv() == null) ? 0 : this.GetParentGroup().ijv().__n5feceb66ffc86f38d952786c());
    }

    internal virtual int GetBorderWidth()
    {
        FlagRecord record = ValueTableHelper.GetEntry(this.GetParentGroup(), 769) as FlagRecord;
        // A missing entry reads as 0, which matches SetBorderWidth removing the entry for 0, so
        // absent and zero behave the same.
        return (record == null) ? 0 : (int)record.Flags();
    }

    internal ShapeRenderer CloneWithBorderWidth()
    {
        // Copies the bvs() container and looks up the item whose id equals the current entry 769
        // value; null if there is no container, the copy fails, or no item matches.
        if (this.bvs() == null)
        {
            return null;
        }
        ItemContainer3 copy = this.bvs().CreateCopy();
        return (copy == null) ? null : copy.FindItemById(this.GetBorderWidth());
    }

    internal virtual void SetBorderWidth(int value)
    {
        if (this.GetParentGroup() != null && this.GetParentGroup().ika() != null)
        {
            // Zero is stored by removing the entry rather than writing a zero record; nothing
            // happens without a parent group or ika() table.
            if (value != 0)
            {
                this.GetParentGroup().ika().bxi()[769] = new FlagRecord(769, false, (uint)value);
            }
            else if (this.GetParentGroup().ika().bxi().ContainsKey(769))
            {
                this.GetParentGroup().ika().bxi().Remove(769);
            }
        }
    }

    public TextBoxShape GetBody()
    {
        return this.bus;
    }

    public virtual TextBoxShape LoadTextContent(string text)
    {
        // Null and empty input are replaced by a default string before use.
        if (text == null || text.Length == 0)
        {
            text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 17);
        }
        // The body is built only once; on later calls the text argument is ignored and the
        // existing body is returned.
        if (this.bus == null)
        {
            MemoryStream input = new MemoryStream(ShapeRenderer.EffectData);
            BinaryReader reader = new BinaryReader(input);
            // The embedded record is read from the static EffectData bytes and appended to the
            // parent group's dbz() list before the body is constructed over that group.
            EmbeddedDataRecord item = ElementFactory.ReadElement(this.Document.Context, reader) as EmbeddedDataRecord;
            this.GetParentGroup().dbz().Add(item);
            this.GetParentGroup().ijv(24921676);
            this.bus = new TextBoxShape(this.Document, this.GetParentGroup());
            this.bus.Parent = this;
            // Each '\r' splits off a paragraph: the last paragraph is copied and appended, then
            // the old last one gets the text before the '\r'. For "A\rB", paragraph 0 gets "A",
            // the copy becomes paragraph 1, and the final statement gives it "B".
            for (int index = text.IndexOf('\r'); index >= 0; index = text.IndexOf('\r'))
            {
                int last = this.bus.TextFrame().Count - 1;
                this.bus.TextFrame().frz(new Paragraph(this.bus.TextFrame().fry(last)));
                this.bus.TextFrame().fry(last).Runs().gyb(0).qio(text.Substring(0, index));
                text = text.Substring(index + 1);
            }

            this.bus.TextFrame().fry(this.bus.TextFrame().Count - 1).Runs().gyb(0).qio(text);
            // The document method is called with true and then false after the body is filled.
            this.Document.__n5feceb66ffc86f38d952786c((WrappedCollection2)null, true);
            this.Document.__n5feceb66ffc86f38d952786c((WrappedCollection2)null, false);
        }

        return this.bus;
    }

    public NamedCollectionView GetTheme()
    {
        return this.buy;
    }

    public bool HasChildren()
    {
        // True only when the parent group's ijz() list exists and FindFirstOfTypeB finds a record
        // in it.
        ChildListRecord list = this.GetParentGroup().ijz();
        TimestampRecord record = (list != null) ? list.FindFirstOfTypeB() : null;
        return record != null;
    }

    internal virtual void AdjustToText()
    {
        // Skips when there is no text, no fill, or a fit is already running; IsDirty is set below
        // for the duration of the work.
        if (this.bus == null || this.bus.TextFrame().Count == 0 || !this.bus.HasFill() || this.bus.IsDirty)
        {
            return;
        }
        // EmptyIndex holds the version of the last fit, so an unchanged shape is not re-fitted.
        if (this.EmptyIndex == this.GetVersion())
        {
            return;
        }

        this.bus.IsDirty = true;
        if (this.HasAnimation())
        {
            PresentationShape shape = this.EnumerateEffects() as PresentationShape;
            if (shape != null)
            {
                shape.avi();
            }
        }
        else
        {
            float horizontal = 0f;
            float vertical = 0f;
            // The fractions pick the point of the text box that must stay fixed: 0, 0.5 or 1 of
            // the width and height. The horizontal part starts from the first paragraph's
            // alignment.
            switch (this.bus.TextFrame().fry(0).TextDirection())
            {
                case Alignment5.Center:
                    horizontal = 0.5f;
                    break;
                case Alignment5.Right:
                    horizontal = 1f;
                    break;
            }
            // Centered anchors override the horizontal fraction; Top and Bottom cases keep the
            // paragraph's value, and Middle or any unlisted value sets only the vertical fraction
            // to 0.5.
            switch (this.bus.__n5feceb66ffc86f38d952786c())
            {
                case ErrorCode.Top:
                case ErrorCode.TopBaseline:
                    break;
                case ErrorCode.Bottom:
                case ErrorCode.BottomBaseline:
                    vertical = 1f;
                    break;
                case ErrorCode.TopCentered:
                case ErrorCode.TopCenteredBaseline:
                    horizontal = 0.5f;
                    break;
                case ErrorCode.MiddleCentered:
                    horizontal = 0.5f;
                    vertical = 0.5f;
                    break;
                case ErrorCode.BottomCentered:
                case ErrorCode.BottomCenteredBaseline:
                    horizontal = 0.5f;
                    vertical = 1f;
                    break;
                case ErrorCode.Middle:
                default:
                    vertical = 0.5f;
                    break;
            }

            ArrayList arrayList = this.CollectShapes();
            TransformMatrix transform = this.BuildTransform(arrayList);
            SizeF size;
            TransformMatrix textTransform = this.bus.__n5feceb66ffc86f38d952786c(transform, out size);
            PointF[] points = new PointF[1];
            // The anchor is mapped to outer coordinates before resizing, so its old position can
            // be compared with its new one.
            points[0] = new PointF(horizontal * size.Width, vertical * size.Height);
            textTransform.__n2c624232cdd221771294dfbb(points);
            PointF anchor = points[0];
            // The body is laid out again and the shape resized to the layout size, then the
            // transform is rebuilt because the center moved.
            this.bus.EnsureLayout();
            size = this.bus.GetLayoutSize();
            this.SetSize(size.Width, size.Height);
            transform = this.BuildTransform(arrayList);
            textTransform = this.bus.__n5feceb66ffc86f38d952786c(transform, out size);
            points[0].X = horizontal * size.Width;
            points[0].Y = vertical * size.Height;
            textTransform.__n2c624232cdd221771294dfbb(points);
            // Shifts the center by the anchor's drift, rounding with +0.5 then truncation: an old
            // X of 100.2 and a new X of 90.0 give int(10.7), so 10.
            this.ApplyCenterX(this.ComputeCenterX() + (int)(anchor.X - points[0].X + 0.5f));
            this.__n4e07408562bedb8b60ce05c1(this.ComputeCenterY() + (int)(anchor.Y - points[0].Y + 0.5f));
            // Clears the cached layout once the new size and position are applied.
            this.bus.Layout = null;
        }

        this.bus.IsDirty = false;
        // Stores the version after the shape's own center and size updates, so those changes do
        // not trigger another fit.
        this.EmptyIndex = this.GetVersion();
    }

    internal virtual void SetSize(float width, float height)
    {
        // Width is kept when the body wraps words; height is always applied. Both are rounded by
        // adding 0.5 and truncating.
        if (this.GetBody() == null || !this.GetBody().WordWrap())
        {
            this.ApplyRotatedWidth((int)(width + 0.5));
        }
        this.ApplyRotatedHeight((int)(height + 0.5));
    }

    internal ArrayList CollectShapes()
    {
        ArrayList list = new ArrayList();
        ShapeRenderer current = this;
        // Walks upward through Fill.svi() until an owner is not a ShapeRenderer, recording each
        // ancestor but not this shape.
        while (current != null)
        {
            WrappedCollection2 fill = current.Fill;
            current = (fill == null) ? null : fill.svi() as ShapeRenderer;
            if (current != null)
            {
                int rotation = current.__nef2d127de37b942baad06145();
                // The angle is negated when exactly one of the two flags is set, as a single flip
                // reverses the turn direction.
                if (current.IsVisible() != current.IsLoaded())
                {
                    rotation = -rotation;
                }
                // The center is position plus half the size, using integer division.
                PathSegment segment = new PathSegment(current.GetCenterX() + current.ComputeRotatedWidth() / 2, current.GetCenterY() + current.ComputeRotatedHeight() / 2, rotation, current.IsLoaded(), current.IsVisible());
                list.Add(segment);
            }
        }

        // After reversing, the outermost ancestor comes first.
        list.Reverse();
        return list;
    }

    internal TransformMatrix BuildTransform(ArrayList segments, out float angle)
    {
        TransformMatrix matrix = new TransformMatrix();
        // A flip followed by a translation of twice the center reflects about that center: with
        // centerY 50, y 20 maps to -20 + 100 = 80.
        TransformMatrix flipVertical = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
        TransformMatrix flipHorizontal = new TransformMatrix(-1f, 0f, 0f, 1f, 0f, 0f);
        float centerX = this.ComputeCenterX() + this.ComputeRotatedWidth() / 2f;
        float centerY = this.ComputeCenterY() + this.ComputeRotatedHeight() / 2f;
        if (this.IsVisible())
        {
            matrix.__n2c624232cdd221771294dfbb(flipVertical, MatrixOrder.Append);
            matrix.__n2c624232cdd221771294dfbb(0f, centerY * 2f, MatrixOrder.Append);
        }
        if (this.IsLoaded())
        {
            matrix.__n2c624232cdd221771294dfbb(flipHorizontal, MatrixOrder.Append);
            matrix.__n2c624232cdd221771294dfbb(centerX * 2f, 0f, MatrixOrder.Append);
        }

        // This shape's angle is negated on a single flip, as in CollectShapes, and seeds the total
        // angle returned through angle.
        float rotation = this.__nef2d127de37b942baad06145();
        if (this.IsVisible() != this.IsLoaded())
        {
            rotation = -rotation;
        }
        angle = rotation;
        matrix.__n2c624232cdd221771294dfbb(rotation, new PointF(centerX, centerY), MatrixOrder.Append);

        // Iterates from the end of the reversed list, so the nearest parent is applied first and
        // each outer ancestor is appended after it.
        for (int i = segments.Count - 1; i >= 0; i--)
        {
            PathSegment segment = (PathSegment)segments[i];
            centerX = segment.oiz().X;
            centerY = segment.oiz().Y;
            if (segment.ojc())
            {
                matrix.__n2c624232cdd221771294dfbb(flipVertical, MatrixOrder.Append);
                matrix.__n2c624232cdd221771294dfbb(0f, centerY * 2f, MatrixOrder.Append);
            }

            if (segment.ojb())
            {
                matrix.__n2c624232cdd221771294dfbb(flipHorizontal, MatrixOrder.Append);
                matrix.__n2c624232cdd221771294dfbb(centerX * 2f, 0f, MatrixOrder.Append);
            }

            if (segment.oja() != 0)
            {
                matrix.__n2c624232cdd221771294dfbb((float)segment.oja(), new PointF(centerX, centerY), MatrixOrder.Append);
                // Only nonzero ancestor angles are added, giving the shape's total angle in outer
                // coordinates.
                angle += segment.oja();
            }
        }

        return matrix;
    }

    internal TransformMatrix BuildTransform(ArrayList segments)
    {
        float angle;
        return this.BuildTransform(segments, out angle);
    }

    internal void MarkDirty()
    {
        // Animated shapes also notify their PresentationShape through ave() before the counter
        // rises.
        if (this.HasAnimation())
        {
            PresentationShape shape = this.EnumerateEffects() as PresentationShape;
            if (shape != null)
            {
                shape.ave();
            }
        }

        this.BaseVersion += 1u;
    }

    internal uint GetVersion()
    {
        uint result;
        if (this.bus != null)
        {
            // Either counter rising changes the sum, so edits to the text body alone also make
            // AdjustToText run again.
            result = this.BaseVersion + this.bus.GetVersion2();
            return result;
        }

        result = this.BaseVersion;
        return result;
    }

    internal virtual void Refresh(ObjectHolder holder)
    {
        this.AdjustToText();
        if (this.GetBody() != null)
        {
            this.GetBody().EnsureDefaults();
        }
    }

    internal virtual void Reset()
    {
    }

    internal virtual void Initialize()
    {
    }

    internal virtual void Validate()
    {
    }

    protected bool ResolveFill(PartType partType, ref FillStyle2 fillStyle, out bool handled)
    {
        // handled is false only for None; Default returns true, Inherit returns false, and any
        // other part type substitutes the default fill and returns true.
        switch (partType)
        {
            case PartType.None:
                handled = false;
                return false;
            case PartType.Default:
                handled = true;
                return true;
            case PartType.Inherit:
                handled = true;
                return false;
            default:
                fillStyle = StyleDefaults.bxw;
                handled = true;
                return true;
        }
    }
}
