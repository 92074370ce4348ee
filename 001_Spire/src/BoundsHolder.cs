using System.Drawing;

// The data label of a point of the renderer's chart model (handed out by DataPoint.ajuf()): what the label shows
// (value, percent, category and series names, legend key, its own text), its number format, separator, rotation
// and alignments, where it is placed, and its text frame (amli: box, font, colour). Written from its callers
// (TableCellPainter, PieChartLabelLayout, PlotLayoutBuilder): each value is kept in a field and read by its getter
// under the names the callers use; a value that nothing sets keeps its default.
internal class BoundsHolder
{
    private readonly BarStyle _frame = new BarStyle();
    private bool ___ne7f6c011776e8db7cd330b54;
    private string ___n3fdba35f04dc8c462986c992;
    private bool ___ne629fa6598d732768f7c726b;
    private bool ___n8527a891e224136950ff32ca;
    private PaperSize2 ___n19581e27de7ced00ff1ce50b;
    private int ___n4a44dc15364204a80fe80e90;
    private TextAlignment ___n4fc82b26aecb47d2868c4efb;
    private TextAlignment ___n6b51d431df5d7f141cbececc;
    private bool ___nd4735e3a265e16eee03f5971;
    private string ___nb17ef6d19c7a5b1ee83b907c;
    private bool ___n6b86b273ff34fce19d6b804e;
    private bool ___nef2d127de37b942baad06145;
    private bool ___n7902699be42c8a8e46fbbb45;
    private bool ___n4b227777d4dd1fc61c6f884f;
    private LabelPosition2 ___n2c624232cdd221771294dfbb;

    // The box the label was placed in by the pie layout.
    internal RectangleF amla;
    // The same box under the name the pie label arranger moves it by (PieChartRenderer.Arrange.cs), whether the label may be
    // moved there, and the quadrant (1 to 4) the label's slice ends in, which groups the labels it stacks.
    internal ref RectangleF amgq => ref amla;
    internal bool amgx;
    private int _quadrant;
    internal int amhc() => _quadrant;

    internal BarStyle amli() => _frame;
    // Whether the label is shown (a layout places only shown labels).
    private bool _visible;
    internal bool IsVisible() => _visible;
    internal void SetVisible(bool value) => _visible = value;
    // The label's placed frame under the name the pie and bar label layouts use.
    internal BarStyle GetLayout() => _frame;
    internal bool __ne7f6c011776e8db7cd330b54() => ___ne7f6c011776e8db7cd330b54;
    internal string __n3fdba35f04dc8c462986c992() => ___n3fdba35f04dc8c462986c992;
    internal bool __ne629fa6598d732768f7c726b() => ___ne629fa6598d732768f7c726b;
    internal bool __n8527a891e224136950ff32ca() => ___n8527a891e224136950ff32ca;
    internal PaperSize2 __n19581e27de7ced00ff1ce50b() => ___n19581e27de7ced00ff1ce50b;
    internal int __n4a44dc15364204a80fe80e90() => ___n4a44dc15364204a80fe80e90;
    internal TextAlignment __n4fc82b26aecb47d2868c4efb() => ___n4fc82b26aecb47d2868c4efb;
    internal TextAlignment __n6b51d431df5d7f141cbececc() => ___n6b51d431df5d7f141cbececc;
    internal bool __nd4735e3a265e16eee03f5971() => ___nd4735e3a265e16eee03f5971;
    internal string __nb17ef6d19c7a5b1ee83b907c() => ___nb17ef6d19c7a5b1ee83b907c;
    internal bool __n6b86b273ff34fce19d6b804e() => ___n6b86b273ff34fce19d6b804e;
    internal bool __nef2d127de37b942baad06145() => ___nef2d127de37b942baad06145;
    internal bool __n7902699be42c8a8e46fbbb45() => ___n7902699be42c8a8e46fbbb45;
    internal bool __n4b227777d4dd1fc61c6f884f() => ___n4b227777d4dd1fc61c6f884f;
    internal LabelPosition2 __n2c624232cdd221771294dfbb() => ___n2c624232cdd221771294dfbb;
    internal LabelPosition2 GetPosition() => ___n2c624232cdd221771294dfbb;
}
