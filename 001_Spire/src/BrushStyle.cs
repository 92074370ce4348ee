using System.Drawing;

// BrushStyle: the stroke that the document renderers hand to a drawing target together with a fill (CellBody):
// a shape's outline, a table cell's border line, a 3-D face's edge. Written from its callers (the fragment holds no
// definition of it): its colour and width, and the line ends at the start and at the end of the stroke, which a
// copy may drop (a connector drawn without its arrows). PathRenderer names it OutlineStyle2 too (GlobalUsings.Chart.cs)
// and sets its colour as peb. Not written: the constructors from a line format and from a cell's border lines
// (BorderContext, BorderLine) and the line-end path builder (asko with a line-end kind), whose types the fragment lacks.
internal class BrushStyle
{
    internal Color peb;
    private float width;
    private DashStyle2 startStyle;
    private DashStyle2 endStyle;

    // A solid stroke of this colour; width 0 is the thinnest line the target draws.
    internal BrushStyle(Color color, float width)
    {
        peb = color;
        this.width = width;
    }

    internal BrushStyle(BrushStyle other)
    {
        peb = other.peb;
        width = other.width;
        startStyle = other.startStyle;
        endStyle = other.endStyle;
    }

    // A stroke shows unless its colour is fully transparent.
    internal bool IsVisible()
    {
        return peb.A != 0;
    }

    internal void asko(Color color)
    {
        peb = color;
    }

    internal DashStyle2 GetStartStyle()
    {
        return startStyle;
    }

    internal void SetStartStyle(DashStyle2 style)
    {
        startStyle = style;
    }

    internal DashStyle2 GetEndStyle()
    {
        return endStyle;
    }

    internal void SetEndStyle(DashStyle2 style)
    {
        endStyle = style;
    }
}
