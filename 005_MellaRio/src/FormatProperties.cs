/*
 * Exposes get/set pairs over the FormatObject reached through the wrapped BiffRecord, each pair
 * tied to a fixed number (461, 462, 448, 459 and others) that the getter reads and the setter
 * writes. Enum setters translate values to stored integers and getters translate back, with a
 * fallback for unlisted integers. SetHorizontalAlign, SetForeColor, SetVerticalAlign,
 * SetTransparency and SetPointSize first call record.fjj with a DirtyFlags value. Some read
 * defaults depend on the record, such as visibility for comments and pictures and the point size
 * width.
 */
using System.Drawing;

internal class FormatProperties
{
    private BiffRecord record;

    internal FormatProperties(BiffRecord record)
    {
        this.record = record;
    }

    internal FormatObject GetFormat()
    {
        return record.fkw().ofd();
    }

    /// <summary>
    /// Comment and Picture records pass false along with 511 and 3; all other kinds pass true.
    /// </summary>
    public bool IsVisible()
    {
        ElementKind kind;
        bool visible;

        visible = true;
        if(record != null)
        {
            kind = record.flm();
            if(kind == ElementKind.Comment || kind == ElementKind.Picture)
                visible = false;
        }
        return GetFormat().yoz(511, 3, visible);
    }

    public void SetVisible(bool value)
    {
        GetFormat().yov(511, 3, value);
    }

    public HorizontalAlignment GetHorizontalAlign()
    {
        int value;
        int style;

        // Values 0 to 4 map to the five alignments; any other stored integer reads back as Single.
        value = GetFormat().yoz(461, 0);
        style = value;
        switch(style)
        {
        case 0:
            return HorizontalAlignment.Single;
        case 1:
            return HorizontalAlignment.ThinThin;
        case 2:
            return HorizontalAlignment.ThickThin;
        case 3:
            return HorizontalAlignment.ThinThick;
        case 4:
            return HorizontalAlignment.ThickBetweenThin;
        }
        return HorizontalAlignment.Single;
    }

    public void SetHorizontalAlign(HorizontalAlignment value)
    {
        int style;
        HorizontalAlignment alignment;

        record.fjj(DirtyFlags.LineStyle);
        style = 0;
        alignment = value;
        switch(alignment)
        {
        case HorizontalAlignment.ThickBetweenThin:
            style = 4;
            break;
        case HorizontalAlignment.Single:
            style = 0;
            break;
        case HorizontalAlignment.ThinThin:
            style = 1;
            break;
        case HorizontalAlignment.ThickThin:
            style = 2;
            break;
        case HorizontalAlignment.ThinThick:
            style = 3;
            break;
        }
        // Single maps to 0, and 0 is not written; yow(461) is called instead.
        if(style == 0)
        {
            GetFormat().yow(461);
            return;
        }
        GetFormat().yov(461, PropertyKind.Integer, style);
    }

    internal bool IsWrapped()
    {
        // Shares number 448 with the fore color, read through ypa instead of yov.
        return GetFormat().ypa(448);
    }

    public Color GetForeColor()
    {
        Color color;

        // Black is both the value passed with 448 and the result whenever ColorUtil.fwk accepts
        // the read color.
        color = GetFormat().yov(448, Color.Black);
        if (ColorUtil.fwk(color))
            return Color.Black;
        return color;
    }

    public void SetForeColor(Color value)
    {
        record.fjj(DirtyFlags.LineColor);
        GetFormat().yov(448, PropertyKind.Color, value);
        // Setting a fore color also calls SetVisible(true), turning on the 511/3 value.
        SetVisible(true);
    }

    public Color GetBackColor()
    {
        return GetFormat().yov(450, Color.White);
    }

    public void SetBackColor(Color value)
    {
        GetFormat().yov(450, PropertyKind.Color, value);
    }

    public VerticalAlignment2 GetVerticalAlign()
    {
        int value;
        int dash;

        value = 0;
        // Values 1, 3, 4, 5, 6 and any unlisted value read as Dash; SetVerticalAlign writes 6 for
        // Dash.
        value = GetFormat().yoz(462, value);
        dash = value;
        switch(dash)
        {
        case 0:
            return VerticalAlignment2.Solid;
        case 1:
        case 3:
        case 4:
        case 5:
        case 6:
            return VerticalAlignment2.Dash;
        case 2:
            // Value 2 is split by number 471: 1 there means RoundDot, anything else SquareDot.
            if (GetFormat().yoz(471, 0) == 1)
                return VerticalAlignment2.RoundDot;
            return VerticalAlignment2.SquareDot;
        case 7:
            return VerticalAlignment2.LongDash;
        case 8:
            return VerticalAlignment2.DashDot;
        case 9:
            return VerticalAlignment2.LongDashDot;
        case 10:
            return VerticalAlignment2.DashDotDot;
        }
        return VerticalAlignment2.Dash;
    }

    public void SetVerticalAlign(VerticalAlignment2 value)
    {
        int dash;

        record.fjj(DirtyFlags.LineDashStyle);
        dash = 0;
        // yow(471) runs on every call and only RoundDot then writes 1, so switching from RoundDot
        // to SquareDot stores 2 without the 1 that GetVerticalAlign checks for.
        GetFormat().yow(471);
        switch(value)
        {
        case VerticalAlignment2.Dash:
            dash = 6;
            break;
        case VerticalAlignment2.DashDot:
            dash = 8;
            break;
        case VerticalAlignment2.DashDotDot:
            dash = 10;
            break;
        case VerticalAlignment2.LongDash:
            dash = 7;
            break;
        case VerticalAlignment2.LongDashDot:
            dash = 9;
            break;
        case VerticalAlignment2.RoundDot:
            GetFormat().yov(471, PropertyKind.Integer, 1);
            dash = 2;
            break;
        case VerticalAlignment2.Solid:
            dash = 0;
            break;
        case VerticalAlignment2.SquareDot:
            dash = 2;
            break;
        }
        // Solid maps to 0, which goes through yow(462) rather than being written.
        if(dash == 0)
        {
            GetFormat().yow(462);
            return;
        }
        GetFormat().yov(462, PropertyKind.Integer, dash);
    }

    public double GetTransparency()
    {
        // Transparency is stored as its complement in 449; e.g. SetTransparency(0.25) stores 0.75f
        // and GetTransparency then returns 1 - 0.75 = 0.25, within float precision.
        return 1 - GetAlphaValue();
    }

    public void SetTransparency(double value)
    {
        record.fjj(DirtyFlags.LineColor);
        SetAlphaValue((double)(1 - value));
    }

    internal double GetAlphaValue()
    {
        return GetFormat().yoz(449, 1f);
    }

    internal void SetAlphaValue(double value)
    {
        GetFormat().yov(449, (float)value);
    }

    internal bool ApplyOption(FormatOption option)
    {
        return GetFormat().yov((ushort)option);
    }

    internal StepKind3 GetStyleKind()
    {
        return StepKind3.DefaultExcel8;
    }

    internal void SetStyleKind(StepKind3 value)
    {
    }

    public double GetPointSize()
    {
        int width;

        // The width passed on the read is record.fjh().wtj(record) only when the fku().hsj().rbs()
        // check passes and fjh() is non-null; otherwise 9525, which divides by 12700 to 0.75
        // points.
        if(record.fku().hsj().rbs() && record.fjh() != null)
            width = record.fjh().wtj(record);
        else
            width = 9525;
        return GetFormat().yoz(459, width) / 12700f;
    }

    public void SetPointSize(double value)
    {
        record.fjj(DirtyFlags.LineWeight);
        // Adding 0.5 before the int cast rounds positive sizes to the nearest unit; e.g. 0.75
        // becomes 9525.5 and then 9525, which GetPointSize returns as 0.75.
        GetFormat().yov(459, PropertyKind.Integer, (int)(value * 12700d + 0.5));
    }

    /// <summary>
    /// The six border accessors cast the stored integers 464 to 469 directly to and from their
    /// enums, pass 0 on reads and mark no dirty flag.
    /// </summary>
    internal BorderStyle GetLeftBorder()
    {
        return (BorderStyle)GetFormat().yoz(464, 0);
    }

    internal void SetLeftBorder(BorderStyle value)
    {
        GetFormat().yov(464, PropertyKind.Integer, (int)value);
    }

    internal BorderWeight GetRightBorder()
    {
        return (BorderWeight)GetFormat().yoz(466, 0);
    }

    internal void SetRightBorder(BorderWeight value)
    {
        GetFormat().yov(466, PropertyKind.Integer, (int)value);
    }

    internal BorderColorIndex GetTopBorder()
    {
        return (BorderColorIndex)GetFormat().yoz(467, 0);
    }

    internal void SetTopBorder(BorderColorIndex value)
    {
        GetFormat().yov(467, PropertyKind.Integer, (int)value);
    }

    internal BorderStyle GetBottomBorder()
    {
        return (BorderStyle)GetFormat().yoz(465, 0);
    }

    internal void SetBottomBorder(BorderStyle value)
    {
        GetFormat().yov(465, PropertyKind.Integer, (int)value);
    }

    internal BorderWeight GetDiagonalBorder()
    {
        return (BorderWeight)GetFormat().yoz(468, 0);
    }

    internal void SetDiagonalBorder(BorderWeight value)
    {
        GetFormat().yov(468, PropertyKind.Integer, (int)value);
    }

    internal BorderColorIndex GetInnerBorder()
    {
        return (BorderColorIndex)GetFormat().yoz(469, 0);
    }

    internal void SetInnerBorder(BorderColorIndex value)
    {
        GetFormat().yov(469, PropertyKind.Integer, (int)value);
    }
}
