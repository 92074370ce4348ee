#region Usings
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

#endregion

/// <summary>
/// A text label.
/// </summary>
internal partial class TextSegment : IStyledItem
{
    /// <summary>
    /// Bounds of text
    /// </summary>
    internal RectangleF bounds = new RectangleF(0, 0, 0, 0);

    /// <summary>
    /// Measured size of the text
    /// </summary>
    internal SizeF measuredSize;

    /// <summary>
    /// The field and the Style property hold the same value; the constructor writes both ways.
    /// </summary>
    internal SegmentKind style;
    /// <summary>
    /// Kind of the segment
    /// </summary>
    public SegmentKind Style
    {
        get { return style; }
        set { style = value; }
    }

    private string _Text = "";
    /// <summary>
    /// The text of the segment.
    /// </summary>
    public string Caption
    {
        get { return _Text; }
        set { _Text = value; }
    }

    private Font _Font;
    /// <summary>
    /// The font to use to draw the text.
    /// </summary>
    public Font Typeface
    {
        get { return _Font; }
        set { _Font = value; }
    }

    private Color _Color;
    /// <summary>
    /// The color of the text.
    /// </summary>
    public Color Color
    {
        get { return _Color; }
        set { _Color = value; }
    }
    /// <summary>
    /// Constructor for TextSegment.
    /// </summary>
    /// <param name="_Text">Text Label</param>
    /// <param name="_Font">Label's font</param>
    /// <param name="_Color">Label's color</param>
    /// <param name="position">Segment kind</param>
    internal TextSegment(string _Text, Font _Font, Color _Color, SegmentKind position)
    {
        // Values are stored as given; a null font or text is not rejected here, and Caption keeps
        // null if null is passed.
        this._Text = _Text;
        this._Font = _Font;
        this._Color = _Color;
        this.style = position;
        // An inside axis segment with no text (null or empty) is stored as outside instead, so
        // only labelled segments are ever placed inside the axis.
        if ((position == SegmentKind.AxisInside) && ((_Text == null) || (_Text == "")))
            Style = SegmentKind.AxisOutside;
    }
}
