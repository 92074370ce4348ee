/*
 * Keeps the ordered list of drawing shapes that belong to one owner object: a sheet-level workbook
 * context, a chart context or a group. Every creator builds a concrete shape class from a kind or
 * index enum and then calls AddShape or AddShapeWithData. Those two methods hand out ids from a
 * 16-bit counter, write either a header or the shape's data through the PacketWriter, and append
 * the shape. Some kinds are also mirrored into lists on the workbook context, and RemoveShape
 * takes them out of those lists again. Copy, group, ungroup and row or column shift routines
 * rewrite each shape's CellLayout anchor fields. RefreshDrawing and RestoreDrawing convert the
 * shapes' byte payloads around save and load.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Represent shape collection
/// </summary>
internal class ShapeCollection : CollectionBase
{
	#region Fields

	/// <summary>
	/// Parent sheet context, returned by GetWorkbook. It receives registered option entries,
	/// resolves books by index when copies are mirrored, holds the image counter and is enumerated
	/// when store indices are checked or released.
	/// </summary>
	private SheetContext3	_parent;
	/// <summary>
	/// Workbook context, returned by GetWorksheet. Its picture, node, formula-shape, binary-image,
	/// chart and comment lists mirror the shapes of matching kinds in this collection.
	/// </summary>
	private WorkbookContext	_wb;
	/// <summary>
	/// Decides which mode the collection works in. A WorkbookContext2 owner makes HasChartOwner
	/// true and a CellFormat11 owner makes HasGroupOwner true. RemoveShape updates the workbook
	/// lists only when the owner is a WorkbookContext.
	/// </summary>
	private object			_owner = null;
	/// <summary>
	/// Last shape id handed out. AddShape and AddShapeWithData increment it before use, so after
	/// the constructor the first new shape gets id 1. Being a ushort, it wraps to 0 after 65535.
	/// CopyShape can raise it to a preserved id.
	/// </summary>
	private ushort			_groupCounter = 0;
	/// <summary>
	/// Writer created in the constructor. AddShape sends it a shape header and AddShapeWithData
	/// sends it the shape's stream. Its Store holds the image entries that DetachShapeAt addresses
	/// from index 1 upward.
	/// </summary>
	private PacketWriter	_writer;
	/// <summary>
	/// Item list kept apart from CollectionBase.InnerList. Items creates it lazily, SetItems
	/// replaces it, and CopyAll can make it the very same list object as the source collection's.
	/// </summary>
	private ArrayList		_arrayList = null;
	#endregion

	#region Properties

	/// <summary>
	/// Never returns null, because the list is created on first access. InnerArrayList returns the
	/// field as it stands.
	/// </summary>
	internal ArrayList Items
	{
		get
		{
			if (_arrayList == null)
				_arrayList = new ArrayList();
			return _arrayList;
		}
	}

	internal PacketWriter DrawingLink
	{
		get { return _writer; }
	}

	internal ChunkStore DrawingStoreRef
	{
		get { return _writer.Store(); }
	}

	/// <summary>
	/// Chart mode. Several creators return null in this mode, while others work only in it.
	/// </summary>
	internal bool HasChartOwner
	{
		get { return _owner is WorkbookContext2; }
	}

	/// <summary>
	/// When true, Group refuses to build a group and returns null.
	/// </summary>
	internal bool HasGroupOwner
	{
		get { return _owner is CellFormat11; }
	}

	/// <summary>
	/// Returns true at the first shape whose Dock is FormControl. An empty collection yields false.
	/// </summary>
	internal bool HasUnsavedShapes
	{
		get
		{
			foreach (ChartShape shape in this)
			{
				if (shape.Dock == ElementKind4.FormControl)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Construct
	/// </summary>
	/// <param name="sheet">Parent sheet context.</param>
	/// <param name="book">Parent book.</param>
	/// <param name="store">Drawing store.</param>
	/// <param name="owner">Owner object.</param>
	/// <param name="position">Index position.</param>
	internal ShapeCollection(SheetContext3 sheet, WorkbookContext book, ChunkStore store, object owner, int position)
	{
		_owner = owner;
		_parent = sheet;
		_wb = book;
		// With position -1 the store creates and binds the writer itself. Any other value builds a
		// PacketWriter tied to that position in the store.
		if (position == -1)
		{
			_writer = store.CreateWriter(this, store);
		}
		else
		{
			_writer = new PacketWriter(this, store, position);
		}
		// Resetting the counter means the ids handed out by AddShape start again at 1 for this
		// collection.
		_groupCounter = 0;
	}

	#endregion

	#region Static methods
	/// <summary>
	/// Maps the four known indices to their kinds. Frame and every unlisted index both become
	/// ChartFrame.
	/// </summary>
	internal static ElementKind4 GetShapeKind(ElementIndex index)
	{
		switch (index)
		{
			case ElementIndex.Rectangle:
				return ElementKind4.Rectangle;
			case ElementIndex.Frame:
				return ElementKind4.ChartFrame;
			case ElementIndex.Linked:
				return ElementKind4.Linked;
			case ElementIndex.Typed:
				return ElementKind4.Typed;
			default:
				return ElementKind4.ChartFrame;
		}
	}
	#endregion
	#region Method

	/// <summary>
	/// Unlike Items, this can return null when no list has been created or set yet.
	/// </summary>
	internal ArrayList InnerArrayList()
	{
		return _arrayList;
	}

	internal void SetItems(ArrayList value)
	{
		_arrayList = value;
	}

	/// <summary>
	/// Walks the shapes and casts each one by its Dock to the concrete class that owns its option
	/// source, then refreshes that source with index 0. The cast assumes that Dock matches the
	/// runtime class. Chart shapes instead re-apply the parent's styles to their chart context.
	/// Kinds without a case, such as Picture or Group, are skipped.
	/// </summary>
	internal void UpdateOptions()
	{
		foreach (ChartShape shape in this)
		{
			switch (shape.Dock)
			{
				case ElementKind4.Rectangle:
					UpdateOptions(((ShapeRectangle)shape).CurrentOptions, 0);
					break;
				case ElementKind4.Linked:
					UpdateOptions(((LinkedSheetObject)shape).CurrentOptions, 0);
					break;
				case ElementKind4.Typed:
					UpdateOptions(((TypedRecord)shape).CurrentOptions, 0);
					break;
				case ElementKind4.Chart:
					WorkbookContext2 chart = ((CellValue2)shape).GetChartContext();
					chart.ApplyStyles(GetWorkbook().GetStyles());
					break;
				case ElementKind4.Node:
					UpdateOptions(((RecordNode)shape).Options, 0);
					break;
				case ElementKind4.Properties:
					UpdateOptions(((DrawingProperties)shape).Options, 0);
					break;
				case ElementKind4.FormulaShape:
					UpdateOptions(((FormulaSource)shape).CurrentOptions, 0);
					break;
				case ElementKind4.Extension:
					UpdateOptions(((ExtensionSettings)shape).CurrentOptions, 0);
					break;
				case ElementKind4.Session:
					UpdateOptions(((PageCacheSession)shape).CurrentOptions, 0);
					break;
				case ElementKind4.FormControl:
					UpdateOptions(((BorderSettings)shape).CurrentOptions, 0);
					break;
				case ElementKind4.ChartFrame:
					UpdateOptions(((ChartHolder)shape).CurrentOptions, 0);
					break;
			}
		}
	}

	/// <summary>
	/// A null source does nothing. A linked source registers its data with the parent, and an
	/// unlinked one only gets the given index. When the cell list is null or empty the method
	/// returns after that step and ResetCells is not called.
	/// </summary>
	internal void UpdateOptions(CellValueSource source, int index)
	{
		if (source == null)
			return;
		if (source.GetLink() != null)
			_parent.Register(source.GetData());
		else
			source.SetIndex(index);
		if (source.GetCells() == null || source.GetCells().Count == 0)
			return;
		// Cells are reset before they are enumerated, and then every cell whose PeekEntry is
		// non-null registers that entry with the parent sheet context.
		source.ResetCells();
		foreach (GridCell cell in source.GetCells())
		{
			if (cell.PeekEntry() != null)
				_parent.Register(cell.PeekEntry());
		}
	}

	/// <summary>
	/// Casts straight from InnerList. An index outside 0..Count-1 makes ArrayList throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public ChartShape ShapeAt(int index)
	{
		return (ChartShape)InnerList[index];
	}

	/// <summary>
	/// Case-insensitive linear search on HeaderText that returns the first match in list order, or
	/// null. string.Compare treats two nulls as equal, so a null name matches the first shape whose
	/// HeaderText is null.
	/// </summary>
	public ChartShape FindShapeByName(string name)
	{
		int i = 0;
		while (i < Count)
		{
			if (string.Compare(ShapeAt(i).HeaderText, name, true) != 0)
			{
				i++;
				continue;
			}
			return ShapeAt(i);
		}
		return null;
	}

	/// <summary>
	/// Copies the source into this collection and re-anchors the copy at the given cell. A source
	/// for which IsNestedDefault is true is not copied, and the method returns null.
	/// </summary>
	public ChartShape AddRectangle(ChartShape source, int column, int columnOffset, int row, int rowOffset)
	{
		if (source.IsNestedDefault())
		{
			return null;
		}
		CopyOptions hostParams = new CopyOptions(false, MapMode.Relative);
		ChartShape destShape = CopyShape(source, null, hostParams);
		// The original mode is saved so that the layout can be written in one-cell terms and the
		// mode switched back afterwards.
		AnchorKind2 typeConceal = destShape.Mode;
		destShape.ApplyMode(AnchorKind2.OneCell);
		int length = GetWorksheet().GetMetrics().ColumnPixels(column);
		// Converts the pixel offset into layout units, with DefaultHeight standing for the whole
		// column width, and rounds to the nearest unit. An offset equal to half the column's pixel
		// width becomes about half of DefaultHeight.
		columnOffset = (int)(columnOffset * CellLayout.DefaultHeight / length + 0.5);
		length = GetWorksheet().GetMetrics().RowHeightPixels(row);
		// Same conversion for the row, with DefaultWidth standing for the full row height in
		// pixels.
		rowOffset = (int)(rowOffset * CellLayout.DefaultWidth / length + 0.5);
		destShape.GetProperties().GetLayout().SetGroupLevel(column);
		destShape.GetProperties().GetLayout().SetColumnIndex(columnOffset);
		destShape.GetProperties().GetLayout().SetStartOffset(row);
		destShape.GetProperties().GetLayout().SetRowIndex(rowOffset);
		// Size and depth are taken from the source's Size and Offset, so the copy keeps the
		// source's extent.
		destShape.GetProperties().GetLayout().SetSpanCount(source.Size);
		destShape.GetProperties().GetLayout().SetDepth(source.Offset);
		// Restores the saved mode so the copy ends up anchored the same way as its source.
		destShape.ApplyMode(typeConceal);
		return destShape;
	}

	/// <summary>
	/// Returns null in chart mode. Otherwise it bounds and adds the shape, then lists it in the
	/// workbook's formula shapes, which is the list RemoveShape takes it out of.
	/// </summary>
	public FormulaSource CreateEllipseShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		if (HasChartOwner)
			return null;

		FormulaSource pe = new FormulaSource(this);
		pe.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(pe);
		_wb.GetFormulaShapes().Add(pe);
		return pe;
	}

	/// <summary>
	/// Works in either mode, but the workbook's node list is only updated when the owner is not a
	/// chart.
	/// </summary>
	public RecordNode CreateLineShape(int rowFirst, int rowLast, int colFirst,
		int colLast, int left, int top)
	{
		RecordNode line = new RecordNode(this);
		line.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(line);
		if (!HasChartOwner)
		{
			_wb.GetNodes().Add(line);
		}
		return line;
	}

	/// <summary>
	/// Refused in chart mode, where it returns null.
	/// </summary>
	public PageSetupData CreateRectangleShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		if (HasChartOwner)
		{
			return null;
		}
		PageSetupData shape = new PageSetupData(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// Refused in chart mode, where it returns null.
	/// </summary>
	public PageSetup2 AddFrame(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		if (HasChartOwner)
		{
			return null;
		}
		PageSetup2 shape = new PageSetup2(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// No owner check, so this is created in both chart and sheet mode. The same holds for the
	/// creators down to CreateOleShape.
	/// </summary>
	public ExtensionSettings CreateDrawingShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		ExtensionSettings shape = new ExtensionSettings(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	public CellRecord8 CreateWordArtShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		CellRecord8 shape = new CellRecord8(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	public ChildNode2 CreatePictureFrameShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		ChildNode2 shape = new ChildNode2(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// The comment shape is given a one-cell line style before its bounds are applied, and its
	/// option data gets kind 8 and a text value. Options are enabled before the shape is added, so
	/// AddShape sees a fully set-up shape.
	/// </summary>
	public BorderSettings CreateCommentShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		BorderSettings shape = new BorderSettings(this);
		shape.GetProperties().GetLayout().SetLineStyle(AnchorKind2.OneCell);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		shape.Options.GetData().SetKind(8);
		shape.Options.GetData().SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		shape.Options.SetEnabled(true);
		AddShape(shape);
		return shape;
	}

	public DrawingProperties CreateOfficeArtTextBoxShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		DrawingProperties shape = new DrawingProperties(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	public PageCacheSession CreateOleShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		PageCacheSession shape = new PageCacheSession(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// Chart mode only, otherwise null. Note that the parameter order is top, left, height, width,
	/// while SetClampedExtent takes left, top, width, height.
	/// </summary>
	public PageCacheSession CreateOleShape(int top, int left, int height, int width)
	{
		if (HasChartOwner)
		{
			PageCacheSession shape = new PageCacheSession(this);
			AddShape(shape);
			shape.SetClampedExtent(left, top, width, height);
			return shape;
		}
		return null;
	}

	/// <summary>
	/// Chart-mode line. As with the OLE overload, the shape is added before its extent is set, and
	/// the argument order is swapped for SetClampedExtent.
	/// </summary>
	public RecordNode CreateLineShape(int top, int left, int height, int width)
	{
		if (HasChartOwner)
		{
			RecordNode line = new RecordNode(this);
			AddShape(line);
			line.SetClampedExtent(left, top, width, height);
			return line;
		}
		return null;
	}

	/// <summary>
	/// Chart mode only. The returned value is the ChartHolder, while the ViewSnapshot wrapped
	/// around it carries the OLE object, the embed and source names, the author id and the two
	/// flags.
	/// </summary>
	public ChartShape CreateCheckBox(OleObject oleObject, string embedFileName, string originalFileName, int authorId, bool isPersist, bool isGram, int top, int left, int height, int width)
	{
		if (HasChartOwner)
		{
			ChartHolder o = new ChartHolder(this);
			AddShape(o);
			o.SetClampedExtent(left, top, width, height);
			ViewSnapshot ole = new ViewSnapshot(o);
			ole.SetObject(oleObject);
			ole.SetEmbedName(embedFileName);
			ole.SetSourceName(originalFileName);
			ole.SetAuthorId(authorId);
			ole.SetPersistent(isPersist);
			ole.SetFlag(isGram);
			return o;
		}
		return null;
	}

	/// <summary>
	/// Sheet variant with no owner check. Visibility, bounds and the snapshot are all set before
	/// AddShape, whereas the chart variant adds the shape first.
	/// </summary>
	public ChartShape CreateCheckBox(OleObject oleObject, string embedFileName, string originalFileName, int authorId, bool isPersist, bool isGram, int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		ChartHolder d = new ChartHolder(this);
		d.IsVisible = true;
		d.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		ViewSnapshot ole = new ViewSnapshot(d);
		ole.SetObject(oleObject);
		ole.SetEmbedName(embedFileName);
		ole.SetSourceName(originalFileName);
		ole.SetAuthorId(authorId);
		ole.SetPersistent(isPersist);
		ole.SetFlag(isGram);
		AddShape(d);
		return d;
	}

	public ShapeRectangle CreateImageShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		ShapeRectangle shape = new ShapeRectangle(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	public LinkedSheetObject CreateGroupShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		LinkedSheetObject group = new LinkedSheetObject(this);
		group.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(group);
		return group;
	}

	public ShapeBlockArc CreateAutoShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		ShapeBlockArc group = new ShapeBlockArc(this);
		group.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(group);
		return group;
	}

	public TypedRecord CreateTypedShape(int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		TypedRecord shape = new TypedRecord(this);
		shape.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// Only BlockArc and Picture produce a shape here. Every other kind returns null before any
	/// layout is written.
	/// </summary>
	public ChartShape CreateShape(ElementKind4 shapeType, int rowPosition, int colPosition, int rowOffsetInPx, int colOffsetInPx, byte[] bytes, bool autoPosition)
	{
		ChartShape shape = null;
		if (shapeType == ElementKind4.BlockArc)
		{
			shape = new ShapeBlockArc(this);
			AddShape(shape);
		}
		else if (shapeType == ElementKind4.Picture)
		{
			PictureShape picture = new PictureShape(this);
			shape = picture;
			if (bytes == null)
			{
				AddShape(shape);
			}
			else
			{
				// The picture's bytes go through AddShapeWithData, and the writer's return value
				// is kept in ItemIndex. RemoveShape later uses that index to detach the store
				// entry.
				MemoryStream stream = new MemoryStream(bytes);
				picture.ItemIndex = AddShapeWithData(picture, stream);
				stream.Close();
				ShapeItem2 item = picture.CurrentItem;
				// With autoPosition the caller's offsets are replaced by the picture's own pixel
				// width and height, read from CurrentItem after the data has been written.
				if (autoPosition)
				{
					colOffsetInPx = item.GetWidth();
					rowOffsetInPx = item.GetHeight();
				}
			}
			// Every picture made here is listed in the workbook pictures, whether or not bytes
			// were given.
			_wb.GetPictures().Add(picture);
		}
		if (shape != null)
		{
			// Anchors the shape as Absolute and stores the two positions in the layout's index
			// fields and the two pixel sizes in span and depth.
			shape.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Absolute);
			shape.GetProperties().GetLayout().SetColumnIndex(rowPosition);
			shape.GetProperties().GetLayout().SetRowIndex(colPosition);
			shape.GetProperties().GetLayout().SetSpanCount(colOffsetInPx);
			shape.GetProperties().GetLayout().SetDepth(rowOffsetInPx);
		}
		return shape;
	}

	/// <summary>
	/// Builds a two-cell anchored shape from first and last cells with pixel offsets. Kinds without
	/// a case here (for example Group, Chart, Comment, Custom) leave shape null, and null is
	/// returned before any layout is touched.
	/// </summary>
	internal ChartShape CreateShape(ElementKind4 shapeType, AnchorKind2 typeConceal, int firstColumn, int firstColumnOffset, int firstRow, int firstRowOffset, int lastColumn, int lastColumnOffset, int lastRow, int lastRowOffset, byte[] bytes)
	{
		ChartShape shape = null;
		switch (shapeType)
		{
			case ElementKind4.BlockArc:
				shape = new ShapeBlockArc(this);
				AddShape(shape);
				break;
			case ElementKind4.Rectangle:
				shape = new ShapeRectangle(this);
				AddShape(shape);
				break;
			case ElementKind4.Linked:
				shape = new LinkedSheetObject(this);
				AddShape(shape);
				break;
			case ElementKind4.Typed:
				shape = new TypedRecord(this);
				AddShape(shape);
				break;
			case ElementKind4.Node:
				shape = new RecordNode(this);
				AddShape(shape);
				// Node and FormulaShape shapes are also listed on the workbook context. Without
				// that, RemoveShape would have nothing to remove them from.
				GetWorksheet().GetNodes().Add((RecordNode)shape);
				break;
			case ElementKind4.Properties:
				shape = new DrawingProperties(this);
				AddShape(shape);
				break;
			case ElementKind4.Picture:
			{
				PictureShape picture = new PictureShape(this);
				shape = picture;
				if (bytes == null)
				{
					AddShape(shape);
				}
				else
				{
					MemoryStream stream = new MemoryStream(bytes);
					picture.ItemIndex = AddShapeWithData(picture, stream);
					stream.Close();
				}
				_wb.GetPictures().Add(picture);
				break;
			}
			case ElementKind4.FormulaShape:
				shape = new FormulaSource(this);
				AddShape(shape);
				GetWorksheet().GetFormulaShapes().Add((FormulaSource)shape);
				break;
			case ElementKind4.Extension:
				shape = new ExtensionSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.Session:
				shape = new PageCacheSession(this);
				AddShape(shape);
				break;
			case ElementKind4.PageData:
				shape = new PageSetupData(this);
				AddShape(shape);
				break;
			case ElementKind4.PageSetup:
				shape = new PageSetup2(this);
				AddShape(shape);
				break;
			case ElementKind4.DataRecord:
				shape = new CellRecord8(this);
				AddShape(shape);
				break;
			case ElementKind4.FormControl:
				shape = new BorderSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.ChildNode:
				shape = new ChildNode2(this);
				AddShape(shape);
				break;
			case ElementKind4.BinaryImage:
			{
				BinaryImageHolder image = new BinaryImageHolder(this);
				shape = image;
				// new MemoryStream throws ArgumentNullException on null, so BinaryImage requires
				// bytes to be non-null.
				MemoryStream stream = new MemoryStream(bytes);
				image.SetStreamIndex(AddShapeWithData(image, stream));
				stream.Close();
				_wb.GetBinaryImages().Add(image);
				break;
			}
			case ElementKind4.ChartFrame:
				shape = new ChartHolder(this);
				AddShape(shape);
				break;
		}
		if (shape == null)
		{
			return shape;
		}
		// Line style is set to TwoCell first, because both the first and the last cell fields are
		// filled below. The requested mode is applied at the end.
		shape.GetProperties().GetLayout().SetLineStyle(AnchorKind2.TwoCell);
		int length = GetWorksheet().GetMetrics().ColumnWidthPixels(firstColumn);
		// Scales the pixel offset to DefaultHeight units for the column's pixel width and clamps
		// the result at DefaultHeight. For example, an offset of 150 in a 100-pixel column would
		// give 1.5 × DefaultHeight and is clamped to DefaultHeight, the cell's far edge.
		firstColumnOffset = (int)(firstColumnOffset * CellLayout.DefaultHeight / length + 0.5);
		if (firstColumnOffset > CellLayout.DefaultHeight)
			firstColumnOffset = (int)CellLayout.DefaultHeight;
		length = GetWorksheet().GetMetrics().RowHeightPixels(firstRow);
		// Same scaling and clamping for the row offset, using DefaultWidth and the row's pixel
		// height.
		firstRowOffset = (int)(firstRowOffset * CellLayout.DefaultWidth / length + 0.5);
		if (firstRowOffset > CellLayout.DefaultWidth)
			firstRowOffset = (int)CellLayout.DefaultWidth;
		shape.GetProperties().GetLayout().SetStartOffset(firstRow);
		shape.GetProperties().GetLayout().SetRowIndex(firstRowOffset);
		shape.GetProperties().GetLayout().SetGroupLevel(firstColumn);
		shape.GetProperties().GetLayout().SetColumnIndex(firstColumnOffset);
		length = GetWorksheet().GetMetrics().ColumnWidthPixels(lastColumn);
		// The last column and last row offsets are scaled and clamped the same way as the first
		// ones.
		lastColumnOffset = (int)(lastColumnOffset * CellLayout.DefaultHeight / length + 0.5);
		if (lastColumnOffset > CellLayout.DefaultHeight)
			lastColumnOffset = (int)CellLayout.DefaultHeight;
		length = GetWorksheet().GetMetrics().RowHeightPixels(lastRow);
		lastRowOffset = (int)(lastRowOffset * CellLayout.DefaultWidth / length + 0.5);
		if (lastRowOffset > CellLayout.DefaultWidth)
			lastRowOffset = (int)CellLayout.DefaultWidth;
		shape.GetProperties().GetLayout().SetEndOffset(lastRow);
		shape.GetProperties().GetLayout().SetSpanCount(lastRowOffset);
		shape.GetProperties().GetLayout().SetExtent(lastColumn);
		shape.GetProperties().GetLayout().SetDepth(lastColumnOffset);
		// After the layout has been written in two-cell form, the shape is switched to the anchor
		// kind the caller asked for.
		shape.ApplyMode(typeConceal);
		return shape;
	}

	/// <summary>
	/// Like the cell-offset overload, but the layout takes raw row, column, width and height
	/// values. Group and Slicer are supported here. Unlike the internal overload, pictures and
	/// binary images are not added to the workbook lists. Kinds without a case return null.
	/// </summary>
	public ChartShape CreateShape(ElementKind4 shapeType, AnchorKind2 typeConceal, int row, int column, int width, int height, byte[] bytes)
	{
		ChartShape shape = null;
		switch (shapeType)
		{
			case ElementKind4.Group:
				shape = new CellRange13(this);
				AddShape(shape);
				break;
			case ElementKind4.BlockArc:
				shape = new ShapeBlockArc(this);
				AddShape(shape);
				break;
			case ElementKind4.Rectangle:
				shape = new ShapeRectangle(this);
				AddShape(shape);
				break;
			case ElementKind4.Linked:
				shape = new LinkedSheetObject(this);
				AddShape(shape);
				break;
			case ElementKind4.Typed:
				shape = new TypedRecord(this);
				AddShape(shape);
				break;
			case ElementKind4.Node:
				shape = new RecordNode(this);
				AddShape(shape);
				break;
			case ElementKind4.Properties:
				shape = new DrawingProperties(this);
				AddShape(shape);
				break;
			case ElementKind4.Picture:
			{
				PictureShape picture = new PictureShape(this);
				shape = picture;
				if (bytes == null)
				{
					AddShape(shape);
				}
				else
				{
					MemoryStream stream = new MemoryStream(bytes);
					picture.ItemIndex = AddShapeWithData(picture, stream);
					stream.Close();
				}
				break;
			}
			case ElementKind4.FormulaShape:
				shape = new FormulaSource(this);
				AddShape(shape);
				break;
			case ElementKind4.Extension:
				shape = new ExtensionSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.Session:
				shape = new PageCacheSession(this);
				AddShape(shape);
				break;
			case ElementKind4.PageData:
				shape = new PageSetupData(this);
				AddShape(shape);
				break;
			case ElementKind4.PageSetup:
				shape = new PageSetup2(this);
				AddShape(shape);
				break;
			case ElementKind4.DataRecord:
				shape = new CellRecord8(this);
				AddShape(shape);
				break;
			case ElementKind4.FormControl:
				shape = new BorderSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.ChildNode:
				shape = new ChildNode2(this);
				AddShape(shape);
				break;
			case ElementKind4.BinaryImage:
			{
				BinaryImageHolder image = new BinaryImageHolder(this);
				shape = image;
				MemoryStream stream = new MemoryStream(bytes);
				// BinaryImage again needs non-null bytes, because MemoryStream rejects null.
				image.SetStreamIndex(AddShapeWithData(shape, stream));
				stream.Close();
				break;
			}
			case ElementKind4.Slicer:
				// A slicer is a plain ChartShape that carries the Slicer kind, with this
				// collection passed as its third argument.
				shape = new ChartShape(this, ElementKind4.Slicer, this);
				AddShape(shape);
				break;
		}
		if (shape != null)
		{
			shape.GetProperties().GetLayout().SetLineStyle(AnchorKind2.TwoCell);
			shape.GetProperties().GetLayout().SetRowIndex(row);
			shape.GetProperties().GetLayout().SetColumnIndex(column);
			shape.GetProperties().GetLayout().SetSpanCount(width);
			shape.GetProperties().GetLayout().SetDepth(height);
			shape.ApplyMode(typeConceal);
		}
		return shape;
	}

	/// <summary>
	/// Overload without data. Picture is added without writing any image bytes, and there is no
	/// BinaryImage case, so that kind returns null.
	/// </summary>
	public ChartShape CreateShape(ElementKind4 shapeType, AnchorKind2 typeConceal, int row, int column, int width, int height)
	{
		ChartShape shape = null;
		switch (shapeType)
		{
			case ElementKind4.Group:
				shape = new CellRange13(this);
				AddShape(shape);
				break;
			case ElementKind4.BlockArc:
				shape = new ShapeBlockArc(this);
				AddShape(shape);
				break;
			case ElementKind4.Rectangle:
				shape = new ShapeRectangle(this);
				AddShape(shape);
				break;
			case ElementKind4.Linked:
				shape = new LinkedSheetObject(this);
				AddShape(shape);
				break;
			case ElementKind4.Typed:
				shape = new TypedRecord(this);
				AddShape(shape);
				break;
			case ElementKind4.Node:
				shape = new RecordNode(this);
				AddShape(shape);
				break;
			case ElementKind4.Properties:
				shape = new DrawingProperties(this);
				AddShape(shape);
				break;
			case ElementKind4.Picture:
				shape = new PictureShape(this);
				AddShape(shape);
				break;
			case ElementKind4.FormulaShape:
				shape = new FormulaSource(this);
				AddShape(shape);
				break;
			case ElementKind4.Extension:
				shape = new ExtensionSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.Session:
				shape = new PageCacheSession(this);
				AddShape(shape);
				break;
			case ElementKind4.PageData:
				shape = new PageSetupData(this);
				AddShape(shape);
				break;
			case ElementKind4.PageSetup:
				shape = new PageSetup2(this);
				AddShape(shape);
				break;
			case ElementKind4.DataRecord:
				shape = new CellRecord8(this);
				AddShape(shape);
				break;
			case ElementKind4.FormControl:
				shape = new BorderSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.ChildNode:
				shape = new ChildNode2(this);
				AddShape(shape);
				break;
			case ElementKind4.Slicer:
				shape = new ChartShape(this, ElementKind4.Slicer, this);
				AddShape(shape);
				break;
		}
		if (shape != null)
		{
			shape.GetProperties().GetLayout().SetLineStyle(AnchorKind2.TwoCell);
			shape.GetProperties().GetLayout().SetRowIndex(row);
			shape.GetProperties().GetLayout().SetColumnIndex(column);
			shape.GetProperties().GetLayout().SetSpanCount(width);
			shape.GetProperties().GetLayout().SetDepth(height);
			shape.ApplyMode(typeConceal);
		}
		return shape;
	}

	/// <summary>
	/// Dispatches to the named creators. Those that return null in chart mode pass that null
	/// through. Kinds without a case, Slicer included, become a ChartHolder with the given bounds.
	/// </summary>
	public ChartShape CreateShape(ElementKind4 shapeType, int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		switch (shapeType)
		{
			case ElementKind4.BlockArc:
				return CreateAutoShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Rectangle:
				return CreateImageShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Linked:
				return CreateGroupShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Typed:
				return CreateTypedShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Node:
				return CreateLineShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Properties:
				return CreateOfficeArtTextBoxShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.FormulaShape:
				return CreateEllipseShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Extension:
				return CreateDrawingShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.Session:
				return CreateOleShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.PageData:
				return CreateRectangleShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.PageSetup:
				return AddFrame(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.DataRecord:
				return CreateWordArtShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.FormControl:
				return CreateCommentShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementKind4.ChildNode:
				return CreatePictureFrameShape(rowFirst, rowLast, colFirst, colLast, left, top);
			default:
				ChartHolder holder = new ChartHolder(this);
				holder.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
				AddShape(holder);
				return holder;
		}
	}

	/// <summary>
	/// Index-based dispatcher. Indices other than the three listed become a ChartHolder that keeps
	/// the index.
	/// </summary>
	public ChartShape CreateShape(ElementIndex index, int rowFirst, int rowLast, int colFirst, int colLast, int left, int top)
	{
		switch (index)
		{
			case ElementIndex.Rectangle:
				return CreateImageShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementIndex.Linked:
				return CreateGroupShape(rowFirst, rowLast, colFirst, colLast, left, top);
			case ElementIndex.Typed:
				return CreateTypedShape(rowFirst, rowLast, colFirst, colLast, left, top);
			default:
				ChartHolder holder = new ChartHolder(this, index);
				holder.ApplyFullBounds(rowFirst, rowLast, colFirst, colLast, left, top);
				AddShape(holder);
				return holder;
		}
	}

	internal ChartShape CreateShape(ElementIndex index, int firstRow, int firstRowOffset, int firstColumn, int firstColumnOffset, int lastRow, int lastRowOffset, int lastColumn, int lastColumnOffset)
	{
		// CreateByIndex does not add the shape. The detailed bounds are applied first and the
		// shape is added after.
		ChartShape shape = CreateByIndex(index);
		shape.ApplyDetailedBounds(firstRow, firstRowOffset, firstColumn, firstColumnOffset, lastRow, lastRowOffset, lastColumn, lastColumnOffset);
		AddShape(shape);
		return shape;
	}

	internal ChartShape CreateShape(ElementIndex index, int left, int top, int width, int height)
	{
		ChartShape shape = CreateByIndex(index);
		shape.ApplyBounds(left, top, width, height);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// Chart mode only, where it returns null otherwise. The extent is clamped before the shape is
	/// added, the reverse of the OLE and line chart creators.
	/// </summary>
	public ChartShape CreateChartElement(ElementIndex index, int top, int left, int height, int width)
	{
		if (!HasChartOwner)
		{
			return null;
		}
		ChartShape shape = CreateByIndex(index);
		shape.SetClampedExtent(left, top, width, height);
		AddShape(shape);
		return shape;
	}

	/// <summary>
	/// Only builds the object. The caller has to call AddShape for the shape to get an id and join
	/// the list.
	/// </summary>
	private ChartShape CreateByIndex(ElementIndex index)
	{
		switch (index)
		{
			case ElementIndex.Rectangle:
				return new ShapeRectangle(this);
			case ElementIndex.Linked:
				return new LinkedSheetObject(this);
			case ElementIndex.Typed:
				return new TypedRecord(this);
			default:
				return new ChartHolder(this, index);
		}
	}

	/// <summary>
	/// Refused in chart mode. The area is validated before any shape exists, so invalid coordinates
	/// throw without leaving anything in the collection.
	/// </summary>
	public PictureShape AddPicture(int row, int column, int lastRow, int lastColumn, Stream stream)
	{
		if (HasChartOwner)
		{
			return null;
		}
		NameValidator2.ValidateArea(row, column, lastRow, lastColumn);
		PictureShape picture = new PictureShape(this);
		// The stream is written through the writer, and the returned store index is kept so that
		// RemoveShape can detach it later.
		picture.ItemIndex = AddShapeWithData(picture, stream);
		picture.SetPlacement(row, column, lastRow, lastColumn);
		_wb.GetPictures().Add(picture);
		return picture;
	}

	/// <summary>
	/// Scales the picture's natural pixel size by percentages, with rounding. For example, a
	/// 333-pixel width at 150 gives 333*150/100 = 499.5, plus 0.5 is 500. A zero or negative scale
	/// throws InvalidArgument before the cell is validated. This overload has no chart-owner check.
	/// </summary>
	public PictureShape AddPicture(int row, int column, Stream stream, int widthScale, int heightScale)
	{
		if (widthScale <= 0 || heightScale <= 0)
		{
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		NameValidator2.ValidateCell(row, column);
		PictureShape picture = new PictureShape(this);
		picture.ItemIndex = AddShapeWithData(picture, stream);
		ShapeItem2 item = picture.CurrentItem;
		int width = (int)(item.GetWidth() * widthScale / 100f + 0.5);
		int height = (int)(item.GetHeight() * heightScale / 100f + 0.5);
		// Width and height are passed in the order height, width, which is what ApplyFullBounds
		// expects in those two positions.
		picture.ApplyFullBounds(row, 0, column, 0, height, width);
		_wb.GetPictures().Add(picture);
		return picture;
	}

	/// <summary>
	/// Creates a linked picture without image data. The link is set after AddShape, and the picture
	/// is still listed in the workbook pictures.
	/// </summary>
	public PictureShape AddPictureLink(int row, int column, int height, int width, string link)
	{
		PictureShape picture = new PictureShape(this);
		AddShape(picture);
		picture.ImageLink = link;
		picture.ApplyFullBounds(row, 0, column, 0, height, width);
		_wb.GetPictures().Add(picture);
		return picture;
	}

	/// <summary>
	/// Linked binary image: added without data, given the link and bounds, then listed in the
	/// workbook's binary images.
	/// </summary>
	public BinaryImageHolder AddBinaryImageLink(int row, int column, int height, int width, string link)
	{
		BinaryImageHolder image = new BinaryImageHolder(this);
		AddShape(image);
		image.SetLink(link);
		image.ApplyFullBounds(row, 0, column, 0, height, width);
		_wb.GetBinaryImages().Add(image);
		return image;
	}

	/// <summary>
	/// Chart mode only. After scaling by percentage, pixel sizes are converted into 4000ths of the
	/// chart's Size and Offset. They are then cut so that the right and bottom edges stay within
	/// 4000.
	/// </summary>
	public PictureShape AddChartPicture(int top, int left, Stream stream, int widthScale, int heightScale)
	{
		if (!HasChartOwner)
		{
			return null;
		}
		if (widthScale <= 0 || heightScale <= 0)
		{
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		PictureShape picture = new PictureShape(this);
		picture.ItemIndex = AddShapeWithData(picture, stream);
		ShapeItem2 item = picture.CurrentItem;
		int width = (int)(item.GetWidth() * widthScale / 100f + 0.5);
		int height = (int)(item.GetHeight() * heightScale / 100f + 0.5);
		WorkbookContext2 chart = (WorkbookContext2)_owner;
		// Example: a 300-pixel width in a chart whose Size is 600 becomes 300*4000/600 = 2000
		// units. With left at 2500 the edge would reach 4500, so the width is cut to 1500.
		width = (int)(width * 4000f / chart.GetChart().Size + 0.5);
		height = (int)(height * 4000f / chart.GetChart().Offset + 0.5);
		if (width + left > 4000)
			width = 4000 - left;
		if (height + top > 4000)
			height = 4000 - top;
		picture.SetClampedExtent(left, top, width, height);
		return picture;
	}

	/// <summary>
	/// Refused in chart mode. When bytes is null nothing is written and the image is not added to
	/// this collection, but it still gets an image number and is added to the workbook's
	/// binary-image list.
	/// </summary>
	public BinaryImageHolder AddBinaryImage(int row, int rowOffset, int column, int columnOffset, int height, int width, byte[] bytes)
	{
		if (HasChartOwner)
		{
			return null;
		}
		NameValidator2.ValidateCell(row, column);
		BinaryImageHolder image = new BinaryImageHolder(this);
		if (bytes != null)
		{
			MemoryStream stream = new MemoryStream(bytes);
			image.SetStreamIndex(AddShapeWithData(image, stream));
			image.GetProperties().GetLayout().SetLineStyle(AnchorKind2.OneCell);
			image.ApplyFullBounds(row, 0, column, 0, height, width);
			stream.Close();
		}
		SheetContext3 workbook = GetWorkbook();
		// The parent's image count is incremented first, and the new count becomes this image's
		// number, so the first image numbered here gets 1.
		workbook.SetImageCount(workbook.GetImageCount() + 1);
		image.SetImageNumber(GetWorkbook().GetImageCount());
		_wb.GetBinaryImages().Add(image);
		return image;
	}

	internal int GetNextShapeId()
	{
		return _groupCounter;
	}

	/// <summary>
	/// The value is truncated to 16 bits. For example 70000 is stored as 4464, and the next
	/// AddShape hands out 4465.
	/// </summary>
	internal void SetNextShapeId(int value)
	{
		_groupCounter = (ushort)value;
	}

	/// <summary>
	/// Shapes for which IsNestedDefault is true and Comment shapes are ignored. Everything else
	/// goes through RemoveShape, which also updates the workbook lists.
	/// </summary>
	public void Delete(ChartShape shape)
	{
		if (shape.IsNestedDefault())
			return;
		if (shape.Dock == ElementKind4.Comment)
			return;
		RemoveShape(shape);
	}

	internal void CopyCellData(ShapeCollection source, int srcSheetIndex, int destSheetIndex, int count)
	{
		new CopyOptions(false);
		// Copying a collection onto itself at the same index is a no-op. Otherwise the comment and
		// chart ranges are copied at the workbook level.
		if (srcSheetIndex == destSheetIndex && source == this)
		{
			return;
		}
		GetWorksheet().GetComments().CopyRange(source.GetWorksheet().GetComments(), srcSheetIndex, destSheetIndex, count);
		GetWorksheet().GetCharts().CopyRange(source.GetWorksheet().GetCharts(), srcSheetIndex, destSheetIndex, count);
	}

	/// <summary>
	/// Copies shapes anchored inside source rows sourceRow..sourceRow+rowCount-1 to rows shifted by
	/// destRow-sourceRow. A call with the same row and the same collection does nothing.
	/// </summary>
	internal void CopyRows(ShapeCollection source, int sourceRow, int destRow, int rowCount)
	{
		CopyOptions hp = new CopyOptions(false);
		if (sourceRow == destRow && source == this)
			return;

		int firstRow = sourceRow;
		int lastRow = sourceRow + rowCount - 1;
		int offset = destRow - sourceRow;
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			ChartShape shape = source.ShapeAt(i);
			// Shapes with zero size or zero offset, and nested default shapes, are not copied.
			if (shape.Size < double.Epsilon || shape.Offset < double.Epsilon || shape.IsNestedDefault())
				continue;
			if (shape.Dock == ElementKind4.Comment)
			{
				CellRecord6 note = (CellRecord6)shape;
				CellRange9 range = note.GetRange();
				// A comment is copied only when its row lies in the source block. For example,
				// with sourceRow 10, rowCount 3 and destRow 20, a comment on row 11 is copied onto
				// the worksheet comment found at row 21 in the same column, taking its range and
				// its size.
				if (range.GetRow() < sourceRow || range.GetRow() >= sourceRow + rowCount)
					continue;
				int position = GetWorksheet().GetComments().IndexOf(destRow + range.GetRow() - sourceRow, range.GetColumn());
				CellRange9 target = GetWorksheet().GetComments().GetAt(position);
				target.CopyFrom(range);
				target.GetRecord().Size = note.Size;
				target.GetRecord().Offset = note.Offset;
				continue;
			}
			// Absolute shapes are not tied to rows, so they stay where they are.
			if (shape.Mode == AnchorKind2.Absolute)
				continue;
			int start = shape.ResolveLeft();
			int end = shape.ResolveWidth();
			// A start offset equal to DefaultHeight places the shape at the start of the next row.
			// An end offset of 0 means the shape ends in the previous row. first and last are
			// therefore the rows the shape actually occupies.
			int first = shape.ResolveRight() == CellLayout.DefaultHeight ? start + 1 : start;
			int last = shape.ResolveHeight() == 0 ? end - 1 : end;
			// A shape that starts more than one row above the block, or ends more than one row
			// below it, is skipped. A one-row overhang at either end is still copied.
			if (first < firstRow && firstRow - first != 1)
				continue;
			if (last > lastRow && last - lastRow != 1)
				continue;
			// CopyShape adds the copy to this collection. Only the copy's row fields are then
			// moved. For example, with an offset of 10, start 11 becomes 21, and for two-cell
			// shapes end 13 becomes 23.
			ChartShape copy = CopyShape(shape, null, hp);
			AnchorKind2 typeConceal = copy.Mode;
			if (typeConceal == AnchorKind2.OneCell)
			{
				copy.GetProperties().GetLayout().SetGroupLevel(start + offset);
			}
			else if (typeConceal == AnchorKind2.TwoCell)
			{
				copy.GetProperties().GetLayout().SetGroupLevel(start + offset);
				copy.GetProperties().GetLayout().SetExtent(end + offset);
			}
		}
	}

	/// <summary>
	/// Each non-nested, non-comment shape is read in two-cell form so its bounds can be resolved,
	/// and its original mode is restored at the end of every iteration, whether or not it was
	/// copied.
	/// </summary>
	internal void CopyRange(ShapeCollection source, CellRange4 sourceRange, CellRange4 destRange, CopyOptions options)
	{
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			ChartShape shape = source.ShapeAt(i);
			if (shape.IsNestedDefault() || shape.Dock == ElementKind4.Comment)
				continue;
			AnchorKind2 typeConceal = shape.Mode;
			shape.ApplyMode(AnchorKind2.TwoCell);
			// An offset at the full cell size moves the start to the next cell, and a zero end
			// offset moves the end back one, the same adjustment CopyRows uses.
			int top = shape.ResolveBottom() == CellLayout.DefaultWidth ? shape.ResolveTop() + 1 : shape.ResolveTop();
			int bottom = shape.RowHeight == 0 ? shape.ColumnWidth - 1 : shape.ColumnWidth;
			int left = shape.ResolveRight() == CellLayout.DefaultHeight ? shape.ResolveLeft() + 1 : shape.ResolveLeft();
			int right = shape.ResolveHeight() == 0 ? shape.ResolveWidth() - 1 : shape.ResolveWidth();
			int rowOffset = destRange.FirstRow - sourceRange.FirstRow;
			int columnOffset = destRange.FirstColumn - sourceRange.FirstColumn;
			if (top >= sourceRange.FirstColumn && bottom <= sourceRange.LastColumn
				&& left >= sourceRange.FirstRow && right <= sourceRange.LastRow)
			{
				// Copies are made in one-cell form, so only the anchor cell needs moving by the
				// row and column deltas between the two ranges' first cells. The copy then gets
				// the original mode back.
				shape.ApplyMode(AnchorKind2.OneCell);
				ChartShape copy = CopyShape(shape, null, options);
				CellLayout layout = copy.GetProperties().GetLayout();
				layout.SetGroupLevel(layout.GetGroupLevel() + rowOffset);
				CellLayout layout2 = copy.GetProperties().GetLayout();
				layout2.SetStartOffset(layout2.GetStartOffset() + columnOffset);
				copy.ApplyMode(typeConceal);
			}
			shape.ApplyMode(typeConceal);
		}
	}

	/// <summary>
	/// Copies every shape except nested defaults and slicers into this collection. Count is
	/// captured before copying, so the later check sees whether this collection was empty when the
	/// call began.
	/// </summary>
	internal void CopyAll(ShapeCollection source, CopyOptions options)
	{
		int count = Count;
		foreach (ChartShape shape in source)
		{
			if (shape.IsNestedDefault() || shape.Dock == ElementKind4.Slicer)
				continue;
			CopyShape(shape, null, options);
		}
		// The slicer step runs only when both collections share a parent, have the same kind of
		// owner and this one started empty. In that case this collection takes the source's item
		// list object as its own.
		if (_parent != source._parent || HasChartOwner != source.HasChartOwner || count != 0)
			return;
		_arrayList = source._arrayList;
		foreach (ChartShape shape in source)
		{
			// Only slicers with a live owning workbook are recreated. Removed or missing ones are
			// skipped.
			if (shape.Dock != ElementKind4.Slicer || shape.OwningWorkbook == null || shape.OwningWorkbook.IsRemoved)
				continue;
			ChartShape slicer;
			// Non-frozen slicers go through the seven-argument dispatcher, whose default case
			// builds a ChartHolder. Frozen ones use the one-cell overload, which builds a
			// ChartShape of kind Slicer.
			if (!shape.IsFrozen2())
				slicer = CreateShape(ElementKind4.Slicer, 0, 0, 0, 0, 0, 0);
			else
				slicer = CreateShape(ElementKind4.Slicer, AnchorKind2.OneCell, 0, 0, 0, 0);
			// The new slicer gets a fresh ChangeHost, with the name, caption and style copied from
			// the source, instead of sharing the source's object.
			slicer.OwningWorkbook = new ChangeHost();
			slicer.OwningWorkbook.Name = shape.OwningWorkbook.Name;
			slicer.OwningWorkbook.Caption = shape.OwningWorkbook.Caption;
			slicer.OwningWorkbook.Style = shape.OwningWorkbook.Style;
		}
	}

	/// <summary>
	/// Makes a new shape of the same kind in this collection, copies the source into it, adds it,
	/// and for pictures, nodes, charts, binary images and comments also lists it on the workbook
	/// outside chart mode. Formula shapes are listed in both modes. With a group argument, the copy
	/// becomes that group's child.
	/// </summary>
	internal ChartShape CopyShape(ChartShape source, CellRange13 group, CopyOptions options)
	{
		ChartShape copy = null;
		switch (source.Dock)
		{
			case ElementKind4.Group:
			{
				// The group copy is added before its children. Each child is then copied
				// recursively with the new group as its parent, so the children are added to this
				// collection and attached to the group.
				CellRange13 sourceGroup = (CellRange13)source;
				CellRange13 newGroup = new CellRange13(this);
				copy = newGroup;
				newGroup.CopyFrom(sourceGroup, options);
				AddShape(newGroup);
				ChartShape[] children = sourceGroup.GetChildren();
				if (children == null || children.Length == 0)
				{
					newGroup.ResetChildren();
				}
				else
				{
					foreach (ChartShape child in children)
						CopyShape(child, newGroup, options);
				}
				break;
			}
			case ElementKind4.BlockArc:
			{
				ShapeBlockArc arc = new ShapeBlockArc(this);
				copy = arc;
				arc.CopyFrom((ShapeBlockArc)source, options);
				AddShape(arc);
				break;
			}
			case ElementKind4.Rectangle:
			{
				ShapeRectangle rectangle = new ShapeRectangle(this);
				copy = rectangle;
				rectangle.CopyFrom((ShapeRectangle)source, options);
				AddShape(rectangle);
				break;
			}
			case ElementKind4.Linked:
			{
				LinkedSheetObject linked = new LinkedSheetObject(this);
				copy = linked;
				linked.UpdateFrom((LinkedSheetObject)source, options);
				AddShape(linked);
				break;
			}
			case ElementKind4.Typed:
			{
				TypedRecord typed = new TypedRecord(this);
				copy = typed;
				typed.Forward((TypedRecord)source, options);
				AddShape(typed);
				break;
			}
			case ElementKind4.Chart:
			{
				// A chart copy gets its own chart context built on this workbook. The chart shape
				// joins this collection, and outside chart mode the context joins the charts of
				// the book found at the workbook's index.
				WorkbookContext2 chart = new WorkbookContext2(_wb);
				chart.GetChart().CopyFrom((CellValue2)source, options);
				copy = chart.GetChart();
				AddShape(chart.GetChart());
				if (!HasChartOwner)
					_parent.GetBook(_wb.GetIndex()).GetCharts().Add(chart);
				break;
			}
			case ElementKind4.Node:
			{
				RecordNode node = new RecordNode(this);
				copy = node;
				node.CopyFrom((RecordNode)source, options);
				AddShape(node);
				if (!HasChartOwner)
					_parent.GetBook(_wb.GetIndex()).GetNodes().Add(node);
				break;
			}
			case ElementKind4.Properties:
			{
				DrawingProperties properties = new DrawingProperties(this);
				copy = properties;
				properties.CopyFrom((DrawingProperties)source, options);
				AddShape(properties);
				break;
			}
			case ElementKind4.Picture:
			{
				PictureShape picture = new PictureShape(this);
				copy = picture;
				picture.CopyFrom((PictureShape)source, options);
				AddShape(picture);
				if (!HasChartOwner)
					_parent.GetBook(_wb.GetIndex()).GetPictures().Add(picture);
				break;
			}
			case ElementKind4.Custom:
			{
				CustomShape custom = new CustomShape(this);
				copy = custom;
				custom.CopyFrom((ChartShape)source, options);
				AddShape(custom);
				break;
			}
			case ElementKind4.FormulaShape:
			{
				FormulaSource formula = new FormulaSource(this);
				copy = formula;
				formula.CopyFrom((FormulaSource)source, options);
				AddShape(formula);
				_parent.GetBook(_wb.GetIndex()).GetFormulaShapes().Add(formula);
				break;
			}
			case ElementKind4.Extension:
			{
				ExtensionSettings extension = new ExtensionSettings(this);
				copy = extension;
				extension.CopyFrom((ExtensionSettings)source, options);
				AddShape(extension);
				break;
			}
			case ElementKind4.Session:
			{
				PageCacheSession session = new PageCacheSession(this);
				copy = session;
				session.CopyFrom((PageCacheSession)source, options);
				AddShape(session);
				break;
			}
			case ElementKind4.PageData:
			{
				PageSetupData pageData = new PageSetupData(this);
				copy = pageData;
				pageData.CopyFrom((PageSetupData)source, options);
				AddShape(pageData);
				break;
			}
			case ElementKind4.PageSetup:
			{
				PageSetup2 pageSetup = new PageSetup2(this);
				copy = pageSetup;
				pageSetup.CopyFrom((PageSetup2)source, options);
				AddShape(pageSetup);
				break;
			}
			case ElementKind4.DataRecord:
			{
				CellRecord8 record = new CellRecord8(this);
				copy = record;
				record.CopyFrom((CellRecord8)source, options);
				AddShape(record);
				break;
			}
			case ElementKind4.FormControl:
			{
				BorderSettings control = new BorderSettings(this);
				copy = control;
				control.CopyFrom((BorderSettings)source, options);
				AddShape(control);
				break;
			}
			case ElementKind4.ChildNode:
			{
				ChildNode2 child = new ChildNode2(this);
				copy = child;
				child.CopyFrom((ChildNode2)source, options);
				AddShape(child);
				break;
			}
			case ElementKind4.BinaryImage:
			{
				BinaryImageHolder image = new BinaryImageHolder(this);
				copy = image;
				image.CopyFrom((BinaryImageHolder)source, options);
				AddShape(image);
				if (!HasChartOwner)
					_parent.GetBook(_wb.GetIndex()).GetBinaryImages().Add(image);
				break;
			}
			case ElementKind4.Comment:
			{
				CellRange9 range = ((CellRecord6)source).GetRange();
				// The comment is rebuilt at the source's row and column, cast to ushort and byte.
				// Only the low 16 and 8 bits of those values are kept.
				CellRange9 target = new CellRange9(GetWorksheet().GetComments(), (ushort)range.GetRow(), (byte)range.GetColumn());
				target.GetRecord().CopyFrom((CellRecord6)source, options);
				copy = target.GetRecord();
				AddShape(target.GetRecord());
				if (!HasChartOwner)
					_parent.GetBook(_wb.GetIndex()).GetComments().Add(target);
				break;
			}
			case ElementKind4.ChartFrame:
			{
				ChartHolder holder = new ChartHolder(this);
				copy = holder;
				holder.CopyFrom((ChartHolder)source, options);
				AddShape(holder);
				break;
			}
			default:
				// Kinds without a dedicated class are copied into a generic ChartShape that keeps
				// the source's kind.
				copy = new ChartShape(this, source.Dock, this);
				copy.CopyFrom(source, options);
				AddShape(copy);
				break;
		}
		// Identity handling applies only when the parent sheet context differs from the source's
		// palette. Without PreserveIdentity the text format records are dropped. With it, the
		// source id is kept and the counter is raised so that later ids do not reuse it.
		if (!ReferenceEquals(GetWorkbook(), source.GetSourcePalette()))
		{
			if (copy.GetTextFormat() != null && !options.PreserveIdentity)
			{
				copy.GetTextFormat().Records = null;
			}
			if (options.PreserveIdentity && source.GetShapeId() != copy.GetShapeId())
			{
				copy.SetShapeId(source.GetShapeId());
				if (_groupCounter < copy.GetShapeId())
				{
					_groupCounter = copy.GetShapeId();
				}
			}
		}
		// The child is attached to the group only after its id has been settled.
		if (group != null)
		{
			group.AddChild(copy);
		}
		return copy;
	}

	/// <summary>
	/// Wraps the given shapes in a new group. The group is added first, so a validation failure
	/// throws with the group already in the collection and earlier shapes already flagged as
	/// grouped.
	/// </summary>
	public CellRange13 Group(ChartShape[] shapes)
	{
		if (HasGroupOwner)
			return null;

		CellRange13 group = new CellRange13(this);
		AddShape(group);
		int[][] bounds = new int[shapes.Length][];
		int top = 0;
		int left = 0;
		int bottom = 0;
		int right = 0;
		for (int i = 0; i < shapes.Length; i++)
		{
			ChartShape shape = shapes[i];
			if (shape.GetContext() != this)
				throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			// Shapes for which HasDefaultState is true are the ones RemoveShape treats as groups.
			// These, shapes from another collection and shapes whose text format is locked all
			// throw InvalidOperation.
			if (shape.HasDefaultState())
				throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			if (shape.GetTextFormat().IsLocked())
				throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			shape.GetProperties().GetFlags().SetGrouped(true);
			CellLayout layout = shape.GetProperties().GetLayout();
			int start;
			int end;
			// rect holds the row position, column position, row size and column size, all in one
			// common unit, so the shapes can be merged into a single bounding box.
			int[] rect = new int[4];
			if (!HasChartOwner)
			{
				switch (shape.Mode)
				{
					case AnchorKind2.Absolute:
						rect[0] = layout.GetRowIndex();
						rect[1] = layout.GetColumnIndex();
						rect[2] = layout.GetSpanCount();
						rect[3] = layout.GetDepth();
						break;
					case AnchorKind2.OneCell:
						start = layout.GetStartOffset();
						end = layout.GetRowIndex();
						// One-cell shapes measure their position from the sheet origin through
						// MeasureRowSpan and MeasureSpan. Their size is already absolute.
						rect[0] = shape.MeasureRowSpan(0, 0, start, end);
						start = layout.GetGroupLevel();
						end = layout.GetColumnIndex();
						rect[1] = shape.MeasureSpan(0, 0, start, end);
						rect[2] = layout.GetSpanCount();
						rect[3] = layout.GetDepth();
						break;
					case AnchorKind2.TwoCell:
						int firstCell = layout.GetStartOffset();
						int firstOffset = layout.GetRowIndex();
						rect[0] = shape.MeasureRowSpan(0, 0, firstCell, firstOffset);
						start = layout.GetEndOffset();
						end = layout.GetSpanCount();
						// Two-cell shapes measure their end relative to their own first cell and
						// offset, which gives the size.
						rect[2] = shape.MeasureRowSpan(firstCell, firstOffset, start, end);
						firstCell = layout.GetGroupLevel();
						firstOffset = layout.GetColumnIndex();
						rect[1] = shape.MeasureSpan(0, 0, firstCell, firstOffset);
						start = layout.GetExtent();
						end = layout.GetDepth();
						rect[3] = shape.MeasureSpan(firstCell, firstOffset, start, end);
						break;
				}
			}
			else
			{
				// In chart mode the first shape's mode is used for all of them. One-cell sizes are
				// converted into 4000ths of the chart's Size and Offset.
				switch (shapes[0].Mode)
				{
					case AnchorKind2.OneCell:
						rect[0] = layout.GetRowIndex();
						rect[1] = layout.GetColumnIndex();
						WorkbookContext2 chart = (WorkbookContext2)shape.GetContext().GetOwner();
						rect[2] = (int)(layout.GetSpanCount() * 4000f / chart.GetChart().Size + 0.5);
						rect[3] = (int)(layout.GetDepth() * 4000f / chart.GetChart().Offset + 0.5);
						break;
					case AnchorKind2.TwoCell:
						rect[0] = layout.GetRowIndex();
						rect[1] = layout.GetColumnIndex();
						rect[2] = layout.GetSpanCount();
						rect[3] = layout.GetDepth();
						break;
				}
			}
			bounds[i] = rect;
			// Builds the union of the rectangles. For example, (100,50,200,80) and (150,20,100,40)
			// give top 100, left 20, bottom 300 and right 130, so width is 200 and height is 110.
			if (i == 0)
			{
				top = rect[0];
				left = rect[1];
				bottom = rect[2] + rect[0];
				right = rect[3] + rect[1];
			}
			else
			{
				if (top > rect[0])
					top = rect[0];
				if (left > rect[1])
					left = rect[1];
				if (bottom < rect[0] + rect[2])
					bottom = rect[0] + rect[2];
				if (right < rect[1] + rect[3])
					right = rect[1] + rect[3];
			}
		}
		// width is the row extent and height is the column extent. They are stored in RowExtent
		// and ColumnExtent below.
		int width = bottom - top;
		int height = right - left;
		group.GetProperties().GetLayout().SetRowIndex(top);
		group.GetProperties().GetLayout().SetColumnIndex(left);
		group.GetProperties().GetLayout().SetSpanCount(width);
		group.GetProperties().GetLayout().SetDepth(height);
		group.GetBounds().FirstRow = top;
		group.GetBounds().FirstColumn = left;
		group.GetBounds().RowExtent = width;
		group.GetBounds().ColumnExtent = height;
		// The group is laid out as Absolute and, outside chart mode, converted to two-cell.
		group.GetProperties().GetLayout().SetLineStyle(AnchorKind2.Absolute);
		if (!HasChartOwner)
		{
			group.ApplyMode(AnchorKind2.TwoCell);
		}
		for (int i = 0; i < shapes.Length; i++)
		{
			int[] rect = bounds[i];
			CellLayout layout = shapes[i].GetProperties().GetLayout();
			// Each child is re-expressed in 4000ths of the group. For example, rect
			// (150,20,100,40) in the group above gets row 50*4000/200 = 1000, span 2000, column 0,
			// and depth 40*4000/110 ≈ 1454.5, which rounds to 1455.
			layout.SetRowIndex((int)((rect[0] - top) * 4000f / width + 0.5));
			layout.SetColumnIndex((int)((rect[1] - left) * 4000f / height + 0.5));
			layout.SetSpanCount((int)(rect[2] * 4000f / width + 0.5));
			layout.SetDepth((int)(rect[3] * 4000f / height + 0.5));
			group.AddChild(shapes[i]);
		}
		return group;
	}

	/// <summary>
	/// The group's bounds give the origin. The shapes' current index and size values are treated as
	/// being in the same units and are rescaled to 4000ths relative to that origin.
	/// </summary>
	internal void AddToGroup(CellRange13 group, ChartShape[] shapes)
	{
		foreach (ChartShape shape in shapes)
		{
			shape.GetProperties().GetFlags().SetGrouped(true);
		}
		int top = group.GetBounds().FirstRow;
		int left = group.GetBounds().FirstColumn;
		int width = group.GetBounds().RowExtent;
		int height = group.GetBounds().ColumnExtent;
		foreach (ChartShape shape in shapes)
		{
			CellLayout layout = shape.GetProperties().GetLayout();
			layout.SetRowIndex((int)((layout.GetRowIndex() - top) * 4000f / width + 0.5));
			layout.SetColumnIndex((int)((layout.GetColumnIndex() - left) * 4000f / height + 0.5));
			layout.SetSpanCount((int)(layout.GetSpanCount() * 4000f / width + 0.5));
			layout.SetDepth((int)(layout.GetDepth() * 4000f / height + 0.5));
			group.AddChild(shape);
		}
	}

	/// <summary>
	/// Same rescaling as AddToGroup, but without subtracting the group origin. The shapes'
	/// positions are taken as already relative to the group.
	/// </summary>
	internal void AttachToGroup(CellRange13 group, ChartShape[] shapes)
	{
		foreach (ChartShape shape in shapes)
		{
			shape.GetProperties().GetFlags().SetGrouped(true);
		}
		int width = group.GetBounds().RowExtent;
		int height = group.GetBounds().ColumnExtent;
		foreach (ChartShape shape in shapes)
		{
			CellLayout layout = shape.GetProperties().GetLayout();
			layout.SetRowIndex((int)(layout.GetRowIndex() * 4000f / width + 0.5));
			layout.SetColumnIndex((int)(layout.GetColumnIndex() * 4000f / height + 0.5));
			layout.SetSpanCount((int)(layout.GetSpanCount() * 4000f / width + 0.5));
			layout.SetDepth((int)(layout.GetDepth() * 4000f / height + 0.5));
			group.AddChild(shape);
		}
	}

	/// <summary>
	/// Only shapes for which HasDefaultState is true (groups) that are not nested can be ungrouped.
	/// Anything else returns without change.
	/// </summary>
	public void Ungroup(CellRange13 group)
	{
		if (!group.HasDefaultState() || group.IsNestedDefault())
			return;

		ChartShape[] children = group.GetChildren();
		if (HasChartOwner)
		{
			group.ApplyMode(AnchorKind2.TwoCell);
			CellLayout groupLayout = group.GetProperties().GetLayout();
			int top = groupLayout.GetRowIndex();
			int left = groupLayout.GetColumnIndex();
			int width = groupLayout.GetSpanCount();
			int height = groupLayout.GetDepth();
			foreach (ChartShape child in children)
			{
				child.Tag = group.Tag;
				child.GetProperties().GetFlags().SetGrouped(false);
				CellLayout layout = child.GetProperties().GetLayout();
				layout.SetLineStyle(AnchorKind2.TwoCell);
				// Maps the 4000ths back to the group's space. For example, with group top 100 and
				// width 200, a row index of 1000 becomes 150, and a span of 2000 becomes 100 + 150
				// = 250, which is an end position rather than a size.
				layout.SetRowIndex((int)(width * layout.GetRowIndex() / 4000f + 0.5 + top));
				layout.SetColumnIndex((int)(height * layout.GetColumnIndex() / 4000f + 0.5 + left));
				int value = (int)(width * layout.GetSpanCount() / 4000f + 0.5 + layout.GetRowIndex());
				layout.SetSpanCount(value);
				value = (int)(height * layout.GetDepth() / 4000f + 0.5 + layout.GetColumnIndex());
				layout.SetDepth(value);
			}
		}
		else
		{
			// Outside chart mode the group is read as one-cell, so its first cell and offset are
			// available. Each child's fractions are converted to pixel spans and walked from there
			// into cell-and-offset pairs.
			group.ApplyMode(AnchorKind2.OneCell);
			CellLayout groupLayout = group.GetProperties().GetLayout();
			int firstRow = groupLayout.GetStartOffset();
			int firstRowOffset = groupLayout.GetRowIndex();
			int firstColumn = groupLayout.GetGroupLevel();
			int firstColumnOffset = groupLayout.GetColumnIndex();
			int width = groupLayout.GetSpanCount();
			int height = groupLayout.GetDepth();
			foreach (ChartShape child in children)
			{
				child.GetProperties().GetFlags().SetGrouped(false);
				child.Tag = group.Tag;
				CellLayout layout = child.GetProperties().GetLayout();
				layout.SetLineStyle(AnchorKind2.TwoCell);
				int span = (int)(width * layout.GetRowIndex() / 4000f + 0.5);
				int[] rows = child.ComputeRowSpans(firstRow, firstRowOffset, span);
				layout.SetStartOffset(rows[0]);
				layout.SetRowIndex(rows[1]);
				span = (int)(height * layout.GetColumnIndex() / 4000f + 0.5);
				int[] columns = child.ComputeSpans(firstColumn, firstColumnOffset, span);
				layout.SetGroupLevel(columns[0]);
				layout.SetColumnIndex(columns[1]);
				span = (int)(width * layout.GetSpanCount() / 4000f + 0.5);
				// The end is walked from the child's own new start, so the span becomes the last
				// cell and offset.
				rows = child.ComputeRowSpans(rows[0], rows[1], span);
				layout.SetEndOffset(rows[0]);
				layout.SetSpanCount(rows[1]);
				span = (int)(height * layout.GetDepth() / 4000f + 0.5);
				columns = child.ComputeSpans(columns[0], columns[1], span);
				layout.SetExtent(columns[0]);
				layout.SetDepth(columns[1]);
			}
		}
		// Children are cleared before removal. Otherwise RemoveShape would remove every child
		// recursively together with the group.
		group.ClearChildren();
		RemoveShape(group);
	}

	/// <summary>
	/// Goes straight to RemoveShape, so unlike Delete it also removes comments and nested default
	/// shapes.
	/// </summary>
	public void DeleteAt(int index)
	{
		RemoveShape(ShapeAt(index));
	}

	/// <summary>
	/// Same checks as Delete, because it calls it.
	/// </summary>
	public void DeleteShape(ChartShape shape)
	{
		Delete(shape);
	}

	public void RefreshShapes()
	{
		for (int i = 0; i < Count; i++)
		{
			ShapeAt(i).Refresh();
		}
	}

	internal void RemoveShapeAt(int index)
	{
		RemoveShape(ShapeAt(index));
	}

	/// <summary>
	/// Removes from InnerList only. Workbook lists, store entries and the tracker are not updated.
	/// </summary>
	internal void RemoveAt2(int index)
	{
		InnerList.RemoveAt(index);
	}

	/// <summary>
	/// An index at or past Count appends rather than throwing. A negative index still makes
	/// ArrayList throw.
	/// </summary>
	internal void InsertShape(int index, ChartShape shape)
	{
		if (index < Count)
		{
			InnerList.Insert(index, shape);
			return;
		}
		InnerList.Add(shape);
	}

	/// <summary>
	/// List-only removal, like RemoveAt2.
	/// </summary>
	internal void Remove(ChartShape shape)
	{
		InnerList.Remove(shape);
	}

	/// <summary>
	/// Removes the first shape whose id matches. Breaking out right after is required, because
	/// RemoveShape changes InnerList and the next step of the foreach would throw
	/// InvalidOperationException.
	/// </summary>
	internal void RemoveById(int id)
	{
		foreach (ChartShape shape in this)
			if (shape.GetShapeId() == id)
			{
				RemoveShape(shape);
				break;
			}
	}

	/// <summary>
	/// A positive count inserts rows at row and a negative one deletes -count rows starting there.
	/// Comments and charts are shifted first, then every shape's byte payloads are rewritten, then
	/// the anchors of non-nested shapes are moved.
	/// </summary>
	internal void InsertRows(int row, int count, WorkbookContext book, bool flag)
	{
		if (count == 0)
			return;
		if (GetWorksheet().GetComments().Count != 0)
			GetWorksheet().GetComments().ShiftRows(row, count);
		if (GetWorksheet().GetCharts().Count != 0)
			GetWorksheet().GetCharts().ShiftRows(row, count, book, flag);

		foreach (ChartShape shape in this)
		{
			// ImageData, DataRecord data and ChildNode data may carry references to rows, so each
			// is passed to MessageRouter over its whole length.
			if (shape.ImageData != null)
			{
				byte[] data = shape.ImageData;
				MessageRouter.WriteSessionPayload(book, flag, row, count, 0, 0, 0, data.Length - 1, data);
			}
			switch (shape.Dock)
			{
				case ElementKind4.DataRecord:
				{
					CellRecord8 record = (CellRecord8)shape;
					if (record.GetData() != null)
					{
						byte[] recordData = record.GetData();
						MessageRouter.WriteSessionPayload(book, flag, row, count, 0, 0, 0, recordData.Length - 1, recordData);
					}
					break;
				}
				case ElementKind4.ChildNode:
				{
					ChildNode2 node = (ChildNode2)shape;
					if (node.GetData() != null)
					{
						byte[] nodeData = node.GetData();
						MessageRouter.WriteSessionPayload(book, flag, row, count, 0, 0, 0, nodeData.Length - 1, nodeData);
					}
					break;
				}
			}
			if (shape.IsNestedDefault())
				continue;

			switch (shape.Mode)
			{
				case AnchorKind2.OneCell:
				{
					int top = shape.ResolveLeft();
					shape.ResolveRight();
					// Shapes anchored above the changed row are not affected.
					if (row > top)
						break;
					// A deletion that covers the anchor row snaps the shape to the first deleted
					// row with a zero offset. For example, deleting 3 rows from row 5 (5..7) moves
					// a shape on row 6 to row 5, and a shape on row 9 to row 6.
					if (count < 0 && row - count > top)
					{
						shape.SetBottom(0);
						top = row;
					}
					else
					{
						top += count;
					}
					// Inserting rows must not push the anchor past the last row index, 1048575.
					// Doing so throws OutOfRange.
					if (top > 1048575)
						throw new RecordException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
					shape.SetTop(top);
					break;
				}
				case AnchorKind2.TwoCell:
				{
					int first = shape.ResolveLeft();
					shape.ResolveRight();
					int last = shape.ResolveWidth();
					int lastOffset = shape.ResolveHeight();
					CellLayout layout = shape.GetProperties().GetLayout();
					if (count > 0)
					{
						// An insertion below the first row only stretches the end, and only when
						// it falls at or before the last occupied row. A zero end offset means the
						// end row is not occupied, so last is compared one lower and then
						// restored. For example, with first 2 and last 6 at offset 0, inserting 2
						// rows at 4 makes last 8, while inserting at 6 changes nothing.
						if (row > first)
						{
							if (lastOffset == 0)
								last--;
							if (row > last)
								break;
							last += count;
							if (lastOffset == 0)
								last++;
							layout.SetExtent(last);
						}
						else
						{
							first += count;
							last += count;
							if (first > 1048575 || last > 1048575)
								throw new RecordException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
							layout.SetGroupLevel(first);
							layout.SetExtent(last);
						}
					}
					else
					{
						// end is the last occupied row and removedEnd is the last deleted row. For
						// example, deleting rows 12..13 (row 12, count -2) from a shape spanning
						// 10..15 with a non-zero end offset gives removedEnd 13 and shrinks last
						// to 13.
						int end = lastOffset == 0 ? last - 1 : last;
						int removedEnd = row - count - 1;
						if (row >= first)
						{
							if (row > end)
								break;
							// When the deletion reaches past the shape's end, the end collapses
							// onto the first deleted row with a zero offset.
							if (removedEnd >= end)
							{
								layout.SetExtent(row);
								layout.SetDepth(0);
							}
							else
							{
								layout.SetExtent(last + count);
							}
						}
						else if (removedEnd >= first)
						{
							// The deletion starts above the shape and overlaps it. If it covers
							// the whole shape, the shape collapses to zero size at that row.
							// Otherwise its start moves to row with offset 0 and its end shifts up
							// by the deleted count.
							if (removedEnd >= end)
							{
								layout.SetGroupLevel(row);
								layout.SetColumnIndex(0);
								layout.SetExtent(row);
								layout.SetDepth(0);
							}
							else
							{
								first = row;
								layout.SetColumnIndex(0);
								last += count;
								layout.SetGroupLevel(first);
								layout.SetExtent(last);
							}
						}
						else
						{
							// Deletion entirely above the shape moves both ends up by the deleted
							// count.
							first += count;
							last += count;
							layout.SetGroupLevel(first);
							layout.SetExtent(last);
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Column counterpart of InsertRows. It uses the column anchor fields, the 16383 column limit
	/// and InvalidOperation instead of OutOfRange when that limit is exceeded.
	/// </summary>
	internal void InsertColumns(int column, int count, WorkbookContext book, bool flag)
	{
		if (count == 0)
			return;
		if (GetWorksheet().GetComments().Count != 0)
			GetWorksheet().GetComments().ShiftColumns(column, count);
		if (GetWorksheet().GetCharts().Count != 0)
			GetWorksheet().GetCharts().ShiftColumns(column, count, book, flag);

		foreach (ChartShape shape in this)
		{
			if (shape.ImageData != null)
			{
				byte[] data = shape.ImageData;
				MessageRouter.WriteSessionChecked(book, flag, column, count, 0, 0, 0, data.Length - 1, data);
			}
			switch (shape.Dock)
			{
				case ElementKind4.DataRecord:
				{
					CellRecord8 record = (CellRecord8)shape;
					if (record.GetData() != null)
					{
						byte[] recordData = record.GetData();
						MessageRouter.WriteSessionChecked(book, flag, column, count, 0, 0, 0, recordData.Length - 1, recordData);
					}
					break;
				}
				case ElementKind4.ChildNode:
				{
					ChildNode2 node = (ChildNode2)shape;
					if (node.GetData() != null)
					{
						byte[] nodeData = node.GetData();
						MessageRouter.WriteSessionChecked(book, flag, column, count, 0, 0, 0, nodeData.Length - 1, nodeData);
					}
					break;
				}
			}
			if (shape.IsNestedDefault())
				continue;

			switch (shape.Mode)
			{
				case AnchorKind2.OneCell:
				{
					int left = shape.ResolveTop();
					shape.ResolveBottom();
					if (column > left)
						break;
					// A column deletion covering the anchor column snaps the shape to the first
					// deleted column with a zero offset, the same way rows do in InsertRows.
					if (count < 0 && column - count > left)
					{
						shape.SetRight(0);
						left = column;
					}
					else
					{
						left += count;
					}
					if (left > 16383)
						throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
					shape.SetLeft(left);
					break;
				}
				case AnchorKind2.TwoCell:
				{
					int first = shape.ResolveTop();
					shape.ResolveBottom();
					int last = shape.ColumnWidth;
					int lastOffset = shape.RowHeight;
					CellLayout layout = shape.GetProperties().GetLayout();
					if (count > 0)
					{
						if (column > first)
						{
							// As with rows, a zero end offset means the end column is not
							// occupied, so last is compared one lower and then restored after the
							// shift.
							if (lastOffset == 0)
								last--;
							if (column > last)
								break;
							last += count;
							if (lastOffset == 0)
								last++;
							layout.SetEndOffset(last);
						}
						else
						{
							first += count;
							last += count;
							if (first > 16383 || last > 16383)
								throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
							layout.SetStartOffset(first);
							layout.SetEndOffset(last);
						}
					}
					else
					{
						// Same deletion cases as InsertRows, with end as the last occupied column
						// and removedEnd as the last deleted column.
						int end = lastOffset == 0 ? last - 1 : last;
						int removedEnd = column - count - 1;
						if (column >= first)
						{
							if (column > end)
								break;
							if (removedEnd >= end)
							{
								layout.SetEndOffset(column);
								layout.SetSpanCount(0);
							}
							else
							{
								layout.SetEndOffset(last + count);
							}
						}
						else if (removedEnd >= first)
						{
							if (removedEnd >= end)
							{
								layout.SetStartOffset(column);
								layout.SetRowIndex(0);
								layout.SetEndOffset(column);
								layout.SetSpanCount(0);
							}
							else
							{
								first = column;
								layout.SetRowIndex(0);
								last += count;
								layout.SetStartOffset(first);
								layout.SetEndOffset(last);
							}
						}
						else
						{
							first += count;
							last += count;
							layout.SetStartOffset(first);
							layout.SetEndOffset(last);
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Comments and charts are shifted for every direction. Up and Left return right after, so
	/// payloads and shape anchors change only for Down and Right.
	/// </summary>
	internal void ShiftRange(CellRange4 range, int count, Align align, WorkbookContext book, bool flag)
	{
		if (count == 0)
			return;
		if (GetWorksheet().GetComments().Count != 0)
			GetWorksheet().GetComments().ShiftRange(range, count, align);
		if (GetWorksheet().GetCharts().Count != 0)
			GetWorksheet().GetCharts().ShiftRange(range, count, align, book, flag);
		if (align == Align.Up || align == Align.Left)
			return;

		foreach (ChartShape shape in this)
		{
			if (shape.ImageData != null)
			{
				byte[] data = shape.ImageData;
				// Payloads are rewritten in phases for the range before anchors move, using the
				// same three sources as InsertRows.
				MessageRouter.WritePhased(range, count, align, book, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
			}
			switch (shape.Dock)
			{
				case ElementKind4.DataRecord:
				{
					CellRecord8 record = (CellRecord8)shape;
					if (record.GetData() != null)
					{
						byte[] recordData = record.GetData();
						MessageRouter.WritePhased(range, count, align, book, flag, recordData, 0, recordData.Length - 1, 0, 0, 0, 0);
					}
					break;
				}
				case ElementKind4.ChildNode:
				{
					ChildNode2 node = (ChildNode2)shape;
					if (node.GetData() != null)
					{
						byte[] nodeData = node.GetData();
						MessageRouter.WritePhased(range, count, align, book, flag, nodeData, 0, nodeData.Length - 1, 0, 0, 0, 0);
					}
					break;
				}
			}
		}
		switch (align)
		{
			case Align.Down:
				ShiftDown(range, count);
				break;
			case Align.Right:
				ShiftRight(range, count);
				break;
		}
	}

	/// <summary>
	/// A shape moves only when the rows it spans lie inside the range's rows. A one-cell shape also
	/// needs its left column at or beyond the range's first column. A two-cell shape that starts
	/// left of the range has its end column moved, and any other has its start moved.
	/// </summary>
	private void ShiftRight(CellRange4 range, int count)
	{
		foreach (ChartShape shape in this)
		{
			if (shape.IsNestedDefault())
				continue;
			switch (shape.Mode)
			{
				case AnchorKind2.OneCell:
				{
					int left = shape.ResolveTop();
					int top = shape.ResolveLeft();
					int bottom = shape.ResolveWidth();
					if (left < range.FirstColumn || range.FirstRow > top || range.LastRow < bottom)
						break;
					shape.GetProperties().GetLayout().SetStartOffset(left + count);
					break;
				}
				case AnchorKind2.TwoCell:
				{
					int left = shape.ResolveTop();
					int top = shape.ResolveLeft();
					int bottom = shape.ResolveWidth();
					if (range.FirstRow > top || range.LastRow < bottom)
						break;
					CellLayout layout = shape.GetProperties().GetLayout();
					if (left < range.FirstColumn)
					{
						if (left > range.LastColumn)
							break;
						layout.SetEndOffset(layout.GetEndOffset() + count);
					}
					else
					{
						layout.SetStartOffset(layout.GetStartOffset() + count);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Shapes whose columns fall inside the range's columns are moved down by count. For a two-cell
	/// shape, its position relative to the range's first row decides whether its start row or its
	/// end row moves.
	/// </summary>
	private void ShiftDown(CellRange4 range, int count)
	{
		foreach (ChartShape shape in this)
		{
			if (shape.IsNestedDefault())
				continue;
			switch (shape.Mode)
			{
				case AnchorKind2.OneCell:
				{
					int left = shape.ResolveTop();
					int right = shape.ColumnWidth;
					int top = shape.ResolveLeft();
					if (range.FirstColumn > left || range.LastColumn < right || top > range.FirstRow)
						break;
					shape.SetTop(top + count);
					break;
				}
				case AnchorKind2.TwoCell:
				{
					int left = shape.ResolveTop();
					int right = shape.ColumnWidth;
					int top = shape.ResolveLeft();
					if (range.FirstColumn > left || range.LastColumn < right)
						break;
					CellLayout layout = shape.GetProperties().GetLayout();
					if (top < range.FirstRow)
					{
						if (top > range.LastRow)
							break;
						layout.SetExtent(layout.GetExtent() + count);
					}
					else
					{
						layout.SetGroupLevel(layout.GetGroupLevel() + count);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Groups first remove their children recursively, depth-first. The shape then leaves
	/// InnerList. Workbook lists, store entries and the tracker are updated only when the owner is
	/// a WorkbookContext.
	/// </summary>
	internal void RemoveShape(ChartShape shape)
	{
		if (shape.HasDefaultState())
		{
			ChartShape[] children = ((CellRange13)shape).GetChildren();
			if (children != null && children.Length != 0)
			{
				foreach (ChartShape child in children)
					RemoveShape(child);
			}
		}
		InnerList.Remove(shape);
		if (!(_owner is WorkbookContext))
			return;
		switch (shape.Dock)
		{
			case ElementKind4.Chart:
				_wb.GetCharts().Remove(((CellValue2)shape).GetChartContext());
				break;
			case ElementKind4.Node:
				_wb.GetNodes().Remove((RecordNode)shape);
				break;
			case ElementKind4.Picture:
				_wb.GetPictures().Remove((PictureShape)shape);
				// The picture is already out of InnerList at this point, so the in-use check in
				// DetachShapeAt does not count it.
				DetachShapeAt(((PictureShape)shape).ItemIndex);
				break;
			case ElementKind4.FormulaShape:
				_wb.GetFormulaShapes().Remove((FormulaSource)shape);
				break;
			case ElementKind4.ChildNode:
				BlockWriter2 writer = DrawingLink.Writer();
				// ChildNode removal lowers the writer's count by one, which keeps it equal to the
				// number of such shapes written.
				writer.SetCount(writer.GetCount() - 1);
				break;
			case ElementKind4.BinaryImage:
				_wb.GetBinaryImages().Remove((BinaryImageHolder)shape);
				break;
			case ElementKind4.Comment:
				_wb.GetComments().Remove(((CellRecord6)shape).GetRange());
				break;
		}
		WorkbookContext owner = (WorkbookContext)_owner;
		if (owner.ShapeTracker != null)
		{
			owner.ShapeTracker.Forget(shape);
		}
	}

	/// <summary>
	/// Index 0 means the shape has no store entry. Entries are addressed from 1, so index n is
	/// entry n-1. If any book still uses the index, the entry is only released. Otherwise it is
	/// removed, and higher indices are shifted down across all books.
	/// </summary>
	internal void DetachShapeAt(int index)
	{
		if (index == 0)
			return;
		if (IsIndexInUse(index))
		{
			_writer.Store().GetEntries().GetAt(index - 1).Release();
			return;
		}
		_writer.Store().GetEntries().RemoveAt(index - 1);
		ReleaseIndex(index);
	}

	/// <summary>
	/// Checks every book of the parent that has a drawing and at least one shape, including the
	/// charts nested inside them.
	/// </summary>
	internal bool IsIndexInUse(int index)
	{
		for (int i = 0; i < GetWorkbook().Count; i++)
		{
			WorkbookContext book = GetWorkbook().GetBook(i);
			if (book.GetDrawing() == null || book.GetShapes().Count <= 0)
				continue;
			if (book.GetShapes().IsIndexUsed(index))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Charts are searched through their own shape collections. Picture and binary-image shapes
	/// compare their integer attribute 16644, and a value of 0 never counts as a match.
	/// </summary>
	internal bool IsIndexUsed(int index)
	{
		for (int i = 0; i < Count; i++)
		{
			ElementKind4 kind = ShapeAt(i).Dock;
			if (kind == ElementKind4.Chart)
			{
				ShapeCollection shapes = ((CellValue2)ShapeAt(i)).GetChartContext().GetShapes();
				if (shapes != null && shapes.IsIndexUsed(index))
					return true;
				continue;
			}
			if (kind != ElementKind4.Picture && kind != ElementKind4.BinaryImage)
				continue;
			int value = ShapeAt(i).GetProperties().GetAttributes().GetInt((ushort)16644, 0);
			if (value != 0 && value == index)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Runs ClearShapeAt on every book with a drawing and shapes, so all references follow the
	/// removal of a store entry.
	/// </summary>
	internal void ReleaseIndex(int index)
	{
		for (int i = 0; i < GetWorkbook().Count; i++)
		{
			WorkbookContext book = GetWorkbook().GetBook(i);
			if (book.GetDrawing() == null || book.GetShapes().Count <= 0)
				continue;
			book.GetShapes().ClearShapeAt(index);
		}
	}

	/// <summary>
	/// Decrements every reference above the removed index. For example, after entry 2 is removed, a
	/// picture referring to 3 now refers to 2. References at or below the index, and 0, are left as
	/// they are.
	/// </summary>
	internal void ClearShapeAt(int index)
	{
		for (int i = 0; i < Count; i++)
		{
			ElementKind4 kind = ShapeAt(i).Dock;
			if (kind == ElementKind4.Chart)
			{
				ShapeCollection shapes = ((CellValue2)ShapeAt(i)).GetChartContext().GetShapes();
				if (shapes != null)
					shapes.ClearShapeAt(index);
				continue;
			}
			if (kind != ElementKind4.Picture && kind != ElementKind4.BinaryImage)
				continue;
			int value = ShapeAt(i).GetProperties().GetAttributes().GetInt((ushort)16644, 0);
			if (value == 0 || value <= index)
				continue;
			ShapeAt(i).GetProperties().GetAttributes().SetValue((ushort)16644, AccessFlags2.None, value - 1);
		}
	}

	/// <summary>
	/// Only a shape without an id gets a new id and has its stream written. The returned value is
	/// the writer's result for that write, or 0 for a shape that already had an id. The shape is
	/// appended in both cases.
	/// </summary>
	internal int AddShapeWithData(ChartShape shape, Stream stream)
	{
		int result = 0;
		if (shape.GetShapeId() == 0)
		{
			_groupCounter++;
			shape.SetShapeId(_groupCounter);
			result = _writer.WriteTo(shape, stream);
		}
		InnerList.Add(shape);
		return result;
	}

	/// <summary>
	/// Same id rule as AddShapeWithData, but only a header is written. Appending is unconditional,
	/// so adding the same shape twice lists it twice.
	/// </summary>
	internal void AddShape(ChartShape shape)
	{
		if (shape.GetShapeId() == 0)
		{
			_groupCounter++;
			shape.SetShapeId(_groupCounter);
			_writer.WriteHeader(shape);
		}
		InnerList.Add(shape);
	}

	/// <summary>
	/// Appends without assigning an id or writing anything.
	/// </summary>
	internal void Add(ChartShape shape, Stream stream)
	{
		InnerList.Add(shape);
	}

	internal object GetOwner()
	{
		return _owner;
	}

	internal ArrayList GetShapesOfKind(ElementKind4 kind)
	{
		return new ArrayList();
	}

	/// <summary>
	/// Returns the parent sheet context. Despite the method's name, it is the SheetContext3 passed
	/// to the constructor.
	/// </summary>
	internal SheetContext3 GetWorkbook()
	{
		return _parent;
	}

	/// <summary>
	/// Returns the WorkbookContext whose lists mirror the shapes here.
	/// </summary>
	internal WorkbookContext GetWorksheet()
	{
		return _wb;
	}

	/// <summary>
	/// Rewrites id references after a remap. Charts are remapped first, then each shape's ImageData
	/// and its text-format records of kinds 4 and 9. The Hashtable is looked up with boxed int
	/// keys, so keys of any other type never match.
	/// </summary>
	internal void RemapIds(Hashtable idMap)
	{
		if (_wb.GetCharts().Count > 0)
		{
			_wb.GetCharts().Remap(idMap);
		}
		foreach (ChartShape shape in this)
		{
			if (shape.ImageData != null)
			{
				MessageRouter.ReadTable(shape.ImageData, 0, shape.ImageData.Length - 1, idMap, _parent);
			}
			if (shape.GetTextFormat().Records == null || shape.GetTextFormat().Records.Count == 0)
				continue;
			foreach (byte[] record in shape.GetTextFormat().Records)
			{
				byte kind = record[0];
				if (kind == 4)
				{
					// A kind-4 record stores a length at offset 4 and a one-based 16-bit id right
					// after that many bytes. For example, with length 3 and a stored 5 at offset
					// 9, key 4 is looked up, and if idMap[4] is 7, the value 8 is written back.
					int length = BitConverter.ToUInt16(record, 4);
					int id = BitConverter.ToUInt16(record, 6 + length) - 1;
					if (idMap[id] == null)
						continue;
					int newId = (int)idMap[id] + 1;
					Array.Copy(BitConverter.GetBytes((ushort)newId), 0, record, 6 + length, 2);
				}
				else if (kind == 9)
				{
					// A kind-9 record with a zero length at offset 4 has no table. Otherwise the
					// length at offset 6 gives the table's extent from offset 12.
					int length = BitConverter.ToUInt16(record, 4);
					if (length == 0)
						continue;
					length = BitConverter.ToUInt16(record, 6);
					MessageRouter.ReadTable(record, 12, 12 + length, idMap, _parent);
				}
			}
		}
	}

	/// <summary>
	/// Pre-save pass. Titles are applied to text formats, chart contexts prepare for save and stop
	/// there, and every other shape's ImageData plus the DataRecord and ChildNode data are replaced
	/// by their encoded form.
	/// </summary>
	internal void RefreshDrawing()
	{
		ShapeCollection shapes = this;
		for (int i = 0; i < shapes.Count; i++)
		{
			ChartShape shape = shapes.ShapeAt(i);
			if (shape.Title != null && shape.Title != "" && shape.GetTextFormat() != null)
			{
				shape.GetTextFormat().Apply(_parent, _wb, shape.Title);
			}
			ElementKind4 kind = shape.Dock;
			if (kind == ElementKind4.Chart)
			{
				WorkbookContext2 chart = ((CellValue2)shape).GetChartContext();
				chart.PrepareSave();
				continue;
			}
			byte[] data = shape.ImageData;
			if (data != null)
			{
				shape.ImageData = PacketTransformer.Encode(data, 0);
			}
			if (kind == ElementKind4.DataRecord)
			{
				CellRecord8 record = (CellRecord8)shape;
				data = record.GetData();
				if (data != null)
					record.SetData(PacketTransformer.Encode(data, 0));
			}
			else if (kind == ElementKind4.ChildNode)
			{
				ChildNode2 node = (ChildNode2)shape;
				data = node.GetData();
				if (data != null)
					node.SetData(PacketTransformer.Encode(data, 0));
			}
		}
	}

	/// <summary>
	/// Load-side pass that mirrors RefreshDrawing step by step. It calls EnsureShapes on each
	/// shape, lets chart contexts PrepareLoad, and converts the same three payloads with
	/// SegmentCodec.
	/// </summary>
	internal void RestoreDrawing()
	{
		ShapeCollection shapes = this;
		for (int i = 0; i < shapes.Count; i++)
		{
			ChartShape shape = shapes.ShapeAt(i);
			shape.EnsureShapes();
			ElementKind4 kind = shape.Dock;
			if (kind == ElementKind4.Chart)
			{
				WorkbookContext2 chart = ((CellValue2)shape).GetChartContext();
				chart.PrepareLoad();
				continue;
			}
			byte[] data = shape.ImageData;
			if (data != null)
			{
				shape.ImageData = SegmentCodec.ConvertRecord(data, 0, 0, 0, false);
			}
			if (kind == ElementKind4.DataRecord)
			{
				CellRecord8 record = (CellRecord8)shape;
				data = record.GetData();
				if (data != null)
					record.SetData(SegmentCodec.ConvertRecord(data, 0, 0, 0, false));
			}
			else if (kind == ElementKind4.ChildNode)
			{
				ChildNode2 node = (ChildNode2)shape;
				data = node.GetData();
				if (data != null)
					node.SetData(SegmentCodec.ConvertRecord(data, 0, 0, 0, false));
			}
		}
	}

	/// <summary>
	/// Always returns a shape. Kinds without a case, Picture and BinaryImage included, become a
	/// generic ChartShape with a null third argument. Node and FormulaShape are also listed on the
	/// workbook context.
	/// </summary>
	internal ChartShape CreateShape(ElementKind4 shapeType)
	{
		ChartShape shape;
		switch (shapeType)
		{
			case ElementKind4.Group:
				shape = new CellRange13(this);
				AddShape(shape);
				break;
			case ElementKind4.BlockArc:
				shape = new ShapeBlockArc(this);
				AddShape(shape);
				break;
			case ElementKind4.Rectangle:
				shape = new ShapeRectangle(this);
				AddShape(shape);
				break;
			case ElementKind4.Linked:
				shape = new LinkedSheetObject(this);
				AddShape(shape);
				break;
			case ElementKind4.Typed:
				shape = new TypedRecord(this);
				AddShape(shape);
				break;
			case ElementKind4.Node:
				shape = new RecordNode(this);
				AddShape(shape);
				GetWorksheet().GetNodes().Add((RecordNode)shape);
				break;
			case ElementKind4.Properties:
				shape = new DrawingProperties(this);
				AddShape(shape);
				break;
			case ElementKind4.FormulaShape:
				shape = new FormulaSource(this);
				AddShape(shape);
				GetWorksheet().GetFormulaShapes().Add((FormulaSource)shape);
				break;
			case ElementKind4.Extension:
				shape = new ExtensionSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.Session:
				shape = new PageCacheSession(this);
				AddShape(shape);
				break;
			case ElementKind4.PageData:
				shape = new PageSetupData(this);
				AddShape(shape);
				break;
			case ElementKind4.PageSetup:
				shape = new PageSetup2(this);
				AddShape(shape);
				break;
			case ElementKind4.DataRecord:
				shape = new CellRecord8(this);
				AddShape(shape);
				break;
			case ElementKind4.FormControl:
				shape = new BorderSettings(this);
				AddShape(shape);
				break;
			case ElementKind4.ChildNode:
				shape = new ChildNode2(this);
				AddShape(shape);
				break;
			case ElementKind4.ChartFrame:
				shape = new ChartHolder(this);
				AddShape(shape);
				break;
			default:
				shape = new ChartShape(this, shapeType, null);
				AddShape(shape);
				break;
		}
		return shape;
	}

	#endregion
}
