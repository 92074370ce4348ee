/*
 * Reads spreadsheet XML parts with a forward-only XmlReader and loads what it finds into the
 * shared asmy object. One path takes a worksheet section, one re-parses defined names, one
 * dispatches stylesheet children by tag, and one builds a shared-string index map. Style reading
 * also sets asni, the differential-format list that ReadPivotStyles indexes by id, so a
 * stylesheet's case 7 element must come before its case 8 element. Every reader here loops until
 * an end element, so each helper it calls must move the reader forward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Returns without consuming anything unless the reader sits on a ConditionalFormatting
	/// element. Otherwise each child element goes to ReadMergedCells, other nodes are skipped, and
	/// the final Read steps past the closing tag. ReadMergedCells must advance the reader, or the
	/// loop never ends.
	/// </summary>
	public void ReadWorksheet(XmlReader reader, XlsWorksheet wsh)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));
		if (wsh == null)
			throw new ArgumentNullException(nameof(wsh));

		if (reader.NodeType != XmlNodeType.Element
			|| reader.LocalName != ExcelTagNames.ConditionalFormatting)
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
				ReadMergedCells(reader, wsh);
			else
				reader.Read();
		}
		reader.Read();
	}

	/// <summary>
	/// Builds three parallel lists, indexed 0, 1 and 2 in each ReadNameAttributes result. A
	/// non-local name in asmy.Names gets a newly parsed Refers only when its Name matches, its
	/// Scope matches and its Value differs. IndexOf takes the first match, so a duplicated name
	/// uses its first entry.
	/// </summary>
	public void ReadDefinedNames(XmlReader reader)
	{
		List<string> Localnames = new List<string>();
		List<string> names = new List<string>();
		List<string> scopes = new List<string>();

		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		if (reader.NodeType != XmlNodeType.Element
			|| reader.LocalName != ExcelTagNames.Name)
			return;

		// An empty element has no end tag, so the loop below would run past it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string[] nameAttributes = ReadNameAttributes(reader);
				Localnames.Add(nameAttributes[0]);
				names.Add(nameAttributes[1]);
				scopes.Add(nameAttributes[2]);
			}

			reader.Read();
		}


		INameRanges ranges = asmy.Names;
		foreach (XlsName name in ranges)
		{
			if (name.IsLocal)
				continue;
			int index = Localnames.IndexOf(name.Name);
			if (index < 0 || name.Value == names[index] || name.Scope != scopes[index])
				continue;
			name.Refers = formulaUtil.ParseString(names[index]);
		}
	}

	/// <summary>
	/// Skips leading non-element nodes, then requires a StyleSheet root. The return value stays
	/// null when no ExtendedFormatList child appears.
	/// </summary>
	public List<int> ReadStyleIndexes(XmlReader reader, ref Stream stream)
	{
		List<int> borderIndices = null;
		List<XlsBordersCollection> borders = null;
		List<XlsFill> fills = null;
		List<int> xfWithAdditionals = null, additionalIndicees = null;
		bool isEndNode = false;

		if (reader == null)
			throw new ArgumentNullException(ExcelTagNames.CellXfs);

		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != ExcelTagNames.StyleSheet)
			throw new XmlException("Unexpected xml tag " + reader.Name);

		asmy.InnerFormats.Initialize(86);
		reader.Read();

		// Maps each known child tag to a case number; any other element throws
		// NotImplementedException and stops the load.
		Dictionary<string, int> tagNames = new Dictionary<string, int>(11);
		tagNames.Add(ExcelTagNames.ExtendedFormat, 0);
		tagNames.Add(ExcelTagNames.Font, 1);
		tagNames.Add(ExcelTagNames.NumberFormat, 2);
		tagNames.Add(ExcelTagNames.Fill, 3);
		tagNames.Add(ExcelTagNames.Border, 4);
		tagNames.Add(ExcelTagNames.ExtendedFormatList, 5);
		tagNames.Add(ExcelTagNames.Border_2, 6);
		tagNames.Add(ExcelTagNames.Alignment, 7);
		tagNames.Add(ExcelTagNames.Protection, 8);
		tagNames.Add(ExcelTagNames.Additional, 9);
		tagNames.Add(ExcelTagNames.Style, 10);

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			isEndNode = false;

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			int value;
			if (reader.LocalName == null || !tagNames.TryGetValue(reader.LocalName, out value))
				throw new NotImplementedException(reader.LocalName);

			// Results of cases 1 to 3 are passed to cases 4 and 5, and case 4's result to cases 5
			// and 6. A consumer that comes earlier in the document receives null for those lists.
			switch (value)
			{
				case 0:
					ReadFormatElement(reader);
					break;
				case 1:
					borderIndices = ReadFontIndexList(reader);
					break;
				case 2:
					fills = ReadFillList(reader);
					break;
				case 3:
					borders = ParseBorders(reader);
					break;
				case 4:
					xfWithAdditionals = ReadFormatList(reader, borderIndices, fills, borders, ExcelTagNames.CellXfs);
					break;
				case 5:
					additionalIndicees = ReadFormatListWithParent(reader, borderIndices, fills, borders, xfWithAdditionals, ExcelTagNames.CellXfs);
					break;
				case 6:
					ReadStyleSection(reader, xfWithAdditionals);
					break;
				// Copies the whole element into a MemoryStream, rewinds it and parses the copy
				// with a second reader. The stream reaches the caller through ref. WriteNode
				// already leaves the original reader on the node after this element, so isEndNode
				// stops a second Read.
				case 7:
					stream = new MemoryStream();
					StreamWriter writer = new StreamWriter(stream);
					XmlWriter w2 = UtilityMethods.CreateWriter(writer);
					w2.WriteNode(reader, false);
					w2.Flush();
					stream.Position = 0;
					XmlReader r2 = UtilityMethods.CreateReader(stream);
					if (r2.LocalName != ExcelTagNames.dxfs)
						r2.Read();
					asmy.DxfCollection = asni = ReadFormatList(r2);
					stream.Flush();
					isEndNode = true;
					break;
				case 8:
					ReadDefaultStyleNames(reader);
					break;
				case 9:
					LoadColors(reader);
					break;
				// isEndNode is set here as well, so the loop does not read again after
				// ReadDataStream.
				case 10:
					ReadDataStream(reader);
					isEndNode = true;
					break;
			}

			if (!isEndNode)
				reader.Read();
		}

		// Falls back to default styles when none were read, then makes sure Normal exists. A copy
		// of Normal's wrapped format is added to InnerExtFormats, and its resulting index becomes
		// DefaultXFIndex. The cast throws if Normal is not an AddtionalFormatWrapper.
		if (asmy.InnerStyles.Count == 0)
		{
			List<StyleRecord3> styleRecords = new List<StyleRecord3>();
			asmy.CreateDefaultStyles(false, styleRecords, null);
		}

		if (!asmy.InnerStyles.ContainsKey(ExcelTagNames.Normal))
			asmy.InnerStyles.CreateBuiltInStyle(ExcelTagNames.Normal);

		AddtionalFormatWrapper xf = (AddtionalFormatWrapper)asmy.InnerStyles[ExcelTagNames.Normal];
		CellFormat3 record = xf.Wrapped.Copy();
		record = asmy.InnerExtFormats.AddExtFormat(record);
		asmy.DefaultXFIndex = record.ExtFormatIndex;

		return additionalIndicees;
	}

	/// <summary>
	/// Requires a TableStyles element and stores its two optional default-style attributes. The
	/// loop also stops on XmlNodeType.None, so truncated input ends it instead of looping.
	/// </summary>
	private void ReadDefaultStyleNames(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		if (reader.LocalName != ExcelTagNames.TableStyles)
			throw new XmlException();

		if (reader.MoveToAttribute(ExcelTagNames.DefaultTableStyle))
			asmy.DefaultTableStyleName = reader.Value;
		if (reader.MoveToAttribute(ExcelTagNames.DefaultPivotStyle))
			asmy.DefaultPivotStyleName = reader.Value;
		// IsEmptyElement reports false while the reader is on an attribute, so the reader must
		// return to the element first.
		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == ExcelTagNames.PivotTableStyle)
				ReadPivotStyles(reader);

			reader.Read();
		}
	}

	/// <summary>
	/// Registers a CustomTableStyle under the required Name attribute. Each TableStyleElement name
	/// is parsed case-insensitively into PivotTableElement; an unknown name makes Enum.Parse throw.
	/// With Id="2", the style gets DxfId 2 plus the font, fill and borders of asni[2].
	/// </summary>
	private void ReadPivotStyles(XmlReader reader)
	{
		CustomTableStyle style = default(CustomTableStyle);
		PivotTableElement key = default(PivotTableElement);
		int id = 0;

		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		if (!reader.MoveToAttribute(ExcelTagNames.Name))
			throw new XmlException(ExcelTagNames.Name);
		asmy.CustomTableStyles.Add(reader.Value, new CustomTableStyle(reader.Value));
		style = asmy.CustomTableStyles[reader.Value];
		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == ExcelTagNames.TableStyleElement)
			{
				if (!reader.MoveToAttribute(ExcelTagNames.Name))
					throw new XmlException(ExcelTagNames.Name);

				key = (PivotTableElement)Enum.Parse(typeof(PivotTableElement), reader.Value, true);
				style.Styles.Add(key, new PivotStyle(asmy.AppImplementation, asmy, asmy.CreateFont()));

				if (reader.MoveToAttribute(ExcelTagNames.Id))
				{
					id = int.Parse(reader.Value);
					ConditionalFormatEntry entry = asni[id];
					PivotStyle pstyle = style.Styles[key];
					pstyle.DxfId = id;
					pstyle.Font = new ExcelFont(entry.GetFont());
					pstyle.Fill = entry.GetFill();
					pstyle.Borders = entry.GetBorders();
				}
			}

			reader.Read();
		}
	}

	/// <summary>
	/// Requires an Sst element and keeps the whole node as a stream in asmy.DataHolder.SSTStream.
	/// </summary>
	private void ReadDataStream(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		if (reader.LocalName != ExcelTagNames.Sst)
			throw new XmlException();

		asmy.DataHolder.SSTStream = ShapeParser.ReadNodeAsStream(reader, true);
	}

	/// <summary>
	/// Requires a siCount element first; an empty one returns null and stores nothing. The node is
	/// buffered into asmy.SSTStream, rewound and re-read. Each si element's position is compared
	/// with the index ReadStringIndex returns, and only differing pairs are kept. If positions 0, 1
	/// and 2 return 0, 1 and 1, the map is {2: 1}.
	/// </summary>
	public Dictionary<int, int> ReadSharedStringIndexes(XmlReader reader)
	{
		XmlReader r2 = null;
		int count = 0, innerIndex;
		Dictionary<int, int> outer = null;
		SSTDictionary dict = null;

		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != ExcelTagNames.siCount)
			throw new XmlException(ExcelTagNames.siCount);

		if (reader.IsEmptyElement)
			return null;

		asmy.SSTStream = ShapeParser.ReadNodeAsStream(reader);
		asmy.SSTStream.Position = 0;
		r2 = UtilityMethods.CreateReader(asmy.SSTStream);
		r2.Read();
		count = 0;
		outer = new Dictionary<int, int>();
		dict = asmy.InnerSST;

		while (r2.NodeType != XmlNodeType.EndElement && r2.NodeType != XmlNodeType.None)
		{
			if (r2.LocalName == ExcelTagNames.si)
			{
				innerIndex = ReadStringIndex(r2);
				if (count != innerIndex)
					outer[count] = innerIndex;
				count++;
			}

			// Skip moves past the whole current node, including any subtree the read step left
			// behind.
			r2.Skip();
		}

		// count is the number of si entries read; the same map is both returned and set as
		// IndexMap, and it is empty when every position matched.
		dict.UpdateRefCounts(count);
		dict.IndexMap = outer;
		return outer;
	}
}
