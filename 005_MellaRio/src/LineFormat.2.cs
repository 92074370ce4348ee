/*
 * Holds a line's style, visibility flag, color and optional text frame, with get and set pairs
 * over private fields.
 */
using System.Drawing;

internal partial class LineFormat
{
    private ShapeStyle m_style;

    private bool m_isVisible;

    private TextFrame m_textFrame;

    /// <summary>
    /// Starts as Color.Empty, so GetColor returns that until SetColor is called.
    /// </summary>
    private Color m_color = Color.Empty;

    internal LineFormat(ShapeStyle style)
    {
        m_style = style;
    }

    internal ShapeStyle GetStyle()
    {
        return m_style;
    }

    public bool GetIsVisible()
    {
        if (ColorHelper2.afad(m_color) && GetTextFrame() == null)
        {
            return true;
        }

        return m_isVisible;
    }

    public void SetIsVisible(bool value)
    {
        m_isVisible = value;
    }

    public Color GetColor()
    {
        return m_color;
    }

    public void SetColor(Color value)
    {
        m_color = value;
    }

    /// <summary>
    /// When no frame is set, each call builds a new TextFrame over this format without storing it,
    /// so HasTextFrame stays false until SetTextFrame is called.
    /// </summary>
    public TextFrame GetTextFrame()
    {
        if (m_textFrame == null)
        {
            return new TextFrame(this);
        }

        return m_textFrame;
    }

    public void SetTextFrame(TextFrame value)
    {
        m_textFrame = value;
    }

    public bool HasTextFrame()
    {
        return m_textFrame != null;
    }
}
