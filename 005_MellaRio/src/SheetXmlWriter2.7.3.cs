/*
 * Writes each cell record of the chart as an XML element through the shared writer, with
 * attributes and child elements chosen by the record's values, the current formula code held in
 * currentCell, and relation ids looked up in relationIds. WriteRecords walks the cell collection
 * and hands each record to WriteRecord, which writes all attributes first and then nested
 * elements, ending with WriteRecordChildren, because attributes can only follow WriteStartElement.
 * Element and attribute names all come from RecordTableEnumerator.b with a per-method numeric key.
 * WriteRecordChildren groups runs of equally styled child items into one element that carries a
 * span count.
 */
using System;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
	private void WriteRecords()
	{
		// The count is read once before the loop, and each record's relation key is elementPrefix
		// followed by its index, so index 3 gives elementPrefix + "3".
		CellCollection cells = chart.CellCollection;
		int count = cells.Count;
		for (int index = 0; index < count; index++)
		{
			RecordSource record = cells.ajoy(index);
			this.WriteRecord(record, elementPrefix + index);
		}
	}

	private void WriteRecord(RecordSource record, string key)
	{
		int textKey = 0;
		writer.WriteStartElement(RecordTableEnumerator.b("", textKey));

		if (record.atbt() != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, FormatAlignment(record.atbt()));

		// The attribute is skipped only when IsReferenceToken and IsArithmeticOperator both return
		// true; Text and Boolean codes get a fixed table string, and every other code gets the
		// record's atck() value formatted by CellTypeFormatter.abbn.
		if (!IsReferenceToken(currentCell) || !IsArithmeticOperator(record.atcl().ajqy()))
		{
			FormatCode code = record.atcl().ajqy();
			switch (code)
			{
				case FormatCode.Text:
				case FormatCode.Boolean:
					writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, RecordTableEnumerator.b("", textKey));
					break;
				default:
					writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, CellTypeFormatter.abbn(record.atck()));
					break;
			}
		}

		// Written only for a non-null, non-empty atbl() value, passed through ExtractRecordValue.
		if (record.atbl() != null && record.atbl() != "")
			writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, ExtractRecordValue(record.atbl()));

		// Short-circuit order keeps tok() from being called on a null RightBorder.
		if (record.atcw() && chart.RightBorder != null && chart.RightBorder.tok())
			writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, RecordTableEnumerator.b("", textKey));

		// Uses the relation id stored under the key that WriteRecords built for this record.
		writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, (string)relationIds[key]);

		// The nested element appears only when currentCell is a unary or comparison code and
		// atbw() is non-null.
		if (IsUnaryOperator(record.atcl().ajqy()) || IsComparisonOperator(record.atcl().ajqy()))
		{
			if (record.atbw() != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
				writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, GetTokenText(record.atbw()));
				writer.WriteEndElement();
			}
		}

		// Only the first entry of atbz() is written; the Count check keeps hah(0) from running on
		// an empty list.
		if (record.atbz() != null && record.atbz().Count > 0)
			this.WriteFlagElement(record.atbz().hah(0));

		// At most one blank element is written, and atcy() wins over atbp() whenever its apzr() is
		// not None.
		if (record.atcy().apzr() != ValueKind4.None)
			this.WriteBlankElement(record.atcy());
		else if (record.atbp().apzr() != ValueKind4.None)
			this.WriteBlankElement(record.atbp());

		// Children must come after every attribute and before the record element is closed.
		this.WriteRecordChildren(record);
		writer.WriteEndElement();
	}

	private void WriteHeaderFields()
	{
		int textKey = 2;
		// The root id is looked up even when hasExtension is set, but it is used only in the else
		// branch.
		string id = (string)relationIds[rootKey];

		// With the extension flag, up to two elements are written, gated on HeaderFooter and
		// RichText and using the ids under nameKey and mergeKey; without it, one element is
		// written, and only when the root id is non-null.
		if (hasExtension)
		{
			if (chart.HeaderFooter != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
				writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, (string)relationIds[nameKey]);
				writer.WriteEndElement();
			}

			if (chart.RichText != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
				writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, (string)relationIds[mergeKey]);
				writer.WriteEndElement();
			}
		}
		else if (id != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
			writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, id);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// All four operator tests read the field currentCell, so their results follow the writer's
	/// current formula code.
	/// </summary>
	private bool IsReferenceToken(FormatCode code)
	{
		if (currentCell == FormatCode.CellReference ||
		    currentCell == FormatCode.AreaReference ||
		    currentCell == FormatCode.CellReference3D ||
		    currentCell == FormatCode.AreaReference3D)
			return true;

		return false;
	}

	private bool IsArithmeticOperator(FormatCode code)
	{
		if (currentCell == FormatCode.Add ||
		    currentCell == FormatCode.Subtract ||
		    currentCell == FormatCode.Multiply ||
		    currentCell == FormatCode.Divide ||
		    currentCell == FormatCode.Power ||
		    currentCell == FormatCode.Concat ||
		    currentCell == FormatCode.Percent)
			return true;

		return false;
	}

	private bool IsUnaryOperator(FormatCode code)
	{
		if (currentCell == FormatCode.UnaryPlus ||
		    currentCell == FormatCode.UnaryMinus)
			return true;

		return false;
	}

	private bool IsComparisonOperator(FormatCode code)
	{
		if (currentCell == FormatCode.LessThan ||
		    currentCell == FormatCode.LessOrEqual ||
		    currentCell == FormatCode.Equal ||
		    currentCell == FormatCode.GreaterOrEqual ||
		    currentCell == FormatCode.GreaterThan)
			return true;

		return false;
	}

	/// <summary>
	/// Consecutive items whose style matches share one element, and span counts them. For styles A,
	/// A, B the first element opens with the id for index 0, index 1 raises span to 2, and index 2
	/// writes span "2", closes, and opens a new element with the id for index 2. At the end span is
	/// 1, so that element closes with no span attribute.
	/// </summary>
	private void WriteRecordChildren(RecordSource record)
	{
		int textKey = 8;
		ElementList items = record.atav();
		// A null or empty list writes nothing, not even an empty wrapper element.
		if (items == null || items.jyh() < 1)
			return;

		CellElement previous = null;
		int count = items.jyh();
		int span = 1;

		for (int index = 0; index < count; index++)
		{
			CellElement current = items.jyf(index);
			if (this.IsStyleChanged(previous, current))
			{
				if (index != 0)
				{
					if (span > 1)
						writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, span.ToString());
					writer.WriteEndElement();
					span = 1;
				}

				if (index + 1 <= count)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
					// The id key joins attributePrefix, the record's ated() value, a table string
					// and the index at which the run starts.
					string idKey = attributePrefix + record.ated() + RecordTableEnumerator.b("", textKey) + index;
					writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, (string)relationIds[idKey]);
				}
			}
			else
			{
				span++;
			}

			previous = current;
		}

		if (span > 1)
			writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, span.ToString());

		if (count > 0)
			writer.WriteEndElement();
	}

	/// <summary>
	/// A null previous always counts as a change, so the first item opens a run. After that, runs
	/// split when aahm().oho(), aahk().ForeColor() or aahk().Width() differs.
	/// </summary>
	private bool IsStyleChanged(CellElement previous, CellElement current)
	{
		if (previous == null)
			return true;

		Color borderColor = current.aahm().oho();
		if (!borderColor.Equals(previous.aahm().oho()))
			return true;

		Color foreColor = current.aahk().ForeColor();
		if (!foreColor.Equals(previous.aahk().ForeColor()))
			return true;

		if (current.aahk().Width() == previous.aahk().Width())
			return false;

		return true;
	}

	private void WriteFlagElement(CellRecord6 record)
	{
		int textKey = 8;
		writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
		bool hasChild = false;

		// When asyz() holds, the second attribute is added only if asyy() is false; either flag
		// being true adds the empty child element.
		if (record.asyz())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, RecordTableEnumerator.b("", textKey));
			if (!record.asyy())
				writer.WriteAttributeString(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey), null, RecordTableEnumerator.b("", textKey));
			hasChild = true;
		}
		else if (record.asyy())
		{
			hasChild = true;
		}

		if (hasChild)
		{
			// aszc() is called before the child element is opened.
			record.aszc();
			writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	private void WriteOptionalElement(FormulaRecord4 record)
	{
		int textKey = 11;
		// A null record writes nothing; otherwise one empty element is written.
		if (record == null)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
		writer.WriteEndElement();
	}

	private void WriteNamedElement(bool flag, ElementGroup group)
	{
		int textKey = 8;
		string name = flag ? RecordTableEnumerator.b("", textKey) : RecordTableEnumerator.b("", textKey);
		writer.WriteStartElement(name);
		writer.WriteEndElement();
	}

	private void WriteBlankElement(CellFormat5 format)
	{
		int textKey = 7;
		writer.WriteStartElement(RecordTableEnumerator.b("", textKey));
		writer.WriteEndElement();
	}
}
