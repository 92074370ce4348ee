// TextStyle2: the text format of an axis' tick labels in the renderer's chart model (ValueAxis hands it out as pdc,
// ahyc, GetTextStyle and GetLabelStyle): the font, colour and rotation the labels are drawn with, their number format,
// and whether that format (and the labels' own text) is taken from the source data. Written from its callers, the axis
// label layouts (ChartLabelLayout3, AxisLabelLayout, ChartLayoutHelper), which read each value under several names.
// A value that nothing sets keeps its default: a 10-point sans-serif font (a chart's default text size), black,
// no rotation, turned automatically, the General format linked to the source.
// Other files use the name TextStyle2 for a paragraph's text style and for a drawing font style: those are other
// classes the fragment lacks.
using System.Drawing;

internal class TextStyle2
{
    private Font _font = new Font(FontFamily.GenericSansSerif, 10f);
    private Color _color = Color.Black;
    private int _rotation;
    private bool _autoRotation = true;
    private string _numberFormat = "General";
    private bool _linkedToSource = true;

    internal Font GetFont() => _font;
    internal void SetFont(Font value) => _font = value;
    internal Font __n5feceb66ffc86f38d952786c() => _font;

    internal Color GetColor() => _color;
    internal void SetColor(Color value) => _color = value;
    internal Color __n6b86b273ff34fce19d6b804e() => _color;

    // The rotation in degrees; automatic rotation lets a layout turn labels that do not fit.
    internal int GetRotation() => _rotation;
    internal void SetRotation(int value) => _rotation = value;
    internal int __nef2d127de37b942baad06145() => _rotation;
    internal bool IsAutoRotation() => _autoRotation;
    internal void SetAutoRotation(bool value) => _autoRotation = value;

    internal string GetNumberFormat() => _numberFormat;
    internal void SetNumberFormat(string value) => _numberFormat = value;
    internal string __nd4735e3a265e16eee03f5971() => _numberFormat;

    // Whether the labels take the source's format and text (the layouts then read them from the points or items).
    internal bool IsLinkedToSource() => _linkedToSource;
    internal void SetLinkedToSource(bool value) => _linkedToSource = value;
    internal bool IsSourceLinked() => _linkedToSource;
    internal bool IsNumberFormatLinked() => _linkedToSource;
    internal bool HasItemFormats() => _linkedToSource;
    internal bool UseItemText() => _linkedToSource;
    internal bool HasCustomText() => _linkedToSource;
    internal bool __n4e07408562bedb8b60ce05c1() => _linkedToSource;
}
