internal partial class WorkbookXmlReader {
	private void ReadFileVersion(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.FileVersion fileVersion)
	{
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蛲", 12))
		{
			throw new System.Xml.XmlException();
		}
		fileVersion.ApplicationName = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("imgxaers", 12)) ? reader.Value : null;
		fileVersion.BuildVersion = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("皈府顎", 12)) ? reader.Value : null;
		fileVersion.LowestEdited = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("疧", 12)) ? reader.Value : null;
		fileVersion.LastEdited = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("钆蔱輈", 12)) ? reader.Value : null;
		fileVersion.CodeName = reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硳檵樷", 12)) ? reader.Value : null;
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Reads two optional attributes of the current element into the workbook and then skips past
	/// the element. The first attribute goes through XmlConvert.ToBoolean, which accepts "true",
	/// "false", "1" and "0" and throws FormatException on anything else.
	/// </summary>
	private void ReadWorkbookProperties(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("额颍颒", 13));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("顗顧顧願", 13))
		{
			throw new System.Xml.XmlException();
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("颓", 13)))
		{
			workbook.Date1904 = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("顆", 13)))
		{
			workbook.CodeName = reader.Value;
		}
		reader.Skip();
	}

	private void ReadCalcProperties(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("眥矤知矤矴知", 9));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("真盏眐眑眒", 9))
		{
			throw new System.Xml.XmlException();
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("真盏眐眑眒", 9)))
		{
			// The stored flag is the inverse of the attribute: an attribute value of "1" or "true"
			// leaves IsDisplayPrecision false. When the attribute is absent, the workbook keeps
			// its current setting.
			workbook.IsDisplayPrecision = !System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("矢瘦省睘着", 9)))
		{
			// The raw attribute text is handed on unparsed. Any conversion is left to
			// DataHolder.ᜊ.
			workbook.DataHolder.ᜊ(reader.Value);
		}
		reader.Skip();
	}

	/// <summary>
	/// Reads the protection element's password and two lock flags, and then applies them to the
	/// workbook. Absent attributes default to a zero password and unlocked flags.
	/// </summary>
	private void ReadWorkbookProtection(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("檧橰檳檵檿", 8));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("檧橰檳檵檿", 8))
		{
			throw new System.Xml.XmlException();
		}
		bool lockStructure = false;
		bool lockWindows = false;
		ushort password = 0;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("棡棗棘棏", 8)))
		{
			// The password is hexadecimal text, so "CC3D" becomes 0xCC3D, which is 52285. Text
			// longer than four hex digits overflows ushort and throws OverflowException.
			password = ushort.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("檫檒檓檛", 8)))
		{
			lockStructure = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("棏", 8)))
		{
			lockWindows = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		// Read moves forward by one node, where Skip would move past the whole subtree.
		reader.Read();
		// Protect is called only when at least one lock flag is set. The password, however, is
		// stored in every case, even when it is 0.
		if (lockStructure || lockWindows)
		{
			workbook.Protect(lockWindows, lockStructure);
		}
		workbook.Password.ᜀ(password);
	}

	/// <summary>
	/// Steps into the current element and collects one attribute map for each child whose name
	/// matches; other children are skipped. The loop ends at the parent's end element. Two integer
	/// attributes of the first collected map are then returned through the out parameters, and each
	/// stays 0 when its attribute is missing.
	/// </summary>
	private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> ReadRowAttributeMaps(System.Xml.XmlReader reader, out int firstValue, out int secondValue)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("膪", 11));
		}
		// The first Read moves from the parent element onto its first child. The loop below relies
		// on this to start among the children.
		reader.Read();
		firstValue = 0;
		secondValue = 0;
		System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> result = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
		System.Collections.Generic.Dictionary<string, string> dictionary;
		string text;
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("膔膭臤臭臉臤臥膶膤膭", 11))
			{
				dictionary = ReadAttributeMap(reader);
				result.Add(dictionary);
			}
			reader.Skip();
		}
		dictionary = result[0];
		if (dictionary.TryGetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("膏臢臸臶臔", 11), out text))
		{
			// XmlConvert.ToInt32 parses invariantly, so "12" gives 12, and text that is not an
			// integer throws FormatException.
			firstValue = System.Xml.XmlConvert.ToInt32(text);
		}
		if (dictionary.TryGetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("膯膯膠膭膸膯膤膲", 11), out text))
		{
			secondValue = System.Xml.XmlConvert.ToInt32(text);
		}
		// This Skip moves past the parent's end element, leaving the reader on the node that
		// follows.
		reader.Skip();
		return result;
	}

	/// <summary>
	/// Copies every attribute of the current element into a map, keyed by qualified name, so a
	/// prefixed attribute keeps a key such as "r:id". An element without attributes yields an empty
	/// map. When there is at least one attribute, the reader is left on the last one.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> ReadAttributeMap(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("赮赧赺赺赣", 13));
		}
		System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
		int count = reader.AttributeCount;
		for (int i = 0; i < count; i++)
		{
			reader.MoveToAttribute(i);
			dictionary.Add(reader.Name, reader.Value);
		}
		return dictionary;
	}

	/// <summary>
	/// Splits one worksheet part into two streams. The leading part goes through CopySheetXml into
	/// headerStream, and TransformWorksheetToStream writes the remainder into bodyStream. The
	/// reader first moves past any non-element nodes, checks the root name and steps inside. The
	/// sheet is recorded as activeSheet before either stream is written. The body stream is passed
	/// by ref, so TransformWorksheetToStream can replace it.
	/// </summary>
	public void ReadSheetData(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string sheetPath, ref System.IO.MemoryStream headerStream, ref System.IO.MemoryStream bodyStream, System.Collections.Generic.List<int> indexes, System.Collections.Generic.Dictionary<string, object> items, System.Collections.Generic.Dictionary<int, int> stringIndexMap)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8));
		}
		if (headerStream == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8));
		}
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8));
		}
		reader.Read();
		activeSheet = sheet;
		CopySheetXml(reader, sheet, headerStream, indexes);
		// CopySheetXml stops when it reaches an element of this name. In that case the element's
		// attributes are applied to the sheet before the body is transformed.
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8))
		{
			ReadAttributes(reader, (MellaRio.Core.IInternalWorksheet)sheet, indexes, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("趛趘趔趚趤", 8));
		}
		// String indexes are remapped only when a map is supplied. New strings are routed through
		// the parent workbook's InnerSST.AddIncrease.
		if (stringIndexMap != null)
		{
			sheet.ᜀ(stringIndexMap, new SharedStringAdder(sheet.ParentWorkbook.InnerSST.AddIncrease));
		}
		TransformWorksheetToStream(reader, sheet, ref bodyStream, sheetPath, items);
	}

	/// <summary>
	/// Copies sibling nodes into the stream inside a single wrapper element until EOF, an end
	/// element, or the stopping element is reached. Some elements are parsed into the sheet model
	/// and are not copied. The rest are written out verbatim with WriteNode, which also advances
	/// the reader past each copied node.
	/// </summary>
	private void CopySheetXml(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, System.IO.Stream stream, System.Collections.Generic.List<int> indexes)
	{
		System.Xml.XmlWriter xmlWriter = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ(stream, System.Text.Encoding.UTF8);
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("身躮躭躰躽躸躾", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("身躮躭躰躽躸躾", 6));
		while (!reader.EOF && reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("身躮躭躰躽躸躾", 6))
		{
			string text = reader.LocalName;
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("身躮躭躰躽躸躾", 6))
			{
				ReadSheet(reader, sheet, indexes);
				reader.Read();
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躼", 6))
			{
				ReadSheetProperties(reader, (MellaRio.Core.Spreadsheet.XlsWorksheetBase)sheet);
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("身", 6))
			{
				ReadSheetView(reader, (MellaRio.Core.Spreadsheet.XlsWorksheetBase)sheet);
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("身", 6))
			{
				reader.Skip();
			}
			else
			{
				// This element is both parsed and copied. MoveToElement returns the reader from
				// the attributes it read to the element itself, so that WriteNode copies the whole
				// element.
				if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躺躶躼躯躶躹躶躷躬", 6))
				{
					ReadSheetFormatProperties(reader, sheet);
					ReadZeroHeight(reader, sheet);
					reader.MoveToElement();
				}
				xmlWriter.WriteNode(reader, false);
			}
		}
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		// Rewinding the stream to position 0 lets the caller read the copied XML from its start.
		stream.Position = 0L;
	}

	/// <summary>
	/// Handles the sheet-view element. An empty element is consumed by the final Read alone.
	/// Otherwise each matching child goes to ReadPane and other children are skipped until the end
	/// element, which the final Read then consumes. ReadPane must leave the reader past its child,
	/// or the loop cannot end.
	/// </summary>
	private void ReadSheetView(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躵躯躬躯躳躺躶", 19));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躵躯躬躯躳躺躶", 19));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("嘀", 19))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躵躯躬躯躳躺躶", 19));
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躼", 19))
				{
					ReadPane(reader, sheet);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Applies a selection element to the sheet. One attribute picks the pane kind, which is stored
	/// as a ushort. The other is an address string looked up through sheet.Range and made the
	/// active cell, passing false as SetActiveCell's second argument. MoveToElement and Skip then
	/// move past the element.
	/// </summary>
	private void ReadPaneSelection(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜀蚽蚿蜚", 16));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜀蚽蚿蜚", 16))
		{
			throw new System.Xml.XmlException();
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜀蚽蚿蜚", 16));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蝺", 16)))
		{
			sheet.Pane.ᜀ((ushort)ParsePaneKind(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜚", 16)))
		{
			string value = reader.Value;
			sheet.SetActiveCell(sheet.Range[value], false);
		}
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Converts the attribute text by looking it up through the indexer of PaneRegistry.ᜌ. No
	/// parsing happens here.
	/// </summary>
	private PaneRegistry.ActivePane ParsePaneKind(string value)
	{
		return PaneRegistry.ᜌ[value];
	}
}
