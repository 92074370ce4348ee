/// <summary>
/// Groups optional formatting parts (a Gauge plus protection, alignment, font, color and border
/// properties) with an integer scale, tied to a ChartGroup2 owner whose fln() result is exposed as
/// Content. Reading a part's property creates that part on first read. The matching Get method
/// returns the raw field, possibly null, so callers can test for a part without creating it.
/// IsEmpty and CopyFrom also read the raw fields.
/// </summary>
internal class StyleRecord3
{
    private ChartGroup2 owner;
    private Gauge header;
    private ProtectionProperties body;
    private AlignmentProperties footer;
    private FontProperties border;
    private ColorProperties margin;
    private BorderProperties style;

    /// <summary>
    /// The stored scale behind Zoom; a nonzero value alone makes IsEmpty return false.
    /// </summary>
    internal int scaleUnits;

    internal StyleRecord3(ChartGroup2 owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// A body counts as content only when its odi() returns true, so a body whose odi() is false
    /// still leaves the record empty. Every other part counts as soon as it exists.
    /// </summary>
    internal bool IsEmpty()
    {
        if (header != null || footer != null || border != null || margin != null || style != null || scaleUnits != 0)
        {
            return false;
        }
        if (body != null && body.odi())
        {
            return false;
        }
        return true;
    }

    internal EvaluationContext Content
    {
        get
        {
            return owner.fln();
        }
    }

    internal Gauge Header
    {
        get
        {
            // Reading Header creates an empty Gauge; GetHeader checks for one without creating it.
            if (header == null)
            {
                header = new Gauge();
            }
            return header;
        }
        set
        {
            header = value;
        }
    }

    internal Gauge GetHeader()
    {
        return header;
    }

    internal ProtectionProperties Body
    {
        get
        {
            // The body, footer, border and margin parts are constructed with this record, while
            // the Gauge and BorderProperties parts are not.
            if (body == null)
            {
                body = new ProtectionProperties(this);
            }
            return body;
        }
        set
        {
            body = value;
        }
    }

    internal ProtectionProperties GetBody()
    {
        return body;
    }

    /// <summary>
    /// Drops only the alignment, font and color parts; header, body, style and scaleUnits are kept.
    /// </summary>
    internal void ClearSlots()
    {
        footer = null;
        border = null;
        margin = null;
    }

    internal AlignmentProperties Footer
    {
        get
        {
            if (footer == null)
            {
                footer = new AlignmentProperties(this);
            }
            return footer;
        }
        set
        {
            footer = value;
        }
    }

    internal AlignmentProperties GetFooter()
    {
        return footer;
    }

    internal FontProperties Border
    {
        get
        {
            if (border == null)
            {
                border = new FontProperties(this);
            }
            return border;
        }
        set
        {
            border = value;
        }
    }

    internal FontProperties GetBorder()
    {
        return border;
    }

    internal ColorProperties Margin
    {
        get
        {
            if (margin == null)
            {
                margin = new ColorProperties(this);
            }
            return margin;
        }
        set
        {
            margin = value;
        }
    }

    internal ColorProperties GetMargin()
    {
        return margin;
    }

    internal BorderProperties Style
    {
        get
        {
            if (style == null)
            {
                style = new BorderProperties();
            }
            return style;
        }
        set
        {
            style = value;
        }
    }

    internal BorderProperties GetStyle()
    {
        return style;
    }

    /// <summary>
    /// Converts scaleUnits through AmPmMarkers.mir. The setter's int cast truncates toward zero, so
    /// a set-then-get round trip can lose any fraction smaller than one unit.
    /// </summary>
    public double Zoom
    {
        get
        {
            return scaleUnits / AmPmMarkers.mir;
        }
        set
        {
            scaleUnits = (int)(value * AmPmMarkers.mir);
        }
    }

    /// <summary>
    /// Deep-copies each part that source has into a new instance owned by this record, using that
    /// part's own copy method. Parts that source lacks are left as they already are here rather
    /// than cleared, while scaleUnits is always overwritten.
    /// </summary>
    internal void CopyFrom(StyleRecord3 source)
    {
        if (source.header != null)
        {
            header = new Gauge();
            header.CopyFrom(source.header);
        }
        if (source.body != null)
        {
            body = new ProtectionProperties(this);
            body.odk(source.body);
        }
        if (source.footer != null)
        {
            footer = new AlignmentProperties(this);
            footer.jke(source.footer);
        }
        if (source.border != null)
        {
            border = new FontProperties(this);
            border.ataa(source.border);
        }
        if (source.margin != null)
        {
            margin = new ColorProperties(this);
            margin.ajzb(source.margin);
        }
        if (source.style != null)
        {
            style = new BorderProperties();
            style.lsv(source.style);
        }
        scaleUnits = source.scaleUnits;
    }
}
