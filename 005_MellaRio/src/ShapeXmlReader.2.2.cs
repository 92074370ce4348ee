/*
 * Reads parts of a spreadsheet package's XML with a forward-only XmlReader and copies the values
 * onto the current workbook and worksheet objects. The workbook-level readers check the current
 * element's local name, copy selected attributes and then advance past the element. ReadWorksheet
 * finds the root worksheet element, records the sheet as the active worksheet and hands the body
 * to ReadSheetContent. ReadSheetContent sends known child elements to dedicated readers and copies
 * all other elements into the caller's stream, which it rewinds at the end.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet;

using CultureInfo = System.Globalization.CultureInfo;
using XlsWorksheet = MellaRio.Core.Spreadsheet.XlsWorksheet;


internal partial class ShapeXmlReader
{
	/// <summary>
	/// Precondition: the reader is on a workbookPr element. An absent attribute leaves the
	/// workbook's existing Date1904 or CodeName as it was, and Skip then moves past the whole
	/// element, so the caller continues at the next sibling.
	/// </summary>
	private void ReadWorkbookProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException("reader");
		}
		if (reader.LocalName != "workbookPr")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("date1904"))
		{
			this.workbook.Date1904 = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("codeName"))
		{
			this.workbook.CodeName = reader.Value;
		}
		reader.Skip();
	}

	private void ReadCalcProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException("reader");
		}
		if (reader.LocalName != "calcPr")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("fullPrecision"))
		{
			// The flag is inverted: fullPrecision="false" sets IsDisplayPrecision to true.
			this.workbook.IsDisplayPrecision = !System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("refMode"))
		{
			this.workbook.DataHolder.SetReferenceMode(reader.Value);
		}
		if (reader.MoveToAttribute("calcMode"))
		{
			// Parsing ignores case, so "manual" and "Manual" give the same enum member; an unknown
			// name makes Enum.Parse throw.
			this.workbook.CalculationOptions.CalculationMode = (MellaRio.ExcelCalculationMode) 
				System.Enum.Parse(typeof(MellaRio.ExcelCalculationMode), reader.Value, true);
		}
		reader.Skip();
	}

	private void ReadWorkbookProtection(XmlReader reader)
	{
		bool lockStructure = false;
		bool lockWindows = false;
		ushort password = 0;

		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "workbookProtection")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("workbookPassword"))
		{
			// The password is a 16-bit hash written in hex, e.g. "CC3D" parses to 0xCC3D; without
			// the attribute it stays 0.
			password = ushort.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber, CultureInfo.CurrentCulture);
		}
		if (reader.MoveToAttribute("lockWindows"))
		{
			lockWindows = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("lockStructure"))
		{
			lockStructure = XmlConvert.ToBoolean(reader.Value);
		}
		// Read from an attribute position moves to the node after the element's start tag, which
		// for an empty element is its next sibling.
		reader.Read();
		// Protect is called only when at least one lock is set, but the password hash is stored in
		// every case, including 0.
		if (lockWindows || lockStructure)
		{
			this.workbook.Protect(lockStructure, lockWindows);
		}
		this.workbook.Password.SetPasswordHash(password);
	}

	/// <summary>
	/// Collects the attributes of each sheetProtection child into its own dictionary and skips all
	/// other children. The out values come from the first collected dictionary only; a value
	/// holding '=' keeps only the part before it, e.g. "3=ns" yields 3, and each out stays 0 when
	/// its attribute is absent.
	/// </summary>
	private List<Dictionary<string, string>> ReadRows(XmlReader reader, out int executeAddCount, out int revision)
	{
		List<Dictionary<string, string>> protections = null;
		Dictionary<string, string> attributes;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		reader.Read();
		executeAddCount = 0;
		revision = 0;
		protections = new List<Dictionary<string, string>>();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "sheetProtection")
			{
				protections.Add(this.ReadAttributes(reader));
			}
			reader.Skip();
		}

		attributes = protections[0];
		if (attributes.TryGetValue("executeAddCount", out var s1))
		{
			executeAddCount = System.Xml.XmlConvert.ToInt32(s1.Split('=')[0]);
		}
		if (attributes.TryGetValue("revision", out var s2))
		{
			revision = System.Xml.XmlConvert.ToInt32(s2.Split('=')[0]);
		}
		// Moves past the parent's end tag, where the loop stopped.
		reader.Skip();

		return protections;
	}

	/// <summary>
	/// Copies every attribute of the current element into a dictionary keyed by name. A name
	/// containing "xmlns" is keyed by the part after its colon, with the value and the reader's
	/// namespace URI joined by '=', so xmlns:r="u" becomes key r with "u=" followed by that URI. A
	/// repeated key makes Add throw, and the reader is left on the last attribute.
	/// </summary>
	private Dictionary<string, string> ReadAttributes(XmlReader reader)
	{
		int attrId;
		int attrCount;

		Dictionary<string, string> attributes = null;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		attributes = new Dictionary<string, string>();
		attrId = 0;
		attrCount = reader.AttributeCount;

		while (true)
		{
			if (attrId >= attrCount)
			{
				break;
			}
			reader.MoveToAttribute(attrId);
			if (reader.Name.Contains("xmlns"))
			{
				attributes.Add(reader.Name.Split(':')[1],
					reader.Value + "=" + reader.NamespaceURI);
			}
			else
			{
				attributes.Add(reader.Name, reader.Value);
			}
			attrId++;
		}

		return attributes;
	}

	public void ReadWorksheet(XmlReader reader, XlsWorksheet sheet,
		string name, ref MemoryStream stream, ref MemoryStream oleStream,
		List<int> xmlns, Dictionary<string, object> trueProNamespace, Dictionary<int, int> locale)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		// Passes the declaration, whitespace and other leading nodes until the first element,
		// which must be the worksheet root.
		while (true)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				break;
			}
			reader.Read();
		}
		if (reader.LocalName != "worksheet")
		{
			throw new XmlException("error:ParseWorksheet:reader.LocalName=");
		}
		reader.Read();
		this.activeWorksheet = sheet;
		this.ReadSheetContent(reader, sheet, stream, xmlns);
		if (reader.LocalName == "")
		{
			this.ReadAttributes(reader, sheet, xmlns, "");
		}
		// The map is applied only when one is given; a null locale leaves the sheet as read.
		if (locale != null)
		{
			sheet.ApplyNamespaceMap(locale, sheet.ParentWorkbook.InnerSST.AddIncrease);
		}

		this.WriteWorksheetContent(reader, sheet, ref oleStream, name, trueProNamespace);
	}

	/// <summary>
	/// Loops over the worksheet's children until an end tag, a worksheet element or the end of
	/// input. Each dedicated reader must move the reader forward, or the loop would not end.
	/// </summary>
	private void ReadSheetContent(XmlReader reader, XlsWorksheet sheet, Stream stream, List<int> xmlns)
	{
		XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
		writer.WriteStartElement("root", "");
		
		while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "worksheet")
		{
			switch (reader.LocalName)
			{
				case "sheetData":
				{
					this.ReadColumnRecords(reader, sheet, xmlns);
					reader.Read();
					break;
				}
				case "cols":
				{
					this.ReadWorksheetProperties(reader, sheet);
					break;
				}
				case "dimension":
				{
					this.ReadWorksheetViews(reader, sheet);
					break;
				}
				case "outlinePr":
				{
					reader.Skip();
					break;
				}
				case "sheetView":
				{
					ReadSheetFormatProperties(reader, sheet);
					ReadZeroHeightFlag(reader, sheet);
					// The two readers before this can leave the reader on an attribute;
					// MoveToElement returns to the element so WriteNode copies the whole sheetView
					// element.
					reader.MoveToElement();
					writer.WriteNode(reader, false);
					break;
				}
				default:
				{
					writer.WriteNode(reader, false);
					break;
				}
			}
		}

		writer.WriteEndElement();
		writer.Flush();
		// Rewinding lets the caller read the buffered XML from its start.
		stream.Position = 0L;
	}

	/// <summary>
	/// An empty element has no children, so only the final Read runs. Otherwise, children with an
	/// empty local name go to ReadWorksheetViewEntry and the others are skipped until the end tag,
	/// which the final Read consumes.
	/// </summary>
	private void ReadWorksheetViews(XmlReader reader, XlsWorksheetBase sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (reader.LocalName != "dimension")
		{
			throw new XmlException("1");
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == "")
				{
					this.ReadWorksheetViewEntry(reader, sheet);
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
	/// Reads the active pane and the active cell from a pane element; the cell address, e.g. "B2",
	/// is resolved through sheet.Range.
	/// </summary>
	private void ReadSheetView(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "pane")
		{
			throw new XmlException();
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (reader.MoveToAttribute("activePane"))
		{
			sheet.Pane.SetActivePane((ushort)this.ParsePane(reader.Value));
		}
		if (reader.MoveToAttribute("activeCell"))
		{
			string rangeAddress = reader.Value;
			sheet.SetActiveCell(sheet.Range[rangeAddress], false);
		}
		// Without MoveToElement, Skip would start from the attribute rather than pass the whole
		// pane element.
		reader.MoveToElement();
		reader.Skip();
	}

	private PaneTypes.ActivePane ParsePane(string value)
	{
		return PaneTypes.ActivePaneMap[value];
	}

	/// <summary>
	/// Maps a level string onto two flags: "2" protects content and objects, "1" content only and
	/// "0" neither; any other string throws XmlException.
	/// </summary>
	private void ApplyProtection(SheetProtection protection, string value)
	{
		if (protection == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		if (value == "2")
		{
			protection.SetContentProtected(true);
			protection.SetObjectsProtected(true);
			return;
		}
		if (value == "1")
		{
			protection.SetContentProtected(true);
			protection.SetObjectsProtected(false);
			return;
		}
		if (value == "0")
		{
			protection.SetContentProtected(false);
			protection.SetObjectsProtected(false);
			return;
		}
		throw new XmlException();
	}
}
