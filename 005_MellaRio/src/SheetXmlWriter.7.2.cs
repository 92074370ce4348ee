internal partial class SheetXmlWriter
{
	/// <summary>
	/// Writes a single element for the node. A child holding the formatted toc() value is added
	/// only when that value is non-zero, and the cell fields from tnv() are added only when tmw()
	/// is non-null and tod() is true. The end tag is always written, so the element closes even
	/// when both parts are skipped.
	/// </summary>
	private void WriteNode(System.Xml.XmlTextWriter writer, ElementNode node)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null);
		if (node.toc() != 0)
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), NumberFormatter3.amcm(node.toc()));
		}
		if (node.tmw() != null && node.tod())
		{
			this.WriteCellFields(writer, node.tnv());
		}
		writer.WriteEndElement();
	}

	private void WriteRecord(System.Xml.XmlTextWriter writer, RecordNode record)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null);
		bool locked = record.IsLocked();
		// autoFit can be true only when the record is also locked, so an unlocked record always
		// passes false here, whatever GetAutoFit() returns.
		bool autoFit = record.GetAutoFit() && record.IsLocked();
		this.WriteShapeProperties(writer, record, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), locked, autoFit, record.GetExpanded());
		// The check here is on aocv(), but WriteRecordChildren also returns with nothing written
		// when aocr() is null.
		if (record.aocv() != null)
		{
			this.WriteRecordChildren(writer, record);
		}
		this.WriteTextBody(writer, record.GetBinder());
		// The drawing element is written only when this record's surface and the selection's
		// surface are not equal, so a record that shares the selection's surface gets no drawing
		// of its own. Unlike the other callers, this one passes aocs() as the fourth argument
		// instead of 0.
		if (!NullSafeEquals(this.Records.Selection.PeekSurface(), record.PeekSurface()))
		{
			this.WriteDrawingElement(writer, record.CreateSurface(), false, record.aocs(), null);
		}
		writer.WriteEndElement();
	}

	private void WriteRecordChildren(System.Xml.XmlTextWriter writer, RecordNode record)
	{
		// Both guards must pass before anything is written, so the wrapper element is opened only
		// when aocv() and aocr() are both non-null.
		if (record.aocv() == null)
		{
			return;
		}
		if (record.aocr() == null)
		{
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), null);
		if (record.aocr() != null)
		{
			// values stays null when aocu() is null. Otherwise it is a one-element array holding
			// that text, and it is handed to WriteStringList together with the aocr() list.
			string text = record.aocu();
			string[] values = null;
			if (text != null)
			{
				values = new string[1]
				{
					text
				};
			}
			this.WriteStringList(writer, record.aocr(), values);
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), null);
			this.WriteRotationAttribute(writer, record.aocq(), false, record.aocs());
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), null);
			ItemBuilder builder = ItemBuilder.axhr(record, this.fontTable);
			this.WriteRichTextRuns(writer, builder);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteCellDetails(System.Xml.XmlTextWriter writer)
	{
		// When gridlines are hidden, the method writes nothing at all, not even an empty element.
		if (!this.Records.IsGridlinesShown())
		{
			return;
		}
		AutoFilterInfo filter = Records.AutoFilter;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null);
		string str = NumberFormatter3.amcm(filter.aafw());
		// The default string from aafw() is replaced only when aafw() is Distributed and aafn has
		// more than 16 entries. The length check keeps the read of index 16 in range.
		if (filter.aafw() == Alignment2.Distributed && filter.aafn != null && filter.aafn.Length > 16)
		{
			// The case comes from aafn[16] shifted right by one bit, so the lowest bit is ignored.
			// For example, 4 and 5 both give case 2, and any value of 10 or more falls to the
			// default.
			switch (filter.aafn[16] >> 1)
			{
			case 0:
				str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				break;
			case 1:
				str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				break;
			case 2:
				str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				break;
			case 3:
				str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				break;
			case 4:
				str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				break;
			default:
				str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				break;
			}
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), str);
		// The row, then the shape properties, are written after the named child, inside the same
		// element. The locked and autoFit flags are derived the same way as in WriteRecord.
		this.WriteRow(writer, filter);
		bool locked = filter.IsLocked();
		bool autoFit = filter.GetAutoFit() && filter.IsLocked();
		this.WriteShapeProperties(writer, filter, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), locked, autoFit, filter.GetExpanded());
		// A child is added only when aafv is set. aafx() then chooses which of the two values it
		// carries.
		if (filter.aafv)
		{
			if (filter.aafx())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			}
			else
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			}
		}
		this.WriteTextBody(writer, filter.GetBinder());
		// This follows the same surface comparison as WriteRecord, but the drawing always gets 0
		// as its fourth argument here.
		if (!NullSafeEquals(Records.Selection.PeekSurface(), filter.PeekSurface()))
		{
			this.WriteDrawingElement(writer, filter.CreateSurface(), false, 0, null);
		}
		writer.WriteEndElement();
	}

	private void WriteRowDetails(System.Xml.XmlTextWriter writer)
	{
		ConditionalFormatCollection formats = Records.PeekConditionalFormats();
		// A null collection from PeekConditionalFormats means no element is written.
		if (formats == null)
		{
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), null);
		// The four flags are checked one by one and in a fixed order. Each true flag adds its own
		// child, so any mix from none to all four can appear.
		if (formats.xbb())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (formats.xbd())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (formats.xbc())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (formats.xaw())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// The format rule is written only when xay() is non-null.
		if (formats.xay() != null)
		{
			this.WriteFormatRule(writer, formats.xbe());
		}
		// The drawing is built from xat(), but it is written only when xau() is not equal to the
		// selection's surface.
		if (!NullSafeEquals(this.Records.Selection.PeekSurface(), formats.xau()))
		{
			this.WriteDrawingElement(writer, formats.xat(), false, 0, null);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes its elements straight into whatever element the caller has open, since no start or
	/// end tag is written here. The values are hash codes of the sheet's border objects, formatted
	/// by ameb.
	/// </summary>
	private void WriteHashes(System.Xml.XmlTextWriter writer, CellRecord4 record)
	{
		string first;
		string second;
		// ajrc() chooses the pair. When it is true, the bottom and right border hashes are
		// written; otherwise, the left and top border hashes. The order is always first, then
		// second.
		if (record.ajrc())
		{
			first = NumberFormatter3.ameb(this.Records.BottomBorder.GetHashCode());
			second = NumberFormatter3.ameb(this.Records.RightBorder.GetHashCode());
		}
		else
		{
			first = NumberFormatter3.ameb(this.Records.LeftBorder.GetHashCode());
			second = NumberFormatter3.ameb(this.Records.TopBorder.GetHashCode());
		}
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), first);
		WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), second);
		// A third element, holding the diagonal border's hash, is added only when FlagChecker.alju
		// accepts ajqy().
		if (FlagChecker.alju(record.ajqy()))
		{
			string str = NumberFormatter3.ameb(this.Records.DiagonalBorder.GetHashCode());
			this.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), str);
		}
	}

	private void WriteFormula(System.Xml.XmlTextWriter writer, FormulaRecord4 formula)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null);
		string str;
		// apzu() only chooses which of two values the first child carries. After it, the formatted
		// apzr() and apzq() follow in that order.
		if (formula.apzu())
		{
			str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		else
		{
			str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), str);
		str = NumberFormatter3.amcm(formula.apzr());
		WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), str);
		str = NumberFormatter3.amcm(formula.apzq());
		WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), str);
		// When apzq() is non-zero, apzt() is written, except for DataTable, which writes neither
		// apzt() nor the nested records. When apzq() is zero, up to two nested records are written
		// instead.
		if (formula.apzq() != 0)
		{
			if (formula.apzq() != FormulaKind.DataTable)
			{
				WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), NumberFormatter3.amcm(formula.apzt()));
			}
		}
		else
		{
			if (formula.apzx() != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null);
				// This calls the four-argument WriteRecord overload, not the two-argument one
				// above. Each nested record gets its own wrapping element, and a null record is
				// skipped.
				this.WriteRecord(writer, formula.apzx(), false, false);
				writer.WriteEndElement();
			}
			if (formula.apzz() != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null);
				this.WriteRecord(writer, formula.apzz(), false, false);
				writer.WriteEndElement();
			}
		}
		// This extra child is written only when apzv() is false.
		if (!formula.apzv())
		{
			WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		// The chart settings from apzs() are always written last, just before the element is
		// closed.
		this.WriteChartSettings(writer, formula.apzs());
		writer.WriteEndElement();
	}
}
