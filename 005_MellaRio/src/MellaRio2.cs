/*
 * Writes parts of a worksheet and workbook as XML through an XmlWriter: the comment authors, the
 * used-range dimension, the sheet view with its pane and selection, single attributed elements and
 * the list of tab sheets. Each writer method opens an element, adds its attributes and then closes
 * it, and all element and attribute names come from RecordTableEnumerator.b. WriteSheetViews nests
 * WriteSheetView and then WritePaneSelection inside its own two elements. CopyUntilElement replays
 * the content of an XML stream into the writer, stopping at a named end tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᶅ
{
	//Methods

	private IDictionary<string, int> WriteCommentAuthors(XmlWriter writer, XlsWorksheet sheet)
	{
		// Both arguments are checked before anything is written, so a null argument throws without
		// leaving a half-written element.
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}

		XlsCommentsCollection comments = sheet.InnerComments;
		int authorIndex = 0;
		// The result stays null when the sheet has no comments, and in that case no wrapper
		// element is written either.
		IDictionary<string, int> authors = null;
		int count = comments.Count;
		if (count > 0)
		{
			authors = new Dictionary<string, int>();
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			for (int index = 0; index < count; index++)
			{
				ICommentShape comment = comments[index];
				string author = comment.Author;
				// Each distinct author is written once and indexed in order of first appearance;
				// comments by A, B and A give A→0 and B→1 with two child elements. A null author
				// would make ContainsKey throw ArgumentNullException.
				if (!authors.ContainsKey(author))
				{
					writer.WriteElementString(RecordTableEnumerator.b("", 3), author);
					authors.Add(author, authorIndex);
					authorIndex++;
				}
			}
			writer.WriteEndElement();
		}
		return authors;
	}

	private void WriteDimension(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}

		// The element is written only when the first row and first column are above zero and the
		// last column fits the workbook's MaxColumnCount; otherwise nothing is written.
		if (sheet.FirstRow > 0 && sheet.FirstColumn > 0 && sheet.LastColumn <= sheet.Workbook.MaxColumnCount)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), sheet.AllocatedRange.RangeAddressLocal);
			writer.WriteEndElement();
		}
	}

	private void WriteSheetViews(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}

		// Two nested elements are opened here and closed by the two WriteEndElement calls at the
		// end, after the pane and selection children.
		writer.WriteStartElement(RecordTableEnumerator.b("", 7));
		writer.WriteStartElement(RecordTableEnumerator.b("", 7));
		IWorkbook book = sheet.Workbook;
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 7), book.IsWindowProtection, false);
		IXLSRange topLeft = sheet.TopLeftCell;
		// The top-left address comes from TopLeftCell only when panes are not frozen and that cell
		// is not row 1, column 1. Otherwise the stored TopLeftCellOfSheet text is used if it is
		// not empty, and if it is empty no attribute is written.
		if (!sheet.IsFreezePanes && topLeft != null && (topLeft.Row != 1 || topLeft.Column != 1))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), topLeft.RangeAddressLocal);
		}
		else if (sheet.TopLeftCellOfSheet != string.Empty)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), sheet.TopLeftCellOfSheet);
		}

		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 7), sheet.GridLinesVisible, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 7), sheet.RowColumnHeadersVisible, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 7), sheet.IsDisplayZeros, true);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 7), sheet.Excel2007ZoomScale, 100);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 7), sheet.RealZoomScaleNormal, 0);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 7), sheet.RealZoomScalePageBreakView, 0);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 7), sheet.RealZoomScalePageLayoutView, 0);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 7), sheet.IsRightToLeft, false);

		// When WindowTwo.ᜅ() is false, a fixed attribute and the gridline color, cast to int, are
		// added.
		if (!sheet.WindowTwo.ᜅ())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), ((int)sheet.GridLineColor).ToString());
		}

		// When ᜍ() is true, a fixed attribute replaces the view mode. Otherwise each known
		// ViewMode writes its own value, and any other value writes none.
		if (sheet.WindowTwo.ᜍ())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		}
		else
		{
			switch (sheet.ViewMode)
			{
				case MellaRio.ViewMode.Normal:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
					break;
				case MellaRio.ViewMode.Preview:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
					break;
				case MellaRio.ViewMode.Layout:
					writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
					break;
			}
		}

		// All attributes must be written before WriteSheetView and WritePaneSelection add child
		// elements, because XmlWriter rejects attributes once child content has started.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		this.WriteSheetView(writer, sheet);
		WritePaneSelection(writer, sheet);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WritePaneSelection(XmlWriter writer, XlsWorksheet sheet)
	{
		// Without an active cell from ᜭ(), no selection element is written.
		IXLSRange activeCell = sheet.ᜭ();
		if (activeCell == null)
		{
			return;
		}

		string address = activeCell.RangeAddressLocal;
		writer.WriteStartElement(RecordTableEnumerator.b("", 12));
		if (sheet.Pane != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), ((sprử.ActivePane)this.GetRecordPosition(sheet.Pane)).ToString());
		}
		// The active cell's local address is written to two attributes.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 12), address);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 12), address);
		writer.WriteEndElement();
	}

	private void WriteSheetView(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}

		// No pane element is written when panes are not frozen and both splits are zero, when
		// there is no pane record, or when both ᜃ() and ᜄ() are zero or below.
		if (!sheet.IsFreezePanes && sheet.VerticalSplit == 0 && sheet.HorizontalSplit == 0)
		{
			return;
		}

		RecordStream pane = sheet.Pane;
		if (pane == null)
		{
			return;
		}
		if (pane.ᜃ() <= 0 && pane.ᜄ() <= 0)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.b("", 1));
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 1), pane.ᜃ(), 0);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 1), pane.ᜄ(), 0);
		// One is added to ᜅ() and to ᜀ() before the address is built; values 2 and 0 become 3 and
		// 1.
		string topLeftCell = CellAddressHelper.ᜂ(pane.ᜅ() + 1, pane.ᜀ() + 1);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), topLeftCell);
		string activePane = ((sprử.ActivePane)pane.ᜆ()).ToString();
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), activePane);
		RecordType574 window = sheet.WindowTwo;
		// The state attribute appears only when ᜁ() is true, and ᜀ() selects which of the two
		// values it gets.
		if (window.ᜁ())
		{
			string state;
			if (window.ᜀ())
			{
				state = RecordTableEnumerator.b("", 1);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 1), state);
			}
			else
			{
				state = RecordTableEnumerator.b("", 1);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 1), state);
			}
		}
		writer.WriteEndElement();
	}

	private void WriteStreamElement(XmlWriter writer, Stream stream)
	{
		CopyUntilElement(writer, stream, RecordTableEnumerator.b("", 11));
	}

	public static void CopyUntilElement(XmlWriter writer, Stream stream, string elementName)
	{
		// A null or empty stream writes nothing.
		if (stream == null)
		{
			return;
		}
		if (stream.Length <= 0L)
		{
			return;
		}

		// The stream is rewound so that content written to it earlier is read from the start.
		stream.Position = 0L;
		XmlReader reader = MellaRio.Core.Spreadsheet.UtilityMethods.ᜀ(stream);
		// Leading nodes named elementName or the second fixed name are consumed, so the wrapper
		// element itself is not copied.
		while (reader.Name == elementName || reader.Name == RecordTableEnumerator.b("", 5))
		{
			reader.Read();
		}

		while (!reader.EOF)
		{
			if ((reader.Name == elementName || reader.Name == RecordTableEnumerator.b("", 5))
				&& reader.NodeType == XmlNodeType.EndElement)
			{
				return;
			}
			// WriteNode copies the current node with its subtree and moves the reader forward. The
			// loop ends at end of file or at an end tag with either name.
			writer.WriteNode(reader, false);
		}
	}

	private void WriteAttributedElement(XmlWriter writer, string name, sprᬁ element)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (element == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}

		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), name);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), element.ᜃ());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), element.ᜂ());
		// The extra fixed attribute is added only when ᜀ() is true.
		if (element.ᜀ())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		writer.WriteEndElement();
	}

	private void WriteTabSheets(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}

		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		ITabSheets sheets = workbook.TabSheets;
		int count = sheets.Count;
		for (int index = 0; index < count; index++)
		{
			// Only sheets whose ᜠ is non-null are passed to WriteSheet. The wrapper element is
			// still written when no sheet qualifies.
			if (((XlsWorksheetBase)sheets[index]).ᜠ != null)
			{
				this.WriteSheet(writer, sheets[index]);
			}
		}
		writer.WriteEndElement();
	}
}
