/*
 * Serializes worksheet parts to XML: the comment author list and each comment, the used-range
 * dimension, the sheet view with its pane and selection, rich-text content copied from a stream,
 * and relationship entries. WriteCommentAuthors builds the author-to-index map that WriteComment
 * later needs for each comment's author reference. WriteSheetViews writes all of its view
 * attributes first, then calls WritePane and WritePaneSelection to add child elements inside the
 * view. WriteRichText hands off to CopyXmlContent, which replays an already-serialized XML stream
 * into the current writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Emits one comment element holding the cell reference, the author's index and the rich-text
	/// body. The author must be a key in authorIndexes, or the indexer throws KeyNotFoundException,
	/// and the comment must be an XlsComment, or the cast throws InvalidCastException.
	/// </summary>
	private void WriteComment(XmlWriter writer, ICommentShape comment, IDictionary<string, int> authorIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (comment == null)
		{
			throw new ArgumentNullException("comment");
		}
		if (authorIndexes == null)
		{
			throw new ArgumentNullException("authorDict");
		}
		string cellName = CellAddressFormatter.iw(comment.Column, comment.Row);
		int authorId = authorIndexes[comment.Author];
		XlsComment xlsComment = (XlsComment)comment;
		writer.WriteStartElement(RecordTableEnumerator.b("30{756d\u0001;773a\u0012;6654", 12));
		writer.WriteAttributeString(RecordTableEnumerator.b("\u0110￾\ueed3\ue0e4\ueddd\uebd5\ue9e4\u00088f8b", 12), cellName);
		writer.WriteAttributeString(RecordTableEnumerator.b("\u0110￾\ueed3\ue0e4\ueddd\uebd5\ue9e4\u0016812812", 12), authorId.ToString());
		writer.WriteStartElement(RecordTableEnumerator.b("Hz795768", 12));
		// The body comes from the comment's stored rich-text stream rather than from plain text,
		// so formatting runs are kept.
		WriteRichText(writer, xlsComment.InnerRichText.TextObject);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes each distinct author once, in order of first appearance, and returns the index given
	/// to each. For comments by X, Y, X, the list holds X and Y, and the map is X=0, Y=1. When the
	/// sheet has no comments, nothing is written and null is returned, so WriteComment may only be
	/// called after a non-empty list.
	/// </summary>
	private IDictionary<string, int> WriteCommentAuthors(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		XlsCommentsCollection innerComments = worksheet.InnerComments;
		int authorIndex = 0;
		Dictionary<string, int> dictionary = null;
		int count = innerComments.Count;
		if (count <= 0)
		{
			return dictionary;
		}
		dictionary = new Dictionary<string, int>();
		writer.WriteStartElement(RecordTableEnumerator.b("3=7971646674", 3));
		int index = 0;
		while (index < count)
		{
			ICommentShape commentShape = innerComments[index];
			string author = commentShape.Author;
			// Duplicate authors are skipped here, so authorIndex advances only for new names and
			// the indexes stay dense from 0.
			if (!dictionary.ContainsKey(author))
			{
				writer.WriteElementString(RecordTableEnumerator.b("3\u007f73656e7673", 3), author);
				dictionary.Add(author, authorIndex);
				authorIndex++;
			}
			index++;
		}
		writer.WriteEndElement();
		return dictionary;
	}

	private void WriteSheetDimension(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// The element is omitted unless the first row and first column are above 0 and the last
		// column is within the workbook's column limit.
		if (worksheet.FirstRow > 0 && worksheet.FirstColumn > 0 && worksheet.LastColumn <= worksheet.Workbook.MaxColumnCount)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("\u001f\u000e\u001c\u000e$\u0002\u001c\u000b\ue832\u0012\u0004", 9));
			writer.WriteAttributeString(RecordTableEnumerator.b("\u001f\u000e\u001c\u000e$\u0002\u001c\u000b\ue832\u0012\u0004", 9), worksheet.AllocatedRange.RangeAddressLocal);
			writer.WriteEndElement();
		}
	}

	private void WriteSheetViews(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		// Opens two nested elements, both closed at the end, so every attribute below belongs to
		// the inner one.
		writer.WriteStartElement(RecordTableEnumerator.b("\u0016\b\u0001\r\u0004\u0014\u0012\u0000", 6));
		writer.WriteStartElement(RecordTableEnumerator.b("\u001e\t\u0003", 6));
		IWorkbook workbook = worksheet.Workbook;
		__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("\u0016\r\u001d\u001a\u0018\u0017\u0006+\u001c\u0017", 6), workbook.IsWindowProtection, false);
		IXLSRange topLeftCell = worksheet.TopLeftCell;
		// The live top-left cell is used only when panes are not frozen and the view is scrolled
		// away from row 1, column 1. Otherwise the stored TopLeftCellOfSheet string is used,
		// unless it is empty, in which case no top-left attribute is written.
		if (!worksheet.IsFreezePanes && topLeftCell != null && (topLeftCell.Row != 1 || topLeftCell.Column != 1))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("'$\u0004\u000f", 6), topLeftCell.RangeAddressLocal);
		}
		else if (worksheet.TopLeftCellOfSheet != string.Empty)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("@", 6), worksheet.TopLeftCellOfSheet);
		}
		__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("\"\u0016\u0001\u0001", 6), worksheet.GridLinesVisible, true);
		__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("\u0012\u001b\u0004\u000e\u0014\u001b\u0004\r\u001e\u001b\u0001", 6), worksheet.RowColumnHeadersVisible, true);
		__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("\u0010\u0007\u0005\u000e\t\u001d\r\u0003\u0004", 6), worksheet.IsDisplayZeros, true);
		// The zoom is passed a default of 100 and the three view-specific zooms a default of 0.
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b(".\u0004\u0006!$.!\u001c\u0004\u0001", 6), worksheet.Excel2007ZoomScale, 100);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("\u001c\t\u000f$.3$.-\u0003\u0017\u0017 \u0012!\u001f\u0017", 6), worksheet.RealZoomScaleNormal, 0);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("\u0014\u0001\u0005,\":,\"'\u000b\u0001\u0005,\u001f!####", 6), worksheet.RealZoomScalePageBreakView, 0);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("\u001a\u0013\u001b2&>2&#\u0005\u0013\u001b.!!'\u0012#!!*\n", 6), worksheet.RealZoomScalePageLayoutView, 0);
		__n5feceb66ffc86f38d952786c(writer, RecordTableEnumerator.b("2\u0015\u0003 \t\u0002", 6), worksheet.IsRightToLeft, false);
		if (!worksheet.WindowTwo.amxc())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("#\u001c./(%", 6), ((int)worksheet.GridLineColor).ToString());
		}
		// When this flag holds, one fixed attribute is written and ViewMode is not consulted.
		// Otherwise one of three values is chosen by ViewMode, and a mode outside the three cases
		// writes no attribute.
		if (worksheet.WindowTwo.amxh())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("#  <??:8$", 6), RecordTableEnumerator.b("?", 6));
		}
		else
		{
			ViewMode viewMode = worksheet.ViewMode;
			switch (viewMode)
			{
			case ViewMode.Normal:
				writer.WriteAttributeString(RecordTableEnumerator.b("# \u0005\u0002!*", 6), RecordTableEnumerator.b("?", 6));
				break;
			case ViewMode.Preview:
				writer.WriteAttributeString(RecordTableEnumerator.b("# \u0005\u0002!*", 6), RecordTableEnumerator.b("0", 6));
				break;
			case ViewMode.Layout:
				writer.WriteAttributeString(RecordTableEnumerator.b("# \u0005\u0002!*", 6), RecordTableEnumerator.b("(", 6));
				break;
			}
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		// These calls come after every attribute because XmlWriter does not accept attributes once
		// child content has started.
		WritePane(writer, worksheet);
		WritePaneSelection(writer, worksheet);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Does nothing when there is no selection. The same local address is written to two
	/// attributes, and the pane attribute is added only when the sheet has a pane record.
	/// </summary>
	private void WritePaneSelection(XmlWriter writer, XlsWorksheet worksheet)
	{
		IXLSRange selection = worksheet.zd();
		if (selection == null)
		{
			return;
		}
		string address = selection.RangeAddressLocal;
		writer.WriteStartElement(RecordTableEnumerator.b("-'3'50#96", 15));
		if (worksheet.Pane != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ((spr2444.ActivePane)__n5feceb66ffc86f38d952786c(worksheet.Pane)).ToString());
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("\u0012\u0002\u0001\r\n\u0015\u0017\u0002\u0004\u0010\u000b", 15), address);
		writer.WriteAttributeString(RecordTableEnumerator.b("\n\u0002\u0012\u000e\u0018\u0003\u0003\u0001\u0017", 15), address);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing unless the sheet is frozen or split, a pane record exists, and at least one
	/// of its split values is positive.
	/// </summary>
	private void WritePane(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (!worksheet.IsFreezePanes && worksheet.VerticalSplit == 0 && worksheet.HorizontalSplit == 0)
		{
			return;
		}
		PaneRecord2 pane = worksheet.Pane;
		if (pane == null)
		{
			return;
		}
		if (pane.XSplit() <= 0 && pane.YSplit() <= 0)
		{
			return;
		}
		string elementName = RecordTableEnumerator.b("\u00110'102\u00063\u009bs8474549", 15);
		writer.WriteStartElement(elementName);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("\u0012\u001d\u0001\u0014\u001c", 15), pane.XSplit(), 0);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("\u001e\u0007\u001d\u0012 ", 15), pane.YSplit(), 0);
		// The pane's left column and top row are each shifted up by one before formatting. A pane
		// with left column 2 and top row 4 passes column 3 and row 5.
		string topLeftCell = CellAddressFormatter.iw(pane.LeftColumn() + 1, pane.TopRow() + 1);
		writer.WriteAttributeString(RecordTableEnumerator.b("\u000b\u001f\r\n\u0015\u0003", 15), topLeftCell);
		string activePane = ((spr2444.ActivePane)pane.ActivePane()).ToString();
		writer.WriteAttributeString(RecordTableEnumerator.b("\n\u0002\u0012\u000e\u0018\u0003\u0003\u0001\u0017", 15), activePane);
		spr733 windowTwo = worksheet.WindowTwo;
		// The extra attribute is written only when the first flag is set. The second flag picks
		// which of the two values is used.
		if (windowTwo.amwx())
		{
			if (windowTwo.amws())
			{
				string state = RecordTableEnumerator.b("", 15);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), state);
			}
			else
			{
				string state = RecordTableEnumerator.b("", 15);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), state);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies the text content while leaving out the wrapping element named by the argument.
	/// </summary>
	private void WriteRichText(XmlWriter writer, Stream stream)
	{
		CopyXmlContent(writer, stream, RecordTableEnumerator.b("\u0016\r\u001a\u0018", 11));
	}

	/// <summary>
	/// Replays the XML in stream into writer, leaving out the wrapper elements named skippedName or
	/// rootName. A null or zero-length stream writes nothing.
	/// </summary>
	public static void CopyXmlContent(XmlWriter writer, Stream stream, string skippedName)
	{
		string rootName = RecordTableEnumerator.b("3*3'24?", 9);
		if (stream == null)
		{
			return;
		}
		if (stream.Length <= 0)
		{
			return;
		}
		// Rewinding lets a stream that was already written or read be copied again from its start.
		stream.Position = 0;
		XmlReader xmlReader = UtilityMethods.bwe(stream);
		// Advances past the leading wrapper nodes so that their start tags are not copied.
		while (xmlReader.Name == skippedName || xmlReader.Name == rootName)
		{
			xmlReader.Read();
		}
		// WriteNode copies the current node with its subtree and moves the reader past it, so the
		// loop needs no Read call. It stops at the closing tag of either wrapper, or at the end of
		// input if no such tag is found.
		while (!xmlReader.EOF)
		{
			if ((xmlReader.Name == skippedName || xmlReader.Name == rootName) && xmlReader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			writer.WriteNode(xmlReader, false);
		}
	}

	/// <summary>
	/// Writes one relationship element with the given name and two values taken from the relation,
	/// and adds one more attribute only when relation.aecs() is true.
	/// </summary>
	private void WriteRelation(XmlWriter writer, string name, PackageRelationship relation)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		if (relation == null)
		{
			throw new ArgumentNullException("relation");
		}
		writer.WriteStartElement(RecordTableEnumerator.b("\u0001\"\u001f.   &", 11));
		writer.WriteAttributeString(RecordTableEnumerator.b("\u001b\u001d\r\u0002\b\u0015", 11), name);
		writer.WriteAttributeString(RecordTableEnumerator.b("\u0010\u0007\u0006\u0004\u0010\u001c\u0017", 11), relation.aecr());
		writer.WriteAttributeString(RecordTableEnumerator.b("\u001d\u0010\u0012\t\u000e+\u0002", 11), relation.aecq());
		if (relation.aecs())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		}
		writer.WriteEndElement();
	}
}
