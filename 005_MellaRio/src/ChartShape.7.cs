/*
 * Represents one drawing shape in a shape collection and sets up its drawing records at
 * construction. Each constructor picks the shape kind and builds a record factory and a layout
 * context. It then writes that kind's default shape type and option-table entries, either through
 * ApplyRecordStyle or, for auto shapes, directly. The fill, style and rule helpers are created
 * lazily and cached in private fields. Changes to the name, alternative text and print flag call
 * Notify before they store the new value.
 */
using System;

using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>

/// Represents a drawing shape.

/// </summary>

internal partial class ChartShape
{
	#region Fileds

	internal ChangeHost OwningWorkbook;

	internal string Title;

	internal string DisplayLabel;

	internal ShapeCollection Context;

	internal LayoutContext Properties;

	internal RecordFactory3 Records;

	internal ushort ShapeId;

	internal object Tag;

	internal bool IsVisible;

	internal string Description;

	/// <summary>
	/// Created by the constructors only when the workbook settings use default formatting, so it
	/// can be null. Read through PageSetup or FetchPageSetup and replaced through AssignPageSetup.
	/// </summary>
	private BorderFormat Border;

	private string commentText;

	/// <summary>
	/// Cached fill format. The Shapes property and EnsureShapes create it; GetShapes returns it
	/// without creating it.
	/// </summary>
	private FillFormat2 Fill;

	private CellFormatProxy styleSet;

	/// <summary>
	/// Cached rule set. FormatRules creates it on first read; GetFormatRules may return null.
	/// </summary>
	private ConditionalFormats2 Series;

	internal bool HasGridlines;

	private RectangleF Bounds;

	internal bool BoundsCached;

	protected byte[] ImageBytes;

	internal CellValueSource Layout;

	private string Caption;

	private CacheOptions options;

	#endregion


	#region Construct

	/// <summary>

	/// Initializes a new instance of the <see cref="ChartShape"/> class.

	/// </summary>

	/// <param name="context">The owning shape collection.</param>

	/// <param name="kind">The kind of the shape.</param>

	/// <param name="tag">The tag.</param>

	internal ChartShape(ShapeCollection context, ElementKind4 kind, object tag)
	{
		// Context is assigned first because the layout context on the next lines is built from
		// Context.DrawingLink().
		Context = context;
		Records = new RecordFactory3(kind);
		Properties = new LayoutContext(this, Context.DrawingLink());
		Tag = tag;
		ShapeId = 0;
		// Kind-specific defaults are applied before the border check below. For Text and Comment
		// kinds this can already create the cached fill through the Shapes property.
		ApplyRecordStyle();
		// Pictures get no default border in this constructor, while the constructor that takes a
		// shape type creates one for every kind.
		if (GetSourcePalette().GetSettings().UsesDefaultFormatting() && kind != ElementKind4.Picture)
			Border = new BorderFormat(Flags());
	}

	/// <summary>

	/// Initializes a new instance of the <see cref="ChartShape"/> class.

	/// </summary>

	/// <param name="context">The owning shape collection.</param>

	/// <param name="kind">The kind of the shape.</param>

	/// <param name="shapeType">The drawing shape type.</param>

	/// <param name="tag">The tag.</param>

	internal ChartShape(ShapeCollection context, ElementKind4 kind, ElementIndex shapeType, object tag)
	{
		Context = context;
		// A generic or unknown kind is replaced by the kind mapped from a concrete shape type, so
		// the record factory below is created for the derived kind. When shapeType is Nil the
		// passed kind is kept.
		if ((kind == ElementKind4.Unknown || kind == ElementKind4.AutoShape) && shapeType != ElementIndex.Nil)
			kind = ShapeCollection.GetKind(shapeType);

		Records = new RecordFactory3(kind);
		Properties = new LayoutContext(this, Context.DrawingLink());
		Tag = tag;
		ShapeId = 0;
		// An auto shape keeps the caller's shape type and gets the same three option entries that
		// ApplyRecordStyle writes for rectangles and ovals. Every other kind takes the standard
		// defaults.
		if (kind == ElementKind4.AutoShape)
		{
			GetProperties().GetShapeRecord().SetShapeType((short)shapeType);
			var table = GetProperties().GetOptionTable();
			table.SetOption(191, AccessFlags2.None, 524296);
			table.SetOption(385, AccessFlags2.None, 134217793);
			table.SetOption(448, AccessFlags2.None, 134217792);
		}
		else
			ApplyRecordStyle();

		if (GetSourcePalette().GetSettings().UsesDefaultFormatting())
			Border = new BorderFormat(Flags());
	}

	#endregion


	#region Properties

	/// <summary>

	/// Gets or sets the name of the shape.

	/// </summary>

	internal string Name
	{
		get
		{
			// With no explicit title set, the name comes from the text format, resolved against
			// the source palette. The result is null only when both the title and the text format
			// are null.
			if (Title == null && GetTextFormat() != null)
				return GetTextFormat().GetName(GetSourcePalette());
			return Title;
		}
		set
		{
			// Notify runs before the field changes, so listeners are told about the change while
			// the old name is still stored.
			Notify(CellFlags.Name);
			Title = value;
		}
	}

	/// <summary>

	/// Gets the index of the shape in its collection.

	/// </summary>

	public int Index
	{
		get { return FindIndex(); }
	}

	internal BorderFormat PageSetup
	{
		get { return Border; }
	}

	/// <summary>

	/// Gets or sets the alternative text of the shape.

	/// </summary>

	public string HeaderText
	{
		get
		{
			// A stored, non-empty alternative text is returned as is. Otherwise a label is built
			// from the shape id.
			string text = GetProperties().GetOptionTable().GetStringOption(50048);
			if (text != null && text != "")
				return text;

			// The number is the shape id relative to the first id of the drawing. For example,
			// shape id 2050 with first id 1025 gives 1025, and 1025 % 1024 gives 1.
			int number = GetProperties().GetShapeRecord().GetShapeId() - GetContext().DrawingLink().GetFirstShapeId();
			// A zero or negative offset falls back to the absolute shape id, so the label is never
			// numbered zero or below from the offset.
			if (number <= 0)
				return string.Concat(RecordTableEnumerator.GetText("", 12), GetProperties().GetShapeRecord().GetShapeId());

			number %= 1024;
			if (Dock() == ElementKind4.AutoShape)
				return string.Concat(RecordTableEnumerator.GetText("", 12), number);
			// Every kind except an auto shape gets its kind name placed in front of the shared
			// label text and number.
			return string.Concat(FormatMappings.BorderStyleToName(Dock()), RecordTableEnumerator.GetText("", 12), number);
		}
		set
		{
			Notify(CellFlags.HeaderText);
			GetProperties().GetOptionTable().SetOption(50048, AccessFlags2.Text, value);
		}
	}

	public string FooterText
	{
		get { return GetProperties().GetOptionTable().GetStringOption(50049); }
		set { GetProperties().GetOptionTable().SetOption(50049, AccessFlags2.Text, value); }
	}

	public string Comment
	{
		get { return commentText; }
		set { commentText = value; }
	}

	public FillOptions Margins
	{
		// A new wrapper is returned on every read, so callers should not rely on getting the same
		// instance back.
		get { return new FillOptions(this); }
	}

	public FillFormat3 Drawings
	{
		// Reading this forces the cached fill to be created through Shapes.
		get { return new FillFormat3(Shapes); }
	}

	/// <summary>

	/// Gets the fill format, creating it when needed.

	/// </summary>

	public FillFormat2 Shapes
	{
		get
		{
			if (Fill == null)
			{
				// Created with the last argument false, while EnsureShapes passes true. Either
				// path caches the same field, so whichever runs first decides that flag.
				Fill = new FillFormat2(new RecordBuilder(this, GetProperties().GetOptionTable(), GetSourcePalette().GetSettings()), this, GetSourcePalette().GetSettings(), false);
				// Picture fills take their visibility from IsVisible at the moment of creation.
				// Later changes to IsVisible are not passed on here.
				if (Fill.GetFillType() == CellTypeKind.Picture)
					Fill.GetVisibility().SetVisible(IsVisible);
			}
			return Fill;
		}
	}

	public CellStyleBuilder Hyperlinks
	{
		get { return new CellStyleBuilder(this); }
	}

	public CellFormatProxy Styles
	{
		get
		{
			if (styleSet == null)
				styleSet = new CellFormatProxy(this);
			return styleSet;
		}
	}

	internal ConditionalFormats2 FormatRules
	{
		get
		{
			if (Series == null)
				Series = new ConditionalFormats2(this, GetProperties().GetOptionTable());
			return Series;
		}
	}

	internal bool HasContent
	{
		get
		{
			// Each drawable kind is checked through its own subclass cast. A mismatched runtime
			// type throws an InvalidCastException. Text, button, check box, option button, label,
			// group box and comment kinds always report content. Every other kind reports none.
			switch (Dock())
			{
				case ElementKind4.Rectangle:
					return ((ShapeRectangle)this).CurrentOptions() != null;
				case ElementKind4.Oval:
					return ((LinkedSheetObject)this).CurrentOptions() != null;
				case ElementKind4.Arc:
					return ((TypedRecord)this).CurrentOptions() != null;
				case ElementKind4.AutoShape:
					return ((ChartHolder)this).CurrentOptions() != null;
				case ElementKind4.Text:
				case ElementKind4.Button:
				case ElementKind4.CheckBox:
				case ElementKind4.OptionButton:
				case ElementKind4.Label:
				case ElementKind4.GroupBox:
				case ElementKind4.Comment:
					return true;
				default:
					return false;
			}
		}
	}

	/// <summary>

	/// Gets or sets whether the shape is printed.

	/// </summary>

	public bool PrintGridlines
	{
		// The flag is read from option entry 959 and defaults to false when absent. Comment shapes
		// get an explicit value for this entry in ApplyRecordStyle.
		get { return GetProperties().GetOptionTable().GetBoolOption(959, 1, false); }
		set
		{
			Notify(CellFlags.PrintGridlines);
			GetProperties().GetOptionTable().SetOption(959, 1, value);
		}
	}

	#endregion


	#region Methods

	/// <summary>

	/// Moves the shape to the given position in its collection.

	/// </summary>

	/// <param name="index">The new position.</param>

	public void MoveTo(int index)
	{
		// The index is looked up again on each call, which costs a linear scan of the collection.
		int current = FindIndex();
		if (current == index)
			return;

		ChartShape shape = Context.ShapeAt(current);
		// The shape is removed before it is inserted, so the target index applies to the list
		// after removal. For example, moving from 1 to 3 in a five-item list inserts at 3 of the
		// remaining four.
		Context.RemoveAt2(current);
		Context.InsertShape(index, shape);
	}

	/// <summary>

	/// Finds the position of the shape in its collection.

	/// </summary>

	/// <returns>The position, or -1 when the shape is not found.</returns>

	internal int FindIndex()
	{
		// A shape with no collection reports position 0, not -1.
		if (Context == null)
			return 0;

		for (int i = 0; i < Context.Count; i++)
		{
			// Comparison is by reference, so an equal but distinct shape does not match.
			if (Context.ShapeAt(i) == this)
				return i;
		}
		return -1;
	}

	/// <summary>

	/// Applies the default drawing options for the kind of the shape.

	/// </summary>

	private void ApplyRecordStyle()
	{
		// With default formatting, several kinds set fill and line weight through the fill and
		// margin objects instead of writing the option entries used in the else branches.
		bool useDefaults = GetSourcePalette().GetSettings().UsesDefaultFormatting();
		var table = GetProperties().GetOptionTable();
		var shape = GetProperties().GetShapeRecord();

		// Every case returns right after writing its defaults, so only one kind's settings are
		// ever applied. Kinds not listed get only the fallback shape type.
		switch (Dock())
		{
			case ElementKind4.Group:
				shape.SetShapeType(0);
				shape.SetGroup(true);
				table.SetOption(127, AccessFlags2.None, 262148);
				return;

			case ElementKind4.Line:
				shape.SetShapeType(20);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(324, AccessFlags2.None, 4);
				table.SetOption(383, AccessFlags2.None, 65536);
				table.SetOption(447, AccessFlags2.None, 1048576);
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 1048592);
				return;

			case ElementKind4.Rectangle:
				shape.SetShapeType(1);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(385, AccessFlags2.None, 134217793);
				table.SetOption(448, AccessFlags2.None, 134217792);
				return;

			case ElementKind4.Oval:
				shape.SetShapeType(3);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(385, AccessFlags2.None, 134217793);
				table.SetOption(448, AccessFlags2.None, 134217792);
				return;

			case ElementKind4.Arc:
				shape.SetShapeType(19);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(385, AccessFlags2.None, 134217793);
				table.SetOption(447, AccessFlags2.None, 1048576);
				table.SetOption(448, AccessFlags2.None, 134217792);
				return;

			case ElementKind4.Chart:
				table.SetOption(127, AccessFlags2.None, 17039620);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(385, AccessFlags2.None, 134217806);
				table.SetOption(387, AccessFlags2.None, 134217805);
				table.SetOption(447, AccessFlags2.None, 1048592);
				table.SetOption(448, AccessFlags2.None, 134217805);
				table.SetOption(511, AccessFlags2.None, 524296);
				table.SetOption(575, AccessFlags2.None, 131072);
				shape.SetShapeType(201);
				return;

			case ElementKind4.Text:
				shape.SetShapeType(202);
				table.SetOption(128, AccessFlags2.None, 30019360);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 524296);
				if (useDefaults)
				{
					// Going through Shapes creates and caches the fill during construction.
					Shapes.SetFillType(CellTypeKind.Solid);
					Shapes.GetForeColor().SetColor(Color.White);
					Margins.SetWeight(0.75);
				}
				else
					table.SetOption(385, AccessFlags2.None, 134217793);
				table.SetOption(448, AccessFlags2.None, 134217792);
				return;

			case ElementKind4.Button:
				shape.SetShapeType(201);
				table.SetOption(127, AccessFlags2.None, 16777472);
				table.SetOption(128, AccessFlags2.None, 30019308);
				table.SetOption(133, AccessFlags2.None, 1);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 1703944);
				table.SetOption(385, AccessFlags2.None, 134217793);
				table.SetOption(447, AccessFlags2.None, 1048576);
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 524288);
				return;

			case ElementKind4.Picture:
				shape.SetShapeType(75);
				table.SetOption(511, AccessFlags2.None, 1572864);
				return;

			case ElementKind4.CheckBox:
				shape.SetShapeType(201);
				table.SetOption(127, AccessFlags2.None, 16777472);
				table.SetOption(128, AccessFlags2.None, 30019320);
				table.SetOption(133, AccessFlags2.None, 1);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 1703944);
				table.SetOption(383, AccessFlags2.None, 2687017);
				if (useDefaults)
					Shapes.SetFillType(CellTypeKind.None);
				else
				{
					table.SetOption(385, AccessFlags2.None, 134217793);
					table.SetOption(447, AccessFlags2.None, 1048576);
				}
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 524288);
				// Check boxes, option buttons and labels turn off both text auto settings. The
				// group box turns off only auto fill, and list and combo boxes only auto line.
				GetTextFormat().SetAutoFill(false);
				GetTextFormat().SetAutoLine(false);
				return;

			case ElementKind4.OptionButton:
				shape.SetShapeType(201);
				GetTextFormat().SetAutoFill(false);
				GetTextFormat().SetAutoLine(false);
				table.SetOption(127, AccessFlags2.None, 16777472);
				table.SetOption(128, AccessFlags2.None, 30019260);
				table.SetOption(133, AccessFlags2.None, 1);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 1703944);
				table.SetOption(383, AccessFlags2.None, 2687017);
				if (useDefaults)
					Shapes.SetFillType(CellTypeKind.None);
				else
				{
					table.SetOption(385, AccessFlags2.None, 134217793);
					table.SetOption(447, AccessFlags2.None, 1048576);
				}
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 524416);
				return;

			case ElementKind4.Label:
				shape.SetShapeType(201);
				table.SetOption(127, AccessFlags2.None, 16777472);
				table.SetOption(128, AccessFlags2.None, 30019656);
				table.SetOption(133, AccessFlags2.None, 1);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 1703944);
				if (useDefaults)
					Shapes.SetFillType(CellTypeKind.None);
				else
				{
					table.SetOption(385, AccessFlags2.None, 134217795);
					table.SetOption(387, AccessFlags2.None, 134217795);
					table.SetOption(447, AccessFlags2.None, 1114129);
				}
				table.SetOption(448, AccessFlags2.None, 134217792);
				GetTextFormat().SetAutoFill(false);
				GetTextFormat().SetAutoLine(false);
				return;

			// Spinners and scroll bars share one setup, and so do list and combo boxes.
			case ElementKind4.Spinner:
			case ElementKind4.ScrollBar:
				shape.SetShapeType(201);
				table.SetOption(127, AccessFlags2.None, 17039620);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(448, AccessFlags2.None, 134217792);
				return;

			case ElementKind4.ListBox:
			case ElementKind4.ComboBox:
				shape.SetShapeType(201);
				GetTextFormat().SetAutoLine(false);
				table.SetOption(127, AccessFlags2.None, 17039620);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 524416);
				return;

			case ElementKind4.GroupBox:
				shape.SetShapeType(201);
				table.SetOption(127, AccessFlags2.None, 16777472);
				table.SetOption(128, AccessFlags2.None, 30019476);
				table.SetOption(133, AccessFlags2.None, 1);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 1703944);
				if (useDefaults)
					Shapes.SetFillType(CellTypeKind.None);
				else
					table.SetOption(447, AccessFlags2.None, 1048576);
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 524416);
				GetTextFormat().SetAutoFill(false);
				return;

			case ElementKind4.OleObject:
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(385, AccessFlags2.None, 134217793);
				table.SetOption(387, AccessFlags2.None, 134217793);
				table.SetOption(447, AccessFlags2.None, 1048592);
				table.SetOption(448, AccessFlags2.None, 134217792);
				table.SetOption(511, AccessFlags2.None, 524296);
				table.SetOption(575, AccessFlags2.None, 131072);
				// Besides setting the shape type, the OLE object case marks the shape record as an
				// OLE shape.
				shape.SetOleShape(true);
				shape.SetShapeType(75);
				return;

			// Comments use the same default-formatting fill as text boxes. They also write extra
			// option entries after either branch.
			case ElementKind4.Comment:
				shape.SetShapeType(202);
				table.SetOption(128, AccessFlags2.None, 30347012);
				table.SetOption(139, AccessFlags2.None, 2);
				table.SetOption(191, AccessFlags2.None, 524296);
				table.SetOption(344, AccessFlags2.None, 0);
				if (useDefaults)
				{
					Shapes.SetFillType(CellTypeKind.Solid);
					Shapes.GetForeColor().SetColor(Color.White);
					Margins.SetWeight(0.75);
				}
				else
				{
					table.SetOption(385, AccessFlags2.None, 134217808);
					table.SetOption(387, AccessFlags2.None, 134217808);
					table.SetOption(447, AccessFlags2.None, 1048592);
				}
				table.SetOption(513, AccessFlags2.None, 0);
				table.SetOption(575, AccessFlags2.None, 196611);
				table.SetOption(959, AccessFlags2.None, 131074);
				return;

			default:
				shape.SetShapeType(201);
				return;
		}
	}

	internal BorderFormat FetchPageSetup()
	{
		return Border;
	}

	internal void AssignPageSetup(BorderFormat value)
	{
		Border = value;
	}

	/// <summary>

	/// Counts this shape and all shapes it contains.

	/// </summary>

	internal int CountAll()
	{
		// A shape without the default state counts only itself and its children are not visited.
		// Otherwise it is treated as a container and counted recursively, so a group holding two
		// plain shapes gives 1 + 1 + 1 = 3.
		if (!HasDefaultState())
			return 1;

		int count = 1;
		ChartShape[] children = ((CellRange13)this).GetChildren();
		foreach (ChartShape child in children)
			count += child.CountAll();
		return count;
	}

	internal RecordBuilder CreateRecordBuilder()
	{
		// Each call returns a new builder over the current option table and settings. Nothing is
		// cached.
		return new RecordBuilder(this, GetProperties().GetOptionTable(), GetSourcePalette().GetSettings());
	}

	internal FillFormat2 GetShapes()
	{
		return Fill;
	}

	/// <summary>
	/// Does nothing if the fill already exists, so it never replaces a fill made earlier by the
	/// Shapes property.
	/// </summary>
	internal void EnsureShapes()
	{
		if (Fill != null)
			return;

		Fill = new FillFormat2(new RecordBuilder(this, GetProperties().GetOptionTable(), GetSourcePalette().GetSettings()), this, GetSourcePalette().GetSettings(), true);
		if (Fill.GetFillType() == CellTypeKind.Picture)
			Fill.GetVisibility().SetVisible(IsVisible);
	}

	internal ConditionalFormats2 GetFormatRules()
	{
		return Series;
	}

	#endregion
}
