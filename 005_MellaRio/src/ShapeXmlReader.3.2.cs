internal partial class ShapeXmlReader
{
	/// <summary>
	/// Reads the children of a pageMargins element into the chart. Each child's local name is
	/// looked up in a shared name-to-index table and sent to a reader. Names not in the table, and
	/// nodes that are not elements, are skipped. The loop ends at the first end element and leaves
	/// the reader on it.
	/// </summary>
	public void ReadChartPageSetup(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException("target");
		}
		// Moves past declarations, whitespace and other non-element nodes so the tag check below
		// sees the first element.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "pageMargins")
		{
			throw new System.Xml.XmlException("Unexpected xml tag.");
		}
		// Steps onto the first child so the loop walks the children rather than pageMargins
		// itself.
		reader.Read();
		MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup = chart.PageSetupBase;
		// The flag is set before any child is read. The index 2 and index 4 branches save it and
		// restore it around their readers, so those readers cannot change its value as seen after
		// the branch.
		pageSetup.IsSettingsNotValid = true;
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string elementName = reader.LocalName;
			if (elementName == null)
			{
				reader.Skip();
				continue;
			}
			// The shared table is built on first use and reused by later calls. Its indices must
			// match the case labels below; for example, "top" maps to 5 and goes to
			// ReadChartRelation.
			if (ElementIndexTable.ChartSheetElements == null)
			{
				System.Collections.Generic.Dictionary<string, int> elements = new System.Collections.Generic.Dictionary<string, int>(9);
				elements.Add("bottom", 0);
				elements.Add("footer", 1);
				elements.Add("header", 2);
				elements.Add("left", 3);
				elements.Add("right", 4);
				elements.Add("top", 5);
				elements.Add("oddHeader", 6);
				elements.Add("oddFooter", 7);
				elements.Add("printArea", 8);
				ElementIndexTable.ChartSheetElements = elements;
			}
			int index;
			// Skip consumes the whole unrecognised element, including its children, so the loop
			// resumes at its next sibling.
			if (!ElementIndexTable.ChartSheetElements.TryGetValue(elementName, out index))
			{
				reader.Skip();
				continue;
			}
			bool isSettingsNotValid;
			switch (index)
			{
			case 0:
				ReadWorksheetProperties(reader, chart);
				break;
			case 1:
				ReadWorksheetViews(reader, chart);
				break;
			case 2:
				// Saves the flag so that reading margins through a new DefaultPageSetupContext
				// leaves it as it was before this element.
				isSettingsNotValid = pageSetup.IsSettingsNotValid;
				ReadPageMargins(reader, (MellaRio.Core.Interfaces.IPageSetupBase)chart.PageSetup, (IRelationsSink)new DefaultPageSetupContext());
				pageSetup.IsSettingsNotValid = isSettingsNotValid;
				break;
			case 3:
				ReadPageSetup(reader, chart.PageSetupBase);
				break;
			case 4:
				isSettingsNotValid = pageSetup.IsSettingsNotValid;
				ReadHeaderFooter(reader, chart.PageSetupBase);
				pageSetup.IsSettingsNotValid = isSettingsNotValid;
				break;
			case 5:
				ReadChartRelation(reader, chart);
				break;
			case 6:
				ReadInnerShapes(reader, chart);
				break;
			case 7:
				ReadHeaderFooterShapes(reader, chart, null);
				break;
			case 8:
				ReadSheetProtection(reader, chart, "printArea");
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Resolves the chart part named by the relationship id on a top element. The relation is
	/// removed from the holder's relations straight after lookup and before the null check, so it
	/// is consumed whether or not the rest succeeds.
	/// </summary>
	private void ReadChartRelation(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException("target");
		}
		if (reader.LocalName != "top")
		{
			throw new System.Xml.XmlException("Unexpected xml tag.");
		}
		// The id must sit in the relationships namespace; if the attribute is absent, an
		// XmlException is thrown.
		if (!reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			throw new System.Xml.XmlException();
		}
		string relationId = reader.Value;
		RelationEntry relation = chart.DataHolder.GetRelations()[relationId];
		chart.DataHolder.GetRelations().Remove(relationId);
		if (relation == null)
		{
			throw new System.Xml.XmlException();
		}
		relation.Validate();
		RelationResolver resolver = chart.DataHolder.GetResolver();
		string itemPath = chart.DataHolder.GetItem().GetItemName();
		string directory;
		// The current item's directory is the base for resolving the relation target. CreateReader
		// then writes the resolved target path back into itemPath, replacing the sheet's item
		// name.
		RelationResolver.GetDirectory(itemPath, out directory);
		System.Xml.XmlReader chartReader = resolver.CreateReader(relation, directory, out itemPath);
		// Loads the chart part's own relations, which are passed on so ParseChartPart can resolve
		// the next target.
		string relationsPath = RelationResolver.GetRelationsPath(itemPath);
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = resolver.ReadRelations(relationsPath);
		// Advances the chart reader until its current node is named chartSpace.
		while (chartReader.LocalName != "chartSpace")
		{
			if (chartReader.NodeType == System.Xml.XmlNodeType.Element && chartReader.LocalName == "chartSpace")
			{
				System.Drawing.Size size = ReadChartExtent(chartReader);
				chart.Width = size.Width;
				chart.Height = size.Height;
			}
			else
			{
				chartReader.Read();
			}
		}
		ParseChartPart(chartReader, chart, relations, resolver, itemPath);
	}

	/// <summary>
	/// Reads forward to chartSpace and returns the size that ReadOffset yields there.
	/// </summary>
	private System.Drawing.Size ReadChartExtent(System.Xml.XmlReader reader)
	{
		while (reader.LocalName != "chartSpace")
		{
			reader.Read();
		}
		return ReadOffset(reader);
	}

	/// <summary>
	/// Follows a second relation, keyed by the itemPath attribute in the customer namespace, to the
	/// part that ChartParser reads. Before parsing, that part's relations are copied into
	/// chart.Relations, overwriting any entries with the same key. After parsing, the item is
	/// removed from the archive and the key from the caller's relations.
	/// </summary>
	private void ParseChartPart(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, RelationResolver resolver, string itemPath)
	{
		if (!reader.MoveToAttribute("itemPath", "http://schemas.microsoft.com/office/2006/customer"))
		{
			throw new System.Xml.XmlException();
		}
		string key = reader.Value;
		RelationEntry relation = relations[key];
		string directory;
		RelationResolver.GetDirectory(itemPath, out directory);
		string chartPath;
		System.Xml.XmlReader chartReader = resolver.CreateReader(relation, directory, out chartPath);
		string relationsPath = RelationResolver.GetRelationsPath(chartPath);
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection chartRelations = resolver.ReadRelations(relationsPath);
		if (chartRelations != null)
		{
			System.Collections.IEnumerator enumerator = chartRelations.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				// The enumerator yields boxed KeyValuePair values, so each one is cast back before
				// copying.
				System.Collections.Generic.KeyValuePair<string, RelationEntry> pair = (System.Collections.Generic.KeyValuePair<string, RelationEntry>)current;
				chart.Relations[pair.Key] = pair.Value;
			}
			chart.Relations.ItemPath = chartRelations.ItemPath;
		}
		MellaRio.Core.Spreadsheet.XmlSerialization.Charts.ChartParser chartParser = new MellaRio.Core.Spreadsheet.XmlSerialization.Charts.ChartParser(workbook);
		chartParser.ParseChart(chartReader, chart, chartRelations);
		// These removals happen only after ParseChart returns; if parsing throws, both the item
		// and the relation stay.
		resolver.GetArchive().RemoveItem(itemPath);
		relations.Remove(key);
	}

	/// <summary>
	/// Copies optional format attributes from the current element onto the sheet. An absent
	/// attribute leaves its property unchanged, except CustomHeight, which is first reset to false.
	/// </summary>
	private void ReadSheetFormatProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		if (reader.MoveToAttribute("defaultRowHeight"))
		{
			sheet.DefaultRowHeight = System.Xml.XmlConvert.ToDouble(reader.Value);
		}
		sheet.CustomHeight = false;
		if (reader.MoveToAttribute("dyDescent"))
		{
			sheet.CustomHeight = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("outlineLevelCol"))
		{
			sheet.OutlineLevelColumn = System.Xml.XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute("outlineLevelRow"))
		{
			sheet.OutlineLevelRow = System.Xml.XmlConvert.ToByte(reader.Value);
		}
		if (reader.MoveToAttribute("baseColWidth"))
		{
			sheet.BaseColumnWidth = System.Xml.XmlConvert.ToInt16(reader.Value);
			// Width is rounded to 1/256 units and normalised by the sheet; for example, 8 gives
			// 2048, which is 8.0 again if normalisation keeps it. A defaultColWidth attribute read
			// later overrides this value.
			if (sheet.BaseColumnWidth != 0)
			{
				double baseWidth = System.Xml.XmlConvert.ToDouble(reader.Value);
				int baseWidthValue = (int)System.Math.Round(baseWidth * 256.0);
				baseWidthValue = sheet.NormalizeColumnWidth(baseWidthValue);
				sheet.DefaultColumnWidth = (double)baseWidthValue / 256.0;
			}
		}
		if (reader.MoveToAttribute("defaultColWidth"))
		{
			double width = System.Xml.XmlConvert.ToDouble(reader.Value);
			// For example, 8.43 × 256 = 2158.08, which rounds to 2158. If NormalizeColumnWidth
			// keeps that value, the stored width is 2158 / 256 = 8.4296875.
			int widthValue = (int)System.Math.Round(width * 256.0);
			widthValue = sheet.NormalizeColumnWidth(widthValue);
			sheet.DefaultColumnWidth = (double)widthValue / 256.0;
		}
		if (reader.MoveToAttribute("thickBottom"))
		{
			sheet.IsThickBottom = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("thickTop"))
		{
			sheet.IsThickTop = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		// Returns from the attributes to the element node so the caller's next Read continues from
		// the element.
		reader.MoveToElement();
	}

	/// <summary>
	/// Reads the optional zeroHeight attribute. Only when it is present is DefaultRowHeightFlag
	/// cleared on the page setup, which is cast to XlsPageSetup here.
	/// </summary>
	private void ReadZeroHeightFlag(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		if (reader.MoveToAttribute("zeroHeight"))
		{
			sheet.IsZeroHeight = System.Xml.XmlConvert.ToBoolean(reader.Value);
			MellaRio.Core.Spreadsheet.XlsPageSetup xlsPageSetup = sheet.PageSetup as MellaRio.Core.Spreadsheet.XlsPageSetup;
			xlsPageSetup.DefaultRowHeightFlag = false;
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// Reads the children of a customSheetView element and passes each element child to
	/// ReadMergeCell. Any other starting node returns without moving the reader. The loop ends only
	/// if each ReadMergeCell call advances the reader.
	/// </summary>
	public void ReadWorksheetData(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "customSheetView")
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				ReadMergeCell(reader, sheet);
			}
			else
			{
				reader.Read();
			}
		}
		// Consumes the closing tag so the caller resumes after the element.
		reader.Read();
	}
}
