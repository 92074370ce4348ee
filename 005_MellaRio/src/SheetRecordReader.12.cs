internal partial class SheetRecordReader
{
	internal int DepthLevel;

	internal FunctionCode HeaderRecord;

	internal int UnusedCounter;

	internal int CurrentPosition;

	internal int CurrentPhase;

	/// <summary>
	/// Backs Reader; while it is non-null, RawValue and FormulaText read and write through its
	/// first table entry.
	/// </summary>
	internal ExtendedFormat Stream;

	internal string RawCellText;

	internal string FormulaCellText;

	internal int SheetOrdinal;

	internal string NameText;

	public ExtendedFormat Reader
	{
		get
		{
			return Stream;
		}
	}

	public FunctionCode Header
	{
		get
		{
			return HeaderRecord;
		}
	}

	public int Depth
	{
		get
		{
			return DepthLevel;
		}
	}

	public string RawValue
	{
		// Reads the first entry of Reader's ᜎ() table. A Text2 entry gives the text of list item
		// 0, and a Formula3 entry is converted by ValueConverter2.ᜅ. Any other kind, or a null
		// Reader, returns RawCellText.
		get
		{
			ExtendedFormat format = Reader;
			if (format != null)
			{
				sprῳ table = format.ᜎ();
				spr᭄ entry = table.Entry(0);
				BoundaryKind kind = entry.ᜃ();
				if (kind == BoundaryKind.Text2)
				{
					ListHolder list = (ListHolder)entry.ᜄ();
					CellFlags cell = list.ᜀ(0);
					return cell.ᜂ().ToString();
				}
				if (kind == BoundaryKind.Formula3)
				{
					RenderState state = (RenderState)entry.ᜄ();
					return ValueConverter2.ᜅ(state.Layer());
				}
			}
			return RawCellText;
		}
		// Writes to the same place the getter reads, and also stores value in RawCellText every
		// time, so the fallback stays in step.
		set
		{
			ExtendedFormat format = Reader;
			if (format != null)
			{
				sprῳ table = format.ᜎ();
				spr᭄ entry = table.Entry(0);
				BoundaryKind kind = entry.ᜃ();
				if (kind == BoundaryKind.Text2)
				{
					ListHolder list = (ListHolder)entry.ᜄ();
					CellFlags cell = list.ᜀ(0);
					cell.ᜀ(value);
				}
				if (kind == BoundaryKind.Formula3)
				{
					RenderState state = (RenderState)entry.ᜄ();
					state.CopyFrom(ValueConverter2.ᝌ(value));
				}
			}
			RawCellText = value;
		}
	}

	public string FormulaText
	{
		// Uses list item 1 of a Text2 entry only when the list has more than one item; otherwise,
		// Formula3 included, the getter returns FormulaCellText.
		get
		{
			ExtendedFormat format = Reader;
			if (format != null)
			{
				sprῳ table = format.ᜎ();
				spr᭄ entry = table.Entry(0);
				BoundaryKind kind = entry.ᜃ();
				if (kind == BoundaryKind.Text2)
				{
					ListHolder list = (ListHolder)entry.ᜄ();
					if (list.Count > 1)
					{
						CellFlags cell = list.ᜀ(1);
						return cell.ᜂ().ToString();
					}
				}
			}
			return FormulaCellText;
		}
		// The setter pushes into a Formula3 entry even though the getter never reads one, and
		// FormulaCellText is updated in every case.
		set
		{
			ExtendedFormat format = Reader;
			if (format != null)
			{
				sprῳ table = format.ᜎ();
				spr᭄ entry = table.Entry(0);
				BoundaryKind kind = entry.ᜃ();
				if (kind == BoundaryKind.Text2)
				{
					ListHolder list = (ListHolder)entry.ᜄ();
					if (list.Count > 1)
					{
						CellFlags cell = list.ᜀ(1);
						cell.ᜀ(value);
					}
				}
				else if (kind == BoundaryKind.Formula3)
				{
					RenderState state = (RenderState)entry.ᜄ();
					state.CopyFrom(ValueConverter2.ᝌ(value));
				}
			}
			FormulaCellText = value;
		}
	}

	public int Position
	{
		get
		{
			return CurrentPosition;
		}
		set
		{
			CurrentPosition = value;
		}
	}

	public int SheetIndex
	{
		get
		{
			return SheetOrdinal;
		}
		set
		{
			SheetOrdinal = value;
		}
	}

	public string Name
	{
		get
		{
			return NameText;
		}
		set
		{
			NameText = value;
		}
	}

	public int Phase
	{
		get
		{
			return CurrentPhase;
		}
		set
		{
			CurrentPhase = value;
		}
	}

	/// <summary>
	/// Phase and SheetIndex start at -1. The ExtendedFormat receives this instance and has ᜀ called
	/// on it before the constructor returns, so Reader is non-null afterwards.
	/// </summary>
	internal SheetRecordReader(SheetContext3 context)
	{
		CurrentPhase = -1;
		SheetOrdinal = -1;
		Stream = new ExtendedFormat(context, this);
		Stream.ᜀ("");
	}
}
