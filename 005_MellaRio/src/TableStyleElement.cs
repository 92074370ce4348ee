/// <summary>
/// Written from its callers (the binary style reader, the table formatter): one element of a
/// <see cref="PivotTableStyle"/>, the part of a table it formats (its kind, named by ColorIndex),
/// the rows or columns a stripe spans and the differential format index it was read with. Its
/// CellFormat5 format (method_7) is left out: that class is not in the build yet.
/// </summary>
internal class TableStyleElement
{
	private readonly ColorIndex kind;
	private int dxfId = -1;

	/// <summary>Creates an element of the given kind for the element list it is then added to (the
	/// reader hands the list in first; no caller asks an element for it).</summary>
	internal TableStyleElement(SettingCollection owner, ColorIndex kind)
	{
		this.kind = kind;
		Size = 1;
	}

	/// <summary>The part of the table the element formats.</summary>
	internal ColorIndex Kind
	{
		get { return kind; }
	}

	/// <summary>The rows or columns one stripe spans; 1 unless the style says otherwise.</summary>
	internal int Size { get; set; }

	internal int method_2()
	{
		return Size;
	}

	/// <summary>The index of the element's differential format among the file's formats, -1 for none.</summary>
	internal int DxfId
	{
		get { return dxfId; }
	}

	internal void SetDxfId(int value)
	{
		dxfId = value;
	}
}
