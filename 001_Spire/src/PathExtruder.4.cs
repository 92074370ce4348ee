/*
 * Keeps a shape's two flags, its stored key and its geometry extents, and lazily builds the text
 * body whose placement it keeps in step with the shape. CreateTextBody builds that body once,
 * splitting the text on carriage returns into paragraphs. RecalculateLayout measures the body,
 * resizes the shape through SetOffset, and then moves the shape so the point picked by alignment
 * and anchor stays where it was. Its transforms come from BuildPathList, which gathers ancestor
 * shapes outermost first, and BuildTransform, which applies this shape's own flips and rotation
 * and then each ancestor's. RecordFailure bumps FailureCount, which GetCounter adds to the body's
 * counter; LastCounter holds that sum to skip repeat layouts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;

internal partial class PathExtruder
{
    /// <summary>
    /// Returns early when the value already matches __n2c624232cdd221771294dfbb(); otherwise writes
    /// it through atze() when that object exists. RecordFailure runs even when nothing was written,
    /// so the counter still advances.
    /// </summary>
    public virtual void SetFlipped(bool value)
    {
        if (__n2c624232cdd221771294dfbb() == value)
            return;
        if (__n7a61b53701befdae0eeeffae() != null && __n7a61b53701befdae0eeeffae().atze() != null)
            __n7a61b53701befdae0eeeffae().atze().__n5feceb66ffc86f38d952786c(value);
        RecordFailure();
    }

    /// <summary>
    /// Reports false when either __n7a61b53701befdae0eeeffae() or its atze() is null.
    /// </summary>
    public virtual bool IsLocked()
    {
        if (__n7a61b53701befdae0eeeffae() != null && __n7a61b53701befdae0eeeffae().atze() != null)
            return __n7a61b53701befdae0eeeffae().atze().anka();
        else
            return false;
    }

    /// <summary>
    /// Returns without a write or counter bump when value equals IsLocked(); otherwise passes it to
    /// ankb when atze() exists and then calls RecordFailure.
    /// </summary>
    public virtual void SetSelected(bool value)
    {
        if (IsLocked() == value)
            return;
        if (__n7a61b53701befdae0eeeffae() != null && __n7a61b53701befdae0eeeffae().atze() != null)
            __n7a61b53701befdae0eeeffae().atze().ankb(value);
        RecordFailure();
    }

    /// <summary>
    /// Reads entry 322 of the dzc() table and returns 21600 when the table is missing, the key
    /// holds null, or the entry is not a Header.
    /// </summary>
    internal virtual int GetGeometryRight()
    {
        if (__n7a61b53701befdae0eeeffae() != null && __n7a61b53701befdae0eeeffae().atzc() != null)
        {
            var ar = __n7a61b53701befdae0eeeffae().atzc().dzc()[322] as Header;
            if (ar != null)
                return (int)ar.azol();
        }
        return 21600;
    }

    /// <summary>
    /// Same lookup as GetGeometryRight but on entry 323, with the same 21600 fallback.
    /// </summary>
    internal virtual int GetGeometryBottom()
    {
        if (__n7a61b53701befdae0eeeffae() != null && __n7a61b53701befdae0eeeffae().atzc() != null)
        {
            var ar = __n7a61b53701befdae0eeeffae().atzc().dzc()[323] as Header;
            if (ar != null)
                return (int)ar.azol();
        }
        return 21600;
    }

    /// <summary>
    /// Returns 0 when either link of the chain is null.
    /// </summary>
    public virtual int GetIndent()
    {
        if (__n7a61b53701befdae0eeeffae() == null)
            return 0;
        if (__n7a61b53701befdae0eeeffae().atze() == null)
            return 0;

        return __n7a61b53701befdae0eeeffae().atze().anjt();
    }

    internal virtual int GetStoredValue()
    {
        // An absent entry 769 reads as 0, which matches SetStoredValue removing the entry when
        // given 0.
        var ar = PropertyLookup.tsx(__n7a61b53701befdae0eeeffae(), 769);
        if (ar != null)
            return (int)ar.azol();
        return 0;
    }

    /// <summary>
    /// Looks up the stored value through the KeyResolver from fks().dvd(); returns null when fks()
    /// or the resolver is null.
    /// </summary>
    internal PathExtruder FindContainer()
    {
        if (fks() == null)
            return null;
        KeyResolver resolver = fks().dvd();
        if (resolver == null)
            return null;
        return resolver.__nef2d127de37b942baad06145(GetStoredValue());
    }

    internal virtual void SetStoredValue(int value)
    {
        if (__n7a61b53701befdae0eeeffae() != null && __n7a61b53701befdae0eeeffae().atzc() != null)
        {
            // Zero removes key 769 instead of storing a zero Header, so GetStoredValue reads 0
            // back either way. Nonzero values are cast to uint, so a negative int is kept as its
            // unsigned bit pattern. Nothing is stored when the shape or atzc() is null.
            if (value == 0)
            {
                if (__n7a61b53701befdae0eeeffae().atzc().dzc().ContainsKey(769))
                    __n7a61b53701befdae0eeeffae().atzc().dzc().Remove(769);
            }
            else
                __n7a61b53701befdae0eeeffae().atzc().dzc()[769] = new Header(769, false, (uint)value);
        }
    }

    public Grid GetTextBody()
    {
        return ChildRenderer;
    }

    public void SetTextBody(Grid value)
    {
        ChildRenderer = value;
    }

    #region Properties
    /// <summary>
    /// Creates the text body with the given text.
    /// </summary>
    /// <value>The text body.</value>
    public virtual Grid CreateTextBody(string text)
    {
        // Null or empty text is replaced by the string that TextLineFormatCollection.b returns.
        if (text == null || text.Length == 0)
            text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);

        // The body is built only on the first call; later calls ignore text and return the
        // existing body.
        if (ChildRenderer == null)
        {
            var shape = __n7a61b53701befdae0eeeffae();
            // EmbeddedData is read into an EmbeddedObject and added to the shape's puc()
            // collection before the Grid is created over that shape.
            MemoryStream stream = new MemoryStream(EmbeddedData);
            BinaryReader reader = new BinaryReader(stream);
            EmbeddedObject style = BinaryObjectReader.ptz(Deck.dur, reader) as EmbeddedObject;
            shape.puc().Add(style);
            shape.atyy(24921676);
            ChildRenderer = new Grid(Deck, shape);
            ChildRenderer.ahyx = this;
            // Each carriage return closes a paragraph: a copy of the last paragraph is appended,
            // the old last paragraph gets the text before the return, and the rest carries on. For
            // "A\rB" with one paragraph, paragraph 0 gets "A" and the new paragraph 1 later gets
            // "B". With "\r\n" the "\n" starts the next paragraph's text.
            while (true)
            {
                int i = text.IndexOf('\r');
                if (i >= 0 && i < text.Length)
                {
                    int at = ChildRenderer.__n9400f1b21cb527d7fa3d3eab().Count - 1;
                    ChildRenderer.__n9400f1b21cb527d7fa3d3eab().avue(new BulletFormat4(ChildRenderer.__n9400f1b21cb527d7fa3d3eab().avud(at)));
                    ChildRenderer.__n9400f1b21cb527d7fa3d3eab().avud(at).pnm().tmj(0).aigx(text.Substring(0, i));
                    text = text.Substring(i + 1);
                }
                else
                    break;
            }
            // The text after the last carriage return, or all of it when there is none, goes into
            // the final paragraph's first run.
            ChildRenderer.__n9400f1b21cb527d7fa3d3eab().avud(ChildRenderer.__n9400f1b21cb527d7fa3d3eab().Count - 1).pnm().tmj(0).aigx(text);
            Deck.__n5feceb66ffc86f38d952786c((PathSegmentFactory)null, true);
            Deck.__n5feceb66ffc86f38d952786c((PathSegmentFactory)null, false);
        }
        return ChildRenderer;
    }

    public LayoutBox GetLayout()
    {
        return Layout;
    }

    public bool HasContent()
    {
        ContentRun run = __n7a61b53701befdae0eeeffae().atyy();
        if (run != null)
        {
            ContentRange range = run.atzm();
            if (range != null) return true;
        }
        return false;
    }
    #endregion


    #region Operations
    /// <summary>
    /// Exits early when there is no body or paragraph, when ahzr() is false, when a layout is
    /// already running (ahyw), or when GetCounter has not changed since the last layout.
    /// </summary>
    internal virtual void RecalculateLayout()
    {
        if (ChildRenderer == null)
            return;

        if (ChildRenderer.__n9400f1b21cb527d7fa3d3eab().Count == 0)
            return;

        if (!ChildRenderer.ahzr())
            return;

        if (ChildRenderer.ahyw || LastCounter == GetCounter())
            return;
        // ahyw stays true during the work, so any nested call that arrives meanwhile returns at
        // once.
        ChildRenderer.ahyw = true;

        // When fkf() is true, layout is handed to the ItemEntry's arux() and no resizing or moving
        // happens here.
        if (!fkf())
        {
            float offsetX = 0, offsetY = 0;
            // Offsets are fractions of the text size. The first paragraph's alignment sets X
            // (Center 0.5, Right 1, else 0). The anchor then sets Y, and its centered cases force
            // X to 0.5. Middle and unknown anchors give Y 0.5.
            AlignmentValue alignment = ChildRenderer.__n9400f1b21cb527d7fa3d3eab().avud(0).pmu();
            switch (alignment)
            {
                case AlignmentValue.Center: offsetX = 0.5f; break;
                case AlignmentValue.Right: offsetX = 1; break;
            }
            AnchorValue anchor = ChildRenderer.ahzp();
            switch (anchor)
            {
                case AnchorValue.Top:
                case AnchorValue.TopBaseline:
                    break;
                case AnchorValue.Bottom:
                case AnchorValue.BottomBaseline:
                    offsetY = 1; break;
                case AnchorValue.TopCentered:
                case AnchorValue.TopCenteredBaseline:
                    offsetX = 0.5f; break;
                case AnchorValue.MiddleCentered:
                    offsetX = 0.5f; offsetY = 0.5f; break;
                case AnchorValue.BottomCentered:
                case AnchorValue.BottomCenteredBaseline:
                    offsetX = 0.5f; offsetY = 1; break;
                case AnchorValue.Middle:
                default:
                    offsetY = 0.5f; break;
            }
            // The anchor point is mapped through the full transform before and after resizing. For
            // offsets (1,1), an old point of (100,200) and a new one of (130,240), the shape moves
            // by (-30,-40), so its bottom-right corner stays put.
            System.Collections.ArrayList pathList = BuildPathList();
            DrawState matrix = GetTransform(pathList);
            SizeF size;
            DrawState matrix1 = ChildRenderer.__n5feceb66ffc86f38d952786c(matrix, out size);
            PointF[] points = new PointF[] { new PointF(offsetX * size.Width, offsetY * size.Height) };
            matrix1.__n2c624232cdd221771294dfbb(points);
            PointF oldpoint = points[0];
            // ahzv() comes first, then ahzx() gives the size applied by SetOffset. The transform
            // is rebuilt because the new size moves the shape's center.
            ChildRenderer.ahzv();
            size = ChildRenderer.ahzx();
            SetOffset(size.Width, size.Height);
            matrix = GetTransform(pathList);
            matrix1 = ChildRenderer.__n5feceb66ffc86f38d952786c(matrix, out size);
            points[0].X = offsetX * size.Width;
            points[0].Y = offsetY * size.Height;
            matrix1.__n2c624232cdd221771294dfbb(points);
            // Adding 0.5f before the int cast rounds positive shifts, but the cast truncates
            // toward zero, so -2.7 becomes -2.2 and then -2.
            __nd4735e3a265e16eee03f5971(__ne7f6c011776e8db7cd330b54() + (int)(oldpoint.X - points[0].X + 0.5f));
            __n6b86b273ff34fce19d6b804e(__n3fdba35f04dc8c462986c992() + (int)(oldpoint.Y - points[0].Y + 0.5f));
            ChildRenderer.ahyt = null;
        }
        else
        {
            ItemEntry entry = fkg() as ItemEntry;
            if (entry != null)
            {
                entry.arux();
            }
        }
        ChildRenderer.ahyw = false;
        // The next call is skipped until RecordFailure or the body's own counter changes
        // GetCounter.
        LastCounter = GetCounter();
    }

    internal virtual void SetOffset(float realWidth, float realHeight)
    {
        // Width is applied only when there is no body or ahzq() is false, while height is always
        // applied. Both round half up, so 12.5 becomes 13.
        if (GetTextBody() == null || !GetTextBody().ahzq())
            __n4b227777d4dd1fc61c6f884f((
                int)(realWidth + 0.5));
        __n4e07408562bedb8b60ce05c1((
            int)(realHeight + 0.5));
    }

    /// <summary>
    /// Gets the nested shape hierarchy.
    /// </summary>
    /// <returns></returns>
    internal System.Collections.ArrayList BuildPathList()
    {
        // Climbs through ParentNode.rmj() while the result is a PathExtruder, so this shape itself
        // is left out. Each ancestor adds its center, its rotation (negated when exactly one of
        // its two flags is set) and both flags. Reversing puts the outermost ancestor first.
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        PathExtruder shape = this;
        while (shape != null)
        {
            PathSegmentFactory parentShape = shape.ParentNode;
            if (parentShape != null)
                shape = parentShape.rmj() as PathExtruder;
            else
                shape = null;
            if (shape == null)
                break;

            int rotation = shape.__nef2d127de37b942baad06145();
            if (shape.IsLocked() != shape.__n2c624232cdd221771294dfbb())
                rotation = -rotation;

            PathSegment parent = new PathSegment(shape.fld() + shape.__n4a44dc15364204a80fe80e90() / 2,
                shape.flf() + shape.__n19581e27de7ced00ff1ce50b() / 2, rotation, shape.__n2c624232cdd221771294dfbb(),
                shape.IsLocked());
            list.Add(parent);
        }
        list.Reverse();
        return list;
    }

    /// <summary>
    /// Calculates the matrix.
    /// </summary>
    /// <param name="list">The list.</param>
    /// <param name="rotation">The rotation.</param>
    internal DrawState BuildTransform(System.Collections.ArrayList list, out float rotation)
    {
        DrawState matrix = new DrawState();
        // (1,0,0,-1) negates Y and (-1,0,0,1) negates X. Each is followed by a shift of twice the
        // center so the mirror happens about the center: with center y 50, y 30 becomes -30 + 100
        // = 70.
        DrawState flipX = new DrawState(1, 0, 0, -1, 0, 0);
        DrawState flipY = new DrawState(-1, 0, 0, 1, 0, 0);
        float x = __ne7f6c011776e8db7cd330b54() + __n4a44dc15364204a80fe80e90() / 2f, y = __n3fdba35f04dc8c462986c992() + __n19581e27de7ced00ff1ce50b() / 2f;
        if (IsLocked())
        {
            matrix.__n2c624232cdd221771294dfbb(flipX, MatrixOrder.Append);
            matrix.__n2c624232cdd221771294dfbb(0.0F, y * 2, MatrixOrder.Append);
        }
        if (__n2c624232cdd221771294dfbb())
        {
            matrix.__n2c624232cdd221771294dfbb(flipY, MatrixOrder.Append);
            matrix.__n2c624232cdd221771294dfbb(x * 2F, 0.0F, MatrixOrder.Append);
        }

        float angle = __nef2d127de37b942baad06145();
        // One mirror reverses the direction of turning, so the angle is negated when exactly one
        // flag is set. Two mirrors cancel out.
        if (IsLocked() != __n2c624232cdd221771294dfbb())
            angle = -angle;
        rotation = angle;
        matrix.__n2c624232cdd221771294dfbb(angle, new PointF(x, y), MatrixOrder.Append);

        // Ancestors are appended from the innermost (list end) to the outermost, each about its
        // own center. The out rotation adds up every nonzero angle.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            x = ((PathSegment)list[i]).tif().X;
            y = ((PathSegment)list[i]).tif().Y;

            if (((PathSegment)list[i]).tii())
            {
                matrix.__n2c624232cdd221771294dfbb(flipX, MatrixOrder.Append);
                matrix.__n2c624232cdd221771294dfbb(0.0F, y * 2, MatrixOrder.Append);
            }
            if (((PathSegment)list[i]).tih())
            {
                matrix.__n2c624232cdd221771294dfbb(flipY, MatrixOrder.Append);
                matrix.__n2c624232cdd221771294dfbb(x * 2F, 0.0F, MatrixOrder.Append);
            }
            // A zero angle skips only the rotation; that ancestor's flips were still applied
            // above.
            if (((PathSegment)list[i]).tig() != 0)
            {
                matrix.__n2c624232cdd221771294dfbb((float)((PathSegment)list[i]).tig(), new PointF(x, y),
                    MatrixOrder.Append);
                rotation += ((PathSegment)list[i]).tig();
            }
        }

        return matrix;
    }

    /// <summary>
    /// Calculates the matrix.
    /// </summary>
    /// <param name="list">The list.</param>
    internal DrawState GetTransform(System.Collections.ArrayList list)
    {
        float rotation;
        // The summed rotation is thrown away.
        return BuildTransform(list, out rotation);
    }

    internal void RecordFailure()
    {
        // When fkf() is true the ItemEntry is told through arut(). The increment that follows
        // changes GetCounter, so the next RecalculateLayout is not skipped.
        if (fkf())
        {
            var entry = fkg() as ItemEntry;
            if (entry != null)
                entry.arut();
        }
        FailureCount++;
    }

    internal uint GetCounter()
    {
        // The sum is a uint, so in the default unchecked context it wraps around instead of
        // throwing.
        if (ChildRenderer != null)
            return FailureCount + ChildRenderer.ahzz();
        return FailureCount;
    }
    #endregion

    #region Events
    /// <summary>
    /// Called after the shape was changed.
    /// </summary>
    internal virtual void OnChanged(ChangeNotice notice)
    {
        // Layout runs before the body's own update is called.
        RecalculateLayout();
        if (GetTextBody() != null)
            GetTextBody().__n5feceb66ffc86f38d952786c();
    }

    internal virtual void OnStart()
    {
    }

    internal virtual void OnStop()
    {
    }

    internal virtual void OnReset()
    {
    }
    #endregion

    #region Other
    protected bool ResolveStyle(ResolveMode mode, ref ResolvedStyle style, out bool exists)
    {
        // Inherit gives false with exists false, and Block gives false with exists true. Override
        // gives true and leaves style as passed in. Any other mode sets style to
        // StyleDefaults.afcq and gives true.
        switch (mode)
        {
            default:
                style = StyleDefaults.afcq;
                exists = true;
                return true;
            case ResolveMode.Inherit:
                exists = false;
                return false;
            case ResolveMode.Override:
                exists = true;
                return true;
            case ResolveMode.Block:
                exists = true;
                return false;
        }
    }
    #endregion
}
