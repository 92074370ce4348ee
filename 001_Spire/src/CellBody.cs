using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Entity;

// CellBody: the fill that the document renderers hand to a drawing target together with a stroke (BrushStyle): a
// table cell's body, a shape's fill, a highlight or a background. Written from its callers (the fragment holds no
// definition of it): its kind (solid, gradient, pattern, picture), the fore and back colours, the gradient's colour
// stops (position -> colour) and shape, the picture, and the box and centre a gradient is laid out in. A shape's
// fill is cloned before its colours are lightened or darkened. Not written: the constructors from a shape, from
// fill bindings (BorderContext, FillBinding) and from a fill format, and the gradient object, whose types the
// fragment lacks.
internal class CellBody
{
    private FillType fillType;
    private Color color;
    private Color backColor;
    private SortedList colors;
    private FillKind2 fillKind;
    private Image image;
    private RectangleF bounds;
    private PointF center;

    // A solid fill of this colour.
    internal CellBody(Color color)
    {
        fillType = FillType.Solid;
        this.color = color;
    }

    internal FillType GetFillType()
    {
        return fillType;
    }

    internal Color GetColor()
    {
        return color;
    }

    internal void SetColor(Color value)
    {
        color = value;
    }

    internal Color GetBackColor()
    {
        return backColor;
    }

    internal void SetBackColor(Color value)
    {
        backColor = value;
    }

    internal SortedList GetColors()
    {
        return colors;
    }

    internal void SetColors(SortedList value)
    {
        colors = value;
    }

    internal FillKind2 GetFillKind()
    {
        return fillKind;
    }

    internal Image GetImage()
    {
        return image;
    }

    internal void SetImage(Image value)
    {
        image = value;
    }

    internal void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    internal void SetCenter(PointF value)
    {
        center = value;
    }

    // A copy whose colours, stops and picture can be changed without changing this fill; the stop list is copied too.
    internal object Clone()
    {
        CellBody copy = (CellBody)MemberwiseClone();
        if (colors != null)
        {
            copy.colors = new SortedList(colors);
        }
        return copy;
    }
}
