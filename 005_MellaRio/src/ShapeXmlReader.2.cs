/*
 * Reads parts of a spreadsheet package's XML with an XmlReader and copies attribute values into
 * the shared workbook and sheet objects. Most readers first check that the reader is on the
 * expected element, throwing XmlException if not, and then move past it with Skip or Read so the
 * calling loop can go on to the next node. ReadSheetData is the worksheet entry point: it finds
 * the worksheet root, stores the sheet in activeSheet, and copies the header children into a
 * sheetData wrapper through ReadSheetHeader. It then hands the sheetData element to
 * ReadAttributeMap, remaps shared string indexes when a map is given, and finally calls
 * WriteWorksheetXml.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// A missing attribute sets its property to null. MoveToElement returns the reader from the
	/// last attribute to the element, so that Skip passes over the whole fileVersion element.
	/// </summary>
	private void ReadFileVersion(XmlReader reader, FileVersion fileVersion)
	{
		if (reader.LocalName != "fileVersion")
		{
			throw new XmlException();
		}

		fileVersion.ApplicationName = (!reader.MoveToAttribute("appName")) ? null : reader.Value;
		fileVersion.BuildVersion = (reader.MoveToAttribute("rupBuild")) ? reader.Value : null;
		fileVersion.LowestEdited = (reader.MoveToAttribute("lowestEdited")) ? reader.Value : null;
		fileVersion.LastEdited = (reader.MoveToAttribute("lastEdited")) ? reader.Value : null;
		fileVersion.CodeName = (reader.MoveToAttribute("codeName")) ? reader.Value : null;
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// date1904 and codeName are set only when present, so an absent attribute keeps the workbook's
	/// current value. XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
	/// FormatException for anything else.
	/// </summary>
	private void ReadWorkbookProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException("workbookPr");
		}
		else if (reader.LocalName != "workbookPr")
		{
			throw new XmlException();
		}
		
		if (reader.MoveToAttribute("date1904"))
		{
			workbook.Date1904 = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("codeName"))
		{
			workbook.CodeName = reader.Value;
		}

		reader.Skip();
	}


	/// <summary>
	/// The stored flag is the inverse of fullPrecision, so fullPrecision="0" sets
	/// IsDisplayPrecision to true. calcMode is parsed ignoring case, and a value that names no
	/// ExcelCalculationMode member throws ArgumentException.
	/// </summary>
	private void ReadCalculationProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException("Reader");
		}
		else if (reader.LocalName != "calcPr")
		{
			throw new XmlException();
		}
		
		if(reader.MoveToAttribute("CalculationID"))
		{
			workbook.DataHolder.almo(reader.Value);
		}
		
		if(reader.MoveToAttribute("fullPrecision"))
		{
			workbook.IsDisplayPrecision = !XmlConvert.ToBoolean(reader.Value);
		}

		if(reader.MoveToAttribute("calcMode"))
		{
			workbook.CalculationOptions.CalculationMode = (ExcelCalculationMode)Enum.Parse(typeof(ExcelCalculationMode), reader.Value, true);
		}

		reader.Skip();	

	}


	/// <summary>
	/// The password is read as hex, so "CC3D" gives 0xCC3D, which is 52285; a value above FFFF
	/// overflows a ushort. Protect is called only when at least one lock is true, but Password.sub
	/// is always called, with 0 when no password attribute exists.
	/// </summary>
	private void ReadWorkbookProtection(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("workbookProtection");
		}
		else if (reader.LocalName != "workbookProtection")
		{
			throw new XmlException();
		}
		bool sheet = false, window = false;
		ushort hash = 0;

		if (reader.MoveToAttribute("workbookPassword"))
		{
			hash = ushort.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture);
		}

		if (reader.MoveToAttribute("lockStructure"))
		{
			sheet = XmlConvert.ToBoolean(reader.Value);

		}

		if (reader.MoveToAttribute("lockWindows"))
		{
			window = XmlConvert.ToBoolean(reader.Value);

		}

		reader.Read();
		if (sheet || window)
			workbook.Protect(window, sheet);

		workbook.Password.sub(hash);
	}

	/// <summary>
	/// Collects one attribute dictionary for each dimension child until the parent's end element is
	/// reached. Both outputs come from the first dictionary's ref, parsing the text before the
	/// first '=' as Int32, so "12=A1" gives 12. If no dimension child exists, attributes[0] throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private List<Dictionary<string, string>> ReadDimensionAttributes(XmlReader reader, out int firstValue, out int secondValue)
	{
		string ls;
		List<Dictionary<string, string>> attributes;
		Dictionary<string, string> data = null;

		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		reader.Read();
		firstValue = 0;
		secondValue = 0;
		attributes = new List<Dictionary<string, string>>();

		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement) break;
			if (reader.LocalName == "dimension")
			{
				data = ReadAttributes(reader);
				attributes.Add(data);
			}
			reader.Skip();
		}

		data = attributes[0];
		if (data.TryGetValue("ref", out ls))
			firstValue = XmlConvert.ToInt32(ls.Split('=')[0]);
		if (data.TryGetValue("ref", out ls))
			secondValue = XmlConvert.ToInt32(ls.Split('=')[0]);
		reader.Skip();
		return attributes;
	}


	/// <summary>
	/// Walks the attributes by index. For names containing xmlns, the key is the part after the
	/// colon and the value has "xmlns" and the namespace URI appended. A bare xmlns has no colon,
	/// so Split(':')[1] throws. Repeated keys throw ArgumentException, and the reader is left on
	/// the last attribute.
	/// </summary>
	private Dictionary<string, string> ReadAttributes(XmlReader reader)
	{
		var retDictionary = new Dictionary<string, string>();  //Result to propagate
		int attributeCount, counter;
		if (reader == null) throw new ArgumentNullException("reader object is null in RetrieveAllAttributes");

		counter = 0; attributeCount = reader.AttributeCount;//Create new blank dictionary and get the count of attributes encountered.
		while (true)
		{
			if (counter >= attributeCount) break;
			reader.MoveToAttribute(counter);
			if (!reader.Name.Contains("xmlns"))
			{
				retDictionary.Add(reader.Name, reader.Value);
			}
			else
			{
				retDictionary.Add(reader.Name.Split(':')[1], reader.Value + "xmlns" + reader.NamespaceURI);
				counter++; continue;
			}
			counter++;

		}

		return retDictionary;
	}
	

	/// <summary>
	/// The header must be read before sheetData, because ReadSheetHeader stops on the sheetData
	/// element. When stringIndexMap is null, the sheet.rt call is skipped.
	/// </summary>
	public void ReadSheetData(XmlReader reader, XlsWorksheet sheet, string sheetPath, ref MemoryStream sheetDataStream, ref MemoryStream xmlStream, List<int> styleIndexes, Dictionary<string, Object> items, Dictionary<int, int> stringIndexMap)
	{
		if(reader == null)
		{
			throw new ArgumentNullException("");
		}
		else if (sheet == null)
		{
			throw new ArgumentNullException("");
		}
		else if (sheetDataStream == null)
		{
			throw new ArgumentNullException("");
		}

		while (reader.NodeType != XmlNodeType.Element) reader.Read();
		if (reader.LocalName != "worksheet")
		{
			throw new XmlException("reader.LocalName == sheetData");
		}

		reader.Read();
		activeSheet = sheet;
		ReadSheetHeader(reader, sheet, sheetDataStream, styleIndexes);
		if (reader.LocalName == "sheetData")
		{
			ReadAttributeMap(reader, sheet, styleIndexes, "sheetData");
		}

		if(stringIndexMap != null)
			sheet.rt(stringIndexMap, new SstAddHandler(sheet.ParentWorkbook.InnerSST.AddIncrease));

		WriteWorksheetXml(reader, sheet, ref xmlStream, sheetPath, items);
	}

	/// <summary>
	/// Writes every child not handled here into a sheetData element on the stream using WriteNode,
	/// which also moves the reader past that node. The loop stops at sheetData, at an end element
	/// or at EOF, and each branch must move the reader forward or the loop never ends. The stream
	/// is rewound so that later readers start from the beginning.
	/// </summary>
	private void ReadSheetHeader(XmlReader reader, XlsWorksheet sheet, Stream stream, List<int> styleIndexes)
	{
		string localname;
		XmlWriter writer;
		writer = UtilityMethods.buq(stream, Encoding.UTF8);
		writer.WriteStartElement("sheetData", "sheetData");
		while (true)
		{
			if (reader.EOF) break; if (reader.NodeType == XmlNodeType.EndElement) break;
			if (reader.LocalName == "sheetData") break;
			localname = reader.LocalName;
			if (localname == "sheetView")
			{
				ReadColumnsSection(reader, sheet, styleIndexes);
				reader.Read();
			}
			else if (localname == "sheetFormatPr")
			{
				ReadSheetProperties(reader, sheet);
			}
			else if (localname == "worksheet")
			{
				ReadSheetViews(reader, sheet);
			}
			else if (localname == "dimension")
			{
				reader.Skip();
			}
			else if (localname == "sheetPr")
			{
				ReadSheetFormat(reader, sheet);
				ReadZeroHeight(reader, sheet);
				// ReadSheetFormat and ReadZeroHeight can leave the reader on an attribute, so it
				// is moved back to the element before WriteNode copies the element itself.
				reader.MoveToElement();
				writer.WriteNode(reader, false);
			}
			else
			{
				writer.WriteNode(reader, false);
			}
		}
		writer.WriteEndElement();
		writer.Flush();
		stream.Position = 0L;
	}


	/// <summary>
	/// Children named sheetPr go to ReadSheetView and all other children are skipped. The final
	/// Read moves past either the end element or an empty element.
	/// </summary>
	private void ReadSheetViews(XmlReader reader, XlsWorksheetBase sheet)
	{
		string localname;
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		else if (sheet == null)
		{
			throw new ArgumentNullException("");
		}
		else if (reader.LocalName != "worksheet")
			throw new XmlException("");

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				localname = reader.LocalName;
				if (localname == "sheetPr")
				{
					ReadSheetView(reader, sheet);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}


	private void ReadPane(XmlReader reader, XlsWorksheet sheet)
	{
		string separator;
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "pane")
		{
			throw new XmlException();
		}
		if (sheet == null) throw new ArgumentNullException("");
		// The xSplit text is mapped through ParseActivePane and cast to ushort before being passed
		// to Pane.fcc.
		if (reader.MoveToAttribute("xSplit"))
		{
			sheet.Pane.fcc((ushort)(int)ParseActivePane(reader.Value));
		}
		if (reader.MoveToAttribute("topLeftCell"))
		{
			// topLeftCell holds a cell reference that is resolved through the Range indexer and
			// set as the active cell.
			separator = reader.Value;
			sheet.SetActiveCell(sheet.Range[separator], false);
		}
		reader.MoveToElement();
		reader.Skip();
	}

	private PaneRegistry.ActivePane ParseActivePane(string value)
	{
		// The dictionary indexer throws KeyNotFoundException for a value that has no entry.
		return PaneRegistry.ngm[value];
	}
}
