/*
 * Reads pieces of a worksheet or chart sheet from XML into the spreadsheet model. ReadPageSetup
 * walks the children of its expected root element and sends each known child to its own reader
 * through a name-to-index table that is built once. ReadDrawing follows a relationship id from the
 * sheet to a drawing part and takes the chart size from it. ReadChartRelation then opens the chart
 * part that the drawing points to and hands it to ChartParser. Relation ids are removed from their
 * collections once used. ReadSelection and ReadSheetFormatProperties only read attributes of the
 * current element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Both attributes are optional. At the end the reader moves from the attributes back to the
	/// element and skips it, so the caller resumes at the next sibling. The worksheet is checked
	/// after the element name, so a wrong element throws XmlException even when worksheet is null.
	/// </summary>
	private void ReadSelection(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 18))
		{
			throw new XmlException();
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			worksheet.Pane.SetActivePane((ushort)ParseActivePane(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			string text = reader.Value;
			// The attribute text is used directly as an address into worksheet.Range, and that
			// range becomes the active cell.
			worksheet.SetActiveCell(worksheet.Range[text], false);
		}
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// The lookup goes through the shared ActivePaneTable.ByName table. The caller casts the result
	/// to ushort for SetActivePane.
	/// </summary>
	private ActivePaneTable.ActivePane ParseActivePane(string name)
	{
		return ActivePaneTable.ByName[name];
	}

	/// <summary>
	/// Three accepted strings set the two flags: one sets both true, one sets only Frozen, and one
	/// clears both. Any other string throws XmlException, so an unknown state is never silently
	/// ignored.
	/// </summary>
	private void ApplyFreezeState(WindowTwoRecord record, string state)
	{
		if (record == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (state == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		string text = state;
		if (text == RecordTableEnumerator.b("", 11))
		{
			record.Frozen = true;
			record.FrozenNoSplit = true;
			return;
		}
		if (text == RecordTableEnumerator.b("", 11))
		{
			record.Frozen = true;
			record.FrozenNoSplit = false;
			return;
		}
		if (text == RecordTableEnumerator.b("", 11))
		{
			record.Frozen = false;
			record.FrozenNoSplit = false;
			return;
		}
		throw new XmlException();
	}

	public void ReadPageSetup(XmlReader reader, XlsChart chart)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (chart == null)
		{
			throw new ArgumentNullException("chart");
		}
		// This skips declarations, whitespace and other non-element nodes before the root. Running
		// out of input first throws.
		while (reader.NodeType != XmlNodeType.Element)
		{
			if (!reader.Read())
			{
				throw new XmlException();
			}
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
		{
			throw new XmlException(RecordTableEnumerator.b("", 0));
		}
		reader.Read();
		XlsPageSetupBase pageSetupBase = chart.PageSetupBase;
		// The flag is raised before the children are read. Cases 2 and 4 save and restore it
		// around their reads, so margins and header/footer parsing leave it as it was, while the
		// other readers may change it.
		pageSetupBase.IsSettingsNotValid = true;
		// The loop stops at the root's end tag. Each branch must move the reader forward, which is
		// why non-element nodes and unknown names are skipped whole.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.EOF)
			{
				throw new XmlException();
			}
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string text = reader.LocalName;
			int index;
			if (text == null)
			{
				reader.Skip();
				continue;
			}
			// The table is created on the first call and kept in LookupTables2 for later calls.
			// Its index values must match the case labels of the switch below.
			if (LookupTables2.ChartSheetElements == null)
			{
				LookupTables2.ChartSheetElements = new Dictionary<string, int>(9)
				{
					{ RecordTableEnumerator.b("", 0), 0 },
					{ RecordTableEnumerator.b("", 0), 1 },
					{ RecordTableEnumerator.b("", 0), 2 },
					{ RecordTableEnumerator.b("", 0), 3 },
					{ RecordTableEnumerator.b("", 0), 4 },
					{ RecordTableEnumerator.b("", 0), 5 },
					{ RecordTableEnumerator.b("", 0), 6 },
					{ RecordTableEnumerator.b("", 0), 7 },
					{ RecordTableEnumerator.b("", 0), 8 }
				};
			}
			if (!LookupTables2.ChartSheetElements.TryGetValue(text, out index))
			{
				reader.Skip();
				continue;
			}
			bool settingsNotValid;
			switch (index)
			{
			case 0:
				ReadSheetProperties(reader, chart);
				break;
			case 1:
				ReadElementEnd(reader, chart);
				break;
			case 2:
				settingsNotValid = pageSetupBase.IsSettingsNotValid;
				ReadPageMargins(reader, chart.PageSetup, new RecordNameLookup());
				pageSetupBase.IsSettingsNotValid = settingsNotValid;
				break;
			case 3:
				ReadPageSetupAttributes(reader, chart.PageSetupBase);
				break;
			case 4:
				settingsNotValid = pageSetupBase.IsSettingsNotValid;
				ReadHeaderFooter(reader, chart.PageSetupBase);
				pageSetupBase.IsSettingsNotValid = settingsNotValid;
				break;
			case 5:
				ReadDrawing(reader, chart);
				break;
			case 6:
				ReadInnerShapes(reader, chart);
				break;
			case 7:
				// Case 7 uses the three-argument overload with null, unlike the two-argument call
				// in case 4.
				ReadHeaderFooter(reader, chart, null);
				break;
			case 8:
				ReadSheetProtection(reader, chart, RecordTableEnumerator.b("", 0));
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// The namespaced attribute holds a relationship id. That id is looked up in the sheet's
	/// relations and then removed from them. The drawing part is resolved against the parent path
	/// of the sheet's archive item. The drawing's own relations file is parsed so that the chart
	/// reference inside it can be resolved later.
	/// </summary>
	private void ReadDrawing(XmlReader reader, XlsChart chart)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (chart == null)
		{
			throw new ArgumentNullException("chart");
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 13))
		{
			throw new XmlException(RecordTableEnumerator.b("", 13));
		}
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13)))
		{
			throw new XmlException();
		}
		string text = reader.Value;
		RelationEntry relation = chart.SheetData.GetRelations()[text];
		chart.SheetData.GetRelations().Remove(text);
		if (relation == null)
		{
			throw new XmlException();
		}
		relation.MarkAsRead();
		WorkbookSerializer dataHolder = chart.SheetData.GetDataHolder();
		string itemPath = chart.SheetData.GetArchiveItem().GetItemName();
		string parentPath;
		WorkbookSerializer.GetParentPath(itemPath, out parentPath);
		XmlReader drawingReader = dataHolder.CreateReader(relation, parentPath, out itemPath);
		string relationsPath = WorkbookSerializer.GetRelationsPath(itemPath);
		RelationsCollection relations = dataHolder.ParseRelations(relationsPath);
		// This scans forward through the drawing until it reaches the named element. A matching
		// element on the way sets the chart's Width and Height from ReadChartExtent. Reaching the
		// end of the document throws.
		while (drawingReader.LocalName != RecordTableEnumerator.b("", 13))
		{
			if (drawingReader.NodeType == XmlNodeType.Element && drawingReader.LocalName == RecordTableEnumerator.b("", 13))
			{
				Size size = ReadChartExtent(drawingReader);
				chart.Width = size.Width;
				chart.Height = size.Height;
			}
			else
			{
				if (!drawingReader.Read())
				{
					throw new XmlException();
				}
			}
		}
		ReadChartRelation(drawingReader, chart, relations, dataHolder, itemPath);
	}

	/// <summary>
	/// The reader advances to the named element and returns the Size that ReadOffset reads from it.
	/// The document ending first throws XmlException.
	/// </summary>
	private Size ReadChartExtent(XmlReader reader)
	{
		while (reader.LocalName != RecordTableEnumerator.b("", 15))
		{
			if (!reader.Read())
			{
				throw new XmlException();
			}
		}
		return ReadOffset(reader);
	}

	private void ReadChartRelation(XmlReader reader, XlsChart chart, RelationsCollection relations, WorkbookSerializer dataHolder, string itemPath)
	{
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15)))
		{
			throw new XmlException();
		}
		string text = reader.Value;
		// The id is resolved in the drawing's relations, and the chart part is opened relative to
		// the drawing's folder.
		RelationEntry value = relations[text];
		string parentPath;
		WorkbookSerializer.GetParentPath(itemPath, out parentPath);
		string chartPath;
		XmlReader chartReader = dataHolder.CreateReader(value, parentPath, out chartPath);
		string packageRelationsPath = WorkbookSerializer.GetRelationsPath(chartPath);
		RelationsCollection chartRelations = dataHolder.ParseRelations(packageRelationsPath);
		if (chartRelations != null)
		{
			// Entries copy into chart.Relations, overwriting any key that already exists. ItemPath
			// is then taken from the chart's relations file.
			foreach (KeyValuePair<string, RelationEntry> pair in chartRelations)
			{
				chart.Relations[pair.Key] = pair.Value;
			}
			chart.Relations.ItemPath = chartRelations.ItemPath;
		}
		ChartParser parser = new ChartParser(asmd);
		parser.ParseChart(chartReader, chart, chartRelations);
		// After parsing, the drawing path is registered as processed and the id is dropped from
		// the drawing's relations.
		dataHolder.GetProcessedItems().Register(itemPath);
		relations.Remove(text);
		// Only the first asmo entry whose value equals the id is set to an empty string, because
		// the method returns right after that change.
		foreach (string key in asmo.Keys)
		{
			if (asmo[key].Equals(text))
			{
				asmo[key] = "";
				return;
			}
		}
	}

	private void ReadSheetFormatProperties(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
		}
		// CustomHeight is reset first so that an absent attribute means false rather than a value
		// left from earlier.
		worksheet.CustomHeight = false;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.BaseColumnWidth = (int)XmlConvert.ToInt16(reader.Value);
			if (worksheet.BaseColumnWidth != 0)
			{
				// Example: 8.43 * 256 = 2158.08, which rounds to 2158. AdjustColumnWidth may
				// change that count, and the result divided by 256 is stored. If it is unchanged,
				// that gives 2158 / 256 ≈ 8.4297.
				double num3 = XmlConvert.ToDouble(reader.Value);
				int num4 = (int)Math.Round(num3 * 256.0);
				num4 = worksheet.AdjustColumnWidth(num4);
				worksheet.DefaultColumnWidth = (double)num4 / 256.0;
			}
		}
		// This attribute is read later than the one above, so when both are present its width
		// wins. It goes through the same 1/256 rounding and AdjustColumnWidth.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			double num5 = XmlConvert.ToDouble(reader.Value);
			int num6 = (int)Math.Round(num5 * 256.0);
			num6 = worksheet.AdjustColumnWidth(num6);
			worksheet.DefaultColumnWidth = (double)num6 / 256.0;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			worksheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);
		}
		// The reader returns to the element but does not consume it, so the caller must move past
		// it.
		reader.MoveToElement();
	}
}
