/*
 * Keeps the ordered list of drawing records (the code calls them shapes) that belong to one owner,
 * and creates, copies, groups, moves and removes them. Each new record goes through AppendShape,
 * which gives a record whose id is 0 the next value of shapeIdCounter and registers it with the
 * EncoderOptions tree before adding it to the inner list. Removal goes through ProcessShape, which
 * also detaches the record from the worksheet's side collections. Row, column and cell shifts
 * update the sheet's column and formula collections, then rewrite formula bytes held by records,
 * then move anchors. The owner's runtime type, tested by IsChartSheet and IsWorksheet, decides
 * which operations are allowed.
 */
using System;
using System.Collections;
using System.IO;

internal partial class CellList : CollectionBase
{
	/// <summary>
	/// Book-level collection: used for binding refreshes (sqx), the sqv counter, cross-sheet
	/// lookups through sru and Count, and the same-book check in CopyFrom.
	/// </summary>
	private RowCollection book;

	/// <summary>
	/// Worksheet whose side collections (filters, comments, validations, merges, columns, formulas)
	/// are kept in step as records are added and removed.
	/// </summary>
	private WorksheetRecord sheet;

	/// <summary>
	/// Runtime type selects behaviour: a SheetRenderer2 makes IsChartSheet true, a CapabilitySource
	/// makes IsWorksheet true, and only a WorksheetRecord lets ProcessShape update side
	/// collections.
	/// </summary>
	private object owner;

	/// <summary>
	/// Last id handed out by AppendShape. It is a ushort, so incrementing past 65535 wraps to 0,
	/// and the int setter truncates to 16 bits.
	/// </summary>
	private ushort shapeIdCounter;

	/// <summary>
	/// Tree that AppendShape registers new records with (nso). DrawingInfo and ShiftShapeIndex
	/// reach the picture entries through it.
	/// </summary>
	private EncoderOptions shapeTree;

	/// <summary>
	/// Optional list that stays null until ItemListLazy or the setter fills it. CopyFrom may make
	/// this list the same ArrayList object as the source's.
	/// </summary>
	private ArrayList items;

	/// <summary>
	/// Returns the list as is, which may be null; use ItemListLazy when a list is required.
	/// </summary>
	internal ArrayList ItemList()
	{
		return items;
	}

	/// <summary>
	/// Creates the list on first use, so callers never receive null from this method.
	/// </summary>
	internal ArrayList ItemListLazy()
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		return items;
	}

	internal void ItemList(ArrayList value)
	{
		items = value;
	}

	/// <summary>
	/// Passing -1 as id asks the drawing (apel) to supply the tree; any other id builds a new
	/// EncoderOptions for that id. The id counter starts at 0, so the first appended record gets id
	/// 1.
	/// </summary>
	internal CellList(RowCollection book, WorksheetRecord sheet, DrawingInfo drawing, object owner, int id)
	{
		this.owner = owner;
		this.book = book;
		this.sheet = sheet;
		if (id != -1)
		{
			shapeTree = new EncoderOptions(this, drawing, id);
		}
		else
		{
			shapeTree = drawing.apel(this, drawing);
		}
		shapeIdCounter = 0;
	}

	/// <summary>
	/// Maps a sheet code to the record kind that CreateSheetShape builds for it: WorkSheet gives 2,
	/// MacroSheet 3, Chart 4, and DialogSheet and every other code 30.
	/// </summary>
	internal static RecordKind3 GetRecordKind(BorderCode code)
	{
		switch (code)
		{
		case BorderCode.WorkSheet:
			return (RecordKind3)2;
		case BorderCode.DialogSheet:
			return (RecordKind3)30;
		case BorderCode.MacroSheet:
			return (RecordKind3)3;
		default:
			if (code == BorderCode.Chart)
			{
				return (RecordKind3)4;
			}
			return (RecordKind3)30;
		}
	}

	/// <summary>
	/// Walks every record and refreshes the binding its concrete type exposes. Kind 5 records carry
	/// a nested renderer, which gets the book's stb() value as its scale instead. Kinds not listed
	/// are left untouched.
	/// </summary>
	internal void RefreshShapes()
	{
		foreach (RecordBase shape in this)
		{
			switch (shape.fsn())
			{
			case (RecordKind3)2:
				RefreshBinding(((CellValue3)shape).fvb(), 0);
				break;
			case (RecordKind3)3:
				RefreshBinding(((ControlRecord)shape).fvb(), 0);
				break;
			case (RecordKind3)4:
				RefreshBinding(((ExpressionRecord)shape).fvb(), 0);
				break;
			case (RecordKind3)5:
			{
				SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
				renderer.SetScale(BookContext().stb());
				break;
			}
			case (RecordKind3)6:
				RefreshBinding(((DerivedRecord)shape).fva(), 0);
				break;
			case (RecordKind3)7:
				RefreshBinding(((BooleanRecord)shape).fva(), 0);
				break;
			case (RecordKind3)11:
				RefreshBinding(((FlagRecord2)shape).fvb(), 0);
				break;
			case (RecordKind3)12:
				RefreshBinding(((CommentSource)shape).fvb(), 0);
				break;
			case (RecordKind3)14:
				RefreshBinding(((LinkedElement)shape).fvb(), 0);
				break;
			case (RecordKind3)19:
				RefreshBinding(((ExtensionListRecord)shape).fvb(), 0);
				break;
			case (RecordKind3)30:
				RefreshBinding(((ColumnGroupRecord)shape).fvb(), 0);
				break;
			}
		}
	}

	/// <summary>
	/// A null binding is ignored. A binding with no vbx() is refreshed in place with vbo(index);
	/// otherwise its vbw() is passed to the book. After that, when vca() holds runs, vbz() is
	/// called and each run's non-null alhg() is also passed to the book.
	/// </summary>
	internal void RefreshBinding(BindingHandler binding, int index)
	{
		if (binding == null)
		{
			return;
		}
		if (binding.vbx() == null)
		{
			binding.vbo(index);
		}
		else
		{
			book.sqx(binding.vbw());
		}
		if (binding.vca() == null || binding.vca().Count == 0)
		{
			return;
		}
		binding.vbz();
		foreach (RichTextRun run in binding.vca())
		{
			if (run.alhg() != null)
			{
				book.sqx(run.alhg());
			}
		}
	}

	internal EncoderOptions ShapeTree()
	{
		return shapeTree;
	}

	internal DrawingInfo DrawingInfo()
	{
		return shapeTree.nsm();
	}

	/// <summary>
	/// Read-only typed access to the inner list; an index out of range throws from the underlying
	/// ArrayList.
	/// </summary>
	public RecordBase this[int index]
	{
		get
		{
			return (RecordBase)InnerList[index];
		}
	}

	/// <summary>
	/// Compares names with case ignored and returns the first match in list order, or null when
	/// nothing matches.
	/// </summary>
	public RecordBase FindShapeByName(string name)
	{
		for (int i = 0; i < Count; i++)
		{
			if (string.Compare(this[i].fqn(), name, true) == 0)
			{
				return this[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Copies the record into this list and anchors the copy at the given cell. Offsets are
	/// converted from the cell's size into CellRange2.fog or fof units: an offset of 32 in a column
	/// of size 64 becomes half of fog, plus 0.5 before truncation. A record for which fsb() is true
	/// is not copied, and the result is null.
	/// </summary>
	public RecordBase CopyShapeTo(RecordBase shape, int column, int columnOffset, int row, int rowOffset)
	{
		if (shape.fsb())
		{
			return null;
		}
		CopyContext context = new CopyContext(false, (spr1047)5);
		RecordBase copy = CopyShape(shape, null, context);
		// The copy's alignment is saved and set to 1 so the single-cell anchor fields can be
		// written, then restored after the anchor is set.
		Alignment alignment = copy.fsp();
		copy.fql((Alignment)1);
		int size = SheetHost().GetCellTable().afpc(column);
		columnOffset = (int)(columnOffset * CellRange2.fog / size + 0.5);
		size = SheetHost().GetCellTable().afpr(row);
		rowOffset = (int)(rowOffset * CellRange2.fof / size + 0.5);
		copy.frv().avok().foz(column);
		copy.frv().avok().fow(columnOffset);
		copy.frv().avok().fou(row);
		copy.frv().avok().fpd(rowOffset);
		// The end fields take the source's fti() and ftn() values directly, with no unit
		// conversion.
		copy.frv().avok().fpc(shape.fti());
		copy.frv().avok().fpf(shape.ftn());
		copy.fql(alignment);
		return copy;
	}

	/// <summary>
	/// Returns null when IsChartSheet() is true. Otherwise the new record is anchored, appended and
	/// then registered with the sheet's comment collection, which ProcessShape undoes on removal.
	/// </summary>
	public FlagRecord2 AddFlagRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		if (IsChartSheet())
		{
			return null;
		}
		FlagRecord2 record = new FlagRecord2(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		sheet.GetComments().vgk(record);
		return record;
	}

	/// <summary>
	/// Allowed on any owner, but registration with the sheet's filter collection happens only when
	/// IsChartSheet() is false.
	/// </summary>
	public DerivedRecord AddDerivedRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		DerivedRecord record = new DerivedRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		if (!IsChartSheet())
		{
			sheet.GetFilters().acey(record);
		}
		return record;
	}

	/// <summary>
	/// Returns null when IsChartSheet() is true; otherwise anchors and appends with no side
	/// registration.
	/// </summary>
	public ArrayRecord AddArrayRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		if (IsChartSheet())
		{
			return null;
		}
		ArrayRecord record = new ArrayRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	public MergeRecord AddMergeRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		if (IsChartSheet())
		{
			return null;
		}
		MergeRecord record = new MergeRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	/// <summary>
	/// No owner check and no side registration; the record is only anchored and appended.
	/// </summary>
	public CommentSource AddCommentSource(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		CommentSource record = new CommentSource(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	public CellFormula AddCellFormula(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		CellFormula record = new CellFormula(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	public ColumnRecord AddColumnRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		ColumnRecord record = new ColumnRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	/// <summary>
	/// The record is switched to alignment 1 before fql sets its anchor, and its binding is
	/// configured (wuh(8), a preset text, vbm(true)) before it joins the list.
	/// </summary>
	public ExtensionListRecord AddExtensionListRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		ExtensionListRecord record = new ExtensionListRecord(this);
		record.frv().avok().fou((Alignment)1);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		record.fva().vbw().wuh(8);
		record.fva().vbw().wua(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		record.fva().vbm(true);
		AppendShape(record);
		return record;
	}

	public BooleanRecord AddBooleanRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		BooleanRecord record = new BooleanRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	public LinkedElement AddLinkedElement(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		LinkedElement record = new LinkedElement(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	/// <summary>
	/// Works only when IsChartSheet() is true. The record is appended first and then placed with
	/// frp, whose argument order is left, top, width, height, unlike this method's parameter order.
	/// </summary>
	public LinkedElement AddLinkedElementAt(int top, int left, int height, int width)
	{
		if (!IsChartSheet())
		{
			return null;
		}
		LinkedElement record = new LinkedElement(this);
		AppendShape(record);
		record.frp(left, top, width, height);
		return record;
	}

	public DerivedRecord AddDerivedRecordAt(int top, int left, int height, int width)
	{
		if (!IsChartSheet())
		{
			return null;
		}
		DerivedRecord record = new DerivedRecord(this);
		AppendShape(record);
		record.frp(left, top, width, height);
		return record;
	}

	/// <summary>
	/// Chart-owner variant: the record is appended, placed with frp, and then given its six
	/// properties through a ShapeShadowSource in the order the parameters appear.
	/// </summary>
	public RecordBase AddColumnGroupAt(spr2827 style, string name, string text, int value, bool visible, bool locked, int top, int left, int height, int width)
	{
		if (!IsChartSheet())
		{
			return null;
		}
		ColumnGroupRecord record = new ColumnGroupRecord(this);
		AppendShape(record);
		record.frp(left, top, width, height);
		ShapeShadowSource source = new ShapeShadowSource(record);
		source.avmf(style);
		source.avmf(name);
		source.avmi(text);
		source.avmf(value);
		source.avmf(visible);
		source.avml(locked);
		return record;
	}

	/// <summary>
	/// Sheet variant: it sets fpp, anchors the record and applies its properties before
	/// AppendShape, so the record only joins the list once fully configured. No owner check is
	/// made.
	/// </summary>
	public RecordBase AddColumnGroup(spr2827 style, string name, string text, int value, bool visible, bool locked, int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		ColumnGroupRecord record = new ColumnGroupRecord(this);
		record.fpp = true;
		record.fql(row, rowOffset, column, columnOffset, width, height);
		ShapeShadowSource source = new ShapeShadowSource(record);
		source.avmf(style);
		source.avmf(name);
		source.avmi(text);
		source.avmf(value);
		source.avmf(visible);
		source.avml(locked);
		AppendShape(record);
		return record;
	}

	public CellValue3 AddCellValue(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		CellValue3 record = new CellValue3(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	public ControlRecord AddControlRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		ControlRecord record = new ControlRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	public ButtonRecord AddButtonRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		ButtonRecord record = new ButtonRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	/// <summary>
	/// Only kinds 1 and 8 are built; any other kind returns null with nothing appended. When
	/// picture bytes are given, the picture's ItemCount takes the tree's result for the stream, and
	/// useImageSize replaces height and width with the loaded entry's apfd and apfm.
	/// </summary>
	public RecordBase CreatePictureShape(RecordKind3 kind, int left, int top, int width, int height, byte[] data, bool useImageSize)
	{
		RecordBase shape = null;
		if (kind == (RecordKind3)1)
		{
			shape = new ButtonRecord(this);
			AppendShape(shape);
		}
		else if (kind == (RecordKind3)8)
		{
			PictureData picture = new PictureData(this);
			shape = picture;
			if (data == null)
			{
				AppendShape(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.ItemCount(AppendShape(picture, stream));
				stream.Close();
				SheetEntry2 entry = picture.LastEntry();
				if (useImageSize)
				{
					height = entry.apfd();
					width = entry.apfm();
				}
			}
			sheet.GetValidations().avmu(picture);
		}
		if (shape == null)
		{
			return shape;
		}
		// Alignment 0 is set before the raw coordinates are written. Height goes to fpc and width
		// to fpf.
		shape.frv().avok().fou((Alignment)0);
		shape.frv().avok().fow(left);
		shape.frv().avok().fpd(top);
		shape.frv().avok().fpc(height);
		shape.frv().avok().fpf(width);
		return shape;
	}

	/// <summary>
	/// Builds a record of the given kind, registering kinds 6, 8, 11 and 24 with the matching sheet
	/// collection, then anchors it between two cells. Each offset is converted from the cell's size
	/// into CellRange2.fog or fof units and clamped to that unit: an offset of 80 in a column of
	/// size 64 exceeds fog and is stored as fog. An unlisted kind returns null.
	/// </summary>
	internal RecordBase CreateAnchoredShape(RecordKind3 kind, Alignment alignment, int firstColumn, int firstColumnOffset, int firstRow, int firstRowOffset, int lastColumn, int lastColumnOffset, int lastRow, int lastRowOffset, byte[] data)
	{
		RecordBase shape = null;
		switch (kind)
		{
		case (RecordKind3)1:
			shape = new ButtonRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)2:
			shape = new CellValue3(this);
			AppendShape(shape);
			break;
		case (RecordKind3)3:
			shape = new ControlRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)4:
			shape = new ExpressionRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)6:
		{
			DerivedRecord derived = new DerivedRecord(this);
			shape = derived;
			AppendShape(shape);
			SheetHost().GetFilters().acey(derived);
			break;
		}
		case (RecordKind3)7:
			shape = new BooleanRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)8:
		{
			PictureData picture = new PictureData(this);
			shape = picture;
			if (data == null)
			{
				AppendShape(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.ItemCount(AppendShape(picture, stream));
				stream.Close();
			}
			sheet.GetValidations().avmu(picture);
			break;
		}
		case (RecordKind3)11:
		{
			FlagRecord2 flag = new FlagRecord2(this);
			shape = flag;
			AppendShape(shape);
			SheetHost().GetComments().vgk(flag);
			break;
		}
		case (RecordKind3)12:
			shape = new CommentSource(this);
			AppendShape(shape);
			break;
		case (RecordKind3)14:
			shape = new LinkedElement(this);
			AppendShape(shape);
			break;
		case (RecordKind3)16:
			shape = new ArrayRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)17:
			shape = new MergeRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)18:
			shape = new CellFormula(this);
			AppendShape(shape);
			break;
		case (RecordKind3)19:
			shape = new ExtensionListRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)20:
			shape = new ColumnRecord(this);
			AppendShape(shape);
			break;
		// Kind 24 always wraps data in a MemoryStream, so data must not be null here; MemoryStream
		// throws on a null buffer.
		case (RecordKind3)24:
		{
			CellValueRecord value = new CellValueRecord(this);
			shape = value;
			MemoryStream stream = new MemoryStream(data);
			value.aiwq(AppendShape(value, stream));
			stream.Close();
			sheet.GetMerges().andr(value);
			break;
		}
		case (RecordKind3)30:
			shape = new ColumnGroupRecord(this);
			AppendShape(shape);
			break;
		}
		if (shape == null)
		{
			return shape;
		}
		// Alignment 2 is forced while both anchor cells are written, and the requested alignment
		// is applied only at the end.
		shape.frv().avok().fou((Alignment)2);
		int size = SheetHost().GetCellTable().afpf(firstColumn);
		firstColumnOffset = (int)(firstColumnOffset * CellRange2.fog / size + 0.5);
		if (firstColumnOffset > CellRange2.fog)
		{
			firstColumnOffset = (int)CellRange2.fog;
		}
		size = SheetHost().GetCellTable().afpr(firstRow);
		firstRowOffset = (int)(firstRowOffset * CellRange2.fof / size + 0.5);
		if (firstRowOffset > CellRange2.fof)
		{
			firstRowOffset = (int)CellRange2.fof;
		}
		shape.frv().avok().fou(firstRow);
		shape.frv().avok().fpd(firstRowOffset);
		shape.frv().avok().foz(firstColumn);
		shape.frv().avok().fow(firstColumnOffset);
		size = SheetHost().GetCellTable().afpf(lastColumn);
		lastColumnOffset = (int)(lastColumnOffset * CellRange2.fog / size + 0.5);
		if (lastColumnOffset > CellRange2.fog)
		{
			lastColumnOffset = (int)CellRange2.fog;
		}
		size = SheetHost().GetCellTable().afpr(lastRow);
		lastRowOffset = (int)(lastRowOffset * CellRange2.fof / size + 0.5);
		if (lastRowOffset > CellRange2.fof)
		{
			lastRowOffset = (int)CellRange2.fof;
		}
		shape.frv().avok().fpb(lastRow);
		shape.frv().avok().fpc(lastRowOffset);
		shape.frv().avok().foy(lastColumn);
		shape.frv().avok().fpf(lastColumnOffset);
		shape.fql(alignment);
		return shape;
	}

	/// <summary>
	/// Unlike CreateAnchoredShape, no record built here is registered with the sheet's filter,
	/// comment, validation or merge collections, and kind 29 gets a plain RecordBase. Kind 24 needs
	/// non-null data. Coordinates are stored raw under alignment 2 before the requested alignment
	/// is applied; an unlisted kind returns null.
	/// </summary>
	public RecordBase CreateShapeFromData(RecordKind3 kind, Alignment alignment, int left, int top, int width, int height, byte[] data)
	{
		RecordBase shape = null;
		switch (kind)
		{
		case (RecordKind3)0:
		{
			CellContainer container = new CellContainer(this);
			shape = container;
			AppendShape(shape);
			break;
		}
		case (RecordKind3)1:
			shape = new ButtonRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)2:
			shape = new CellValue3(this);
			AppendShape(shape);
			break;
		case (RecordKind3)3:
			shape = new ControlRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)4:
			shape = new ExpressionRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)6:
			shape = new DerivedRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)7:
			shape = new BooleanRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)8:
		{
			PictureData picture = new PictureData(this);
			shape = picture;
			if (data == null)
			{
				AppendShape(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.ItemCount(AppendShape(picture, stream));
				stream.Close();
			}
			break;
		}
		case (RecordKind3)11:
			shape = new FlagRecord2(this);
			AppendShape(shape);
			break;
		case (RecordKind3)12:
			shape = new CommentSource(this);
			AppendShape(shape);
			break;
		case (RecordKind3)14:
			shape = new LinkedElement(this);
			AppendShape(shape);
			break;
		case (RecordKind3)16:
			shape = new ArrayRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)17:
			shape = new MergeRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)18:
			shape = new CellFormula(this);
			AppendShape(shape);
			break;
		case (RecordKind3)19:
			shape = new ExtensionListRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)20:
			shape = new ColumnRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)24:
		{
			CellValueRecord value = new CellValueRecord(this);
			shape = value;
			MemoryStream stream = new MemoryStream(data);
			value.aiwq(AppendShape(shape, stream));
			stream.Close();
			break;
		}
		case (RecordKind3)29:
			shape = new RecordBase(this, (RecordKind3)29, this);
			AppendShape(shape);
			break;
		}
		if (shape != null)
		{
			shape.frv().avok().fou((Alignment)2);
			shape.frv().avok().fpd(left);
			shape.frv().avok().fow(top);
			shape.frv().avok().fpc(width);
			shape.frv().avok().fpf(height);
			shape.fql(alignment);
		}
		return shape;
	}

	/// <summary>
	/// Same as CreateShapeFromData without any stream input: kind 8 is an empty picture and kind 24
	/// is not handled, so it returns null.
	/// </summary>
	public RecordBase CreateShapeWithBounds(RecordKind3 kind, Alignment alignment, int left, int top, int width, int height)
	{
		RecordBase shape = null;
		switch (kind)
		{
		case (RecordKind3)0:
		{
			CellContainer container = new CellContainer(this);
			shape = container;
			AppendShape(shape);
			break;
		}
		case (RecordKind3)1:
			shape = new ButtonRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)2:
			shape = new CellValue3(this);
			AppendShape(shape);
			break;
		case (RecordKind3)3:
			shape = new ControlRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)4:
			shape = new ExpressionRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)6:
			shape = new DerivedRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)7:
			shape = new BooleanRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)8:
			shape = new PictureData(this);
			AppendShape(shape);
			break;
		case (RecordKind3)11:
			shape = new FlagRecord2(this);
			AppendShape(shape);
			break;
		case (RecordKind3)12:
			shape = new CommentSource(this);
			AppendShape(shape);
			break;
		case (RecordKind3)14:
			shape = new LinkedElement(this);
			AppendShape(shape);
			break;
		case (RecordKind3)16:
			shape = new ArrayRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)17:
			shape = new MergeRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)18:
			shape = new CellFormula(this);
			AppendShape(shape);
			break;
		case (RecordKind3)19:
			shape = new ExtensionListRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)20:
			shape = new ColumnRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)29:
			shape = new RecordBase(this, (RecordKind3)29, this);
			AppendShape(shape);
			break;
		}
		if (shape != null)
		{
			shape.frv().avok().fou((Alignment)2);
			shape.frv().avok().fpd(left);
			shape.frv().avok().fow(top);
			shape.frv().avok().fpc(width);
			shape.frv().avok().fpf(height);
			shape.fql(alignment);
		}
		return shape;
	}

	public ExpressionRecord AddExpressionRecord(int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		ExpressionRecord record = new ExpressionRecord(this);
		record.fql(row, rowOffset, column, columnOffset, width, height);
		AppendShape(record);
		return record;
	}

	/// <summary>
	/// Delegates to the matching Add method, including the owner checks that may make them return
	/// null. Every kind not listed, including 0, 8, 24 and 29, falls to the default and yields a
	/// ColumnGroupRecord.
	/// </summary>
	public RecordBase CreateShapeOfKind(RecordKind3 kind, int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		switch (kind)
		{
		case (RecordKind3)1:
			return AddButtonRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)2:
			return AddCellValue(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)3:
			return AddControlRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)4:
			return AddExpressionRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)6:
			return AddDerivedRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)7:
			return AddBooleanRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)11:
			return AddFlagRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)12:
			return AddCommentSource(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)14:
			return AddLinkedElement(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)16:
			return AddArrayRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)17:
			return AddMergeRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)18:
			return AddCellFormula(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)19:
			return AddExtensionListRecord(row, rowOffset, column, columnOffset, width, height);
		case (RecordKind3)20:
			return AddColumnRecord(row, rowOffset, column, columnOffset, width, height);
		default:
		{
			ColumnGroupRecord record = new ColumnGroupRecord(this);
			record.fql(row, rowOffset, column, columnOffset, width, height);
			AppendShape(record);
			return record;
		}
		}
	}

	/// <summary>
	/// Picks the record type by sheet code, following the same mapping as GetRecordKind. Other
	/// codes build a ColumnGroupRecord that is told the code.
	/// </summary>
	public RecordBase CreateSheetShape(BorderCode code, int row, int rowOffset, int column, int columnOffset, int width, int height)
	{
		switch (code)
		{
		case BorderCode.WorkSheet:
			return AddCellValue(row, rowOffset, column, columnOffset, width, height);
		case BorderCode.MacroSheet:
			return AddControlRecord(row, rowOffset, column, columnOffset, width, height);
		default:
			if (code == BorderCode.Chart)
			{
				return AddExpressionRecord(row, rowOffset, column, columnOffset, width, height);
			}
			ColumnGroupRecord record = new ColumnGroupRecord(this, code);
			record.fql(row, rowOffset, column, columnOffset, width, height);
			AppendShape(record);
			return record;
		}
	}

	/// <summary>
	/// Same type choice as the overload above, but the record is anchored by its first and last
	/// cells with offsets before it is appended.
	/// </summary>
	internal RecordBase CreateSheetShape(BorderCode code, int row, int rowOffset, int column, int columnOffset, int lastRow, int lastRowOffset, int lastColumn, int lastColumnOffset)
	{
		RecordBase shape = null;
		switch (code)
		{
		case BorderCode.WorkSheet:
			shape = new CellValue3(this);
			break;
		case BorderCode.MacroSheet:
			shape = new ControlRecord(this);
			break;
		default:
			if (code == BorderCode.Chart)
			{
				shape = new ExpressionRecord(this);
			}
			else
			{
				shape = new ColumnGroupRecord(this, code);
			}
			break;
		}
		shape.fql(row, rowOffset, column, columnOffset, lastRow, lastRowOffset, lastColumn, lastColumnOffset);
		AppendShape(shape);
		return shape;
	}

	/// <summary>
	/// Same type choice again; the four values go to fql unchanged, and the record is appended
	/// afterwards.
	/// </summary>
	internal RecordBase CreateShapeAt(BorderCode code, int first, int second, int third, int fourth)
	{
		RecordBase shape = null;
		switch (code)
		{
		case BorderCode.WorkSheet:
			shape = new CellValue3(this);
			break;
		case BorderCode.MacroSheet:
			shape = new ControlRecord(this);
			break;
		default:
			if (code == BorderCode.Chart)
			{
				shape = new ExpressionRecord(this);
			}
			else
			{
				shape = new ColumnGroupRecord(this, code);
			}
			break;
		}
		shape.fql(first, second, third, fourth);
		AppendShape(shape);
		return shape;
	}

	/// <summary>
	/// Returns null unless IsChartSheet() is true. Otherwise the record is placed with frp before
	/// it is appended.
	/// </summary>
	public RecordBase CreateChartShape(BorderCode code, int top, int left, int height, int width)
	{
		RecordBase shape = null;
		if (!IsChartSheet())
		{
			return null;
		}
		switch (code)
		{
		case BorderCode.WorkSheet:
			shape = new CellValue3(this);
			break;
		case BorderCode.MacroSheet:
			shape = new ControlRecord(this);
			break;
		default:
			if (code == BorderCode.Chart)
			{
				shape = new ExpressionRecord(this);
				break;
			}
			shape = new ColumnGroupRecord(this, code);
			break;
		}
		shape.frp(left, top, width, height);
		AppendShape(shape);
		return shape;
	}

	/// <summary>
	/// Refused when IsChartSheet() is true. The cell rectangle is validated before any record is
	/// created, so a bad rectangle leaves the list unchanged.
	/// </summary>
	public PictureData AddPicture(int firstRow, int firstColumn, int lastRow, int lastColumn, Stream stream)
	{
		if (IsChartSheet())
		{
			return null;
		}
		SpreadsheetMetrics.ValidateRectangle(firstRow, firstColumn, lastRow, lastColumn);
		PictureData picture = new PictureData(this);
		picture.ItemCount(AppendShape(picture, stream));
		picture.fqi(firstRow, firstColumn, lastRow, lastColumn);
		sheet.GetValidations().avmu(picture);
		return picture;
	}

	/// <summary>
	/// Scales are percentages and must be positive. Example: an entry whose apfd is 300 at scaleX
	/// 50 gives (int)(150 + 0.5) = 150. The value computed from apfd and scaleX is passed as fql's
	/// last argument and the one from apfm and scaleY as the one before it.
	/// </summary>
	public PictureData AddScaledPicture(int row, int column, Stream stream, int scaleX, int scaleY)
	{
		if (scaleX <= 0 || scaleY <= 0)
		{
			throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		SpreadsheetMetrics.ValidateRowRange(row, column);
		PictureData picture = new PictureData(this);
		picture.ItemCount(AppendShape(picture, stream));
		SheetEntry2 entry = picture.LastEntry();
		int first = (int)(entry.apfd() * scaleX / 100f + 0.5);
		int second = (int)(entry.apfm() * scaleY / 100f + 0.5);
		picture.fql(row, 0, column, 0, second, first);
		sheet.GetValidations().avmu(picture);
		return picture;
	}

	/// <summary>
	/// No owner check. The picture is appended with no image data and only refers to the link; it
	/// is then anchored and registered with validations.
	/// </summary>
	public PictureData AddLinkedPicture(int row, int column, int width, int height, string link)
	{
		PictureData picture = new PictureData(this);
		AppendShape(picture);
		picture.SourceLink(link);
		picture.fql(row, 0, column, 0, width, height);
		sheet.GetValidations().avmu(picture);
		return picture;
	}

	public CellValueRecord AddLinkedValue(int row, int column, int width, int height, string link)
	{
		CellValueRecord record = new CellValueRecord(this);
		AppendShape(record);
		record.aiws(link);
		record.fql(row, 0, column, 0, width, height);
		sheet.GetMerges().andr(record);
		return record;
	}

	/// <summary>
	/// Chart owners only. The scaled image size is converted into 0..4000 units of the renderer
	/// view (fti for width, ftn for height), then clamped so the picture ends at 4000. Example:
	/// left 3000 with a converted width of 1500 becomes width 1000.
	/// </summary>
	public PictureData AddChartPicture(int top, int left, Stream stream, int scaleX, int scaleY)
	{
		if (!IsChartSheet())
		{
			return null;
		}
		if (scaleX <= 0 || scaleY <= 0)
		{
			throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		PictureData picture = new PictureData(this);
		picture.ItemCount(AppendShape(picture, stream));
		SheetEntry2 entry = picture.LastEntry();
		int width = (int)(entry.apfd() * scaleX / 100f + 0.5);
		int height = (int)(entry.apfm() * scaleY / 100f + 0.5);
		SheetRenderer2 renderer = (SheetRenderer2)owner;
		width = (int)(width * 4000f / renderer.ViewState().fti() + 0.5);
		height = (int)(height * 4000f / renderer.ViewState().ftn() + 0.5);
		if (width + left > 4000)
		{
			width = 4000 - left;
		}
		if (height + top > 4000)
		{
			height = 4000 - top;
		}
		picture.frp(left, top, width, height);
		return picture;
	}

	/// <summary>
	/// Refused when IsChartSheet() is true. Image data is optional: without it the record is not
	/// anchored. The book's sqv counter is incremented on every call and the new value is stored on
	/// the record, which is then registered with the sheet's merge collection.
	/// </summary>
	public CellValueRecord AddCellValueRecord(int row, int rowOffset, int column, int columnOffset, int width, int height, byte[] data)
	{
		if (IsChartSheet())
		{
			return null;
		}
		SpreadsheetMetrics.ValidateRowRange(row, column);
		CellValueRecord record = new CellValueRecord(this);
		if (data != null)
		{
			MemoryStream stream = new MemoryStream(data);
			record.aiwq(AppendShape(record, stream));
			record.frv().avok().fou((Alignment)1);
			record.fql(row, 0, column, 0, width, height);
			stream.Close();
		}
		RowCollection context = BookContext();
		context.sqt(context.sqv() + 1);
		record.aiwt(BookContext().sqv());
		sheet.GetMerges().andr(record);
		return record;
	}

	internal int ShapeIdCounter()
	{
		return shapeIdCounter;
	}

	internal void ShapeIdCounter(int value)
	{
		shapeIdCounter = (ushort)value;
	}

	/// <summary>
	/// Group-flagged records (fsb) and kind 25 records are ignored. Anything else goes to
	/// ProcessShape, which removes it from the list and its side collections.
	/// </summary>
	public void ApplyShape(RecordBase shape)
	{
		if (shape.fsb())
		{
			return;
		}
		if (shape.fsn() == (RecordKind3)25)
		{
			return;
		}
		ProcessShape(shape);
	}

	/// <summary>
	/// Copies row data from the source sheet's column and formula collections. Copying a list onto
	/// itself at the same row does nothing.
	/// </summary>
	internal void CopyCellDataFrom(CellList source, int sourceRow, int targetRow, int count)
	{
		new CopyContext(false);
		if (sourceRow == targetRow && source == this)
		{
			return;
		}
		SheetHost().GetColumns().nun(source.SheetHost().GetColumns(), sourceRow, targetRow, count);
		SheetHost().GetFormulas().aljh(source.SheetHost().GetFormulas(), sourceRow, targetRow, count);
	}

	/// <summary>
	/// Copies records whose rows fall within the count rows starting at sourceRow and shifts the
	/// copies by targetRow - sourceRow. Zero-size records, group-flagged ones and alignment 0 ones
	/// are skipped. Kind 25 records are instead copied as cell entries at the shifted row.
	/// </summary>
	internal void CopyShapesInRows(CellList source, int sourceRow, int targetRow, int count)
	{
		CopyContext context = new CopyContext(false);
		if (sourceRow == targetRow && source == this)
		{
			return;
		}
		int first = sourceRow;
		int last = sourceRow + count - 1;
		int offset = targetRow - sourceRow;
		int total = source.Count;
		for (int i = 0; i < total; i++)
		{
			RecordBase shape = source[i];
			if (shape.fti() < double.Epsilon || shape.ftn() < double.Epsilon || shape.fsb())
			{
				continue;
			}
			if (shape.fsn() == (RecordKind3)25)
			{
				CellFormat format = (CellFormat)shape;
				CellEntry3 entry = format.akwu();
				if (entry.syf() < sourceRow || entry.syf() >= sourceRow + count)
				{
					continue;
				}
				int index = SheetHost().GetColumns().nup(targetRow + entry.syf() - sourceRow, entry.syg());
				CellEntry3 target = SheetHost().GetColumns().nun(index);
				target.sxz(entry);
				target.sye().fsj(format.fti());
				target.sye().fto(format.ftn());
				continue;
			}
			if (shape.fsp() == (Alignment)0)
			{
				continue;
			}
			int top = shape.fsq();
			int bottom = shape.fsy();
			// An offset equal to fog on the first row, or 0 on the last row, means that row is not
			// really covered, so the effective range is narrowed by one.
			int startRow = (shape.fsr() == CellRange2.fog) ? (top + 1) : top;
			int endRow = (shape.fta() == 0) ? (bottom - 1) : bottom;
			// A record may start or end one row outside the window and still be copied: with first
			// = 10, a start of 9 is kept and a start of 8 is skipped.
			if (startRow < first && first - startRow != 1)
			{
				continue;
			}
			if (endRow > last && endRow - last != 1)
			{
				continue;
			}
			// The copy is added to this list by CopyShape and then moved; alignment 1 moves only
			// the start row, alignment 2 moves both anchor rows.
			RecordBase copy = CopyShape(shape, null, context);
			Alignment alignment = copy.fsp();
			if (alignment == (Alignment)1)
			{
				copy.frv().avok().foz(top + offset);
			}
			else if (alignment == (Alignment)2)
			{
				copy.frv().avok().foz(top + offset);
				copy.frv().avok().foy(bottom + offset);
			}
		}
	}

	/// <summary>
	/// Copies records lying wholly inside range to the matching place in target. Each source record
	/// is switched to alignment 2 to read both anchors, and to alignment 1 while it is copied. Its
	/// original alignment is restored on the copy and, in every case, on the source.
	/// </summary>
	internal void CopyRangeFrom(CellList source, CellRange4 range, CellRange4 target, CopyContext context)
	{
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			RecordBase shape = source[i];
			if (shape.fsb() || shape.fsn() == (RecordKind3)25)
			{
				continue;
			}
			Alignment alignment = shape.fsp();
			shape.fql((Alignment)2);
			int firstColumn = (shape.fsv() == CellRange2.fof) ? (shape.fst() + 1) : shape.fst();
			int lastColumn = (shape.fte() == 0) ? (shape.ftc() - 1) : shape.ftc();
			int firstRow = (shape.fsr() == CellRange2.fog) ? (shape.fsq() + 1) : shape.fsq();
			int lastRow = (shape.fta() == 0) ? (shape.fsy() - 1) : shape.fsy();
			int rowOffset = target.adcy - range.adcy;
			int columnOffset = target.adda - range.adda;
			// Containment uses the edge-adjusted first and last cells, so a record that only
			// touches a range boundary with a zero or full offset still counts as inside.
			if (firstColumn >= range.adda && lastColumn <= range.LastColumn && firstRow >= range.adcy && lastRow <= range.LastRow)
			{
				shape.fql((Alignment)1);
				RecordBase copy = CopyShape(shape, null, context);
				CellRange2 rowBounds = copy.frv().avok();
				rowBounds.foz(rowBounds.fpa() + rowOffset);
				CellRange2 columnBounds = copy.frv().avok();
				columnBounds.fou(columnBounds.fpc() + columnOffset);
				copy.fql(alignment);
			}
			shape.fql(alignment);
		}
	}

	/// <summary>
	/// Copies every record except group-flagged ones and kind 29. When both lists share a book and
	/// owner type and this list started empty, it also takes the source's items list and rebuilds
	/// each kind 29 record whose fill is set and not amgx.
	/// </summary>
	internal void CopyFrom(CellList source, CopyContext context)
	{
		int initialCount = Count;
		foreach (RecordBase shape in source)
		{
			if (!shape.fsb() && shape.fsn() != (RecordKind3)29)
			{
				CopyShape(shape, null, context);
			}
		}
		if (book != source.book || IsChartSheet() != source.IsChartSheet() || initialCount != 0)
		{
			return;
		}
		// Plain reference assignment, so both lists now share one ArrayList; a change through
		// either list shows in the other.
		items = source.items;
		foreach (RecordBase shape in source)
		{
			if (shape.fsn() != (RecordKind3)29 || shape.fph == null || shape.fph.amgx)
			{
				continue;
			}
			// CreateShapeOfKind has no case for kind 29, so that path produces a
			// ColumnGroupRecord, while CreateShapeWithBounds produces a plain kind 29 RecordBase.
			RecordBase created = shape.fry() ? CreateShapeWithBounds((RecordKind3)29, (Alignment)1, 0, 0, 0, 0) : CreateShapeOfKind((RecordKind3)29, 0, 0, 0, 0, 0, 0);
			created.fph = new ShapeFill2();
			created.fph.amgs = shape.fph.amgs;
			created.fph.amgu = shape.fph.amgu;
			created.fph.amgv = shape.fph.amgv;
		}
	}

	/// <summary>
	/// Builds a new record of the source's kind, lets the type-specific method copy the source's
	/// state, appends it, and registers picture, filter, comment, merge, renderer and cell-entry
	/// kinds with the sheet the book returns for this sheet's GetItemCount(). When container is
	/// given, the copy is also added to it. Groups copy their children recursively with the new
	/// group as container.
	/// </summary>
	internal RecordBase CopyShape(RecordBase source, CellContainer container, CopyContext context)
	{
		RecordBase copy = null;
		switch (source.fsn())
		{
		case (RecordKind3)0:
		{
			CellContainer sourceGroup = (CellContainer)source;
			CellContainer group = new CellContainer(this);
			copy = group;
			group.akwo(sourceGroup, context);
			AppendShape(group);
			RecordBase[] children = sourceGroup.akwr();
			// A source group with no children still gets the no-argument akwo() call on the new
			// group.
			if (children == null || children.Length == 0)
			{
				group.akwo();
			}
			else
			{
				foreach (RecordBase child in children)
				{
					CopyShape(child, group, context);
				}
			}
			break;
		}
		case (RecordKind3)1:
		{
			ButtonRecord button = new ButtonRecord(this);
			copy = button;
			button.pyg((ButtonRecord)source, context);
			AppendShape(button);
			break;
		}
		case (RecordKind3)2:
		{
			CellValue3 value = new CellValue3(this);
			copy = value;
			value.pxg((CellValue3)source, context);
			AppendShape(value);
			break;
		}
		case (RecordKind3)3:
		{
			ControlRecord control = new ControlRecord(this);
			copy = control;
			control.azdk((ControlRecord)source, context);
			AppendShape(control);
			break;
		}
		case (RecordKind3)4:
		{
			ExpressionRecord expression = new ExpressionRecord(this);
			copy = expression;
			expression.jlj((ExpressionRecord)source, context);
			AppendShape(expression);
			break;
		}
		case (RecordKind3)5:
		{
			SheetRenderer2 renderer = new SheetRenderer2(sheet);
			renderer.ViewState().Merge((OwnerNode)source, context);
			copy = renderer.ViewState();
			AppendShape(renderer.ViewState());
			if (!IsChartSheet())
			{
				book.sru(sheet.GetItemCount()).GetFormulas().alji(renderer);
			}
			break;
		}
		case (RecordKind3)6:
		{
			DerivedRecord derived = new DerivedRecord(this);
			copy = derived;
			derived.ForwardToBase((DerivedRecord)source, context);
			AppendShape(derived);
			if (!IsChartSheet())
			{
				book.sru(sheet.GetItemCount()).GetFilters().acey(derived);
			}
			break;
		}
		case (RecordKind3)7:
		{
			BooleanRecord boolean = new BooleanRecord(this);
			copy = boolean;
			boolean.llx((BooleanRecord)source, context);
			AppendShape(boolean);
			break;
		}
		case (RecordKind3)8:
		{
			PictureData picture = new PictureData(this);
			copy = picture;
			picture.CopyFrom((PictureData)source, context);
			AppendShape(picture);
			if (!IsChartSheet())
			{
				book.sru(sheet.GetItemCount()).GetValidations().avmu(picture);
			}
			break;
		}
		case (RecordKind3)9:
		{
			SecondaryRecord secondary = new SecondaryRecord(this);
			copy = secondary;
			secondary.fql((RecordBase)source, context);
			AppendShape(secondary);
			break;
		}
		case (RecordKind3)11:
		{
			FlagRecord2 flag = new FlagRecord2(this);
			copy = flag;
			flag.pyr((FlagRecord2)source, context);
			AppendShape(flag);
			book.sru(sheet.GetItemCount()).GetComments().vgk(flag);
			break;
		}
		case (RecordKind3)12:
		{
			CommentSource comment = new CommentSource(this);
			copy = comment;
			comment.andn((CommentSource)source, context);
			AppendShape(comment);
			break;
		}
		case (RecordKind3)14:
		{
			LinkedElement linked = new LinkedElement(this);
			copy = linked;
			linked.SyncWith((LinkedElement)source, context);
			AppendShape(linked);
			break;
		}
		case (RecordKind3)16:
		{
			ArrayRecord array = new ArrayRecord(this);
			copy = array;
			array.yzf((ArrayRecord)source, context);
			AppendShape(array);
			break;
		}
		case (RecordKind3)17:
		{
			MergeRecord merge = new MergeRecord(this);
			copy = merge;
			merge.CopyFrom((MergeRecord)source, context);
			AppendShape(merge);
			break;
		}
		case (RecordKind3)18:
		{
			CellFormula formula = new CellFormula(this);
			copy = formula;
			formula.CopyFrom((CellFormula)source, context);
			AppendShape(formula);
			break;
		}
		case (RecordKind3)19:
		{
			ExtensionListRecord extension = new ExtensionListRecord(this);
			copy = extension;
			extension.acip((ExtensionListRecord)source, context);
			AppendShape(extension);
			break;
		}
		case (RecordKind3)20:
		{
			ColumnRecord column = new ColumnRecord(this);
			copy = column;
			column.aciz((ColumnRecord)source, context);
			AppendShape(column);
			break;
		}
		case (RecordKind3)24:
		{
			CellValueRecord value = new CellValueRecord(this);
			copy = value;
			value.aiwn((CellValueRecord)source, context);
			AppendShape(value);
			if (!IsChartSheet())
			{
				book.sru(sheet.GetItemCount()).GetMerges().andr(value);
			}
			break;
		}
		case (RecordKind3)25:
		{
			CellEntry3 entry = ((CellFormat)source).akwu();
			CellEntry3 target = new CellEntry3(SheetHost().GetColumns(), (ushort)entry.syf(), (byte)entry.syg());
			target.sye().akwv((CellFormat)source, context);
			copy = target.sye();
			AppendShape(target.sye());
			if (!IsChartSheet())
			{
				book.sru(sheet.GetItemCount()).GetColumns().nuo(target);
			}
			break;
		}
		case (RecordKind3)30:
		{
			ColumnGroupRecord group = new ColumnGroupRecord(this);
			copy = group;
			group.azdy((ColumnGroupRecord)source, context);
			AppendShape(group);
			break;
		}
		default:
			copy = new RecordBase(this, source.fsn(), this);
			copy.fql(source, context);
			AppendShape(copy);
			break;
		}
		// Copying across books without abdj drops the copy's vfh records. With abdj set, the copy
		// takes the source's id, and the counter is raised to that id so later appends do not hand
		// out the same id again.
		if (BookContext() != source.frt() && copy.frw() != null && !context.abdj)
		{
			copy.frw().vfh = null;
		}
		if (BookContext() != source.frt() && context.abdj && source.frs() != copy.frs())
		{
			copy.fql(source.frs());
			if (shapeIdCounter < copy.frs())
			{
				shapeIdCounter = (ushort)copy.frs();
			}
		}
		if (container != null)
		{
			container.akwo(copy);
		}
		return copy;
	}

	/// <summary>
	/// Returns null when IsWorksheet() is true. Throws when any record belongs to another list, is
	/// itself a group, or has frw().vft() set. The group box is the union of each record's
	/// rectangle [x, y, width, height]; each record is then stored relative to the box in 1/4000
	/// units. Example: box x 100, width 200, record x 150, width 50 gives 1000 and 1000.
	/// </summary>
	public CellContainer GroupShapes(RecordBase[] shapes)
	{
		if (IsWorksheet())
		{
			return null;
		}
		CellContainer group = new CellContainer(this);
		AppendShape(group);
		int[][] bounds = new int[shapes.Length][];
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		for (int i = 0; i < shapes.Length; i++)
		{
			// This check runs inside the loop after the group has been appended, so records
			// checked earlier are already marked by angf(true) when a later one throws.
			if (shapes[i].frr() != this || shapes[i].frx() || shapes[i].frw().vft())
			{
				throw new FormulaException((ErrorCode3)10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			}
			shapes[i].frv().avol().angf(true);
			int first = 0;
			int second = 0;
			int[] rect = new int[4];
			if (!IsChartSheet())
			{
				switch (shapes[i].fsp())
				{
				case (Alignment)0:
					rect[0] = shapes[i].frv().avok().fpd();
					rect[1] = shapes[i].frv().avok().fpb();
					rect[2] = shapes[i].frv().avok().fpg();
					rect[3] = shapes[i].frv().avok().fou();
					break;
				case (Alignment)1:
					first = shapes[i].frv().avok().fpc();
					second = shapes[i].frv().avok().fpd();
					rect[0] = shapes[i].ftr(0, 0, first, second);
					first = shapes[i].frv().avok().fpa();
					second = shapes[i].frv().avok().fpb();
					rect[1] = shapes[i].frk(0, 0, first, second);
					rect[2] = shapes[i].frv().avok().fpg();
					rect[3] = shapes[i].frv().avok().fou();
					break;
				case (Alignment)2:
				{
					int column = shapes[i].frv().avok().fpc();
					int columnOffset = shapes[i].frv().avok().fpd();
					rect[0] = shapes[i].ftr(0, 0, column, columnOffset);
					first = shapes[i].frv().avok().fpf();
					second = shapes[i].frv().avok().fpg();
					rect[2] = shapes[i].ftr(column, columnOffset, first, second);
					column = shapes[i].frv().avok().fpa();
					columnOffset = shapes[i].frv().avok().fpb();
					rect[1] = shapes[i].frk(0, 0, column, columnOffset);
					first = shapes[i].frv().avok().fpe();
					second = shapes[i].frv().avok().fou();
					rect[3] = shapes[i].frk(column, columnOffset, first, second);
					break;
				}
				}
			}
			else
			{
				// The chart branch reads the first record's alignment for every record. Alignment
				// 1 sizes are converted into 0..4000 units of the owning renderer's view.
				switch (shapes[0].fsp())
				{
				case (Alignment)1:
				{
					rect[0] = shapes[i].frv().avok().fpd();
					rect[1] = shapes[i].frv().avok().fpb();
					SheetRenderer2 renderer = (SheetRenderer2)shapes[i].frr().Owner();
					rect[2] = (int)(shapes[i].frv().avok().fpg() * 4000f / renderer.ViewState().fti() + 0.5);
					rect[3] = (int)(shapes[i].frv().avok().fou() * 4000f / renderer.ViewState().ftn() + 0.5);
					break;
				}
				case (Alignment)2:
					rect[0] = shapes[i].frv().avok().fpd();
					rect[1] = shapes[i].frv().avok().fpb();
					rect[2] = shapes[i].frv().avok().fpg();
					rect[3] = shapes[i].frv().avok().fou();
					break;
				}
			}
			bounds[i] = rect;
			if (i == 0)
			{
				left = rect[0];
				top = rect[1];
				right = rect[2] + rect[0];
				bottom = rect[3] + rect[1];
				continue;
			}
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
		int width = right - left;
		int height = bottom - top;
		group.frv().avok().fpd(left);
		group.frv().avok().fow(top);
		group.frv().avok().fpc(width);
		group.frv().avok().fpf(height);
		// The group keeps its own box in akwm; AddShapesToGroup and AttachShapesToGroup scale new
		// children against this box.
		group.akwm().acez = left;
		group.akwm().acfb = top;
		group.akwm().acfa = width;
		group.akwm().acfc = height;
		group.frv().avok().fou((Alignment)0);
		if (!IsChartSheet())
		{
			group.fql((Alignment)2);
		}
		for (int i = 0; i < shapes.Length; i++)
		{
			int[] rect = bounds[i];
			shapes[i].frv().avok().fpd((int)((rect[0] - left) * 4000f / width + 0.5));
			shapes[i].frv().avok().fow((int)((rect[1] - top) * 4000f / height + 0.5));
			shapes[i].frv().avok().fpc((int)(rect[2] * 4000f / width + 0.5));
			shapes[i].frv().avok().fpf((int)(rect[3] * 4000f / height + 0.5));
			group.akwo(shapes[i]);
		}
		return group;
	}

	/// <summary>
	/// Adds records to an existing group, scaling each one's offset from the group box origin and
	/// its size into 1/4000 of the stored width and height. Example: box x 0, width 400, record x
	/// 100 gives 1000.
	/// </summary>
	internal void AddShapesToGroup(CellContainer group, RecordBase[] shapes)
	{
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].frv().avol().angf(true);
		}
		int left = group.akwm().acez;
		int top = group.akwm().acfb;
		int width = group.akwm().acfa;
		int height = group.akwm().acfc;
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].frv().avok().fpd((int)((shapes[i].frv().avok().fpd() - left) * 4000f / width + 0.5));
			shapes[i].frv().avok().fow((int)((shapes[i].frv().avok().fpb() - top) * 4000f / height + 0.5));
			shapes[i].frv().avok().fpc((int)(shapes[i].frv().avok().fpg() * 4000f / width + 0.5));
			shapes[i].frv().avok().fpf((int)(shapes[i].frv().avok().fou() * 4000f / height + 0.5));
			group.akwo(shapes[i]);
		}
	}

	/// <summary>
	/// Like AddShapesToGroup but with no subtraction of the box origin, so positions must already
	/// be relative to the group.
	/// </summary>
	internal void AttachShapesToGroup(CellContainer group, RecordBase[] shapes)
	{
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].frv().avol().angf(true);
		}
		int width = group.akwm().acfa;
		int height = group.akwm().acfc;
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].frv().avok().fpd((int)(shapes[i].frv().avok().fpd() * 4000f / width + 0.5));
			shapes[i].frv().avok().fow((int)(shapes[i].frv().avok().fpb() * 4000f / height + 0.5));
			shapes[i].frv().avok().fpc((int)(shapes[i].frv().avok().fpg() * 4000f / width + 0.5));
			shapes[i].frv().avok().fpf((int)(shapes[i].frv().avok().fou() * 4000f / height + 0.5));
			group.akwo(shapes[i]);
		}
	}

	/// <summary>
	/// Only a record for which frx() is true and fsb() is false is ungrouped. Each child's 1/4000
	/// coordinates are turned back into the group's space; for example width 200, child x 1000,
	/// group x 100 gives 150. On sheets the child's positions are walked through fql and fqi, which
	/// return [cell, offset] pairs, starting from the group's anchor cell.
	/// </summary>
	public void UngroupShapes(CellContainer group)
	{
		if (!group.frx() || group.fsb())
		{
			return;
		}
		RecordBase[] children = group.akwr();
		if (IsChartSheet())
		{
			group.fql((Alignment)2);
			int left = group.frv().avok().fpd();
			int top = group.frv().avok().fpb();
			int width = group.frv().avok().fpg();
			int height = group.frv().avok().fou();
			for (int i = 0; i < children.Length; i++)
			{
				RecordBase child = children[i];
				child.fpo = group.fpo;
				child.frv().avol().angf(false);
				child.frv().avok().fou((Alignment)2);
				child.frv().avok().fpd((int)(width * child.frv().avok().fpd() / 4000f + 0.5 + left));
				child.frv().avok().fow((int)(height * child.frv().avok().fpb() / 4000f + 0.5 + top));
				int value = (int)(width * child.frv().avok().fpg() / 4000f + 0.5 + child.frv().avok().fpd());
				child.frv().avok().fpc(value);
				value = (int)(height * child.frv().avok().fou() / 4000f + 0.5 + child.frv().avok().fpb());
				child.frv().avok().fpf(value);
			}
		}
		else
		{
			group.fql((Alignment)1);
			int column = group.frv().avok().fpc();
			int columnOffset = group.frv().avok().fpd();
			int row = group.frv().avok().fpa();
			int rowOffset = group.frv().avok().fpb();
			int width = group.frv().avok().fpg();
			int height = group.frv().avok().fou();
			for (int i = 0; i < children.Length; i++)
			{
				RecordBase child = children[i];
				child.frv().avol().angf(false);
				child.fpo = group.fpo;
				child.frv().avok().fou((Alignment)2);
				int size = (int)(width * child.frv().avok().fpd() / 4000f + 0.5);
				int[] start = child.fql(column, columnOffset, size);
				child.frv().avok().fou(start[0]);
				child.frv().avok().fpd(start[1]);
				size = (int)(height * child.frv().avok().fpb() / 4000f + 0.5);
				int[] top = child.fqi(row, rowOffset, size);
				child.frv().avok().foz(top[0]);
				child.frv().avok().fow(top[1]);
				size = (int)(width * child.frv().avok().fpg() / 4000f + 0.5);
				start = child.fql(start[0], start[1], size);
				child.frv().avok().fpb(start[0]);
				child.frv().avok().fpc(start[1]);
				size = (int)(height * child.frv().avok().fou() / 4000f + 0.5);
				top = child.fqi(top[0], top[1], size);
				child.frv().avok().foy(top[0]);
				child.frv().avok().fpf(top[1]);
			}
		}
		// akws runs before ProcessShape; otherwise ProcessShape would recurse into and remove any
		// children akwr still returns.
		group.akws();
		ProcessShape(group);
	}

	public void AddShape(int index)
	{
		ProcessShape(this[index]);
	}

	public void AddShape(RecordBase shape)
	{
		ApplyShape(shape);
	}

	/// <summary>
	/// Calls fuz on each record but does not remove records from this list.
	/// </summary>
	public void RemoveAllShapes()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].fuz();
		}
	}

	internal void RemoveShape(int index)
	{
		ProcessShape(this[index]);
	}

	/// <summary>
	/// Removes only the list entry, with no tree or side-collection updates; use ProcessShape for a
	/// full removal.
	/// </summary>
	internal void RemoveShapeAt(int index)
	{
		InnerList.RemoveAt(index);
	}

	/// <summary>
	/// An index at or past Count appends instead of inserting.
	/// </summary>
	internal void InsertShape(int index, RecordBase shape)
	{
		if (index >= Count)
		{
			InnerList.Add(shape);
		}
		else
		{
			InnerList.Insert(index, shape);
		}
	}

	/// <summary>
	/// List-only removal; removing a record not in the list does nothing.
	/// </summary>
	internal void RemoveShape(RecordBase shape)
	{
		InnerList.Remove(shape);
	}

	/// <summary>
	/// Only the first record with the id is processed. The loop must stop right after, because
	/// ProcessShape changes the list and continuing the enumeration would throw.
	/// </summary>
	internal void RemoveShapesById(int id)
	{
		foreach (RecordBase shape in this)
		{
			if (shape.frs() == id)
			{
				ProcessShape(shape);
				break;
			}
		}
	}

	/// <summary>
	/// Positive count inserts rows at row and negative count deletes -count rows starting there.
	/// After the column and formula collections are updated, formula bytes held by records are
	/// rewritten and then anchors are moved. Example delete: row 12, count -3 covers rows 12 to 14;
	/// a record spanning rows 10 to 20 ends at 17.
	/// </summary>
	internal void ShiftRows(int row, int count, WorksheetRecord target, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (SheetHost().GetColumns().Count != 0)
		{
			SheetHost().GetColumns().nuq(row, count);
		}
		if (SheetHost().GetFormulas().Count != 0)
		{
			SheetHost().GetFormulas().alji(row, count, target, flag);
		}
		foreach (RecordBase shape in this)
		{
			if (shape.fux() != null)
			{
				byte[] data = shape.fux();
				CellRecordWriter.ansj(target, flag, row, count, 0, 0, 0, data.Length - 1, data);
			}
			switch (shape.fsn())
			{
			case (RecordKind3)18:
			{
				CellFormula formula = (CellFormula)shape;
				if (formula.Data() != null)
				{
					byte[] data = formula.Data();
					CellRecordWriter.ansj(target, flag, row, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			case (RecordKind3)20:
			{
				ColumnRecord column = (ColumnRecord)shape;
				if (column.acja() != null)
				{
					byte[] data = column.acja();
					CellRecordWriter.ansj(target, flag, row, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			}
			if (shape.fsb())
			{
				continue;
			}
			Alignment alignment = shape.fsp();
			if (alignment == (Alignment)1)
			{
				int top = shape.fsq();
				shape.fsr();
				if (row > top)
				{
					continue;
				}
				// A single-cell record starting inside the deleted block is moved to row with a
				// zero offset (fss(0)); one below the block moves up by the full count.
				if (count >= 0 || row - count <= top)
				{
					top += count;
				}
				else
				{
					shape.fss(0);
					top = row;
				}
				// Moving past row 1048575 throws.
				if (top > 1048575)
				{
					throw new FormulaException((ErrorCode3)13, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				}
				shape.fra(top);
			}
			else if (alignment == (Alignment)2)
			{
				int top = shape.fsq();
				shape.fsr();
				int bottom = shape.fsy();
				int bottomOffset = shape.fta();
				if (count > 0)
				{
					if (row > top)
					{
						// A bottom offset of 0 means the record ends at the top edge of bottom, so
						// its last covered row is bottom - 1 until the bottom is written back.
						if (bottomOffset == 0)
						{
							bottom--;
						}
						if (row > bottom)
						{
							continue;
						}
						bottom += count;
						if (bottomOffset == 0)
						{
							bottom++;
						}
						shape.frv().avok().foy(bottom);
					}
					else
					{
						top += count;
						bottom += count;
						if (top > 1048575 || bottom > 1048575)
						{
							throw new FormulaException((ErrorCode3)13, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
						}
						shape.frv().avok().foz(top);
						shape.frv().avok().foy(bottom);
					}
				}
				else
				{
					// removedEnd is the last deleted row: row - count - 1.
					int lastRow = (bottomOffset == 0) ? (bottom - 1) : bottom;
					int removedEnd = row - count - 1;
					if (row >= top)
					{
						if (row > lastRow)
						{
							continue;
						}
						// When the deletion reaches the last covered row, the bottom is pinned to
						// the first deleted row with a zero offset.
						if (removedEnd >= lastRow)
						{
							shape.frv().avok().foy(row);
							shape.frv().avok().fpf(0);
						}
						else
						{
							shape.frv().avok().foy(bottom + count);
						}
					}
					else if (removedEnd < top)
					{
						top += count;
						bottom += count;
						shape.frv().avok().foz(top);
						shape.frv().avok().foy(bottom);
					}
					else if (removedEnd >= lastRow)
					{
						shape.frv().avok().foz(row);
						shape.frv().avok().fow(0);
						shape.frv().avok().foy(row);
						shape.frv().avok().fpf(0);
					}
					else
					{
						top = row;
						shape.frv().avok().fow(0);
						bottom += count;
						shape.frv().avok().foz(top);
						shape.frv().avok().foy(bottom);
					}
				}
			}
		}
	}

	/// <summary>
	/// Column counterpart of ShiftRows, following the same insert and delete cases. The limit is
	/// 16383, and formula bytes go through CellRecordWriter.ansh.
	/// </summary>
	internal void ShiftColumns(int column, int count, WorksheetRecord target, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (SheetHost().GetColumns().Count != 0)
		{
			SheetHost().GetColumns().nun(column, count);
		}
		if (SheetHost().GetFormulas().Count != 0)
		{
			SheetHost().GetFormulas().aljh(column, count, target, flag);
		}
		foreach (RecordBase shape in this)
		{
			if (shape.fux() != null)
			{
				byte[] data = shape.fux();
				CellRecordWriter.ansh(target, flag, column, count, 0, 0, 0, data.Length - 1, data);
			}
			switch (shape.fsn())
			{
			case (RecordKind3)18:
			{
				CellFormula formula = (CellFormula)shape;
				if (formula.Data() != null)
				{
					byte[] data = formula.Data();
					CellRecordWriter.ansh(target, flag, column, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			case (RecordKind3)20:
			{
				ColumnRecord record = (ColumnRecord)shape;
				if (record.acja() != null)
				{
					byte[] data = record.acja();
					CellRecordWriter.ansh(target, flag, column, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			}
			if (shape.fsb())
			{
				continue;
			}
			Alignment alignment = shape.fsp();
			if (alignment == (Alignment)1)
			{
				int left = shape.fst();
				shape.fsv();
				if (column > left)
				{
					continue;
				}
				if (count >= 0 || column - count <= left)
				{
					left += count;
				}
				else
				{
					shape.fsw(0);
					left = column;
				}
				if (left > 16383)
				{
					throw new FormulaException((ErrorCode3)10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
				shape.fsu(left);
			}
			else if (alignment == (Alignment)2)
			{
				int left = shape.fst();
				shape.fsv();
				int right = shape.ftc();
				int rightOffset = shape.fte();
				if (count > 0)
				{
					if (column > left)
					{
						if (rightOffset == 0)
						{
							right--;
						}
						if (column > right)
						{
							continue;
						}
						right += count;
						if (rightOffset == 0)
						{
							right++;
						}
						shape.frv().avok().fpb(right);
					}
					else
					{
						left += count;
						right += count;
						if (left > 16383 || right > 16383)
						{
							throw new FormulaException((ErrorCode3)10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
						}
						shape.frv().avok().fou(left);
						shape.frv().avok().fpb(right);
					}
				}
				else
				{
					int lastColumn = (rightOffset == 0) ? (right - 1) : right;
					int removedEnd = column - count - 1;
					if (column >= left)
					{
						if (column > lastColumn)
						{
							continue;
						}
						if (removedEnd >= lastColumn)
						{
							shape.frv().avok().fpb(column);
							shape.frv().avok().fpc(0);
						}
						else
						{
							shape.frv().avok().fpb(right + count);
						}
					}
					else if (removedEnd < left)
					{
						left += count;
						right += count;
						shape.frv().avok().fou(left);
						shape.frv().avok().fpb(right);
					}
					else if (removedEnd >= lastColumn)
					{
						shape.frv().avok().fou(column);
						shape.frv().avok().fpd(0);
						shape.frv().avok().fpb(column);
						shape.frv().avok().fpc(0);
					}
					else
					{
						left = column;
						shape.frv().avok().fpd(0);
						right += count;
						shape.frv().avok().fou(left);
						shape.frv().avok().fpb(right);
					}
				}
			}
		}
	}

	/// <summary>
	/// After the column and formula collections are updated, criteria 1 and 4 return before formula
	/// bytes or anchors are touched. Criteria 0 and 3 rewrite the formula bytes and then move
	/// anchors; any other criteria rewrites the bytes only.
	/// </summary>
	internal void ShiftCells(CellRange4 range, int count, Criteria3 criteria, WorksheetRecord target, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (SheetHost().GetColumns().Count != 0)
		{
			SheetHost().GetColumns().nup(range, count, criteria);
		}
		if (SheetHost().GetFormulas().Count != 0)
		{
			SheetHost().GetFormulas().aljh(range, count, criteria, target, flag);
		}
		if (criteria == (Criteria3)1 || criteria == (Criteria3)4)
		{
			return;
		}
		foreach (RecordBase shape in this)
		{
			if (shape.fux() != null)
			{
				byte[] data = shape.fux();
				CellRecordWriter.ansh(range, count, criteria, target, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
			}
			switch (shape.fsn())
			{
			case (RecordKind3)18:
			{
				CellFormula formula = (CellFormula)shape;
				if (formula.Data() != null)
				{
					byte[] data = formula.Data();
					CellRecordWriter.ansh(range, count, criteria, target, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
				}
				break;
			}
			case (RecordKind3)20:
			{
				ColumnRecord column = (ColumnRecord)shape;
				if (column.acja() != null)
				{
					byte[] data = column.acja();
					CellRecordWriter.ansh(range, count, criteria, target, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
				}
				break;
			}
			}
		}
		switch (criteria)
		{
		case (Criteria3)0:
			ShiftShapesDown(range, count);
			break;
		case (Criteria3)3:
			ShiftShapesRight(range, count);
			break;
		}
	}

	/// <summary>
	/// Only records whose rows lie within the range rows are moved. A single-cell record at or
	/// right of the range start moves its column by count. A two-cell record starting at or right
	/// of the range start moves its start anchor; one starting left of it has its end anchor
	/// extended.
	/// </summary>
	private void ShiftShapesRight(CellRange4 range, int count)
	{
		foreach (RecordBase shape in this)
		{
			if (shape.fsb())
			{
				continue;
			}
			Alignment alignment = shape.fsp();
			if (alignment == (Alignment)1)
			{
				int column = shape.fst();
				int row = shape.fsq();
				int lastRow = shape.fsy();
				if (column < range.adda || range.adcy > row || range.LastRow < lastRow)
				{
					continue;
				}
				shape.frv().avok().fou(column + count);
			}
			else if (alignment == (Alignment)2)
			{
				int column = shape.fst();
				int row = shape.fsq();
				int lastRow = shape.fsy();
				if (range.adcy > row || range.LastRow < lastRow)
				{
					continue;
				}
				if (column < range.adda)
				{
					if (column > range.LastColumn)
					{
						continue;
					}
					CellRange2 bounds = shape.frv().avok();
					bounds.fpb(bounds.fpf() + count);
				}
				else
				{
					CellRange2 bounds = shape.frv().avok();
					bounds.fou(bounds.fpc() + count);
				}
			}
		}
	}

	/// <summary>
	/// Row counterpart of ShiftShapesRight: the record's columns must lie within the range columns.
	/// Single-cell records at or above the range's first row move. For two-cell records, the end
	/// anchor is extended when the record starts above the range's first row, and the start anchor
	/// is moved otherwise.
	/// </summary>
	private void ShiftShapesDown(CellRange4 range, int count)
	{
		foreach (RecordBase shape in this)
		{
			if (shape.fsb())
			{
				continue;
			}
			Alignment alignment = shape.fsp();
			if (alignment == (Alignment)1)
			{
				int column = shape.fst();
				int lastColumn = shape.ftc();
				int row = shape.fsq();
				if (range.adda > column || range.LastColumn < lastColumn || row > range.adcy)
				{
					continue;
				}
				shape.fra(row + count);
			}
			else if (alignment == (Alignment)2)
			{
				int column = shape.fst();
				int lastColumn = shape.ftc();
				int row = shape.fsq();
				if (range.adda > column || range.LastColumn < lastColumn)
				{
					continue;
				}
				if (row < range.adcy)
				{
					if (row > range.LastRow)
					{
						continue;
					}
					CellRange2 bounds = shape.frv().avok();
					bounds.foy(bounds.fpe() + count);
				}
				else
				{
					CellRange2 bounds = shape.frv().avok();
					bounds.foz(bounds.fpa() + count);
				}
			}
		}
	}

	/// <summary>
	/// Full removal: children of a group are removed first, recursively, then the record leaves the
	/// list. Only when the owner is a WorksheetRecord is the record also detached from the
	/// collection that matches its kind: for kind 8 the tree's picture entry is released through
	/// ShiftShapeIndex, and for kind 20 the tree's count is lowered by one. The theme is then told
	/// when one is set.
	/// </summary>
	internal void ProcessShape(RecordBase shape)
	{
		if (shape.frx())
		{
			RecordBase[] children = ((CellContainer)shape).akwr();
			if (children != null && children.Length != 0)
			{
				foreach (RecordBase child in children)
				{
					ProcessShape(child);
				}
			}
		}
		InnerList.Remove(shape);
		if (!(owner is WorksheetRecord))
		{
			return;
		}
		switch (shape.fsn())
		{
		case (RecordKind3)5:
			sheet.GetFormulas().aljh(((OwnerNode)shape).InnerOwner());
			break;
		case (RecordKind3)6:
			sheet.GetFilters().acex((DerivedRecord)shape);
			break;
		case (RecordKind3)8:
			sheet.GetValidations().avmt((PictureData)shape);
			ShiftShapeIndex(((PictureData)shape).ItemCount());
			break;
		case (RecordKind3)11:
			sheet.GetComments().vgj((FlagRecord2)shape);
			break;
		case (RecordKind3)20:
		{
			spr2561 tree = ShapeTree().nso();
			tree.vfy(tree.vga() - 1);
			break;
		}
		case (RecordKind3)24:
			sheet.GetMerges().andq((CellValueRecord)shape);
			break;
		case (RecordKind3)25:
			sheet.GetColumns().nun(((CellFormat)shape).akwu());
			break;
		}
		WorksheetRecord host = (WorksheetRecord)owner;
		if (host.Theme != null)
		{
			host.Theme.axfw(shape);
		}
	}

	/// <summary>
	/// Picture entries are numbered from 1 and 0 means none, so index 0 returns. An entry still
	/// referenced by any worksheet's GetSorter() collection only has apfl called on it. Otherwise
	/// it is removed at index - 1 and every higher reference is renumbered down by one.
	/// </summary>
	internal void ShiftShapeIndex(int index)
	{
		if (index == 0)
		{
			return;
		}
		if (HasShapeWithId(index))
		{
			shapeTree.nsm().apen().angl(index - 1).apfl();
			return;
		}
		shapeTree.nsm().apen().RemoveAt(index - 1);
		ShiftShapeIndexDown(index);
	}

	/// <summary>
	/// Checks every worksheet in the book, skipping those whose PeekSorter() is null or whose
	/// collection is empty.
	/// </summary>
	internal bool HasShapeWithId(int index)
	{
		for (int i = 0; i < BookContext().Count; i++)
		{
			WorksheetRecord worksheet = BookContext().sru(i);
			if (worksheet.PeekSorter() != null && worksheet.GetSorter().Count > 0 && worksheet.GetSorter().ReferencesIndex(index))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads the value under key 16644 from kind 8 and kind 24 records, with 0 meaning unset, and
	/// searches nested lists held by kind 5 records recursively.
	/// </summary>
	internal bool ReferencesIndex(int index)
	{
		for (int i = 0; i < Count; i++)
		{
			RecordKind3 kind = this[i].fsn();
			if (kind == (RecordKind3)5)
			{
				CellList nested = ((OwnerNode)this[i]).InnerOwner().RowRangeField();
				if (nested != null && nested.ReferencesIndex(index))
				{
					return true;
				}
			}
			else if (kind == (RecordKind3)8 || kind == (RecordKind3)24)
			{
				int value = this[i].frv().avof().azdo((ushort)16644, 0);
				if (value != 0 && value == index)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Renumbers references in every worksheet of the book that has a non-empty GetSorter()
	/// collection.
	/// </summary>
	internal void ShiftShapeIndexDown(int index)
	{
		for (int i = 0; i < BookContext().Count; i++)
		{
			WorksheetRecord worksheet = BookContext().sru(i);
			if (worksheet.PeekSorter() != null && worksheet.GetSorter().Count > 0)
			{
				worksheet.GetSorter().ShiftShapeIndexUp(index);
			}
		}
	}

	/// <summary>
	/// Values above index drop by one, so after entry 3 is removed a reference to 5 becomes 4.
	/// Values at or below index, and 0, stay as they are; nested kind 5 lists are handled
	/// recursively.
	/// </summary>
	internal void ShiftShapeIndexUp(int index)
	{
		for (int i = 0; i < Count; i++)
		{
			RecordKind3 kind = this[i].fsn();
			if (kind == (RecordKind3)5)
			{
				CellList nested = ((OwnerNode)this[i]).InnerOwner().RowRangeField();
				if (nested != null)
				{
					nested.ShiftShapeIndexUp(index);
				}
			}
			else if (kind == (RecordKind3)8 || kind == (RecordKind3)24)
			{
				int value = this[i].frv().avof().azdo((ushort)16644, 0);
				if (value != 0 && value > index)
				{
					this[i].frv().avof().azdp((ushort)16644, (CellValueType)0, value - 1);
				}
			}
		}
	}

	/// <summary>
	/// A record whose id is already set is added to the list without being registered again, and
	/// the method returns 0. Otherwise the result is what the tree's nso returns for the stream,
	/// which callers store as the picture's ItemCount.
	/// </summary>
	internal int AppendShape(RecordBase shape, Stream stream)
	{
		int result = 0;
		if (shape.frs() == 0)
		{
			shapeIdCounter++;
			shape.fql(shapeIdCounter);
			result = shapeTree.nso(shape, stream);
		}
		InnerList.Add(shape);
		return result;
	}

	/// <summary>
	/// Same id rule as the stream overload; registering goes through nso without a stream.
	/// </summary>
	internal void AppendShape(RecordBase shape)
	{
		if (shape.frs() == 0)
		{
			shapeIdCounter++;
			shape.fql(shapeIdCounter);
			shapeTree.nso(shape);
		}
		InnerList.Add(shape);
	}

	/// <summary>
	/// Adds to the list only: no id is assigned, nothing is registered and the stream is not read.
	/// </summary>
	internal void AppendShapeRaw(RecordBase shape, Stream stream)
	{
		InnerList.Add(shape);
	}

	internal bool IsChartSheet()
	{
		return owner is SheetRenderer2;
	}

	internal bool IsWorksheet()
	{
		return owner is CapabilitySource;
	}

	internal object Owner()
	{
		return owner;
	}

	internal ArrayList GetShapesOfKind(RecordKind3 kind)
	{
		return new ArrayList();
	}

	internal RowCollection BookContext()
	{
		return book;
	}

	/// <summary>
	/// Remaps stored keys through table: first the sheet's formulas, then each record's fux bytes,
	/// then the type 4 and type 9 byte records in frw().vfh. For type 4, the ushort at offset 4 is
	/// a length and the stored key at 6 + length is one-based. Example: length 3 and stored 5 mean
	/// key 4; if table[4] is 7, 8 is written back.
	/// </summary>
	internal void LoadFromTable(Hashtable table)
	{
		if (sheet.GetFormulas().Count > 0)
		{
			sheet.GetFormulas().aljh(table);
		}
		foreach (RecordBase shape in this)
		{
			if (shape.fux() != null)
			{
				CellRecordWriter.ansh(shape.fux(), 0, shape.fux().Length - 1, table, book);
			}
			// Records whose frw().vfh is null or empty are skipped after their fux bytes are
			// remapped.
			if (shape.frw().vfh == null || shape.frw().vfh.Count == 0)
			{
				continue;
			}
			foreach (byte[] record in shape.frw().vfh)
			{
				byte type = record[0];
				if (type == 4)
				{
					int length = BitConverter.ToUInt16(record, 4);
					int key = BitConverter.ToUInt16(record, 6 + length) - 1;
					if (table[key] != null)
					{
						int value = (int)table[key] + 1;
						Array.Copy(BitConverter.GetBytes((ushort)value), 0, record, 6 + length, 2);
					}
				}
				else if (type == 9)
				{
					int length = BitConverter.ToUInt16(record, 4);
					// A zero ushort at offset 4 skips the record. Otherwise the ushort at offset 6
					// gives the length of the data that starts at offset 12.
					if (length != 0)
					{
						length = BitConverter.ToUInt16(record, 6);
						CellRecordWriter.ansh(record, 12, 12 + length, table, book);
					}
				}
			}
		}
	}

	internal WorksheetRecord SheetHost()
	{
		return sheet;
	}

	/// <summary>
	/// Reports whether any record of kind 19 is present; it takes no kind argument.
	/// </summary>
	internal bool HasShapeOfKind()
	{
		foreach (RecordBase shape in this)
		{
			if (shape.fsn() == (RecordKind3)19)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For each record, a non-empty fpi is passed to its frw() first. Kind 5 records only have
	/// ApplyColumnFormats run on their renderer. Every other record has its fux bytes replaced by
	/// SegmentCodec.EncodeBlock output, and kinds 18 and 20 also re-encode their second byte array.
	/// </summary>
	internal void ResolveShapeText()
	{
		for (int i = 0; i < Count; i++)
		{
			RecordBase shape = this[i];
			if (shape.fpi != null && shape.fpi != "" && shape.frw() != null)
			{
				shape.frw().vfp(book, sheet, shape.fpi);
			}
			RecordKind3 kind = shape.fsn();
			if (kind == (RecordKind3)5)
			{
				SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
				renderer.ApplyColumnFormats();
				continue;
			}
			byte[] data;
			switch (kind)
			{
			case (RecordKind3)18:
			{
				data = shape.fux();
				if (data != null)
				{
					shape.ftr(SegmentCodec.EncodeBlock(data, 0));
				}
				CellFormula formula = (CellFormula)shape;
				data = formula.Data();
				if (data != null)
				{
					formula.Data(SegmentCodec.EncodeBlock(data, 0));
				}
				break;
			}
			case (RecordKind3)20:
			{
				data = shape.fux();
				if (data != null)
				{
					shape.ftr(SegmentCodec.EncodeBlock(data, 0));
				}
				ColumnRecord column = (ColumnRecord)shape;
				data = column.acja();
				if (data != null)
				{
					column.aciz(SegmentCodec.EncodeBlock(data, 0));
				}
				break;
			}
			default:
				data = shape.fux();
				if (data != null)
				{
					shape.ftr(SegmentCodec.EncodeBlock(data, 0));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Counterpart of ResolveShapeText: fqx runs on each record and kind 5 renderers get
	/// ApplyRowFormats. The same byte arrays are replaced with Compressor.qrb output.
	/// </summary>
	internal void ResolveShapeTextLinks()
	{
		for (int i = 0; i < Count; i++)
		{
			RecordBase shape = this[i];
			shape.fqx();
			RecordKind3 kind = shape.fsn();
			if (kind == (RecordKind3)5)
			{
				SheetRenderer2 renderer = ((OwnerNode)shape).InnerOwner();
				renderer.ApplyRowFormats();
				continue;
			}
			byte[] data;
			switch (kind)
			{
			case (RecordKind3)18:
			{
				data = shape.fux();
				if (data != null)
				{
					shape.ftr(Compressor.qrb(data, 0, 0, 0, false));
				}
				CellFormula formula = (CellFormula)shape;
				data = formula.Data();
				if (data != null)
				{
					formula.Data(Compressor.qrb(data, 0, 0, 0, false));
				}
				break;
			}
			case (RecordKind3)20:
			{
				data = shape.fux();
				if (data != null)
				{
					shape.ftr(Compressor.qrb(data, 0, 0, 0, false));
				}
				ColumnRecord column = (ColumnRecord)shape;
				data = column.acja();
				if (data != null)
				{
					column.aciz(Compressor.qrb(data, 0, 0, 0, false));
				}
				break;
			}
			default:
				data = shape.fux();
				if (data != null)
				{
					shape.ftr(Compressor.qrb(data, 0, 0, 0, false));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Appends a record of the given kind with default placement. Kinds 6 and 11 are also
	/// registered with filters and comments. Any unlisted kind becomes a plain RecordBase whose
	/// third constructor argument is null, while the other creation methods pass this.
	/// </summary>
	internal RecordBase CreateShape(RecordKind3 kind)
	{
		RecordBase shape = null;
		switch (kind)
		{
		case (RecordKind3)0:
			shape = new CellContainer(this);
			AppendShape(shape);
			break;
		case (RecordKind3)1:
			shape = new ButtonRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)2:
			shape = new CellValue3(this);
			AppendShape(shape);
			break;
		case (RecordKind3)3:
			shape = new ControlRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)4:
			shape = new ExpressionRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)6:
		{
			DerivedRecord derived = new DerivedRecord(this);
			shape = derived;
			AppendShape(shape);
			SheetHost().GetFilters().acey(derived);
			break;
		}
		case (RecordKind3)7:
			shape = new BooleanRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)11:
		{
			FlagRecord2 flag = new FlagRecord2(this);
			shape = flag;
			AppendShape(shape);
			SheetHost().GetComments().vgk(flag);
			break;
		}
		case (RecordKind3)12:
			shape = new CommentSource(this);
			AppendShape(shape);
			break;
		case (RecordKind3)14:
			shape = new LinkedElement(this);
			AppendShape(shape);
			break;
		case (RecordKind3)16:
			shape = new ArrayRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)17:
			shape = new MergeRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)18:
			shape = new CellFormula(this);
			AppendShape(shape);
			break;
		case (RecordKind3)19:
			shape = new ExtensionListRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)20:
			shape = new ColumnRecord(this);
			AppendShape(shape);
			break;
		case (RecordKind3)30:
			shape = new ColumnGroupRecord(this);
			AppendShape(shape);
			break;
		default:
			shape = new RecordBase(this, kind, null);
			AppendShape(shape);
			break;
		}
		return shape;
	}
}
