// The data of a shape geometry as the preset geometry factories hand it in: the adjust values, the guide
// formulas, the adjust handles (AdjustItem), the connection sites (CellItem), the paths (GeometryPath) and the
// corners of the text rectangle (LinkItem). Written from its callers; a long here is a value or an encoded
// reference to a guide, as the factories pass it. The field names are the ones the other pieces read.
internal partial class GeometryXmlWriter
{
    internal Spire.Presentation.ShapeAdjust[] Adjustments;
    internal PackedField[] Formulas;
    internal AdjustItem[] Frames;
    internal CellItem[] Cells;
    internal GeometryPath[] Pages;
    internal LinkItem[] Arcs;
    internal LinkItem[] Extras;
    internal Spire.Presentation.ShapeType ShapeKind;

    internal GeometryXmlWriter()
    {
    }

    internal GeometryXmlWriter(Spire.Presentation.ShapeAdjust[] adjustments, PackedField[] formulas, AdjustItem[] frames, CellItem[] cells, GeometryPath[] pages, LinkItem textTopLeft, LinkItem textBottomRight)
    {
        Adjustments = adjustments;
        Formulas = formulas;
        Frames = frames;
        Cells = cells;
        Pages = pages;
        ShapeKind = Spire.Presentation.ShapeType.Custom;
        if (textTopLeft != null)
        {
            Arcs = new LinkItem[] { textTopLeft };
            Extras = new LinkItem[] { textBottomRight };
        }
    }

    // A point: its x and y.
    internal class LinkItem
    {
        internal long sgf;
        internal long sgg;

        internal LinkItem(long x, long y)
        {
            sgf = x;
            sgg = y;
        }
    }

    // An adjust handle: its position and the value it moves.
    internal class AdjustItem
    {
        internal LinkItem sgp;
        internal long sgq;

        internal AdjustItem(long x, long y, long value)
        {
            sgp = new LinkItem(x, y);
            sgq = value;
        }

        // Read from a drawing: each value a number or the name of an adjust value or guide.
        internal AdjustItem(string x, string y, string value, System.Collections.IDictionary indexes, System.Collections.ArrayList fields)
            : this(ParseReference(x, indexes, fields), ParseReference(y, indexes, fields), ParseReference(value, indexes, fields))
        {
        }
    }

    // A connection site or polar handle: its flag, its six values and its position.
    internal class CellItem
    {
        internal bool sgh;
        internal long sgi;
        internal long sgj;
        internal long sgk;
        internal long sgl;
        internal long sgm;
        internal long sgn;
        internal LinkItem sgo;

        internal CellItem(bool flag, long first, long second, long third, long fourth, long fifth, long sixth, long x, long y)
        {
            sgh = flag;
            sgi = first;
            sgj = second;
            sgk = third;
            sgl = fourth;
            sgm = fifth;
            sgn = sixth;
            sgo = new LinkItem(x, y);
        }
    }
}

// A path of a geometry: its commands, their points, its size, its fill mode and its two flags (stroke and the
// second flag), under the names the geometry pieces read.
internal class GeometryPath
{
    internal ByteKind[] atov;
    internal long[] atou;
    internal long atow;
    internal long atox;
    internal ByteFlag atoy;
    internal bool atoz;
    internal bool atpa;

    internal GeometryPath(ByteKind[] commands, long[] points, long width, long height, ByteFlag fillMode, bool flag, bool flag2)
    {
        atov = commands;
        atou = points;
        atow = width;
        atox = height;
        atoy = fillMode;
        atoz = flag;
        atpa = flag2;
    }
}
