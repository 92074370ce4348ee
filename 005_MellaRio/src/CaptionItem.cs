using System.Drawing;

/// <summary>
///  A utility class for text layout and measurement in a rectangular region.
/// </summary>
internal class CaptionItem
{
    #region Members

    /// <summary>
    /// The layout region.
    /// </summary>
    internal RectangleF bounds = new RectangleF(0, 0, 0, 0);
    /// <summary>
    /// Mode to be used for the text inside the <see cref="bounds">layout region</see>.
    /// </summary>
    internal ColorMode mode;
    /// <summary>
    /// Text to be laid out.
    /// </summary>
    string _text = "";
    /// <summary>
    /// The font that is used for text layout.
    /// </summary>
    Font _font;
    /// <summary>
    /// The <see cref="Color">color</see> that is used for text layout.
    /// </summary>
    Color _color;
    /// <summary>
    /// Measured size in user space units.
    /// </summary>
    internal SizeF size;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="CaptionItem"/> class.
    /// </summary>
    /// <param name="text">The text to be laid out in the <see cref="bounds">layout region of the drawing surface</see>.</param>
    /// <param name="font">The font that will be used to measure or draw the text.</param>
    /// <param name="color">A <see cref="Color">color</see> that will be used to layout or draw the text</param>
    /// <param name="smAlignment">The mode to be set for the text in the <see cref="bounds">layout region</see>.</param>
    internal CaptionItem(string text, Font font, Color color, ColorMode smAlignment)
    {
        // The font is kept by reference, not copied, so changes to the caller's font object show
        // here.
        _text = text;
        _font = font;
        _color = color;
        mode = smAlignment;

        // A centered overlay with no text falls back to plain centering, so an empty or null
        // caption never takes the overlay mode. Only the constructor applies this; setting Text
        // later does not change the mode.
        if (ColorMode.smaCenteredOverlay == mode && (text == "" || text == null))
            mode = ColorMode.smaCenter;
    }

    #endregion

    /// <summary>
    /// Gets or sets the text to be layed out in <see cref="bounds">layout rectangle</see>.
    /// </summary>
    /// <value>The text to be layed out in <see cref="bounds">layout rectangle</see>.</value>
    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            // No null check is made here, so Text may hold null even though the field starts as an
            // empty string.
            _text = value;
        }
    }

    /// <summary>
    /// Gets or sets the font that will be used to measure or draw the text.
    /// </summary>
    /// <value>The font that will be used to measure or draw the text.</value>
    public Font Font
    {
        get
        {
            return _font;
        }
        set
        {
            _font = value;
        }
    }

    /// <summary>
    /// Gets or sets the color that will be used for the text.
    /// </summary>
    /// <value>The color that will be used for the text.</value>
    public Color Color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
        }
    }
}
