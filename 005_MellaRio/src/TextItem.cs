/*
 * Represents one piece of text with its font, color, style and source record, plus layout fields
 * (bounds, measured size, baseline, host, renderer) that are internal and open to direct
 * assignment. The constructor stores its arguments and changes the style in one case.
 */
using System.Drawing;
partial class TextItem
{
    /// <summary>
    /// Bounds start as an empty rectangle at the origin, and baseline starts at -1 rather than 0.
    /// </summary>
    internal RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
    private string text = "";
    internal CursorStyle style;
    private Font font;
    private Color color;
    internal SizeF measuredSize;
    internal LayoutHost host;
    internal float baseline = -1f;
    internal TextDecoration renderer;
    internal CellRecord context;
    internal TextItem(string value, Font itemFont, Color itemColor, CursorStyle itemStyle, CellRecord record)
    {
        context = record;
        text = value;
        font = itemFont;
        color = itemColor;
        style = itemStyle;
        // When Option2 is requested with null or empty text, the stored style becomes Option1; any
        // other style is kept as given. For example, new TextItem("", f, c, CursorStyle.Option2,
        // r) ends up with style Option1.
        if (itemStyle == CursorStyle.Option2)
        {
            if (value == null || value == "")
            {
                style = CursorStyle.Option1;
            }
        }
    }
    [System.Runtime.CompilerServices.SpecialName]public string get_Text(){return text;}
    [System.Runtime.CompilerServices.SpecialName]public void set_Text(string value){text = value;}
    [System.Runtime.CompilerServices.SpecialName]public Font get_Font(){return font;}
    [System.Runtime.CompilerServices.SpecialName]public void set_Font(Font value){font = value;}
    [System.Runtime.CompilerServices.SpecialName]public Color get_Color(){return color;}
    [System.Runtime.CompilerServices.SpecialName]public void set_Color(Color value){color = value;}
}
