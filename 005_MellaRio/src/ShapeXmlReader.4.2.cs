/*
 * Reads three workbook-level XML parts into the shared workbook field: defined names, the style
 * sheet and the shared string table. ReadStyleSheet walks the styleSheet children in document
 * order and feeds the fonts, fills and borders lists read so far into the cell style XFs, then
 * those into the cell XFs. It copies the dxfs section into a memory stream and parses it into the
 * dxfStyles field, which ReadPivotTableStyles later indexes by dxfId, so the dxfs section must
 * come before tableStyles. ReadSharedStringRefs buffers the sst element into workbook.SSTStream
 * and builds a map of string indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Parses the defined names and updates the formulas of the workbook names.
	/// </summary>
	/// <param name="reader">The reader.</param>
	public void ReadDefinedNames(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlDataType.ELEM_DEFINED_NAMES);

		// Only the definedNames start element is handled; on any other node the method returns and
		// the reader stays where it is.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != XmlDataType.ELEM_DEFINED_NAMES)
			return;

		// An empty element has no children, so a single Read moves past it and the caller resumes
		// at the next sibling.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		reader.Read();
		List<string> names = new List<string>();
		List<string> formulas = new List<string>();
		List<string> scopes = new List<string>();

		// Each child yields its name, formula and scope at positions 0, 1 and 2 of the array, so
		// the three lists stay parallel and one index addresses all three.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string[] values = ReadDefinedNameValues(reader);
				names.Add(values[0]);
				formulas.Add(values[1]);
				scopes.Add(values[2]);
			}
			reader.Read();
		}

		int i;

		// Only names already in the workbook are updated; parsed names not found there are
		// ignored. IndexOf returns the first match, so when a name appears twice, only the first
		// entry's formula and scope are compared.
		foreach (XlsName name0 in workbook.Names)
		{
			i = names.IndexOf(name0.Name);

			// Local names, names whose value already equals the parsed formula, and names with a
			// different scope are skipped, so only a changed formula is reparsed.
			if (!name0.IsLocal && (-1 != i) && (name0.Value != formulas[i]) && (name0.Scope == scopes[i]))
			{
				name0.SetReference(formulaUtil.ParseString(formulas[i]));
			}
		}

		// Moves past the definedNames end element.
		reader.Read();
	}

	/// <summary>
	/// Handles the xlsx formats.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="ms"></param>
	/// <returns></returns>
	public List<int> ReadStyleSheet(XmlReader reader, ref Stream ms)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlDataType.ELEM_STYLE_SHEET);

		// Skips leading non-element nodes, such as the XML declaration, to reach the root.
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != XmlDataType.ELEM_STYLE_SHEET)
			throw new XmlException(XmlDataType.ELEM_STYLE_SHEET + reader.Name);

		// Each list stays null until its element is read, so a cellXfs section that comes before
		// fonts receives null fonts.
		List<int> fonts = null;
		List<XlsFill> fills = null;
		List<XlsBordersCollection> borders = null;
		List<int> cellStyleXfs = null;
		List<int> cellXFs = null;
		reader.Read();

		bool readNext;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Branches that leave the reader already past their element clear readNext, so the
			// following sibling is not skipped by an extra Read.
			readNext = true;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case XmlDataType.ELEM_NUMBER_FORMATS:
						ReadNumberFormat(reader);
						break;
					case XmlDataType.ELEM_FONTS:
						fonts = ReadIndexList(reader);
						break;
					case XmlDataType.ELEM_FILLS:
						fills = ReadFills(reader);
						break;
					case XmlDataType.ELEM_BORDERS:
						borders = ReadBorders(reader);
						break;
					case XmlDataType.ELEM_CELL_STYLE_XFS:
						cellStyleXfs = ReadCellStyleXfs(reader, fonts, fills, borders, XmlDataType.ELEM_XF);
						break;
					case XmlDataType.ELEM_CELL_XFS:
						cellXFs = ReadCellXfs(reader, fonts, fills, borders, cellStyleXfs, XmlDataType.ELEM_XF);
						break;
					case XmlDataType.ELEM_CELL_STYLES:
						ReadCellStyles(reader, cellStyleXfs);
						break;
					case XmlDataType.ELEM_DXFS:
						// The dxfs subtree is copied into a new memory stream returned through ms;
						// WriteNode also moves the main reader past the element's end.
						ms = new MemoryStream();
						StreamWriter streamWriter = new StreamWriter(ms);
						XmlWriter writer = UtilityMethods.CreateWriter(streamWriter);
						writer.WriteNode(reader, false);
						writer.Flush();
						if (ms != null)
							ms.Position = 0;
						XmlReader dxfReader = UtilityMethods.CreateReader(ms);
						// The second reader starts before its first node, so one Read advances it
						// when it is not yet on dxfs.
						if (dxfReader.LocalName != XmlDataType.ELEM_DXFS)
							dxfReader.Read();
						workbook.DxfCollection = dxfStyles = ReadDifferentialFormats(dxfReader);
						ms.Flush();
						readNext = false;
						break;
					case XmlDataType.ELEM_TABLE_STYLES_NODE:
						ReadDefaultStyleNames(reader);
						break;
					case XmlDataType.ELEM_COLORS:
						ReadPalette(reader);
						break;
					case XmlDataType.ELEM_EXT_LST:
						ReadExtensionStream(reader);
						readNext = false;
						break;
					default:
						// Any unrecognised child of styleSheet aborts the whole read.
						throw new NotImplementedException(reader.LocalName);
				}
			}

			if (readNext)
				reader.Read();
		}

		// With no cell styles read, default styles are created from an empty format list.
		if (workbook.InnerStyles.Count == 0)
		{
			List<FormatRecord> formats = new List<FormatRecord>();
			workbook.InitializeDefaultStyles(false, formats, null);
		}

		// Normal must exist because the next line casts and uses it.
		if (!workbook.InnerStyles.ContainsName(XmlDataType.NORMAL_STYLE_NAME))
			workbook.InnerStyles.CreateBuiltInStyle(XmlDataType.NORMAL_STYLE_NAME);

		// A child format of Normal is added to the extended formats, and the index of the instance
		// AddFormat returns becomes the workbook's default XF.
		AddtionalFormatWrapper wrapper = (AddtionalFormatWrapper)workbook.InnerStyles[XmlDataType.NORMAL_STYLE_NAME];
		BorderWriter format = wrapper.Wrapped.CreateChildFormat();
		format = workbook.InnerExtFormats.AddFormat(format);
		workbook.DefaultXFIndex = format.GetIndex();
		return cellXFs;
	}

	private void ReadDefaultStyleNames(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlDataType.ATTR_DEFAULT_PIVOT_STYLE);

		if (reader.LocalName != XmlDataType.ELEM_TABLE_STYLES_NODE)
			throw new XmlException();

		// Both attributes are optional; a missing one leaves the workbook's current value.
		if (reader.MoveToAttribute(XmlDataType.ATTR_DEFAULT_TABLE_STYLE))
			workbook.DefaultTableStyleName = reader.Value;

		if (reader.MoveToAttribute(XmlDataType.ATTR_DEFAULT_PIVOT_STYLE))
			workbook.DefaultPivotStyleName = reader.Value;

		// Returns from the attribute to the element, so IsEmptyElement describes the element
		// itself.
		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		reader.Read();

		// Also stops at None, the end of input, so a truncated document cannot keep the loop
		// running.
		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == XmlDataType.ELEM_PIVOT_TABLE_STYLE)
				ReadPivotTableStyles(reader);
			reader.Read();
		}
	}

	/// <summary>
	/// Parses the PivotTableStyles.
	/// </summary>
	/// <param name="reader"></param>
	private void ReadPivotTableStyles(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlDataType.ELEM_PIVOT_TABLE_STYLE);

		if (!reader.MoveToAttribute(XmlDataType.ATTR_NAME))
			throw new XmlException(XmlDataType.ATTR_NAME);

		workbook.CustomTableStyles.Add(reader.Value, new CustomTableStyle(reader.Value));
		CustomTableStyle pivotTableStyle = workbook.CustomTableStyles[reader.Value];
		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == XmlDataType.ELEM_TABLE_STYLE_ELEMENT)
			{
				if (!reader.MoveToAttribute(XmlDataType.ATTR_ELEMENT))
					throw new XmlException(XmlDataType.ATTR_ELEMENT);

				// The element name is matched case-insensitively; an unknown value makes
				// Enum.Parse throw.
				PivotTableElement e = (PivotTableElement)Enum.Parse(typeof(PivotTableElement), reader.Value, true);
				// Each style element gets a style with a new font; the formatting below is applied
				// only when a dxfId is present.
				pivotTableStyle.Styles.Add(e, new PivotStyle(workbook.AppImplementation, workbook, workbook.CreateFont()));

				//get the dxf id
				if (reader.MoveToAttribute(XmlDataType.ATTR_DXF_ID))
				{
					// Int32.Parse throws on non-numeric text, and the id must index a format
					// already read from the dxfs section.
					int dxfid = Int32.Parse(reader.Value);

					//returns the format that has the same dxf id
					DifferentialFormat format = dxfStyles[dxfid];

					PivotStyle style = pivotTableStyle.Styles[e];
					style.DxfId = dxfid;
					style.Font = new ExcelFont(format.GetFont());
					style.Fill = format.GetFill();
					style.Borders = format.GetBorders();
				}
			}

			reader.Read();
		}
	}

	private void ReadExtensionStream(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlDataType.ELEM_EXT_LST);

		if (reader.LocalName != XmlDataType.ELEM_EXT_LST)
			throw new XmlException();

		// The whole extLst subtree is buffered and handed to the workbook's data holder.
		Stream stream = ShapeParser.ReadNodeAsStream(reader, true);
		workbook.DataHolder.SetExtensionStream(stream);
	}

	/// <summary>
	/// Reads the shared string table and maps each string index to the index it refers to.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <returns>The changed indexes, or null for an empty table.</returns>
	public Dictionary<int, int> ReadSharedStringRefs(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(XmlDataType.ELEM_SST);

		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != XmlDataType.ELEM_SST)
			throw new XmlException(XmlDataType.ELEM_SST);

		// An empty table returns null and leaves SSTStream and IndexMap unchanged.
		if (reader.IsEmptyElement)
			return null;

		workbook.SSTStream = ShapeParser.ReadNodeAsStream(reader);
		workbook.SSTStream.Position = 0;
		XmlReader sstReader = UtilityMethods.CreateReader(workbook.SSTStream);
		sstReader.Read();

		int index = 0;
		Dictionary<int, int> refs = new Dictionary<int, int>();
		SSTDictionary sst = workbook.InnerSST;

		// index counts si elements in document order; refs keeps only entries whose target
		// differs. For example, if the third si (index 2) resolves to 0, refs[2] = 0, while
		// entries that point to themselves are left out.
		while (sstReader.NodeType != XmlNodeType.EndElement && sstReader.NodeType != XmlNodeType.None)
		{
			if (sstReader.LocalName == XmlDataType.ELEM_SI)
			{
				int refIndex = ReadSharedStringIndex(sstReader);
				if (index != refIndex)
					refs[index] = refIndex;
				index++;
			}

			// Skip moves past the current node and all of its children, so every node is consumed
			// in one step.
			sstReader.Skip();
		}

		// The total number of si elements read is passed to the table before the map is attached.
		sst.UpdateRefCounts(index);
		sst.IndexMap = refs;
		return refs;
	}
}
