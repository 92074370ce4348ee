// The renderer's chart model stands under several names in its users' files: one class each.
// AxisScale, AxisScale2 and AxisRange are ValueAxis (an axis: its range, scale, labels and format);
// ChartModel is ChartModel2 (a chart: its series, axes and layout); ChartSeries3 is ChartSeries2 (a series:
// its points and format); DataPoint2 and DataPoint3 are DataPoint (a point's value and its placed box).
global using AxisScale = ValueAxis;
global using AxisScale2 = ValueAxis;
global using AxisRange = ValueAxis;
global using ChartModel = ChartModel2;
global using ChartSeries3 = ChartSeries2;
global using DataPoint2 = DataPoint;
global using DataPoint3 = DataPoint;
// DataPointCollection2 is PointCollection (a series' points) under another name.
global using DataPointCollection2 = PointCollection;
// BlockStyle is PlotArea (a chart's plot area and the bar sizes laid out in it) under another name.
global using BlockStyle = PlotArea;
// DataSeries is PointCollection (a series' values) under another name.
global using DataSeries = PointCollection;
// DataLabel and SliceLabel are BoundsHolder (a point's data label) under other names: the copies of
// TableCellPainter (TextLayoutHelper.cs, TextLayoutHelper.2.cs) read the same label under them.
global using DataLabel = BoundsHolder;
global using SliceLabel = BoundsHolder;
// ChartData is ChartModel2 (a chart: its plot area, rotation, gaps and axes) under another name in the label layouts.
global using ChartData = ChartModel2;
// AxisPosition is AxisKind (an axis' kind and side: Date, TimeScale, Left, Right, Bottom, ...) under another name.
global using AxisPosition = AxisKind;
// PenFactory, LineDrawer and Painter are StrokeDrawing (draws a model line format with a System.Drawing pen) under other names.
global using PenFactory = StrokeDrawing;
global using LineDrawer = StrokeDrawing;
global using Painter = StrokeDrawing;
// DateFormatter is NumberDateFormatter (formats a value with a number or date format code) under another name.
global using DateFormatter = NumberDateFormatter;
// PathConverter and PathHelper are GeometryConverter (path bounds, box and size copies) under other names.
global using PathConverter = GeometryConverter;
global using PathHelper = GeometryConverter;
// TextFormatter, TextFormatter2 and TextLayoutHelper are TableCellPainter (a chart cell's or label's text: its value formatted, its
// colour, its size and drawing) under other names; TextLayoutHelper.cs and TextLayoutHelper.2.cs are copies of it.
global using TextFormatter = TableCellPainter;
global using TextLayoutHelper = TableCellPainter;
global using TextFormatter2 = TableCellPainter;
// HorizontalAlignment is TextAlignment (a label's alignment: Left, Center, Right, Top, Bottom, Justify, Distributed).
global using HorizontalAlignment = TextAlignment;
// SeriesRange is PairedIndex (a date axis' time unit: Days, Months, Years) under another name.
global using SeriesRange = PairedIndex;
// LayoutMode and Alignment6 are FillKind3 (an axis' tick marks: None, Cross, Inside, Outside, ...) under other names.
global using LayoutMode = FillKind3;
global using Alignment6 = FillKind3;
// LabelMetrics is ChartLabelLayout3 (its date arithmetic: differences, sums and truncation in date units) under another name.
global using LabelMetrics = ChartLabelLayout3;
// ShapeLayoutHelper is GeometryHelper (the renderer's number and box arithmetic) under another name.
global using ShapeLayoutHelper = GeometryHelper;
// SeriesFormat, ErrorBars and ErrorBarFormat are DataLabel2 (a series' error bars: value type, amount, custom values
// and the bars a layout places) under other names; DataLabel3 and DataLabel4 are the same bars read with the value
// type as a LabelPosition2 (ErrorBarsView, in DataLabel2.cs).
global using DataLabel3 = ErrorBarsView;
global using DataLabel4 = ErrorBarsView;
global using SeriesFormat = DataLabel2;
global using ErrorBars = DataLabel2;
global using ErrorBarFormat = DataLabel2;
// Angles is ChartFill (a point's fill, which BrushFactory makes a brush of) in the 3-D bar layouts.
global using Angles = ChartFill;
// ChartElement is the data label (BoundsHolder) in the pie label arrangers, which take it from a point (amig) and move
// its box; other files use the name for an interface of the document's formats, which the fragment lacks.
global using ChartElement = BoundsHolder;
// AxisOwner is the line format (LabelFormat) in the line, bar, pie and bezier layouts: a series' drop and high-low
// lines, a point's border.
global using AxisOwner = LabelFormat;
// OutlineStyle2 is BrushStyle (a stroke: colour and width, made from a colour or a line format) under another name in
// PathRenderer's shape entries.
global using OutlineStyle2 = BrushStyle;
