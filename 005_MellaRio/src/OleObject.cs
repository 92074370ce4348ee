/*
 * Keeps an embedded object's settings on top of ElementState: placement, anchor, rotation, format,
 * program id and its raw bytes. The constructor sets the binding to not auto-load and the link
 * alignment to Hidden, so CanRender is false until one of these changes. It also inherits
 * visibility from the owner's row cursor and builds the surface last, once properties is set.
 * EncodedData converts between rawData and text through a writer that WriterFactory picks for the
 * current context.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class OleObject : ElementState
{
	private ShapeProperties properties;

	private ColorMode format;

	private int rotation;

	private string progId;

	private ValueKind3 placement = ValueKind3.Default;

	private ValueKind3 anchor = ValueKind3.Default;

	internal byte[] rawData;

	internal OleObject(ShapeProperties properties)
		: base(properties.get_Owner())
	{
		this.properties = properties;
		// With auto-load off and alignment Hidden, CanRender returns false.
		EnsureBinding().SetAutoLoad(false);
		EnsureLink().SetAlignment(AlignmentKind2.Hidden);
		if (!ColorGroup.IsCompatible(properties.get_Owner().ColorModeValue()))
		{
			// An owner color mode that fails IsCompatible starts the object at 90, the top of the
			// accepted range.
			ApplyRotation(90);
		}
		if (properties.get_Owner().RowCursorValue() != null)
		{
			IsVisibleFlag = properties.get_Owner().RowCursorValue().IsVisible();
		}
		BuildSurface().SetInherited(true);
		SetOwner(ObjectLayer.OleObject);
	}

	public ValueKind3 Placement
	{
		get
		{
			return placement;
		}
		set
		{
			// Values not listed are silently ignored and the previous placement is kept.
			switch (value)
			{
			case ValueKind3.Default:
			case ValueKind3.Fixed:
			case ValueKind3.Move:
			case ValueKind3.Size:
			case ValueKind3.MoveAndSize:
				placement = value;
				break;
			}
		}
	}

	public ValueKind3 Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			// Unlike Placement, None and Absolute are accepted here, while Size and MoveAndSize
			// are dropped.
			switch (value)
			{
			case ValueKind3.None:
			case ValueKind3.Default:
			case ValueKind3.Fixed:
			case ValueKind3.Move:
			case ValueKind3.Absolute:
				anchor = value;
				break;
			}
		}
	}

	public int Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			ApplyRotation(value);
		}
	}

	public void ApplyRotation(int value)
	{
		// Accepts -90 through 90, plus 255 as a single out-of-range value; anything else throws
		// and leaves rotation unchanged.
		if ((value < -90 || value > 90) && value != 255)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 14));
		}
		rotation = value;
	}

	public int RotationSnapshot
	{
		get
		{
			return rotation;
		}
	}

	internal string GetProgId()
	{
		return progId;
	}

	public string ProgId
	{
		get
		{
			// A hidden property set yields an empty id even if progId was assigned.
			if (!properties.get_IsVisible())
			{
				return "";
			}
			if (progId != null)
			{
				return progId;
			}
			// With no explicit id, the listed targets get a shared default id, None gets empty,
			// and any other target falls through and returns null.
			switch (properties.get_Target())
			{
			case BorderKind3.None:
				return "";
			case BorderKind3.Workbook:
			case BorderKind3.Document:
			case BorderKind3.Presentation:
			case BorderKind3.Package:
			case BorderKind3.Pdf:
				return RecordTableEnumerator.GetString("", 15);
			}
			return progId;
		}
		set
		{
			progId = value;
		}
	}

	public string EncodedData
	{
		get
		{
			if (rawData == null)
			{
				return null;
			}
			SheetRenderer2 context = GetContext();
			// A new writer is made per read, so the encoding reflects the workbook state at call
			// time.
			RangeDataSource writer = WriterFactory.Create(context.WorkbookInfoValue(), context.Book());
			writer.SetData(rawData);
			writer.SetDataType(DataType3.Text);
			return writer.GetEncoded();
		}
		set
		{
			SheetRenderer2 context = GetContext();
			RangeDataSource writer = WriterFactory.Create(context.WorkbookInfoValue(), context.Book(), value);
			// Assigning text replaces both the bytes and the program id with whatever the writer
			// parsed.
			rawData = writer.GetData();
			progId = writer.GetProgId();
		}
	}

	/// <summary>
	/// Same parse as the EncodedData setter, but the existing progId is kept.
	/// </summary>
	internal void SetEncodedData(string value)
	{
		SheetRenderer2 context = GetContext();
		RangeDataSource writer = WriterFactory.Create(context.WorkbookInfoValue(), context.Book(), value);
		rawData = writer.GetData();
	}

	public override FontInfo2 BuildSurface()
	{
		if (Surface != null)
		{
			return Surface;
		}
		// Built once and cached; later calls return the same Surface.
		Surface = new FontInfo2(GetContext().WorkbookInfoValue(), null, true);
		if (properties.get_Owner().RowCursorValue() != null)
		{
			Surface.Attach(properties.get_Owner().RowCursorValue().BuildSurface());
			// The parameterless Attach runs only after the row cursor's surface has been attached.
			Surface.Attach();
		}
		if (IsVisible())
		{
			Surface.Attach(new Item(GetContext(), 10, true));
		}
		return Surface;
	}

	public override bool IsVisible2()
	{
		return IsVisibleFlag;
	}

	public override void ApplyVisibility(bool value)
	{
		if (IsVisibleFlag == value)
		{
			return;
		}
		if (!value)
		{
			// Hiding builds the surface if needed before detaching it with null.
			BuildSurface().Attach(null);
		}
		else if (Surface != null)
		{
			Item item = new Item(GetContext(), Surface.GetIndex(), true);
			Surface.Attach(item);
		}
		IsVisibleFlag = value;
	}

	public ColorMode Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	internal void CopyFrom(OleObject other)
	{
		// rawData and properties are not copied, so the target keeps its own bytes and owner.
		CopyFrom((ElementState)other);
		rotation = other.rotation;
		placement = other.placement;
		anchor = other.anchor;
		format = other.format;
		progId = other.progId;
	}

	internal bool CanRender
	{
		get
		{
			if (EnsureBinding().IsAutoLoad())
			{
				return true;
			}
			if (EnsureLink().GetAlignment() == AlignmentKind2.Hidden)
			{
				return false;
			}
			return true;
		}
	}
}
