/*
 * Keeps the ordered list of drawing objects that belong to one sheet, group or cell, and creates,
 * clones, groups, moves and removes those objects. New objects reach the list through AddItem or
 * AddWithStream, which take the next id from lastId and register the object with the
 * ShapeContainer built in the constructor. Some kinds are also mirrored in the workbook's own
 * lists of pictures, text boxes, check boxes, OLE objects, comments and charts, and RemoveShape
 * takes those entries out again when the parent is a Workbook2. Row, column and cell-shift edits
 * move each shape's anchor and rewrite the formula bytes it carries, while ParseFormulas and
 * SerializeFormulas convert formula data on load and save. Pictures refer to a shared image store
 * by index, so removing one checks every sheet before the image is dropped and later indexes are
 * renumbered.
 */
using System;
using System.IO;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds Cell4 objects in CollectionBase's InnerList in the order they were added. Position
/// matters, because the indexers, RemoveShapeAt, DeleteAt and InsertShape all work by index.
/// </summary>
internal class ShapeCollection : CollectionBase
{
    /// <summary>
    /// Shared context used to register tables, reach sheets by index and count objects. CloneShape
    /// compares it with the source shape's context to decide whether ids and macro tokens are kept.
    /// </summary>
    private SheetContext3 context;
    private Workbook2 workbook;
    /// <summary>
    /// The owner's runtime type sets the behaviour: a SheetContext2 makes IsInGroup true, a Cell6
    /// makes IsInCell true, and RemoveShape updates the workbook lists and selection only when it
    /// is a Workbook2.
    /// </summary>
    private object parent;
    /// <summary>
    /// Highest id handed out so far. AddItem and AddWithStream increment it before use for any
    /// shape whose id is 0, so the first new shape gets id 1. It is a ushort, so the LastId setter
    /// truncates larger values.
    /// </summary>
    private ushort lastId;
    /// <summary>
    /// Registers new shapes and their streams and gives access to the record source and image list.
    /// It is assigned once in the constructor.
    /// </summary>
    private ShapeContainer container;
    /// <summary>
    /// Created lazily by the Records property. GetRecords returns the raw field, so it is null
    /// until Records is read or set or CopyFrom shares the source's list.
    /// </summary>
    private ArrayList records;

    /// <summary>
    /// An index of -1 asks the source to create a fresh container; any other index builds a
    /// ShapeContainer over that position of the source. lastId starts at 0, so ids begin at 1 once
    /// shapes are added.
    /// </summary>
    internal ShapeCollection(SheetContext3 context, Workbook2 workbook, RecordSource source, object parent, int index)
    {
        this.parent = parent;
        this.context = context;
        this.workbook = workbook;
        if (index == -1)
        {
            container = source.CreateContainer(this, source);
        }
        else
        {
            container = new ShapeContainer(this, source, index);
        }
        lastId = 0;
    }

    #region Properties
    /// <summary>
    /// Never returns null, because the first read creates an empty list. Setting it replaces the
    /// list, so a caller holding the old list no longer sees later changes.
    /// </summary>
    internal ArrayList Records
    {
        get
        {
            if (records == null)
            {
                records = new ArrayList();
            }
            return records;
        }
        set
        {
            records = value;
        }
    }

    internal ShapeContainer Container
    {
        get { return container; }
    }

    /// <summary>
    /// Reads through the container on every call rather than caching, so it always reflects the
    /// container's current source.
    /// </summary>
    internal RecordSource Source
    {
        get { return container.GetSource(); }
    }

    /// <summary>
    /// A bad index throws ArgumentOutOfRangeException from ArrayList, and an entry that is not a
    /// Cell4 throws InvalidCastException.
    /// </summary>
    public Cell4 this[int index]
    {
        get { return (Cell4)InnerList[index]; }
    }

    /// <summary>
    /// Linear search using a case-insensitive string.Compare. It returns the first match in list
    /// order, so with duplicate names only the earliest is reachable, and it returns null when
    /// nothing matches.
    /// </summary>
    public Cell4 this[string name]
    {
        get
        {
            for (int index = 0; index < Count; index++)
            {
                if (string.Compare(this[index].GetName(), name, true) == 0)
                {
                    return this[index];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The setter casts to ushort, so 65537 is stored as 1. AddItem continues counting from
    /// whatever value is stored here.
    /// </summary>
    internal int LastId
    {
        get { return lastId; }
        set { lastId = (ushort)value; }
    }

    /// <summary>
    /// True only when the parent is a SheetContext2. Several Add methods return null or skip the
    /// workbook lists depending on this, and in-group placement uses group coordinates instead of
    /// cell anchors.
    /// </summary>
    internal bool IsInGroup
    {
        get { return parent is SheetContext2; }
    }

    /// <summary>
    /// Group returns null while this is true, so shapes inside a cell cannot be grouped.
    /// </summary>
    internal bool IsInCell
    {
        get { return parent is Cell6; }
    }

    internal object Parent
    {
        get { return parent; }
    }

    internal SheetContext3 Context
    {
        get { return context; }
    }

    internal Workbook2 Workbook
    {
        get { return workbook; }
    }

    /// <summary>
    /// Scans the whole list on each call and stops at the first GroupBox. It is false for an empty
    /// collection.
    /// </summary>
    internal bool HasGroupBox
    {
        get
        {
            foreach (Cell4 shape in this)
            {
                if (shape.GetKind() == ObjectKind.GroupBox)
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Unlike Records, this does not create a list, so it returns null until one has been set or
    /// read.
    /// </summary>
    internal ArrayList GetRecords()
    {
        return records;
    }

    /// <summary>
    /// Maps the three ItemType values that have their own shape classes (Rectangle, Ellipse as
    /// Oval, Arc) to an ObjectKind. This matches the class choice the AddAutoShape overloads make.
    /// </summary>
    internal static ObjectKind GetObjectKind(ItemType type)
    {
        switch (type)
        {
            case ItemType.Rectangle:
                return ObjectKind.Rectangle;
            case ItemType.Ellipse:
                return ObjectKind.Oval;
            case ItemType.Arc:
                return ObjectKind.Arc;
            // Any other ItemType counts as OfficeArt, the kind the AverageRecord fallback in
            // AddAutoShape produces.
            default:
                return ObjectKind.OfficeArt;
        }
    }

    /// <summary>
    /// Passes the section each shape carries to RegisterSection with a size of 0, and attaches the
    /// bound context of each chart to the root context. Each cast assumes the class that the Add
    /// and Clone methods create for that kind. Kinds not listed, such as Line, Picture, Group or
    /// Comment, are skipped.
    /// </summary>
    internal void RegisterSections()
    {
        foreach (Cell4 nextItem in this)
        {
            switch (nextItem.GetKind())
            {
                case ObjectKind.Rectangle:
                    RegisterSection(((AutoShape)nextItem).GetSection(), 0);
                    break;
                case ObjectKind.Oval:
                    RegisterSection(((ControlRecord)nextItem).GetSection(), 0);
                    break;
                case ObjectKind.Arc:
                    RegisterSection(((ControlShape)nextItem).GetSection(), 0);
                    break;
                // Charts have no section here; their bound SheetContext2 is attached to the
                // context's root instead.
                case ObjectKind.Chart:
                    {
                        SheetContext2 chart = ((ContextBinding)nextItem).Binding();
                        chart.Attach(Context.GetRootContext());
                    }
                    break;
                // Text boxes and buttons register their text section through GetTextSection rather
                // than GetSection.
                case ObjectKind.TextBox:
                    RegisterSection(((FormulaRecord2)nextItem).GetTextSection(), 0);
                    break;
                case ObjectKind.Button:
                    RegisterSection(((BorderRecord)nextItem).GetTextSection(), 0);
                    break;
                case ObjectKind.CheckBox:
                    RegisterSection(((StyleRecord)nextItem).GetSection(), 0);
                    break;
                case ObjectKind.OptionButton:
                    RegisterSection(((OleShape)nextItem).GetSection(), 0);
                    break;
                case ObjectKind.Label:
                    RegisterSection(((HyperlinkRecord)nextItem).GetSection(), 0);
                    break;
                case ObjectKind.GroupBox:
                    RegisterSection(((AxisRecord)nextItem).GetSection(), 0);
                    break;
                case ObjectKind.OfficeArt:
                    RegisterSection(((AverageRecord)nextItem).GetSection(), 0);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// A null section is ignored. A section without a table only gets its size assigned. A section
    /// with a table instead adds the table returned by PrepareTable to the context, and the size is
    /// not applied in that case.
    /// </summary>
    internal void RegisterSection(SheetSection section, int size)
    {
        if (section == null)
        {
            return;
        }

        if (section.GetTable() == null)
        {
            section.AssignSize(size);
        }
        else
        {
            context.AddTable(section.PrepareTable());
        }

        // Stops here when there are no entries, so MergeOverlappingEntries is never called on a
        // null or empty entry list.
        if (section.Entries() == null || section.Entries().Count == 0)
        {
            return;
        }

        // Merging runs before the loop, so entry tables are collected from the merged list, and
        // entries without a table are passed over.
        section.MergeOverlappingEntries();
        foreach (AreaRecord record in section.Entries())
        {
            if (record.GetTable() != null)
            {
                context.AddTable(record.GetTable());
            }
        }
    }

    /// <summary>
    /// Clones the shape into this collection and re-anchors the copy at the given cell. Internal
    /// shapes return null. The placement is forced to OneCell while the anchor is rewritten and
    /// restored afterwards, so the copy keeps the source's placement mode. The incoming offsets are
    /// sizes within the target row and column and are scaled to anchor units.
    /// </summary>
    public Cell4 CopyShapeAt(Cell4 shape, int row, int rowOffset, int column, int columnOffset)
    {
        if (shape.IsInternal())
        {
            return null;
        }

        // A copy-all edit format is used. CloneShape itself adds the clone to this collection, so
        // nothing further is added here.
        CellFormat9 format = new CellFormat9(false, EditFlags.CopyAll);
        Cell4 newCell = CloneShape(shape, null, format);
        ColumnStyleKind placement = newCell.GetPlacement();
        newCell.SetPlacement(ColumnStyleKind.OneCell);

        // The offset is scaled by MaxRowOffset over the row's height in units and rounded, so an
        // offset of half the row height becomes half of MaxRowOffset. Unlike the cell-range
        // AddShape, the result is not clamped.
        int size = Workbook.GetSizes().GetRowHeightUnits(row);
        rowOffset = (int)(rowOffset * RowLimits.MaxRowOffset / size + 0.5);
        // The column offset is converted the same way, using the column width and MaxColumnOffset.
        size = Workbook.GetSizes().GetColumnWidth(column);
        columnOffset = (int)(columnOffset * RowLimits.MaxColumnOffset / size + 0.5);

        newCell.GetFrame().GetAnchor().SetFirstRow(row);
        newCell.GetFrame().GetAnchor().SetFirstRowOffset(rowOffset);
        newCell.GetFrame().GetAnchor().SetFirstColumn(column);
        newCell.GetFrame().GetAnchor().SetFirstColumnOffset(columnOffset);
        // The last offsets receive the source's width and height. The OneCell handling in Group
        // also reads the last offsets as the shape's size.
        newCell.GetFrame().GetAnchor().SetLastColumnOffset(shape.GetWidth());
        newCell.GetFrame().GetAnchor().SetLastRowOffset(shape.GetHeight());
        // Restores the placement saved before the anchor was rewritten.
        newCell.SetPlacement(placement);
        return newCell;
    }

    /// <summary>
    /// Returns null inside a group. Outside one, the new check box is also added to the workbook's
    /// check-box list, and RemoveShape later takes it out.
    /// </summary>
    public StyleRecord AddCheckBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        if (IsInGroup)
        {
            return null;
        }
        StyleRecord checkBox = new StyleRecord(this);
        checkBox.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(checkBox);
        workbook.GetCheckBoxes().Add(checkBox);
        return checkBox;
    }

    /// <summary>
    /// Allowed inside groups, but only text boxes outside a group are mirrored in the workbook's
    /// text-box list.
    /// </summary>
    public FormulaRecord2 AddTextBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        FormulaRecord2 textBox = new FormulaRecord2(this);
        textBox.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(textBox);
        if (!IsInGroup)
        {
            workbook.GetTextBoxes().Add(textBox);
        }
        return textBox;
    }

    /// <summary>
    /// Returns null inside a group. Spinners are not mirrored in any workbook list.
    /// </summary>
    public AndRecord AddSpinner(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        if (IsInGroup)
        {
            return null;
        }
        AndRecord spinner = new AndRecord(this);
        spinner.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(spinner);
        return spinner;
    }

    /// <summary>
    /// Returns null inside a group. Like spinners, scroll bars are kept only in this collection.
    /// </summary>
    public ComboBoxShape AddScrollBar(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        if (IsInGroup)
        {
            return null;
        }
        ComboBoxShape scrollBar = new ComboBoxShape(this);
        scrollBar.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(scrollBar);
        return scrollBar;
    }

    /// <summary>
    /// No group check, unlike check boxes. The button is positioned with the same six-value cell
    /// bounds.
    /// </summary>
    public OleShape AddOptionButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        OleShape optionButton = new OleShape(this);
        optionButton.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(optionButton);
        return optionButton;
    }

    /// <summary>
    /// Built as a ChartFrameShape. InsertRows, ShiftCells and the formula passes later treat it as
    /// a ListBox with its own list formula.
    /// </summary>
    public ChartFrameShape AddListBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        ChartFrameShape listBox = new ChartFrameShape(this);
        listBox.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(listBox);
        return listBox;
    }

    /// <summary>
    /// Built as a ButtonShape. The ComboBox cases elsewhere read its list formula, and RemoveShape
    /// lowers the container's counter when one is removed.
    /// </summary>
    public ButtonShape AddComboBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        ButtonShape comboBox = new ButtonShape(this);
        comboBox.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(comboBox);
        return comboBox;
    }

    /// <summary>
    /// Sets the anchor placement to OneCell before SetBounds, so the bounds are interpreted in that
    /// mode. The text section's table is given type 8 and initial text, and the section is flagged
    /// as modified.
    /// </summary>
    public AxisRecord AddGroupBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        AxisRecord groupBox = new AxisRecord(this);
        groupBox.GetFrame().GetAnchor().SetPlacement(ColumnStyleKind.OneCell);
        groupBox.SetBounds(row, rowOffset, column, columnOffset, height, width);
        groupBox.GetTextSection().PrepareTable().SetType(8);
        groupBox.GetTextSection().PrepareTable().SetText(RecordTableEnumerator.b("", 0));
        groupBox.GetTextSection().Modified(true);
        AddItem(groupBox);
        return groupBox;
    }

    /// <summary>
    /// Adds a button anchored to the given cell offsets. It is not mirrored in the workbook lists.
    /// </summary>
    public BorderRecord AddButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        BorderRecord button = new BorderRecord(this);
        button.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(button);
        return button;
    }

    /// <summary>
    /// Adds a label anchored to the given cell offsets. It is not mirrored in the workbook lists.
    /// </summary>
    public HyperlinkRecord AddLabel(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        HyperlinkRecord label = new HyperlinkRecord(this);
        label.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(label);
        return label;
    }

    /// <summary>
    /// Only for collections inside a group; otherwise it returns null. The shape is added before
    /// its bounds are set. SetChildBounds takes left, top, width and height, an order that differs
    /// from this method's parameters.
    /// </summary>
    public HyperlinkRecord AddLabelInGroup(int top, int left, int height, int width)
    {
        if (!IsInGroup)
        {
            return null;
        }
        HyperlinkRecord label = new HyperlinkRecord(this);
        AddItem(label);
        label.SetChildBounds(left, top, width, height);
        return label;
    }

    /// <summary>
    /// Group-only, like AddLabelInGroup. The text box is not mirrored in the workbook's text-box
    /// list.
    /// </summary>
    public FormulaRecord2 AddTextBoxInGroup(int top, int left, int height, int width)
    {
        if (!IsInGroup)
        {
            return null;
        }
        FormulaRecord2 textBox = new FormulaRecord2(this);
        AddItem(textBox);
        textBox.SetChildBounds(left, top, width, height);
        return textBox;
    }

    /// <summary>
    /// Builds an AverageRecord, adds it, places it in group coordinates and then writes the control
    /// settings through a FormControlWriter. Unlike AddFormControl it does not set IsFormControl.
    /// </summary>
    public Cell4 AddFormControlInGroup(PrintScope scope, string linkedCell, string listRange, int value, bool isChecked, bool threeD, int top, int left, int height, int width)
    {
        if (!IsInGroup)
        {
            return null;
        }
        AverageRecord control = new AverageRecord(this);
        AddItem(control);
        control.SetChildBounds(left, top, width, height);
        FormControlWriter writer = new FormControlWriter(control);
        writer.SetScope(scope);
        writer.SetLinkedCell(linkedCell);
        writer.SetListRange(listRange);
        writer.SetValue(value);
        writer.SetChecked(isChecked);
        writer.SetThreeD(threeD);
        return control;
    }

    /// <summary>
    /// Sets IsFormControl and the cell bounds and writes every control setting before AddItem, so
    /// the shape gets its id and container registration only after the writer has run.
    /// </summary>
    public Cell4 AddFormControl(PrintScope scope, string linkedCell, string listRange, int value, bool isChecked, bool threeD, int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        AverageRecord control = new AverageRecord(this);
        control.IsFormControl = true;
        control.SetBounds(row, rowOffset, column, columnOffset, height, width);
        FormControlWriter writer = new FormControlWriter(control);
        writer.SetScope(scope);
        writer.SetLinkedCell(linkedCell);
        writer.SetListRange(listRange);
        writer.SetValue(value);
        writer.SetChecked(isChecked);
        writer.SetThreeD(threeD);
        AddItem(control);
        return control;
    }

    /// <summary>
    /// Rectangles are AutoShape objects, the class RegisterSections and CloneShape expect for the
    /// Rectangle kind.
    /// </summary>
    public AutoShape AddRectangle(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        AutoShape rectangle = new AutoShape(this);
        rectangle.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(rectangle);
        return rectangle;
    }

    /// <summary>
    /// Ovals are ControlRecord objects, matching the Oval cases elsewhere.
    /// </summary>
    public ControlRecord AddOval(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        ControlRecord oval = new ControlRecord(this);
        oval.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(oval);
        return oval;
    }

    /// <summary>
    /// Lines are GroupRecord objects, matching the Line cases in CloneShape and the AddShape
    /// overloads.
    /// </summary>
    public GroupRecord AddLine(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        GroupRecord line = new GroupRecord(this);
        line.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(line);
        return line;
    }

    /// <summary>
    /// Handles only Line and Picture; any other kind returns null and adds nothing. The result is
    /// placed Absolute, with the first offsets holding the position and the last offsets holding
    /// the width and height.
    /// </summary>
    public Cell4 AddShape(ObjectKind kind, int top, int left, int height, int width, byte[] data, bool useImageSize)
    {
        Cell4 cell = null;

        if (kind == ObjectKind.Line)
        {
            cell = new GroupRecord(this);
            AddItem(cell);
        }
        else if (kind == ObjectKind.Picture)
        {
            CommentShape picture = new CommentShape(this);
            cell = picture;
            // Without data the picture is added empty through AddItem. With data, AddWithStream
            // registers the bytes and returns the image index, which is stored on the picture.
            if (data == null)
            {
                AddItem(cell);
            }
            else
            {
                MemoryStream stream = new MemoryStream(data);
                picture.SetImageIndex(AddWithStream(picture, stream));
                stream.Close();
                RecordEntry image = picture.GetImage();
                // When useImageSize is set, the image's own width and height replace the requested
                // ones before they are written to the anchor.
                if (useImageSize)
                {
                    width = image.GetWidth();
                    height = image.GetHeight();
                }
            }
            // In this method every picture goes into the workbook's picture list, with or without
            // data and whether or not the collection is in a group.
            workbook.GetPictures().Add(picture);
        }

        if (cell != null)
        {
            cell.GetFrame().GetAnchor().SetPlacement(ColumnStyleKind.Absolute);
            cell.GetFrame().GetAnchor().SetFirstRowOffset(top);
            cell.GetFrame().GetAnchor().SetFirstColumnOffset(left);
            cell.GetFrame().GetAnchor().SetLastColumnOffset(width);
            cell.GetFrame().GetAnchor().SetLastRowOffset(height);
        }
        return cell;
    }

    /// <summary>
    /// Creates a shape of the given kind and anchors it between two cells, turning each of the four
    /// offsets from a size within its row or column into anchor units and clamping it at the
    /// maximum. Kinds without a case, such as Group, Polygon, Chart or Comment, return null and add
    /// nothing. The caller's placement is applied last.
    /// </summary>
    internal Cell4 AddShape(ObjectKind kind, ColumnStyleKind placement, int firstRow, int firstRowOffset, int firstColumn, int firstColumnOffset, int lastRow, int lastRowOffset, int lastColumn, int lastColumnOffset, byte[] data)
    {
        Cell4 cell = null;

        switch (kind)
        {
            case ObjectKind.Line:
                cell = new GroupRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Rectangle:
                cell = new AutoShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Oval:
                cell = new ControlRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Arc:
                cell = new ControlShape(this);
                AddItem(cell);
                break;
            case ObjectKind.TextBox:
                cell = new FormulaRecord2(this);
                AddItem(cell);
                // Text boxes and check boxes made here are mirrored in the workbook lists whether
                // or not the collection is in a group.
                Workbook.GetTextBoxes().Add((FormulaRecord2)cell);
                break;
            case ObjectKind.Button:
                cell = new BorderRecord(this);
                AddItem(cell);
                break;
            // Picture handling matches the Absolute overload, except that the requested size is
            // kept and the anchor is two-cell.
            case ObjectKind.Picture:
                {
                    CommentShape picture = new CommentShape(this);
                    cell = picture;
                    if (data == null)
                    {
                        AddItem(cell);
                    }
                    else
                    {
                        MemoryStream stream = new MemoryStream(data);
                        picture.SetImageIndex(AddWithStream(picture, stream));
                        stream.Close();
                    }
                    workbook.GetPictures().Add(picture);
                }
                break;
            case ObjectKind.CheckBox:
                cell = new StyleRecord(this);
                AddItem(cell);
                Workbook.GetCheckBoxes().Add((StyleRecord)cell);
                break;
            case ObjectKind.OptionButton:
                cell = new OleShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Label:
                cell = new HyperlinkRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Spinner:
                cell = new AndRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ScrollBar:
                cell = new ComboBoxShape(this);
                AddItem(cell);
                break;
            case ObjectKind.ListBox:
                cell = new ChartFrameShape(this);
                AddItem(cell);
                break;
            case ObjectKind.GroupBox:
                cell = new AxisRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ComboBox:
                cell = new ButtonShape(this);
                AddItem(cell);
                break;
            // data goes straight into a MemoryStream, so it must not be null here. The object is
            // added through AddWithStream and recorded in the workbook's OLE list.
            case ObjectKind.OleObject:
                {
                    EmbeddedObject oleObject = new EmbeddedObject(this);
                    cell = oleObject;
                    MemoryStream stream = new MemoryStream(data);
                    oleObject.SetDataIndex(AddWithStream(oleObject, stream));
                    stream.Close();
                    workbook.GetOleObjects().Add(oleObject);
                }
                break;
            case ObjectKind.OfficeArt:
                cell = new AverageRecord(this);
                AddItem(cell);
                break;
        }

        if (cell == null)
        {
            return cell;
        }

        // TwoCell is set on the anchor so the first and last rows and columns written below are
        // stored as a cell range.
        cell.GetFrame().GetAnchor().SetPlacement(ColumnStyleKind.TwoCell);

        // Row height here comes from GetRowHeight, while CopyShapeAt uses GetRowHeightUnits. The
        // clamp means an offset larger than the row, such as 1.5 times its height, is stored as
        // MaxRowOffset instead of reaching into the next row.
        int size = Workbook.GetSizes().GetRowHeight(firstRow);
        firstRowOffset = (int)(firstRowOffset * RowLimits.MaxRowOffset / size + 0.5);
        if (firstRowOffset > RowLimits.MaxRowOffset)
        {
            firstRowOffset = (int)RowLimits.MaxRowOffset;
        }

        // Same conversion and clamp for the first column, using the column width and
        // MaxColumnOffset.
        size = Workbook.GetSizes().GetColumnWidth(firstColumn);
        firstColumnOffset = (int)(firstColumnOffset * RowLimits.MaxColumnOffset / size + 0.5);
        if (firstColumnOffset > RowLimits.MaxColumnOffset)
        {
            firstColumnOffset = (int)RowLimits.MaxColumnOffset;
        }

        cell.GetFrame().GetAnchor().SetFirstColumn(firstColumn);
        cell.GetFrame().GetAnchor().SetFirstColumnOffset(firstColumnOffset);
        cell.GetFrame().GetAnchor().SetFirstRow(firstRow);
        cell.GetFrame().GetAnchor().SetFirstRowOffset(firstRowOffset);

        // Same conversion and clamp for the last row, measured against that row's own height.
        size = Workbook.GetSizes().GetRowHeight(lastRow);
        lastRowOffset = (int)(lastRowOffset * RowLimits.MaxRowOffset / size + 0.5);
        if (lastRowOffset > RowLimits.MaxRowOffset)
        {
            lastRowOffset = (int)RowLimits.MaxRowOffset;
        }

        // Same conversion and clamp for the last column, measured against that column's own width.
        size = Workbook.GetSizes().GetColumnWidth(lastColumn);
        lastColumnOffset = (int)(lastColumnOffset * RowLimits.MaxColumnOffset / size + 0.5);
        if (lastColumnOffset > RowLimits.MaxColumnOffset)
        {
            lastColumnOffset = (int)RowLimits.MaxColumnOffset;
        }

        cell.GetFrame().GetAnchor().SetLastColumn(lastColumn);
        cell.GetFrame().GetAnchor().SetLastColumnOffset(lastColumnOffset);
        cell.GetFrame().GetAnchor().SetLastRow(lastRow);
        cell.GetFrame().GetAnchor().SetLastRowOffset(lastRowOffset);
        // The caller's placement is applied only after the anchor is fully written.
        cell.SetPlacement(placement);
        return cell;
    }

    /// <summary>
    /// Covers more kinds, including Group and Unknown, and writes left, top, width and height into
    /// the anchor offsets without any unit conversion. Unlike the cell-range overload, nothing is
    /// added to the workbook lists here, not even pictures, text boxes, check boxes or OLE objects.
    /// </summary>
    public Cell4 AddShape(ObjectKind kind, ColumnStyleKind placement, int left, int top, int width, int height, byte[] data)
    {
        Cell4 cell = null;

        switch (kind)
        {
            case ObjectKind.Group:
                {
                    RecordContainer2 group = new RecordContainer2(this);
                    cell = group;
                    AddItem(cell);
                }
                break;
            case ObjectKind.Line:
                cell = new GroupRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Rectangle:
                cell = new AutoShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Oval:
                cell = new ControlRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Arc:
                cell = new ControlShape(this);
                AddItem(cell);
                break;
            case ObjectKind.TextBox:
                cell = new FormulaRecord2(this);
                AddItem(cell);
                break;
            case ObjectKind.Button:
                cell = new BorderRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Picture:
                {
                    CommentShape picture = new CommentShape(this);
                    cell = picture;
                    if (data == null)
                    {
                        AddItem(cell);
                    }
                    else
                    {
                        MemoryStream stream = new MemoryStream(data);
                        picture.SetImageIndex(AddWithStream(picture, stream));
                        stream.Close();
                    }
                }
                break;
            case ObjectKind.CheckBox:
                cell = new StyleRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.OptionButton:
                cell = new OleShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Label:
                cell = new HyperlinkRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Spinner:
                cell = new AndRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ScrollBar:
                cell = new ComboBoxShape(this);
                AddItem(cell);
                break;
            case ObjectKind.ListBox:
                cell = new ChartFrameShape(this);
                AddItem(cell);
                break;
            case ObjectKind.GroupBox:
                cell = new AxisRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ComboBox:
                cell = new ButtonShape(this);
                AddItem(cell);
                break;
            case ObjectKind.OleObject:
                {
                    EmbeddedObject oleObject = new EmbeddedObject(this);
                    cell = oleObject;
                    MemoryStream stream = new MemoryStream(data);
                    // The OLE object enters the list through AddWithStream, and data must not be
                    // null.
                    oleObject.SetDataIndex(AddWithStream(cell, stream));
                    stream.Close();
                }
                break;
            // Unknown kinds become a plain Cell4 that receives this collection as both its first
            // and third arguments.
            case ObjectKind.Unknown:
                cell = new Cell4(this, ObjectKind.Unknown, this);
                AddItem(cell);
                break;
        }

        if (cell != null)
        {
            cell.GetFrame().GetAnchor().SetPlacement(ColumnStyleKind.TwoCell);
            cell.GetFrame().GetAnchor().SetFirstColumnOffset(left);
            cell.GetFrame().GetAnchor().SetFirstRowOffset(top);
            cell.GetFrame().GetAnchor().SetLastColumnOffset(width);
            cell.GetFrame().GetAnchor().SetLastRowOffset(height);
            cell.SetPlacement(placement);
        }
        return cell;
    }

    /// <summary>
    /// Same as the overload above but without data. Pictures are always added empty, and OleObject
    /// has no case, so it returns null.
    /// </summary>
    public Cell4 AddShape(ObjectKind kind, ColumnStyleKind placement, int left, int top, int width, int height)
    {
        Cell4 cell = null;

        switch (kind)
        {
            case ObjectKind.Group:
                {
                    RecordContainer2 group = new RecordContainer2(this);
                    cell = group;
                    AddItem(cell);
                }
                break;
            case ObjectKind.Line:
                cell = new GroupRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Rectangle:
                cell = new AutoShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Oval:
                cell = new ControlRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Arc:
                cell = new ControlShape(this);
                AddItem(cell);
                break;
            case ObjectKind.TextBox:
                cell = new FormulaRecord2(this);
                AddItem(cell);
                break;
            case ObjectKind.Button:
                cell = new BorderRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Picture:
                cell = new CommentShape(this);
                AddItem(cell);
                break;
            case ObjectKind.CheckBox:
                cell = new StyleRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.OptionButton:
                cell = new OleShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Label:
                cell = new HyperlinkRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Spinner:
                cell = new AndRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ScrollBar:
                cell = new ComboBoxShape(this);
                AddItem(cell);
                break;
            case ObjectKind.ListBox:
                cell = new ChartFrameShape(this);
                AddItem(cell);
                break;
            case ObjectKind.GroupBox:
                cell = new AxisRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ComboBox:
                cell = new ButtonShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Unknown:
                cell = new Cell4(this, ObjectKind.Unknown, this);
                AddItem(cell);
                break;
        }

        if (cell != null)
        {
            cell.GetFrame().GetAnchor().SetPlacement(ColumnStyleKind.TwoCell);
            cell.GetFrame().GetAnchor().SetFirstColumnOffset(left);
            cell.GetFrame().GetAnchor().SetFirstRowOffset(top);
            cell.GetFrame().GetAnchor().SetLastColumnOffset(width);
            cell.GetFrame().GetAnchor().SetLastRowOffset(height);
            cell.SetPlacement(placement);
        }
        return cell;
    }

    /// <summary>
    /// Arcs are ControlShape objects, matching the Arc cases in RegisterSections and CloneShape.
    /// </summary>
    public ControlShape AddArc(int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        ControlShape arc = new ControlShape(this);
        arc.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(arc);
        return arc;
    }

    /// <summary>
    /// Forwards each listed kind to its dedicated Add method, so those methods' group checks apply
    /// and check box, spinner and scroll bar return null inside a group. Any other kind, including
    /// Picture, Chart and Unknown, falls through to an AverageRecord with the given bounds.
    /// </summary>
    public Cell4 AddShape(ObjectKind kind, int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        switch (kind)
        {
            case ObjectKind.Line:
                return AddLine(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.Rectangle:
                return AddRectangle(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.Oval:
                return AddOval(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.Arc:
                return AddArc(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.TextBox:
                return AddTextBox(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.Button:
                return AddButton(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.CheckBox:
                return AddCheckBox(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.OptionButton:
                return AddOptionButton(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.Label:
                return AddLabel(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.Spinner:
                return AddSpinner(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.ScrollBar:
                return AddScrollBar(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.ListBox:
                return AddListBox(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.GroupBox:
                return AddGroupBox(row, rowOffset, column, columnOffset, height, width);
            case ObjectKind.ComboBox:
                return AddComboBox(row, rowOffset, column, columnOffset, height, width);
        }

        AverageRecord shape = new AverageRecord(this);
        shape.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(shape);
        return shape;
    }

    /// <summary>
    /// Rectangle, Ellipse and Arc go to their dedicated Add methods. Every other type builds an
    /// AverageRecord that carries the type.
    /// </summary>
    public Cell4 AddAutoShape(ItemType type, int row, int rowOffset, int column, int columnOffset, int height, int width)
    {
        switch (type)
        {
            case ItemType.Rectangle:
                return AddRectangle(row, rowOffset, column, columnOffset, height, width);
            case ItemType.Ellipse:
                return AddOval(row, rowOffset, column, columnOffset, height, width);
            case ItemType.Arc:
                return AddArc(row, rowOffset, column, columnOffset, height, width);
        }

        AverageRecord shape = new AverageRecord(this, type);
        shape.SetBounds(row, rowOffset, column, columnOffset, height, width);
        AddItem(shape);
        return shape;
    }

    /// <summary>
    /// Picks the class the same way as the public AddAutoShape, but bounds the shape by two cells
    /// and their offsets through the eight-value SetBounds before adding it.
    /// </summary>
    internal Cell4 AddAutoShape(ItemType type, int firstRow, int firstRowOffset, int firstColumn, int firstColumnOffset, int lastRow, int lastRowOffset, int lastColumn, int lastColumnOffset)
    {
        Cell4 cell;
        switch (type)
        {
            case ItemType.Rectangle:
                cell = new AutoShape(this);
                break;
            case ItemType.Ellipse:
                cell = new ControlRecord(this);
                break;
            case ItemType.Arc:
                cell = new ControlShape(this);
                break;
            default:
                cell = new AverageRecord(this, type);
                break;
        }
        cell.SetBounds(firstRow, firstRowOffset, firstColumn, firstColumnOffset, lastRow, lastRowOffset, lastColumn, lastColumnOffset);
        AddItem(cell);
        return cell;
    }

    /// <summary>
    /// Places the shape with SetPosition from a row, a column and a size instead of cell offsets,
    /// then adds it.
    /// </summary>
    internal Cell4 AddAutoShape(ItemType type, int row, int column, int height, int width)
    {
        Cell4 cell;
        switch (type)
        {
            case ItemType.Rectangle:
                cell = new AutoShape(this);
                break;
            case ItemType.Ellipse:
                cell = new ControlRecord(this);
                break;
            case ItemType.Arc:
                cell = new ControlShape(this);
                break;
            default:
                cell = new AverageRecord(this, type);
                break;
        }
        cell.SetPosition(row, column, height, width);
        AddItem(cell);
        return cell;
    }

    /// <summary>
    /// Returns null outside a group. The bounds are set before AddItem here, the reverse of
    /// AddLabelInGroup and AddTextBoxInGroup.
    /// </summary>
    public Cell4 AddAutoShapeInGroup(ItemType type, int top, int left, int height, int width)
    {
        if (!IsInGroup)
        {
            return null;
        }

        Cell4 cell;
        switch (type)
        {
            case ItemType.Rectangle:
                cell = new AutoShape(this);
                break;
            case ItemType.Ellipse:
                cell = new ControlRecord(this);
                break;
            case ItemType.Arc:
                cell = new ControlShape(this);
                break;
            default:
                cell = new AverageRecord(this, type);
                break;
        }
        cell.SetChildBounds(left, top, width, height);
        AddItem(cell);
        return cell;
    }

    /// <summary>
    /// Returns null inside a group. The range check runs before the picture is created, so if it
    /// throws nothing has been added or registered.
    /// </summary>
    public CommentShape AddPicture(int topRow, int leftColumn, int bottomRow, int rightColumn, Stream stream)
    {
        if (IsInGroup)
        {
            return null;
        }

        TextHelper2.ValidateRange(topRow, leftColumn, bottomRow, rightColumn);
        CommentShape picture = new CommentShape(this);
        // AddWithStream stores the image and appends the picture. The cell range is applied
        // afterwards and the picture is mirrored in the workbook list.
        picture.SetImageIndex(AddWithStream(picture, stream));
        picture.SetCellRange(topRow, leftColumn, bottomRow, rightColumn);
        workbook.GetPictures().Add(picture);
        return picture;
    }

    /// <summary>
    /// The scales are percentages of the image's own size. For an image 200 units wide at
    /// widthScale 50, (int)(200 * 50 / 100f + 0.5) gives 100. Zero or negative scales throw before
    /// anything is created. There is no group check, and the picture is placed at the cell's
    /// top-left corner with zero offsets.
    /// </summary>
    public CommentShape AddScaledPicture(int row, int column, Stream stream, int widthScale, int heightScale)
    {
        if (widthScale <= 0 || heightScale <= 0)
        {
            throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 19));
        }

        TextHelper2.ValidateCell(row, column);
        CommentShape picture = new CommentShape(this);
        picture.SetImageIndex(AddWithStream(picture, stream));
        RecordEntry image = picture.GetImage();
        int width = (int)(image.GetWidth() * widthScale / 100f + 0.5);
        int height = (int)(image.GetHeight() * heightScale / 100f + 0.5);
        picture.SetBounds(row, 0, column, 0, height, width);
        workbook.GetPictures().Add(picture);
        return picture;
    }

    /// <summary>
    /// Adds the picture before recording the image file name. No stream is registered through the
    /// container here, and the bounds start at the cell's top-left corner.
    /// </summary>
    public CommentShape AddPicture(int row, int column, int height, int width, string fileName)
    {
        CommentShape picture = new CommentShape(this);
        AddItem(picture);
        picture.SetImageName(fileName);
        picture.SetBounds(row, 0, column, 0, height, width);
        workbook.GetPictures().Add(picture);
        return picture;
    }

    /// <summary>
    /// Like the file-name AddPicture: the object is added, given a file name and bounds at the
    /// cell's corner, and mirrored in the workbook's OLE list.
    /// </summary>
    public EmbeddedObject AddOleObject(int row, int column, int height, int width, string fileName)
    {
        EmbeddedObject oleObject = new EmbeddedObject(this);
        AddItem(oleObject);
        oleObject.SetFileName(fileName);
        oleObject.SetBounds(row, 0, column, 0, height, width);
        workbook.GetOleObjects().Add(oleObject);
        return oleObject;
    }

    /// <summary>
    /// Fits a scaled image into the group's 0 to 4000 coordinate space, using the owning group
    /// shape's width and height as the full range. For example, an image 300 wide at 100 percent in
    /// a group 1200 wide gives 300 * 4000 / 1200 = 1000. A size that would pass 4000 from left or
    /// top is shortened so the picture ends at the group edge.
    /// </summary>
    public CommentShape AddPictureInGroup(int top, int left, Stream stream, int widthScale, int heightScale)
    {
        if (!IsInGroup)
        {
            return null;
        }

        if (widthScale <= 0 || heightScale <= 0)
        {
            throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 16));
        }

        CommentShape picture = new CommentShape(this);
        picture.SetImageIndex(AddWithStream(picture, stream));
        RecordEntry image = picture.GetImage();
        int width = (int)(image.GetWidth() * widthScale / 100f + 0.5);
        int height = (int)(image.GetHeight() * heightScale / 100f + 0.5);
        // The parent is a SheetContext2 here, because IsInGroup was checked above.
        SheetContext2 owner = (SheetContext2)parent;
        width = (int)(width * 4000f / owner.GetShape().GetWidth() + 0.5);
        height = (int)(height * 4000f / owner.GetShape().GetHeight() + 0.5);
        if (width + left > 4000)
        {
            width = 4000 - left;
        }
        if (height + top > 4000)
        {
            height = 4000 - top;
        }
        picture.SetChildBounds(left, top, width, height);
        return picture;
    }

    /// <summary>
    /// Returns null inside a group. With data, the object is stored through AddWithStream and given
    /// a OneCell anchor at the cell's top-left corner. The stream is closed after the bounds are
    /// set.
    /// </summary>
    public EmbeddedObject AddOleObject(int row, int rowOffset, int column, int columnOffset, int height, int width, byte[] data)
    {
        if (IsInGroup)
        {
            return null;
        }

        TextHelper2.ValidateCell(row, column);
        EmbeddedObject oleObject = new EmbeddedObject(this);
        if (data != null)
        {
            MemoryStream stream = new MemoryStream(data);
            oleObject.SetDataIndex(AddWithStream(oleObject, stream));
            oleObject.GetFrame().GetAnchor().SetPlacement(ColumnStyleKind.OneCell);
            oleObject.SetBounds(row, 0, column, 0, height, width);
            stream.Close();
        }

        // Raises the context's object count by one and uses the new total as this object's number,
        // so with a count of 3 the object gets 4.
        SheetContext3 sheetContext = Context;
        sheetContext.SetObjectCount(sheetContext.GetObjectCount() + 1);
        oleObject.SetObjectId(Context.GetObjectCount());
        workbook.GetOleObjects().Add(oleObject);
        return oleObject;
    }

    /// <summary>
    /// Internal shapes and comments are skipped without any error. Everything else goes through
    /// RemoveShape, which also removes group children and the workbook-list entries.
    /// </summary>
    public void Remove(Cell4 shape)
    {
        if (!shape.IsInternal() && shape.GetKind() != ObjectKind.Comment)
        {
            RemoveShape(shape);
        }
    }

    /// <summary>
    /// Copying rows onto themselves in the same collection does nothing; the casts to object make
    /// this a reference comparison. Otherwise only the workbook's comment and chart lists copy
    /// their rows, and the shapes in this collection are not touched.
    /// </summary>
    internal void CopyRowData(ShapeCollection source, int sourceRow, int destRow, int rowCount)
    {
        if (sourceRow == destRow && (object)source == (object)this)
        {
            return;
        }

        Workbook.GetComments().CopyRows(source.Workbook.GetComments(), sourceRow, destRow, rowCount);
        Workbook.GetCharts().CopyRows(source.Workbook.GetCharts(), sourceRow, destRow, rowCount);
    }

    /// <summary>
    /// Clones each source shape whose used rows lie within the copied block into this collection,
    /// moving its rows by destRow - sourceRow. Zero-sized and internal shapes are skipped, comments
    /// are copied through the workbook's comment list, and Absolute shapes are not copied.
    /// </summary>
    internal void CopyRows(ShapeCollection source, int sourceRow, int destRow, int rowCount)
    {
        CellFormat9 format = new CellFormat9(false);

        if (sourceRow == destRow && (object)source == (object)this)
        {
            return;
        }

        // lastSourceRow is inclusive, so sourceRow 5 with rowCount 3 gives 7, and rowShift is
        // negative when copying upwards.
        int lastSourceRow = sourceRow + rowCount - 1;
        int rowShift = destRow - sourceRow;
        // Count is read once before cloning, so when source is this collection the clones appended
        // at the end are not visited again.
        int shapeCount = source.Count;

        for (int index = 0; index < shapeCount; index++)
        {
            Cell4 shape = source[index];
            // Comparing against double.Epsilon skips shapes whose width or height is zero or
            // negative.
            if (shape.GetWidth() < double.Epsilon || shape.GetHeight() < double.Epsilon || shape.IsInternal())
            {
                continue;
            }

            if (shape.GetKind() == ObjectKind.Comment)
            {
                TextBody comment = (TextBody)shape;
                CellCursor cursor = comment.GetCursor();
                if (cursor.GetRow() < sourceRow || cursor.GetRow() >= sourceRow + rowCount)
                {
                    continue;
                }

                // FindOrAdd returns the position of a comment at the shifted row and the same
                // column. The cursor there then copies the source cursor and takes the source's
                // width and height.
                int position = Workbook.GetComments().FindOrAdd(destRow + cursor.GetRow() - sourceRow, cursor.GetColumn());
                CellCursor newCursor = Workbook.GetComments().GetItem(position);
                newCursor.CopyFrom(cursor);
                newCursor.GetShape().SetWidth(comment.GetWidth());
                newCursor.GetShape().SetHeight(comment.GetHeight());
                continue;
            }

            if (shape.GetPlacement() == ColumnStyleKind.Absolute)
            {
                continue;
            }

            int firstRow = shape.GetFirstRow();
            int lastRow = shape.GetLastRow();
            // Edge offsets are normalised: a first offset equal to MaxRowOffset means the shape
            // really starts in the next row, and a last offset of 0 means it really ends in the
            // row before. First row 4 at the maximum offset and last row 9 at offset 0 give a used
            // span of 5 to 8.
            int startRow = shape.GetFirstRowOffset() == RowLimits.MaxRowOffset ? firstRow + 1 : firstRow;
            int endRow = shape.GetLastRowOffset() == 0 ? lastRow - 1 : lastRow;

            // A shape passes when its used span starts no earlier than one row above sourceRow and
            // ends no later than one row below lastSourceRow.
            if (startRow < sourceRow && sourceRow - startRow != 1)
            {
                continue;
            }
            if (endRow > lastSourceRow && endRow - lastSourceRow != 1)
            {
                continue;
            }

            // The clone keeps the source anchor, and only its rows are shifted afterwards: OneCell
            // moves the first row, and TwoCell moves both the first and the last row.
            Cell4 newCell = CloneShape(shape, null, format);
            switch (newCell.GetPlacement())
            {
                case ColumnStyleKind.OneCell:
                    newCell.GetFrame().GetAnchor().SetFirstRow(firstRow + rowShift);
                    break;
                case ColumnStyleKind.TwoCell:
                    newCell.GetFrame().GetAnchor().SetFirstRow(firstRow + rowShift);
                    newCell.GetFrame().GetAnchor().SetLastRow(lastRow + rowShift);
                    break;
            }
        }
    }

    /// <summary>
    /// Clones every non-internal, non-comment source shape whose used cell span lies inside
    /// sourceRange, and shifts each copy's first row and column by the distance between the two
    /// ranges' first cells. Each source shape's placement is changed temporarily and restored at
    /// the end of its pass.
    /// </summary>
    internal void CopyRange(ShapeCollection source, CellRange4 sourceRange, CellRange4 destRange, CellFormat9 format)
    {
        int shapeCount = source.Count;

        for (int index = 0; index < shapeCount; index++)
        {
            Cell4 shape = source[index];
            if (shape.IsInternal() || shape.GetKind() == ObjectKind.Comment)
            {
                continue;
            }

            ColumnStyleKind placement = shape.GetPlacement();
            // TwoCell is set temporarily so the last row and column are read as cell positions.
            // The saved placement is put back at the end of the loop body whether or not the shape
            // was copied.
            shape.SetPlacement(ColumnStyleKind.TwoCell);

            // Same edge normalisation as CopyRows, applied on both axes: a maximum first offset
            // moves the start forward by one, and a zero last offset moves the end back by one.
            int firstColumn = shape.GetFirstColumnOffset() == RowLimits.MaxColumnOffset ? shape.GetFirstColumn() + 1 : shape.GetFirstColumn();
            int lastColumn = shape.GetLastColumnOffset() == 0 ? shape.GetLastColumn() - 1 : shape.GetLastColumn();
            int firstRow = shape.GetFirstRowOffset() == RowLimits.MaxRowOffset ? shape.GetFirstRow() + 1 : shape.GetFirstRow();
            int lastRow = shape.GetLastRowOffset() == 0 ? shape.GetLastRow() - 1 : shape.GetLastRow();
            int rowShift = destRange.FirstColumn - sourceRange.FirstColumn;
            int columnShift = destRange.FirstRow - sourceRange.FirstRow;

            if (firstColumn >= sourceRange.FirstRow && lastColumn <= sourceRange.LastRow &&
                firstRow >= sourceRange.FirstColumn && lastRow <= sourceRange.LastColumn)
            {
                // The source is switched to OneCell just before cloning, so the clone starts in
                // that mode, and the clone gets the saved placement back right after its anchor is
                // shifted.
                shape.SetPlacement(ColumnStyleKind.OneCell);
                Cell4 newCell = CloneShape(shape, null, format);
                RowLimits anchor = newCell.GetFrame().GetAnchor();
                anchor.SetFirstRow(anchor.GetFirstRow() + rowShift);
                anchor.SetFirstColumn(anchor.GetFirstColumn() + columnShift);
                newCell.SetPlacement(placement);
            }

            shape.SetPlacement(placement);
        }
    }

    /// <summary>
    /// Clones every source shape except internal and Unknown ones. If this collection was empty
    /// beforehand and shares the context and grouping state with the source, it then shares the
    /// source's record list and recreates each Unknown source shape that has non-empty Info,
    /// copying Width, Label and Position into a new RecordInfo.
    /// </summary>
    internal void CopyFrom(ShapeCollection source, CellFormat9 format)
    {
        // count is taken before cloning, so the later check sees whether the collection was empty
        // at the start.
        int count = Count;

        foreach (Cell4 oldItem in source)
        {
            if (oldItem.IsInternal() || oldItem.GetKind() == ObjectKind.Unknown)
            {
                continue;
            }
            CloneShape(oldItem, null, format);
        }

        if ((object)context != (object)source.context || IsInGroup != source.IsInGroup || count != 0)
        {
            return;
        }

        // The list object itself is shared by reference, so changes through either collection's
        // Records appear in both.
        this.records = source.records;
        foreach (Cell4 oldItem in source)
        {
            if (oldItem.GetKind() != ObjectKind.Unknown || oldItem.Info == null || oldItem.Info.IsEmpty)
            {
                continue;
            }

            Cell4 newCell;
            // The first call resolves to the kind-and-six-ints overload, whose switch has no
            // Unknown case, so it yields an AverageRecord with zero bounds. The second resolves to
            // the placement overload, which makes a plain Unknown Cell4 anchored OneCell.
            if (!oldItem.IsCellAnchored())
            {
                newCell = AddShape(ObjectKind.Unknown, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                newCell = AddShape(ObjectKind.Unknown, ColumnStyleKind.OneCell, 0, 0, 0, 0);
            }

            newCell.Info = new RecordInfo();
            newCell.Info.Width = oldItem.Info.Width;
            newCell.Info.Label = oldItem.Info.Label;
            newCell.Info.Position = oldItem.Info.Position;
        }
    }

    /// <summary>
    /// Builds a new object of the source's class, copies it with format, adds it here and, for
    /// kinds the workbook tracks, records it in the sheet list found through
    /// context.GetSheet(workbook.GetIndex()). Groups clone their children recursively, passing the
    /// new group so each child is attached with AddChild. After the switch, a clone from another
    /// context loses its macro tokens unless PreserveIds is set; with PreserveIds it takes the
    /// source id instead. An unlisted kind becomes a plain Cell4 copy.
    /// </summary>
    internal Cell4 CloneShape(Cell4 shape, RecordContainer2 group, CellFormat9 format)
    {
        Cell4 cell = null;

        switch (shape.GetKind())
        {
            case ObjectKind.Group:
                {
                    RecordContainer2 sourceGroup = (RecordContainer2)shape;
                    RecordContainer2 newGroup = new RecordContainer2(this);
                    cell = newGroup;
                    newGroup.CopyFrom(sourceGroup, format);
                    // The group is added before its children are cloned, so it comes before them
                    // in InnerList.
                    AddItem(newGroup);

                    Cell4[] children = sourceGroup.ToArray();
                    if (children == null || children.Length == 0)
                    {
                        // A group with no children is still kept, with its copied child list
                        // cleared.
                        newGroup.ClearChildren();
                        break;
                    }

                    foreach (Cell4 child in children)
                    {
                        CloneShape(child, newGroup, format);
                    }
                }
                break;
            case ObjectKind.Line:
                {
                    GroupRecord line = (GroupRecord)shape;
                    GroupRecord newLine = new GroupRecord(this);
                    cell = newLine;
                    newLine.CopyFrom(line, format);
                    AddItem(newLine);
                }
                break;
            case ObjectKind.Rectangle:
                {
                    AutoShape rect = (AutoShape)shape;
                    AutoShape newRect = new AutoShape(this);
                    cell = newRect;
                    newRect.CopyFrom(rect, format);
                    AddItem(newRect);
                }
                break;
            case ObjectKind.Oval:
                {
                    ControlRecord oval = (ControlRecord)shape;
                    ControlRecord newOval = new ControlRecord(this);
                    cell = newOval;
                    newOval.CopyFrom(oval, format);
                    AddItem(newOval);
                }
                break;
            case ObjectKind.Arc:
                {
                    ControlShape arc = (ControlShape)shape;
                    ControlShape newArc = new ControlShape(this);
                    cell = newArc;
                    newArc.CopyFrom(arc, format);
                    AddItem(newArc);
                }
                break;
            case ObjectKind.Chart:
                {
                    // A chart gets a new SheetContext2 on the workbook. Its shape merges from the
                    // source binding and is the object added here, and the SheetContext2 goes into
                    // the sheet's chart list when the collection is not in a group.
                    SheetContext2 groupShape = new SheetContext2(workbook);
                    groupShape.GetShape().MergeFrom((ContextBinding)shape, format);
                    cell = groupShape.GetShape();
                    AddItem(groupShape.GetShape());
                    if (!IsInGroup)
                    {
                        context.GetSheet(workbook.GetIndex()).GetCharts().Add(groupShape);
                    }
                }
                break;
            case ObjectKind.TextBox:
                {
                    FormulaRecord2 textBox = (FormulaRecord2)shape;
                    FormulaRecord2 newTextBox = new FormulaRecord2(this);
                    cell = newTextBox;
                    newTextBox.CopyFrom(textBox, format);
                    AddItem(newTextBox);
                    if (!IsInGroup)
                    {
                        context.GetSheet(workbook.GetIndex()).GetTextBoxes().Add(newTextBox);
                    }
                }
                break;
            case ObjectKind.Button:
                {
                    BorderRecord button = (BorderRecord)shape;
                    BorderRecord newButton = new BorderRecord(this);
                    cell = newButton;
                    newButton.CopyFrom(button, format);
                    AddItem(newButton);
                }
                break;
            case ObjectKind.Picture:
                {
                    CommentShape picture = (CommentShape)shape;
                    CommentShape newPicture = new CommentShape(this);
                    cell = newPicture;
                    newPicture.CopyFrom(picture, format);
                    AddItem(newPicture);
                    if (!IsInGroup)
                    {
                        context.GetSheet(workbook.GetIndex()).GetPictures().Add(newPicture);
                    }
                }
                break;
            case ObjectKind.Polygon:
                {
                    HeaderRecord3 polygon = (HeaderRecord3)shape;
                    HeaderRecord3 newPolygon = new HeaderRecord3(this);
                    cell = newPolygon;
                    newPolygon.CopyFrom(polygon, format);
                    AddItem(newPolygon);
                }
                break;
            case ObjectKind.CheckBox:
                {
                    StyleRecord checkBox = (StyleRecord)shape;
                    StyleRecord newCheckBox = new StyleRecord(this);
                    cell = newCheckBox;
                    newCheckBox.CopyFrom(checkBox, format);
                    AddItem(newCheckBox);
                    // Check boxes go into the sheet's check-box list even inside a group, unlike
                    // text boxes, pictures and OLE objects.
                    context.GetSheet(workbook.GetIndex()).GetCheckBoxes().Add(newCheckBox);
                }
                break;
            case ObjectKind.OptionButton:
                {
                    OleShape optionButton = (OleShape)shape;
                    OleShape newOptionButton = new OleShape(this);
                    cell = newOptionButton;
                    newOptionButton.CopyFrom(optionButton, format);
                    AddItem(newOptionButton);
                }
                break;
            case ObjectKind.Label:
                {
                    HyperlinkRecord label = (HyperlinkRecord)shape;
                    HyperlinkRecord newLabel = new HyperlinkRecord(this);
                    cell = newLabel;
                    newLabel.CopyFrom(label, format);
                    AddItem(newLabel);
                }
                break;
            case ObjectKind.Spinner:
                {
                    AndRecord spinner = (AndRecord)shape;
                    AndRecord newSpinner = new AndRecord(this);
                    cell = newSpinner;
                    newSpinner.CopyFrom(spinner, format);
                    AddItem(newSpinner);
                }
                break;
            case ObjectKind.ScrollBar:
                {
                    ComboBoxShape scrollBar = (ComboBoxShape)shape;
                    ComboBoxShape newScrollBar = new ComboBoxShape(this);
                    cell = newScrollBar;
                    newScrollBar.CopyFrom(scrollBar, format);
                    AddItem(newScrollBar);
                }
                break;
            case ObjectKind.ListBox:
                {
                    ChartFrameShape listBox = (ChartFrameShape)shape;
                    ChartFrameShape newListBox = new ChartFrameShape(this);
                    cell = newListBox;
                    newListBox.CopyFrom(listBox, format);
                    AddItem(newListBox);
                }
                break;
            case ObjectKind.GroupBox:
                {
                    AxisRecord groupBox = (AxisRecord)shape;
                    AxisRecord newGroupBox = new AxisRecord(this);
                    cell = newGroupBox;
                    newGroupBox.CopyFrom(groupBox, format);
                    AddItem(newGroupBox);
                }
                break;
            case ObjectKind.ComboBox:
                {
                    ButtonShape comboBox = (ButtonShape)shape;
                    ButtonShape newComboBox = new ButtonShape(this);
                    cell = newComboBox;
                    newComboBox.CopyFrom(comboBox, format);
                    AddItem(newComboBox);
                }
                break;
            case ObjectKind.OleObject:
                {
                    EmbeddedObject oleObject = (EmbeddedObject)shape;
                    EmbeddedObject newOleObject = new EmbeddedObject(this);
                    cell = newOleObject;
                    newOleObject.CopyFrom(oleObject, format);
                    AddItem(newOleObject);
                    if (!IsInGroup)
                    {
                        context.GetSheet(workbook.GetIndex()).GetOleObjects().Add(newOleObject);
                    }
                }
                break;
            case ObjectKind.Comment:
                {
                    // A comment gets a fresh CellCursor at the source's row and column. The casts
                    // to ushort and byte keep only the low bits, so a column of 300 becomes 44.
                    CellCursor sourceCursor = ((TextBody)shape).GetCursor();
                    CellCursor cursor = new CellCursor(Workbook.GetComments(), (ushort)sourceCursor.GetRow(), (byte)sourceCursor.GetColumn());
                    cursor.GetShape().CopyFrom((TextBody)shape, format);
                    cell = cursor.GetShape();
                    AddItem(cursor.GetShape());
                    if (!IsInGroup)
                    {
                        context.GetSheet(workbook.GetIndex()).GetComments().Add(cursor);
                    }
                }
                break;
            case ObjectKind.OfficeArt:
                {
                    AverageRecord officeArt = (AverageRecord)shape;
                    AverageRecord newOfficeArt = new AverageRecord(this);
                    cell = newOfficeArt;
                    newOfficeArt.CopyFrom(officeArt, format);
                    AddItem(newOfficeArt);
                }
                break;
            default:
                cell = new Cell4(this, shape.GetKind(), this);
                cell.CopyFrom(shape, format);
                AddItem(cell);
                break;
        }

        // Ids and macro tokens change only when the clone belongs to a different context than the
        // source shape.
        if ((object)Context != (object)shape.GetContext())
        {
            // Without PreserveIds, the clone's macro tokens are cleared when it moves to another
            // context.
            if (cell.GetMacro() != null && !format.PreserveIds)
            {
                cell.GetMacro().Tokens = null;
            }

            if (format.PreserveIds && shape.GetId() != cell.GetId())
            {
                cell.SetId(shape.GetId());
                // lastId is raised to the preserved id, so later AddItem calls hand out ids above
                // it.
                if (lastId < cell.GetId())
                {
                    lastId = cell.GetId();
                }
            }
        }

        if (group != null)
        {
            group.AddChild(cell);
        }
        return cell;
    }

    /// <summary>
    /// Builds a new group from shapes of this collection. It measures each shape's rectangle in a
    /// common space, takes their bounding box as the group frame, then rewrites each child's
    /// offsets as fractions of that box on a 0 to 4000 scale and attaches it. Returns null in a
    /// cell, and throws for a shape from another collection, a shape that is already a group, or
    /// one whose macro is external.
    /// </summary>
    public RecordContainer2 Group(Cell4[] shapes)
    {
        if (IsInCell)
        {
            return null;
        }

        RecordContainer2 group = new RecordContainer2(this);
        AddItem(group);
        // bounds keeps each shape's rectangle as left, top, width and height for the second pass,
        // after the box is known.
        int[][] bounds = new int[shapes.Length][];
        int left = 0, top = 0, right = 0, bottom = 0;

        for (int i = 0; i < shapes.Length; i++)
        {
            if ((object)shapes[i].GetCollection() != (object)this || shapes[i].IsGroup() || shapes[i].GetMacro().IsExternal())
            {
                throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 3));
            }

            shapes[i].GetFrame().GetOptions().SetGrouped(true);
            int[] rect = new int[4];
            RowLimits anchor = shapes[i].GetFrame().GetAnchor();

            // Outside a group, rectangles are measured from the sheet origin with
            // GetColumnDistance and GetRowDistance. Absolute anchors already hold position and
            // size in their offsets, OneCell keeps the size in its last offsets, and TwoCell
            // measures its size as the distance between its two corners.
            if (!IsInGroup)
            {
                switch (shapes[i].GetPlacement())
                {
                    case ColumnStyleKind.Absolute:
                        rect[0] = anchor.GetFirstColumnOffset();
                        rect[1] = anchor.GetFirstRowOffset();
                        rect[2] = anchor.GetLastColumnOffset();
                        rect[3] = anchor.GetLastRowOffset();
                        break;
                    case ColumnStyleKind.OneCell:
                        rect[0] = shapes[i].GetColumnDistance(0, 0, anchor.GetFirstColumn(), anchor.GetFirstColumnOffset());
                        rect[1] = shapes[i].GetRowDistance(0, 0, anchor.GetFirstRow(), anchor.GetFirstRowOffset());
                        rect[2] = anchor.GetLastColumnOffset();
                        rect[3] = anchor.GetLastRowOffset();
                        break;
                    case ColumnStyleKind.TwoCell:
                        {
                            int column = anchor.GetFirstColumn();
                            int columnOffset = anchor.GetFirstColumnOffset();
                            rect[0] = shapes[i].GetColumnDistance(0, 0, column, columnOffset);
                            rect[2] = shapes[i].GetColumnDistance(column, columnOffset, anchor.GetLastColumn(), anchor.GetLastColumnOffset());
                            int row = anchor.GetFirstRow();
                            int rowOffset = anchor.GetFirstRowOffset();
                            rect[1] = shapes[i].GetRowDistance(0, 0, row, rowOffset);
                            rect[3] = shapes[i].GetRowDistance(row, rowOffset, anchor.GetLastRow(), anchor.GetLastRowOffset());
                        }
                        break;
                }
            }
            else
            {
                // Inside a group the offsets are already group coordinates. For OneCell the sizes
                // are scaled into the 0 to 4000 space by the owning group shape's width and
                // height.
                switch (shapes[0].GetPlacement())
                {
                    case ColumnStyleKind.OneCell:
                        {
                            rect[0] = anchor.GetFirstColumnOffset();
                            rect[1] = anchor.GetFirstRowOffset();
                            SheetContext2 owner = (SheetContext2)shapes[i].GetCollection().Parent;
                            rect[2] = (int)(anchor.GetLastColumnOffset() * 4000f / owner.GetShape().GetWidth() + 0.5);
                            rect[3] = (int)(anchor.GetLastRowOffset() * 4000f / owner.GetShape().GetHeight() + 0.5);
                        }
                        break;
                    case ColumnStyleKind.TwoCell:
                        rect[0] = anchor.GetFirstColumnOffset();
                        rect[1] = anchor.GetFirstRowOffset();
                        rect[2] = anchor.GetLastColumnOffset();
                        rect[3] = anchor.GetLastRowOffset();
                        break;
                }
            }

            bounds[i] = rect;
            // The box starts from the first rectangle and grows. Rectangles (10, 20, 30, 40) and
            // (5, 50, 10, 10) give left 5, top 20, right 40 and bottom 60, so width 35 and height
            // 40.
            if (i == 0)
            {
                left = rect[0];
                top = rect[1];
                right = rect[2] + rect[0];
                bottom = rect[3] + rect[1];
            }
            else
            {
                if (left > rect[0])
                {
                    left = rect[0];
                }
                if (top > rect[1])
                {
                    top = rect[1];
                }
                if (right < rect[0] + rect[2])
                {
                    right = rect[0] + rect[2];
                }
                if (bottom < rect[1] + rect[3])
                {
                    bottom = rect[1] + rect[3];
                }
            }
        }

        int width = right - left;
        int height = bottom - top;
        RowLimits groupAnchor = group.GetFrame().GetAnchor();
        groupAnchor.SetFirstColumnOffset(left);
        groupAnchor.SetFirstRowOffset(top);
        groupAnchor.SetLastColumnOffset(width);
        groupAnchor.SetLastRowOffset(height);
        group.Properties().Left = left;
        group.Properties().Top = top;
        group.Properties().Width = width;
        group.Properties().Height = height;
        // The group anchor is written as Absolute with the box in its offsets and the same box
        // copied into Properties. Outside a group the placement is then set to TwoCell through
        // SetPlacement.
        groupAnchor.SetPlacement(ColumnStyleKind.Absolute);

        if (!IsInGroup)
        {
            group.SetPlacement(ColumnStyleKind.TwoCell);
        }

        for (int index = 0; index < shapes.Length; index++)
        {
            int[] rect = bounds[index];
            RowLimits anchor = shapes[index].GetFrame().GetAnchor();
            // Each child is stored relative to the box. With left 5 and width 35, a child at left
            // 10 gets (10 - 5) * 4000 / 35 + 0.5, which truncates to 571, and a width of 30
            // becomes 3429.
            anchor.SetFirstColumnOffset((int)((rect[0] - left) * 4000f / width + 0.5));
            anchor.SetFirstRowOffset((int)((rect[1] - top) * 4000f / height + 0.5));
            anchor.SetLastColumnOffset((int)(rect[2] * 4000f / width + 0.5));
            anchor.SetLastRowOffset((int)(rect[3] * 4000f / height + 0.5));
            group.AddChild(shapes[index]);
        }
        return group;
    }

    /// <summary>
    /// Adds shapes to an existing group, using the group's stored Left, Top, Width and Height. Each
    /// shape's offsets are read in the same space as the box, shifted by its left and top, and
    /// rescaled to 0 to 4000 before the shape is attached.
    /// </summary>
    internal void AddToGroup(RecordContainer2 group, Cell4[] shapes)
    {
        for (int index = 0; index < shapes.Length; index++)
        {
            shapes[index].GetFrame().GetOptions().SetGrouped(true);
        }

        int left = group.Properties().Left;
        int top = group.Properties().Top;
        int width = group.Properties().Width;
        int height = group.Properties().Height;

        for (int index = 0; index < shapes.Length; index++)
        {
            RowLimits anchor = shapes[index].GetFrame().GetAnchor();
            anchor.SetFirstColumnOffset((int)((anchor.GetFirstColumnOffset() - left) * 4000f / width + 0.5));
            anchor.SetFirstRowOffset((int)((anchor.GetFirstRowOffset() - top) * 4000f / height + 0.5));
            anchor.SetLastColumnOffset((int)(anchor.GetLastColumnOffset() * 4000f / width + 0.5));
            anchor.SetLastRowOffset((int)(anchor.GetLastRowOffset() * 4000f / height + 0.5));
            group.AddChild(shapes[index]);
        }
    }

    /// <summary>
    /// Like AddToGroup, but the offsets are not shifted by the group's left and top, so they must
    /// already be relative to the box and are only scaled. With Width 2000, a left offset of 500
    /// becomes 500 * 4000 / 2000 = 1000.
    /// </summary>
    internal void AppendToGroup(RecordContainer2 group, Cell4[] shapes)
    {
        for (int index = 0; index < shapes.Length; index++)
        {
            shapes[index].GetFrame().GetOptions().SetGrouped(true);
        }

        int width = group.Properties().Width;
        int height = group.Properties().Height;

        for (int index = 0; index < shapes.Length; index++)
        {
            RowLimits anchor = shapes[index].GetFrame().GetAnchor();
            anchor.SetFirstColumnOffset((int)(anchor.GetFirstColumnOffset() * 4000f / width + 0.5));
            anchor.SetFirstRowOffset((int)(anchor.GetFirstRowOffset() * 4000f / height + 0.5));
            anchor.SetLastColumnOffset((int)(anchor.GetLastColumnOffset() * 4000f / width + 0.5));
            anchor.SetLastRowOffset((int)(anchor.GetLastRowOffset() * 4000f / height + 0.5));
            group.AddChild(shapes[index]);
        }
    }

    /// <summary>
    /// Turns each child back into a stand-alone TwoCell shape by converting its 0 to 4000 offsets
    /// into real positions from the group's anchor, then removes the group. Non-groups and internal
    /// groups are ignored. Each child gets the group's Tag and loses its grouped flag.
    /// </summary>
    public void Ungroup(RecordContainer2 group)
    {
        if (!group.IsGroup() || group.IsInternal())
        {
            return;
        }

        Cell4[] children = group.ToArray();
        if (!IsInGroup)
        {
            // Outside a group, the group is switched to OneCell and its anchor is read as an
            // origin cell plus offset, with the last offsets giving its width and height.
            group.SetPlacement(ColumnStyleKind.OneCell);
            RowLimits groupAnchor = group.GetFrame().GetAnchor();
            int firstColumn = groupAnchor.GetFirstColumn();
            int firstColumnOffset = groupAnchor.GetFirstColumnOffset();
            int firstRow = groupAnchor.GetFirstRow();
            int firstRowOffset = groupAnchor.GetFirstRowOffset();
            int width = groupAnchor.GetLastColumnOffset();
            int height = groupAnchor.GetLastRowOffset();

            for (int index = 0; index < children.Length; index++)
            {
                Cell4 child = children[index];
                child.GetFrame().GetOptions().SetGrouped(false);
                child.Tag = group.Tag;
                RowLimits anchor = child.GetFrame().GetAnchor();
                anchor.SetPlacement(ColumnStyleKind.TwoCell);

                // Each edge becomes a distance from the group origin. A child offset of 1000 in a
                // group 2000 wide is 2000 * 1000 / 4000 = 500 units, which AdvanceColumn walks
                // from the group's first column and offset, returning a column and offset pair.
                int distance = (int)(width * anchor.GetFirstColumnOffset() / 4000f + 0.5);
                int[] column = child.AdvanceColumn(firstColumn, firstColumnOffset, distance);
                anchor.SetFirstColumn(column[0]);
                anchor.SetFirstColumnOffset(column[1]);

                distance = (int)(height * anchor.GetFirstRowOffset() / 4000f + 0.5);
                int[] row = child.AdvanceRow(firstRow, firstRowOffset, distance);
                anchor.SetFirstRow(row[0]);
                anchor.SetFirstRowOffset(row[1]);

                distance = (int)(width * anchor.GetLastColumnOffset() / 4000f + 0.5);
                // The far corner advances from the child's new first corner, so the child's last
                // offsets are read as its width and height.
                column = child.AdvanceColumn(column[0], column[1], distance);
                anchor.SetLastColumn(column[0]);
                anchor.SetLastColumnOffset(column[1]);

                distance = (int)(height * anchor.GetLastRowOffset() / 4000f + 0.5);
                row = child.AdvanceRow(row[0], row[1], distance);
                anchor.SetLastRow(row[0]);
                anchor.SetLastRowOffset(row[1]);
            }
        }
        else
        {
            // Inside a group the result stays in group coordinates. With width 2000, left 100 and
            // a child first offset of 1000, the new first offset is 600, and each last offset
            // becomes the scaled size plus the new first offset.
            group.SetPlacement(ColumnStyleKind.TwoCell);
            RowLimits groupAnchor = group.GetFrame().GetAnchor();
            int left = groupAnchor.GetFirstColumnOffset();
            int top = groupAnchor.GetFirstRowOffset();
            int width = groupAnchor.GetLastColumnOffset();
            int height = groupAnchor.GetLastRowOffset();

            for (int index = 0; index < children.Length; index++)
            {
                Cell4 child = children[index];
                child.Tag = group.Tag;
                child.GetFrame().GetOptions().SetGrouped(false);
                RowLimits anchor = child.GetFrame().GetAnchor();
                anchor.SetPlacement(ColumnStyleKind.TwoCell);
                anchor.SetFirstColumnOffset((int)(width * anchor.GetFirstColumnOffset() / 4000f + 0.5 + left));
                anchor.SetFirstRowOffset((int)(height * anchor.GetFirstRowOffset() / 4000f + 0.5 + top));
                int right = (int)(width * anchor.GetLastColumnOffset() / 4000f + 0.5 + anchor.GetFirstColumnOffset());
                anchor.SetLastColumnOffset(right);
                int bottom = (int)(height * anchor.GetLastRowOffset() / 4000f + 0.5 + anchor.GetFirstRowOffset());
                anchor.SetLastRowOffset(bottom);
            }
        }

        // ResetChildren runs first because RemoveShape otherwise removes every child returned by
        // ToArray along with the group.
        group.ResetChildren();
        RemoveShape(group);
    }

    /// <summary>
    /// Unlike Remove, this skips the internal and comment checks and removes whatever shape is at
    /// the index.
    /// </summary>
    public void RemoveShapeAt(int index)
    {
        RemoveShape(this[index]);
    }

    /// <summary>
    /// Delegates to Remove, so internal shapes and comments are left in place.
    /// </summary>
    public void Delete(Cell4 shape)
    {
        Remove(shape);
    }

    /// <summary>
    /// Calls Release on each shape but leaves all of them in the list. Count is reread on each
    /// pass.
    /// </summary>
    public void ReleaseAll()
    {
        for (int index = 0; index < Count; index++)
        {
            this[index].Release();
        }
    }

    /// <summary>
    /// Same as RemoveShapeAt, but internal: no internal or comment filter, with full RemoveShape
    /// clean-up.
    /// </summary>
    internal void DeleteAt(int index)
    {
        RemoveShape(this[index]);
    }

    /// <summary>
    /// Drops only the list entry. Group children, workbook lists, images and the selection are left
    /// as they are, unlike RemoveShape.
    /// </summary>
    internal void RemoveFromList(int index)
    {
        InnerList.RemoveAt(index);
    }

    /// <summary>
    /// An index at or past Count appends instead of throwing; a negative index still throws from
    /// ArrayList.Insert.
    /// </summary>
    internal void InsertShape(int index, Cell4 shape)
    {
        if (index >= Count)
        {
            InnerList.Add(shape);
            return;
        }
        InnerList.Insert(index, shape);
    }

    /// <summary>
    /// Removes the first entry equal to the shape, if there is one, and like RemoveFromList touches
    /// nothing else.
    /// </summary>
    internal void Detach(Cell4 shape)
    {
        InnerList.Remove(shape);
    }

    /// <summary>
    /// Stops after the first match. Breaking right after RemoveShape keeps the foreach from moving
    /// on over the changed list, and an id that is not found does nothing.
    /// </summary>
    internal void RemoveById(int id)
    {
        foreach (Cell4 shape in this)
        {
            if (shape.GetId() == id)
            {
                RemoveShape(shape);
                break;
            }
        }
    }

    /// <summary>
    /// A positive count inserts rows at row; a negative count is treated as deleting -count rows
    /// from row. Comments and charts shift through the workbook lists, then every shape has the row
    /// references in its formula bytes, and in list and combo boxes the list formula, rewritten.
    /// Internal shapes stop there, non-internal OneCell and TwoCell anchors move, and Absolute
    /// shapes stay where they are.
    /// </summary>
    internal void InsertRows(int row, int count, Workbook2 book, bool flag)
    {
        if (count == 0)
        {
            return;
        }

        if (Workbook.GetComments().Count != 0)
        {
            Workbook.GetComments().InsertRows(row, count);
        }
        if (Workbook.GetCharts().Count != 0)
        {
            Workbook.GetCharts().InsertRows(row, count, book, flag);
        }

        foreach (Cell4 shape in this)
        {
            byte[] data = shape.GetFormulaData();
            if (data != null)
            {
                // The rewrite covers the whole formula buffer, from byte 0 to its last index.
                CellWriter2.UpdateRowReferences(book, flag, row, count, 0, 0, 0, data.Length - 1, data);
            }

            switch (shape.GetKind())
            {
                case ObjectKind.ListBox:
                    {
                        ChartFrameShape listBox = (ChartFrameShape)shape;
                        if (listBox.GetListFormula() != null)
                        {
                            byte[] listData = listBox.GetListFormula();
                            CellWriter2.UpdateRowReferences(book, flag, row, count, 0, 0, 0, listData.Length - 1, listData);
                        }
                    }
                    break;
                case ObjectKind.ComboBox:
                    {
                        ButtonShape comboBox = (ButtonShape)shape;
                        if (comboBox.GetListFormula() != null)
                        {
                            byte[] listData = comboBox.GetListFormula();
                            CellWriter2.UpdateRowReferences(book, flag, row, count, 0, 0, 0, listData.Length - 1, listData);
                        }
                    }
                    break;
            }

            if (shape.IsInternal())
            {
                continue;
            }

            switch (shape.GetPlacement())
            {
                case ColumnStyleKind.OneCell:
                    {
                        int firstRow = shape.GetFirstRow();
                        // A OneCell shape that starts above the edited row is untouched.
                        if (row > firstRow)
                        {
                            continue;
                        }

                        // An insertion always moves the shape down by count. For a deletion,
                        // deleting 3 rows at 10 moves a shape at row 15 to 12, while a shape
                        // starting at 11, inside the deleted block, snaps to row 10 with offset 0.
                        if (count >= 0 || row - count <= firstRow)
                        {
                            firstRow += count;
                        }
                        else
                        {
                            shape.SetFirstRowOffset(0);
                            firstRow = row;
                        }

                        // Rows above 1048575 are rejected with OutOfRange before the anchor is
                        // changed.
                        if (firstRow > 1048575)
                        {
                            throw new SpreadsheetException(ErrorCode.OutOfRange, RecordTableEnumerator.b("", 9));
                        }
                        shape.SetFirstRow(firstRow);
                    }
                    break;
                case ColumnStyleKind.TwoCell:
                    {
                        int firstRow = shape.GetFirstRow();
                        int lastRow = shape.GetLastRow();
                        int lastRowOffset = shape.GetLastRowOffset();
                        RowLimits anchor = shape.GetFrame().GetAnchor();

                        // On insertion, a shape starting above row grows only when row falls
                        // inside its used span. A shape starting at or below row moves down
                        // wholesale, with both rows checked against the row limit.
                        if (count > 0)
                        {
                            if (row > firstRow)
                            {
                                // A zero last offset is taken off before the test and added back
                                // afterwards. For rows 5 to 10 at offset 0 (used span 5 to 9),
                                // inserting 2 rows at 8 sets the last row to 9 + 2 + 1 = 12, and
                                // inserting at 10 leaves the shape alone.
                                if (lastRowOffset == 0)
                                {
                                    lastRow--;
                                }
                                if (row > lastRow)
                                {
                                    continue;
                                }
                                lastRow += count;
                                if (lastRowOffset == 0)
                                {
                                    lastRow++;
                                }
                                anchor.SetLastRow(lastRow);
                            }
                            else
                            {
                                firstRow += count;
                                lastRow += count;
                                if (firstRow > 1048575 || lastRow > 1048575)
                                {
                                    throw new SpreadsheetException(ErrorCode.OutOfRange, RecordTableEnumerator.b("", 9));
                                }
                                anchor.SetFirstRow(firstRow);
                                anchor.SetLastRow(lastRow);
                            }
                        }
                        else
                        {
                            // usedLastRow drops a trailing zero offset, and lastDeletedRow is the
                            // final row removed, so row 10 with count -3 gives 12.
                            int usedLastRow = lastRowOffset == 0 ? lastRow - 1 : lastRow;
                            int lastDeletedRow = row - count - 1;

                            if (row >= firstRow)
                            {
                                if (row > usedLastRow)
                                {
                                    continue;
                                }
                                // When the deletion starts inside the shape and reaches its end,
                                // the bottom snaps to the top of row. Otherwise only the last row
                                // moves up by the deleted count.
                                if (lastDeletedRow >= usedLastRow)
                                {
                                    anchor.SetLastRow(row);
                                    anchor.SetLastRowOffset(0);
                                }
                                else
                                {
                                    anchor.SetLastRow(lastRow + count);
                                }
                            }
                            else if (lastDeletedRow >= firstRow)
                            {
                                // A deletion that starts above the shape and reaches into it cuts
                                // the top to row with offset 0. If it also covers the whole used
                                // span, both corners collapse onto row with zero offsets.
                                if (lastDeletedRow >= usedLastRow)
                                {
                                    anchor.SetFirstRow(row);
                                    anchor.SetFirstRowOffset(0);
                                    anchor.SetLastRow(row);
                                    anchor.SetLastRowOffset(0);
                                }
                                else
                                {
                                    firstRow = row;
                                    anchor.SetFirstRowOffset(0);
                                    lastRow += count;
                                    anchor.SetFirstRow(firstRow);
                                    anchor.SetLastRow(lastRow);
                                }
                            }
                            else
                            {
                                // A deletion that ends above the shape moves the whole shape up by
                                // the deleted count.
                                firstRow += count;
                                lastRow += count;
                                anchor.SetFirstRow(firstRow);
                                anchor.SetLastRow(lastRow);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Column counterpart of InsertRows with the same case structure. Columns above 16383 are
    /// rejected with an InvalidOperation error.
    /// </summary>
    internal void InsertColumns(int column, int count, Workbook2 book, bool flag)
    {
        if (count == 0)
        {
            return;
        }

        if (Workbook.GetComments().Count != 0)
        {
            Workbook.GetComments().InsertColumns(column, count);
        }
        if (Workbook.GetCharts().Count != 0)
        {
            Workbook.GetCharts().InsertColumns(column, count, book, flag);
        }

        foreach (Cell4 shape in this)
        {
            byte[] data = shape.GetFormulaData();
            if (data != null)
            {
                CellWriter2.UpdateColumnReferences(book, flag, column, count, 0, 0, 0, data.Length - 1, data);
            }

            switch (shape.GetKind())
            {
                case ObjectKind.ListBox:
                    {
                        ChartFrameShape listBox = (ChartFrameShape)shape;
                        if (listBox.GetListFormula() != null)
                        {
                            byte[] listData = listBox.GetListFormula();
                            CellWriter2.UpdateColumnReferences(book, flag, column, count, 0, 0, 0, listData.Length - 1, listData);
                        }
                    }
                    break;
                case ObjectKind.ComboBox:
                    {
                        ButtonShape comboBox = (ButtonShape)shape;
                        if (comboBox.GetListFormula() != null)
                        {
                            byte[] listData = comboBox.GetListFormula();
                            CellWriter2.UpdateColumnReferences(book, flag, column, count, 0, 0, 0, listData.Length - 1, listData);
                        }
                    }
                    break;
            }

            if (shape.IsInternal())
            {
                continue;
            }

            switch (shape.GetPlacement())
            {
                case ColumnStyleKind.OneCell:
                    {
                        int firstColumn = shape.GetFirstColumn();
                        if (column > firstColumn)
                        {
                            continue;
                        }

                        // Deleting 2 columns at 4 moves a shape at column 7 to 5, while one at
                        // column 5, inside the deleted block, snaps to column 4 with offset 0.
                        if (count >= 0 || column - count <= firstColumn)
                        {
                            firstColumn += count;
                        }
                        else
                        {
                            shape.SetFirstColumnOffset(0);
                            firstColumn = column;
                        }

                        if (firstColumn > 16383)
                        {
                            throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 1));
                        }
                        shape.SetFirstColumn(firstColumn);
                    }
                    break;
                case ColumnStyleKind.TwoCell:
                    {
                        int firstColumn = shape.GetFirstColumn();
                        int lastColumn = shape.GetLastColumn();
                        int lastColumnOffset = shape.GetLastColumnOffset();
                        RowLimits anchor = shape.GetFrame().GetAnchor();

                        // On insertion, a shape starting left of column grows only when column
                        // falls inside its used span, using the same zero-offset adjustment as
                        // rows. A shape starting at or right of column moves wholesale.
                        if (count > 0)
                        {
                            if (column > firstColumn)
                            {
                                if (lastColumnOffset == 0)
                                {
                                    lastColumn--;
                                }
                                if (column > lastColumn)
                                {
                                    continue;
                                }
                                lastColumn += count;
                                if (lastColumnOffset == 0)
                                {
                                    lastColumn++;
                                }
                                anchor.SetLastColumn(lastColumn);
                            }
                            else
                            {
                                firstColumn += count;
                                lastColumn += count;
                                if (firstColumn > 16383 || lastColumn > 16383)
                                {
                                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 1));
                                }
                                anchor.SetFirstColumn(firstColumn);
                                anchor.SetLastColumn(lastColumn);
                            }
                        }
                        else
                        {
                            // usedLastColumn drops a trailing zero offset, and lastDeletedColumn
                            // is the final column removed, so column 3 with count -4 gives 6.
                            int usedLastColumn = lastColumnOffset == 0 ? lastColumn - 1 : lastColumn;
                            int lastDeletedColumn = column - count - 1;

                            if (column >= firstColumn)
                            {
                                if (column > usedLastColumn)
                                {
                                    continue;
                                }
                                if (lastDeletedColumn >= usedLastColumn)
                                {
                                    anchor.SetLastColumn(column);
                                    anchor.SetLastColumnOffset(0);
                                }
                                else
                                {
                                    anchor.SetLastColumn(lastColumn + count);
                                }
                            }
                            else if (lastDeletedColumn >= firstColumn)
                            {
                                // A deletion starting left of the shape and reaching into it cuts
                                // the left edge to column, or collapses both corners onto column
                                // when it covers the whole used span.
                                if (lastDeletedColumn >= usedLastColumn)
                                {
                                    anchor.SetFirstColumn(column);
                                    anchor.SetFirstColumnOffset(0);
                                    anchor.SetLastColumn(column);
                                    anchor.SetLastColumnOffset(0);
                                }
                                else
                                {
                                    firstColumn = column;
                                    anchor.SetFirstColumnOffset(0);
                                    lastColumn += count;
                                    anchor.SetFirstColumn(firstColumn);
                                    anchor.SetLastColumn(lastColumn);
                                }
                            }
                            else
                            {
                                firstColumn += count;
                                lastColumn += count;
                                anchor.SetFirstColumn(firstColumn);
                                anchor.SetLastColumn(lastColumn);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Comments and charts are shifted through the workbook lists for any mode. The shape formula
    /// bytes, list formulas and anchors below are processed for ShiftDown and ShiftRight.
    /// </summary>
    internal void ShiftCells(CellRange4 range, int count, FillMode mode, Workbook2 book, bool flag)
    {
        if (count == 0)
        {
            return;
        }

        if (Workbook.GetComments().Count != 0)
        {
            Workbook.GetComments().ShiftCells(range, count, mode);
        }
        if (Workbook.GetCharts().Count != 0)
        {
            Workbook.GetCharts().ShiftCells(range, count, mode, book, flag);
        }

        if (mode == FillMode.ShiftUp || mode == FillMode.ShiftLeft)
        {
            return;
        }

        foreach (Cell4 shape in this)
        {
            if (shape.GetFormulaData() != null)
            {
                byte[] data = shape.GetFormulaData();
                // References are shifted over the whole formula buffer from byte 0 to its last
                // index.
                CellWriter2.ShiftReferences(range, count, mode, book, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
            }

            switch (shape.GetKind())
            {
                case ObjectKind.ListBox:
                    {
                        ChartFrameShape listBox = (ChartFrameShape)shape;
                        if (listBox.GetListFormula() != null)
                        {
                            byte[] listData = listBox.GetListFormula();
                            CellWriter2.ShiftReferences(range, count, mode, book, flag, listData, 0, listData.Length - 1, 0, 0, 0, 0);
                        }
                    }
                    break;
                case ObjectKind.ComboBox:
                    {
                        ButtonShape comboBox = (ButtonShape)shape;
                        if (comboBox.GetListFormula() != null)
                        {
                            byte[] listData = comboBox.GetListFormula();
                            CellWriter2.ShiftReferences(range, count, mode, book, flag, listData, 0, listData.Length - 1, 0, 0, 0, 0);
                        }
                    }
                    break;
            }
        }

        // Hands the anchor update to the helper for the mode.
        switch (mode)
        {
            case FillMode.ShiftDown:
                ShiftRowsDown(range, count);
                return;
            case FillMode.ShiftUp:
                ShiftRowsUp(range, count);
                return;
            case FillMode.ShiftRight:
                ShiftColumnsRight(range, count);
                return;
            case FillMode.ShiftLeft:
                ShiftColumnsLeft(range, count);
                break;
        }
    }

    /// <summary>
    /// Moves the anchors of non-internal shapes that the shifted range covers to the right by
    /// count. OneCell shapes move their first column. TwoCell shapes either move their first column
    /// or stretch their last column, depending on where they start relative to the range.
    /// </summary>
    private void ShiftColumnsRight(CellRange4 range, int count)
    {
        int firstRow = 0;
        int firstColumn = 0;
        int lastRow = 0;

        foreach (Cell4 shape in this)
        {
            if (shape.IsInternal())
            {
                continue;
            }

            switch (shape.GetPlacement())
            {
                case ColumnStyleKind.OneCell:
                    firstColumn = shape.GetFirstColumn();
                    firstRow = shape.GetFirstRow();
                    lastRow = shape.GetLastRow();
                    if (firstColumn < range.FirstRow || range.FirstColumn > firstRow || range.LastColumn < lastRow)
                    {
                        continue;
                    }
                    shape.GetFrame().GetAnchor().SetFirstColumn(firstColumn + count);
                    break;
                case ColumnStyleKind.TwoCell:
                    {
                        firstColumn = shape.GetFirstColumn();
                        firstRow = shape.GetFirstRow();
                        lastRow = shape.GetLastRow();
                        if (range.FirstColumn > firstRow || range.LastColumn < lastRow)
                        {
                            continue;
                        }

                        RowLimits anchor = shape.GetFrame().GetAnchor();
                        if (firstColumn < range.FirstRow)
                        {
                            if (firstColumn > range.LastRow)
                            {
                                continue;
                            }
                            anchor.SetLastColumn(anchor.GetLastColumn() + count);
                        }
                        else
                        {
                            anchor.SetFirstColumn(anchor.GetFirstColumn() + count);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the anchors of non-internal shapes that the shifted range covers down by count.
    /// OneCell shapes move their first row. TwoCell shapes either move their first row or stretch
    /// their last row, depending on where they start relative to the range.
    /// </summary>
    private void ShiftRowsDown(CellRange4 range, int count)
    {
        int firstRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;

        foreach (Cell4 shape in this)
        {
            if (shape.IsInternal())
            {
                continue;
            }

            switch (shape.GetPlacement())
            {
                case ColumnStyleKind.OneCell:
                    firstColumn = shape.GetFirstColumn();
                    lastColumn = shape.GetLastColumn();
                    firstRow = shape.GetFirstRow();
                    if (range.FirstRow > firstColumn || range.LastRow < lastColumn || firstRow > range.FirstColumn)
                    {
                        continue;
                    }
                    shape.SetFirstRow(firstRow + count);
                    break;
                case ColumnStyleKind.TwoCell:
                    {
                        firstColumn = shape.GetFirstColumn();
                        lastColumn = shape.GetLastColumn();
                        firstRow = shape.GetFirstRow();
                        if (range.FirstRow > firstColumn || range.LastRow < lastColumn)
                        {
                            continue;
                        }

                        RowLimits anchor = shape.GetFrame().GetAnchor();
                        if (firstRow < range.FirstColumn)
                        {
                            if (firstRow > range.LastColumn)
                            {
                                continue;
                            }
                            anchor.SetLastRow(anchor.GetLastRow() + count);
                        }
                        else
                        {
                            anchor.SetFirstRow(anchor.GetFirstRow() + count);
                        }
                    }
                    break;
            }
        }
    }

    private void ShiftRowsUp(CellRange4 range, int count)
    {
    }

    private void ShiftColumnsLeft(CellRange4 range, int count)
    {
    }

    /// <summary>
    /// Removes a shape, and for a group every child first, depth first. Workbook-level entries are
    /// undone only when the parent is a Workbook2: the shape leaves the chart, text-box, picture,
    /// check-box, OLE or comment list, a picture's image is released through RemoveImage, a combo
    /// box lowers the container's counter, and the shape leaves the book's selection if one exists.
    /// </summary>
    internal void RemoveShape(Cell4 shape)
    {
        if (shape.IsGroup())
        {
            RecordContainer2 group = (RecordContainer2)shape;
            Cell4[] children = group.ToArray();
            if (children != null && children.Length != 0)
            {
                foreach (Cell4 child in children)
                {
                    RemoveShape(child);
                }
            }
        }

        // ArrayList.Remove does nothing when the shape is not in the list, so a child that was
        // already removed causes no error.
        InnerList.Remove(shape);

        if (!(parent is Workbook2))
        {
            return;
        }

        switch (shape.GetKind())
        {
            case ObjectKind.Chart:
                workbook.GetCharts().Remove(((ContextBinding)shape).Binding());
                break;
            case ObjectKind.TextBox:
                workbook.GetTextBoxes().Remove((FormulaRecord2)shape);
                break;
            case ObjectKind.Picture:
                workbook.GetPictures().Remove((CommentShape)shape);
                RemoveImage(((CommentShape)shape).GetImageIndex());
                break;
            case ObjectKind.CheckBox:
                workbook.GetCheckBoxes().Remove((StyleRecord)shape);
                break;
            case ObjectKind.ComboBox:
                {
                    ShapeCounter counter = Container.GetCounter();
                    counter.SetCount(counter.GetCount() - 1);
                }
                break;
            case ObjectKind.OleObject:
                workbook.GetOleObjects().Remove((EmbeddedObject)shape);
                break;
            case ObjectKind.Comment:
                workbook.GetComments().Remove(((TextBody)shape).GetCursor());
                break;
        }

        Workbook2 book = (Workbook2)parent;
        if (book.Selection != null)
        {
            book.Selection.Remove(shape);
        }
    }

    /// <summary>
    /// Image indexes are one-based, with 0 meaning no image, hence index - 1 into the image list.
    /// If a shape on any sheet still uses the index, only the image's reference count is lowered.
    /// Otherwise the image is removed and each higher index in the workbook moves down by one.
    /// RemoveShape calls this after taking the picture out of the list, so the picture itself no
    /// longer counts as a user.
    /// </summary>
    internal void RemoveImage(int index)
    {
        if (index == 0)
        {
            return;
        }

        if (IsImageInUse(index))
        {
            container.GetSource().GetImages().GetItem(index - 1).DecreaseReference();
            return;
        }

        container.GetSource().GetImages().RemoveAt(index - 1);
        ShiftImageIndexesInWorkbook(index);
    }

    /// <summary>
    /// Checks each sheet in the context that has a drawing and at least one shape, and returns true
    /// at the first sheet whose shapes use the index.
    /// </summary>
    internal bool IsImageInUse(int index)
    {
        for (int sheetIndex = 0; sheetIndex < Context.Count; sheetIndex++)
        {
            Workbook2 sheet = Context.GetSheet(sheetIndex);
            if (sheet.GetDrawing() != null && sheet.GetShapes().Count > 0 && sheet.GetShapes().UsesImage(index))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks into chart shapes recursively through their bound context, and compares the integer
    /// property 16644 of pictures and OLE objects with the index. A stored 0 never counts as a
    /// match.
    /// </summary>
    internal bool UsesImage(int index)
    {
        for (int position = 0; position < Count; position++)
        {
            ObjectKind kind = this[position].GetKind();
            if (kind == ObjectKind.Chart)
            {
                ShapeCollection chartShapes = ((ContextBinding)this[position]).Binding().GetShapes();
                if (chartShapes != null && chartShapes.UsesImage(index))
                {
                    return true;
                }
                continue;
            }

            if (kind == ObjectKind.Picture || kind == ObjectKind.OleObject)
            {
                int imageIndex = this[position].GetFrame().GetProperties().GetInteger((ushort)16644, 0);
                if (imageIndex != 0 && imageIndex == index)
                {
                    return true;
                }
            }
        }
        return false;
    }

    internal void ShiftImageIndexesInWorkbook(int index)
    {
        for (int sheetIndex = 0; sheetIndex < Context.Count; sheetIndex++)
        {
            Workbook2 sheet = Context.GetSheet(sheetIndex);
            if (sheet.GetDrawing() != null && sheet.GetShapes().Count > 0)
            {
                sheet.GetShapes().ShiftImageIndexes(index);
            }
        }
    }

    /// <summary>
    /// After an image is removed, each picture or OLE object with a higher index is lowered by one
    /// so it still points at the same image. With image 3 removed, 5 becomes 4 and 2 stays 2.
    /// Charts are handled recursively.
    /// </summary>
    internal void ShiftImageIndexes(int index)
    {
        for (int position = 0; position < Count; position++)
        {
            ObjectKind kind = this[position].GetKind();
            if (kind == ObjectKind.Chart)
            {
                ShapeCollection chartShapes = ((ContextBinding)this[position]).Binding().GetShapes();
                if (chartShapes != null)
                {
                    chartShapes.ShiftImageIndexes(index);
                }
                continue;
            }

            if (kind == ObjectKind.Picture || kind == ObjectKind.OleObject)
            {
                int imageIndex = this[position].GetFrame().GetProperties().GetInteger((ushort)16644, 0);
                if (imageIndex != 0 && imageIndex > index)
                {
                    this[position].GetFrame().GetProperties().SetProperty((ushort)16644, PropertyKind2.Integer, imageIndex - 1);
                }
            }
        }
    }

    /// <summary>
    /// Only a shape with id 0 gets a new id and has its stream registered, and the container's
    /// returned index is passed back. A shape that already has an id returns 0, and the shape is
    /// appended in both cases.
    /// </summary>
    internal int AddWithStream(Cell4 shape, Stream stream)
    {
        int index = 0;
        if (shape.GetId() == 0)
        {
            lastId++;
            shape.SetId(lastId);
            index = container.Register(shape, stream);
        }
        InnerList.Add(shape);
        return index;
    }

    /// <summary>
    /// The common path for new shapes: an id of 0 gets the next id and is registered with the
    /// container. Shapes that already have an id are appended without being registered again.
    /// </summary>
    internal void AddItem(Cell4 shape)
    {
        if (shape.GetId() == 0)
        {
            lastId++;
            shape.SetId(lastId);
            container.Register(shape);
        }
        InnerList.Add(shape);
    }

    /// <summary>
    /// Appends without assigning an id or registering with the container.
    /// </summary>
    internal void AddLoaded(Cell4 shape, Stream stream)
    {
        InnerList.Add(shape);
    }

    internal ArrayList FindByKind(ObjectKind kind)
    {
        return new ArrayList();
    }

    /// <summary>
    /// Rewrites sheet references after sheets are reordered, where sheetMap maps old zero-based
    /// sheet indexes to new ones. Charts are remapped through the workbook list, formula bytes
    /// through CellWriter2, and macro tokens directly here.
    /// </summary>
    internal void RemapSheetIndexes(Hashtable sheetMap)
    {
        if (workbook.GetCharts().Count > 0)
        {
            workbook.GetCharts().RemapSheetIndexes(sheetMap);
        }

        foreach (Cell4 shape in this)
        {
            if (shape.GetFormulaData() != null)
            {
                CellWriter2.RemapSheetIndexes(shape.GetFormulaData(), 0, shape.GetFormulaData().Length - 1, sheetMap, context);
            }

            // GetMacro() is dereferenced for every shape, so each shape must have a macro object.
            // Shapes with no tokens are skipped.
            if (shape.GetMacro().Tokens == null || shape.GetMacro().Tokens.Count == 0)
            {
                continue;
            }

            foreach (byte[] token in shape.GetMacro().Tokens)
            {
                // A type-4 token has a 16-bit length at byte 4, followed after byte 6 by that many
                // bytes and then a one-based 16-bit sheet index. The index is made zero-based for
                // the lookup and written back one-based, so a stored 3 looks up key 2, and if that
                // maps to 0 the stored value becomes 1.
                byte type = token[0];
                if (type == 4)
                {
                    int length = BitConverter.ToUInt16(token, 4);
                    int sheetIndex = BitConverter.ToUInt16(token, 6 + length) - 1;
                    if (sheetMap[sheetIndex] != null)
                    {
                        int newIndex = (int)sheetMap[sheetIndex] + 1;
                        // BitConverter reads and writes in the machine's byte order, so the index
                        // is written back in the same order it was read.
                        Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, token, 6 + length, 2);
                    }
                }
                else if (type == 9)
                {
                    // A type-9 token with a non-zero length field at byte 4 carries a second
                    // length at byte 6 and formula bytes starting at offset 12, which are remapped
                    // from 12 to 12 + length.
                    int length = BitConverter.ToUInt16(token, 4);
                    if (length != 0)
                    {
                        length = BitConverter.ToUInt16(token, 6);
                        CellWriter2.RemapSheetIndexes(token, 12, 12 + length, sheetMap, context);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves each shape's named macro against the context, then decodes formula bytes into
    /// formulas. Charts recurse into their bound context, list and combo boxes decode both their
    /// formula and their list formula, and other kinds decode only their formula. SerializeFormulas
    /// is the matching save-side pass.
    /// </summary>
    internal void ParseFormulas()
    {
        byte[] data = null;

        for (int index = 0; index < Count; index++)
        {
            Cell4 shape = this[index];
            // A null or empty MacroName, or a shape with no macro object, skips resolution.
            if (shape.MacroName != null && shape.MacroName != "" && shape.GetMacro() != null)
            {
                shape.GetMacro().Resolve(context, workbook, shape.MacroName);
            }

            switch (shape.GetKind())
            {
                case ObjectKind.Chart:
                    {
                        SheetContext2 chart = ((ContextBinding)shape).Binding();
                        chart.ParseFormulas();
                    }
                    break;
                case ObjectKind.ListBox:
                    {
                        data = shape.GetFormulaData();
                        if (data != null)
                        {
                            shape.SetFormula(Decoder.Decode(data, 0));
                        }
                        ChartFrameShape listBox = (ChartFrameShape)shape;
                        data = listBox.GetListFormula();
                        if (data != null)
                        {
                            listBox.SetListFormula(Decoder.Decode(data, 0));
                        }
                    }
                    break;
                case ObjectKind.ComboBox:
                    {
                        data = shape.GetFormulaData();
                        if (data != null)
                        {
                            shape.SetFormula(Decoder.Decode(data, 0));
                        }
                        ButtonShape comboBox = (ButtonShape)shape;
                        data = comboBox.GetListFormula();
                        if (data != null)
                        {
                            comboBox.SetListFormula(Decoder.Decode(data, 0));
                        }
                    }
                    break;
                default:
                    data = shape.GetFormulaData();
                    if (data != null)
                    {
                        shape.SetFormula(Decoder.Decode(data, 0));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// PrepareSave runs for each shape before its formula bytes are encoded. Charts recurse, and
    /// list and combo boxes also encode their list formula.
    /// </summary>
    internal void SerializeFormulas()
    {
        byte[] data = null;

        for (int index = 0; index < Count; index++)
        {
            Cell4 shape = this[index];
            shape.PrepareSave();

            switch (shape.GetKind())
            {
                case ObjectKind.Chart:
                    {
                        SheetContext2 chart = ((ContextBinding)shape).Binding();
                        chart.SerializeFormulas();
                    }
                    break;
                case ObjectKind.ListBox:
                    {
                        data = shape.GetFormulaData();
                        if (data != null)
                        {
                            shape.SetFormula(Codec.Encode(data, 0, 0, 0, false));
                        }
                        ChartFrameShape listBox = (ChartFrameShape)shape;
                        data = listBox.GetListFormula();
                        if (data != null)
                        {
                            listBox.SetListFormula(Codec.Encode(data, 0, 0, 0, false));
                        }
                    }
                    break;
                case ObjectKind.ComboBox:
                    {
                        data = shape.GetFormulaData();
                        if (data != null)
                        {
                            shape.SetFormula(Codec.Encode(data, 0, 0, 0, false));
                        }
                        ButtonShape comboBox = (ButtonShape)shape;
                        data = comboBox.GetListFormula();
                        if (data != null)
                        {
                            comboBox.SetListFormula(Codec.Encode(data, 0, 0, 0, false));
                        }
                    }
                    break;
                default:
                    data = shape.GetFormulaData();
                    if (data != null)
                    {
                        shape.SetFormula(Codec.Encode(data, 0, 0, 0, false));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Creates and adds an empty shape of the kind, with no bounds set. Text boxes and check boxes
    /// are mirrored in the workbook lists, as in the cell-range AddShape. Kinds without a case,
    /// such as Picture, OleObject, Chart, Polygon or Comment, become a plain Cell4 built with a
    /// null third argument.
    /// </summary>
    internal Cell4 CreateShape(ObjectKind kind)
    {
        Cell4 cell = null;

        switch (kind)
        {
            case ObjectKind.Group:
                cell = new RecordContainer2(this);
                AddItem(cell);
                break;
            case ObjectKind.Line:
                cell = new GroupRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Rectangle:
                cell = new AutoShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Oval:
                cell = new ControlRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Arc:
                cell = new ControlShape(this);
                AddItem(cell);
                break;
            case ObjectKind.TextBox:
                cell = new FormulaRecord2(this);
                AddItem(cell);
                Workbook.GetTextBoxes().Add((FormulaRecord2)cell);
                break;
            case ObjectKind.Button:
                cell = new BorderRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.CheckBox:
                cell = new StyleRecord(this);
                AddItem(cell);
                Workbook.GetCheckBoxes().Add((StyleRecord)cell);
                break;
            case ObjectKind.OptionButton:
                cell = new OleShape(this);
                AddItem(cell);
                break;
            case ObjectKind.Label:
                cell = new HyperlinkRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.Spinner:
                cell = new AndRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ScrollBar:
                cell = new ComboBoxShape(this);
                AddItem(cell);
                break;
            case ObjectKind.ListBox:
                cell = new ChartFrameShape(this);
                AddItem(cell);
                break;
            case ObjectKind.GroupBox:
                cell = new AxisRecord(this);
                AddItem(cell);
                break;
            case ObjectKind.ComboBox:
                cell = new ButtonShape(this);
                AddItem(cell);
                break;
            case ObjectKind.OfficeArt:
                cell = new AverageRecord(this);
                AddItem(cell);
                break;
            default:
                cell = new Cell4(this, kind, null);
                AddItem(cell);
                break;
        }

        return cell;
    }
    #endregion
}
