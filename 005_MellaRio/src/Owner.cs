/*
 * Keeps an ordered list of shapes and the bookkeeping around it: ids from a 16-bit counter,
 * registration with a DrawingPart, and entries in the owning worksheet's per-kind lists. Most
 * creation paths (the Add methods, the CreateShape overloads and CloneShape) end in AddShape,
 * which gives a shape whose id is 0 the next counter value and registers it with the drawing part
 * before appending it. Row, column and cell shifts first update the worksheet's note and chart
 * lists, then rewrite each shape's formula bytes, then move anchors. RemoveShape undoes the
 * per-kind registrations and releases picture images, renumbering image indexes on every sheet.
 * The parent object's type decides which of these paths run.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Collection of the drawing objects that belong to a worksheet, a chart or a cell format.
/// </summary>
internal class Owner : CollectionBase
{
    /// <summary>
    /// Sheet collection used for workbook-wide work: resolving mappings (rfi), finding a worksheet
    /// by index (rgd) and scanning every sheet when an image index is released or renumbered.
    /// </summary>
    private SheetCollection2 m_sheets;
    /// <summary>
    /// Worksheet whose per-kind side lists (jwa, jwd, jwe, jwf, jwi, jvb) are kept in step with
    /// this collection, and whose jvc() supplies the row and column sizes that offset conversions
    /// divide by.
    /// </summary>
    private Worksheet2 m_worksheet;
    /// <summary>
    /// Parent object whose runtime type picks the context: WorkbookContext2 makes IsWorkbookContext
    /// true, CellFormat makes IsCellFormat true, and only a Worksheet2 parent makes RemoveShape
    /// undo side-list registrations.
    /// </summary>
    private object m_parent;
    /// <summary>
    /// Last shape id handed out. AddShape increments it before use, so the first new shape gets id
    /// 1. It is 16 bits wide, so the ShapeCounter setter truncates larger values. CloneShape can
    /// raise it to a kept source id.
    /// </summary>
    private ushort m_shapeCounter;
    private DrawingPart m_drawing;
    /// <summary>
    /// Hyperlink list. It stays null until ArrlistHLink is first read. CopyFrom may point it at
    /// another collection's list, and the two collections then share that one ArrayList object.
    /// </summary>
    private ArrayList m_arraylistHLink;

    /// <summary>
    /// Returns the field as it is, so the result can be null. The ArrlistHLink property instead
    /// creates an empty list on first read.
    /// </summary>
    internal ArrayList GetArrlistHLink()
    {
        return m_arraylistHLink;
    }

    /// <summary>
    /// Lazily creates the list on first get, so callers of the getter never see null; the setter
    /// accepts null, which the next get replaces with a new empty list.
    /// </summary>
    internal ArrayList ArrlistHLink
    {
        get
        {
            if (this.m_arraylistHLink == null)
            {
                this.m_arraylistHLink = new ArrayList();
            }
            return m_arraylistHLink;
        }
        set { m_arraylistHLink = value; }
    }

    /// <summary>
    /// A capacity of -1 asks the record container to build the drawing part through anrk; any other
    /// value builds a new DrawingPart with that capacity. The shape counter starts at 0, so the
    /// first shape added through AddShape receives id 1.
    /// </summary>
    internal Owner(SheetCollection2 sheets, Worksheet2 worksheet, spr7311 records, object parent, int capacity)
    {
        m_parent = parent;
        m_sheets = sheets;
        m_worksheet = worksheet;
        if (capacity == -1)
        {
            m_drawing = records.anrk(this, records);
        }
        else
        {
            m_drawing = new DrawingPart(this, records, capacity);
        }
        m_shapeCounter = 0;
    }

    /// <summary>
    /// Only Rectangle, Ellipse and Arc map to dedicated kinds; every other command maps to
    /// AutoShape. This matches CreateByCommand, which builds an spr2482 for exactly those other
    /// commands.
    /// </summary>
    internal static PacketKind GetShapeKind(DrawCommand command)
    {
        switch (command)
        {
            case DrawCommand.Rectangle:
                return PacketKind.Rectangle;
            case DrawCommand.Ellipse:
                return PacketKind.Oval;
            case DrawCommand.Arc:
                return PacketKind.Arc;
            default:
                return PacketKind.AutoShape;
        }
    }

    /// <summary>
    /// Walks every shape and hands its kind-specific mapping object to RegisterMapping with index
    /// 0. Text boxes and buttons supply theirs through enm(), the listed others through enn().
    /// Charts instead pass Sheets.rhn() to their context's ptk. Kinds not listed here, such as
    /// lines, pictures, spinners, list boxes, combo boxes and comments, are skipped.
    /// </summary>
    internal void RegisterMappings()
    {
        foreach (Shape shape in this)
        {
            switch (shape.eky())
            {
                case PacketKind.Rectangle:
                    RegisterMapping(((spr5248)shape).enn(), 0);
                    break;
                case PacketKind.Oval:
                    RegisterMapping(((spr2003)shape).enn(), 0);
                    break;
                case PacketKind.Arc:
                    RegisterMapping(((spr5913)shape).enn(), 0);
                    break;
                case PacketKind.Chart:
                {
                    WorkbookContext2 context = ((RecordInfo)shape).ajwc();
                    context.ptk(Sheets.rhn());
                    break;
                }
                case PacketKind.TextBox:
                    RegisterMapping(((spr4028)shape).enm(), 0);
                    break;
                case PacketKind.Button:
                    RegisterMapping(((spr10042)shape).enm(), 0);
                    break;
                case PacketKind.CheckBox:
                    RegisterMapping(((spr1720)shape).enn(), 0);
                    break;
                case PacketKind.OptionButton:
                    RegisterMapping(((spr2399)shape).enn(), 0);
                    break;
                case PacketKind.Label:
                    RegisterMapping(((SessionPacket)shape).enn(), 0);
                    break;
                case PacketKind.GroupBox:
                    RegisterMapping(((spr979)shape).enn(), 0);
                    break;
                case PacketKind.AutoShape:
                    RegisterMapping(((spr2482)shape).enn(), 0);
                    break;
            }
        }
    }

    /// <summary>
    /// A null mapping does nothing. If tqu() is non-null, the tqt() value is resolved by the sheet
    /// collection; otherwise the mapping receives the given index through tql. Ranked items are
    /// processed only when tqx() has at least one entry. tqw() runs once before they are visited,
    /// and each item whose ajun() is non-null is also resolved through rfi.
    /// </summary>
    internal void RegisterMapping(Mapping mapping, int index)
    {
        if (mapping == null)
            return;
        if (mapping.tqu() != null)
            m_sheets.rfi(mapping.tqt());
        else
            mapping.tql(index);
        if (mapping.tqx() == null || mapping.tqx().Count == 0)
            return;
        mapping.tqw();
        foreach (RankedItem item in mapping.tqx())
        {
            if (item.ajun() != null)
                m_sheets.rfi(item.ajun());
        }
    }

    internal DrawingPart Drawing
    {
        get { return m_drawing; }
    }

    /// <summary>
    /// Reads the record container through the drawing part instead of keeping a second reference,
    /// so it always matches whichever part the constructor built.
    /// </summary>
    internal spr7311 Records
    {
        get { return m_drawing.mhx(); }
    }

    /// <summary>
    /// Positional access straight into the inner list. An index outside 0..Count-1 throws
    /// ArgumentOutOfRangeException from ArrayList.
    /// </summary>
    public Shape this[int index]
    {
        get { return (Shape)InnerList[index]; }
    }

    /// <summary>
    /// Linear search with a culture-sensitive, case-insensitive comparison of each shape's eiz()
    /// against the name. The first match in list order wins, so duplicate names hide later shapes.
    /// Returns null when nothing matches.
    /// </summary>
    public Shape this[string name]
    {
        get
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Compare(this[i].eiz(), name, true) == 0)
                    return this[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Returns null when source.ekn() is true. Otherwise it clones the source into this collection
    /// with a shape-scoped CellMapping and anchors the clone at the given cell. Each offset becomes
    /// a fraction of that row's or column's size scaled to egt or egs, and is rounded half up.
    /// Width and height are copied from the source's elr() and elx().
    /// </summary>
    public Shape CopyShape(Shape source, int row, int rowOffset, int column, int columnOffset)
    {
        if (source.ekn())
            return null;
        CellMapping mapping = new CellMapping(false, spr5818.Shapes);
        Shape copy = CloneShape(source, null, mapping);
        ShapeAnchorMode mode = copy.ela();
        // The clone is switched to Move while its anchor is written, so the row/column/offset
        // setters below act on a Move-style anchor. The clone's own mode is restored at the end.
        copy.eix(ShapeAnchorMode.Move);
        int size = Worksheet.jvc().aedp(row);
        // Example: an offset of 10 in a row whose size is 20 becomes half of egt, rounded. An
        // offset equal to the row size becomes exactly egt.
        rowOffset = (int)(rowOffset * spr4438.egt / size + 0.5);
        size = Worksheet.jvc().aedl(column);
        columnOffset = (int)(columnOffset * spr4438.egs / size + 0.5);
        copy.ekh().aubk().ehl(row);
        copy.ekh().aubk().ehi(rowOffset);
        copy.ekh().aubk().ehg(column);
        copy.ekh().aubk().ehp(columnOffset);
        copy.ekh().aubk().eho(source.elr());
        copy.ekh().aubk().ehr(source.elx());
        copy.eix(mode);
        return copy;
    }

    /// <summary>
    /// Returns null in a chart context. The check box is positioned before AddShape and then
    /// registered in the worksheet's jwe() list, which RemoveShape later undoes with tvi.
    /// </summary>
    public spr1720 AddCheckBox(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        if (IsWorkbookContext)
            return null;
        spr1720 checkBox = new spr1720(this);
        checkBox.eix(topRow, top, leftColumn, left, height, width);
        AddShape(checkBox);
        m_worksheet.jwe().tvj(checkBox);
        return checkBox;
    }

    /// <summary>
    /// Text boxes are allowed in a chart context, but only a non-chart owner registers them in the
    /// worksheet's jwd() list; RemoveShape removes them from that list again.
    /// </summary>
    public spr4028 AddTextBox(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr4028 textBox = new spr4028(this);
        textBox.eix(topRow, top, leftColumn, left, height, width);
        AddShape(textBox);
        if (!IsWorkbookContext)
            m_worksheet.jwd().aasj(textBox);
        return textBox;
    }

    /// <summary>
    /// Spinners and scroll bars, like check boxes, are refused in a chart context with a null
    /// result. Neither kind is entered in any worksheet side list.
    /// </summary>
    public spr6902 AddSpinner(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        if (IsWorkbookContext)
            return null;
        spr6902 spinner = new spr6902(this);
        spinner.eix(topRow, top, leftColumn, left, height, width);
        AddShape(spinner);
        return spinner;
    }

    public spr6696 AddScrollBar(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        if (IsWorkbookContext)
            return null;
        spr6696 scrollBar = new spr6696(this);
        scrollBar.eix(topRow, top, leftColumn, left, height, width);
        AddShape(scrollBar);
        return scrollBar;
    }

    /// <summary>
    /// Option buttons, list boxes, combo boxes, buttons, labels, rectangles, ovals, lines and arcs
    /// follow the same pattern with no context check: construct, place with eix, then AddShape.
    /// </summary>
    public spr2399 AddOptionButton(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr2399 button = new spr2399(this);
        button.eix(topRow, top, leftColumn, left, height, width);
        AddShape(button);
        return button;
    }

    public spr6159 AddListBox(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr6159 listBox = new spr6159(this);
        listBox.eix(topRow, top, leftColumn, left, height, width);
        AddShape(listBox);
        return listBox;
    }

    public spr652 AddComboBox(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr652 comboBox = new spr652(this);
        comboBox.eix(topRow, top, leftColumn, left, height, width);
        AddShape(comboBox);
        return comboBox;
    }

    /// <summary>
    /// The anchor mode is set to Move before eix positions the box, so the placement is applied to
    /// a Move anchor. The mapping object from enm() then gets vja(8), a string value and tqj(true)
    /// before the box is added.
    /// </summary>
    public spr979 AddGroupBox(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr979 groupBox = new spr979(this);
        groupBox.ekh().aubk().ehg(ShapeAnchorMode.Move);
        groupBox.eix(topRow, top, leftColumn, left, height, width);
        groupBox.enm().tqt().vja(8);
        groupBox.enm().tqt().vit(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        groupBox.enm().tqj(true);
        AddShape(groupBox);
        return groupBox;
    }

    public spr10042 AddButton(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr10042 button = new spr10042(this);
        button.eix(topRow, top, leftColumn, left, height, width);
        AddShape(button);
        return button;
    }

    public SessionPacket AddLabel(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        SessionPacket label = new SessionPacket(this);
        label.eix(topRow, top, leftColumn, left, height, width);
        AddShape(label);
        return label;
    }

    /// <summary>
    /// Only valid in a chart context. Here AddShape runs before ekb places the label, and ekb takes
    /// the values in left, top, width, height order, unlike this method's parameter order.
    /// </summary>
    public SessionPacket AddChartLabel(int top, int left, int height, int width)
    {
        if (!IsWorkbookContext)
            return null;
        SessionPacket label = new SessionPacket(this);
        AddShape(label);
        label.ekb(left, top, width, height);
        return label;
    }

    /// <summary>
    /// Chart-only counterpart of AddTextBox. The shape is added first and placed afterwards with
    /// ekb, and it is not entered in the worksheet's text box list.
    /// </summary>
    public spr4028 AddChartTextBox(int top, int left, int height, int width)
    {
        if (!IsWorkbookContext)
            return null;
        spr4028 textBox = new spr4028(this);
        AddShape(textBox);
        textBox.ekb(left, top, width, height);
        return textBox;
    }

    /// <summary>
    /// Builds an auto shape in a chart context and applies the text, font name, size, colour, bold
    /// and italic through an spr8618 wrapper. The atzf overloads are picked by argument type. The
    /// shape is added and placed before formatting.
    /// </summary>
    public Shape AddChartText(ColorIndex color, string text, string fontName, int fontSize, bool isBold, bool isItalic, int top, int left, int height, int width)
    {
        if (!IsWorkbookContext)
            return null;
        spr2482 shape = new spr2482(this);
        AddShape(shape);
        shape.ekb(left, top, width, height);
        spr8618 format = new spr8618(shape);
        format.atzf(color);
        format.atzf(text);
        format.atzi(fontName);
        format.atzf(fontSize);
        format.atzf(isBold);
        format.atzl(isItalic);
        return shape;
    }

    /// <summary>
    /// Worksheet form of AddChartText. eib is set and the shape is placed and formatted before
    /// AddShape, so the shape is complete when it receives its id.
    /// </summary>
    public Shape AddText(ColorIndex color, string text, string fontName, int fontSize, bool isBold, bool isItalic, int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr2482 shape = new spr2482(this);
        shape.eib = true;
        shape.eix(topRow, top, leftColumn, left, height, width);
        spr8618 format = new spr8618(shape);
        format.atzf(color);
        format.atzf(text);
        format.atzi(fontName);
        format.atzf(fontSize);
        format.atzf(isBold);
        format.atzl(isItalic);
        AddShape(shape);
        return shape;
    }

    public spr5248 AddRectangle(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr5248 rectangle = new spr5248(this);
        rectangle.eix(topRow, top, leftColumn, left, height, width);
        AddShape(rectangle);
        return rectangle;
    }

    public spr2003 AddOval(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr2003 oval = new spr2003(this);
        oval.eix(topRow, top, leftColumn, left, height, width);
        AddShape(oval);
        return oval;
    }

    public spr4340 AddLine(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr4340 line = new spr4340(this);
        line.eix(topRow, top, leftColumn, left, height, width);
        AddShape(line);
        return line;
    }

    /// <summary>
    /// Only Line and Picture are built; any other kind returns null. A picture with data goes
    /// through the stream overload of AddShape, whose result goes to mgf. When useImageSize is set,
    /// the picture's own width and height replace the passed ones. The final anchor is Absolute,
    /// with top, left, width and height written directly.
    /// </summary>
    public Shape AddFloatingShape(PacketKind kind, int top, int left, int height, int width, byte[] data, bool useImageSize)
    {
        Shape shape = null;
        if (kind == PacketKind.Line)
        {
            shape = new spr4340(this);
            AddShape(shape);
        }
        else if (kind == PacketKind.Picture)
        {
            RangeRef picture = new RangeRef(this);
            shape = picture;
            if (data == null)
            {
                AddShape(shape);
            }
            else
            {
                MemoryStream stream = new MemoryStream(data);
                // AddShape returns the drawing part's mhz result only when the shape had id 0; a
                // shape that already has an id yields 0 here.
                picture.mgf(AddShape(picture, stream));
                stream.Close();
                belsarel89 image = picture.mgh();
                if (useImageSize)
                {
                    width = image.ansc();
                    height = image.ansl();
                }
            }
            // Every picture, with or without data, is entered in the worksheet's jwa() list, which
            // RemoveShape later undoes with atzt.
            m_worksheet.jwa().atzu(picture);
        }
        if (shape == null)
            return null;
        shape.ekh().aubk().ehg(ShapeAnchorMode.Absolute);
        shape.ekh().aubk().ehi(top);
        shape.ekh().aubk().ehp(left);
        shape.ekh().aubk().eho(width);
        shape.ekh().aubk().ehr(height);
        return shape;
    }

    /// <summary>
    /// Builds the requested kind and anchors it by two cells with offsets. Kinds without a case,
    /// such as Group, Polygon, Chart, Comment and CellPicture, return null. Text boxes, pictures,
    /// check boxes and OLE objects are also entered in the worksheet's lists. The OLE case needs
    /// non-null data, because MemoryStream rejects a null array with ArgumentNullException.
    /// </summary>
    internal Shape CreateShape(PacketKind kind, ShapeAnchorMode mode, int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset, byte[] data)
    {
        Shape shape = null;
        switch (kind)
        {
            case PacketKind.Line:
                shape = new spr4340(this);
                AddShape(shape);
                break;
            case PacketKind.Rectangle:
                shape = new spr5248(this);
                AddShape(shape);
                break;
            case PacketKind.Oval:
                shape = new spr2003(this);
                AddShape(shape);
                break;
            case PacketKind.Arc:
                shape = new spr5913(this);
                AddShape(shape);
                break;
            case PacketKind.TextBox:
                shape = new spr4028(this);
                AddShape(shape);
                Worksheet.jwd().aasj((spr4028)shape);
                break;
            case PacketKind.Button:
                shape = new spr10042(this);
                AddShape(shape);
                break;
            case PacketKind.Picture:
            {
                RangeRef picture = new RangeRef(this);
                shape = picture;
                if (data == null)
                {
                    AddShape(shape);
                }
                else
                {
                    MemoryStream stream = new MemoryStream(data);
                    picture.mgf(AddShape(picture, stream));
                    stream.Close();
                }
                m_worksheet.jwa().atzu(picture);
                break;
            }
            case PacketKind.CheckBox:
                shape = new spr1720(this);
                AddShape(shape);
                Worksheet.jwe().tvj((spr1720)shape);
                break;
            case PacketKind.OptionButton:
                shape = new spr2399(this);
                AddShape(shape);
                break;
            case PacketKind.Label:
                shape = new SessionPacket(this);
                AddShape(shape);
                break;
            case PacketKind.Spinner:
                shape = new spr6902(this);
                AddShape(shape);
                break;
            case PacketKind.ScrollBar:
                shape = new spr6696(this);
                AddShape(shape);
                break;
            case PacketKind.ListBox:
                shape = new spr6159(this);
                AddShape(shape);
                break;
            case PacketKind.GroupBox:
                shape = new spr979(this);
                AddShape(shape);
                break;
            case PacketKind.ComboBox:
                shape = new spr652(this);
                AddShape(shape);
                break;
            case PacketKind.OleObject:
            {
                spr4190 ole = new spr4190(this);
                shape = ole;
                MemoryStream stream = new MemoryStream(data);
                ole.ahkm(AddShape(ole, stream));
                stream.Close();
                m_worksheet.jwf().alqs(ole);
                break;
            }
            case PacketKind.AutoShape:
                shape = new spr2482(this);
                AddShape(shape);
                break;
        }
        if (shape == null)
            return shape;
        // Corners are written while the anchor is MoveAndSize, so both corners are stored. The
        // caller's mode is applied only afterwards with eix(mode).
        shape.ekh().aubk().ehg(ShapeAnchorMode.MoveAndSize);
        int size = Worksheet.jvc().aede(topRow);
        topOffset = (int)(topOffset * spr4438.egt / size + 0.5);
        // Offsets past the end of their row are clamped. Example: an offset of 30 in a row of size
        // 20 scales to 1.5 × egt and is cut down to egt.
        if (topOffset > spr4438.egt)
            topOffset = (int)spr4438.egt;
        size = Worksheet.jvc().aedl(leftColumn);
        leftOffset = (int)(leftOffset * spr4438.egs / size + 0.5);
        if (leftOffset > spr4438.egs)
            leftOffset = (int)spr4438.egs;
        shape.ekh().aubk().ehg(leftColumn);
        shape.ekh().aubk().ehp(leftOffset);
        shape.ekh().aubk().ehl(topRow);
        shape.ekh().aubk().ehi(topOffset);
        size = Worksheet.jvc().aede(bottomRow);
        bottomOffset = (int)(bottomOffset * spr4438.egt / size + 0.5);
        if (bottomOffset > spr4438.egt)
            bottomOffset = (int)spr4438.egt;
        size = Worksheet.jvc().aedl(rightColumn);
        rightOffset = (int)(rightOffset * spr4438.egs / size + 0.5);
        if (rightOffset > spr4438.egs)
            rightOffset = (int)spr4438.egs;
        shape.ekh().aubk().ehn(rightColumn);
        shape.ekh().aubk().eho(rightOffset);
        shape.ekh().aubk().ehk(bottomRow);
        shape.ekh().aubk().ehr(bottomOffset);
        shape.eix(mode);
        return shape;
    }

    /// <summary>
    /// Like the cell-corner overload, but left, top, width and height are written into the anchor
    /// as given, with no conversion through row or column sizes. Group and CellPicture are
    /// supported here. No worksheet side-list registration happens for any kind, and the OLE case
    /// again needs non-null data.
    /// </summary>
    public Shape CreateShape(PacketKind kind, ShapeAnchorMode mode, int left, int top, int width, int height, byte[] data)
    {
        Shape shape = null;
        switch (kind)
        {
            case PacketKind.Group:
                shape = new spr3962(this);
                AddShape(shape);
                break;
            case PacketKind.Line:
                shape = new spr4340(this);
                AddShape(shape);
                break;
            case PacketKind.Rectangle:
                shape = new spr5248(this);
                AddShape(shape);
                break;
            case PacketKind.Oval:
                shape = new spr2003(this);
                AddShape(shape);
                break;
            case PacketKind.Arc:
                shape = new spr5913(this);
                AddShape(shape);
                break;
            case PacketKind.TextBox:
                shape = new spr4028(this);
                AddShape(shape);
                break;
            case PacketKind.Button:
                shape = new spr10042(this);
                AddShape(shape);
                break;
            case PacketKind.Picture:
            {
                RangeRef picture = new RangeRef(this);
                shape = picture;
                if (data == null)
                {
                    AddShape(shape);
                }
                else
                {
                    MemoryStream stream = new MemoryStream(data);
                    picture.mgf(AddShape(picture, stream));
                    stream.Close();
                }
                break;
            }
            case PacketKind.CheckBox:
                shape = new spr1720(this);
                AddShape(shape);
                break;
            case PacketKind.OptionButton:
                shape = new spr2399(this);
                AddShape(shape);
                break;
            case PacketKind.Label:
                shape = new SessionPacket(this);
                AddShape(shape);
                break;
            case PacketKind.Spinner:
                shape = new spr6902(this);
                AddShape(shape);
                break;
            case PacketKind.ScrollBar:
                shape = new spr6696(this);
                AddShape(shape);
                break;
            case PacketKind.ListBox:
                shape = new spr6159(this);
                AddShape(shape);
                break;
            case PacketKind.GroupBox:
                shape = new spr979(this);
                AddShape(shape);
                break;
            case PacketKind.ComboBox:
                shape = new spr652(this);
                AddShape(shape);
                break;
            case PacketKind.OleObject:
            {
                spr4190 ole = new spr4190(this);
                shape = ole;
                MemoryStream stream = new MemoryStream(data);
                ole.ahkm(AddShape(shape, stream));
                stream.Close();
                break;
            }
            case PacketKind.CellPicture:
                // A cell picture is a plain Shape that is given its kind explicitly, with this
                // collection passed as the third argument.
                shape = new Shape(this, PacketKind.CellPicture, this);
                AddShape(shape);
                break;
        }
        if (shape == null)
            return shape;
        shape.ekh().aubk().ehg(ShapeAnchorMode.MoveAndSize);
        shape.ekh().aubk().ehp(left);
        shape.ekh().aubk().ehi(top);
        shape.ekh().aubk().eho(width);
        shape.ekh().aubk().ehr(height);
        shape.eix(mode);
        return shape;
    }

    /// <summary>
    /// Data-free form of the overload above. Pictures are created without an image, and there is no
    /// OLE case, so OleObject returns null.
    /// </summary>
    public Shape CreateShape(PacketKind kind, ShapeAnchorMode mode, int left, int top, int width, int height)
    {
        Shape shape = null;
        switch (kind)
        {
            case PacketKind.Group:
                shape = new spr3962(this);
                AddShape(shape);
                break;
            case PacketKind.Line:
                shape = new spr4340(this);
                AddShape(shape);
                break;
            case PacketKind.Rectangle:
                shape = new spr5248(this);
                AddShape(shape);
                break;
            case PacketKind.Oval:
                shape = new spr2003(this);
                AddShape(shape);
                break;
            case PacketKind.Arc:
                shape = new spr5913(this);
                AddShape(shape);
                break;
            case PacketKind.TextBox:
                shape = new spr4028(this);
                AddShape(shape);
                break;
            case PacketKind.Button:
                shape = new spr10042(this);
                AddShape(shape);
                break;
            case PacketKind.Picture:
                shape = new RangeRef(this);
                AddShape(shape);
                break;
            case PacketKind.CheckBox:
                shape = new spr1720(this);
                AddShape(shape);
                break;
            case PacketKind.OptionButton:
                shape = new spr2399(this);
                AddShape(shape);
                break;
            case PacketKind.Label:
                shape = new SessionPacket(this);
                AddShape(shape);
                break;
            case PacketKind.Spinner:
                shape = new spr6902(this);
                AddShape(shape);
                break;
            case PacketKind.ScrollBar:
                shape = new spr6696(this);
                AddShape(shape);
                break;
            case PacketKind.ListBox:
                shape = new spr6159(this);
                AddShape(shape);
                break;
            case PacketKind.GroupBox:
                shape = new spr979(this);
                AddShape(shape);
                break;
            case PacketKind.ComboBox:
                shape = new spr652(this);
                AddShape(shape);
                break;
            case PacketKind.CellPicture:
                shape = new Shape(this, PacketKind.CellPicture, this);
                AddShape(shape);
                break;
        }
        if (shape == null)
            return shape;
        shape.ekh().aubk().ehg(ShapeAnchorMode.MoveAndSize);
        shape.ekh().aubk().ehp(left);
        shape.ekh().aubk().ehi(top);
        shape.ekh().aubk().eho(width);
        shape.ekh().aubk().ehr(height);
        shape.eix(mode);
        return shape;
    }

    public spr5913 AddArc(int topRow, int top, int leftColumn, int left, int height, int width)
    {
        spr5913 arc = new spr5913(this);
        arc.eix(topRow, top, leftColumn, left, height, width);
        AddShape(arc);
        return arc;
    }

    /// <summary>
    /// Routes each listed kind to its typed Add method, so those methods' context checks apply; a
    /// check box, spinner or scroll bar can therefore come back null. Any kind not listed falls
    /// through to a default spr2482 auto shape.
    /// </summary>
    public Shape Add(PacketKind kind, int topRow, int top, int leftColumn, int left, int height, int width)
    {
        switch (kind)
        {
            case PacketKind.ListBox:
                return AddListBox(topRow, top, leftColumn, left, height, width);
            case PacketKind.GroupBox:
                return AddGroupBox(topRow, top, leftColumn, left, height, width);
            case PacketKind.Rectangle:
                return AddRectangle(topRow, top, leftColumn, left, height, width);
            case PacketKind.ScrollBar:
                return AddScrollBar(topRow, top, leftColumn, left, height, width);
            case PacketKind.Line:
                return AddLine(topRow, top, leftColumn, left, height, width);
            case PacketKind.Label:
                return AddLabel(topRow, top, leftColumn, left, height, width);
            case PacketKind.TextBox:
                return AddTextBox(topRow, top, leftColumn, left, height, width);
            case PacketKind.CheckBox:
                return AddCheckBox(topRow, top, leftColumn, left, height, width);
            case PacketKind.Arc:
                return AddArc(topRow, top, leftColumn, left, height, width);
            case PacketKind.Spinner:
                return AddSpinner(topRow, top, leftColumn, left, height, width);
            case PacketKind.OptionButton:
                return AddOptionButton(topRow, top, leftColumn, left, height, width);
            case PacketKind.Oval:
                return AddOval(topRow, top, leftColumn, left, height, width);
            case PacketKind.Button:
                return AddButton(topRow, top, leftColumn, left, height, width);
            case PacketKind.ComboBox:
                return AddComboBox(topRow, top, leftColumn, left, height, width);
        }
        spr2482 shape = new spr2482(this);
        shape.eix(topRow, top, leftColumn, left, height, width);
        AddShape(shape);
        return shape;
    }

    /// <summary>
    /// Rectangle, Ellipse and Arc reuse the typed methods. Every other command becomes an spr2482
    /// built with that command, matching GetShapeKind's AutoShape result.
    /// </summary>
    public Shape Add(DrawCommand command, int topRow, int top, int leftColumn, int left, int height, int width)
    {
        switch (command)
        {
            case DrawCommand.Rectangle:
                return AddRectangle(topRow, top, leftColumn, left, height, width);
            case DrawCommand.Ellipse:
                return AddOval(topRow, top, leftColumn, left, height, width);
            case DrawCommand.Arc:
                return AddArc(topRow, top, leftColumn, left, height, width);
        }
        spr2482 shape = new spr2482(this, command);
        shape.eix(topRow, top, leftColumn, left, height, width);
        AddShape(shape);
        return shape;
    }

    /// <summary>
    /// Places the shape by two cells with offsets before AddShape. There is no context check, and
    /// CreateByCommand never returns null, so a shape is always added.
    /// </summary>
    internal Shape Add(DrawCommand command, int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset)
    {
        Shape shape = CreateByCommand(command);
        shape.eix(topRow, topOffset, leftColumn, leftOffset, bottomRow, bottomOffset, rightColumn, rightOffset);
        AddShape(shape);
        return shape;
    }

    internal Shape Add(DrawCommand command, int topRow, int leftColumn, int bottomRow, int rightColumn)
    {
        Shape shape = CreateByCommand(command);
        shape.eix(topRow, leftColumn, bottomRow, rightColumn);
        AddShape(shape);
        return shape;
    }

    /// <summary>
    /// Chart-only. Unlike AddChartLabel, the shape is placed with ekb before AddShape.
    /// </summary>
    public Shape AddChartShape(DrawCommand command, int top, int left, int height, int width)
    {
        if (!IsWorkbookContext)
            return null;
        Shape shape = CreateByCommand(command);
        shape.ekb(left, top, width, height);
        AddShape(shape);
        return shape;
    }

    /// <summary>
    /// Shared by the command-based Add overloads and AddChartShape. The three dedicated commands
    /// get their own types and everything else gets an spr2482 that keeps the command.
    /// </summary>
    private Shape CreateByCommand(DrawCommand command)
    {
        switch (command)
        {
            case DrawCommand.Rectangle:
                return new spr5248(this);
            case DrawCommand.Ellipse:
                return new spr2003(this);
            case DrawCommand.Arc:
                return new spr5913(this);
            default:
                return new spr2482(this, command);
        }
    }

    /// <summary>
    /// Refused in a chart context. The rectangle is validated before anything is created, so
    /// invalid bounds leave the collection unchanged. The stream overload of AddShape stores the
    /// image and its result goes to mgf. eiu then sets the four cell bounds, and the picture is
    /// entered in the jwa() list.
    /// </summary>
    public RangeRef AddPicture(int topRow, int leftColumn, int bottomRow, int rightColumn, Stream stream)
    {
        if (IsWorkbookContext)
            return null;
        WorkbookHelper.ValidateRectangle(topRow, leftColumn, bottomRow, rightColumn);
        RangeRef picture = new RangeRef(this);
        picture.mgf(AddShape(picture, stream));
        picture.eiu(topRow, leftColumn, bottomRow, rightColumn);
        m_worksheet.jwa().atzu(picture);
        return picture;
    }

    /// <summary>
    /// Non-positive scales throw before any shape is created. The size is the image's own pixel
    /// size times the percentage, rounded half up; for example, a width of 640 at 150 gives 960.
    /// The picture is anchored at the cell with zero offsets. This overload has no chart-context
    /// check.
    /// </summary>
    public RangeRef AddPicture(int topRow, int leftColumn, Stream stream, int scaleWidth, int scaleHeight)
    {
        if (scaleWidth <= 0 || scaleHeight <= 0)
            throw new SpreadsheetException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        WorkbookHelper.ValidateCellIndex(topRow, leftColumn);
        RangeRef picture = new RangeRef(this);
        picture.mgf(AddShape(picture, stream));
        belsarel89 image = picture.mgh();
        int width = (int)(image.ansc() * scaleWidth / 100f + 0.5);
        int height = (int)(image.ansl() * scaleHeight / 100f + 0.5);
        picture.eix(topRow, 0, leftColumn, 0, height, width);
        m_worksheet.jwa().atzu(picture);
        return picture;
    }

    /// <summary>
    /// The picture is added without a stream, so AddShape registers it with no image data; mge then
    /// loads the named file. There is no validation of the cell indexes.
    /// </summary>
    public RangeRef AddPicture(int topRow, int leftColumn, int height, int width, string fileName)
    {
        RangeRef picture = new RangeRef(this);
        AddShape(picture);
        picture.mge(fileName);
        picture.eix(topRow, 0, leftColumn, 0, height, width);
        m_worksheet.jwa().atzu(picture);
        return picture;
    }

    /// <summary>
    /// Same pattern for an OLE object read from a file: add, load through ahko, anchor at the cell
    /// with zero offsets, register in the jwf() list.
    /// </summary>
    public spr4190 AddOleObject(int topRow, int leftColumn, int height, int width, string fileName)
    {
        spr4190 ole = new spr4190(this);
        AddShape(ole);
        ole.ahko(fileName);
        ole.eix(topRow, 0, leftColumn, 0, height, width);
        m_worksheet.jwf().alqs(ole);
        return ole;
    }

    /// <summary>
    /// Chart-only. The scaled pixel size is converted into the chart's 0..4000 coordinate space
    /// using the chart shape's elr() and elx(), then clipped so that left+width and top+height stay
    /// within 4000. Example: 200 wide at 100 on a chart with elr() 800 gives 1000 units; with left
    /// 3500 the width is cut to 500.
    /// </summary>
    public RangeRef AddChartPicture(int top, int left, Stream stream, int scaleWidth, int scaleHeight)
    {
        if (!IsWorkbookContext)
            return null;
        if (scaleWidth <= 0 || scaleHeight <= 0)
            throw new SpreadsheetException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        RangeRef picture = new RangeRef(this);
        picture.mgf(AddShape(picture, stream));
        belsarel89 image = picture.mgh();
        int width = (int)(image.ansc() * scaleWidth / 100f + 0.5);
        int height = (int)(image.ansl() * scaleHeight / 100f + 0.5);
        // The cast holds because the IsWorkbookContext check above has already returned for any
        // other parent type.
        WorkbookContext2 context = (WorkbookContext2)m_parent;
        width = (int)(width * 4000f / context.ptb().elr() + 0.5);
        height = (int)(height * 4000f / context.ptb().elx() + 0.5);
        if (width + left > 4000)
            width = 4000 - left;
        if (height + top > 4000)
            height = 4000 - top;
        picture.ekb(left, top, width, height);
        return picture;
    }

    /// <summary>
    /// Refused in a chart context, and the cell is validated first. Only when data is given is the
    /// object added through AddShape and anchored at the cell with zero offsets, in Move mode. In
    /// every case the sheet collection's rfg() value is raised by one and that new value is handed
    /// to the object, and the object is entered in the jwf() list.
    /// </summary>
    public spr4190 AddOleObject(int topRow, int topOffset, int leftColumn, int leftOffset, int height, int width, byte[] data)
    {
        if (IsWorkbookContext)
            return null;
        WorkbookHelper.ValidateCellIndex(topRow, leftColumn);
        spr4190 ole = new spr4190(this);
        if (data != null)
        {
            MemoryStream stream = new MemoryStream(data);
            ole.ahkm(AddShape(ole, stream));
            ole.ekh().aubk().ehg(ShapeAnchorMode.Move);
            ole.eix(topRow, 0, leftColumn, 0, height, width);
            stream.Close();
        }
        SheetCollection2 sheets = Sheets;
        // Incrementing through rfe before reading rfg again means each call gives its object a
        // value one higher than the previous call.
        sheets.rfe(sheets.rfg() + 1);
        ole.ahkp(Sheets.rfg());
        m_worksheet.jwf().alqs(ole);
        return ole;
    }

    /// <summary>
    /// The setter casts to ushort, so values of 65536 or more wrap around; for example, 65537 is
    /// stored as 1.
    /// </summary>
    internal int ShapeCounter
    {
        get { return m_shapeCounter; }
        set { m_shapeCounter = (ushort)value; }
    }

    /// <summary>
    /// Shapes whose ekn() is true and comment shapes are left alone. Delete has the same guards
    /// because it calls this method, while RemoveShapeAt and DeleteAt go straight to RemoveShape
    /// without them.
    /// </summary>
    public void Remove(Shape shape)
    {
        if (shape.ekn())
            return;
        if (shape.eky() == PacketKind.Comment)
            return;
        RemoveShape(shape);
    }

    /// <summary>
    /// Copying a row range onto itself within the same collection is skipped. Otherwise the note
    /// list (jvb) and chart list (jwi) copy their entries from the source worksheet's lists.
    /// </summary>
    internal void CopyRowRecords(Owner source, int sourceRow, int destRow, int count)
    {
        if (sourceRow == destRow && source == this)
            return;
        Worksheet.jvb().mjz(source.Worksheet.jvb(), sourceRow, destRow, count);
        Worksheet.jwi().ajwo(source.Worksheet.jwi(), sourceRow, destRow, count);
    }

    /// <summary>
    /// Copies shapes whose rows fall inside the source block to the same relative rows at destRow.
    /// Shapes with no width or height, ekn() shapes and Absolute shapes are skipped. Comments are
    /// copied only when their note's row is inside the block. Other shapes are copied when their
    /// used rows lie inside the block, allowing one row of spill on each side. The copy's top, and
    /// for MoveAndSize also its bottom, moves by destRow - sourceRow.
    /// </summary>
    internal void CopyRows(Owner source, int sourceRow, int destRow, int count)
    {
        CellMapping mapping = new CellMapping(false);
        if (sourceRow == destRow && source == this)
            return;
        int firstRow = sourceRow;
        int lastRow = sourceRow + count - 1;
        int shift = destRow - sourceRow;
        // The count is read before the loop because CloneShape appends to this collection. When
        // source is this, the new copies land past total and are not visited again.
        int total = source.Count;
        for (int i = 0; i < total; i++)
        {
            Shape shape = source[i];
            if (shape.elr() < double.Epsilon)
                continue;
            if (shape.elx() < double.Epsilon)
                continue;
            if (shape.ekn())
                continue;
            if (shape.eky() == PacketKind.Comment)
            {
                spr2705 comment = (spr2705)shape;
                PageHandle note = comment.ajkc();
                // The note is copied to the same column in the destination row; for example, a
                // note at row 12 with sourceRow 10 and destRow 20 goes to row 22. Its comment
                // shape then receives the source comment's elr() and elx() values.
                if (note.rmq() >= sourceRow && note.rmq() < sourceRow + count)
                {
                    int index = Worksheet.jvb().mkb(destRow + note.rmq() - sourceRow, note.rmr());
                    PageHandle target = Worksheet.jvb().mjz(index);
                    target.rmk(note);
                    target.rmp().els(comment.elr());
                    target.rmp().ely(comment.elx());
                }
                continue;
            }
            if (shape.ela() == ShapeAnchorMode.Absolute)
                continue;
            int top = shape.elb();
            int bottom = shape.eli();
            // A top offset equal to egt means the shape begins at the very end of its top row, so
            // the next row counts as used. A bottom offset of 0 means it ends at the start of its
            // bottom row, so the previous row is the last one used. Example: bottom row 7 with
            // offset 0 gives a used bottom of 6.
            int usedTop = shape.elc() == spr4438.egt ? top + 1 : top;
            int usedBottom = shape.elj() == 0 ? bottom - 1 : bottom;
            // A shape is skipped only when it starts two or more rows above the block. Example:
            // with firstRow 5, a used top of 4 is still copied and a used top of 3 is skipped. The
            // bottom check below allows one row past lastRow in the same way.
            if (usedTop < firstRow && firstRow - usedTop != 1)
                continue;
            if (usedBottom > lastRow && usedBottom - lastRow != 1)
                continue;
            Shape copy = CloneShape(shape, null, mapping);
            switch (copy.ela())
            {
                case ShapeAnchorMode.Move:
                    copy.ekh().aubk().ehl(top + shift);
                    break;
                case ShapeAnchorMode.MoveAndSize:
                    copy.ekh().aubk().ehl(top + shift);
                    copy.ekh().aubk().ehk(bottom + shift);
                    break;
            }
        }
    }

    /// <summary>
    /// For each shape other than ekn() shapes and comments, the anchor is briefly switched to
    /// MoveAndSize to read four cell bounds. Shapes lying wholly inside sourceRange are cloned in
    /// Move mode, the differences between the ranges' first columns and first rows are added to two
    /// of the clone's anchor values, and the clone gets the original mode back. The source shape's
    /// mode is restored whether or not it was copied.
    /// </summary>
    internal void CopyRange(Owner source, CellRange2 sourceRange, CellRange2 destRange, CellMapping mapping)
    {
        // The count is read before the loop, so clones added here when source is this are not
        // examined in this pass.
        int total = source.Count;
        for (int i = 0; i < total; i++)
        {
            Shape shape = source[i];
            if (shape.ekn())
                continue;
            if (shape.eky() == PacketKind.Comment)
                continue;
            ShapeAnchorMode mode = shape.ela();
            shape.eix(ShapeAnchorMode.MoveAndSize);
            // The same edge rule as in CopyRows trims each bound by one when the shape only
            // touches that row or column at an offset of 0 or at the maximum offset.
            int firstRow = shape.elg() == spr4438.egs ? shape.ele() + 1 : shape.ele();
            int lastRow = shape.eln() == 0 ? shape.ell() - 1 : shape.ell();
            int firstColumn = shape.elc() == spr4438.egt ? shape.elb() + 1 : shape.elb();
            int lastColumn = shape.elj() == 0 ? shape.eli() - 1 : shape.eli();
            int columnShift = destRange.FirstColumn - sourceRange.FirstColumn;
            int rowShift = destRange.FirstRow - sourceRange.FirstRow;
            if (firstRow >= sourceRange.FirstRow && lastRow <= sourceRange.LastRow
                && firstColumn >= sourceRange.FirstColumn && lastColumn <= sourceRange.LastColumn)
            {
                shape.eix(ShapeAnchorMode.Move);
                Shape copy = CloneShape(shape, null, mapping);
                spr4438 rows = copy.ekh().aubk();
                rows.ehl(rows.ehm() + columnShift);
                spr4438 columns = copy.ekh().aubk();
                columns.ehg(columns.eho() + rowShift);
                copy.eix(mode);
            }
            shape.eix(mode);
        }
    }

    /// <summary>
    /// Clones every shape except ekn() shapes and cell pictures. The hyperlink list and the cell
    /// pictures are carried over only when all three hold: both collections use the same sheet
    /// collection, both have the same context kind, and this collection was empty before the call.
    /// Each carried cell picture must have a non-null eht whose akue is false, and its new CellInfo
    /// copies Index, akub and akuc.
    /// </summary>
    internal void CopyFrom(Owner source, CellMapping mapping)
    {
        // The count is taken before any cloning, so the count != 0 test below means this
        // collection already had shapes before the call.
        int count = Count;
        foreach (Shape shape in source)
        {
            if (shape.ekn())
                continue;
            if (shape.eky() == PacketKind.CellPicture)
                continue;
            CloneShape(shape, null, mapping);
        }
        if (m_sheets != source.m_sheets)
            return;
        if (IsWorkbookContext != source.IsWorkbookContext)
            return;
        if (count != 0)
            return;
        // Assigns the reference, so both collections then share one list object and a change made
        // through either one is seen by both.
        m_arraylistHLink = source.m_arraylistHLink;
        foreach (Shape shape in source)
        {
            if (shape.eky() != PacketKind.CellPicture)
                continue;
            if (shape.eht == null)
                continue;
            if (shape.eht.akue)
                continue;
            Shape copy;
            // When ekk() is false the cell picture is created through Add, and when it is true
            // through CreateShape in Move mode. Both are placed at zero with zero size.
            if (!shape.ekk())
                copy = Add(PacketKind.CellPicture, 0, 0, 0, 0, 0, 0);
            else
                copy = CreateShape(PacketKind.CellPicture, ShapeAnchorMode.Move, 0, 0, 0, 0);
            copy.eht = new CellInfo();
            copy.eht.Index = shape.eht.Index;
            copy.eht.akub = shape.eht.akub;
            copy.eht.akuc = shape.eht.akuc;
        }
    }

    /// <summary>
    /// Builds a new shape of the same concrete type owned by this collection, copies the source's
    /// state into it through the type's copy method and the mapping, then adds it. Picture, text
    /// box, chart, OLE and comment clones are registered with the worksheet that rgd(jwh())
    /// resolves, except in a chart context. Check boxes are registered there without that check.
    /// When group is given, the clone is attached to it last.
    /// </summary>
    internal Shape CloneShape(Shape source, spr3962 group, CellMapping mapping)
    {
        Shape shape = null;
        switch (source.eky())
        {
            case PacketKind.Group:
            {
                spr3962 sourceGroup = (spr3962)source;
                spr3962 newGroup = new spr3962(this);
                shape = newGroup;
                // The group's own state is copied and the group is added before its children are
                // cloned, so each child clone is attached to a group that already has its id. A
                // group with no children gets ajjw() with no arguments.
                newGroup.ajjw(sourceGroup, mapping);
                AddShape(newGroup);
                Shape[] children = sourceGroup.ajjz();
                if (children == null || children.Length == 0)
                {
                    newGroup.ajjw();
                }
                else
                {
                    foreach (Shape child in children)
                        CloneShape(child, newGroup, mapping);
                }
                break;
            }
            case PacketKind.Line:
            {
                spr4340 line = new spr4340(this);
                shape = line;
                line.ong((spr4340)source, mapping);
                AddShape(line);
                break;
            }
            case PacketKind.Rectangle:
            {
                spr5248 rectangle = new spr5248(this);
                shape = rectangle;
                rectangle.omg((spr5248)source, mapping);
                AddShape(rectangle);
                break;
            }
            case PacketKind.Oval:
            {
                spr2003 oval = new spr2003(this);
                shape = oval;
                oval.axqd((spr2003)source, mapping);
                AddShape(oval);
                break;
            }
            case PacketKind.Arc:
            {
                spr5913 arc = new spr5913(this);
                shape = arc;
                arc.ibl((spr5913)source, mapping);
                AddShape(arc);
                break;
            }
            case PacketKind.Chart:
            {
                // A chart clone gets a new WorkbookContext2 for this worksheet. Its ptb() shape is
                // the object that is copied, added and returned, and outside a chart context the
                // context is entered in the worksheet's chart list.
                WorkbookContext2 context = new WorkbookContext2(m_worksheet);
                context.ptb().ajwd((RecordInfo)source, mapping);
                shape = context.ptb();
                AddShape(context.ptb());
                if (!IsWorkbookContext)
                    m_sheets.rgd(m_worksheet.jwh()).jwi().ajwp(context);
                break;
            }
            case PacketKind.TextBox:
            {
                spr4028 textBox = new spr4028(this);
                shape = textBox;
                textBox.adcc((spr4028)source, mapping);
                AddShape(textBox);
                if (!IsWorkbookContext)
                    m_sheets.rgd(m_worksheet.jwh()).jwd().aasj(textBox);
                break;
            }
            case PacketKind.Button:
            {
                spr10042 button = new spr10042(this);
                shape = button;
                button.kbm((spr10042)source, mapping);
                AddShape(button);
                break;
            }
            case PacketKind.Picture:
            {
                RangeRef picture = new RangeRef(this);
                shape = picture;
                picture.mge((RangeRef)source, mapping);
                AddShape(picture);
                if (!IsWorkbookContext)
                    m_sheets.rgd(m_worksheet.jwh()).jwa().atzu(picture);
                break;
            }
            case PacketKind.Polygon:
            {
                spr2577 polygon = new spr2577(this);
                shape = polygon;
                polygon.eix((spr2577)source, mapping);
                AddShape(polygon);
                break;
            }
            case PacketKind.CheckBox:
            {
                spr1720 checkBox = new spr1720(this);
                shape = checkBox;
                checkBox.onr((spr1720)source, mapping);
                AddShape(checkBox);
                m_sheets.rgd(m_worksheet.jwh()).jwe().tvj(checkBox);
                break;
            }
            case PacketKind.OptionButton:
            {
                spr2399 button = new spr2399(this);
                shape = button;
                button.alqo((spr2399)source, mapping);
                AddShape(button);
                break;
            }
            case PacketKind.Label:
            {
                SessionPacket label = new SessionPacket(this);
                shape = label;
                label.Apply((SessionPacket)source, mapping);
                AddShape(label);
                break;
            }
            case PacketKind.Spinner:
            {
                spr6902 spinner = new spr6902(this);
                shape = spinner;
                spinner.xnn((spr6902)source, mapping);
                AddShape(spinner);
                break;
            }
            case PacketKind.ScrollBar:
            {
                spr6696 scrollBar = new spr6696(this);
                shape = scrollBar;
                scrollBar.rjn((spr6696)source, mapping);
                AddShape(scrollBar);
                break;
            }
            case PacketKind.ListBox:
            {
                spr6159 listBox = new spr6159(this);
                shape = listBox;
                listBox.ahlu((spr6159)source, mapping);
                AddShape(listBox);
                break;
            }
            case PacketKind.GroupBox:
            {
                spr979 groupBox = new spr979(this);
                shape = groupBox;
                groupBox.aavw((spr979)source, mapping);
                AddShape(groupBox);
                break;
            }
            case PacketKind.ComboBox:
            {
                spr652 comboBox = new spr652(this);
                shape = comboBox;
                comboBox.aawg((spr652)source, mapping);
                AddShape(comboBox);
                break;
            }
            case PacketKind.OleObject:
            {
                spr4190 ole = new spr4190(this);
                shape = ole;
                ole.ahkj((spr4190)source, mapping);
                AddShape(ole);
                if (!IsWorkbookContext)
                    m_sheets.rgd(m_worksheet.jwh()).jwf().alqs(ole);
                break;
            }
            case PacketKind.Comment:
            {
                PageHandle sourceNote = ((spr2705)source).ajkc();
                // The new note sits at the source note's row and column, narrowed to 16 and 8
                // bits. Its comment shape becomes the clone, and outside a chart context the note
                // is added to the resolved worksheet's note list.
                PageHandle note = new PageHandle(Worksheet.jvb(), (ushort)sourceNote.rmq(), (byte)sourceNote.rmr());
                note.rmp().ajkd((spr2705)source, mapping);
                shape = note.rmp();
                AddShape(note.rmp());
                if (!IsWorkbookContext)
                    m_sheets.rgd(m_worksheet.jwh()).jvb().mka(note);
                break;
            }
            case PacketKind.AutoShape:
            {
                spr2482 autoShape = new spr2482(this);
                shape = autoShape;
                autoShape.axqr((spr2482)source, mapping);
                AddShape(autoShape);
                break;
            }
            // Kinds without a dedicated type are cloned as a plain Shape of the same kind, copied
            // through eix(source, mapping).
            default:
                shape = new Shape(this, source.eky(), this);
                shape.eix(source, mapping);
                AddShape(shape);
                break;
        }
        // When the clone lands in another sheet collection and the mapping's zrn flag is off, the
        // clone's eki().tug record list is cleared.
        if (Sheets != source.ekf() && shape.eki() != null && !mapping.zrn)
            shape.eki().tug = null;
        // With zrn on, the clone takes the source's id, and the counter is raised so later ids
        // stay above it. Example: source id 12 and counter 5 give the clone id 12 and a counter of
        // 12, so the next new shape gets 13.
        if (Sheets != source.ekf() && mapping.zrn && source.eke() != shape.eke())
        {
            shape.eix(source.eke());
            if (m_shapeCounter < shape.eke())
                m_shapeCounter = shape.eke();
        }
        if (group != null)
            group.ajjw(shape);
        return shape;
    }

    /// <summary>
    /// Refused for cell-format owners. Each shape's box is computed as left, top, width, height;
    /// the union of the boxes becomes the group's box, and every member is re-expressed in 0..4000
    /// units relative to that box. The group is added before the loop, so a shape that fails the
    /// ownership, group or tus() check throws after the group has already been added and after
    /// earlier shapes have been flagged.
    /// </summary>
    public spr3962 Group(Shape[] shapes)
    {
        if (IsCellFormat)
            return null;
        spr3962 group = new spr3962(this);
        AddShape(group);
        int[][] bounds = new int[shapes.Length][];
        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;
        for (int i = 0; i < shapes.Length; i++)
        {
            Shape shape = shapes[i];
            if (shape.ekd() != this || shape.ekj() || shape.eki().tus())
                throw new SpreadsheetException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            shape.ekh().aubl().altg(true);
            int[] box = new int[4];
            // On a worksheet, an Absolute shape's box is read directly. A Move shape's position is
            // measured from cell (0,0) to its anchor cell and offset through emb/ejw, with its
            // size taken from the anchor. A MoveAndSize shape's size is measured from its start
            // cell to its end cell.
            if (!IsWorkbookContext)
            {
                switch (shape.ela())
                {
                    case ShapeAnchorMode.Absolute:
                        box[0] = shape.ekh().aubk().ehp();
                        box[1] = shape.ekh().aubk().ehn();
                        box[2] = shape.ekh().aubk().ehs();
                        box[3] = shape.ekh().aubk().ehg();
                        break;
                    case ShapeAnchorMode.Move:
                    {
                        int column = shape.ekh().aubk().eho();
                        int columnOffset = shape.ekh().aubk().ehp();
                        box[0] = shape.emb(0, 0, column, columnOffset);
                        int row = shape.ekh().aubk().ehm();
                        int rowOffset = shape.ekh().aubk().ehn();
                        box[1] = shape.ejw(0, 0, row, rowOffset);
                        box[2] = shape.ekh().aubk().ehs();
                        box[3] = shape.ekh().aubk().ehg();
                        break;
                    }
                    case ShapeAnchorMode.MoveAndSize:
                    {
                        int startColumn = shape.ekh().aubk().eho();
                        int startOffset = shape.ekh().aubk().ehp();
                        box[0] = shape.emb(0, 0, startColumn, startOffset);
                        int endColumn = shape.ekh().aubk().ehr();
                        int endOffset = shape.ekh().aubk().ehs();
                        box[2] = shape.emb(startColumn, startOffset, endColumn, endOffset);
                        int startRow = shape.ekh().aubk().ehm();
                        int startRowOffset = shape.ekh().aubk().ehn();
                        box[1] = shape.ejw(0, 0, startRow, startRowOffset);
                        int endRow = shape.ekh().aubk().ehq();
                        int endRowOffset = shape.ekh().aubk().ehg();
                        box[3] = shape.ejw(startRow, startRowOffset, endRow, endRowOffset);
                        break;
                    }
                }
            }
            else
            {
                // In a chart context the branch is chosen by the first shape's mode for every
                // shape. For Move, the size is converted into the chart's 4000-unit space. A mode
                // without a case leaves the box at zeros.
                switch (shapes[0].ela())
                {
                    case ShapeAnchorMode.Move:
                    {
                        box[0] = shape.ekh().aubk().ehp();
                        box[1] = shape.ekh().aubk().ehn();
                        WorkbookContext2 context = (WorkbookContext2)shape.ekd().Parent;
                        box[2] = (int)(shape.ekh().aubk().ehs() * 4000f / context.ptb().elr() + 0.5);
                        box[3] = (int)(shape.ekh().aubk().ehg() * 4000f / context.ptb().elx() + 0.5);
                        break;
                    }
                    case ShapeAnchorMode.MoveAndSize:
                        box[0] = shape.ekh().aubk().ehp();
                        box[1] = shape.ekh().aubk().ehn();
                        box[2] = shape.ekh().aubk().ehs();
                        box[3] = shape.ekh().aubk().ehg();
                        break;
                }
            }
            bounds[i] = box;
            // The first box seeds the bounds. Later boxes only widen them, so the result is the
            // smallest rectangle that contains every box.
            if (i == 0)
            {
                left = box[0];
                top = box[1];
                right = box[2] + box[0];
                bottom = box[3] + box[1];
            }
            else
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
        }
        int width = right - left;
        int height = bottom - top;
        group.ekh().aubk().ehp(left);
        group.ekh().aubk().ehi(top);
        group.ekh().aubk().eho(width);
        group.ekh().aubk().ehr(height);
        // The group's box is also stored in the ajju() fields, which AddToGroupAbsolute and
        // AddToGroupRelative read back.
        group.ajju().aask = left;
        group.ajju().aasm = top;
        group.ajju().aasl = width;
        group.ajju().aasn = height;
        group.ekh().aubk().ehg(ShapeAnchorMode.Absolute);
        if (!IsWorkbookContext)
            group.eix(ShapeAnchorMode.MoveAndSize);
        for (int i = 0; i < shapes.Length; i++)
        {
            int[] box = bounds[i];
            // Example: a group box with left 100 and width 400, and a child at 200 with width 100,
            // gives the child x = 1000 and width = 1000 in group units.
            shapes[i].ekh().aubk().ehp((int)((box[0] - left) * 4000f / width + 0.5));
            shapes[i].ekh().aubk().ehi((int)((box[1] - top) * 4000f / height + 0.5));
            shapes[i].ekh().aubk().eho((int)(box[2] * 4000f / width + 0.5));
            shapes[i].ekh().aubk().ehr((int)(box[3] * 4000f / height + 0.5));
            group.ajjw(shapes[i]);
        }
        return group;
    }

    /// <summary>
    /// For shapes whose anchors hold positions in the same space as the group's stored box. Each
    /// position has the box origin subtracted and is scaled to 0..4000; sizes are only scaled.
    /// Example: box left 100 width 400 and child x 300 gives 2000.
    /// </summary>
    internal void AddToGroupAbsolute(spr3962 group, Shape[] shapes)
    {
        for (int i = 0; i < shapes.Length; i++)
            shapes[i].ekh().aubl().altg(true);
        int left = group.ajju().aask;
        int top = group.ajju().aasm;
        int width = group.ajju().aasl;
        int height = group.ajju().aasn;
        for (int i = 0; i < shapes.Length; i++)
        {
            shapes[i].ekh().aubk().ehp((int)((shapes[i].ekh().aubk().ehp() - left) * 4000f / width + 0.5));
            shapes[i].ekh().aubk().ehi((int)((shapes[i].ekh().aubk().ehn() - top) * 4000f / height + 0.5));
            shapes[i].ekh().aubk().eho((int)(shapes[i].ekh().aubk().ehs() * 4000f / width + 0.5));
            shapes[i].ekh().aubk().ehr((int)(shapes[i].ekh().aubk().ehg() * 4000f / height + 0.5));
            group.ajjw(shapes[i]);
        }
    }

    /// <summary>
    /// For shapes whose anchors already hold positions relative to the group origin, so only
    /// scaling to 0..4000 is applied. Example: group width 400 and child x 100 gives 1000.
    /// </summary>
    internal void AddToGroupRelative(spr3962 group, Shape[] shapes)
    {
        for (int i = 0; i < shapes.Length; i++)
            shapes[i].ekh().aubl().altg(true);
        int width = group.ajju().aasl;
        int height = group.ajju().aasn;
        for (int i = 0; i < shapes.Length; i++)
        {
            shapes[i].ekh().aubk().ehp((int)(shapes[i].ekh().aubk().ehp() * 4000f / width + 0.5));
            shapes[i].ekh().aubk().ehi((int)(shapes[i].ekh().aubk().ehn() * 4000f / height + 0.5));
            shapes[i].ekh().aubk().eho((int)(shapes[i].ekh().aubk().ehs() * 4000f / width + 0.5));
            shapes[i].ekh().aubk().ehr((int)(shapes[i].ekh().aubk().ehg() * 4000f / height + 0.5));
            group.ajjw(shapes[i]);
        }
    }

    /// <summary>
    /// Only acts on a group (ekj) whose ekn() is false. Each child is converted back from 0..4000
    /// group units into the group's own space, becomes MoveAndSize and takes the group's eia value.
    /// ajka() then runs on the group before RemoveShape takes the group out of the collection.
    /// </summary>
    public void Ungroup(spr3962 group)
    {
        if (!group.ekj())
            return;
        if (group.ekn())
            return;
        Shape[] children = group.ajjz();
        if (!IsWorkbookContext)
        {
            group.eix(ShapeAnchorMode.Move);
            int startColumn = group.ekh().aubk().eho();
            int startColumnOffset = group.ekh().aubk().ehp();
            int startRow = group.ekh().aubk().ehm();
            int startRowOffset = group.ekh().aubk().ehn();
            int width = group.ekh().aubk().ehs();
            int height = group.ekh().aubk().ehg();
            for (int i = 0; i < children.Length; i++)
            {
                Shape child = children[i];
                child.ekh().aubl().altg(false);
                child.eia = group.eia;
                child.ekh().aubk().ehg(ShapeAnchorMode.MoveAndSize);
                // The child's distance from the group's start column is width × fraction / 4000,
                // rounded. eix walks that distance from the start cell and offset and returns the
                // resulting column and offset.
                int size = (int)(width * child.ekh().aubk().ehp() / 4000f + 0.5);
                int[] column = child.eix(startColumn, startColumnOffset, size);
                child.ekh().aubk().ehg(column[0]);
                child.ekh().aubk().ehp(column[1]);
                size = (int)(height * child.ekh().aubk().ehn() / 4000f + 0.5);
                int[] row = child.eiu(startRow, startRowOffset, size);
                child.ekh().aubk().ehl(row[0]);
                child.ekh().aubk().ehi(row[1]);
                size = (int)(width * child.ekh().aubk().ehs() / 4000f + 0.5);
                // The end column is walked from the child's own start column and offset, so the
                // child's width is added on top of its start position.
                column = child.eix(column[0], column[1], size);
                child.ekh().aubk().ehn(column[0]);
                child.ekh().aubk().eho(column[1]);
                size = (int)(height * child.ekh().aubk().ehg() / 4000f + 0.5);
                row = child.eiu(row[0], row[1], size);
                child.ekh().aubk().ehk(row[0]);
                child.ekh().aubk().ehr(row[1]);
            }
        }
        else
        {
            group.eix(ShapeAnchorMode.MoveAndSize);
            int left = group.ekh().aubk().ehp();
            int top = group.ekh().aubk().ehn();
            int width = group.ekh().aubk().ehs();
            int height = group.ekh().aubk().ehg();
            for (int i = 0; i < children.Length; i++)
            {
                Shape child = children[i];
                child.eia = group.eia;
                child.ekh().aubl().altg(false);
                child.ekh().aubk().ehg(ShapeAnchorMode.MoveAndSize);
                // In a chart context, positions are made absolute again: x = left + width ×
                // fraction / 4000. Example: left 100, width 400 and fraction 1000 give 200. The
                // far edge is then computed from that new x.
                child.ekh().aubk().ehp((int)(width * child.ekh().aubk().ehp() / 4000f + 0.5 + left));
                child.ekh().aubk().ehi((int)(height * child.ekh().aubk().ehn() / 4000f + 0.5 + top));
                int value = (int)(width * child.ekh().aubk().ehs() / 4000f + 0.5 + child.ekh().aubk().ehp());
                child.ekh().aubk().eho(value);
                value = (int)(height * child.ekh().aubk().ehg() / 4000f + 0.5 + child.ekh().aubk().ehn());
                child.ekh().aubk().ehr(value);
            }
        }
        group.ajka();
        RemoveShape(group);
    }

    /// <summary>
    /// Removes by position through RemoveShape, so groups take their children with them and side
    /// lists are updated. Remove's ekn() and comment guards are not applied.
    /// </summary>
    public void RemoveShapeAt(int index)
    {
        RemoveShape(this[index]);
    }

    public void Delete(Shape shape)
    {
        Remove(shape);
    }

    /// <summary>
    /// Calls enl() on every shape in list order.
    /// </summary>
    public void RefreshAll()
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].enl();
        }
    }

    internal void DeleteAt(int index)
    {
        RemoveShape(this[index]);
    }

    /// <summary>
    /// Removing from, inserting into or appending to the inner list directly changes no id, drawing
    /// registration or worksheet side list; callers using these must keep those in step themselves.
    /// </summary>
    internal void RemoveFromListAt(int index)
    {
        InnerList.RemoveAt(index);
    }

    /// <summary>
    /// An index at or past Count appends instead of throwing. A negative index still throws from
    /// ArrayList.Insert.
    /// </summary>
    internal void Insert(int index, Shape shape)
    {
        if (index >= Count)
        {
            InnerList.Add(shape);
            return;
        }
        InnerList.Insert(index, shape);
    }

    internal void RemoveFromList(Shape shape)
    {
        InnerList.Remove(shape);
    }

    /// <summary>
    /// Removes at most the first shape with the id. Stopping right after RemoveShape is required
    /// because the removal changes InnerList, and continuing the foreach would make the ArrayList
    /// enumerator throw.
    /// </summary>
    internal void RemoveById(int id)
    {
        foreach (Shape shape in this)
        {
            if (shape.eke() == id)
            {
                RemoveShape(shape);
                break;
            }
        }
    }

    /// <summary>
    /// A negative count removes rows, with row as the first removed row. The note and chart lists
    /// are updated first. Then each shape's formula bytes and its list or combo box source bytes
    /// are rewritten, including ekn() shapes. Only non-ekn() shapes have their anchors moved.
    /// Absolute shapes keep their anchors.
    /// </summary>
    internal void InsertRows(int row, int count, Worksheet2 sheet, bool flag)
    {
        if (count == 0)
            return;
        if (Worksheet.jvb().Count != 0)
            Worksheet.jvb().mkc(row, count);
        if (Worksheet.jwi().Count != 0)
            Worksheet.jwi().ajwp(row, count, sheet, flag);
        foreach (Shape shape in this)
        {
            if (shape.enj() != null)
            {
                byte[] data = shape.enj();
                ByteSearch.amfk(sheet, flag, row, count, 0, 0, 0, data.Length - 1, data);
            }
            switch (shape.eky())
            {
                case PacketKind.ListBox:
                {
                    spr6159 listBox = (spr6159)shape;
                    if (listBox.ahlt() != null)
                    {
                        byte[] data = listBox.ahlt();
                        ByteSearch.amfk(sheet, flag, row, count, 0, 0, 0, data.Length - 1, data);
                    }
                    break;
                }
                case PacketKind.ComboBox:
                {
                    spr652 comboBox = (spr652)shape;
                    if (comboBox.aawh() != null)
                    {
                        byte[] data = comboBox.aawh();
                        ByteSearch.amfk(sheet, flag, row, count, 0, 0, 0, data.Length - 1, data);
                    }
                    break;
                }
            }
            if (shape.ekn())
                continue;
            switch (shape.ela())
            {
                case ShapeAnchorMode.Move:
                {
                    int top = shape.elb();
                    if (row > top)
                        break;
                    // row - count is the first row after a deleted block. Example: row 5, count -3
                    // deletes rows 5..7, so a top of 9 becomes 6 and a top of 6 moves to row 5
                    // with its offset reset to 0.
                    if (count >= 0 || row - count <= top)
                    {
                        top += count;
                    }
                    else
                    {
                        shape.eld(0);
                        top = row;
                    }
                    // A top past row index 1048575 throws instead of being stored, and the anchor
                    // is left unchanged.
                    if (top > 1048575)
                        throw new SpreadsheetException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                    shape.ejm(top);
                    break;
                }
                case ShapeAnchorMode.MoveAndSize:
                {
                    int top = shape.elb();
                    int bottom = shape.eli();
                    int bottomOffset = shape.elj();
                    // Insertion below the top row only stretches the shape when it lands within
                    // the rows the shape uses. Example: top 2, bottom 6 with offset 0 uses rows up
                    // to 5, so inserting 3 rows at 4 moves the bottom to 9, while inserting at 6
                    // changes nothing.
                    if (count > 0)
                    {
                        if (row > top)
                        {
                            if (bottomOffset == 0)
                                bottom--;
                            if (row > bottom)
                                break;
                            bottom += count;
                            if (bottomOffset == 0)
                                bottom++;
                            shape.ekh().aubk().ehk(bottom);
                        }
                        else
                        {
                            top += count;
                            bottom += count;
                            if (top > 1048575 || bottom > 1048575)
                                throw new SpreadsheetException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                            shape.ekh().aubk().ehl(top);
                            shape.ekh().aubk().ehk(bottom);
                        }
                    }
                    else
                    {
                        // last is the last row the shape uses, and end is the last deleted row.
                        // Example: row 5, count -3 gives end 7.
                        int last = bottomOffset == 0 ? bottom - 1 : bottom;
                        int end = row - count - 1;
                        // A deletion starting inside the shape either cuts the shape off at row
                        // with offset 0, when it reaches past the shape's last row, or pulls the
                        // bottom up by the number of deleted rows.
                        if (row >= top)
                        {
                            if (row > last)
                                break;
                            if (end >= last)
                            {
                                shape.ekh().aubk().ehk(row);
                                shape.ekh().aubk().ehr(0);
                            }
                            else
                            {
                                shape.ekh().aubk().ehk(bottom + count);
                            }
                        }
                        else if (end >= top)
                        {
                            if (end >= last)
                            {
                                shape.ekh().aubk().ehl(row);
                                shape.ekh().aubk().ehi(0);
                                shape.ekh().aubk().ehk(row);
                                shape.ekh().aubk().ehr(0);
                            }
                            else
                            {
                                top = row;
                                shape.ekh().aubk().ehi(0);
                                bottom += count;
                                shape.ekh().aubk().ehl(top);
                                shape.ekh().aubk().ehk(bottom);
                            }
                        }
                        else
                        {
                            top += count;
                            bottom += count;
                            shape.ekh().aubk().ehl(top);
                            shape.ekh().aubk().ehk(bottom);
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Column counterpart of InsertRows with the same rules: a negative count removes columns, and
    /// a left or right past column index 16383 throws. The note and chart lists and the formula
    /// bytes are updated through the column variants.
    /// </summary>
    internal void InsertColumns(int column, int count, Worksheet2 sheet, bool flag)
    {
        if (count == 0)
            return;
        if (Worksheet.jvb().Count != 0)
            Worksheet.jvb().mjz(column, count);
        if (Worksheet.jwi().Count != 0)
            Worksheet.jwi().ajwo(column, count, sheet, flag);
        foreach (Shape shape in this)
        {
            if (shape.enj() != null)
            {
                byte[] data = shape.enj();
                ByteSearch.amfi(sheet, flag, column, count, 0, 0, 0, data.Length - 1, data);
            }
            switch (shape.eky())
            {
                case PacketKind.ListBox:
                {
                    spr6159 listBox = (spr6159)shape;
                    if (listBox.ahlt() != null)
                    {
                        byte[] data = listBox.ahlt();
                        ByteSearch.amfi(sheet, flag, column, count, 0, 0, 0, data.Length - 1, data);
                    }
                    break;
                }
                case PacketKind.ComboBox:
                {
                    spr652 comboBox = (spr652)shape;
                    if (comboBox.aawh() != null)
                    {
                        byte[] data = comboBox.aawh();
                        ByteSearch.amfi(sheet, flag, column, count, 0, 0, 0, data.Length - 1, data);
                    }
                    break;
                }
            }
            if (shape.ekn())
                continue;
            switch (shape.ela())
            {
                case ShapeAnchorMode.Move:
                {
                    int left = shape.ele();
                    if (column > left)
                        break;
                    // Example: column 3, count -2 deletes columns 3..4, so a left of 6 becomes 4
                    // and a left of 4 moves to column 3 with offset 0.
                    if (count >= 0 || column - count <= left)
                    {
                        left += count;
                    }
                    else
                    {
                        shape.ejr(0);
                        left = column;
                    }
                    if (left > 16383)
                        throw new SpreadsheetException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    shape.elf(left);
                    break;
                }
                case ShapeAnchorMode.MoveAndSize:
                {
                    int left = shape.ele();
                    int right = shape.ell();
                    int rightOffset = shape.eln();
                    if (count > 0)
                    {
                        if (column > left)
                        {
                            if (rightOffset == 0)
                                right--;
                            if (column > right)
                                break;
                            right += count;
                            if (rightOffset == 0)
                                right++;
                            shape.ekh().aubk().ehn(right);
                        }
                        else
                        {
                            left += count;
                            right += count;
                            if (left > 16383 || right > 16383)
                                throw new SpreadsheetException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                            shape.ekh().aubk().ehg(left);
                            shape.ekh().aubk().ehn(right);
                        }
                    }
                    else
                    {
                        // last is the last column the shape uses, and end is the last deleted
                        // column. The branches below mirror the row logic: clip, pull in,
                        // collapse, or shift.
                        int last = rightOffset == 0 ? right - 1 : right;
                        int end = column - count - 1;
                        if (column >= left)
                        {
                            if (column > last)
                                break;
                            if (end >= last)
                            {
                                shape.ekh().aubk().ehn(column);
                                shape.ekh().aubk().eho(0);
                            }
                            else
                            {
                                shape.ekh().aubk().ehn(right + count);
                            }
                        }
                        else if (end >= left)
                        {
                            if (end >= last)
                            {
                                shape.ekh().aubk().ehg(column);
                                shape.ekh().aubk().ehp(0);
                                shape.ekh().aubk().ehn(column);
                                shape.ekh().aubk().eho(0);
                            }
                            else
                            {
                                left = column;
                                shape.ekh().aubk().ehp(0);
                                right += count;
                                shape.ekh().aubk().ehg(left);
                                shape.ekh().aubk().ehn(right);
                            }
                        }
                        else
                        {
                            left += count;
                            right += count;
                            shape.ekh().aubk().ehg(left);
                            shape.ekh().aubk().ehn(right);
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The note and chart lists are always updated. For MoveUp and MoveLeft the method stops there,
    /// leaving shape formulas and anchors unchanged. Otherwise formula bytes are rewritten for
    /// every shape, and then anchors are shifted down or right.
    /// </summary>
    internal void ShiftCells(CellRange2 range, int count, FillMode5 mode, Worksheet2 sheet, bool flag)
    {
        if (count == 0)
            return;
        if (Worksheet.jvb().Count != 0)
            Worksheet.jvb().mkb(range, count, mode);
        if (Worksheet.jwi().Count != 0)
            Worksheet.jwi().ajwo(range, count, mode, sheet, flag);
        if (mode == FillMode5.MoveUp || mode == FillMode5.MoveLeft)
            return;
        foreach (Shape shape in this)
        {
            if (shape.enj() != null)
            {
                byte[] data = shape.enj();
                ByteSearch.amfi(range, count, mode, sheet, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
            }
            switch (shape.eky())
            {
                case PacketKind.ListBox:
                {
                    spr6159 listBox = (spr6159)shape;
                    if (listBox.ahlt() != null)
                    {
                        byte[] data = listBox.ahlt();
                        ByteSearch.amfi(range, count, mode, sheet, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
                    }
                    break;
                }
                case PacketKind.ComboBox:
                {
                    spr652 comboBox = (spr652)shape;
                    if (comboBox.aawh() != null)
                    {
                        byte[] data = comboBox.aawh();
                        ByteSearch.amfi(range, count, mode, sheet, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
                    }
                    break;
                }
            }
        }
        switch (mode)
        {
            case FillMode5.MoveDown:
                ShiftShapesDown(range, count);
                break;
            case FillMode5.MoveRight:
                ShiftShapesRight(range, count);
                break;
        }
    }

    /// <summary>
    /// Move and MoveAndSize shapes pass only when their ele(), elb() and eli() values clear three
    /// comparisons against the range. A passing Move shape has ehg set to ele() + count. A
    /// MoveAndSize shape shifts one of two anchor values by count, depending on how ele() compares
    /// with the range's rows.
    /// </summary>
    private void ShiftShapesRight(CellRange2 range, int count)
    {
        foreach (Shape shape in this)
        {
            if (shape.ekn())
                continue;
            switch (shape.ela())
            {
                case ShapeAnchorMode.Move:
                {
                    int first = shape.ele();
                    int second = shape.elb();
                    int third = shape.eli();
                    if (first < range.FirstRow)
                        break;
                    if (range.FirstColumn > second)
                        break;
                    if (range.LastColumn < third)
                        break;
                    shape.ekh().aubk().ehg(first + count);
                    break;
                }
                case ShapeAnchorMode.MoveAndSize:
                {
                    int first = shape.ele();
                    int second = shape.elb();
                    int third = shape.eli();
                    if (range.FirstColumn > second)
                        break;
                    if (range.LastColumn < third)
                        break;
                    if (first < range.FirstRow)
                    {
                        if (first > range.LastRow)
                            break;
                        spr4438 anchor = shape.ekh().aubk();
                        anchor.ehn(anchor.ehr() + count);
                    }
                    else
                    {
                        spr4438 anchor = shape.ekh().aubk();
                        anchor.ehg(anchor.eho() + count);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same filtering with ele(), ell() and elb() against the range. A passing Move shape goes
    /// through ejm(elb() + count). A MoveAndSize shape shifts either its ehq() or its ehm() value
    /// by count.
    /// </summary>
    private void ShiftShapesDown(CellRange2 range, int count)
    {
        foreach (Shape shape in this)
        {
            if (shape.ekn())
                continue;
            switch (shape.ela())
            {
                case ShapeAnchorMode.Move:
                {
                    int first = shape.ele();
                    int last = shape.ell();
                    int top = shape.elb();
                    if (range.FirstRow > first)
                        break;
                    if (range.LastRow < last)
                        break;
                    if (top > range.FirstColumn)
                        break;
                    shape.ejm(top + count);
                    break;
                }
                case ShapeAnchorMode.MoveAndSize:
                {
                    int first = shape.ele();
                    int last = shape.ell();
                    int top = shape.elb();
                    if (range.FirstRow > first)
                        break;
                    if (range.LastRow < last)
                        break;
                    if (top < range.FirstColumn)
                    {
                        if (top > range.LastColumn)
                            break;
                        spr4438 anchor = shape.ekh().aubk();
                        anchor.ehk(anchor.ehq() + count);
                    }
                    else
                    {
                        spr4438 anchor = shape.ekh().aubk();
                        anchor.ehl(anchor.ehm() + count);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A group's children are removed first, recursively, so nested groups empty from the bottom
    /// up. Taking a shape out of the list always happens. Side-list cleanup runs only for a
    /// Worksheet2 parent, and then even if the shape was not in the list. Pictures also release
    /// their image index after being taken out of the list.
    /// </summary>
    internal void RemoveShape(Shape shape)
    {
        if (shape.ekj())
        {
            spr3962 group = (spr3962)shape;
            Shape[] children = group.ajjz();
            if (children != null && children.Length != 0)
            {
                foreach (Shape child in children)
                    RemoveShape(child);
            }
        }
        InnerList.Remove(shape);
        if (!(m_parent is Worksheet2))
            return;
        switch (shape.eky())
        {
            case PacketKind.Chart:
                m_worksheet.jwi().ajwo(((RecordInfo)shape).ajwc());
                break;
            case PacketKind.TextBox:
                m_worksheet.jwd().aasi((spr4028)shape);
                break;
            case PacketKind.Picture:
                m_worksheet.jwa().atzt((RangeRef)shape);
                ReleaseImage(((RangeRef)shape).mgk());
                break;
            case PacketKind.CheckBox:
                m_worksheet.jwe().tvi((spr1720)shape);
                break;
            case PacketKind.ComboBox:
            {
                // Removing a combo box lowers by one the count kept by the drawing part's mhz()
                // object.
                spr8680 counter = Drawing.mhz();
                counter.tux(counter.tuz() - 1);
                break;
            }
            case PacketKind.OleObject:
                m_worksheet.jwf().alqr((spr4190)shape);
                break;
            case PacketKind.Comment:
                m_worksheet.jvb().mjz(((spr2705)shape).ajkc());
                break;
        }
        // The cast holds because the Worksheet2 check above has already returned for any other
        // parent.
        Worksheet2 worksheet = (Worksheet2)m_parent;
        if (worksheet.jtz != null)
            worksheet.jtz.avst(shape);
    }

    /// <summary>
    /// Image indexes are 1-based, so 0 means no image and entry imageIndex - 1 is the stored image.
    /// An image still used on any sheet only gets ansk() called on its entry. Otherwise the entry
    /// is removed and every higher index is lowered by one. Example: releasing 3 of 5 renumbers 4
    /// to 3 and 5 to 4.
    /// </summary>
    internal void ReleaseImage(int imageIndex)
    {
        if (imageIndex == 0)
            return;
        if (IsImageUsed(imageIndex))
        {
            m_drawing.mhx().anrm().altm(imageIndex - 1).ansk();
            return;
        }
        m_drawing.mhx().anrm().RemoveAt(imageIndex - 1);
        DecrementImageIndexes(imageIndex);
    }

    /// <summary>
    /// Checks every sheet whose jxi() is non-null and whose jxh() collection has shapes. The
    /// picture being released has already been taken out of its list by RemoveShape, so it does not
    /// count itself.
    /// </summary>
    internal bool IsImageUsed(int imageIndex)
    {
        for (int i = 0; i < Sheets.Count; i++)
        {
            Worksheet2 worksheet = Sheets.rgd(i);
            if (worksheet.jxi() == null)
                continue;
            if (worksheet.jxh().Count <= 0)
                continue;
            if (worksheet.jxh().IsImageReferenced(imageIndex))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Descends into each chart's own shape collection. Pictures and OLE objects are matched on the
    /// value stored under key 16644 in their aubf() properties, where a stored 0 never matches.
    /// </summary>
    internal bool IsImageReferenced(int imageIndex)
    {
        for (int i = 0; i < Count; i++)
        {
            PacketKind kind = this[i].eky();
            if (kind == PacketKind.Chart)
            {
                Owner chartShapes = ((RecordInfo)this[i]).ajwc().ptz();
                if (chartShapes != null && chartShapes.IsImageReferenced(imageIndex))
                    return true;
                continue;
            }
            if (kind == PacketKind.Picture || kind == PacketKind.OleObject)
            {
                int index = this[i].ekh().aubf().axqh((ushort)16644, 0);
                if (index != 0 && index == imageIndex)
                    return true;
            }
        }
        return false;
    }

    internal void DecrementImageIndexes(int imageIndex)
    {
        for (int i = 0; i < Sheets.Count; i++)
        {
            Worksheet2 worksheet = Sheets.rgd(i);
            if (worksheet.jxi() == null)
                continue;
            if (worksheet.jxh().Count <= 0)
                continue;
            worksheet.jxh().ShiftImageIndexes(imageIndex);
        }
    }

    /// <summary>
    /// Lowers by one every stored index above the released one in this collection and in nested
    /// chart collections, so the indexes stay aligned with the shortened image list.
    /// </summary>
    internal void ShiftImageIndexes(int imageIndex)
    {
        for (int i = 0; i < Count; i++)
        {
            PacketKind kind = this[i].eky();
            if (kind == PacketKind.Chart)
            {
                Owner chartShapes = ((RecordInfo)this[i]).ajwc().ptz();
                if (chartShapes != null)
                    chartShapes.ShiftImageIndexes(imageIndex);
                continue;
            }
            if (kind == PacketKind.Picture || kind == PacketKind.OleObject)
            {
                int index = this[i].ekh().aubf().axqh((ushort)16644, 0);
                if (index != 0 && index > imageIndex)
                    this[i].ekh().aubf().axqi((ushort)16644, RecordKind.Integer, index - 1);
            }
        }
    }

    /// <summary>
    /// Only a shape with id 0 gets an id and is registered with the drawing part along with the
    /// stream; the result is mhz's return value, or 0 for a shape that already had an id. Either
    /// way the shape is appended. Example: with the counter at 4, a new shape gets id 5.
    /// </summary>
    internal int AddShape(Shape shape, Stream stream)
    {
        int result = 0;
        if (shape.eke() == 0)
        {
            m_shapeCounter++;
            shape.eix(m_shapeCounter);
            result = m_drawing.mhz(shape, stream);
        }
        InnerList.Add(shape);
        return result;
    }

    /// <summary>
    /// Stream-free form: a shape with id 0 gets the next id and is registered with the drawing
    /// part, and every shape is appended.
    /// </summary>
    internal void AddShape(Shape shape)
    {
        if (shape.eke() == 0)
        {
            m_shapeCounter++;
            shape.eix(m_shapeCounter);
            m_drawing.mhz(shape);
        }
        InnerList.Add(shape);
    }

    /// <summary>
    /// Appends only; the shape keeps its current id and is not registered with the drawing part.
    /// </summary>
    internal void AppendShape(Shape shape, Stream stream)
    {
        InnerList.Add(shape);
    }

    internal bool IsWorkbookContext
    {
        get { return m_parent is WorkbookContext2; }
    }

    internal bool IsCellFormat
    {
        get { return m_parent is CellFormat; }
    }

    internal object Parent
    {
        get { return m_parent; }
    }

    internal ArrayList GetShapes(PacketKind kind)
    {
        return new ArrayList();
    }

    internal SheetCollection2 Sheets
    {
        get { return m_sheets; }
    }

    /// <summary>
    /// Rewrites sheet references after sheets are renumbered: in the chart list, in each shape's
    /// formula bytes, and in the raw records of each shape's eki().tug list. sheetMap maps an old
    /// 0-based index to a new one and is looked up with int keys. Records whose first byte is
    /// neither 4 nor 9 are left as they are.
    /// </summary>
    internal void UpdateSheetIndexes(Hashtable sheetMap)
    {
        if (m_worksheet.jwi().Count > 0)
            m_worksheet.jwi().ajwo(sheetMap);
        foreach (Shape shape in this)
        {
            if (shape.enj() != null)
                ByteSearch.amfi(shape.enj(), 0, shape.enj().Length - 1, sheetMap, m_sheets);
            if (shape.eki().tug == null || shape.eki().tug.Count == 0)
                continue;
            foreach (byte[] record in shape.eki().tug)
            {
                byte type = record[0];
                if (type == 4)
                {
                    // A type 4 record holds a 16-bit length at byte 4, and the 1-based sheet index
                    // sits right after that many bytes counted from byte 6. Example: a length of 3
                    // puts the index in bytes 9 and 10, and a stored 2 is looked up as 1.
                    int length = BitConverter.ToUInt16(record, 4);
                    int index = BitConverter.ToUInt16(record, 6 + length) - 1;
                    if (sheetMap[index] != null)
                    {
                        int newIndex = (int)sheetMap[index] + 1;
                        Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, record, 6 + length, 2);
                    }
                }
                else if (type == 9)
                {
                    // For a type 9 record, a non-zero value at byte 4 means the 16-bit length at
                    // byte 6 bounds the span starting at byte 12 that is passed to
                    // ByteSearch.amfi.
                    int length = BitConverter.ToUInt16(record, 4);
                    if (length != 0)
                    {
                        length = BitConverter.ToUInt16(record, 6);
                        ByteSearch.amfi(record, 12, 12 + length, sheetMap, m_sheets);
                    }
                }
            }
        }
    }

    internal Worksheet2 Worksheet
    {
        get { return m_worksheet; }
    }

    /// <summary>
    /// True as soon as any shape reports the GroupBox kind; an empty collection gives false.
    /// </summary>
    internal bool HasGroupBox
    {
        get
        {
            foreach (Shape shape in this)
            {
                if (shape.eky() == PacketKind.GroupBox)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Shapes with a non-empty ehu string and a non-null eki() first pass that string to tuo.
    /// Charts delegate to their context's pwd(). Every other shape has its formula bytes replaced
    /// by ByteSlicer.ajud's result, and list and combo boxes also have their source bytes replaced.
    /// </summary>
    internal void SliceFormulas()
    {
        Owner shapes = this;
        for (int i = 0; i < shapes.Count; i++)
        {
            Shape shape = shapes[i];
            if (!string.IsNullOrEmpty(shape.ehu) && shape.eki() != null)
                shape.eki().tuo(m_sheets, m_worksheet, shape.ehu);
            PacketKind kind = shape.eky();
            if (kind == PacketKind.Chart)
            {
                WorkbookContext2 context = ((RecordInfo)shape).ajwc();
                context.pwd();
                continue;
            }
            byte[] data;
            switch (kind)
            {
                case PacketKind.ListBox:
                {
                    data = shape.enj();
                    if (data != null)
                        shape.emb(ByteSlicer.ajud(data, 0));
                    spr6159 listBox = (spr6159)shape;
                    data = listBox.ahlt();
                    if (data != null)
                        listBox.ahlu(ByteSlicer.ajud(data, 0));
                    break;
                }
                case PacketKind.ComboBox:
                {
                    data = shape.enj();
                    if (data != null)
                        shape.emb(ByteSlicer.ajud(data, 0));
                    spr652 comboBox = (spr652)shape;
                    data = comboBox.aawh();
                    if (data != null)
                        comboBox.aawg(ByteSlicer.ajud(data, 0));
                    break;
                }
                default:
                    data = shape.enj();
                    if (data != null)
                        shape.emb(ByteSlicer.ajud(data, 0));
                    break;
            }
        }
    }

    /// <summary>
    /// Runs ejj() on every shape. Charts delegate to their context's pwc(). Every other shape has
    /// its formula bytes, and for list and combo boxes also their source bytes, replaced by
    /// Compressor.pge's result.
    /// </summary>
    internal void CompressFormulas()
    {
        Owner shapes = this;
        for (int i = 0; i < shapes.Count; i++)
        {
            Shape shape = shapes[i];
            shape.ejj();
            PacketKind kind = shape.eky();
            if (kind == PacketKind.Chart)
            {
                WorkbookContext2 context = ((RecordInfo)shape).ajwc();
                context.pwc();
                continue;
            }
            byte[] data;
            switch (kind)
            {
                case PacketKind.ListBox:
                {
                    data = shape.enj();
                    if (data != null)
                        shape.emb(Compressor.pge(data, 0, 0, 0, false));
                    spr6159 listBox = (spr6159)shape;
                    data = listBox.ahlt();
                    if (data != null)
                        listBox.ahlu(Compressor.pge(data, 0, 0, 0, false));
                    break;
                }
                case PacketKind.ComboBox:
                {
                    data = shape.enj();
                    if (data != null)
                        shape.emb(Compressor.pge(data, 0, 0, 0, false));
                    spr652 comboBox = (spr652)shape;
                    data = comboBox.aawh();
                    if (data != null)
                        comboBox.aawg(Compressor.pge(data, 0, 0, 0, false));
                    break;
                }
                default:
                    data = shape.enj();
                    if (data != null)
                        shape.emb(Compressor.pge(data, 0, 0, 0, false));
                    break;
            }
        }
    }

    /// <summary>
    /// Creates an unplaced shape of the kind, and always returns a shape. Text boxes and check
    /// boxes are entered in the worksheet's lists. Any kind without a case, including pictures, OLE
    /// objects, charts and comments, becomes a plain Shape built with a null third argument.
    /// </summary>
    internal Shape CreateShape(PacketKind kind)
    {
        Shape shape;
        switch (kind)
        {
            case PacketKind.Group:
                shape = new spr3962(this);
                AddShape(shape);
                break;
            case PacketKind.Line:
                shape = new spr4340(this);
                AddShape(shape);
                break;
            case PacketKind.Rectangle:
                shape = new spr5248(this);
                AddShape(shape);
                break;
            case PacketKind.Oval:
                shape = new spr2003(this);
                AddShape(shape);
                break;
            case PacketKind.Arc:
                shape = new spr5913(this);
                AddShape(shape);
                break;
            case PacketKind.TextBox:
                shape = new spr4028(this);
                AddShape(shape);
                Worksheet.jwd().aasj((spr4028)shape);
                break;
            case PacketKind.Button:
                shape = new spr10042(this);
                AddShape(shape);
                break;
            case PacketKind.CheckBox:
                shape = new spr1720(this);
                AddShape(shape);
                Worksheet.jwe().tvj((spr1720)shape);
                break;
            case PacketKind.OptionButton:
                shape = new spr2399(this);
                AddShape(shape);
                break;
            case PacketKind.Label:
                shape = new SessionPacket(this);
                AddShape(shape);
                break;
            case PacketKind.Spinner:
                shape = new spr6902(this);
                AddShape(shape);
                break;
            case PacketKind.ScrollBar:
                shape = new spr6696(this);
                AddShape(shape);
                break;
            case PacketKind.ListBox:
                shape = new spr6159(this);
                AddShape(shape);
                break;
            case PacketKind.GroupBox:
                shape = new spr979(this);
                AddShape(shape);
                break;
            case PacketKind.ComboBox:
                shape = new spr652(this);
                AddShape(shape);
                break;
            case PacketKind.AutoShape:
                shape = new spr2482(this);
                AddShape(shape);
                break;
            default:
                shape = new Shape(this, kind, null);
                AddShape(shape);
                break;
        }
        return shape;
    }
}
