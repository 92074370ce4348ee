/*
 * Reads worksheet view settings from SpreadsheetML XML into an XlsWorksheet. ReadSheetView walks
 * the children of the current element and copies their text values into sheet properties. It hands
 * certain children to ReadViewChildren, ReadVisibility and other readers of this class.
 * ReadViewChildren loops the same way over a nested element and dispatches to the header/footer,
 * page setup and margin readers. All methods share one XmlReader, so the position each leaves it
 * at decides where the caller's loop resumes.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3 : XlsObject
	{
		/// <summary>
		/// Requires a non-null reader and sheet; a null sheet throws only after the reader check
		/// passes. An empty element returns at once, leaving the reader on it.
		/// </summary>
		private void ReadSheetView(XmlReader reader, XlsWorksheet sheet)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
			if (sheet != null)
			{
				reader.MoveToElement();
				if (reader.IsEmptyElement)
					return;
				reader.Read();
				// Default page-break zoom of 60, kept unless a zoomScalePageLayoutView child
				// overwrites it below.
				sheet.ZoomScalePageBreakView = 60;
				// The checks are separate ifs, not else-ifs, so one node can be tested by several
				// branches. Each handled child steps into its text node with Read, converts
				// reader.Value, then Skip moves on. The loop stops at the first end element at
				// this depth.
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.LocalName == "tabSelected" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						// The text is parsed case-insensitively as an ExcelColors member name, and
						// Enum.Parse throws if it names no member.
						sheet.TabKnownColor = (ExcelColors)Enum.Parse(typeof(ExcelColors), reader.Value, true);
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
						ReadViewChildren(reader, sheet);
					if (reader.LocalName == "pane" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						// XmlConvert.ToUInt16 throws on text that is not an integer or lies
						// outside 0 to 65535, such as 70000.
						sheet.ActivePane = XmlConvert.ToUInt16(reader.Value);
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
						ReadSheetViews(reader, sheet);
					if (reader.LocalName == "xSplit" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						sheet.HorizontalSplit = XmlConvert.ToUInt16(reader.Value);
						reader.Skip();
					}
					if (reader.LocalName == "topLeftCell" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						// The topLeftCell text is converted as a plain number, not as a cell
						// reference, so text like A1 throws here.
						sheet.FirstVisibleRow = XmlConvert.ToUInt16(reader.Value);
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
					{
						reader.Read();
						sheet.WindowTwo.aoau(XmlConvert.ToUInt16(reader.Value));
						reader.Skip();
					}
					if (reader.LocalName == "ySplit" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						sheet.VerticalSplit = XmlConvert.ToUInt16(reader.Value);
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
					{
						reader.Read();
						sheet.FirstVisibleColumn = XmlConvert.ToUInt16(reader.Value);
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
						sheet.WindowTwo.aobe(true);
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
						sheet.WindowTwo.aobj(true);
					if (reader.LocalName == "pageBreakPreview" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
						sheet.DisplayPageBreaks = true;
					if (reader.LocalName == "zoomScalePageLayoutView" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						sheet.ZoomScalePageBreakView = XmlConvert.ToInt32(reader.Value);
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
						sheet.ViewMode = ViewMode.Preview;
					if (reader.LocalName == "zoomScaleNormal" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
					{
						reader.Read();
						// One value feeds both properties; for example, 85 sets Zoom and
						// ZoomScaleNormal to 85.
						sheet.Zoom = XmlConvert.ToInt32(reader.Value);
						sheet.ZoomScaleNormal = sheet.Zoom;
						reader.Skip();
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == RecordTableEnumerator.b("", 14))
						ReadPageSetup(reader, sheet);
					// Every pass ends here. A matching name goes to ReadVisibility, which consumes
					// the element, and any other node is skipped, so each pass moves the reader
					// forward.
					if (reader.LocalName == RecordTableEnumerator.b("", 14))
						ReadVisibility(reader, sheet);
					else
						reader.Skip();
				}
				return;
			}
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}

		/// <summary>
		/// Reads the element text, which also moves past its end tag, and maps it to
		/// WorksheetVisibility by its position in BorderLineNames.Names2. Text found at index 2
		/// becomes (WorksheetVisibility)2, and text missing from the array throws XmlException.
		/// Matching is exact and case-sensitive.
		/// </summary>
		private void ReadVisibility(XmlReader reader, XlsWorksheet sheet)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
			if (sheet == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
			string value = reader.ReadElementContentAsString();
			int index = Array.IndexOf<string>(BorderLineNames.Names2, value);
			if (index < 0)
				throw new XmlException();
			sheet.Visibility = (WorksheetVisibility)index;
		}

		/// <summary>
		/// Walks the children of the current element and hands matches to ReadHeaderFooter,
		/// ReadPageSetup2 and ReadMargins. An empty element returns with the reader unmoved.
		/// </summary>
		private void ReadViewChildren(XmlReader reader, XlsWorksheet sheet)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
			if (sheet == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
			reader.MoveToElement();
			if (reader.IsEmptyElement)
				return;
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if ((reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2)) && reader.NamespaceURI == RecordTableEnumerator.b("", 2))
					ReadHeaderFooter(reader, sheet);
				if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NamespaceURI == RecordTableEnumerator.b("", 2))
					ReadPageSetup2(reader, sheet);
				if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NamespaceURI == RecordTableEnumerator.b("", 2))
					ReadMargins(reader, sheet);
				// Skip runs on every pass, after any handler as well, moving to the next sibling
				// or to the end element that stops the loop.
				reader.Skip();
			}
		}
	}
