/*
 * Holds the ordered drawing records of one owner (a sheet or a chart) and creates, copies, groups,
 * moves and deletes them. Most creation paths end in Add. Add gives a record the next id from
 * lastShapeId when its id is 0, registers it through the group link, and appends it to the inner
 * list. Many creators also register the record in a per-sheet list (forms, connectors, pictures,
 * text boxes, comments, charts), and RemoveShape undoes that registration and releases picture
 * images. Offsets and sizes are rescaled against ShapeTransform.abwx/abww or a 4000-unit space,
 * and row, column and range edits also rewrite each record's attached formula bytes. The owner's
 * runtime type selects the behaviour: a ChartHost owner makes IsChart true, and only a CellFormat3
 * owner gets the sheet-side cleanup on removal.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio
{
	internal class ShapeCollection : CollectionBase
	{
		/// <summary>
		/// Workbook-wide context; Copy compares it with the source record's context to detect
		/// copies between workbooks, and the image helpers walk every sheet through it.
		/// </summary>
		private WorkbookContext context;

		/// <summary>
		/// Sheet whose row and column sizes drive offset conversion and whose per-kind lists
		/// receive forms, connectors, pictures, text boxes and charts.
		/// </summary>
		private CellFormat3 sheet;

		/// <summary>
		/// Stored as object; IsChart and IsCellFormat test its type, RemoveShape casts it to
		/// CellFormat3 and AddChartPicture casts it to ChartHost.
		/// </summary>
		private object owner;

		/// <summary>
		/// Last id handed out by Add, kept as ushort so the LastShapeId setter truncates: setting
		/// 65537 stores 1. Copy can raise it when it keeps a source id.
		/// </summary>
		private ushort lastShapeId;

		/// <summary>
		/// Link set once in the constructor; Add registers new records through it, and the image
		/// list used by ReleaseImage is reached through link.abwj().
		/// </summary>
		private GroupLink link;

		/// <summary>
		/// Created lazily by ExtraItems; CopyFrom may make this field refer to the same list as the
		/// source collection, so later changes show up in both.
		/// </summary>
		private ArrayList extraItems;

		/// <summary>
		/// Returns the raw field, which stays null until ExtraItems is read or set, unlike the
		/// property getter that creates the list.
		/// </summary>
		internal ArrayList GetExtraItems()
		{
			return extraItems;
		}

		internal ArrayList ExtraItems
		{
			get
			{
				if (extraItems == null)
				{
					extraItems = new ArrayList();
				}
				return extraItems;
			}
			set
			{
				extraItems = value;
			}
		}

		/// <summary>
		/// A linkIndex of -1 asks the drawing group (ogg) to supply the link; any other value
		/// builds a GroupLink bound to that index. lastShapeId starts at 0, so the first record
		/// given an id by Add gets 1.
		/// </summary>
		internal ShapeCollection(WorkbookContext context, CellFormat3 sheet, DrawingGroup2 drawingGroup, object owner, int linkIndex)
		{
			this.owner = owner;
			this.context = context;
			this.sheet = sheet;
			if (linkIndex == -1)
			{
				link = drawingGroup.ogg(this, drawingGroup);
			}
			else
			{
				link = new GroupLink(this, drawingGroup, linkIndex);
			}
			lastShapeId = 0;
		}

		/// <summary>
		/// Only Oval, Polygon and Button have their own element kind; every other ShapeKind3 maps
		/// to EmbeddedObject, just as the ShapeKind3 AddShape overloads build an ObjectShape for
		/// them.
		/// </summary>
		internal static ElementKind ToElementKind(ShapeKind3 kind)
		{
			return kind switch
			{
				ShapeKind3.Oval => ElementKind.Oval, 
				ShapeKind3.Polygon => ElementKind.Polygon, 
				ShapeKind3.Button => ElementKind.Button, 
				_ => ElementKind.EmbeddedObject, 
			};
		}

		/// <summary>
		/// Walks every record and hands the text source of its concrete type to RegisterTextSource
		/// with index 0. Chart records instead receive context.hri() through jqq, and kinds without
		/// a case are skipped. Each cast relies on the record's kind agreeing with its class.
		/// </summary>
		internal void RegisterTextSources()
		{
			foreach (BiffRecord shape in this)
			{
				switch (shape.flm())
				{
				case ElementKind.Oval:
					RegisterTextSource(((OvalShape)shape).foa(), 0);
					break;
				case ElementKind.Polygon:
					RegisterTextSource(((PolygonShape)shape).foa(), 0);
					break;
				case ElementKind.Button:
					RegisterTextSource(((ButtonShape)shape).foa(), 0);
					break;
				case ElementKind.Chart:
				{
					ChartHost chart = ((ControlShape)shape).afvc();
					chart.jqq(Context.hri());
					break;
				}
				case ElementKind.Form:
					RegisterTextSource(((FormShape)shape).fnz(), 0);
					break;
				case ElementKind.Label:
					RegisterTextSource(((LabelShape)shape).fnz(), 0);
					break;
				case ElementKind.Connector:
					RegisterTextSource(((ConnectorShape)shape).foa(), 0);
					break;
				case ElementKind.ComboBox:
					RegisterTextSource(((ComboBoxShape)shape).foa(), 0);
					break;
				case ElementKind.CheckBox:
					RegisterTextSource(((CheckBoxShape)shape).foa(), 0);
					break;
				case ElementKind.Text:
					RegisterTextSource(((TextShape)shape).foa(), 0);
					break;
				case ElementKind.EmbeddedObject:
					RegisterTextSource(((ObjectShape)shape).foa(), 0);
					break;
				}
			}
		}

		/// <summary>
		/// A null source is ignored. When axyw() is null the source gets index through axyq;
		/// otherwise its axym() value is registered with the context. If the item list from axza()
		/// is missing or empty the method stops there. Otherwise axyz() runs once, and each item's
		/// non-null avha() is registered too.
		/// </summary>
		internal void RegisterTextSource(ShapeSource source, int index)
		{
			if (source == null)
			{
				return;
			}
			if (source.axyw() == null)
			{
				source.axyq(index);
			}
			else
			{
				context.hro(source.axym());
			}
			if (source.axza() == null || source.axza().Count == 0)
			{
				return;
			}
			source.axyz();
			foreach (ShapeItem item in source.axza())
			{
				if (item.avha() != null)
				{
					context.hro(item.avha());
				}
			}
		}

		internal GroupLink Link
		{
			get
			{
				return link;
			}
		}

		internal DrawingGroup2 DrawingGroup
		{
			get
			{
				return link.abwj();
			}
		}

		/// <summary>
		/// Position lookup on the inner list; an index outside 0..Count-1 throws
		/// ArgumentOutOfRangeException as ArrayList does.
		/// </summary>
		public BiffRecord this[int index]
		{
			get
			{
				return (BiffRecord)InnerList[index];
			}
		}

		/// <summary>
		/// Linear scan comparing fjl() with name, ignoring case. The first match in list order
		/// wins, and null is returned when none matches.
		/// </summary>
		public BiffRecord this[string name]
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (string.Compare(this[i].fjl(), name, true) == 0)
					{
						return this[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Records with flc() true are not copied and give null. The copy is appended to this
		/// collection by Copy, then its anchor mode is forced to OneCell while the cell and offsets
		/// are written, and the original mode is restored at the end. Offsets become fractions of
		/// the cell size: rowOffset 5 in a row whose size is 20 stores a quarter of
		/// ShapeTransform.abwx, rounded half up. Width and height are taken from the source.
		/// </summary>
		public BiffRecord AddCopy(BiffRecord source, int row, int rowOffset, int column, int columnOffset)
		{
			if (source.flc())
			{
				return null;
			}
			ShapeOptions options = new ShapeOptions(false, ShapeFlags.All);
			BiffRecord copy = Copy(source, null, options);
			CellFlag flag = copy.flo();
			copy.fjj(CellFlag.OneCell);
			int size = Sheet.fez().xli(row);
			rowOffset = (int)(rowOffset * ShapeTransform.abwx / size + 0.5);
			size = Sheet.fez().xki(column);
			columnOffset = (int)(columnOffset * ShapeTransform.abww / size + 0.5);
			copy.fkw().ofi().abxq(row);
			copy.fkw().ofi().abxk(rowOffset);
			copy.fkw().ofi().abxt(column);
			copy.fkw().ofi().abxv(columnOffset);
			copy.fkw().ofi().abxm(source.fmh());
			copy.fkw().ofi().abxw(source.fmm());
			copy.fjj(flag);
			return copy;
		}

		/// <summary>
		/// Chart owners get null here. On sheets the connector is also entered in the sheet's
		/// connector list (fge) after Add has given it an id.
		/// </summary>
		public ConnectorShape AddConnector(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			if (IsChart)
			{
				return null;
			}
			ConnectorShape shape = new ConnectorShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			sheet.fge().autq(shape);
			return shape;
		}

		/// <summary>
		/// Works for both owner types, but only sheet owners register the form in the sheet's fgd
		/// list.
		/// </summary>
		public FormShape AddForm(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			FormShape shape = new FormShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			if (!IsChart)
			{
				sheet.fgd().axzg(shape);
			}
			return shape;
		}

		/// <summary>
		/// Rectangles are refused on chart owners, which get null.
		/// </summary>
		public RectangleShape AddRectangle(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			if (IsChart)
			{
				return null;
			}
			RectangleShape shape = new RectangleShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Freeforms are refused on chart owners, which get null.
		/// </summary>
		public FreeformShape AddFreeform(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			if (IsChart)
			{
				return null;
			}
			FreeformShape shape = new FreeformShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Cell-anchored creator with no owner check: fjj places the record and Add then appends
		/// it, giving it an id if it has none.
		/// </summary>
		public ComboBoxShape AddComboBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			ComboBoxShape shape = new ComboBoxShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		public SmartArtShape AddSmartArt(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			SmartArtShape shape = new SmartArtShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		public OleObjectShape AddOleObject(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			OleObjectShape shape = new OleObjectShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// The anchor mode is set to OneCell before fjj positions the text. Its text source then
		/// gets aahy(8), a string from FilePassRecord.b, and axyo(true) before the record is added.
		/// </summary>
		public TextShape AddText(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			TextShape shape = new TextShape(this);
			shape.fkw().ofi().abxk(CellFlag.OneCell);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			shape.fnz().axym().aahy(8);
			shape.fnz().axym().aahn(FilePassRecord.b("", 7));
			shape.fnz().axyo(true);
			Add(shape);
			return shape;
		}

		public LabelShape AddLabel(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			LabelShape shape = new LabelShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		public CheckBoxShape AddCheckBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			CheckBoxShape shape = new CheckBoxShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Chart-only overload; sheet owners get null. Note that fkq takes left, top, width,
		/// height, so the parameters are reordered from this method's top, left, height, width.
		/// </summary>
		public CheckBoxShape AddCheckBox(int top, int left, int height, int width)
		{
			if (!IsChart)
			{
				return null;
			}
			CheckBoxShape shape = new CheckBoxShape(this);
			Add(shape);
			shape.fkq(left, top, width, height);
			return shape;
		}

		/// <summary>
		/// Chart-only form creator with the same reordering into fkq; unlike the cell-anchored
		/// AddForm it registers nothing with the sheet.
		/// </summary>
		public FormShape AddForm(int top, int left, int height, int width)
		{
			if (!IsChart)
			{
				return null;
			}
			FormShape shape = new FormShape(this);
			Add(shape);
			shape.fkq(left, top, width, height);
			return shape;
		}

		/// <summary>
		/// Chart-only. The record is added and placed first, then spr3602 writes data, name, label,
		/// index, icon flag and link flag in that order, the same order as the cell-anchored
		/// overload.
		/// </summary>
		public BiffRecord AddObject(spr915 data, string name, string label, int index, bool isIcon, bool isLinked, int top, int left, int height, int width)
		{
			if (!IsChart)
			{
				return null;
			}
			ObjectShape shape = new ObjectShape(this);
			Add(shape);
			shape.fkq(left, top, width, height);
			spr3602 writer = new spr3602(shape);
			writer.akcx(data);
			writer.akcx(name);
			writer.akdb(label);
			writer.akcx(index);
			writer.akdb(isIcon);
			writer.akdc(isLinked);
			return shape;
		}

		/// <summary>
		/// No owner check. fin is set and the payload written before Add, so the id is assigned
		/// only after the object is fully built.
		/// </summary>
		public BiffRecord AddObject(spr915 data, string name, string label, int index, bool isIcon, bool isLinked, int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			ObjectShape shape = new ObjectShape(this);
			shape.fin = true;
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			spr3602 writer = new spr3602(shape);
			writer.akcx(data);
			writer.akcx(name);
			writer.akdb(label);
			writer.akcx(index);
			writer.akdb(isIcon);
			writer.akdc(isLinked);
			Add(shape);
			return shape;
		}

		public OvalShape AddOval(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			OvalShape shape = new OvalShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		public PolygonShape AddPolygon(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			PolygonShape shape = new PolygonShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		public ArcShape AddArc(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			ArcShape shape = new ArcShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Only Arc and Picture are built; any other kind returns null. A picture with bytes is fed
		/// to Add through a MemoryStream, and the value Add returns is stored on the picture by
		/// ausa. With useImageSize the caller's width and height are replaced by the image's own
		/// size from ausd(). The record is then made Absolute and given top, left, width and height
		/// as is.
		/// </summary>
		public BiffRecord AddShape(ElementKind kind, int top, int left, int height, int width, byte[] imageData, bool useImageSize)
		{
			BiffRecord shape = null;
			if (kind == ElementKind.Arc)
			{
				shape = new ArcShape(this);
				Add(shape);
			}
			else if (kind == ElementKind.Picture)
			{
				PictureShape picture = new PictureShape(this);
				shape = picture;
				if (imageData == null)
				{
					Add(shape);
				}
				else
				{
					MemoryStream stream = new MemoryStream(imageData);
					picture.ausa(Add(picture, stream));
					stream.Close();
					FormatRecord info = picture.ausd();
					if (useImageSize)
					{
						width = info.rcq();
						height = info.rcr();
					}
				}
				sheet.ffz().yoq(picture);
			}
			if (shape == null)
			{
				return null;
			}
			shape.fkw().ofi().abxk(CellFlag.Absolute);
			shape.fkw().ofi().abxk(top);
			shape.fkw().ofi().abxv(left);
			shape.fkw().ofi().abxm(width);
			shape.fkw().ofi().abxw(height);
			return shape;
		}

		/// <summary>
		/// Builds the record for kind and registers forms, pictures, connectors and text boxes with
		/// the sheet's lists; kinds without a case return null. TextBox always wraps data in a
		/// MemoryStream, so a null data array throws ArgumentNullException there. The record is
		/// written as TwoCell, and each offset is scaled by the size of its row or column and
		/// capped at full scale. Example: a leftOffset of 30 in a column of size 20 scales past
		/// ShapeTransform.abww and is stored as abww. The caller's flag is applied last through
		/// fjj.
		/// </summary>
		internal BiffRecord AddShape(ElementKind kind, CellFlag flag, int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset, byte[] data)
		{
			BiffRecord shape = null;
			switch (kind)
			{
			case ElementKind.Arc:
				shape = new ArcShape(this);
				Add(shape);
				break;
			case ElementKind.Oval:
				shape = new OvalShape(this);
				Add(shape);
				break;
			case ElementKind.Polygon:
				shape = new PolygonShape(this);
				Add(shape);
				break;
			case ElementKind.Button:
				shape = new ButtonShape(this);
				Add(shape);
				break;
			case ElementKind.Form:
				shape = new FormShape(this);
				Add(shape);
				Sheet.fgd().axzg((FormShape)shape);
				break;
			case ElementKind.Label:
				shape = new LabelShape(this);
				Add(shape);
				break;
			case ElementKind.Picture:
			{
				PictureShape picture = new PictureShape(this);
				shape = picture;
				if (data == null)
				{
					Add(shape);
				}
				else
				{
					MemoryStream stream = new MemoryStream(data);
					picture.ausa(Add(picture, stream));
					stream.Close();
				}
				sheet.ffz().yoq(picture);
				break;
			}
			case ElementKind.Connector:
				shape = new ConnectorShape(this);
				Add(shape);
				Sheet.fge().autq((ConnectorShape)shape);
				break;
			case ElementKind.ComboBox:
				shape = new ComboBoxShape(this);
				Add(shape);
				break;
			case ElementKind.CheckBox:
				shape = new CheckBoxShape(this);
				Add(shape);
				break;
			case ElementKind.Rectangle:
				shape = new RectangleShape(this);
				Add(shape);
				break;
			case ElementKind.Freeform:
				shape = new FreeformShape(this);
				Add(shape);
				break;
			case ElementKind.SmartArt:
				shape = new SmartArtShape(this);
				Add(shape);
				break;
			case ElementKind.Text:
				shape = new TextShape(this);
				Add(shape);
				break;
			case ElementKind.OleObject:
				shape = new OleObjectShape(this);
				Add(shape);
				break;
			case ElementKind.TextBox:
			{
				TextBoxShape textBox = new TextBoxShape(this);
				shape = textBox;
				MemoryStream stream = new MemoryStream(data);
				textBox.tna(Add(textBox, stream));
				stream.Close();
				sheet.fgf().odw(textBox);
				break;
			}
			case ElementKind.EmbeddedObject:
				shape = new ObjectShape(this);
				Add(shape);
				break;
			}
			if (shape == null)
			{
				return null;
			}
			shape.fkw().ofi().abxk(CellFlag.TwoCell);
			int size = Sheet.fez().xkq(topRow);
			topOffset = (int)(topOffset * ShapeTransform.abwx / size + 0.5);
			if (topOffset > ShapeTransform.abwx)
			{
				topOffset = (int)ShapeTransform.abwx;
			}
			size = Sheet.fez().xki(leftColumn);
			leftOffset = (int)(leftOffset * ShapeTransform.abww / size + 0.5);
			if (leftOffset > ShapeTransform.abww)
			{
				leftOffset = (int)ShapeTransform.abww;
			}
			shape.fkw().ofi().abxt(leftColumn);
			shape.fkw().ofi().abxv(leftOffset);
			shape.fkw().ofi().abxq(topRow);
			shape.fkw().ofi().abxk(topOffset);
			size = Sheet.fez().xkq(bottomRow);
			bottomOffset = (int)(bottomOffset * ShapeTransform.abwx / size + 0.5);
			if (bottomOffset > ShapeTransform.abwx)
			{
				bottomOffset = (int)ShapeTransform.abwx;
			}
			size = Sheet.fez().xki(rightColumn);
			rightOffset = (int)(rightOffset * ShapeTransform.abww / size + 0.5);
			if (rightOffset > ShapeTransform.abww)
			{
				rightOffset = (int)ShapeTransform.abww;
			}
			shape.fkw().ofi().abxr(rightColumn);
			shape.fkw().ofi().abxm(rightOffset);
			shape.fkw().ofi().abxu(bottomRow);
			shape.fkw().ofi().abxw(bottomOffset);
			shape.fjj(flag);
			return shape;
		}

		/// <summary>
		/// Like the row/column variant but also accepts Group and Empty, and performs no sheet-list
		/// registration. left, top, width and height are written unscaled after the TwoCell mode,
		/// then flag replaces the mode.
		/// </summary>
		public BiffRecord AddShape(ElementKind kind, CellFlag flag, int left, int top, int width, int height, byte[] data)
		{
			BiffRecord shape = null;
			switch (kind)
			{
			case ElementKind.Group:
				shape = new GroupShape(this);
				Add(shape);
				break;
			case ElementKind.Arc:
				shape = new ArcShape(this);
				Add(shape);
				break;
			case ElementKind.Oval:
				shape = new OvalShape(this);
				Add(shape);
				break;
			case ElementKind.Polygon:
				shape = new PolygonShape(this);
				Add(shape);
				break;
			case ElementKind.Button:
				shape = new ButtonShape(this);
				Add(shape);
				break;
			case ElementKind.Form:
				shape = new FormShape(this);
				Add(shape);
				break;
			case ElementKind.Label:
				shape = new LabelShape(this);
				Add(shape);
				break;
			case ElementKind.Picture:
			{
				PictureShape picture = new PictureShape(this);
				shape = picture;
				if (data == null)
				{
					Add(shape);
				}
				else
				{
					MemoryStream stream = new MemoryStream(data);
					picture.ausa(Add(picture, stream));
					stream.Close();
				}
				break;
			}
			case ElementKind.Connector:
				shape = new ConnectorShape(this);
				Add(shape);
				break;
			case ElementKind.ComboBox:
				shape = new ComboBoxShape(this);
				Add(shape);
				break;
			case ElementKind.CheckBox:
				shape = new CheckBoxShape(this);
				Add(shape);
				break;
			case ElementKind.Rectangle:
				shape = new RectangleShape(this);
				Add(shape);
				break;
			case ElementKind.Freeform:
				shape = new FreeformShape(this);
				Add(shape);
				break;
			case ElementKind.SmartArt:
				shape = new SmartArtShape(this);
				Add(shape);
				break;
			case ElementKind.Text:
				shape = new TextShape(this);
				Add(shape);
				break;
			case ElementKind.OleObject:
				shape = new OleObjectShape(this);
				Add(shape);
				break;
			case ElementKind.TextBox:
			{
				TextBoxShape textBox = new TextBoxShape(this);
				shape = textBox;
				MemoryStream stream = new MemoryStream(data);
				textBox.tna(Add(shape, stream));
				stream.Close();
				break;
			}
			case ElementKind.Empty:
				// An Empty record is a plain BiffRecord given this collection for both constructor
				// arguments.
				shape = new BiffRecord(this, ElementKind.Empty, this);
				Add(shape);
				break;
			}
			if (shape == null)
			{
				return null;
			}
			shape.fkw().ofi().abxk(CellFlag.TwoCell);
			shape.fkw().ofi().abxv(left);
			shape.fkw().ofi().abxk(top);
			shape.fkw().ofi().abxm(width);
			shape.fkw().ofi().abxw(height);
			shape.fjj(flag);
			return shape;
		}

		/// <summary>
		/// Same as the overload with a data array, except that pictures are created without an
		/// image and TextBox is not handled, so it returns null for that kind.
		/// </summary>
		public BiffRecord AddShape(ElementKind kind, CellFlag flag, int left, int top, int width, int height)
		{
			BiffRecord shape = null;
			switch (kind)
			{
			case ElementKind.Group:
				shape = new GroupShape(this);
				Add(shape);
				break;
			case ElementKind.Arc:
				shape = new ArcShape(this);
				Add(shape);
				break;
			case ElementKind.Oval:
				shape = new OvalShape(this);
				Add(shape);
				break;
			case ElementKind.Polygon:
				shape = new PolygonShape(this);
				Add(shape);
				break;
			case ElementKind.Button:
				shape = new ButtonShape(this);
				Add(shape);
				break;
			case ElementKind.Form:
				shape = new FormShape(this);
				Add(shape);
				break;
			case ElementKind.Label:
				shape = new LabelShape(this);
				Add(shape);
				break;
			case ElementKind.Picture:
				shape = new PictureShape(this);
				Add(shape);
				break;
			case ElementKind.Connector:
				shape = new ConnectorShape(this);
				Add(shape);
				break;
			case ElementKind.ComboBox:
				shape = new ComboBoxShape(this);
				Add(shape);
				break;
			case ElementKind.CheckBox:
				shape = new CheckBoxShape(this);
				Add(shape);
				break;
			case ElementKind.Rectangle:
				shape = new RectangleShape(this);
				Add(shape);
				break;
			case ElementKind.Freeform:
				shape = new FreeformShape(this);
				Add(shape);
				break;
			case ElementKind.SmartArt:
				shape = new SmartArtShape(this);
				Add(shape);
				break;
			case ElementKind.Text:
				shape = new TextShape(this);
				Add(shape);
				break;
			case ElementKind.OleObject:
				shape = new OleObjectShape(this);
				Add(shape);
				break;
			case ElementKind.Empty:
				shape = new BiffRecord(this, ElementKind.Empty, this);
				Add(shape);
				break;
			}
			if (shape == null)
			{
				return null;
			}
			shape.fkw().ofi().abxk(CellFlag.TwoCell);
			shape.fkw().ofi().abxv(left);
			shape.fkw().ofi().abxk(top);
			shape.fkw().ofi().abxm(width);
			shape.fkw().ofi().abxw(height);
			shape.fjj(flag);
			return shape;
		}

		public ButtonShape AddButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			ButtonShape shape = new ButtonShape(this);
			shape.fjj(row, rowOffset, column, columnOffset, height, width);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Dispatches to the typed creators, so their owner checks hold: Connector, Rectangle and
		/// Freeform return null on charts. Every kind without a case, including Picture, Group and
		/// TextBox, becomes an ObjectShape.
		/// </summary>
		public BiffRecord AddShape(ElementKind kind, int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			switch (kind)
			{
			case ElementKind.Arc:
				return AddArc(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Oval:
				return AddOval(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Polygon:
				return AddPolygon(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Button:
				return AddButton(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Form:
				return AddForm(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Label:
				return AddLabel(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Connector:
				return AddConnector(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.ComboBox:
				return AddComboBox(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.CheckBox:
				return AddCheckBox(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Rectangle:
				return AddRectangle(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Freeform:
				return AddFreeform(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.SmartArt:
				return AddSmartArt(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.Text:
				return AddText(row, rowOffset, column, columnOffset, height, width);
			case ElementKind.OleObject:
				return AddOleObject(row, rowOffset, column, columnOffset, height, width);
			default:
			{
				ObjectShape shape = new ObjectShape(this);
				shape.fjj(row, rowOffset, column, columnOffset, height, width);
				Add(shape);
				return shape;
			}
			}
		}

		/// <summary>
		/// Oval, Polygon and Button get their own classes; any other ShapeKind3 becomes an
		/// ObjectShape that keeps the kind.
		/// </summary>
		public BiffRecord AddShape(ShapeKind3 kind, int row, int rowOffset, int column, int columnOffset, int height, int width)
		{
			switch (kind)
			{
			case ShapeKind3.Oval:
				return AddOval(row, rowOffset, column, columnOffset, height, width);
			case ShapeKind3.Polygon:
				return AddPolygon(row, rowOffset, column, columnOffset, height, width);
			case ShapeKind3.Button:
				return AddButton(row, rowOffset, column, columnOffset, height, width);
			default:
			{
				ObjectShape shape = new ObjectShape(this, kind);
				shape.fjj(row, rowOffset, column, columnOffset, height, width);
				Add(shape);
				return shape;
			}
			}
		}

		/// <summary>
		/// Both corners are set through the eight-argument fjj before Add appends the record; no
		/// owner check or offset scaling is done here.
		/// </summary>
		internal BiffRecord AddShape(ShapeKind3 kind, int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset)
		{
			BiffRecord shape = null;
			switch (kind)
			{
			case ShapeKind3.Oval:
				shape = new OvalShape(this);
				break;
			case ShapeKind3.Polygon:
				shape = new PolygonShape(this);
				break;
			case ShapeKind3.Button:
				shape = new ButtonShape(this);
				break;
			default:
				shape = new ObjectShape(this, kind);
				break;
			}
			shape.fjj(topRow, topOffset, leftColumn, leftOffset, bottomRow, bottomOffset, rightColumn, rightOffset);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Positions through fkj with left, top, width, height before adding; callers supply values
		/// already in the owner's coordinate space.
		/// </summary>
		internal BiffRecord AddShape(ShapeKind3 kind, int left, int top, int width, int height)
		{
			BiffRecord shape = null;
			switch (kind)
			{
			case ShapeKind3.Oval:
				shape = new OvalShape(this);
				break;
			case ShapeKind3.Polygon:
				shape = new PolygonShape(this);
				break;
			case ShapeKind3.Button:
				shape = new ButtonShape(this);
				break;
			default:
				shape = new ObjectShape(this, kind);
				break;
			}
			shape.fkj(left, top, width, height);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Chart-only counterpart of the ShapeKind3 creators; sheet owners get null. fkq receives
		/// the arguments reordered to left, top, width, height.
		/// </summary>
		public BiffRecord AddChartShape(ShapeKind3 kind, int top, int left, int height, int width)
		{
			if (!IsChart)
			{
				return null;
			}
			BiffRecord shape = null;
			switch (kind)
			{
			case ShapeKind3.Oval:
				shape = new OvalShape(this);
				break;
			case ShapeKind3.Polygon:
				shape = new PolygonShape(this);
				break;
			case ShapeKind3.Button:
				shape = new ButtonShape(this);
				break;
			default:
				shape = new ObjectShape(this, kind);
				break;
			}
			shape.fkq(left, top, width, height);
			Add(shape);
			return shape;
		}

		/// <summary>
		/// Chart owners get null. ShapeMath.aavb is called with the four indexes before anything is
		/// created, so if it throws nothing is added. The stream is read through Add and is not
		/// closed here.
		/// </summary>
		public PictureShape AddPicture(int topRow, int leftColumn, int bottomRow, int rightColumn, Stream stream)
		{
			if (IsChart)
			{
				return null;
			}
			ShapeMath.aavb(topRow, leftColumn, bottomRow, rightColumn);
			PictureShape picture = new PictureShape(this);
			picture.ausa(Add(picture, stream));
			picture.fko(topRow, leftColumn, bottomRow, rightColumn);
			sheet.ffz().yoq(picture);
			return picture;
		}

		/// <summary>
		/// Scales are percentages and must be positive. Example: an image 201 wide at widthScale 50
		/// becomes (int)(100.5 + 0.5) = 101. The picture is anchored at offset 0 of the given row
		/// and column.
		/// </summary>
		public PictureShape AddPicture(int row, int column, Stream stream, int widthScale, int heightScale)
		{
			if (widthScale <= 0 || heightScale <= 0)
			{
				throw new FormulaException(ErrorCode.InvalidArgument, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 3));
			}
			ShapeMath.aavl(row, column);
			PictureShape picture = new PictureShape(this);
			picture.ausa(Add(picture, stream));
			FormatRecord info = picture.ausd();
			int width = (int)(info.rcq() * widthScale / 100f + 0.5);
			int height = (int)(info.rcr() * heightScale / 100f + 0.5);
			picture.fjj(row, 0, column, 0, height, width);
			sheet.ffz().yoq(picture);
			return picture;
		}

		/// <summary>
		/// The picture is added first and then pointed at fileName through ausa, so no stream is
		/// involved.
		/// </summary>
		public PictureShape AddPicture(int row, int column, int height, int width, string fileName)
		{
			PictureShape picture = new PictureShape(this);
			Add(picture);
			picture.ausa(fileName);
			picture.fjj(row, 0, column, 0, height, width);
			sheet.ffz().yoq(picture);
			return picture;
		}

		/// <summary>
		/// Adds the text box, sets its text through tne, anchors it at offset 0 of row and column,
		/// and registers it in the sheet's fgf list.
		/// </summary>
		public TextBoxShape AddTextBox(int row, int column, int height, int width, string text)
		{
			TextBoxShape textBox = new TextBoxShape(this);
			Add(textBox);
			textBox.tne(text);
			textBox.fjj(row, 0, column, 0, height, width);
			sheet.fgf().odw(textBox);
			return textBox;
		}

		/// <summary>
		/// Chart-only. After percentage scaling, the size is converted into the chart's 4000-unit
		/// space using the chart's own fmh and fmm, then clipped so the picture ends at 4000.
		/// Example: width 150 on a chart whose fmh is 600 gives 1000. At left 3500 that is cut to
		/// 500.
		/// </summary>
		public PictureShape AddChartPicture(int top, int left, Stream stream, int widthScale, int heightScale)
		{
			if (!IsChart)
			{
				return null;
			}
			if (widthScale <= 0 || heightScale <= 0)
			{
				throw new FormulaException(ErrorCode.InvalidArgument, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 8));
			}
			PictureShape picture = new PictureShape(this);
			picture.ausa(Add(picture, stream));
			FormatRecord info = picture.ausd();
			int width = (int)(info.rcq() * widthScale / 100f + 0.5);
			int height = (int)(info.rcr() * heightScale / 100f + 0.5);
			ChartHost chart = (ChartHost)owner;
			width = (int)(width * 4000f / chart.jqc().fmh() + 0.5);
			height = (int)(height * 4000f / chart.jqc().fmm() + 0.5);
			if (width + left > 4000)
			{
				width = 4000 - left;
			}
			if (height + top > 4000)
			{
				height = 4000 - top;
			}
			picture.fkq(left, top, width, height);
			return picture;
		}

		/// <summary>
		/// Chart owners get null. With data, the bytes go through Add and the box is anchored
		/// OneCell at offset 0. The workbook counter read by hrl is then raised by one and the new
		/// value stored on the box: 3 becomes 4 and the box gets 4.
		/// </summary>
		public TextBoxShape AddTextBox(int row, int rowOffset, int column, int columnOffset, int height, int width, byte[] data)
		{
			if (IsChart)
			{
				return null;
			}
			ShapeMath.aavl(row, column);
			TextBoxShape textBox = new TextBoxShape(this);
			if (data != null)
			{
				MemoryStream stream = new MemoryStream(data);
				textBox.tna(Add(textBox, stream));
				textBox.fkw().ofi().abxk(CellFlag.OneCell);
				textBox.fjj(row, 0, column, 0, height, width);
				stream.Close();
			}
			WorkbookContext workbook = Context;
			workbook.hrm(workbook.hrl() + 1);
			textBox.tnc(Context.hrl());
			sheet.fgf().odw(textBox);
			return textBox;
		}

		/// <summary>
		/// Exposed as int but stored as ushort, so values outside 0..65535 wrap on set.
		/// </summary>
		internal int LastShapeId
		{
			get
			{
				return lastShapeId;
			}
			set
			{
				lastShapeId = (ushort)value;
			}
		}

		/// <summary>
		/// Records with flc() true and comments are left in place; anything else goes through
		/// RemoveShape.
		/// </summary>
		public void DeleteShape(BiffRecord shape)
		{
			if (!shape.flc() && shape.flm() != ElementKind.Comment)
			{
				RemoveShape(shape);
			}
		}

		/// <summary>
		/// Copying rows onto themselves in the same collection is a no-op. Otherwise the work is
		/// delegated to this sheet's fey and ffv lists, which take the source sheet's lists.
		/// </summary>
		internal void CopyRows(ShapeCollection source, int sourceRow, int targetRow, int rowCount)
		{
			if (sourceRow == targetRow && source == this)
			{
				return;
			}
			Sheet.fey().akez(source.Sheet.fey(), sourceRow, targetRow, rowCount);
			Sheet.ffv().afvh(source.Sheet.ffv(), sourceRow, targetRow, rowCount);
		}

		/// <summary>
		/// Copies every record lying in the source rows onto the rows starting at targetRow.
		/// Records with width or height below double.Epsilon and records with flc() true are
		/// skipped. count is captured first so copies appended to this collection, when source is
		/// this, are not visited again.
		/// </summary>
		internal void CopyShapesInRows(ShapeCollection source, int sourceRow, int targetRow, int rowCount)
		{
			ShapeOptions options = new ShapeOptions(false);
			if (sourceRow == targetRow && source == this)
			{
				return;
			}
			int firstRow = sourceRow;
			int lastRow = sourceRow + rowCount - 1;
			int offset = targetRow - sourceRow;
			int count = source.Count;
			for (int i = 0; i < count; i++)
			{
				BiffRecord shape = source[i];
				if (shape.fmh() < double.Epsilon || shape.fmm() < double.Epsilon || shape.flc())
				{
					continue;
				}
				// Comments are copied by cell rather than by anchor. A comment whose cell row lies
				// in the band gets a target cell at the same column, moved by targetRow -
				// sourceRow, and that cell takes the source cell plus the comment's width and
				// height.
				if (shape.flm() == ElementKind.Comment)
				{
					ShapeAnchorSource comment = (ShapeAnchorSource)shape;
					ShapeCell cell = comment.wto();
					if (cell.fpr() >= sourceRow && cell.fpr() < sourceRow + rowCount)
					{
						int index = Sheet.fey().akfa(targetRow + cell.fpr() - sourceRow, cell.fpt());
						ShapeCell targetCell = Sheet.fey().akez(index);
						targetCell.fpl(cell);
						targetCell.fpq().fjo(comment.fmh());
						targetCell.fpq().fmn(comment.fmm());
					}
					continue;
				}
				if (shape.flo() == CellFlag.Absolute)
				{
					continue;
				}
				int top = shape.flp();
				int bottom = shape.fly();
				// The effective row span drops an edge row the record only touches: a top offset
				// equal to abwx starts on the next row, and a bottom offset of 0 ends on the
				// previous one. Example: sourceRow 5 and rowCount 3 give rows 5..7, and an
				// effective span 4..8 still qualifies because each edge is off by exactly 1.
				int start = (shape.flr() == ShapeTransform.abwx) ? (top + 1) : top;
				int end = (shape.fma() == 0) ? (bottom - 1) : bottom;
				if ((start >= firstRow || firstRow - start == 1) && (end <= lastRow || end - lastRow == 1))
				{
					// The copy keeps the source anchor mode, and only its row indexes move by
					// offset. TwoCell copies move both corners, while Absolute records were
					// skipped above.
					BiffRecord copy = Copy(shape, null, options);
					switch (copy.flo())
					{
					case CellFlag.OneCell:
						copy.fkw().ofi().abxq(top + offset);
						break;
					case CellFlag.TwoCell:
						copy.fkw().ofi().abxq(top + offset);
						copy.fkw().ofi().abxu(bottom + offset);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Copies records that lie wholly within range to the same place relative to target. Each
		/// source is switched to TwoCell so both corners can be read, and its original mode is
		/// restored at the end of the iteration. The effective bounds use the same edge rules as
		/// CopyShapesInRows, but allow no slack outside range.
		/// </summary>
		internal void CopyRange(ShapeCollection source, ArrowTheme range, ArrowTheme target, ShapeOptions options)
		{
			int count = source.Count;
			for (int i = 0; i < count; i++)
			{
				BiffRecord shape = source[i];
				if (shape.flc() || shape.flm() == ElementKind.Comment)
				{
					continue;
				}
				CellFlag flag = shape.flo();
				shape.fjj(CellFlag.TwoCell);
				int firstColumn = (shape.flv() == ShapeTransform.abww) ? (shape.flt() + 1) : shape.flt();
				int lastColumn = (shape.fme() == 0) ? (shape.fmc() - 1) : shape.fmc();
				int firstRow = (shape.flr() == ShapeTransform.abwx) ? (shape.flp() + 1) : shape.flp();
				int lastRow = (shape.fma() == 0) ? (shape.fly() - 1) : shape.fly();
				int rowOffset = target.pjc - range.pjc;
				int columnOffset = target.pje - range.pje;
				if (firstColumn >= range.pje && lastColumn <= range.pjf && firstRow >= range.pjc && lastRow <= range.pjd)
				{
					// The source is put in OneCell mode before copying, so the copy carries a
					// single anchor cell that is moved by the row and column distance from range
					// to target. The copy then gets the source's original mode back.
					shape.fjj(CellFlag.OneCell);
					BiffRecord copy = Copy(shape, null, options);
					ShapeTransform rows = copy.fkw().ofi();
					rows.abxq(rows.abxp() + rowOffset);
					ShapeTransform columns = copy.fkw().ofi();
					columns.abxt(columns.abxs() + columnOffset);
					copy.fjj(flag);
				}
				shape.fjj(flag);
			}
		}

		internal void CopyFrom(ShapeCollection source, ShapeOptions options)
		{
			// count holds this collection's size before anything is copied; the placeholder step
			// below runs only when it was empty.
			int count = Count;
			foreach (BiffRecord shape in source)
			{
				// Every record except those with flc() true and Empty placeholders is copied with
				// the given options.
				if (!shape.flc() && shape.flm() != ElementKind.Empty)
				{
					Copy(shape, null, options);
				}
			}
			// Placeholders and the shared extraItems list are carried over only when both
			// collections use the same context, have the same owner kind, and this one started
			// empty.
			if (context != source.context || IsChart != source.IsChart || count != 0)
			{
				return;
			}
			extraItems = source.extraItems;
			foreach (BiffRecord shape in source)
			{
				// Only Empty records that have fif set and whose fif.aaxc is false are recreated.
				// Each gets a fresh ShapeInfo with aawx, aawz and aaxa copied, and fkz() decides
				// which AddShape overload places it.
				if (shape.flm() != ElementKind.Empty || shape.fif == null || shape.fif.aaxc)
				{
					continue;
				}
				BiffRecord placeholder = shape.fkz() ? AddShape(ElementKind.Empty, CellFlag.OneCell, 0, 0, 0, 0) : AddShape(ElementKind.Empty, 0, 0, 0, 0, 0, 0);
				placeholder.fif = new ShapeInfo();
				placeholder.fif.aawx = shape.fif.aawx;
				placeholder.fif.aawz = shape.fif.aawz;
				placeholder.fif.aaxa = shape.fif.aaxa;
			}
		}

		/// <summary>
		/// Builds a record of the source's concrete kind in this collection, fills it through that
		/// kind's copy method with options, and adds it. Sheet-level kinds are also registered with
		/// the sheet found as context.hsk(sheet.fgh()). Kinds without a case are copied as a plain
		/// BiffRecord.
		/// </summary>
		internal BiffRecord Copy(BiffRecord source, GroupShape group, ShapeOptions options)
		{
			BiffRecord copy = null;
			switch (source.flm())
			{
			case ElementKind.Group:
			{
				GroupShape sourceGroup = (GroupShape)source;
				GroupShape newGroup = new GroupShape(this);
				copy = newGroup;
				// The group's own properties are copied before its children. Each child is then
				// copied recursively with newGroup passed in, which makes it join the new group; a
				// group with no children instead gets aicp().
				newGroup.aicn(sourceGroup, options);
				Add(newGroup);
				BiffRecord[] children = sourceGroup.aicr();
				if (children == null || children.Length == 0)
				{
					newGroup.aicp();
				}
				else
				{
					foreach (BiffRecord child in children)
					{
						Copy(child, newGroup, options);
					}
				}
				break;
			}
			case ElementKind.Arc:
			{
				ArcShape arc = new ArcShape(this);
				copy = arc;
				arc.aygn((ArcShape)source, options);
				Add(arc);
				break;
			}
			case ElementKind.Oval:
			{
				OvalShape oval = new OvalShape(this);
				copy = oval;
				oval.ameu((OvalShape)source, options);
				Add(oval);
				break;
			}
			case ElementKind.Polygon:
			{
				PolygonShape polygon = new PolygonShape(this);
				copy = polygon;
				polygon.odu((PolygonShape)source, options);
				Add(polygon);
				break;
			}
			case ElementKind.Button:
			{
				ButtonShape button = new ButtonShape(this);
				copy = button;
				button.lcy((ButtonShape)source, options);
				Add(button);
				break;
			}
			case ElementKind.Chart:
			{
				// A chart is copied by building a fresh ChartHost on this sheet and copying into
				// its control record. That control record is what gets added and returned.
				ChartHost chart = new ChartHost(sheet);
				chart.jqc().afvc((ControlShape)source, options);
				copy = chart.jqc();
				Add(chart.jqc());
				if (!IsChart)
				{
					context.hsk(sheet.fgh()).ffv().afvh(chart);
				}
				break;
			}
			case ElementKind.Form:
			{
				FormShape form = new FormShape(this);
				copy = form;
				form.rby((FormShape)source, options);
				Add(form);
				if (!IsChart)
				{
					context.hsk(sheet.fgh()).fgd().axzg(form);
				}
				break;
			}
			case ElementKind.Label:
			{
				LabelShape label = new LabelShape(this);
				copy = label;
				label.ogp((LabelShape)source, options);
				Add(label);
				break;
			}
			case ElementKind.Picture:
			{
				PictureShape picture = new PictureShape(this);
				copy = picture;
				picture.ausa((PictureShape)source, options);
				Add(picture);
				if (!IsChart)
				{
					context.hsk(sheet.fgh()).ffz().yoq(picture);
				}
				break;
			}
			case ElementKind.Line:
			{
				LineShape line = new LineShape(this);
				copy = line;
				line.fjj(source, options);
				Add(line);
				break;
			}
			case ElementKind.Connector:
			{
				ConnectorShape connector = new ConnectorShape(this);
				copy = connector;
				connector.tsp((ConnectorShape)source, options);
				Add(connector);
				context.hsk(sheet.fgh()).fge().autq(connector);
				break;
			}
			case ElementKind.ComboBox:
			{
				ComboBoxShape comboBox = new ComboBoxShape(this);
				copy = comboBox;
				comboBox.kzg((ComboBoxShape)source, options);
				Add(comboBox);
				break;
			}
			case ElementKind.CheckBox:
			{
				CheckBoxShape checkBox = new CheckBoxShape(this);
				copy = checkBox;
				checkBox.aoyw((CheckBoxShape)source, options);
				Add(checkBox);
				break;
			}
			case ElementKind.Rectangle:
			{
				RectangleShape rectangle = new RectangleShape(this);
				copy = rectangle;
				rectangle.kyx((RectangleShape)source, options);
				Add(rectangle);
				break;
			}
			case ElementKind.Freeform:
			{
				FreeformShape freeform = new FreeformShape(this);
				copy = freeform;
				freeform.fow((FreeformShape)source, options);
				Add(freeform);
				break;
			}
			case ElementKind.SmartArt:
			{
				SmartArtShape smartArt = new SmartArtShape(this);
				copy = smartArt;
				smartArt.trw((SmartArtShape)source, options);
				Add(smartArt);
				break;
			}
			case ElementKind.Text:
			{
				TextShape text = new TextShape(this);
				copy = text;
				text.aeqx((TextShape)source, options);
				Add(text);
				break;
			}
			case ElementKind.OleObject:
			{
				OleObjectShape oleObject = new OleObjectShape(this);
				copy = oleObject;
				oleObject.aesm((OleObjectShape)source, options);
				Add(oleObject);
				break;
			}
			case ElementKind.TextBox:
			{
				TextBoxShape textBox = new TextBoxShape(this);
				copy = textBox;
				textBox.tnc((TextBoxShape)source, options);
				Add(textBox);
				if (!IsChart)
				{
					context.hsk(sheet.fgh()).fgf().odw(textBox);
				}
				break;
			}
			case ElementKind.Comment:
			{
				// A comment copy needs a new cell at the source's row and column, narrowed to
				// ushort and byte. The cell's comment record receives the copy, and on sheet
				// owners the cell joins the sheet's fey list.
				ShapeCell sourceCell = ((ShapeAnchorSource)source).wto();
				ShapeCell cell = new ShapeCell(Sheet.fey(), (ushort)sourceCell.fpr(), (byte)sourceCell.fpt());
				cell.fpq().wto((ShapeAnchorSource)source, options);
				copy = cell.fpq();
				Add(cell.fpq());
				if (!IsChart)
				{
					context.hsk(sheet.fgh()).fey().akez(cell);
				}
				break;
			}
			case ElementKind.EmbeddedObject:
			{
				ObjectShape embedded = new ObjectShape(this);
				copy = embedded;
				embedded.amiw((ObjectShape)source, options);
				Add(embedded);
				break;
			}
			default:
				copy = new BiffRecord(this, source.flm(), this);
				copy.fjj(source, options);
				Add(copy);
				break;
			}
			// Across workbooks, a copy made without options.awia has its fkx().ypb list dropped.
			// With awia, the copy takes the source's id and raises lastShapeId to match, so later
			// ids stay above it. Example: a copy given 12 whose source had 40 is set to 40, and
			// lastShapeId becomes 40 if it was lower.
			if (Context != source.fku())
			{
				if (copy.fkx() != null && !options.awia)
				{
					copy.fkx().ypb = null;
				}
				if (options.awia && source.fkt() != copy.fkt())
				{
					copy.fjj(source.fkt());
					if (lastShapeId < copy.fkt())
					{
						lastShapeId = (ushort)copy.fkt();
					}
				}
			}
			if (group != null)
			{
				group.aicn(copy);
			}
			return copy;
		}

		/// <summary>
		/// Wraps shapes in a new group sized to their joint bounding box. Owners of type CellFormat
		/// get null. A shape that belongs to another collection, has fky() true, or has fkx().ypn()
		/// true throws. Each shape's rectangle [x, y, w, h] is measured in its own anchor mode, and
		/// the union becomes the group's extent.
		/// </summary>
		public GroupShape Group(BiffRecord[] shapes)
		{
			if (IsCellFormat)
			{
				return null;
			}
			GroupShape group = new GroupShape(this);
			Add(group);
			int[][] bounds = new int[shapes.Length][];
			int left = 0;
			int top = 0;
			int right = 0;
			int bottom = 0;
			for (int i = 0; i < shapes.Length; i++)
			{
				if (shapes[i].fks() != this || shapes[i].fky() || shapes[i].fkx().ypn())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 6));
				}
				shapes[i].fkw().ofj().autb(true);
				int[] rect = new int[4];
				// On sheets, OneCell and TwoCell anchors are turned into running positions by fmj
				// for columns and fjj for rows, measured from cell 0. For TwoCell, the extent is
				// measured from the first corner to the second.
				if (!IsChart)
				{
					switch (shapes[i].flo())
					{
					case CellFlag.Absolute:
						rect[0] = shapes[i].fkw().ofi().abxu();
						rect[1] = shapes[i].fkw().ofi().abxr();
						rect[2] = shapes[i].fkw().ofi().abxt();
						rect[3] = shapes[i].fkw().ofi().abxw();
						break;
					case CellFlag.OneCell:
					{
						int column = shapes[i].fkw().ofi().abxs();
						int columnOffset = shapes[i].fkw().ofi().abxu();
						rect[0] = shapes[i].fmj(0, 0, column, columnOffset);
						int row = shapes[i].fkw().ofi().abxp();
						int rowOffset = shapes[i].fkw().ofi().abxr();
						rect[1] = shapes[i].fjj(0, 0, row, rowOffset);
						rect[2] = shapes[i].fkw().ofi().abxt();
						rect[3] = shapes[i].fkw().ofi().abxw();
						break;
					}
					case CellFlag.TwoCell:
					{
						int column = shapes[i].fkw().ofi().abxs();
						int columnOffset = shapes[i].fkw().ofi().abxu();
						rect[0] = shapes[i].fmj(0, 0, column, columnOffset);
						int lastColumn = shapes[i].fkw().ofi().abxq();
						int lastColumnOffset = shapes[i].fkw().ofi().abxt();
						rect[2] = shapes[i].fmj(column, columnOffset, lastColumn, lastColumnOffset);
						int row = shapes[i].fkw().ofi().abxp();
						int rowOffset = shapes[i].fkw().ofi().abxr();
						rect[1] = shapes[i].fjj(0, 0, row, rowOffset);
						int lastRow = shapes[i].fkw().ofi().abxv();
						int lastRowOffset = shapes[i].fkw().ofi().abxw();
						rect[3] = shapes[i].fjj(row, rowOffset, lastRow, lastRowOffset);
						break;
					}
					}
				}
				else
				{
					// On charts the anchor mode is read from shapes[0] for every shape. OneCell
					// sizes are converted into the chart's 4000-unit space.
					switch (shapes[0].flo())
					{
					case CellFlag.OneCell:
					{
						rect[0] = shapes[i].fkw().ofi().abxu();
						rect[1] = shapes[i].fkw().ofi().abxr();
						ChartHost chart = (ChartHost)shapes[i].fks().Owner;
						rect[2] = (int)(shapes[i].fkw().ofi().abxt() * 4000f / chart.jqc().fmh() + 0.5);
						rect[3] = (int)(shapes[i].fkw().ofi().abxw() * 4000f / chart.jqc().fmm() + 0.5);
						break;
					}
					case CellFlag.TwoCell:
						rect[0] = shapes[i].fkw().ofi().abxu();
						rect[1] = shapes[i].fkw().ofi().abxr();
						rect[2] = shapes[i].fkw().ofi().abxt();
						rect[3] = shapes[i].fkw().ofi().abxw();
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
			// The group's position is written both to its transform and to aicl(), because
			// AddToGroup and AddToGroupScaled read it from aicl() later.
			int width = right - left;
			int height = bottom - top;
			group.fkw().ofi().abxv(left);
			group.fkw().ofi().abxk(top);
			group.fkw().ofi().abxm(width);
			group.fkw().ofi().abxw(height);
			group.aicl().amep = left;
			group.aicl().amer = top;
			group.aicl().ameq = width;
			group.aicl().ames = height;
			group.fkw().ofi().abxk(CellFlag.Absolute);
			if (!IsChart)
			{
				group.fjj(CellFlag.TwoCell);
			}
			// Children are rescaled into the group's 4000-unit space. Example: with group left 100
			// and width 400, a child at x 200 with w 100 gets left 1000 and width 1000.
			for (int i = 0; i < shapes.Length; i++)
			{
				int[] rect = bounds[i];
				shapes[i].fkw().ofi().abxv((int)((rect[0] - left) * 4000f / width + 0.5));
				shapes[i].fkw().ofi().abxk((int)((rect[1] - top) * 4000f / height + 0.5));
				shapes[i].fkw().ofi().abxm((int)(rect[2] * 4000f / width + 0.5));
				shapes[i].fkw().ofi().abxw((int)(rect[3] * 4000f / height + 0.5));
				group.aicn(shapes[i]);
			}
			return group;
		}

		/// <summary>
		/// Marks each shape through autb(true), then rescales it into the group's 4000-unit space
		/// using the bounds in aicl(). Positions are read as absolute coordinates and made relative
		/// to the group's left and top before being added to the group.
		/// </summary>
		internal void AddToGroup(GroupShape group, BiffRecord[] shapes)
		{
			for (int i = 0; i < shapes.Length; i++)
			{
				shapes[i].fkw().ofj().autb(true);
			}
			int left = group.aicl().amep;
			int top = group.aicl().amer;
			int width = group.aicl().ameq;
			int height = group.aicl().ames;
			for (int i = 0; i < shapes.Length; i++)
			{
				shapes[i].fkw().ofi().abxv((int)((shapes[i].fkw().ofi().abxu() - left) * 4000f / width + 0.5));
				shapes[i].fkw().ofi().abxk((int)((shapes[i].fkw().ofi().abxr() - top) * 4000f / height + 0.5));
				shapes[i].fkw().ofi().abxm((int)(shapes[i].fkw().ofi().abxt() * 4000f / width + 0.5));
				shapes[i].fkw().ofi().abxw((int)(shapes[i].fkw().ofi().abxw() * 4000f / height + 0.5));
				group.aicn(shapes[i]);
			}
		}

		/// <summary>
		/// Same as AddToGroup, except that child positions are taken as already relative to the
		/// group's origin, so only the scaling by width and height is applied.
		/// </summary>
		internal void AddToGroupScaled(GroupShape group, BiffRecord[] shapes)
		{
			for (int i = 0; i < shapes.Length; i++)
			{
				shapes[i].fkw().ofj().autb(true);
			}
			int width = group.aicl().ameq;
			int height = group.aicl().ames;
			for (int i = 0; i < shapes.Length; i++)
			{
				shapes[i].fkw().ofi().abxv((int)(shapes[i].fkw().ofi().abxu() * 4000f / width + 0.5));
				shapes[i].fkw().ofi().abxk((int)(shapes[i].fkw().ofi().abxr() * 4000f / height + 0.5));
				shapes[i].fkw().ofi().abxm((int)(shapes[i].fkw().ofi().abxt() * 4000f / width + 0.5));
				shapes[i].fkw().ofi().abxw((int)(shapes[i].fkw().ofi().abxw() * 4000f / height + 0.5));
				group.aicn(shapes[i]);
			}
		}

		/// <summary>
		/// Only records with fky() true and flc() false are ungrouped; anything else is ignored.
		/// </summary>
		public void Ungroup(GroupShape group)
		{
			if (!group.fky() || group.flc())
			{
				return;
			}
			BiffRecord[] children = group.aicr();
			// On charts, each child's 4000-unit values are mapped back into the group's space.
			// Example: group left 500 and width 2000 put a child at x 1000 at 500 + 2000*1000/4000
			// = 1000.
			if (IsChart)
			{
				group.fjj(CellFlag.TwoCell);
				int left = group.fkw().ofi().abxu();
				int top = group.fkw().ofi().abxr();
				int width = group.fkw().ofi().abxt();
				int height = group.fkw().ofi().abxw();
				for (int i = 0; i < children.Length; i++)
				{
					BiffRecord child = children[i];
					child.fim = group.fim;
					child.fkw().ofj().autb(false);
					child.fkw().ofi().abxk(CellFlag.TwoCell);
					child.fkw().ofi().abxv((int)(width * child.fkw().ofi().abxu() / 4000f + 0.5 + left));
					child.fkw().ofi().abxk((int)(height * child.fkw().ofi().abxr() / 4000f + 0.5 + top));
					int value = (int)(width * child.fkw().ofi().abxt() / 4000f + 0.5 + child.fkw().ofi().abxu());
					child.fkw().ofi().abxm(value);
					value = (int)(height * child.fkw().ofi().abxw() / 4000f + 0.5 + child.fkw().ofi().abxr());
					child.fkw().ofi().abxw(value);
				}
			}
			else
			{
				// On sheets the group is switched to OneCell to read its anchor cell. Each child's
				// fraction of the group is turned into a size and walked from that cell by fjj
				// (columns) and fmj (rows), which return [cell, offset]. The second corner is then
				// walked from the first.
				group.fjj(CellFlag.OneCell);
				int column = group.fkw().ofi().abxs();
				int columnOffset = group.fkw().ofi().abxu();
				int row = group.fkw().ofi().abxp();
				int rowOffset = group.fkw().ofi().abxr();
				int width = group.fkw().ofi().abxt();
				int height = group.fkw().ofi().abxw();
				for (int i = 0; i < children.Length; i++)
				{
					BiffRecord child = children[i];
					child.fkw().ofj().autb(false);
					child.fim = group.fim;
					child.fkw().ofi().abxk(CellFlag.TwoCell);
					int size = (int)(width * child.fkw().ofi().abxu() / 4000f + 0.5);
					int[] columnPosition = child.fjj(column, columnOffset, size);
					child.fkw().ofi().abxt(columnPosition[0]);
					child.fkw().ofi().abxv(columnPosition[1]);
					size = (int)(height * child.fkw().ofi().abxr() / 4000f + 0.5);
					int[] rowPosition = child.fmj(row, rowOffset, size);
					child.fkw().ofi().abxq(rowPosition[0]);
					child.fkw().ofi().abxk(rowPosition[1]);
					size = (int)(width * child.fkw().ofi().abxt() / 4000f + 0.5);
					columnPosition = child.fjj(columnPosition[0], columnPosition[1], size);
					child.fkw().ofi().abxr(columnPosition[0]);
					child.fkw().ofi().abxm(columnPosition[1]);
					size = (int)(height * child.fkw().ofi().abxw() / 4000f + 0.5);
					rowPosition = child.fmj(rowPosition[0], rowPosition[1], size);
					child.fkw().ofi().abxu(rowPosition[0]);
					child.fkw().ofi().abxw(rowPosition[1]);
				}
			}
			// aicn() runs before RemoveShape(group). RemoveShape removes every child that aicr()
			// still returns, so this order decides whether the children survive the group's
			// removal.
			group.aicn();
			RemoveShape(group);
		}

		/// <summary>
		/// Goes straight to RemoveShape, without the flc() and comment checks that Delete applies.
		/// </summary>
		public void DeleteAt(int index)
		{
			RemoveShape(this[index]);
		}

		public void Delete(BiffRecord shape)
		{
			DeleteShape(shape);
		}

		/// <summary>
		/// Calls fny on every record in list order.
		/// </summary>
		public void UpdateAll()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].fny();
			}
		}

		internal void RemoveShapeAt(int index)
		{
			RemoveShape(this[index]);
		}

		/// <summary>
		/// Raw list edits: no ids, link registration, sheet lists or images are touched here.
		/// </summary>
		internal void RemoveItemAt(int index)
		{
			InnerList.RemoveAt(index);
		}

		/// <summary>
		/// An index at or past Count appends instead of inserting.
		/// </summary>
		internal void InsertItem(int index, BiffRecord shape)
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

		internal void RemoveItem(BiffRecord shape)
		{
			InnerList.Remove(shape);
		}

		/// <summary>
		/// Iterates over a snapshot because RemoveShape edits InnerList. Every record with a
		/// matching id is removed, so duplicate ids all go.
		/// </summary>
		internal void RemoveById(int id)
		{
			foreach (BiffRecord shape in new ArrayList(InnerList))
			{
				if (shape.fkt() == id)
				{
					RemoveShape(shape);
				}
			}
		}

		/// <summary>
		/// A positive count inserts rows at index and a negative count deletes -count rows there.
		/// Sheet comment and ffv lists are adjusted first. Then every record's formula bytes (fnx,
		/// plus the SmartArt or OLE buffer) are rewritten over their full length, and finally the
		/// anchors of records with flc() false are moved.
		/// </summary>
		internal void InsertRows(int index, int count, CellFormat3 target, bool flag)
		{
			if (count == 0)
			{
				return;
			}
			if (Sheet.fey().Count != 0)
			{
				Sheet.fey().akfb(index, count);
			}
			if (Sheet.ffv().Count != 0)
			{
				Sheet.ffv().afvh(index, count, target, flag);
			}
			foreach (BiffRecord shape in this)
			{
				if (shape.fnx() != null)
				{
					byte[] data = shape.fnx();
					ShapeWriter.rrd(target, flag, index, count, 0, 0, 0, data.Length - 1, data);
				}
				switch (shape.flm())
				{
				case ElementKind.SmartArt:
				{
					SmartArtShape smartArt = (SmartArtShape)shape;
					if (smartArt.trv() != null)
					{
						byte[] data = smartArt.trv();
						ShapeWriter.rrd(target, flag, index, count, 0, 0, 0, data.Length - 1, data);
					}
					break;
				}
				case ElementKind.OleObject:
				{
					OleObjectShape oleObject = (OleObjectShape)shape;
					if (oleObject.aesn() != null)
					{
						byte[] data = oleObject.aesn();
						ShapeWriter.rrd(target, flag, index, count, 0, 0, 0, data.Length - 1, data);
					}
					break;
				}
				}
				if (shape.flc())
				{
					continue;
				}
				switch (shape.flo())
				{
				case CellFlag.OneCell:
				{
					// OneCell: anchors above index stay. A row that falls inside a deleted band
					// snaps to index with offset 0. Example: deleting 3 rows at 10 moves row 11 to
					// 10 and row 15 to 12. A result beyond 1048575 throws.
					int firstRow = shape.flp();
					if (index > firstRow)
					{
						break;
					}
					if (count >= 0 || index - count <= firstRow)
					{
						firstRow += count;
					}
					else
					{
						shape.fls(0);
						firstRow = index;
					}
					if (firstRow > 1048575)
					{
						throw new FormulaException(ErrorCode.OutOfRange, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 4));
					}
					shape.flq(firstRow);
					break;
				}
				case CellFlag.TwoCell:
				{
					int firstRow = shape.flp();
					int lastRow = shape.fly();
					int lastOffset = shape.fma();
					// TwoCell insert: a record starting above index is stretched only if index
					// falls within its effective span, where a bottom offset of 0 means it ends
					// one row earlier. The +1 restores that convention afterwards. Example: rows
					// 5..9 with bottom offset 0 and 2 rows inserted at 7 become 5..11. Records
					// starting at or below index move whole.
					if (count > 0)
					{
						if (index > firstRow)
						{
							if (lastOffset == 0)
							{
								lastRow--;
							}
							if (index > lastRow)
							{
								break;
							}
							lastRow += count;
							if (lastOffset == 0)
							{
								lastRow++;
							}
							shape.fkw().ofi().abxu(lastRow);
						}
						else
						{
							firstRow += count;
							lastRow += count;
							if (firstRow > 1048575 || lastRow > 1048575)
							{
								throw new FormulaException(ErrorCode.OutOfRange, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 4));
							}
							shape.fkw().ofi().abxq(firstRow);
							shape.fkw().ofi().abxu(lastRow);
						}
						break;
					}
					// TwoCell delete: removedEnd is the last deleted row; index 10 with count -3
					// gives 12. A record starting at or above index keeps its top. Its bottom
					// snaps to index with offset 0 if the band covers its end, and otherwise moves
					// up by 3.
					int end = (lastOffset == 0) ? (lastRow - 1) : lastRow;
					int removedEnd = index - count - 1;
					if (index >= firstRow)
					{
						if (index > end)
						{
							break;
						}
						if (removedEnd >= end)
						{
							shape.fkw().ofi().abxu(index);
							shape.fkw().ofi().abxw(0);
						}
						else
						{
							shape.fkw().ofi().abxu(lastRow + count);
						}
					}
					else if (removedEnd >= firstRow)
					{
						if (removedEnd >= end)
						{
							shape.fkw().ofi().abxq(index);
							shape.fkw().ofi().abxk(0);
							shape.fkw().ofi().abxu(index);
							shape.fkw().ofi().abxw(0);
						}
						else
						{
							firstRow = index;
							shape.fkw().ofi().abxk(0);
							lastRow += count;
							shape.fkw().ofi().abxq(firstRow);
							shape.fkw().ofi().abxu(lastRow);
						}
					}
					else
					{
						firstRow += count;
						lastRow += count;
						shape.fkw().ofi().abxq(firstRow);
						shape.fkw().ofi().abxu(lastRow);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Column counterpart of InsertRows with the same rules and cases. Column indexes above
		/// 16383 throw, with ErrorCode.InvalidOperation rather than OutOfRange.
		/// </summary>
		internal void InsertColumns(int index, int count, CellFormat3 target, bool flag)
		{
			if (count == 0)
			{
				return;
			}
			if (Sheet.fey().Count != 0)
			{
				Sheet.fey().akfc(index, count);
			}
			if (Sheet.ffv().Count != 0)
			{
				Sheet.ffv().afvg(index, count, target, flag);
			}
			foreach (BiffRecord shape in this)
			{
				if (shape.fnx() != null)
				{
					byte[] data = shape.fnx();
					ShapeWriter.rrb(target, flag, index, count, 0, 0, 0, data.Length - 1, data);
				}
				switch (shape.flm())
				{
				case ElementKind.SmartArt:
				{
					SmartArtShape smartArt = (SmartArtShape)shape;
					if (smartArt.trv() != null)
					{
						byte[] data = smartArt.trv();
						ShapeWriter.rrb(target, flag, index, count, 0, 0, 0, data.Length - 1, data);
					}
					break;
				}
				case ElementKind.OleObject:
				{
					OleObjectShape oleObject = (OleObjectShape)shape;
					if (oleObject.aesn() != null)
					{
						byte[] data = oleObject.aesn();
						ShapeWriter.rrb(target, flag, index, count, 0, 0, 0, data.Length - 1, data);
					}
					break;
				}
				}
				if (shape.flc())
				{
					continue;
				}
				switch (shape.flo())
				{
				case CellFlag.OneCell:
				{
					int firstColumn = shape.flt();
					if (index > firstColumn)
					{
						break;
					}
					if (count >= 0 || index - count <= firstColumn)
					{
						firstColumn += count;
					}
					else
					{
						shape.flw(0);
						firstColumn = index;
					}
					if (firstColumn > 16383)
					{
						throw new FormulaException(ErrorCode.InvalidOperation, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 12));
					}
					shape.flu(firstColumn);
					break;
				}
				case CellFlag.TwoCell:
				{
					int firstColumn = shape.flt();
					int lastColumn = shape.fmc();
					int lastOffset = shape.fme();
					if (count > 0)
					{
						if (index > firstColumn)
						{
							if (lastOffset == 0)
							{
								lastColumn--;
							}
							if (index > lastColumn)
							{
								break;
							}
							lastColumn += count;
							if (lastOffset == 0)
							{
								lastColumn++;
							}
							shape.fkw().ofi().abxr(lastColumn);
						}
						else
						{
							firstColumn += count;
							lastColumn += count;
							if (firstColumn > 16383 || lastColumn > 16383)
							{
								throw new FormulaException(ErrorCode.InvalidOperation, FilePassRecord.b("\udb11\udd8f\udd9e\udce4\udce7\udde6\udb05\udbbf\udb93\udc44\udb93\udc44\udc0c", 12));
							}
							shape.fkw().ofi().abxt(firstColumn);
							shape.fkw().ofi().abxr(lastColumn);
						}
						break;
					}
					int end = (lastOffset == 0) ? (lastColumn - 1) : lastColumn;
					int removedEnd = index - count - 1;
					if (index >= firstColumn)
					{
						if (index > end)
						{
							break;
						}
						if (removedEnd >= end)
						{
							shape.fkw().ofi().abxr(index);
							shape.fkw().ofi().abxm(0);
						}
						else
						{
							shape.fkw().ofi().abxr(lastColumn + count);
						}
					}
					else if (removedEnd >= firstColumn)
					{
						if (removedEnd >= end)
						{
							shape.fkw().ofi().abxt(index);
							shape.fkw().ofi().abxv(0);
							shape.fkw().ofi().abxr(index);
							shape.fkw().ofi().abxm(0);
						}
						else
						{
							firstColumn = index;
							shape.fkw().ofi().abxv(0);
							lastColumn += count;
							shape.fkw().ofi().abxt(firstColumn);
							shape.fkw().ofi().abxr(lastColumn);
						}
					}
					else
					{
						firstColumn += count;
						lastColumn += count;
						shape.fkw().ofi().abxt(firstColumn);
						shape.fkw().ofi().abxr(lastColumn);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Moves cells in range by offset in the direction given by mode. Sheet comments and the
		/// ffv list are updated for every mode. For MoveUp and MoveLeft the method stops there,
		/// leaving record anchors and formula bytes as they are. For other modes the formula bytes
		/// are rewritten, and only MoveDown and MoveRight then move anchors.
		/// </summary>
		internal void ShiftRange(ArrowTheme range, int offset, WrapMode2 mode, CellFormat3 target, bool flag)
		{
			if (offset == 0)
			{
				return;
			}
			if (Sheet.fey().Count != 0)
			{
				Sheet.fey().akfc(range, offset, mode);
			}
			if (Sheet.ffv().Count != 0)
			{
				Sheet.ffv().afvh(range, offset, mode, target, flag);
			}
			if (mode == WrapMode2.MoveUp || mode == WrapMode2.MoveLeft)
			{
				return;
			}
			foreach (BiffRecord shape in this)
			{
				if (shape.fnx() != null)
				{
					byte[] data = shape.fnx();
					ShapeWriter.rrb(range, offset, mode, target, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
				}
				switch (shape.flm())
				{
				case ElementKind.SmartArt:
				{
					SmartArtShape smartArt = (SmartArtShape)shape;
					if (smartArt.trv() != null)
					{
						byte[] data = smartArt.trv();
						ShapeWriter.rrb(range, offset, mode, target, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
					}
					break;
				}
				case ElementKind.OleObject:
				{
					OleObjectShape oleObject = (OleObjectShape)shape;
					if (oleObject.aesn() != null)
					{
						byte[] data = oleObject.aesn();
						ShapeWriter.rrb(range, offset, mode, target, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
					}
					break;
				}
				}
			}
			switch (mode)
			{
			case WrapMode2.MoveDown:
				ShiftRows(range, offset);
				break;
			case WrapMode2.MoveRight:
				ShiftColumns(range, offset);
				break;
			}
		}

		/// <summary>
		/// Only records whose rows fit within the range's row bounds move. OneCell records at or
		/// right of the range's first column move by offset. TwoCell records starting left of the
		/// range get their last column moved, and the rest get their first column moved.
		/// </summary>
		private void ShiftColumns(ArrowTheme range, int offset)
		{
			foreach (BiffRecord shape in this)
			{
				if (shape.flc())
				{
					continue;
				}
				switch (shape.flo())
				{
				case CellFlag.OneCell:
				{
					int column = shape.flt();
					int firstRow = shape.flp();
					int lastRow = shape.fly();
					if (column >= range.pje && range.pjc <= firstRow && range.pjd >= lastRow)
					{
						shape.fkw().ofi().abxt(column + offset);
					}
					break;
				}
				case CellFlag.TwoCell:
				{
					int column = shape.flt();
					int firstRow = shape.flp();
					int lastRow = shape.fly();
					if (range.pjc > firstRow || range.pjd < lastRow)
					{
						break;
					}
					if (column < range.pje)
					{
						if (column <= range.pjf)
						{
							ShapeTransform transform = shape.fkw().ofi();
							transform.abxr(transform.abxq() + offset);
						}
					}
					else
					{
						ShapeTransform transform = shape.fkw().ofi();
						transform.abxt(transform.abxs() + offset);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Row counterpart of ShiftColumns. Records must fit within the range's column bounds.
		/// OneCell records move when their row is at or above the range's first row, and TwoCell
		/// records move their last row if they start above the range, otherwise their first row.
		/// </summary>
		private void ShiftRows(ArrowTheme range, int offset)
		{
			foreach (BiffRecord shape in this)
			{
				if (shape.flc())
				{
					continue;
				}
				switch (shape.flo())
				{
				case CellFlag.OneCell:
				{
					int firstColumn = shape.flt();
					int lastColumn = shape.fmc();
					int row = shape.flp();
					if (range.pje <= firstColumn && range.pjf >= lastColumn && row <= range.pjc)
					{
						shape.flq(row + offset);
					}
					break;
				}
				case CellFlag.TwoCell:
				{
					int firstColumn = shape.flt();
					int lastColumn = shape.fmc();
					int row = shape.flp();
					if (range.pje > firstColumn || range.pjf < lastColumn)
					{
						break;
					}
					if (row < range.pjc)
					{
						if (row <= range.pjd)
						{
							ShapeTransform transform = shape.fkw().ofi();
							transform.abxu(transform.abxv() + offset);
						}
					}
					else
					{
						ShapeTransform transform = shape.fkw().ofi();
						transform.abxq(transform.abxp() + offset);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Children of a group (fky() true) are removed first, recursively. List removal ignores a
		/// record that is absent. Only CellFormat3 owners then drop the record from the sheet's
		/// per-kind lists and pass it to fdv when that is set.
		/// </summary>
		internal void RemoveShape(BiffRecord shape)
		{
			if (shape.fky())
			{
				BiffRecord[] children = ((GroupShape)shape).aicr();
				if (children != null && children.Length != 0)
				{
					for (int i = 0; i < children.Length; i++)
					{
						RemoveShape(children[i]);
					}
				}
			}
			InnerList.Remove(shape);
			if (!(owner is CellFormat3))
			{
				return;
			}
			switch (shape.flm())
			{
			case ElementKind.Chart:
				sheet.ffv().afvg(((ControlShape)shape).afvc());
				break;
			case ElementKind.Form:
				sheet.fgd().axzf((FormShape)shape);
				break;
			case ElementKind.Picture:
				sheet.ffz().yor((PictureShape)shape);
				// The picture leaves the list before its image is released, so IsImageUsed no
				// longer counts this picture.
				ReleaseImage(((PictureShape)shape).aush());
				break;
			case ElementKind.Connector:
				sheet.fge().autr((ConnectorShape)shape);
				break;
			case ElementKind.OleObject:
			{
				// Removing an OLE object lowers by one the counter reached through Link.abwm().
				ShapeCounter counter = Link.abwm();
				counter.aeom(counter.aeol() - 1);
				break;
			}
			case ElementKind.TextBox:
				sheet.fgf().odx((TextBoxShape)shape);
				break;
			case ElementKind.Comment:
				sheet.fey().akfa(((ShapeAnchorSource)shape).wto());
				break;
			}
			CellFormat3 owningSheet = (CellFormat3)owner;
			if (owningSheet.fdv != null)
			{
				owningSheet.fdv.alaf(shape);
			}
		}

		/// <summary>
		/// Image indexes are 1-based, 0 meaning none, so index n is entry n-1 of the image list. An
		/// image still used anywhere in the workbook only has rcp() called on its entry. Otherwise
		/// the entry is removed, and every later index in every sheet is shifted down by
		/// OnImageRemoved.
		/// </summary>
		internal void ReleaseImage(int imageIndex)
		{
			if (imageIndex == 0)
			{
				return;
			}
			if (IsImageUsed(imageIndex))
			{
				link.abwj().ogi().tqt(imageIndex - 1).rcp();
				return;
			}
			link.abwj().ogi().RemoveAt(imageIndex - 1);
			OnImageRemoved(imageIndex);
		}

		/// <summary>
		/// Checks every sheet in the context that has a drawing collection (fhg set, fhf
		/// non-empty), so one picture's removal does not drop an image another sheet still uses.
		/// </summary>
		internal bool IsImageUsed(int imageIndex)
		{
			for (int i = 0; i < Context.Count; i++)
			{
				CellFormat3 item = Context.hsk(i);
				if (item.fhg() != null && item.fhf().Count > 0 && item.fhf().ContainsImage(imageIndex))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Pictures and text boxes keep their image index in property 16644, read with a default of
		/// 0 that never matches. Chart records are searched through the chart's own collection.
		/// </summary>
		internal bool ContainsImage(int imageIndex)
		{
			for (int i = 0; i < Count; i++)
			{
				ElementKind kind = this[i].flm();
				if (kind == ElementKind.Chart)
				{
					ShapeCollection shapes = ((ControlShape)this[i]).afvc().jqx();
					if (shapes != null && shapes.ContainsImage(imageIndex))
					{
						return true;
					}
				}
				else if (kind == ElementKind.Picture || kind == ElementKind.TextBox)
				{
					int index = this[i].fkw().ofd().yoz(16644, 0);
					if (index != 0 && index == imageIndex)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Runs after an image entry is removed so that every sheet's pictures still point at the
		/// right entries.
		/// </summary>
		internal void OnImageRemoved(int imageIndex)
		{
			for (int i = 0; i < Context.Count; i++)
			{
				CellFormat3 item = Context.hsk(i);
				if (item.fhg() != null && item.fhf().Count > 0)
				{
					item.fhf().ShiftImageIndexes(imageIndex);
				}
			}
		}

		/// <summary>
		/// Indexes above the removed one drop by one and lower ones stay. Example: removing 3 turns
		/// 4 into 3 and 5 into 4, and leaves 2 as is. Charts are handled recursively.
		/// </summary>
		internal void ShiftImageIndexes(int imageIndex)
		{
			for (int i = 0; i < Count; i++)
			{
				ElementKind kind = this[i].flm();
				if (kind == ElementKind.Chart)
				{
					ShapeCollection shapes = ((ControlShape)this[i]).afvc().jqx();
					if (shapes != null)
					{
						shapes.ShiftImageIndexes(imageIndex);
					}
				}
				else if (kind == ElementKind.Picture || kind == ElementKind.TextBox)
				{
					int index = this[i].fkw().ofd().yoz(16644, 0);
					if (index != 0 && index > imageIndex)
					{
						this[i].fkw().ofd().yov(16644, PropertyKind.Default, index - 1);
					}
				}
			}
		}

		/// <summary>
		/// A record whose id is already non-zero keeps it and is not registered again, and 0 is
		/// returned. Otherwise lastShapeId goes up (7 becomes 8), the record takes it, and the
		/// link's result for the stream is returned. Duplicate ids are not checked.
		/// </summary>
		internal int Add(BiffRecord shape, Stream stream)
		{
			int result = 0;
			if (shape.fkt() == 0)
			{
				lastShapeId++;
				shape.fjj(lastShapeId);
				result = link.abwl(shape, stream);
			}
			InnerList.Add(shape);
			return result;
		}

		/// <summary>
		/// Stream-less form of Add with the same id rule: only a record with id 0 gets the next id
		/// and link registration.
		/// </summary>
		internal void Add(BiffRecord shape)
		{
			if (shape.fkt() == 0)
			{
				lastShapeId++;
				shape.fjj(lastShapeId);
				link.abwl(shape);
			}
			InnerList.Add(shape);
		}

		/// <summary>
		/// Appends without assigning an id or registering with the link.
		/// </summary>
		internal void AddExisting(BiffRecord shape, Stream stream)
		{
			InnerList.Add(shape);
		}

		/// <summary>
		/// True when the owner is a ChartHost; several creators return null or skip sheet
		/// registration on this.
		/// </summary>
		internal bool IsChart
		{
			get
			{
				return owner is ChartHost;
			}
		}

		/// <summary>
		/// Tests for CellFormat; Group returns null when this is true.
		/// </summary>
		internal bool IsCellFormat
		{
			get
			{
				return owner is CellFormat;
			}
		}

		internal object Owner
		{
			get
			{
				return owner;
			}
		}

		internal ArrayList FindByKind(ElementKind kind)
		{
			ArrayList result = new ArrayList();
			return result;
		}

		internal WorkbookContext Context
		{
			get
			{
				return context;
			}
		}

		/// <summary>
		/// Applies an index map to ffv and to each record's formula bytes and fkx().ypb entries.
		/// Map keys are 0-based ints while the bytes hold 1-based values read in the platform's
		/// byte order by BitConverter. Records without ypb entries only get their formula bytes
		/// remapped.
		/// </summary>
		internal void RemapIndexes(Hashtable map)
		{
			if (sheet.ffv().Count > 0)
			{
				sheet.ffv().afvh(map);
			}
			int value = 0;
			int index = 0;
			int offset = 0;
			foreach (BiffRecord shape in this)
			{
				if (shape.fnx() != null)
				{
					ShapeWriter.rrb(shape.fnx(), 0, shape.fnx().Length - 1, map, context);
				}
				if (shape.fkx().ypb == null || shape.fkx().ypb.Count == 0)
				{
					continue;
				}
				foreach (byte[] data in shape.fkx().ypb)
				{
					// The first byte chooses the layout; other values are left alone. For 4, the
					// ushort at byte 4 is an offset, and the index sits at 6 + offset. Example:
					// offset 2 and a stored 5 give key 4; if the map sends 4 to 9, the bytes at
					// 8..9 become 10.
					byte kind = data[0];
					if (kind == 4)
					{
						offset = BitConverter.ToUInt16(data, 4);
						index = BitConverter.ToUInt16(data, 6 + offset) - 1;
						if (map[index] != null)
						{
							value = (int)map[index] + 1;
							Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, 6 + offset, 2);
						}
					}
					else if (kind == 9)
					{
						offset = BitConverter.ToUInt16(data, 4);
						if (offset != 0)
						{
							offset = BitConverter.ToUInt16(data, 6);
							ShapeWriter.rrb(data, 12, 12 + offset, map, context);
						}
					}
				}
			}
		}

		internal CellFormat3 Sheet
		{
			get
			{
				return sheet;
			}
		}

		/// <summary>
		/// True if any record is of kind Text.
		/// </summary>
		internal bool HasText
		{
			get
			{
				foreach (BiffRecord shape in this)
				{
					if (shape.flm() == ElementKind.Text)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// For each record with a non-empty fig and an fkx() holder, ypj is called with context,
		/// sheet and fig. Charts get jtd. Formula bytes, and the second buffer of SmartArt and OLE
		/// records, are replaced by ShapeText.aadj's result from offset 0.
		/// </summary>
		internal void RefreshData()
		{
			byte[] data = null;
			for (int i = 0; i < Count; i++)
			{
				BiffRecord shape = this[i];
				if (shape.fig != null && shape.fig != "" && shape.fkx() != null)
				{
					shape.fkx().ypj(context, sheet, shape.fig);
				}
				switch (shape.flm())
				{
				case ElementKind.Chart:
				{
					ChartHost chart = ((ControlShape)shape).afvc();
					chart.jtd();
					break;
				}
				case ElementKind.SmartArt:
				{
					data = shape.fnx();
					if (data != null)
					{
						shape.fkj(ShapeText.aadj(data, 0));
					}
					SmartArtShape smartArt = (SmartArtShape)shape;
					data = smartArt.trv();
					if (data != null)
					{
						smartArt.trw(ShapeText.aadj(data, 0));
					}
					break;
				}
				case ElementKind.OleObject:
				{
					data = shape.fnx();
					if (data != null)
					{
						shape.fkj(ShapeText.aadj(data, 0));
					}
					OleObjectShape oleObject = (OleObjectShape)shape;
					data = oleObject.aesn();
					if (data != null)
					{
						oleObject.aesm(ShapeText.aadj(data, 0));
					}
					break;
				}
				default:
					data = shape.fnx();
					if (data != null)
					{
						shape.fkj(ShapeText.aadj(data, 0));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Same structure as RefreshData: fjv runs on every record and charts get jtc. Each formula
		/// buffer is replaced through ShapeBytes.fza(data, 0, 0, 0, false).
		/// </summary>
		internal void ResetData()
		{
			byte[] data = null;
			for (int i = 0; i < Count; i++)
			{
				BiffRecord shape = this[i];
				shape.fjv();
				switch (shape.flm())
				{
				case ElementKind.Chart:
				{
					ChartHost chart = ((ControlShape)shape).afvc();
					chart.jtc();
					break;
				}
				case ElementKind.SmartArt:
				{
					data = shape.fnx();
					if (data != null)
					{
						shape.fkj(ShapeBytes.fza(data, 0, 0, 0, false));
					}
					SmartArtShape smartArt = (SmartArtShape)shape;
					data = smartArt.trv();
					if (data != null)
					{
						smartArt.trw(ShapeBytes.fza(data, 0, 0, 0, false));
					}
					break;
				}
				case ElementKind.OleObject:
				{
					data = shape.fnx();
					if (data != null)
					{
						shape.fkj(ShapeBytes.fza(data, 0, 0, 0, false));
					}
					OleObjectShape oleObject = (OleObjectShape)shape;
					data = oleObject.aesn();
					if (data != null)
					{
						oleObject.aesm(ShapeBytes.fza(data, 0, 0, 0, false));
					}
					break;
				}
				default:
					data = shape.fnx();
					if (data != null)
					{
						shape.fkj(ShapeBytes.fza(data, 0, 0, 0, false));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Creates and adds a record with no position. Forms and connectors are also entered in the
		/// sheet's lists. Kinds without a case become a plain BiffRecord whose third constructor
		/// argument is null, unlike the Empty records elsewhere, which pass this.
		/// </summary>
		internal BiffRecord CreateShape(ElementKind kind)
		{
			BiffRecord shape = null;
			switch (kind)
			{
			case ElementKind.Group:
				shape = new GroupShape(this);
				Add(shape);
				break;
			case ElementKind.Arc:
				shape = new ArcShape(this);
				Add(shape);
				break;
			case ElementKind.Oval:
				shape = new OvalShape(this);
				Add(shape);
				break;
			case ElementKind.Polygon:
				shape = new PolygonShape(this);
				Add(shape);
				break;
			case ElementKind.Button:
				shape = new ButtonShape(this);
				Add(shape);
				break;
			case ElementKind.Form:
				shape = new FormShape(this);
				Add(shape);
				Sheet.fgd().axzg((FormShape)shape);
				break;
			case ElementKind.Label:
				shape = new LabelShape(this);
				Add(shape);
				break;
			case ElementKind.Connector:
				shape = new ConnectorShape(this);
				Add(shape);
				Sheet.fge().autq((ConnectorShape)shape);
				break;
			case ElementKind.ComboBox:
				shape = new ComboBoxShape(this);
				Add(shape);
				break;
			case ElementKind.CheckBox:
				shape = new CheckBoxShape(this);
				Add(shape);
				break;
			case ElementKind.Rectangle:
				shape = new RectangleShape(this);
				Add(shape);
				break;
			case ElementKind.Freeform:
				shape = new FreeformShape(this);
				Add(shape);
				break;
			case ElementKind.SmartArt:
				shape = new SmartArtShape(this);
				Add(shape);
				break;
			case ElementKind.Text:
				shape = new TextShape(this);
				Add(shape);
				break;
			case ElementKind.OleObject:
				shape = new OleObjectShape(this);
				Add(shape);
				break;
			case ElementKind.EmbeddedObject:
				shape = new ObjectShape(this);
				Add(shape);
				break;
			default:
				shape = new BiffRecord(this, kind, null);
				Add(shape);
				break;
			}
			return shape;
		}
	}
}
