/*
 * Renders a presentation shape and manages its animation motion records, working from the parent
 * group that GetParentGroup returns. Construction wires the style, geometry, shadow, reflection
 * and glow helpers to this renderer and picks up any existing motion header from the timing data.
 * BuildMotionPath and ClearMotionPath add and remove the motion records in the parent group's
 * child list and keep the Motion field in step with them. BuildTransform composes the shape's
 * flips and rotation about its centre, then those of each path segment. ConvertPath collects paths
 * into a RenderState3, computing the shadow transforms once, on the call that creates the state.
 */
using Spire.Presentation;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Spire.Presentation.Collections;

internal partial class ShapeRenderer
{
    /// <summary>
    /// Every helper below receives this renderer in the two-argument constructor; the one-argument
    /// constructor leaves Style, Geometry and Shadow null, so their getters return null until they
    /// are assigned.
    /// </summary>
    protected internal ItemContainer3 Document;
    internal WrappedCollection2 Fill;
    internal FrameTarget Text;
    internal uint BaseVersion;
    internal TextBoxShape TextBox;
    protected internal IThemeSource Style;
    protected internal FillSource Geometry;
    protected internal ShapeProperties Shadow;
    internal ShapeReflection Reflection;
    protected internal ParagraphAdapter Glow;
    protected internal NamedCollectionView NamedView;
    protected internal TagCoordinator Motion;

    /// <summary>
    /// Shared static tables; the shown methods do not read them.
    /// </summary>
    protected static readonly ShapeRenderer2[] Anchors;
    protected static readonly PointF[] Corners;
    private static readonly Point[] EmptyIntPoints;
    protected static readonly PointF[] Handles;
    private static readonly byte[] EffectData;

    /// <summary>
    /// Indicates whether the parent group holds animation records.
    /// </summary>
    public bool HasAnimation()
    {
        // Each check calls GetParentGroup() again rather than caching it, so all three checks must
        // pass against the current parent group. The result is true only when the group, its child
        // list and a record found by FindFirstOfTypeD all exist.
        if (GetParentGroup() == null)
            return false;
        if (GetParentGroup().GetFonts() == null)
            return false;
        if (GetParentGroup().GetFonts().FindFirstOfTypeD() == null)
            return false;
        return true;
    }

    /// <summary>
    /// Finds the handler that belongs to the parent group.
    /// </summary>
    public ChangeHandler EnumerateEffects()
    {
        if (!HasAnimation())
            return null;

        // Only the dictionary's values are examined; the first handler whose linked object is the
        // same reference as the parent group is returned, and null is returned when none matches.
        IDictionaryEnumerator enumerator = (IDictionaryEnumerator)bvs().GetHandlers().GetEnumerator();
        while (enumerator.MoveNext())
        {
            ChangeHandler handler = (ChangeHandler)enumerator.Value;
            if (ReferenceEquals(handler.__n0b918943df0962bc7a1824c0(), GetParentGroup()))
                return handler;
        }
        return null;
    }

    internal bool IsEmptySequence()
    {
        // Without animation records this is false; otherwise the answer comes from
        // bvs().IsEnabled().
        if (!HasAnimation())
            return false;
        return bvs().IsEnabled();
    }

    public virtual IThemeSource GetStyle()
    {
        return Style;
    }

    public virtual FillSource GetGeometry()
    {
        return Geometry;
    }

    public virtual ShapeProperties GetShadow()
    {
        return Shadow;
    }

    public virtual ShapeReflection GetReflection()
    {
        return Reflection;
    }

    public virtual ParagraphAdapter GetGlow()
    {
        return Glow;
    }

    public TagCoordinator GetMotion()
    {
        return Motion;
    }

    /// <summary>
    /// Creates the motion path records of the shape.
    /// </summary>
    public TagCoordinator BuildMotionPath()
    {
        // Clearing first removes earlier EffectNode2 records only when Motion is set, because
        // ClearMotionPath returns at once otherwise.
        ClearMotionPath();
        ChildListRecord list = GetParentGroup().GetFonts();
        if (list == null)
        {
            // A missing child list is created, given two fixed settings and added to the parent
            // group's items, so the search below always has a list to walk.
            list = new ChildListRecord();
            list.bxg().__n4e07408562bedb8b60ce05c1(15);
            list.bxg().krc(61457);
            GetParentGroup().GetItems().Add(list);
        }

        EffectNode2 node = null;
        // The loop keeps overwriting node, so when several EffectNode2 children exist the last one
        // is reused.
        for (int i = 0; i < list.Children().Count; i++)
        {
            if (list.Children()[i] is EffectNode2)
                node = (EffectNode2)list.Children()[i];
        }
        if (node == null)
        {
            node = new EffectNode2();
            list.Children().Add(node);
        }

        HeaderRecord2 header = node.bgh();
        EffectGroup2 group = Document.Layout.hzt();
        // When Layout.hzt() finds no group, a new one is inserted at index 1 of Layout.bfk, which
        // requires that list to hold at least one entry already.
        if (group == null)
        {
            group = new EffectGroup2();
            Document.Layout.bfk.Insert(1, group);
        }

        // Motion is replaced on every call, so callers should use the returned value or
        // GetMotion() afterwards.
        Motion = new TagCoordinator(header, null, Document.Layout);
        return Motion;
    }

    /// <summary>
    /// Removes the motion path records of the shape.
    /// </summary>
    public void ClearMotionPath()
    {
        // Without a Motion object nothing is removed, even when EffectNode2 records exist in the
        // parent group.
        if (Motion == null)
            return;

        Motion.RemoveStaleTags();
        ChildListRecord list = GetParentGroup().GetFonts();
        if (list != null)
        {
            // Walking backwards keeps RemoveAt from shifting unvisited children; with children A,
            // E, B, E the indexes 3 and 1 are removed and A, B remain.
            for (int i = list.Children().Count - 1; i >= 0; i--)
            {
                if (list.Children()[i] is EffectNode2)
                    list.Children().RemoveAt(i);
            }
            // An emptied list is taken out of the parent group so no empty container is left
            // behind.
            if (list.Children().Count == 0)
                GetParentGroup().GetItems().Remove(list);
        }
        Motion = null;
    }

    /// <summary>
    /// Holds the largest uint value.
    /// </summary>
    internal uint EmptyIndex = 0xFFFFFFFF;

    internal ShapeRenderer(ItemContainer3 document)
    {
        Document = document;
        Style = null;
        Geometry = null;
        Shadow = null;
    }

    internal ShapeRenderer(ItemContainer3 document, SlideTiming timing)
        : this(document)
    {
        buo = timing;
        Style = new IThemeSource(this);
        Geometry = new FillSource(this);
        Shadow = new ShapeProperties(this);
        Reflection = new ShapeReflection(this);
        Glow = new ParagraphAdapter(this);

        // Only an EffectNode2 whose header exists and has EndTime above zero becomes Motion; the
        // first such node wins, and Motion stays null when none qualifies.
        ChildListRecord list = timing.GetFonts();
        if (list != null)
        {
            for (int i = 0; i < list.Children().Count; i++)
            {
                if (!(list.Children()[i] is EffectNode2))
                    continue;

                EffectNode2 node = (EffectNode2)list.Children()[i];
                HeaderRecord2 header = node.bgh();
                if (header == null)
                    continue;
                if (header.EndTime() <= 0u)
                    continue;

                Motion = new TagCoordinator(header, null, Document.Layout);
                break;
            }
        }

        if (NamedView == null)
            NamedView = new NamedCollectionView(this);
    }

    /// <summary>
    /// Builds the flip and rotation transform of the shape and its path segments.
    /// </summary>
    internal virtual TransformMatrix BuildTransform(ArrayList segments, out float angle)
    {
        TransformMatrix transform = new TransformMatrix();
        TransformMatrix flipVertical = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
        TransformMatrix flipHorizontal = new TransformMatrix(-1f, 0f, 0f, 1f, 0f, 0f);
        // The pivot is the middle of the rotated bounds: left plus half of the width, top plus
        // half of the height.
        float centerX = ComputeCenterX() + ComputeRotatedWidth() / 2f;
        float centerY = ComputeCenterY() + ComputeRotatedHeight() / 2f;

        // Mirroring across the line y = centerY is done by scaling y by -1 and then shifting by
        // twice the centre; for centerY 50, y 30 becomes -30 + 100 = 70.
        if (IsVisible())
        {
            transform.__n2c624232cdd221771294dfbb(flipVertical, MatrixOrder.Append);
            transform.__n2c624232cdd221771294dfbb(0f, centerY * 2f, MatrixOrder.Append);
        }
        if (IsLoaded())
        {
            transform.__n2c624232cdd221771294dfbb(flipHorizontal, MatrixOrder.Append);
            transform.__n2c624232cdd221771294dfbb(centerX * 2f, 0f, MatrixOrder.Append);
        }

        float rotation = __nef2d127de37b942baad06145();
        // When exactly one of the two mirrors is applied, the turning direction is reversed, so
        // the angle is negated; a 30 degree shape mirrored only vertically rotates by -30, while
        // one mirrored both ways keeps 30.
        if (IsVisible() != IsLoaded())
            rotation = -rotation;

        angle = rotation;
        transform.__n2c624232cdd221771294dfbb(rotation, new PointF(centerX, centerY), MatrixOrder.Append);

        if (segments == null)
            return transform;

        // Segments are applied from last to first, each about its own pivot point, with its
        // mirrors and rotation appended after the shape's own; every non-zero segment rotation is
        // also added to the angle returned through the out parameter.
        for (int index = segments.Count - 1; index >= 0; index--)
        {
            PathSegment segment = (PathSegment)segments[index];
            centerX = segment.oiz().X;
            centerY = segment.oiz().Y;

            if (segment.ojc())
            {
                transform.__n2c624232cdd221771294dfbb(flipVertical, MatrixOrder.Append);
                transform.__n2c624232cdd221771294dfbb(0f, centerY * 2f, MatrixOrder.Append);
            }
            if (segment.ojb())
            {
                transform.__n2c624232cdd221771294dfbb(flipHorizontal, MatrixOrder.Append);
                transform.__n2c624232cdd221771294dfbb(centerX * 2f, 0f, MatrixOrder.Append);
            }
            if (segment.oja() != 0)
            {
                transform.__n2c624232cdd221771294dfbb((float)segment.oja(), new PointF(centerX, centerY), MatrixOrder.Append);
                angle = angle + segment.oja();
            }
        }
        return transform;
    }

    public virtual void ConverttoXml(Stream stream)
    {
        const int exceptionId = 10;
        throw new NotImplementedException(AnimationEffectCollection.b("", exceptionId));
    }

    internal virtual void Animate(Image img, TransformMatrix imgTrans,
            ArrayList regions, ArrayList alttexts, RenderContext2 g)
    {
    }

    internal virtual void Animate(ShapeRenderer3 shape, ArrayList gp,
        RenderContext2 animator)
    {
    }

    internal void ConvertPath(TransformMatrix matrix, GraphicsPath path, ref RenderState3 state)
    {
        this.ConvertPath(matrix, path, null, ref state);
    }

    /// <summary>
    /// Adds the path to the render state, together with its shadow transforms.
    /// </summary>
    internal void ConvertPath(TransformMatrix matrix, GraphicsPath path, ViewOptions options, ref RenderState3 state)
    {
        if (options == null)
            options = ViewOptions.Default;

        // When the shadow is hidden or the options are locked, no shadow transforms are computed;
        // the path is kept only if GetReflection().fmd() is true and the options are not visible,
        // and the state is then created on first use.
        if (!GetShadow().Visible() || options.Locked)
        {
            if (GetReflection().fmd() && !options.Visible)
            {
                if (state == null)
                {
                    state = new RenderState3(options);
                    state.Palette = matrix.__n785f3ec7eb32f30b90cd0fcf();
                }
                state.Items.Add(path);
            }
            return;
        }

        // An existing state already carries the transforms computed by the call that created it,
        // so later paths are only appended.
        if (state != null)
        {
            state.Items.Add(path);
            return;
        }

        state = new RenderState3(options);
        TransformMatrix outer = matrix.__n785f3ec7eb32f30b90cd0fcf();
        outer = TransformConverter.rei(outer);

        // Only these two shadow kinds get the second transform stored in OverlayStyle.
        bool hasOverlay = GetShadow().Owner() == ShapeKind2.Double
                          || GetShadow().Owner() == ShapeKind2.EmbossOrEngrave;

        AffineMatrix baseMatrix = new AffineMatrix();
        baseMatrix.Elements()[0, 0] = GetShadow().ScaleX();
        baseMatrix.Elements()[0, 1] = GetShadow().SkewX();
        // The translation entries scale the shadow's Rotation and Flip values by 25/1024 and
        // divide by the Shadow() value, which therefore must not be zero.
        baseMatrix.Elements()[0, 2] = GetShadow().Rotation() * 25f / 1024f / GetShadow().Shadow();
        baseMatrix.Elements()[1, 0] = GetShadow().ScaleY();
        baseMatrix.Elements()[1, 1] = GetShadow().SkewY();
        baseMatrix.Elements()[1, 2] = GetShadow().Flip() * 25f / 1024f / GetShadow().Shadow();

        TransformMatrix offset = new TransformMatrix();
        float left = ComputeCenterX();
        float right = left + ComputeRotatedWidth();
        float top = ComputeCenterY();
        float bottom = top + ComputeRotatedHeight();

        // The four corners of the unrotated bounds are mapped through matrix, and the loop below
        // reduces them to an axis-aligned box in the transformed space.
        PointF[] bounds = new PointF[4];
        bounds[0] = new PointF(left, top);
        bounds[1] = new PointF(right, top);
        bounds[2] = new PointF(left, bottom);
        bounds[3] = new PointF(right, bottom);
        matrix.__n2c624232cdd221771294dfbb(bounds);

        left = right = bounds[0].X;
        top = bottom = bounds[0].Y;
        for (int index = 1; index < bounds.Length; index++)
        {
            if (left > bounds[index].X)
                left = bounds[index].X;
            if (right < bounds[index].X)
                right = bounds[index].X;
            if (top > bounds[index].Y)
                top = bounds[index].Y;
            if (bottom < bounds[index].Y)
                bottom = bounds[index].Y;
        }

        // Blur and Feather place the pivot relative to the box: 0 gives the centre and -0.5 the
        // left or top edge; with a box from 100 to 300 and Blur 0.25, originX is 100 + 0.75 * 200
        // = 250.
        float originX = left + (GetShadow().Blur() + 0.5f) * (right - left);
        float originY = top + (GetShadow().Feather() + 0.5f) * (bottom - top);
        offset.__n2c624232cdd221771294dfbb(-originX, -originY);
        // Prepending the move to the origin and appending the move back makes the scale and skew
        // act about that pivot rather than about the point 0,0.
        baseMatrix.Multiply(offset, MatrixOrder.Prepend);
        offset.__n9400f1b21cb527d7fa3d3eab();
        offset.__n2c624232cdd221771294dfbb(originX, originY);
        baseMatrix.Multiply(offset, MatrixOrder.Append);

        if (hasOverlay)
        {
            // The overlay copies the base matrix before the Width and Height offset below is
            // applied, so it starts from the pivoted transform only.
            AffineMatrix overlay = new AffineMatrix(baseMatrix);
            if (GetShadow().Owner() != ShapeKind2.EmbossOrEngrave)
            {
                offset.__n9400f1b21cb527d7fa3d3eab();
                // For the Double kind the overlay is moved by the Left and Top amounts, each
                // divided by 1587.5.
                offset.__n2c624232cdd221771294dfbb(GetShadow().LeftEmu() / 1587.5f, GetShadow().TopEmu() / 1587.5f);
                overlay.Multiply(offset, MatrixOrder.Append);
            }
            else
            {
                offset.__n9400f1b21cb527d7fa3d3eab();
                // For EmbossOrEngrave the overlay is moved the opposite way from the base shadow
                // offset, using the negated Width and Height amounts.
                offset.__n2c624232cdd221771294dfbb(-GetShadow().WidthEmu() / 1587.5f, -GetShadow().HeightEmu() / 1587.5f);
                overlay.Multiply(offset, MatrixOrder.Append);
            }
            overlay.Multiply(matrix, MatrixOrder.Prepend);
            overlay.Multiply(outer, MatrixOrder.Append);
            state.OverlayStyle = overlay;
        }

        // The offset is applied only when at least one of Width() or Height() is non-zero, and it
        // uses the separate WidthEmu and HeightEmu values divided by 1587.5.
        if (GetShadow().Width() != 0f || GetShadow().Height() != 0f)
        {
            offset.__n9400f1b21cb527d7fa3d3eab();
            offset.__n2c624232cdd221771294dfbb(GetShadow().WidthEmu() / 1587.5f, GetShadow().HeightEmu() / 1587.5f);
            baseMatrix.Multiply(offset, MatrixOrder.Append);
        }

        // The shape matrix is prepended and the converted outer matrix appended, as for the
        // overlay, so both stored transforms share the same outer frame.
        baseMatrix.Multiply(matrix, MatrixOrder.Prepend);
        baseMatrix.Multiply(outer, MatrixOrder.Append);
        state.BaseStyle = baseMatrix;
        state.Items.Add(path);
    }
}
