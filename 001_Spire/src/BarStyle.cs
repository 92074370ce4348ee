using System.Drawing;

// The text frame of a chart element of the renderer's chart model (a data label's amli(), a legend item's
// fgi(), a title's bavu()): its placed box (arsm), the text box inside it (arsl), its font and colour, and the
// fill, line and owner the callers read (not yet written: handed out as object). Written from its callers
// (TextPainter, TableCellPainter, ChartRenderer, ChartLabelLayout3): a value that nothing sets keeps its default.
internal class BarStyle
{
    // The fill formats handed out (ChartFill.cs), made on first use.
    private ChartFill _cf_arsy;
    private Font ___nc2356069e9d1e79ca9243781;
    private Color ___n4e07408562bedb8b60ce05c1;
    private int _artd;
    private int ___n5feceb66ffc86f38d952786c;

    // The box the frame is placed in.
    internal Rectangle arsm;

    // The box its text is drawn in, set from arsm by artf().
    internal Rectangle arsl;

    internal Font __nc2356069e9d1e79ca9243781() => ___nc2356069e9d1e79ca9243781;
    internal Color __n4e07408562bedb8b60ce05c1() => ___n4e07408562bedb8b60ce05c1;
    internal object arsw() => default;
    internal ChartFill arsy() => _cf_arsy ??= new ChartFill();
    internal ChartFill GetFill() => arsy();
    private LabelFormat _line;
    internal LabelFormat GetLine() => _line ??= new LabelFormat();
    internal object arsz() => default;

    // The width and height the frame's text was measured against.
    internal void artd(int width) => _artd = width;
    internal void __n5feceb66ffc86f38d952786c(int height) => ___n5feceb66ffc86f38d952786c = height;

    // Places the text box at the frame's box.
    internal void artf() => arsl = arsm;

    // The same boxes and step under the names the label layouts use (they set a box's X or Y in place).
    internal ref Rectangle Bounds => ref arsm;
    internal ref Rectangle TextBounds => ref arsl;
    internal void UpdateBounds() => artf();
    internal void Update() => artf();
    internal RectangleF BoundsF => arsm;
    // The box a layout asks for (the frame's box), and whether a manual layout fixes its X or Y.
    internal Rectangle RequestedBounds { get => arsm; set => arsm = value; }
    private bool _customX;
    private bool _customY;
    internal bool HasCustomX() => _customX;
    internal bool HasCustomY() => _customY;
}
