/*
 * Reads chart-sheet and worksheet XML into the workbook's model objects. ReadChart walks the
 * children of the element it lands on and hands each known element name to a matching reader. For
 * a `worksheet` child, ReadChartPart resolves its `r:id` through the workbook relations and opens
 * the referenced part via the shared ChartContext. ParseChartRelations then follows that part's
 * `chart` relationship, merges its relations into the chart and runs ChartParser. After that it
 * removes the consumed archive item and relation entry. The remaining methods copy sheet-format
 * attributes onto an XlsWorksheet or walk the children of `sheetPr`.
 */
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Maps a three-way attribute value onto two flags: "1" sets both, "true" sets only the primary
	/// flag and "0" clears both. Any other text, including "false", throws XmlException.
	/// </summary>
	private void ApplyBooleanFlags(FlagTarget target, string value)
	{
		if (target == null)
		{
			throw new ArgumentNullException();
		}
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		switch (value)
		{
		case "1":
			target.SetPrimaryFlag(true);
			target.SetSecondaryFlag(true);
			return;
		case "true":
			target.SetPrimaryFlag(true);
			target.SetSecondaryFlag(false);
			return;
		case "0":
			target.SetPrimaryFlag(false);
			target.SetSecondaryFlag(false);
			return;
		}
		throw new XmlException();
	}

	public void ReadChart(XmlReader reader, XlsChart chart)
	{
		XlsPageSetupBase pageSetupBase;
		bool isSettingsNotValid;
		if (reader == null)
		{
			throw new ArgumentNullException();
		}
		if (chart == null)
		{
			throw new ArgumentNullException();
		}
		// Skips leading non-element nodes such as whitespace or the XML declaration, so the name
		// check below sees the first real element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "pageMargins")
		{
			throw new XmlException();
		}
		// Steps inside the start element. The loop then ends at the first EndElement it meets, so
		// each case must consume its whole element.
		reader.Read();
		pageSetupBase = chart.PageSetupBase;
		pageSetupBase.IsSettingsNotValid = true;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			switch (reader.LocalName)
			{
			case "printOptions":
				ReadSheetProperties(reader, chart);
				break;
			case "pageSetup":
				ReadSheetView(reader, chart);
				break;
			case "pageMargins":
				// The margin reader may change IsSettingsNotValid. Saving and restoring it keeps
				// the value set above.
				isSettingsNotValid = pageSetupBase.IsSettingsNotValid;
				ReadPageSetupMargins(reader, chart.PageSetup, new PageSetupOptions());
				pageSetupBase.IsSettingsNotValid = isSettingsNotValid;
				break;
			case "head":
				ReadPageSetupBase(reader, chart.PageSetupBase);
				break;
			case "foot":
				isSettingsNotValid = pageSetupBase.IsSettingsNotValid;
				ReadHeaderFooter(reader, chart.PageSetupBase);
				pageSetupBase.IsSettingsNotValid = isSettingsNotValid;
				break;
			case "worksheet":
				ReadChartPart(reader, chart);
				break;
			case "headerFooterImages":
				ReadInnerShapes(reader, chart);
				break;
			case "legacyDrawing":
				ReadHeaderFooter(reader, chart, null);
				break;
			case "legacyDrawingHF":
				ReadSheetProtection(reader, chart, "worksheet");
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	private void ReadChartPart(XmlReader reader, XlsChart chart)
	{
		if (reader == null)
		{
			throw new ArgumentNullException();
		}
		if (chart == null)
		{
			throw new ArgumentNullException();
		}
		if (reader.LocalName != "worksheet")
		{
			throw new XmlException();
		}
		if (!reader.MoveToAttribute("r", "id"))
		{
			throw new XmlException();
		}
		string text = reader.Value;
		// Looks up the relationship named by the `r:id` attribute and removes it from the workbook
		// relations. A missing id yields null, which becomes an XmlException.
		RelationEntry relation = ((XlsWorksheetBase)chart).wbobj.GetRelations()[text];
		((XlsWorksheetBase)chart).wbobj.GetRelations().Remove(text);
		if (relation == null)
		{
			throw new XmlException();
		}
		relation.Init();
		ChartContext context = ((XlsWorksheetBase)chart).wbobj.GetChartContext();
		string itemPath = ((XlsWorksheetBase)chart).wbobj.GetPart().GetPath();
		string relationPath;
		// Derives the relation path from the workbook part path. CreateReader then overwrites
		// itemPath with the path of the part it opens, and that path is used for its own relations
		// and later removal.
		ChartContext.getRelationPath(itemPath, out relationPath);
		XmlReader xmlReader = context.CreateReader(relation, relationPath, out itemPath);
		string fileName = ChartContext.getFileName(itemPath);
		RelationsCollection relations = context.GetRelations(fileName);
		// Scans forward until the `chart` element. On the way, a `workbookViewId` element supplies
		// the extent that becomes the chart's width and height.
		while (xmlReader.LocalName != "chart")
		{
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "workbookViewId")
			{
				Size size = ReadSize(xmlReader);
				chart.Width = size.Width;
				chart.Height = size.Height;
			}
			else
			{
				xmlReader.Read();
			}
		}
		ParseChartRelations(xmlReader, chart, relations, context, itemPath);
	}

	/// <summary>
	/// Advances the reader to the next node named `size` and reads its extent from there.
	/// </summary>
	private Size ReadSize(XmlReader reader)
	{
		while (reader.LocalName != "size")
		{
			reader.Read();
		}
		return ReadExtentSize(reader);
	}

	private void ParseChartRelations(XmlReader reader, XlsChart chart, RelationsCollection relations, ChartContext context, string itemPath)
	{
		// The chart element carries its relationship id as `id` in the officeDocument
		// relationships namespace.
		if (!reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			throw new XmlException();
		}
		string value = reader.Value;
		RelationEntry sourceObject = relations[value];
		string text;
		ChartContext.getRelationPath(itemPath, out text);
		string text2;
		XmlReader chartReader = context.CreateReader(sourceObject, text, out text2);
		string fileName = ChartContext.getFileName(text2);
		RelationsCollection relationsCollection = context.GetRelations(fileName);
		// The chart part may have no relations. In that case chart.Relations stays as is and null
		// reaches the parser.
		if (relationsCollection != null)
		{
			foreach (KeyValuePair<string, RelationEntry> keyValuePair in relationsCollection)
			{
				// Indexer assignment, so a key already present in chart.Relations is overwritten
				// rather than duplicated.
				chart.Relations[keyValuePair.Key] = keyValuePair.Value;
			}
			chart.Relations.ItemPath = relationsCollection.ItemPath;
		}
		ChartParser chartParser = new ChartParser(workbook);
		chartParser.ParseChart(chartReader, chart, relationsCollection);
		// Once parsing is done, drops the intermediate part from the archive and its relation
		// entry from the collection it was read from.
		context.GetArchive().RemoveItem(itemPath);
		relations.Remove(value);
	}

	private void ReadSheetFormatProperties(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException();
		}
		if (sheet == null)
		{
			throw new ArgumentNullException();
		}
		if (reader.MoveToAttribute("defaultRowHeight"))
		{
			// XmlConvert parses culture-invariant XML text, so "15.75" works regardless of locale.
			// Malformed text throws FormatException.
			sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
		}
		// Reset first, so a missing attribute means false rather than keeping an earlier value.
		sheet.CustomHeight = false;
		if (reader.MoveToAttribute("customHeight"))
		{
			sheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("outlineLevelColumn"))
		{
			// ToByte accepts 0 to 255. Larger values throw OverflowException.
			sheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute("outlineLevelRow"))
		{
			sheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute("baseColWidth"))
		{
			sheet.BaseColumnWidth = XmlConvert.ToInt16(reader.Value);
		}
		if (reader.MoveToAttribute("thickBottom"))
		{
			sheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("thickTop"))
		{
			sheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);
		}
		// Returns from the last attribute to the element node so the caller continues from the
		// element.
		reader.MoveToElement();
	}

	private void ReadZeroHeight(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException();
		}
		if (sheet == null)
		{
			throw new ArgumentNullException();
		}
		if (reader.MoveToAttribute("zeroHeight"))
		{
			sheet.IsZeroHeight = XmlConvert.ToBoolean(reader.Value);
			((XlsPageSetup)sheet.PageSetup).DefaultRowHeightFlag = false;
		}
		reader.MoveToElement();
	}

	public void ReadWorksheet(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException();
		}
		if (sheet == null)
		{
			throw new ArgumentNullException();
		}
		// Acts only when positioned on a `sheetPr` start element. Otherwise the reader is left
		// untouched.
		if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sheetPr")
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Each child element goes to ReadMergedCell, which must advance past it or the
					// loop would not progress.
					ReadMergedCell(reader, sheet);
				}
				else
				{
					reader.Read();
				}
			}
			// Consumes the `sheetPr` end tag so the caller resumes at the next sibling.
			reader.Read();
		}
	}
}
