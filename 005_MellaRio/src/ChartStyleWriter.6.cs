/*
 * Writes one XML element describing a chart from workbook data. WriteRootElement drives the
 * sequence: root attributes, optional geometry and detail attributes, then style nodes, rows,
 * summary and, for some chart kinds, per-cell elements, before closing the element. Every
 * attribute call comes before the first call that can write child content, because XmlWriter does
 * not accept attributes after child nodes. WriteGeometry reads the shared gridOffsets arrays to
 * shrink sizes and grow offsets. WriteStyleNodes uses either WriteTextContent with
 * WriteDefaultElement, or five WriteNode calls whose output depends on each source's
 * ProtectionMode.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartStyleWriter
{
	private void WriteRootElement()
	{
		IEnumerator enumerator;
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 15));
		// The attribute is left out entirely when FlattenToString returns null.
		string text = FlattenToString(workbook);
		if (text != null)
		{
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, text);
		}
		// Either source being non-null triggers the call, but WriteGeometry returns at once when
		// rqc() is null, so rqd() alone writes nothing.
		if (workbook.rqc() != null || workbook.rqd() != null)
		{
			WriteGeometry();
		}
		if (includeDetails)
		{
			// The code calls rqc() here without a null check, so when includeDetails is set it
			// depends on rqc() being non-null.
			string details = workbook.rqc().__nef2d127de37b942baad06145();
			if (details != null)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, details);
				// Only special-code chart kinds get these three extra attributes, and only when
				// details is non-null.
				if (SpreadsheetTextHelper.IsSpecialCode(chartKind))
				{
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, GetDefaultElementName());
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, GetHeightAttributeName());
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, GetWidthAttributeName());
				}
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
			}
		}
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null, (string)attributeValues[primaryKey]);
		WriteStyleNodes();
		WriteRows();
		WriteSummary();
		// For arithmetic chart kinds, each CellData from rpy() is visited. An item with akvn()
		// true writes a pair of typed elements, the true one first. An item with akvd() true
		// writes cell content. One item can produce both.
		if (IsArithmeticToken(chartKind))
		{
			enumerator = workbook.rpy().GetEnumerator();
			// The `as` cast yields null for a non-disposable enumerator, and a using block on null
			// simply disposes nothing.
			using (enumerator as IDisposable)
			{
				CellData item;
				while (enumerator.MoveNext())
				{
					item = (CellData)enumerator.Current;
					if (item.akvn())
					{
						this.WriteTypedElement(true, item.akvi());
						this.WriteTypedElement(false, item.akvo());
					}
					if (item.akvd())
					{
						this.WriteCellContent(item.akvf());
					}
				}
			}
		}
		// Closes the element opened at the start of this method.
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Values are treated as inches, since each passes through InchesToCentimeters before it is
	/// rounded and written. The horizontal pass uses index 0 of gridOffsets entries 1 and 3, and
	/// the vertical pass uses index 1 of entries 2 and 0.
	/// </summary>
	private void WriteGeometry()
	{
		if (workbook.rqc() == null)
		{
			return;
		}
		double num = ToColumnWidth(workbook.rqc().__n4a44dc15364204a80fe80e90());
		double num2 = ToColumnOffset(workbook.rqc().rlv());
		double num3 = 0.0;
		// Twice the absolute offset is taken from the size and added to num3. Example: size 5.0
		// and gridOffsets[1][0] = -0.25 give num3 = 0.5 and size 4.5. Then gridOffsets[3][0] = 0.5
		// raises num3 to 1.5, so an offset of 2.0 becomes 3.5.
		if (gridOffsets[1] != null)
		{
			num3 += Math.Abs(gridOffsets[1][0]) * 2.0;
			num -= num3;
		}
		// This entry only grows the offset and does not reduce the size.
		if (gridOffsets[3] != null)
		{
			num3 += Math.Abs(gridOffsets[3][0]) * 2.0;
		}
		// A large grid offset can push the size below zero, so it is clamped to 0.
		if (num < 0.0)
		{
			num = 0.0;
		}
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, SpreadsheetTextHelper.FormatRoundedDouble(SpreadsheetTextHelper.InchesToCentimeters(num)) + RecordTableEnumerator.b("", 19));
		num2 += num3;
		// The grown offset is capped at columnWidthFactor.
		if (num2 > columnWidthFactor)
		{
			num2 = columnWidthFactor;
		}
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, SpreadsheetTextHelper.FormatRoundedDouble(SpreadsheetTextHelper.InchesToCentimeters(num2)) + RecordTableEnumerator.b("", 19));
		num = ToRowHeight(workbook.rqc().rle());
		num2 = this.ToRowOffset(workbook.rqc().__n6b51d431df5d7f141cbececc());
		// num3 is reset so that horizontal adjustments do not leak into the vertical pass.
		num3 = 0.0;
		if (gridOffsets[2] != null)
		{
			num3 += Math.Abs(gridOffsets[2][1]) * 2.0;
			num -= num3;
		}
		if (gridOffsets[0] != null)
		{
			num3 += Math.Abs(gridOffsets[0][1]) * 2.0;
		}
		if (num < 0.0)
		{
			num = 0.0;
		}
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, SpreadsheetTextHelper.FormatRoundedDouble(SpreadsheetTextHelper.InchesToCentimeters(num)) + RecordTableEnumerator.b("", 19));
		num2 += num3;
		// The vertical offset is capped at rowHeightFactor.
		if (num2 > rowHeightFactor)
		{
			num2 = rowHeightFactor;
		}
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, SpreadsheetTextHelper.FormatRoundedDouble(SpreadsheetTextHelper.InchesToCentimeters(num2)) + RecordTableEnumerator.b("", 19));
	}

	private void WriteStyleNodes()
	{
		// These eight kinds write a text element and a default element in place of the five
		// WriteNode calls.
		switch (chartKind)
		{
		case TokenKind.Kind35:
		case TokenKind.Kind36:
		case TokenKind.Kind44:
		case TokenKind.Kind45:
		case TokenKind.Kind46:
		case TokenKind.Kind47:
		case TokenKind.Kind48:
		case TokenKind.Kind49:
			WriteTextContent();
			WriteDefaultElement();
			return;
		}
		// Each call passes its own label string, which WriteNode later matches to choose the
		// element name for its cell record.
		this.WriteNode(workbook.rqe(), RecordTableEnumerator.b("", 9));
		this.WriteNode(workbook.rqf(), RecordTableEnumerator.b("", 9));
		this.WriteNode(workbook.rqi(), RecordTableEnumerator.b("", 9));
		this.WriteNode(workbook.rqh(), RecordTableEnumerator.b("", 9));
		this.WriteNode(workbook.rqg(), RecordTableEnumerator.b("", 9));
	}

	private void WriteTextContent()
	{
		// Nothing is written when rpz() is empty or rqe().tzw() is false.
		if (workbook.rpz().Count < 1)
		{
			return;
		}
		if (!workbook.rqe().tzw())
		{
			return;
		}
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 4));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, (string)attributeValues[GroupElementName]);
		if (workbook.rpz().Count > 0)
		{
			string text = workbook.rpz().aksv(0).auki();
			// The nested element appears only when the first rpz() entry has a non-empty auki(),
			// and its value goes through NormalizeReference.
			if (text != null && text != "")
			{
				xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 4));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, NormalizeReference(text));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, (string)attributeValues[GroupElementName]);
				xmlWriter.WriteEndElement();
			}
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Always writes one empty element with three attributes; the last value comes from
	/// attributeValues[BoxElementName].
	/// </summary>
	private void WriteDefaultElement()
	{
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 1));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, (string)attributeValues[BoxElementName]);
		xmlWriter.WriteEndElement();
	}

	private void WriteNode(CellFormatSource A_0, string A_1)
	{
		// A source whose tzw() is false produces no element at all.
		if (!A_0.tzw())
		{
			return;
		}
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 16));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, A_1);
		// Mode1 adds the BoxElementName value, None adds the GroupElementName value plus an
		// optional child built like the one in WriteTextContent, and Mode2 adds the
		// ChartElementName value. Any other mode adds no attribute here.
		if (A_0.tyc() == ProtectionMode.Mode1)
		{
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, (string)attributeValues[BoxElementName]);
		}
		else if (A_0.tyc() == ProtectionMode.None)
		{
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, (string)attributeValues[GroupElementName]);
			if (workbook.rpz().Count > 0)
			{
				string text = workbook.rpz().aksv(0).auki();
				if (text != null && text != "")
				{
					xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 16));
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, NormalizeReference(text));
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, (string)attributeValues[GroupElementName]);
					xmlWriter.WriteEndElement();
				}
			}
		}
		else if (A_0.tyc() == ProtectionMode.Mode2)
		{
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, (string)attributeValues[ChartElementName]);
		}
		// The label is compared with known strings, and the first match picks the element name for
		// the tzr() record. A label with no match writes no cell record.
		string text2 = A_1;
		if (text2 != null)
		{
			if (text2 == RecordTableEnumerator.b("", 16))
			{
				this.WriteCellRecord(A_0.tzr(), AnchorElementName);
			}
			else if (text2 == RecordTableEnumerator.b("", 16))
			{
				this.WriteCellRecord(A_0.tzr(), BindingElementName);
			}
			else if (text2 == RecordTableEnumerator.b("", 16))
			{
				this.WriteCellRecord(A_0.tzr(), CellElementName);
			}
			else if (text2 == RecordTableEnumerator.b("", 16))
			{
				this.WriteCellRecord(A_0.tzr(), DataElementName);
			}
			else if (text2 == RecordTableEnumerator.b("", 16))
			{
				this.WriteCellRecord(A_0.tzr(), EndElementName);
			}
		}
		// The tzy() and tzz() records are each written only when their argl() is not
		// ValueKind4.Kind2.
		if (A_0.tzy().argl() != ValueKind4.Kind2)
		{
			this.WriteAttributeRecord(A_0.tzy(), RecordTableEnumerator.b("", 16));
		}
		if (A_0.tzz().argl() != ValueKind4.Kind2)
		{
			this.WriteAttributeRecord(A_0.tzz(), RecordTableEnumerator.b("", 16));
		}
		xmlWriter.WriteEndElement();
	}
}
