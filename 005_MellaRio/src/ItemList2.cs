/*
 * Holds the ordered drawing shapes of one parent (a worksheet, a chart or a CellFormat11) and
 * creates, copies, groups, re-anchors and removes them. The factory methods build a concrete shape
 * class and append it through AddItem, which gives it the next id from lastShapeId and hands it to
 * the EscherShapeWriter. Some factories and CopyShape also register text boxes, pictures, check
 * boxes, OLE objects, charts and notes in the worksheet's side lists, and RemoveShape undoes those
 * entries when the parent is a worksheet. Cell anchors store offsets scaled by UnitScale.fra and
 * UnitScale.fqz, while group children and chart shapes use coordinates scaled to 0–4000 of their
 * frame. Row, column and range edits move anchors and rewrite references in embedded byte data,
 * and picture ids are kept contiguous across the workbook by ReleaseImage and ShiftImageIds.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Items are read and written through InnerList directly, so CollectionBase's OnInsert/OnRemove
/// hooks never run; all bookkeeping lives in AddItem and RemoveShape instead.
/// </summary>
internal class ItemList2 : CollectionBase
{
  private Workbook2 workbook;
  private Worksheet2 worksheet;
  /// <summary>
  /// The runtime type of the parent drives behaviour: WorkbookContext2 makes IsChart true,
  /// CellFormat11 makes IsDialog true, and RemoveShape only cleans worksheet side lists when this
  /// is a Worksheet2.
  /// </summary>
  private object parent;
  /// <summary>
  /// Highest shape id handed out so far; AddItem pre-increments it, so the first shape gets id 1.
  /// It is a ushort, so the LastShapeId setter keeps only the low 16 bits of the value it is given.
  /// </summary>
  private ushort lastShapeId;
  private EscherShapeWriter writer;
  /// <summary>
  /// Created lazily by ExtraItems; CopyFrom may point this at another list's instance, so two lists
  /// can share one ArrayList.
  /// </summary>
  private ArrayList extraItems;

  /// <summary>
  /// The writer is either obtained from the factory (writerId -1) or built around the given id;
  /// shape ids restart at 0 either way.
  /// </summary>
  internal ItemList2(Workbook2 workbook, Worksheet2 worksheet, ShapeAnchorFactory factory, object parent, int writerId)
  {
    this.parent = parent;
    this.workbook = workbook;
    this.worksheet = worksheet;
    // Passing -1 means no explicit writer id is known, so the factory's aqml supplies the writer
    // for this list.
    if (writerId == -1)
      this.writer = factory.aqml(this, factory);
    else
      this.writer = new EscherShapeWriter(this, factory, writerId);
    this.lastShapeId = (ushort) 0;
  }

  /// <summary>
  /// Returns the raw field, which stays null until ExtraItems or CopyFrom assigns it, unlike
  /// ExtraItems, which always returns a list.
  /// </summary>
  internal ArrayList GetExtraItems() => this.extraItems;

  internal ArrayList ExtraItems
  {
    get
    {
      if (this.extraItems == null)
        this.extraItems = new ArrayList();
      return this.extraItems;
    }
    set => this.extraItems = value;
  }

  internal EscherShapeWriter Writer => this.writer;

  /// <summary>
  /// Read back through the writer rather than stored here, so it always matches the factory the
  /// writer was built with.
  /// </summary>
  internal ShapeAnchorFactory AnchorFactory => this.writer.Owner;

  /// <summary>
  /// Plain positional access that casts each entry; an index outside 0..Count-1 throws
  /// ArgumentOutOfRangeException from ArrayList.
  /// </summary>
  public DrawingShape this[int index] => (DrawingShape) this.InnerList[index];

  /// <summary>
  /// Linear scan comparing each shape's ftg() with the name, ignoring case; the first match wins
  /// and null means no shape matched.
  /// </summary>
  public DrawingShape this[string name]
  {
    get
    {
      for (int index = 0; index < this.Count; ++index)
      {
        if (string.Compare(this[index].ftg(), name, true) == 0)
          return this[index];
      }
      return (DrawingShape) null;
    }
  }

  internal bool IsChart => this.parent is WorkbookContext2;

  internal bool IsDialog => this.parent is CellFormat11;

  internal object Parent => this.parent;

  internal Workbook2 Workbook => this.workbook;

  internal Worksheet2 Worksheet => this.worksheet;

  internal int LastShapeId
  {
    get => (int) this.lastShapeId;
    set => this.lastShapeId = (ushort) value;
  }

  /// <summary>
  /// True as soon as one shape reports NodeKind.GroupBox from GetAlignment; an empty list gives
  /// false.
  /// </summary>
  internal bool HasGroupBox
  {
    get
    {
      foreach (DrawingShape shape in (CollectionBase) this)
      {
        if (shape.GetAlignment() == NodeKind.GroupBox)
          return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Rectangle, Ellipse and Arc have their own node kinds (Ellipse maps to Oval); RoundRectangle
  /// and every other format collapse to OfficeArt, matching the GridItem fallback used by the
  /// auto-shape factories.
  /// </summary>
  internal static NodeKind ToNodeKind(FormatCode format)
  {
    switch (format)
    {
      case FormatCode.Rectangle:
        return NodeKind.Rectangle;
      case FormatCode.RoundRectangle:
        return NodeKind.OfficeArt;
      case FormatCode.Ellipse:
        return NodeKind.Oval;
      case FormatCode.Arc:
        return NodeKind.Arc;
      default:
        return NodeKind.OfficeArt;
    }
  }

  /// <summary>
  /// Visits every shape once and refreshes its helper at index 0; charts instead receive the
  /// workbook's tch() through rph. Kinds not listed, such as lines, pictures and groups, are left
  /// alone.
  /// </summary>
  internal void RefreshHelpers()
  {
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      switch (shape.GetAlignment())
      {
        case NodeKind.Rectangle:
          this.RefreshHelper(((ConnectorShape) shape).PeekHelper(), 0);
          break;
        case NodeKind.Oval:
          this.RefreshHelper(((CopyableFormat) shape).PeekHelper(), 0);
          break;
        case NodeKind.Arc:
          this.RefreshHelper(((ExpressionRecord) shape).PeekHelper(), 0);
          break;
        case NodeKind.Chart:
          WorkbookContext2 chart = ((BaseRecord) shape).Target;
          chart.rph(this.Workbook.tch());
          break;
        // Text boxes and buttons use GetOrCreateHelper, so a helper is created if absent; the
        // other kinds use PeekHelper, which can return null and is then ignored by RefreshHelper.
        case NodeKind.TextBox:
          this.RefreshHelper(((ArrowShape8) shape).GetOrCreateHelper(), 0);
          break;
        case NodeKind.Button:
          this.RefreshHelper(((LegendRecord) shape).GetOrCreateHelper(), 0);
          break;
        case NodeKind.CheckBox:
          this.RefreshHelper(((StateTracker) shape).PeekHelper(), 0);
          break;
        case NodeKind.OptionButton:
          this.RefreshHelper(((ColorRecord) shape).PeekHelper(), 0);
          break;
        case NodeKind.Label:
          this.RefreshHelper(((CommentShape) shape).PeekHelper(), 0);
          break;
        case NodeKind.GroupBox:
          this.RefreshHelper(((FlagNode) shape).PeekHelper(), 0);
          break;
        case NodeKind.OfficeArt:
          this.RefreshHelper(((GridItem) shape).PeekHelper(), 0);
          break;
      }
    }
  }

  /// <summary>
  /// Null helpers are ignored. If vyi() is null the helper is initialised at the given index,
  /// otherwise its vxy() value is passed to the workbook's tcn; then, only when vym() has entries,
  /// vyl() runs and each run's non-null amlv() is passed to tcn too.
  /// </summary>
  internal void RefreshHelper(AttributeInfo info, int index)
  {
    if (info == null)
      return;
    if (info.vyi() == null)
      info.vyc(index);
    else
      this.workbook.tcn(info.vxy());
    // Returns before vyl() when the run list is null or empty, so vyl() only runs for helpers that
    // have runs.
    if (info.vym() == null || info.vym().Count == 0)
      return;
    info.vyl();
    foreach (TextRun2 run in info.vym())
    {
      if (run.amlv() != null)
        this.workbook.tcn(run.amlv());
    }
  }

  /// <summary>
  /// Produces a copy of the source anchored at a new cell with pixel offsets; the copy is already
  /// appended by CopyShape. Group-tagged sources (IsTagDefault) return null and nothing is copied.
  /// </summary>
  public DrawingShape DuplicateShape(DrawingShape source, int row, int rowOffset, int column, int columnOffset)
  {
    if (source.IsTagDefault)
      return (DrawingShape) null;
    RenderState state = new RenderState(false, TableStyle.Shape);
    DrawingShape copy = this.CopyShape(source, (Folder2) null, state);
    // The copy's placement mode is saved and the copy is switched to Move so the start cell and
    // size setters below apply, then the saved mode is put back.
    CellKind7 mode = copy.GetMode();
    copy.SetMode(CellKind7.Move);
    // Pixel offsets become scaled offsets: offset * fra / rowSize, rounded. For a 20-pixel row and
    // rowOffset 10 the stored value is half of UnitScale.fra. The row and column sizes must be
    // nonzero.
    int size = this.Worksheet.loi().agra(row);
    rowOffset = (int) (rowOffset * UnitScale.fra / size + 0.5);
    size = this.Worksheet.loi().agrl(column);
    columnOffset = (int) (columnOffset * UnitScale.fqz / size + 0.5);
    copy.Commands.awye().frt(row);
    copy.Commands.awye().frn(rowOffset);
    copy.Commands.awye().frw(column);
    copy.Commands.awye().fry(columnOffset);
    // The size is taken from the source's computed pixel width and height, not from the arguments,
    // so the duplicate keeps the source's size.
    copy.Commands.awye().frp(source.ComputeWidthPixels());
    copy.Commands.awye().frz(source.ComputeHeightPixels());
    copy.SetMode(mode);
    return copy;
  }

  /// <summary>
  /// Check boxes are refused on charts (null). The layout is applied before AddItem, and the new
  /// box is also registered in the worksheet's lpn list so RemoveShape can later remove it there.
  /// </summary>
  public StateTracker AddCheckBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    if (this.IsChart)
      return (StateTracker) null;
    StateTracker checkBox = new StateTracker(this);
    checkBox.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(checkBox);
    this.worksheet.lpn().wcv(checkBox);
    return checkBox;
  }

  /// <summary>
  /// Text boxes are allowed on charts, but only worksheet text boxes are registered in the
  /// worksheet's lpm list.
  /// </summary>
  public ArrowShape8 AddTextBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    ArrowShape8 textBox = new ArrowShape8(this);
    textBox.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(textBox);
    if (!this.IsChart)
      this.worksheet.lpm().adgo(textBox);
    return textBox;
  }

  /// <summary>
  /// Spinners and scroll bars are refused on charts and need no side-list registration.
  /// </summary>
  public AxisTitleRecord AddSpinner(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    if (this.IsChart)
      return (AxisTitleRecord) null;
    AxisTitleRecord spinner = new AxisTitleRecord(this);
    spinner.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(spinner);
    return spinner;
  }

  public EllipseShape2 AddScrollBar(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    if (this.IsChart)
      return (EllipseShape2) null;
    EllipseShape2 scrollBar = new EllipseShape2(this);
    scrollBar.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(scrollBar);
    return scrollBar;
  }

  public ColorRecord AddOptionButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    ColorRecord optionButton = new ColorRecord(this);
    optionButton.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(optionButton);
    return optionButton;
  }

  public ColumnWidthHost AddListBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    ColumnWidthHost listBox = new ColumnWidthHost(this);
    listBox.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(listBox);
    return listBox;
  }

  public CellRecord AddComboBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    CellRecord comboBox = new CellRecord(this);
    comboBox.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(comboBox);
    return comboBox;
  }

  /// <summary>
  /// The anchor is switched to Move mode before ApplyLayout; afterwards the helper (created on
  /// demand) gets xqy(8), a text from RecordTableEnumerator and vya(true) before the box is
  /// appended.
  /// </summary>
  public FlagNode AddGroupBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    FlagNode groupBox = new FlagNode(this);
    groupBox.Commands.awye().frn(CellKind7.Move);
    groupBox.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    groupBox.GetOrCreateHelper().vxy().xqy(8);
    groupBox.GetOrCreateHelper().vxy().xqp(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    groupBox.GetOrCreateHelper().vya(true);
    this.AddItem(groupBox);
    return groupBox;
  }

  public LegendRecord AddButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    LegendRecord button = new LegendRecord(this);
    button.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(button);
    return button;
  }

  public CommentShape AddLabel(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    CommentShape label = new CommentShape(this);
    label.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(label);
    return label;
  }

  /// <summary>
  /// Only valid on charts. The parameters arrive as top, left, height, width but SetClampedBounds
  /// takes left, top, width, height, hence the reordering; here the shape is appended before its
  /// bounds are set.
  /// </summary>
  public CommentShape AddChartLabel(int top, int left, int height, int width)
  {
    if (!this.IsChart)
      return (CommentShape) null;
    CommentShape label = new CommentShape(this);
    this.AddItem(label);
    label.SetClampedBounds(left, top, width, height);
    return label;
  }

  public ArrowShape8 AddChartTextBox(int top, int left, int height, int width)
  {
    if (!this.IsChart)
      return (ArrowShape8) null;
    ArrowShape8 textBox = new ArrowShape8(this);
    this.AddItem(textBox);
    textBox.SetClampedBounds(left, top, width, height);
    return textBox;
  }

  /// <summary>
  /// Chart-only control in chart coordinates; returns null on worksheets. The ViewAdapter overloads
  /// store the data, name, text, value and both flags on the new GridItem after it is already in
  /// the list.
  /// </summary>
  public DrawingShape AddControl(spr9172 data, string name, string text, int value, bool firstFlag, bool secondFlag, int top, int left, int height, int width)
  {
    if (!this.IsChart)
      return (DrawingShape) null;
    GridItem item = new GridItem(this);
    this.AddItem(item);
    item.SetClampedBounds(left, top, width, height);
    ViewAdapter adapter = new ViewAdapter(item);
    adapter.awvz(data);
    adapter.awvz(name);
    adapter.awwd(text);
    adapter.awvz(value);
    adapter.awwd(firstFlag);
    adapter.awwe(secondFlag);
    return item;
  }

  /// <summary>
  /// Cell-anchored counterpart with no chart check: it sets fsi, applies the layout and fills all
  /// properties before AddItem, so the item is complete when the writer prepares it.
  /// </summary>
  public DrawingShape AddControl(spr9172 data, string name, string text, int value, bool firstFlag, bool secondFlag, int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    GridItem item = new GridItem(this);
    item.fsi = true;
    item.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    ViewAdapter adapter = new ViewAdapter(item);
    adapter.awvz(data);
    adapter.awvz(name);
    adapter.awwd(text);
    adapter.awvz(value);
    adapter.awwd(firstFlag);
    adapter.awwe(secondFlag);
    this.AddItem(item);
    return item;
  }

  public ConnectorShape AddRectangle(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    ConnectorShape rectangle = new ConnectorShape(this);
    rectangle.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(rectangle);
    return rectangle;
  }

  public CopyableFormat AddOval(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    CopyableFormat oval = new CopyableFormat(this);
    oval.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(oval);
    return oval;
  }

  public StyleProperties2 AddLine(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    StyleProperties2 line = new StyleProperties2(this);
    line.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(line);
    return line;
  }

  public ExpressionRecord AddArc(int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    ExpressionRecord arc = new ExpressionRecord(this);
    arc.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
    this.AddItem(arc);
    return arc;
  }

  /// <summary>
  /// Only Line and Picture are built here; any other kind returns null without adding anything. The
  /// shape ends up free-floating at the given pixel rectangle.
  /// </summary>
  public DrawingShape AddShapeFromData(NodeKind kind, int top, int left, int height, int width, byte[] data, bool useImageSize)
  {
    DrawingShape shape = (DrawingShape) null;
    if (kind == NodeKind.Line)
    {
      shape = new StyleProperties2(this);
      this.AddItem(shape);
    }
    else if (kind == NodeKind.Picture)
    {
      PictureShape picture = new PictureShape(this);
      shape = picture;
      // Without bytes the picture is appended with no image; with bytes, AddItem streams them
      // through the writer and the returned size is kept via SetItemCount.
      if (data == null)
      {
        this.AddItem(shape);
      }
      else
      {
        MemoryStream stream = new MemoryStream(data);
        picture.SetItemCount(this.AddItem(picture, (Stream) stream));
        stream.Close();
        ObjectStream image = picture.LastItem;
        // When requested, the size of the image just stored (LastItem) replaces the width and
        // height arguments.
        if (useImageSize)
        {
          width = image.aqnl();
          height = image.aqnm();
        }
      }
      this.worksheet.lpi().awwn(picture);
    }
    if (shape == null)
      return shape;
    // The mode is set to FreeFloating first so the following frn/fry/frp/frz calls are read as
    // top, left, width and height.
    shape.Commands.awye().frn(CellKind7.FreeFloating);
    shape.Commands.awye().frn(top);
    shape.Commands.awye().fry(left);
    shape.Commands.awye().frp(width);
    shape.Commands.awye().frz(height);
    return shape;
  }

  /// <summary>
  /// Two-cell anchored factory: builds the shape for the kind, appends it, and writes start and end
  /// anchors from pixel offsets. Kinds with no case (for example Group, Custom or Chart) return
  /// null and add nothing. This overload, unlike the pixel ones, registers text boxes, pictures,
  /// check boxes and OLE objects in the worksheet lists.
  /// </summary>
  internal DrawingShape CreateShape(
    NodeKind kind,
    CellKind7 placement,
    int startRow,
    int startRowOffset,
    int startColumn,
    int startColumnOffset,
    int endRow,
    int endRowOffset,
    int endColumn,
    int endColumnOffset,
    byte[] data)
  {
    DrawingShape shape = (DrawingShape) null;
    switch (kind)
    {
      case NodeKind.Line:
        shape = new StyleProperties2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Rectangle:
        shape = new ConnectorShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Oval:
        shape = new CopyableFormat(this);
        this.AddItem(shape);
        break;
      case NodeKind.Arc:
        shape = new ExpressionRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.TextBox:
        shape = new ArrowShape8(this);
        this.AddItem(shape);
        this.Worksheet.lpm().adgo((ArrowShape8) shape);
        break;
      case NodeKind.Button:
        shape = new LegendRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Picture:
        PictureShape picture = new PictureShape(this);
        shape = picture;
        if (data == null)
        {
          this.AddItem(shape);
        }
        else
        {
          MemoryStream pictureStream = new MemoryStream(data);
          picture.SetItemCount(this.AddItem(picture, (Stream) pictureStream));
          pictureStream.Close();
        }
        this.worksheet.lpi().awwn(picture);
        break;
      case NodeKind.CheckBox:
        shape = new StateTracker(this);
        this.AddItem(shape);
        this.Worksheet.lpn().wcv((StateTracker) shape);
        break;
      case NodeKind.OptionButton:
        shape = new ColorRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Label:
        shape = new CommentShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Spinner:
        shape = new AxisTitleRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.ScrollBar:
        shape = new EllipseShape2(this);
        this.AddItem(shape);
        break;
      case NodeKind.ListBox:
        shape = new ColumnWidthHost(this);
        this.AddItem(shape);
        break;
      case NodeKind.GroupBox:
        shape = new FlagNode(this);
        this.AddItem(shape);
        break;
      case NodeKind.ComboBox:
        shape = new CellRecord(this);
        this.AddItem(shape);
        break;
      // OLE objects require data: a null array makes the MemoryStream constructor throw
      // ArgumentNullException after nothing has been appended.
      case NodeKind.OleObject:
        CacheItem oleObject = new CacheItem(this);
        shape = oleObject;
        MemoryStream oleStream = new MemoryStream(data);
        oleObject.akar(this.AddItem(oleObject, (Stream) oleStream));
        oleStream.Close();
        this.worksheet.lpo().aokl(oleObject);
        break;
      case NodeKind.OfficeArt:
        shape = new GridItem(this);
        this.AddItem(shape);
        break;
    }
    if (shape == null)
      return shape;
    // The mode is forced to MoveAndSize while both corners are written, and only at the end is the
    // caller's placement applied.
    shape.Commands.awye().frn(CellKind7.MoveAndSize);
    // Each pixel offset is scaled by its cell's size and clamped to one full cell: a 25-pixel
    // offset in a 20-pixel row gives 1.25 × fra, stored as fra.
    int size = this.Worksheet.loi().agri(startRow);
    startRowOffset = (int) (startRowOffset * UnitScale.fra / size + 0.5);
    if (startRowOffset > UnitScale.fra)
      startRowOffset = (int) UnitScale.fra;
    size = this.Worksheet.loi().agrl(startColumn);
    startColumnOffset = (int) (startColumnOffset * UnitScale.fqz / size + 0.5);
    if (startColumnOffset > UnitScale.fqz)
      startColumnOffset = (int) UnitScale.fqz;
    shape.Commands.awye().frw(startColumn);
    shape.Commands.awye().fry(startColumnOffset);
    shape.Commands.awye().frt(startRow);
    shape.Commands.awye().frn(startRowOffset);
    // The end corner uses the same conversion against the end row's and end column's sizes.
    size = this.Worksheet.loi().agri(endRow);
    endRowOffset = (int) (endRowOffset * UnitScale.fra / size + 0.5);
    if (endRowOffset > UnitScale.fra)
      endRowOffset = (int) UnitScale.fra;
    size = this.Worksheet.loi().agrl(endColumn);
    endColumnOffset = (int) (endColumnOffset * UnitScale.fqz / size + 0.5);
    if (endColumnOffset > UnitScale.fqz)
      endColumnOffset = (int) UnitScale.fqz;
    shape.Commands.awye().fru(endColumn);
    shape.Commands.awye().frp(endColumnOffset);
    shape.Commands.awye().frx(endRow);
    shape.Commands.awye().frz(endRowOffset);
    shape.SetMode(placement);
    return shape;
  }

  /// <summary>
  /// Pixel-positioned factory that also accepts raw bytes for pictures and OLE objects. It supports
  /// Group and Custom but never registers shapes in worksheet side lists; unknown kinds return
  /// null.
  /// </summary>
  public DrawingShape CreateShape(NodeKind kind, CellKind7 placement, int left, int top, int width, int height, byte[] data)
  {
    DrawingShape shape = (DrawingShape) null;
    switch (kind)
    {
      case NodeKind.Group:
        shape = new Folder2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Line:
        shape = new StyleProperties2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Rectangle:
        shape = new ConnectorShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Oval:
        shape = new CopyableFormat(this);
        this.AddItem(shape);
        break;
      case NodeKind.Arc:
        shape = new ExpressionRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.TextBox:
        shape = new ArrowShape8(this);
        this.AddItem(shape);
        break;
      case NodeKind.Button:
        shape = new LegendRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Picture:
        PictureShape picture = new PictureShape(this);
        shape = picture;
        if (data == null)
        {
          this.AddItem(shape);
        }
        else
        {
          MemoryStream pictureStream = new MemoryStream(data);
          picture.SetItemCount(this.AddItem(picture, (Stream) pictureStream));
          pictureStream.Close();
        }
        break;
      case NodeKind.CheckBox:
        shape = new StateTracker(this);
        this.AddItem(shape);
        break;
      case NodeKind.OptionButton:
        shape = new ColorRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Label:
        shape = new CommentShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Spinner:
        shape = new AxisTitleRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.ScrollBar:
        shape = new EllipseShape2(this);
        this.AddItem(shape);
        break;
      case NodeKind.ListBox:
        shape = new ColumnWidthHost(this);
        this.AddItem(shape);
        break;
      case NodeKind.GroupBox:
        shape = new FlagNode(this);
        this.AddItem(shape);
        break;
      case NodeKind.ComboBox:
        shape = new CellRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.OleObject:
        CacheItem oleObject = new CacheItem(this);
        shape = oleObject;
        MemoryStream oleStream = new MemoryStream(data);
        oleObject.akar(this.AddItem(shape, (Stream) oleStream));
        oleStream.Close();
        break;
      // Custom shapes are generic DrawingShape instances whose third argument is this list.
      case NodeKind.Custom:
        shape = new DrawingShape(this, NodeKind.Custom, (object) this);
        this.AddItem(shape);
        break;
    }
    if (shape == null)
      return (DrawingShape) null;
    // As in the anchored overload, MoveAndSize is set while the rectangle is written and the
    // requested placement is applied last.
    shape.Commands.awye().frn(CellKind7.MoveAndSize);
    shape.Commands.awye().fry(left);
    shape.Commands.awye().frn(top);
    shape.Commands.awye().frp(width);
    shape.Commands.awye().frz(height);
    shape.SetMode(placement);
    return shape;
  }

  /// <summary>
  /// Same as the overload above but without data: pictures are added empty and OleObject has no
  /// case, so it returns null.
  /// </summary>
  public DrawingShape CreateShape(NodeKind kind, CellKind7 placement, int left, int top, int width, int height)
  {
    DrawingShape shape = (DrawingShape) null;
    switch (kind)
    {
      case NodeKind.Group:
        shape = new Folder2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Line:
        shape = new StyleProperties2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Rectangle:
        shape = new ConnectorShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Oval:
        shape = new CopyableFormat(this);
        this.AddItem(shape);
        break;
      case NodeKind.Arc:
        shape = new ExpressionRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.TextBox:
        shape = new ArrowShape8(this);
        this.AddItem(shape);
        break;
      case NodeKind.Button:
        shape = new LegendRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Picture:
        shape = new PictureShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.CheckBox:
        shape = new StateTracker(this);
        this.AddItem(shape);
        break;
      case NodeKind.OptionButton:
        shape = new ColorRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Label:
        shape = new CommentShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Spinner:
        shape = new AxisTitleRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.ScrollBar:
        shape = new EllipseShape2(this);
        this.AddItem(shape);
        break;
      case NodeKind.ListBox:
        shape = new ColumnWidthHost(this);
        this.AddItem(shape);
        break;
      case NodeKind.GroupBox:
        shape = new FlagNode(this);
        this.AddItem(shape);
        break;
      case NodeKind.ComboBox:
        shape = new CellRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Custom:
        shape = new DrawingShape(this, NodeKind.Custom, (object) this);
        this.AddItem(shape);
        break;
    }
    if (shape == null)
      return (DrawingShape) null;
    shape.Commands.awye().frn(CellKind7.MoveAndSize);
    shape.Commands.awye().fry(left);
    shape.Commands.awye().frn(top);
    shape.Commands.awye().frp(width);
    shape.Commands.awye().frz(height);
    shape.SetMode(placement);
    return shape;
  }

  /// <summary>
  /// Dispatches cell-anchored creation to the typed Add methods, inheriting their chart refusals
  /// (check box, spinner and scroll bar return null on charts). Every kind without a case,
  /// including Picture, Group, Custom and OfficeArt, becomes a plain GridItem.
  /// </summary>
  public DrawingShape AddShape(NodeKind kind, int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    switch (kind)
    {
      case NodeKind.Line:
        return this.AddLine(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.Rectangle:
        return this.AddRectangle(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.Oval:
        return this.AddOval(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.Arc:
        return this.AddArc(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.TextBox:
        return this.AddTextBox(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.Button:
        return this.AddButton(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.CheckBox:
        return this.AddCheckBox(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.OptionButton:
        return this.AddOptionButton(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.Label:
        return this.AddLabel(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.Spinner:
        return this.AddSpinner(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.ScrollBar:
        return this.AddScrollBar(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.ListBox:
        return this.AddListBox(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.GroupBox:
        return this.AddGroupBox(row, rowOffset, column, columnOffset, height, width);
      case NodeKind.ComboBox:
        return this.AddComboBox(row, rowOffset, column, columnOffset, height, width);
      default:
        GridItem item = new GridItem(this);
        item.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
        this.AddItem(item);
        return item;
    }
  }

  /// <summary>
  /// Rectangle, Ellipse and Arc use their dedicated shape classes; any other format, RoundRectangle
  /// included, becomes a GridItem carrying the format.
  /// </summary>
  public DrawingShape AddAutoShape(FormatCode format, int row, int rowOffset, int column, int columnOffset, int height, int width)
  {
    switch (format)
    {
      case FormatCode.Rectangle:
        return this.AddRectangle(row, rowOffset, column, columnOffset, height, width);
      case FormatCode.Ellipse:
        return this.AddOval(row, rowOffset, column, columnOffset, height, width);
      case FormatCode.Arc:
        return this.AddArc(row, rowOffset, column, columnOffset, height, width);
      default:
        GridItem item = new GridItem(this, format);
        item.ApplyLayout(row, rowOffset, column, columnOffset, height, width);
        this.AddItem(item);
        return item;
    }
  }

  /// <summary>
  /// Same class choice as AddAutoShape, but the shape gets both corners through ApplyGeometry
  /// before it is appended.
  /// </summary>
  internal DrawingShape CreateAutoShape(
    FormatCode format,
    int startRow,
    int startRowOffset,
    int startColumn,
    int startColumnOffset,
    int endRow,
    int endRowOffset,
    int endColumn,
    int endColumnOffset)
  {
    DrawingShape shape;
    switch (format)
    {
      case FormatCode.Rectangle:
        shape = new ConnectorShape(this);
        break;
      case FormatCode.Ellipse:
        shape = new CopyableFormat(this);
        break;
      case FormatCode.Arc:
        shape = new ExpressionRecord(this);
        break;
      default:
        shape = new GridItem(this, format);
        break;
    }
    shape.ApplyGeometry(startRow, startRowOffset, startColumn, startColumnOffset, endRow, endRowOffset, endColumn, endColumnOffset);
    this.AddItem(shape);
    return shape;
  }

  /// <summary>
  /// Raw pixel bounds variant of CreateAutoShape; bounds are set before AddItem.
  /// </summary>
  internal DrawingShape CreateAutoShape(FormatCode format, int left, int top, int width, int height)
  {
    DrawingShape shape;
    switch (format)
    {
      case FormatCode.Rectangle:
        shape = new ConnectorShape(this);
        break;
      case FormatCode.Ellipse:
        shape = new CopyableFormat(this);
        break;
      case FormatCode.Arc:
        shape = new ExpressionRecord(this);
        break;
      default:
        shape = new GridItem(this, format);
        break;
    }
    shape.SetRawBounds(left, top, width, height);
    this.AddItem(shape);
    return shape;
  }

  /// <summary>
  /// Chart-only; returns null on worksheets. Bounds go through SetClampedBounds before the shape is
  /// appended.
  /// </summary>
  public DrawingShape AddChartAutoShape(FormatCode format, int top, int left, int height, int width)
  {
    if (!this.IsChart)
      return (DrawingShape) null;
    DrawingShape shape;
    switch (format)
    {
      case FormatCode.Rectangle:
        shape = new ConnectorShape(this);
        break;
      case FormatCode.Ellipse:
        shape = new CopyableFormat(this);
        break;
      case FormatCode.Arc:
        shape = new ExpressionRecord(this);
        break;
      default:
        shape = new GridItem(this, format);
        break;
    }
    shape.SetClampedBounds(left, top, width, height);
    this.AddItem(shape);
    return shape;
  }

  /// <summary>
  /// Worksheet-only picture spanning a cell range. The range is checked by NameValidator.bbka
  /// before the shape exists; the image is streamed in, then placed over the rows and columns and
  /// registered in the lpi list.
  /// </summary>
  public PictureShape AddPicture(int topRow, int leftColumn, int bottomRow, int rightColumn, Stream stream)
  {
    if (this.IsChart)
      return (PictureShape) null;
    NameValidator.bbka(topRow, leftColumn, bottomRow, rightColumn);
    PictureShape picture = new PictureShape(this);
    picture.SetItemCount(this.AddItem(picture, stream));
    picture.SetPlacement(topRow, leftColumn, bottomRow, rightColumn);
    this.worksheet.lpi().awwn(picture);
    return picture;
  }

  /// <summary>
  /// Size is a percentage of the image's own size, rounded: a 640-pixel-wide image at widthScale 50
  /// gives width 320. Zero or negative scales throw FormulaException with InvalidArgument before
  /// anything is created.
  /// </summary>
  public PictureShape AddPicture(int row, int column, Stream stream, int widthScale, int heightScale)
  {
    if (widthScale <= 0 || heightScale <= 0)
      throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
    NameValidator.bbjy(row, column);
    PictureShape picture = new PictureShape(this);
    picture.SetItemCount(this.AddItem(picture, stream));
    ObjectStream image = picture.LastItem;
    int width = (int) (image.aqnl() * widthScale / 100f + 0.5);
    int height = (int) (image.aqnm() * heightScale / 100f + 0.5);
    picture.ApplyLayout(row, 0, column, 0, height, width);
    this.worksheet.lpi().awwn(picture);
    return picture;
  }

  /// <summary>
  /// Adds a picture with no image bytes, only a description, anchored at the top-left of the given
  /// cell.
  /// </summary>
  public PictureShape AddPicture(int row, int column, int height, int width, string description)
  {
    PictureShape picture = new PictureShape(this);
    this.AddItem(picture);
    picture.SetDescription(description);
    picture.ApplyLayout(row, 0, column, 0, height, width);
    this.worksheet.lpi().awwn(picture);
    return picture;
  }

  public CacheItem AddOleObject(int row, int column, int height, int width, string description)
  {
    CacheItem oleObject = new CacheItem(this);
    this.AddItem(oleObject);
    oleObject.akav(description);
    oleObject.ApplyLayout(row, 0, column, 0, height, width);
    this.worksheet.lpo().aokl(oleObject);
    return oleObject;
  }

  /// <summary>
  /// The scaled pixel size is converted to chart units (0–4000 across the chart frame) and clipped
  /// to the frame. With a 800-pixel-wide chart, 200 pixels become 1000 units; at left 3500 the
  /// width is cut to 500.
  /// </summary>
  public PictureShape AddChartPicture(int top, int left, Stream stream, int widthScale, int heightScale)
  {
    if (!this.IsChart)
      return (PictureShape) null;
    if (widthScale <= 0 || heightScale <= 0)
      throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    PictureShape picture = new PictureShape(this);
    picture.SetItemCount(this.AddItem(picture, stream));
    ObjectStream image = picture.LastItem;
    int width = (int) (image.aqnl() * widthScale / 100f + 0.5);
    int height = (int) (image.aqnm() * heightScale / 100f + 0.5);
    WorkbookContext2 chart = (WorkbookContext2) this.parent;
    width = (int) (width * 4000f / chart.roy().ComputeWidthPixels() + 0.5);
    height = (int) (height * 4000f / chart.roy().ComputeHeightPixels() + 0.5);
    if (width + left > 4000)
      width = 4000 - left;
    if (height + top > 4000)
      height = 4000 - top;
    picture.SetClampedBounds(left, top, width, height);
    return picture;
  }

  /// <summary>
  /// Worksheet-only OLE object. The bytes are streamed and the layout applied only when data is
  /// present; in both cases the workbook counter read by tck() is incremented through tcl and the
  /// new value is stored on the object before it joins the lpo list.
  /// </summary>
  public CacheItem AddOleObject(int row, int rowOffset, int column, int columnOffset, int height, int width, byte[] data)
  {
    if (this.IsChart)
      return (CacheItem) null;
    NameValidator.bbjy(row, column);
    CacheItem oleObject = new CacheItem(this);
    if (data != null)
    {
      MemoryStream stream = new MemoryStream(data);
      oleObject.akar(this.AddItem(oleObject, (Stream) stream));
      oleObject.Commands.awye().frn(CellKind7.Move);
      oleObject.ApplyLayout(row, 0, column, 0, height, width);
      stream.Close();
    }
    Workbook2 book = this.Workbook;
    book.tcl(book.tck() + 1);
    oleObject.akat(this.Workbook.tck());
    this.worksheet.lpo().aokl(oleObject);
    return oleObject;
  }

  /// <summary>
  /// Group-tagged shapes and notes are ignored; everything else goes through RemoveShape with its
  /// side-list cleanup.
  /// </summary>
  public void Remove(DrawingShape shape)
  {
    if (shape.IsTagDefault)
      return;
    if (shape.GetAlignment() == NodeKind.Note)
      return;
    this.RemoveShape(shape);
  }

  /// <summary>
  /// Copying a row range onto itself in the same list does nothing; otherwise the worksheet's loh
  /// and lpe collections copy their own row data from the source worksheet.
  /// </summary>
  internal void CopyRowData(ItemList2 source, int sourceRow, int destRow, int count)
  {
    new RenderState(false);
    if (sourceRow == destRow && source == this)
      return;
    this.Worksheet.loh().oeq(source.Worksheet.loh(), sourceRow, destRow, count);
    this.Worksheet.lpe().amnx(source.Worksheet.lpe(), sourceRow, destRow, count);
  }

  /// <summary>
  /// Copies shapes lying within count rows starting at sourceRow to the rows starting at destRow,
  /// shifting their row anchors by destRow - sourceRow. Zero-sized, group-tagged and free-floating
  /// shapes are skipped, and notes are copied as cell content rather than as shapes.
  /// </summary>
  internal void CopyRowShapes(ItemList2 source, int sourceRow, int destRow, int count)
  {
    RenderState state = new RenderState(false);
    if (sourceRow == destRow && source == this)
      return;
    int firstRow = sourceRow;
    int lastRow = sourceRow + count - 1;
    int offset = destRow - sourceRow;
    int total = source.Count;
    for (int index = 0; index < total; ++index)
    {
      DrawingShape shape = source[index];
      if (shape.ComputeWidthPixels() < double.Epsilon || shape.ComputeHeightPixels() < double.Epsilon || shape.IsTagDefault)
        continue;
      if (shape.GetAlignment() == NodeKind.Note)
      {
        File2 note = (File2) shape;
        CellValue4 content = note.GetContent();
        // Only notes whose row falls within sourceRow..sourceRow+count-1 are copied; the target
        // cell keeps the column and moves by the same row offset, and it takes the note's pixel
        // size.
        if (content.tju() >= sourceRow && content.tju() < sourceRow + count)
        {
          int cell = this.Worksheet.loh().oer(destRow + content.tju() - sourceRow, content.tjw());
          CellValue4 target = this.Worksheet.loh().oeq(cell);
          target.tjo(content);
          target.tjt().ApplyWidthPixels(note.ComputeWidthPixels());
          target.tjt().ApplyHeightPixels(note.ComputeHeightPixels());
        }
        continue;
      }
      if (shape.GetMode() == CellKind7.FreeFloating)
        continue;
      int startRow = shape.GetStartX();
      int endRow = shape.GetSpanX();
      // A start offset equal to fra means the shape begins at the bottom edge of its start row, so
      // its first visible row is the next one; an end offset of 0 means the last visible row is
      // the one before endRow.
      int first = shape.GetStartY() == UnitScale.fra ? startRow + 1 : startRow;
      int last = shape.GetSpanY() == 0 ? endRow - 1 : endRow;
      // A shape is kept when it extends at most one row beyond the band. For rows 5..7, a shape
      // whose first row is 4 is copied and one starting at 3 is not.
      if (first < firstRow && firstRow - first != 1)
        continue;
      if (last > lastRow && last - lastRow != 1)
        continue;
      DrawingShape copy = this.CopyShape(shape, (Folder2) null, state);
      // Move shapes only have their start row moved; MoveAndSize shapes move both start and end
      // rows so their height is kept.
      switch (copy.GetMode())
      {
        case CellKind7.Move:
          copy.Commands.awye().frt(startRow + offset);
          break;
        case CellKind7.MoveAndSize:
          copy.Commands.awye().frt(startRow + offset);
          copy.Commands.awye().frx(endRow + offset);
          break;
      }
    }
  }

  /// <summary>
  /// Copies every shape that lies wholly inside sourceRange, offsetting it by the difference
  /// between the two ranges. The source is switched to MoveAndSize so both corners can be read, and
  /// its own mode is restored after each shape.
  /// </summary>
  internal void CopyRange(ItemList2 source, CellBounds sourceRange, CellBounds destRange, RenderState state)
  {
    int count = source.Count;
    for (int index = 0; index < count; ++index)
    {
      DrawingShape shape = source[index];
      if (shape.IsTagDefault || shape.GetAlignment() == NodeKind.Note)
        continue;
      CellKind7 mode = shape.GetMode();
      shape.SetMode(CellKind7.MoveAndSize);
      // As in CopyRowShapes, a start offset at the full cell size moves the first column or row
      // forward by one and a zero end offset moves the last one back by one.
      int firstColumn = shape.GetEndY() == UnitScale.fqz ? shape.GetEndX() + 1 : shape.GetEndX();
      int lastColumn = shape.GetTopPixels() == 0 ? shape.GetLeftPixels() - 1 : shape.GetLeftPixels();
      int firstRow = shape.GetStartY() == UnitScale.fra ? shape.GetStartX() + 1 : shape.GetStartX();
      int lastRow = shape.GetSpanY() == 0 ? shape.GetSpanX() - 1 : shape.GetSpanX();
      int rowOffset = destRange.Left - sourceRange.Left;
      int columnOffset = destRange.aees - sourceRange.aees;
      // Containment uses aees and Bottom for columns and Left and aeer for rows, the same pairs
      // used to compute the two offsets.
      if (firstColumn >= sourceRange.aees && lastColumn <= sourceRange.Bottom && firstRow >= sourceRange.Left && lastRow <= sourceRange.aeer)
      {
        // Copying happens in Move mode so only the start anchor has to be shifted; the copy then
        // gets the source's original mode.
        shape.SetMode(CellKind7.Move);
        DrawingShape copy = this.CopyShape(shape, (Folder2) null, state);
        UnitScale rowAnchor = copy.Commands.awye();
        rowAnchor.frt(rowAnchor.frs() + rowOffset);
        UnitScale columnAnchor = copy.Commands.awye();
        columnAnchor.frw(columnAnchor.frv() + columnOffset);
        copy.SetMode(mode);
      }
      shape.SetMode(mode);
    }
  }

  /// <summary>
  /// Copies every shape except group-tagged and Custom ones. Custom shapes are re-created only when
  /// both lists share a workbook and chart-ness and this list was empty beforehand.
  /// </summary>
  internal void CopyFrom(ItemList2 source, RenderState state)
  {
    int count = this.Count;
    foreach (DrawingShape shape in (CollectionBase) source)
    {
      if (shape.IsTagDefault || shape.GetAlignment() == NodeKind.Custom)
        continue;
      this.CopyShape(shape, (Folder2) null, state);
    }
    if (this.workbook != source.workbook || this.IsChart != source.IsChart || count != 0)
      return;
    // The extra item list is shared by reference, not duplicated.
    this.extraItems = source.extraItems;
    foreach (DrawingShape shape in (CollectionBase) source)
    {
      // Custom shapes are re-created only when they have an Anchor whose anlm is false; the three
      // anchor fields are copied into a new LinkInfo.
      if (shape.GetAlignment() != NodeKind.Custom || shape.Anchor == null || shape.Anchor.anlm)
        continue;
      // Locked shapes become a pixel-positioned Custom shape in Move mode; unlocked ones go
      // through AddShape, whose default case makes a GridItem at cell 0,0.
      DrawingShape link = !shape.IsLocked
        ? this.AddShape(NodeKind.Custom, 0, 0, 0, 0, 0, 0)
        : this.CreateShape(NodeKind.Custom, CellKind7.Move, 0, 0, 0, 0);
      link.Anchor = new LinkInfo();
      link.Anchor.anlh = shape.Anchor.anlh;
      link.Anchor.anlj = shape.Anchor.anlj;
      link.Anchor.anlk = shape.Anchor.anlk;
    }
  }

  /// <summary>
  /// Creates a copy of the source in this list: it picks the matching shape class, copies the state
  /// with the given RenderState, appends the copy and registers it in the side lists of the
  /// worksheet at index lpq() of the workbook. The copy is returned and, when a group is given,
  /// attached to it.
  /// </summary>
  internal DrawingShape CopyShape(DrawingShape source, Folder2 group, RenderState state)
  {
    DrawingShape copy = (DrawingShape) null;
    switch (source.GetAlignment())
    {
      // The group copy is appended before its children so it precedes them in the list; each child
      // is copied recursively with the new group as parent, and a group without children is
      // cleared.
      case NodeKind.Group:
        Folder2 sourceGroup = (Folder2) source;
        Folder2 groupCopy = new Folder2(this);
        copy = groupCopy;
        groupCopy.CopyFrom(sourceGroup, state);
        this.AddItem(groupCopy);
        DrawingShape[] children = sourceGroup.ToArray();
        if (children == null || children.Length == 0)
        {
          groupCopy.Clear();
          break;
        }
        foreach (DrawingShape child in children)
          this.CopyShape(child, groupCopy, state);
        break;
      case NodeKind.Line:
        StyleProperties2 line = new StyleProperties2(this);
        copy = line;
        line.CopyFrom((StyleProperties2) source, state);
        this.AddItem(line);
        break;
      case NodeKind.Rectangle:
        ConnectorShape rectangle = new ConnectorShape(this);
        copy = rectangle;
        rectangle.qie((ConnectorShape) source, state);
        this.AddItem(rectangle);
        break;
      case NodeKind.Oval:
        CopyableFormat oval = new CopyableFormat(this);
        copy = oval;
        oval.CopyFrom((CopyableFormat) source, state);
        this.AddItem(oval);
        break;
      case NodeKind.Arc:
        ExpressionRecord arc = new ExpressionRecord(this);
        copy = arc;
        arc.jug((ExpressionRecord) source, state);
        this.AddItem(arc);
        break;
      // Charts are rebuilt as a new WorkbookContext2 on this worksheet; its roy() frame is what
      // enters this list.
      case NodeKind.Chart:
        WorkbookContext2 chart = new WorkbookContext2(this.worksheet);
        chart.roy().MergeFrom((BaseRecord) source, state);
        copy = chart.roy();
        this.AddItem(chart.roy());
        if (!this.IsChart)
          this.workbook.tdj(this.worksheet.lpq()).lpe().amnx(chart);
        break;
      case NodeKind.TextBox:
        ArrowShape8 textBox = new ArrowShape8(this);
        copy = textBox;
        textBox.afpx((ArrowShape8) source, state);
        this.AddItem(textBox);
        if (!this.IsChart)
          this.workbook.tdj(this.worksheet.lpq()).lpm().adgo(textBox);
        break;
      case NodeKind.Button:
        LegendRecord button = new LegendRecord(this);
        copy = button;
        button.lus((LegendRecord) source, state);
        this.AddItem(button);
        break;
      case NodeKind.Picture:
        PictureShape picture = new PictureShape(this);
        copy = picture;
        picture.CopyStateFrom((PictureShape) source, state);
        this.AddItem(picture);
        if (!this.IsChart)
          this.workbook.tdj(this.worksheet.lpq()).lpi().awwn(picture);
        break;
      case NodeKind.Polygon:
        ChartTitleRecord polygon = new ChartTitleRecord(this);
        copy = polygon;
        polygon.CopyFrom(source, state);
        this.AddItem(polygon);
        break;
      // Check boxes are registered with lpn even when this list belongs to a chart, unlike text
      // boxes, pictures, charts, OLE objects and notes.
      case NodeKind.CheckBox:
        StateTracker checkBox = new StateTracker(this);
        copy = checkBox;
        checkBox.CopyFrom((StateTracker) source, state);
        this.AddItem(checkBox);
        this.workbook.tdj(this.worksheet.lpq()).lpn().wcv(checkBox);
        break;
      case NodeKind.OptionButton:
        ColorRecord optionButton = new ColorRecord(this);
        copy = optionButton;
        optionButton.aokh((ColorRecord) source, state);
        this.AddItem(optionButton);
        break;
      case NodeKind.Label:
        CommentShape label = new CommentShape(this);
        copy = label;
        label.fyj((CommentShape) source, state);
        this.AddItem(label);
        break;
      case NodeKind.Spinner:
        AxisTitleRecord spinner = new AxisTitleRecord(this);
        copy = spinner;
        spinner.zvw((AxisTitleRecord) source, state);
        this.AddItem(spinner);
        break;
      case NodeKind.ScrollBar:
        EllipseShape2 scrollBar = new EllipseShape2(this);
        copy = scrollBar;
        scrollBar.tgk((EllipseShape2) source, state);
        this.AddItem(scrollBar);
        break;
      case NodeKind.ListBox:
        ColumnWidthHost listBox = new ColumnWidthHost(this);
        copy = listBox;
        listBox.akcc((ColumnWidthHost) source, state);
        this.AddItem(listBox);
        break;
      case NodeKind.GroupBox:
        FlagNode groupBox = new FlagNode(this);
        copy = groupBox;
        groupBox.adke((FlagNode) source, state);
        this.AddItem(groupBox);
        break;
      case NodeKind.ComboBox:
        CellRecord comboBox = new CellRecord(this);
        copy = comboBox;
        comboBox.adkp((CellRecord) source, state);
        this.AddItem(comboBox);
        break;
      case NodeKind.OleObject:
        CacheItem oleObject = new CacheItem(this);
        copy = oleObject;
        oleObject.akat((CacheItem) source, state);
        this.AddItem(oleObject);
        if (!this.IsChart)
          this.workbook.tdj(this.worksheet.lpq()).lpo().aokl(oleObject);
        break;
      case NodeKind.Note:
        CellValue4 content = ((File2) source).GetContent();
        // The note's row is cast to ushort and its column to byte, so only the low 16 and 8 bits
        // of the source coordinates are kept for the new cell.
        CellValue4 cell = new CellValue4(this.Worksheet.loh(), (int) (ushort) content.tju(), (int) (byte) content.tjw());
        cell.tjt().CopyFrom((File2) source, state);
        copy = cell.tjt();
        this.AddItem(cell.tjt());
        if (!this.IsChart)
          this.workbook.tdj(this.worksheet.lpq()).loh().oeq(cell);
        break;
      case NodeKind.OfficeArt:
        GridItem item = new GridItem(this);
        copy = item;
        item.InitializeFrom((GridItem) source, state);
        this.AddItem(item);
        break;
      default:
        copy = new DrawingShape(this, source.GetAlignment(), (object) this);
        copy.CopyFrom(source, state);
        this.AddItem(copy);
        break;
    }
    // When copying from another workbook (source.Options differs), the copy's Handler.wbt is
    // cleared unless state.acak is set.
    if (!object.ReferenceEquals(this.Workbook, source.Options) && copy.Handler != null && !state.acak)
      copy.Handler.wbt = null;
    // With acak set in a cross-workbook copy the source id is kept, and lastShapeId is raised so
    // later AddItem calls do not hand out that id again.
    if (!object.ReferenceEquals(this.Workbook, source.Options) && state.acak && source.Code != copy.Code)
    {
      copy.Code = source.Code;
      if (this.lastShapeId < copy.Code)
        this.lastShapeId = copy.Code;
    }
    if (group != null)
      group.AddChild(copy);
    return copy;
  }

  /// <summary>
  /// Wraps the given shapes in a new group sized to their combined bounding box and rescales each
  /// child to 0–4000 of the group. Returns null for dialog lists and throws InvalidOperation for
  /// shapes from another list, shapes that are already groups (IsDefault), or shapes whose
  /// Handler.wcf() is true.
  /// </summary>
  public Folder2 Group(DrawingShape[] shapes)
  {
    if (this.IsDialog)
      return (Folder2) null;
    Folder2 group = new Folder2(this);
    this.AddItem(group);
    int[][] bounds = new int[shapes.Length][];
    int left = 0;
    int top = 0;
    int right = 0;
    int bottom = 0;
    for (int index = 0; index < shapes.Length; ++index)
    {
      DrawingShape shape = shapes[index];
      if (shape.Owner != this)
        throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
      if (shape.IsDefault)
        throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
      if (shape.Handler.wcf())
        throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
      shape.Commands.awyf().aomx(true);
      int start = 0;
      int end = 0;
      // Each shape's box holds left, top, width and height in worksheet units, converted according
      // to its placement mode.
      int[] box = new int[4];
      if (!this.IsChart)
      {
        switch (shape.GetMode())
        {
          case CellKind7.FreeFloating:
            box[0] = shape.Commands.awye().frx();
            box[1] = shape.Commands.awye().fru();
            box[2] = shape.Commands.awye().frw();
            box[3] = shape.Commands.awye().frz();
            break;
          // For Move shapes, the left and top are measured from the sheet origin to the start cell
          // and offset; the width and height are taken as stored.
          case CellKind7.Move:
            start = shape.Commands.awye().frv();
            end = shape.Commands.awye().frx();
            box[0] = shape.ComputeRangeWidth(0, 0, start, end);
            start = shape.Commands.awye().frs();
            end = shape.Commands.awye().fru();
            box[1] = shape.MeasureRange(0, 0, start, end);
            box[2] = shape.Commands.awye().frw();
            box[3] = shape.Commands.awye().frz();
            break;
          // For MoveAndSize shapes both the position and the size are measured across cells:
          // origin to start for left/top, start to end for width/height.
          case CellKind7.MoveAndSize:
            int startCell = shape.Commands.awye().frv();
            int startOffset = shape.Commands.awye().frx();
            box[0] = shape.ComputeRangeWidth(0, 0, startCell, startOffset);
            start = shape.Commands.awye().frt();
            end = shape.Commands.awye().frw();
            box[2] = shape.ComputeRangeWidth(startCell, startOffset, start, end);
            startCell = shape.Commands.awye().frs();
            startOffset = shape.Commands.awye().fru();
            box[1] = shape.MeasureRange(0, 0, startCell, startOffset);
            start = shape.Commands.awye().fry();
            end = shape.Commands.awye().frz();
            box[3] = shape.MeasureRange(startCell, startOffset, start, end);
            break;
        }
      }
      else
      {
        // On charts the first shape's mode decides how every box is read; Move boxes convert pixel
        // sizes to 0–4000 chart units against the chart frame.
        switch (shapes[0].GetMode())
        {
          case CellKind7.Move:
            box[0] = shape.Commands.awye().frx();
            box[1] = shape.Commands.awye().fru();
            WorkbookContext2 chart = (WorkbookContext2) shape.Owner.Parent;
            box[2] = (int) (shape.Commands.awye().frw() * 4000f / chart.roy().ComputeWidthPixels() + 0.5);
            box[3] = (int) (shape.Commands.awye().frz() * 4000f / chart.roy().ComputeHeightPixels() + 0.5);
            break;
          case CellKind7.MoveAndSize:
            box[0] = shape.Commands.awye().frx();
            box[1] = shape.Commands.awye().fru();
            box[2] = shape.Commands.awye().frw();
            box[3] = shape.Commands.awye().frz();
            break;
        }
      }
      bounds[index] = box;
      // The first box initialises the union; later boxes only widen it. For boxes (100,50,200,100)
      // and (250,20,100,50) the union is left 100, top 20, right 350, bottom 150.
      if (index != 0)
      {
        if (left > box[0])
          left = box[0];
        if (top > box[1])
          top = box[1];
        if (right < box[0] + box[2])
          right = box[0] + box[2];
        if (bottom < box[1] + box[3])
          bottom = box[1] + box[3];
      }
      else
      {
        left = box[0];
        top = box[1];
        right = box[2] + box[0];
        bottom = box[3] + box[1];
      }
    }
    int width = right - left;
    int height = bottom - top;
    group.Commands.awye().fry(left);
    group.Commands.awye().frn(top);
    group.Commands.awye().frp(width);
    group.Commands.awye().frz(height);
    // The group's rectangle is also stored in Metadata, which AddToGroup and AddToGroupRelative
    // read later.
    group.Metadata.adgp = left;
    group.Metadata.adgr = top;
    group.Metadata.adgq = width;
    group.Metadata.adgs = height;
    group.Commands.awye().frn(CellKind7.FreeFloating);
    if (!this.IsChart)
      group.SetMode(CellKind7.MoveAndSize);
    // Each child becomes relative to the group on a 0–4000 scale: with group left 100 and width
    // 400, a child at 200 with width 100 gets x 1000 and width 1000.
    for (int index = 0; index < shapes.Length; ++index)
    {
      int[] box = bounds[index];
      shapes[index].Commands.awye().fry((int) ((box[0] - left) * 4000f / width + 0.5));
      shapes[index].Commands.awye().frn((int) ((box[1] - top) * 4000f / height + 0.5));
      shapes[index].Commands.awye().frp((int) (box[2] * 4000f / width + 0.5));
      shapes[index].Commands.awye().frz((int) (box[3] * 4000f / height + 0.5));
      group.AddChild(shapes[index]);
    }
    return group;
  }

  /// <summary>
  /// Adds shapes to an existing group using the rectangle stored in its Metadata; each child's
  /// current left and top are made relative to the group origin and all four values rescaled to
  /// 0–4000.
  /// </summary>
  internal void AddToGroup(Folder2 group, DrawingShape[] shapes)
  {
    for (int index = 0; index < shapes.Length; ++index)
      shapes[index].Commands.awyf().aomx(true);
    int left = group.Metadata.adgp;
    int top = group.Metadata.adgr;
    int width = group.Metadata.adgq;
    int height = group.Metadata.adgs;
    for (int index = 0; index < shapes.Length; ++index)
    {
      shapes[index].Commands.awye().fry((int) ((shapes[index].Commands.awye().frx() - left) * 4000f / width + 0.5));
      shapes[index].Commands.awye().frn((int) ((shapes[index].Commands.awye().fru() - top) * 4000f / height + 0.5));
      shapes[index].Commands.awye().frp((int) (shapes[index].Commands.awye().frw() * 4000f / width + 0.5));
      shapes[index].Commands.awye().frz((int) (shapes[index].Commands.awye().frz() * 4000f / height + 0.5));
      group.AddChild(shapes[index]);
    }
  }

  /// <summary>
  /// Same rescaling as AddToGroup but without subtracting the group origin, for children whose
  /// coordinates are already relative to the group.
  /// </summary>
  internal void AddToGroupRelative(Folder2 group, DrawingShape[] shapes)
  {
    for (int index = 0; index < shapes.Length; ++index)
      shapes[index].Commands.awyf().aomx(true);
    int width = group.Metadata.adgq;
    int height = group.Metadata.adgs;
    for (int index = 0; index < shapes.Length; ++index)
    {
      shapes[index].Commands.awye().fry((int) (shapes[index].Commands.awye().frx() * 4000f / width + 0.5));
      shapes[index].Commands.awye().frn((int) (shapes[index].Commands.awye().fru() * 4000f / height + 0.5));
      shapes[index].Commands.awye().frp((int) (shapes[index].Commands.awye().frw() * 4000f / width + 0.5));
      shapes[index].Commands.awye().frz((int) (shapes[index].Commands.awye().frz() * 4000f / height + 0.5));
      group.AddChild(shapes[index]);
    }
  }

  /// <summary>
  /// Releases a group's children back to the list and deletes the group. Only shapes with IsDefault
  /// set and not group-tagged are processed; others are ignored.
  /// </summary>
  public void Ungroup(Folder2 group)
  {
    if (!group.IsDefault)
      return;
    if (group.IsTagDefault)
      return;
    DrawingShape[] children = group.ToArray();
    // On charts the 0–4000 child values map back linearly: with group left 500 and width 2000, a
    // child x of 1000 becomes 1000 chart units, and each child becomes MoveAndSize.
    if (this.IsChart)
    {
      group.SetMode(CellKind7.MoveAndSize);
      int left = group.Commands.awye().frx();
      int top = group.Commands.awye().fru();
      int width = group.Commands.awye().frw();
      int height = group.Commands.awye().frz();
      for (int index = 0; index < children.Length; ++index)
      {
        DrawingShape child = children[index];
        child.Host = group.Host;
        child.Commands.awyf().aomx(false);
        child.Commands.awye().frn(CellKind7.MoveAndSize);
        child.Commands.awye().fry((int) (width * child.Commands.awye().frx() / 4000f + 0.5 + left));
        child.Commands.awye().frn((int) (height * child.Commands.awye().fru() / 4000f + 0.5 + top));
        int value = (int) (width * child.Commands.awye().frw() / 4000f + 0.5 + child.Commands.awye().frx());
        child.Commands.awye().frp(value);
        value = (int) (height * child.Commands.awye().frz() / 4000f + 0.5 + child.Commands.awye().fru());
        child.Commands.awye().frz(value);
      }
    }
    else
    {
      // On worksheets the group is read in Move mode (start cell, offset and pixel size); each
      // child's scaled pixel distances are walked from the group start through ComputeBounds and
      // ComputeSpan to give cell and offset pairs.
      group.SetMode(CellKind7.Move);
      int startColumn = group.Commands.awye().frv();
      int startColumnOffset = group.Commands.awye().frx();
      int startRow = group.Commands.awye().frs();
      int startRowOffset = group.Commands.awye().fru();
      int width = group.Commands.awye().frw();
      int height = group.Commands.awye().frz();
      for (int index = 0; index < children.Length; ++index)
      {
        DrawingShape child = children[index];
        child.Commands.awyf().aomx(false);
        child.Host = group.Host;
        child.Commands.awye().frn(CellKind7.MoveAndSize);
        int size = (int) (width * child.Commands.awye().frx() / 4000f + 0.5);
        int[] columns = child.ComputeBounds(startColumn, startColumnOffset, size);
        child.Commands.awye().frw(columns[0]);
        child.Commands.awye().fry(columns[1]);
        size = (int) (height * child.Commands.awye().fru() / 4000f + 0.5);
        int[] rows = child.ComputeSpan(startRow, startRowOffset, size);
        child.Commands.awye().frt(rows[0]);
        child.Commands.awye().frn(rows[1]);
        // The end corner is walked from the child's newly computed start, so its span equals its
        // scaled width and height.
        size = (int) (width * child.Commands.awye().frw() / 4000f + 0.5);
        columns = child.ComputeBounds(columns[0], columns[1], size);
        child.Commands.awye().fru(columns[0]);
        child.Commands.awye().frp(columns[1]);
        size = (int) (height * child.Commands.awye().frz() / 4000f + 0.5);
        rows = child.ComputeSpan(rows[0], rows[1], size);
        child.Commands.awye().frx(rows[0]);
        child.Commands.awye().frz(rows[1]);
      }
    }
    // The children are detached before RemoveShape, which would otherwise recurse into the group
    // and delete them as well.
    group.ClearChildren();
    this.RemoveShape(group);
  }

  public void RemoveShapeAt(int index) => this.RemoveShape(this[index]);

  public void Delete(DrawingShape shape) => this.Remove(shape);

  public void UpdateLayouts()
  {
    for (int index = 0; index < this.Count; ++index)
      this[index].UpdateLayout();
  }

  internal void DeleteShapeAt(int index) => this.RemoveShape(this[index]);

  /// <summary>
  /// Raw removal with no side-list cleanup, unlike RemoveShapeAt and DeleteShapeAt.
  /// </summary>
  internal void RemoveItemAt(int index) => this.InnerList.RemoveAt(index);

  /// <summary>
  /// Indexes at or beyond Count append instead of throwing.
  /// </summary>
  internal void InsertItem(int index, DrawingShape shape)
  {
    if (index >= this.Count)
      this.InnerList.Add((object) shape);
    else
      this.InnerList.Insert(index, (object) shape);
  }

  internal void RemoveItem(DrawingShape shape) => this.InnerList.Remove((object) shape);

  /// <summary>
  /// Removes only the first shape with the id; the break also ends the loop right after RemoveShape
  /// changes the list, which would make the enumerator throw on its next step.
  /// </summary>
  internal void RemoveById(int id)
  {
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.Code == id)
      {
        this.RemoveShape(shape);
        break;
      }
    }
  }

  /// <summary>
  /// A positive count inserts rows at row and a negative count deletes -count rows there. The
  /// worksheet's loh and lpe collections update first, then references in each shape's image data
  /// and list/combo data are rewritten, then anchors of shapes that are not group-tagged move.
  /// </summary>
  internal void InsertRows(int row, int count, Worksheet2 sheet, bool flag)
  {
    if (count == 0)
      return;
    if (this.Worksheet.loh().Count != 0)
      this.Worksheet.loh().oes(row, count);
    if (this.Worksheet.lpe().Count != 0)
      this.Worksheet.lpe().amnx(row, count, sheet, flag);
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.GetImageData() != null)
      {
        byte[] imageData = shape.GetImageData();
        BinaryCodecHelper.WriteSessionData(sheet, flag, row, count, 0, 0, 0, imageData.Length - 1, imageData);
      }
      switch (shape.GetAlignment())
      {
        case NodeKind.ListBox:
          ColumnWidthHost listBox = (ColumnWidthHost) shape;
          if (listBox.akcb() != null)
          {
            byte[] listData = listBox.akcb();
            BinaryCodecHelper.WriteSessionData(sheet, flag, row, count, 0, 0, 0, listData.Length - 1, listData);
          }
          break;
        case NodeKind.ComboBox:
          CellRecord comboBox = (CellRecord) shape;
          if (comboBox.adkq() != null)
          {
            byte[] comboData = comboBox.adkq();
            BinaryCodecHelper.WriteSessionData(sheet, flag, row, count, 0, 0, 0, comboData.Length - 1, comboData);
          }
          break;
      }
      if (shape.IsTagDefault)
        continue;
      switch (shape.GetMode())
      {
        case CellKind7.Move:
          int firstRow = shape.GetStartX();
          shape.GetStartY();
          // Move shapes above the edit row stay put. On deletion, a shape starting inside the
          // removed band snaps to row with offset 0; deleting rows 10..12 (row 10, count -3) moves
          // a shape at 11 to 10 and one at 15 to 12.
          if (row > firstRow)
            break;
          if (count >= 0 || row - count <= firstRow)
          {
            firstRow += count;
          }
          else
          {
            shape.SetTop(0);
            firstRow = row;
          }
          // A resulting row above 1048575 throws FormulaException with OutOfRange.
          if (firstRow > 1048575)
            throw new FormulaException(ErrorCode3.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
          shape.SetLeft(firstRow);
          break;
        case CellKind7.MoveAndSize:
          int startRow = shape.GetStartX();
          shape.GetStartY();
          int endRow = shape.GetSpanX();
          int endOffset = shape.GetSpanY();
          // Inserting at or above the start shifts both corners; inserting inside the shape
          // extends only the end. For rows 5..8 (endRow 9, offset 0), inserting 2 rows at 7 gives
          // endRow 11.
          if (count > 0)
          {
            if (row <= startRow)
            {
              startRow += count;
              endRow += count;
              if (startRow > 1048575 || endRow > 1048575)
                throw new FormulaException(ErrorCode3.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
              shape.Commands.awye().frt(startRow);
              shape.Commands.awye().frx(endRow);
            }
            else
            {
              if (endOffset == 0)
                --endRow;
              if (row <= endRow)
              {
                endRow += count;
                if (endOffset == 0)
                  ++endRow;
                shape.Commands.awye().frx(endRow);
              }
            }
          }
          else
          {
            // For deletions, lastRow is the last visible row and lastDeleted is row - count - 1;
            // for row 10 and count -3 that is 12.
            int lastRow = endOffset == 0 ? endRow - 1 : endRow;
            int lastDeleted = row - count - 1;
            if (row < startRow)
            {
              // Deleted band wholly above the shape: both corners shift up. Band covering all of
              // the shape: it collapses to zero height at row. Band covering only the top: the
              // start snaps to row with offset 0 and the end shifts.
              if (lastDeleted < startRow)
              {
                startRow += count;
                endRow += count;
                shape.Commands.awye().frt(startRow);
                shape.Commands.awye().frx(endRow);
              }
              else if (lastDeleted >= lastRow)
              {
                shape.Commands.awye().frt(row);
                shape.Commands.awye().frn(0);
                shape.Commands.awye().frx(row);
                shape.Commands.awye().frz(0);
              }
              else
              {
                startRow = row;
                shape.Commands.awye().frn(0);
                endRow += count;
                shape.Commands.awye().frt(startRow);
                shape.Commands.awye().frx(endRow);
              }
            }
            else if (row <= lastRow)
            {
              if (lastDeleted >= lastRow)
              {
                shape.Commands.awye().frx(row);
                shape.Commands.awye().frz(0);
              }
              else
                shape.Commands.awye().frx(endRow + count);
            }
          }
          break;
      }
    }
  }

  /// <summary>
  /// Column counterpart of InsertRows with identical rules; shapes are measured with GetEndX and
  /// GetLeftPixels, byte data is rewritten with WriteSessionPlain, and the limit is column 16383,
  /// reported as InvalidOperation.
  /// </summary>
  internal void InsertColumns(int column, int count, Worksheet2 sheet, bool flag)
  {
    if (count == 0)
      return;
    if (this.Worksheet.loh().Count != 0)
      this.Worksheet.loh().oet(column, count);
    if (this.Worksheet.lpe().Count != 0)
      this.Worksheet.lpe().amnw(column, count, sheet, flag);
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.GetImageData() != null)
      {
        byte[] imageData = shape.GetImageData();
        BinaryCodecHelper.WriteSessionPlain(sheet, flag, column, count, 0, 0, 0, imageData.Length - 1, imageData);
      }
      switch (shape.GetAlignment())
      {
        case NodeKind.ListBox:
          ColumnWidthHost listBox = (ColumnWidthHost) shape;
          if (listBox.akcb() != null)
          {
            byte[] listData = listBox.akcb();
            BinaryCodecHelper.WriteSessionPlain(sheet, flag, column, count, 0, 0, 0, listData.Length - 1, listData);
          }
          break;
        case NodeKind.ComboBox:
          CellRecord comboBox = (CellRecord) shape;
          if (comboBox.adkq() != null)
          {
            byte[] comboData = comboBox.adkq();
            BinaryCodecHelper.WriteSessionPlain(sheet, flag, column, count, 0, 0, 0, comboData.Length - 1, comboData);
          }
          break;
      }
      if (shape.IsTagDefault)
        continue;
      switch (shape.GetMode())
      {
        case CellKind7.Move:
          int firstColumn = shape.GetEndX();
          shape.GetEndY();
          if (column > firstColumn)
            break;
          if (count >= 0 || column - count <= firstColumn)
          {
            firstColumn += count;
          }
          else
          {
            shape.SetBottom(0);
            firstColumn = column;
          }
          if (firstColumn > 16383)
            throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
          shape.SetRight(firstColumn);
          break;
        case CellKind7.MoveAndSize:
          int startColumn = shape.GetEndX();
          shape.GetEndY();
          int endColumn = shape.GetLeftPixels();
          int endOffset = shape.GetTopPixels();
          if (count > 0)
          {
            if (column <= startColumn)
            {
              startColumn += count;
              endColumn += count;
              if (startColumn > 16383 || endColumn > 16383)
                throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
              shape.Commands.awye().frw(startColumn);
              shape.Commands.awye().fru(endColumn);
            }
            else
            {
              if (endOffset == 0)
                --endColumn;
              if (column <= endColumn)
              {
                endColumn += count;
                if (endOffset == 0)
                  ++endColumn;
                shape.Commands.awye().fru(endColumn);
              }
            }
          }
          else
          {
            int lastColumn = endOffset == 0 ? endColumn - 1 : endColumn;
            int lastDeleted = column - count - 1;
            if (column < startColumn)
            {
              if (lastDeleted < startColumn)
              {
                startColumn += count;
                endColumn += count;
                shape.Commands.awye().frw(startColumn);
                shape.Commands.awye().fru(endColumn);
              }
              else if (lastDeleted >= lastColumn)
              {
                shape.Commands.awye().frw(column);
                shape.Commands.awye().fry(0);
                shape.Commands.awye().fru(column);
                shape.Commands.awye().frp(0);
              }
              else
              {
                startColumn = column;
                shape.Commands.awye().fry(0);
                endColumn += count;
                shape.Commands.awye().frw(startColumn);
                shape.Commands.awye().fru(endColumn);
              }
            }
            else if (column <= lastColumn)
            {
              if (lastDeleted >= lastColumn)
              {
                shape.Commands.awye().fru(column);
                shape.Commands.awye().frp(0);
              }
              else
                shape.Commands.awye().fru(endColumn + count);
            }
          }
          break;
      }
    }
  }

  /// <summary>
  /// Shifts cells inside a range. loh and lpe are always updated, but for ShiftUp and ShiftLeft the
  /// method returns there, so shape data and anchors are untouched in those cases.
  /// </summary>
  internal void InsertRange(CellBounds range, int count, ItemKind kind, Worksheet2 sheet, bool flag)
  {
    if (count == 0)
      return;
    if (this.Worksheet.loh().Count != 0)
      this.Worksheet.loh().oet(range, count, kind);
    if (this.Worksheet.lpe().Count != 0)
      this.Worksheet.lpe().amnx(range, count, kind, sheet, flag);
    if (kind == ItemKind.ShiftUp || kind == ItemKind.ShiftLeft)
      return;
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.GetImageData() != null)
      {
        byte[] imageData = shape.GetImageData();
        BinaryCodecHelper.WritePhased(range, count, kind, sheet, flag, imageData, 0, imageData.Length - 1, 0, 0, 0, 0);
      }
      switch (shape.GetAlignment())
      {
        case NodeKind.ListBox:
          ColumnWidthHost listBox = (ColumnWidthHost) shape;
          if (listBox.akcb() != null)
          {
            byte[] listData = listBox.akcb();
            BinaryCodecHelper.WritePhased(range, count, kind, sheet, flag, listData, 0, listData.Length - 1, 0, 0, 0, 0);
          }
          break;
        case NodeKind.ComboBox:
          CellRecord comboBox = (CellRecord) shape;
          if (comboBox.adkq() != null)
          {
            byte[] comboData = comboBox.adkq();
            BinaryCodecHelper.WritePhased(range, count, kind, sheet, flag, comboData, 0, comboData.Length - 1, 0, 0, 0, 0);
          }
          break;
      }
    }
    // ShiftDown moves anchors with ShiftRows and ShiftRight with ShiftColumns; any other kind only
    // rewrites the byte data above.
    switch (kind)
    {
      case ItemKind.ShiftDown:
        this.ShiftRows(range, count);
        break;
      case ItemKind.ShiftRight:
        this.ShiftColumns(range, count);
        break;
    }
  }

  /// <summary>
  /// Moves shapes right by count when their rows lie within the range's Left..aeer band. Move
  /// shapes at or after the range's first column (aees) move their start; MoveAndSize shapes
  /// starting before it have only their end anchor changed.
  /// </summary>
  private void ShiftColumns(CellBounds range, int count)
  {
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.IsTagDefault)
        continue;
      switch (shape.GetMode())
      {
        case CellKind7.Move:
          int startColumn = shape.GetEndX();
          int startRow = shape.GetStartX();
          int endRow = shape.GetSpanX();
          if (startColumn < range.aees || range.Left > startRow || range.aeer < endRow)
            break;
          shape.Commands.awye().frw(startColumn + count);
          break;
        case CellKind7.MoveAndSize:
          int firstColumn = shape.GetEndX();
          int firstRow = shape.GetStartX();
          int lastRow = shape.GetSpanX();
          if (range.Left > firstRow || range.aeer < lastRow)
            break;
          if (firstColumn < range.aees)
          {
            if (firstColumn <= range.Bottom)
            {
              UnitScale endAnchor = shape.Commands.awye();
              endAnchor.fru(endAnchor.frt() + count);
            }
          }
          else
          {
            UnitScale startAnchor = shape.Commands.awye();
            startAnchor.frw(startAnchor.frv() + count);
          }
          break;
      }
    }
  }

  /// <summary>
  /// Row counterpart of ShiftColumns: shapes whose columns lie within aees..Bottom move down by
  /// count, with the same split between start and end anchors for MoveAndSize shapes.
  /// </summary>
  private void ShiftRows(CellBounds range, int count)
  {
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.IsTagDefault)
        continue;
      switch (shape.GetMode())
      {
        case CellKind7.Move:
          int startColumn = shape.GetEndX();
          int endColumn = shape.GetLeftPixels();
          int startRow = shape.GetStartX();
          if (range.aees > startColumn || range.Bottom < endColumn || startRow > range.Left)
            break;
          shape.SetLeft(startRow + count);
          break;
        case CellKind7.MoveAndSize:
          int firstColumn = shape.GetEndX();
          int lastColumn = shape.GetLeftPixels();
          int firstRow = shape.GetStartX();
          if (range.aees > firstColumn || range.Bottom < lastColumn)
            break;
          if (firstRow < range.Left)
          {
            if (firstRow <= range.aeer)
            {
              UnitScale endAnchor = shape.Commands.awye();
              endAnchor.frx(endAnchor.fry() + count);
            }
          }
          else
          {
            UnitScale startAnchor = shape.Commands.awye();
            startAnchor.frt(startAnchor.frs() + count);
          }
          break;
      }
    }
  }

  /// <summary>
  /// Removes a shape and, for groups (IsDefault), all of their children first, recursively.
  /// Side-list cleanup and the lnd notification run only when the parent is a worksheet.
  /// </summary>
  internal void RemoveShape(DrawingShape shape)
  {
    if (shape.IsDefault)
    {
      DrawingShape[] children = ((Folder2) shape).ToArray();
      if (children != null && children.Length != 0)
      {
        foreach (DrawingShape child in children)
          this.RemoveShape(child);
      }
    }
    this.InnerList.Remove((object) shape);
    if (!(this.parent is Worksheet2))
      return;
    switch (shape.GetAlignment())
    {
      case NodeKind.Chart:
        this.worksheet.lpe().amnw(((BaseRecord) shape).Target);
        break;
      case NodeKind.TextBox:
        this.worksheet.lpm().adgn((ArrowShape8) shape);
        break;
      // Pictures also release their image slot; this runs after the shape has left InnerList, so
      // ReleaseImage's usage check no longer counts it.
      case NodeKind.Picture:
        this.worksheet.lpi().awwo((PictureShape) shape);
        this.ReleaseImage(((PictureShape) shape).ItemCount);
        break;
      case NodeKind.CheckBox:
        this.worksheet.lpn().wcw((StateTracker) shape);
        break;
      // Combo boxes have no side list; instead the writer header's wcl() count is decremented
      // through wcm.
      case NodeKind.ComboBox:
        ShapeHeader header = this.Writer.Header;
        header.wcm(header.wcl() - 1);
        break;
      case NodeKind.OleObject:
        this.worksheet.lpo().aokm((CacheItem) shape);
        break;
      case NodeKind.Note:
        this.worksheet.loh().oer(((File2) shape).GetContent());
        break;
    }
    Worksheet2 sheet = (Worksheet2) this.parent;
    if (sheet.lnd != null)
      sheet.lnd.aypu(shape);
  }

  /// <summary>
  /// Image ids are 1-based, with 0 meaning none. If another shape in the workbook still uses the
  /// id, its entry only gets aqnk(); otherwise the entry is removed and every higher id in the
  /// workbook is renumbered down by one.
  /// </summary>
  internal void ReleaseImage(int imageId)
  {
    if (imageId == 0)
      return;
    if (this.IsImageUsed(imageId))
    {
      this.writer.Owner.aqmn().aong(imageId - 1).aqnk();
      return;
    }
    this.writer.Owner.aqmn().RemoveAt(imageId - 1);
    this.ShiftImageIdsInWorkbook(imageId);
  }

  /// <summary>
  /// Asks each worksheet's shape list (lqp) whether it uses the id, skipping sheets whose lqq() is
  /// null or whose list is empty.
  /// </summary>
  internal bool IsImageUsed(int imageId)
  {
    for (int index = 0; index < this.Workbook.Count; ++index)
    {
      Worksheet2 sheet = this.Workbook.tdj(index);
      if (sheet.lqq() != null && sheet.lqp().Count > 0 && sheet.lqp().UsesImage(imageId))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Looks in each chart's own shape list recursively and reads property key 16644 of pictures and
  /// OLE objects; 0 means no image.
  /// </summary>
  internal bool UsesImage(int imageId)
  {
    for (int index = 0; index < this.Count; ++index)
    {
      NodeKind kind = this[index].GetAlignment();
      if (kind == NodeKind.Chart)
      {
        ItemList2 chartShapes = ((BaseRecord) this[index]).Target.rpv();
        if (chartShapes != null && chartShapes.UsesImage(imageId))
          return true;
      }
      else if (kind == NodeKind.Picture || kind == NodeKind.OleObject)
      {
        int id = this[index].Commands.awxz().baoo((ushort) 16644, 0);
        if (id != 0 && id == imageId)
          return true;
      }
    }
    return false;
  }

  internal void ShiftImageIdsInWorkbook(int imageId)
  {
    for (int index = 0; index < this.Workbook.Count; ++index)
    {
      Worksheet2 sheet = this.Workbook.tdj(index);
      if (sheet.lqq() != null && sheet.lqp().Count > 0)
        sheet.lqp().ShiftImageIds(imageId);
    }
  }

  /// <summary>
  /// After slot imageId is removed, every larger id drops by one (ids 4 and 5 become 3 and 4 when 3
  /// goes); smaller ids and 0 are kept. Charts are handled recursively.
  /// </summary>
  internal void ShiftImageIds(int imageId)
  {
    for (int index = 0; index < this.Count; ++index)
    {
      NodeKind kind = this[index].GetAlignment();
      if (kind == NodeKind.Chart)
      {
        ItemList2 chartShapes = ((BaseRecord) this[index]).Target.rpv();
        if (chartShapes != null)
          chartShapes.ShiftImageIds(imageId);
      }
      else if (kind == NodeKind.Picture || kind == NodeKind.OleObject)
      {
        int id = this[index].Commands.awxz().baoo((ushort) 16644, 0);
        if (id != 0 && id > imageId)
          this[index].Commands.awxz().baok((ushort) 16644, PropertyKind.Default, (object) (id - 1));
      }
    }
  }

  /// <summary>
  /// Gives a new shape (Code 0) the next id and writes it through the writer, returning the size
  /// SaveToStream reports; a shape that already has an id is appended as is and the result is 0.
  /// </summary>
  internal int AddItem(DrawingShape shape, Stream stream)
  {
    int size = 0;
    if (shape.Code == (ushort) 0)
    {
      ++this.lastShapeId;
      shape.Code = this.lastShapeId;
      size = this.writer.SaveToStream(shape, stream);
    }
    this.InnerList.Add((object) shape);
    return size;
  }

  /// <summary>
  /// Same id rule as the stream overload, but the writer only prepares the shape.
  /// </summary>
  internal void AddItem(DrawingShape shape)
  {
    if (shape.Code == (ushort) 0)
    {
      ++this.lastShapeId;
      shape.Code = this.lastShapeId;
      this.writer.Prepare(shape);
    }
    this.InnerList.Add((object) shape);
  }

  /// <summary>
  /// Appends without assigning an id or calling the writer.
  /// </summary>
  internal void AddRaw(DrawingShape shape, Stream stream) => this.InnerList.Add((object) shape);

  internal ArrayList CreateKindList(NodeKind kind)
  {
    ArrayList kinds = new ArrayList();
    return kinds;
  }

  /// <summary>
  /// Remaps image references after a merge: the map's keys and values are 0-based, while stored ids
  /// are 1-based, hence the -1 and +1. Image data of each shape goes through ReadHashtable, then
  /// each raw record in Handler.wbt is patched in place.
  /// </summary>
  internal void RemapImageIds(Hashtable map)
  {
    if (this.worksheet.lpe().Count > 0)
      this.worksheet.lpe().amnx(map);
    int value = 0;
    int id = 0;
    int length = 0;
    foreach (DrawingShape shape in (CollectionBase) this)
    {
      if (shape.GetImageData() != null)
        BinaryCodecHelper.ReadHashtable(shape.GetImageData(), 0, shape.GetImageData().Length - 1, map, this.workbook);
      if (shape.Handler.wbt == null || shape.Handler.wbt.Count == 0)
        continue;
      foreach (byte[] record in shape.Handler.wbt)
      {
        byte type = record[0];
        // Type 4 records: a 16-bit length at offset 4 is followed by the id at 6 + length. With
        // length 3 the id sits at bytes 9–10; stored 5 looks up key 4, and a mapped 7 is written
        // back as 8. Ids missing from the map are left alone.
        if (type == (byte) 4)
        {
          length = (int) BitConverter.ToUInt16(record, 4);
          id = (int) BitConverter.ToUInt16(record, 6 + length) - 1;
          if (map[(object) id] != null)
          {
            value = (int) map[(object) id] + 1;
            Array.Copy((Array) BitConverter.GetBytes((ushort) value), 0, (Array) record, 6 + length, 2);
          }
        }
        else if (type == (byte) 9)
        {
          length = (int) BitConverter.ToUInt16(record, 4);
          if (length != 0)
          {
            length = (int) BitConverter.ToUInt16(record, 6);
            BinaryCodecHelper.ReadHashtable(record, 12, 12 + length, map, this.workbook);
          }
        }
      }
    }
  }

  /// <summary>
  /// Before saving, each shape's non-empty fsb text is passed to its Handler's wcb, charts run
  /// their own rsb pass, and every byte array a shape holds (image data plus list or combo data) is
  /// replaced with its RecordEncoder.Encode form.
  /// </summary>
  internal void EncodeData()
  {
    byte[] data = (byte[]) null;
    for (int index = 0; index < this.Count; ++index)
    {
      DrawingShape shape = this[index];
      if (shape.fsb != null && shape.fsb != "" && shape.Handler != null)
        shape.Handler.wcb(this.workbook, this.worksheet, shape.fsb);
      NodeKind kind = shape.GetAlignment();
      if (kind == NodeKind.Chart)
      {
        WorkbookContext2 chart = ((BaseRecord) shape).Target;
        chart.rsb();
        continue;
      }
      switch (kind)
      {
        case NodeKind.ListBox:
          data = shape.GetImageData();
          if (data != null)
            shape.SetImageData(RecordEncoder.Encode(data, 0));
          ColumnWidthHost listBox = (ColumnWidthHost) shape;
          data = listBox.akcb();
          if (data != null)
            listBox.akcc(RecordEncoder.Encode(data, 0));
          break;
        case NodeKind.ComboBox:
          data = shape.GetImageData();
          if (data != null)
            shape.SetImageData(RecordEncoder.Encode(data, 0));
          CellRecord comboBox = (CellRecord) shape;
          data = comboBox.adkq();
          if (data != null)
            comboBox.adkp(RecordEncoder.Encode(data, 0));
          break;
        default:
          data = shape.GetImageData();
          if (data != null)
            shape.SetImageData(RecordEncoder.Encode(data, 0));
          break;
      }
    }
  }

  /// <summary>
  /// Counterpart pass to EncodeData: each shape runs ftq(), charts run rsa(), and each byte array
  /// is replaced with BinaryCodec.rca's result.
  /// </summary>
  internal void DecodeData()
  {
    byte[] data = (byte[]) null;
    for (int index = 0; index < this.Count; ++index)
    {
      DrawingShape shape = this[index];
      shape.ftq();
      NodeKind kind = shape.GetAlignment();
      if (kind == NodeKind.Chart)
      {
        WorkbookContext2 chart = ((BaseRecord) shape).Target;
        chart.rsa();
        continue;
      }
      switch (kind)
      {
        case NodeKind.ListBox:
          data = shape.GetImageData();
          if (data != null)
            shape.SetImageData(BinaryCodec.rca(data, 0, 0, 0, false));
          ColumnWidthHost listBox = (ColumnWidthHost) shape;
          data = listBox.akcb();
          if (data != null)
            listBox.akcc(BinaryCodec.rca(data, 0, 0, 0, false));
          break;
        case NodeKind.ComboBox:
          data = shape.GetImageData();
          if (data != null)
            shape.SetImageData(BinaryCodec.rca(data, 0, 0, 0, false));
          CellRecord comboBox = (CellRecord) shape;
          data = comboBox.adkq();
          if (data != null)
            comboBox.adkp(BinaryCodec.rca(data, 0, 0, 0, false));
          break;
        default:
          data = shape.GetImageData();
          if (data != null)
            shape.SetImageData(BinaryCodec.rca(data, 0, 0, 0, false));
          break;
      }
    }
  }

  /// <summary>
  /// Kind-only factory with no placement. Unlike the other CreateShape overloads it never returns
  /// null: unknown kinds, including Picture and OleObject, become a generic DrawingShape with a
  /// null third argument. Text boxes and check boxes are also registered in the worksheet lists.
  /// </summary>
  internal DrawingShape CreateShape(NodeKind kind)
  {
    DrawingShape shape;
    switch (kind)
    {
      case NodeKind.Group:
        shape = new Folder2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Line:
        shape = new StyleProperties2(this);
        this.AddItem(shape);
        break;
      case NodeKind.Rectangle:
        shape = new ConnectorShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Oval:
        shape = new CopyableFormat(this);
        this.AddItem(shape);
        break;
      case NodeKind.Arc:
        shape = new ExpressionRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.TextBox:
        shape = new ArrowShape8(this);
        this.AddItem(shape);
        this.Worksheet.lpm().adgo((ArrowShape8) shape);
        break;
      case NodeKind.Button:
        shape = new LegendRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.CheckBox:
        shape = new StateTracker(this);
        this.AddItem(shape);
        this.Worksheet.lpn().wcv((StateTracker) shape);
        break;
      case NodeKind.OptionButton:
        shape = new ColorRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.Label:
        shape = new CommentShape(this);
        this.AddItem(shape);
        break;
      case NodeKind.Spinner:
        shape = new AxisTitleRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.ScrollBar:
        shape = new EllipseShape2(this);
        this.AddItem(shape);
        break;
      case NodeKind.ListBox:
        shape = new ColumnWidthHost(this);
        this.AddItem(shape);
        break;
      case NodeKind.GroupBox:
        shape = new FlagNode(this);
        this.AddItem(shape);
        break;
      case NodeKind.ComboBox:
        shape = new CellRecord(this);
        this.AddItem(shape);
        break;
      case NodeKind.OfficeArt:
        shape = new GridItem(this);
        this.AddItem(shape);
        break;
      default:
        shape = new DrawingShape(this, kind, (object) null);
        this.AddItem(shape);
        break;
    }
    return shape;
  }
}
