/*
 * Computes a shape's points, bounding box and outlines from its origin, rotated size and a
 * transform built from CollectShapes, and reads or writes per-shape text and flag records kept in
 * the records of the parent group's slide. Point data flows from GetRelativePoints, which
 * subclasses may override, through GetAbsolutePoints and GetIntPoints to GetTransformedPoints.
 * Outlines come from the connection sites: open sites go through a render state, then every
 * collected outline receives the same transform and rotation. Title and description are stored as
 * null-terminated UTF-16 text, and hidden state and layout flags are bits in flag records.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class ShapeRenderer
{
    internal static bool HasPositiveOrientation(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        // Twice the signed area of the triangle, so collinear points give 0 and return false; for
        // example (0,0),(1,0),(0,1) gives 0*(0-1)+1*(1-0)+0*(0-0)=1, which is positive.
        return x1 * (y2 - y3) + x2 * (y3 - y1) + x3 * (y1 - y2) > 0f;
    }

    internal virtual ShapeRenderer2[] GetConnectionSites()
    {
        return Anchors;
    }

    internal PointF[] GetAbsolutePoints()
    {
        PointF[] relative = GetRelativePoints();
        // Null and empty relative points both fall back to Corners, so the base class, whose
        // GetRelativePoints returns null, yields Corners.
        if (relative == null || relative.Length == 0)
            return Corners;

        PointF[] result = new PointF[relative.Length];
        for (int index = 0; index < relative.Length; index++)
        {
            // Relative coordinates are scaled by the rotated width and height and offset from the
            // origin given by ComputeCenterX/Y; with origin X 100 and width 50, a relative X of
            // 0.5 maps to 125.
            result[index] = new PointF(
                ComputeCenterX() + relative[index].X * ComputeRotatedWidth(),
                ComputeCenterY() + relative[index].Y * ComputeRotatedHeight());
        }
        return result;
    }

    internal Point[] GetIntPoints()
    {
        PointF[] points = GetAbsolutePoints();
        // An empty input returns EmptyIntPoints instead of allocating a new array.
        if (points.Length == 0)
            return EmptyIntPoints;

        Point[] result = new Point[points.Length];
        for (int index = 0; index < points.Length; index++)
        {
            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4
            // before the cast.
            result[index] = new Point((int)Math.Round(points[index].X), (int)Math.Round(points[index].Y));
        }
        return result;
    }

    public int GetPointCount()
    {
        return GetAbsolutePoints().Length;
    }

    public Point[] GetTransformedPoints()
    {
        Point[] points = GetIntPoints();
        // Empty arrays skip building the transform; otherwise the same array is passed to
        // TransformConverter.reh and then returned, and the rotation output is discarded.
        if (points.Length > 0)
        {
            float rotation;
            TransformMatrix transform = __n5feceb66ffc86f38d952786c(CollectShapes(), out rotation);
            TransformConverter.reh(transform, points);
        }
        return points;
    }

    internal virtual PointF[] GetRelativePoints()
    {
        return null;
    }

    internal bool UsesDefaultPoints()
    {
        // True only for null; an empty array counts as custom points here, although
        // GetAbsolutePoints treats both cases alike.
        return GetRelativePoints() == null;
    }

    internal virtual ShapeStyle3[] GetShapeStyles()
    {
        return null;
    }

    internal virtual void CollectOutlines(ArrayList outlines, ViewOptions options)
    {
        ShapeRenderer2[] sites = GetConnectionSites();
        if (sites.Length == 0)
            return;

        float rotation;
        TransformMatrix transform = BuildTransform(CollectShapes(), out rotation);
        // Remembers where this call's entries start, so the final loop touches only outlines added
        // here and leaves earlier contents of the list alone.
        int firstIndex = outlines.Count;
        RenderState3 state = null;

        foreach (ShapeRenderer2 site in sites)
        {
            // Only open sites feed the render state; closed sites contribute nothing to it.
            if (!site.IsClosed)
                __n5feceb66ffc86f38d952786c(transform, site.Outline(), options, ref state);
        }

        bool handled;
        __n5feceb66ffc86f38d952786c(outlines, state, out handled);
        // When the state is not reported as handled, every connection site is appended as-is,
        // closed ones included.
        if (!handled)
        {
            foreach (ShapeRenderer2 site in sites)
                outlines.Add(site);
        }

        // Each new outline has the transform applied and also keeps the transform and rotation for
        // later use.
        for (int index = firstIndex; index < outlines.Count; index++)
        {
            ShapeRenderer2 outline = (ShapeRenderer2)outlines[index];
            outline.ApplyTransform(transform);
            outline.Rotation = rotation;
            outline.Transform = transform;
        }
    }

    public ShapeRenderer2[] GetOutlines()
    {
        return GetOutlines(null);
    }

    internal Rectangle GetBounds()
    {
        __n6b51d431df5d7f141cbececc();
        int left = ComputeCenterX();
        int top = ComputeCenterY();
        // The right and bottom edges are inclusive, so a zero-size shape still spans
        // one pixel.
        int right = left + ComputeRotatedWidth();
        int bottom = top + ComputeRotatedHeight();

        Point[] corners = new Point[4];
        corners[0] = new Point(left, top);
        corners[1] = new Point(right, top);
        corners[2] = new Point(left, bottom);
        corners[3] = new Point(right, bottom);

        // The four corners are transformed and their minimum and maximum coordinates give an
        // axis-aligned box that still contains a rotated shape.
        TransformMatrix transform = __n5feceb66ffc86f38d952786c(CollectShapes());
        TransformConverter.reh(transform, corners);

        left = right = corners[0].X;
        top = bottom = corners[0].Y;
        for (int index = 1; index < corners.Length; index++)
        {
            int x = corners[index].X;
            int y = corners[index].Y;
            if (x < left)
                left = x;
            if (x > right)
                right = x;
            if (y < top)
                top = y;
            if (y > bottom)
                bottom = y;
        }
        // Adds 1 because right and bottom are inclusive; corners spanning x 10 to 20 give width
        // 11.
        return new Rectangle(left, top, right - left + 1, bottom - top + 1);
    }

    public ShapeRenderer2[] GetOutlines(ViewOptions options)
    {
        ArrayList outlines = new ArrayList();
        // Null options fall back to ViewOptions.Default, which is what the parameterless overload
        // relies on.
        if (options == null)
            options = ViewOptions.Default;
        CollectOutlines(outlines, options);
        // ToArray with a type throws if any entry added to the list is not a ShapeRenderer2.
        return (ShapeRenderer2[])outlines.ToArray(typeof(ShapeRenderer2));
    }

    internal virtual SlideTiming GetParentGroup()
    {
        return (SlideTiming)buo;
    }

    public ItemContainer3 GetDocument()
    {
        return Document;
    }

    internal Slide2 AsSlide()
    {
        return Document as Slide2;
    }

    public virtual int GetIndex()
    {
        // Without a Fill the index is 0.
        if (Fill != null)
            return Fill.svk(this);
        return 0;
    }

    public virtual void Reorder(SortOrder2 order)
    {
        // The order is applied first to Document and then to Fill.
        Document.__n5feceb66ffc86f38d952786c((SerializedArrayList)null, this, order);
        Fill.svj(this, order);
    }

    public virtual string GetTitle()
    {
        string title = "";
        // An empty string, not null, is returned when the parent group, its slide or record 897 is
        // missing, or when the record decodes to no characters.
        if (GetParentGroup() == null || GetParentGroup().GetSlide() == null)
            return title;

        BinaryBlob blob = GetParentGroup().GetSlide().GetRecords()[897] as BinaryBlob;
        if (blob == null)
            return title;

        char[] chars = new UnicodeEncoding().GetChars(blob.bxq());
        if (chars == null || chars.Length <= 0)
            return title;

        // A trailing null character, as written by SetTitle, is dropped: "Hi" plus two zero bytes
        // decodes to 'H','i','\0' and yields "Hi". Text without a terminator is kept whole.
        if (chars[chars.Length - 1] != '\0')
            title = new string(chars);
        else
            title = new string(chars, 0, chars.Length - 1);
        return title;
    }

    public virtual void SetTitle(string title)
    {
        if (GetParentGroup() == null || GetParentGroup().GetSlide() == null)
            return;

        // A null title is stored as an empty string, giving a two-byte record that holds only the
        // terminator.
        byte[] text = new UnicodeEncoding().GetBytes(title == null ? "" : title);
        // Two extra zero bytes form the UTF-16 null terminator that GetTitle strips.
        byte[] data = new byte[text.Length + 2];
        Array.Copy(text, 0, data, 0, text.Length);
        data[data.Length - 1] = 0;
        data[data.Length - 2] = 0;

        BinaryBlob blob = new BinaryBlob(897, true, data.Length);
        blob.__n5feceb66ffc86f38d952786c(data);
        // Replaces any existing record under key 897 rather than editing it.
        GetParentGroup().GetSlide().GetRecords()[897] = blob;
    }

    public virtual string GetDescription()
    {
        string description = "";
        if (GetParentGroup() == null || GetParentGroup().GetSlide() == null)
            return description;

        // Same decoding and terminator stripping as GetTitle, read from record 896.
        BinaryBlob blob = GetParentGroup().GetSlide().GetRecords()[896] as BinaryBlob;
        if (blob == null)
            return description;

        char[] chars = new UnicodeEncoding().GetChars(blob.bxq());
        if (chars.Length <= 0)
            return description;

        if (chars[chars.Length - 1] == '\0')
            description = new string(chars, 0, chars.Length - 1);
        else
            description = new string(chars);
        return description;
    }

    public virtual void SetDescription(string description)
    {
        if (GetParentGroup() == null || GetParentGroup().GetSlide() == null)
            return;

        // Mirrors SetTitle, storing the text under key 896 instead.
        byte[] text = new UnicodeEncoding().GetBytes(description == null ? "" : description);
        byte[] data = new byte[text.Length + 2];
        Array.Copy(text, 0, data, 0, text.Length);
        data[data.Length - 1] = 0;
        data[data.Length - 2] = 0;

        BinaryBlob blob = new BinaryBlob(896, true, data.Length);
        blob.__n5feceb66ffc86f38d952786c(data);
        GetParentGroup().GetSlide().GetRecords()[896] = blob;
    }

    public virtual bool GetHidden()
    {
        bool hidden = false;
        // A missing group, slide or record 959 reads as not hidden.
        if (GetParentGroup() == null || GetParentGroup().GetSlide() == null)
            return hidden;

        FlagRecord record = GetParentGroup().GetSlide().GetRecords()[959] as FlagRecord;
        if (record == null)
            return hidden;

        // Tests only the 2 bit; SetHidden always sets or clears it together with 0x20000.
        hidden = (record.Flags() & 2u) != 0u;
        return hidden;
    }

    public virtual void SetHidden(bool hidden)
    {
        // Any exception, including a null parent group or slide, is logged and swallowed, and
        // since the record is assigned last, the records are left unchanged.
        try
        {
            RecordList records = GetParentGroup().GetSlide();
            FlagRecord record = records.GetRecords()[959] as FlagRecord;
            if (record == null)
            {
                // Without an existing record, clearing does nothing and setting creates a record
                // holding only 0x20002.
                if (hidden)
                    records.GetRecords()[959] = new FlagRecord(959, false, 0x20002u);
            }
            else
            {
                // Other bits are kept and a new record replaces the old one: 0x5 becomes 0x20007
                // when hidden and stays 0x5 when not.
                uint flags = record.Flags();
                if (hidden)
                    flags |= 0x20002u;
                else
                    flags &= ~0x20002u;
                records.GetRecords()[959] = new FlagRecord(959, false, flags);
            }
        }
        catch (Exception exception)
        {
            GraphicsUtils.LogException(exception);
        }
    }

    public virtual LayoutFlags GetLayoutFlags()
    {
        LayoutFlags flags = 0;
        if (GetParentGroup() == null || GetParentGroup().GetSlide() == null)
            return flags;

        FlagRecord record = GetParentGroup().GetSlide().GetRecords()[127] as FlagRecord;
        if (record == null)
            return flags;

        uint value = record.Flags();
        // The high 16 bits act as a mask and the low 16 as values; a flag is returned only when
        // its bit is on in both, so 0x00030001 has mask 3 and bits 1 and yields only flag 1.
        int mask = (int)(value >> 16);
        int bits = (int)(value & 0xFFFFu);
        // Only the ten bits 1 through 512 are checked, so higher bits in either half are ignored.
        for (int bit = 1; bit <= 512; bit <<= 1)
        {
            if ((mask & bit) != 0 && (bits & bit) != 0)
                flags |= (LayoutFlags)bit;
        }
        return flags;
    }
}
