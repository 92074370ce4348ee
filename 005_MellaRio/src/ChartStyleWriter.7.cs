/*
 * Writes parts of a chart or sheet description as XML elements through the shared xmlWriter,
 * taking attribute text from the attributeValues lookup by key. WriteRows loops over the
 * workbook's cells and hands each one to WriteCellRecord, which writes the cell's attributes and
 * then its child elements, ending with WriteCellContent for the run-grouped items. The helper
 * writers each open and close their own element, so a caller's element stays balanced around them.
 * Element and attribute names all come from spr1467.abeg.
 */
using System;
using System.Drawing;
using System.Xml;

internal partial class ChartStyleWriter
{
	private void WriteAttributeRecord(AttributeRecord record, string key)
	{
		XmlTextWriter xmlTextWriter = this.xmlWriter;
		string name = spr1467.abeg(0, spr1467.abeh(0));
		xmlTextWriter.WriteStartElement(name);
		// The key is always written. When it equals the element name, the color and style values
		// read from attributeValues are added after it.
		this.xmlWriter.WriteAttributeString(name, name, null, key);
		if (key == name)
		{
			this.xmlWriter.WriteAttributeString(name, name, null, (string)this.attributeValues[this.ColorElementName]);
		}
		if (key == name)
		{
			this.xmlWriter.WriteAttributeString(name, name, null, (string)this.attributeValues[this.StyleElementName]);
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteRows()
	{
		// Each cell's lookup key is groupKey followed by its index. With groupKey "g", cell 3 uses
		// "g3", and WriteCellRecord reads attributeValues with that key.
		CellCollection cells = this.workbook.rpz();
		int count = cells.Count;
		for (int i = 0; i < count; i++)
		{
			this.WriteCellRecord(cells.aksv(i), this.groupKey + i);
		}
	}

	private void WriteCellRecord(CellRecord3 record, string key)
	{
		TokenKind5 tokenKind = default(TokenKind5);
		XmlTextWriter writer = this.xmlWriter;
		string name = spr1467.abeg(2589, spr1467.abeh(2585));
		writer.WriteStartElement(name);
		if (record.aukh() != null)
		{
			writer.WriteAttributeString(name, name, null, this.FormatToken(record.aukh()));
		}
		// The value attribute is left out only when both IsArithmeticToken and IsUnaryToken return
		// true. Literal and LiteralArray tokens get a fixed marker; any other token gets auky() as
		// invariant-culture text.
		if (!this.IsArithmeticToken(this.chartKind) || !this.IsUnaryToken(record.aujl().akux()))
		{
			tokenKind = record.aujl().akux();
			if (tokenKind == TokenKind5.Literal || tokenKind == TokenKind5.LiteralArray)
			{
				writer.WriteAttributeString(name, name, null, name);
			}
			else
			{
				writer.WriteAttributeString(name, name, null, SpreadsheetTextHelper.DoubleToInvariantText(record.auky()));
			}
		}
		// Null and empty references both skip the attribute.
		if (record.aujz() != null && record.aujz() != "")
		{
			writer.WriteAttributeString(name, name, null, this.NormalizeReference(record.aujz()));
		}
		if (record.aulk() && this.workbook.rqg() != null && this.workbook.rqg().tzw())
		{
			writer.WriteAttributeString(name, name, null, name);
		}
		// All attributes are written before the first child element below, because an XmlWriter
		// accepts attributes only before an element's content.
		writer.WriteAttributeString(name, name, null, (string)this.attributeValues[key]);
		if ((this.IsRangeToken(record.aujl().akux()) || this.IsRelationalToken(record.aujl().akux())) && record.aukj() != null)
		{
			writer.WriteStartElement(name);
			writer.WriteAttributeString(name, name, null, this.FormatToken(record.aukj()));
			writer.WriteEndElement();
		}
		if (record.aukn() != null && record.aukn().Count > 0)
		{
			this.WriteFlagRecord(record.aukn().hcv(0));
		}
		// At most one of these empty child elements is written, and auln() takes precedence over
		// aull().
		if (record.auln().Alignment() != LevelKind.None)
		{
			this.WriteEmptyRecord(record.auln());
		}
		else if (record.aull().Alignment() != LevelKind.None)
		{
			this.WriteEmptyRecord(record.aull());
		}
		this.WriteCellContent(record);
		writer.WriteEndElement();
	}

	private void WriteSummary()
	{
		// The primary value is read before the branch but is used only when includeDetails is
		// false.
		string text = (string)this.attributeValues[this.primaryKey];
		if (this.includeDetails)
		{
			// Header and footer elements are written independently, so zero, one or both may
			// appear.
			if (this.workbook.rra() != null)
			{
				this.xmlWriter.WriteStartElement(spr1467.abeg(2613, spr1467.abeh(2606)));
				this.xmlWriter.WriteAttributeString(spr1467.abeg(2613, spr1467.abeh(2606)), spr1467.abeg(2613, spr1467.abeh(2606)), null, (string)this.attributeValues[this.headerKey]);
				this.xmlWriter.WriteEndElement();
			}
			if (this.workbook.rqx() != null)
			{
				this.xmlWriter.WriteStartElement(spr1467.abeg(2613, spr1467.abeh(2606)));
				this.xmlWriter.WriteAttributeString(spr1467.abeg(2613, spr1467.abeh(2606)), spr1467.abeg(2613, spr1467.abeh(2606)), null, (string)this.attributeValues[this.footerKey]);
				this.xmlWriter.WriteEndElement();
			}
		}
		else if (text != null)
		{
			this.xmlWriter.WriteStartElement(spr1467.abeg(2613, spr1467.abeh(2606)));
			this.xmlWriter.WriteAttributeString(spr1467.abeg(2613, spr1467.abeh(2606)), spr1467.abeg(2613, spr1467.abeh(2606)), null, text);
			this.xmlWriter.WriteEndElement();
		}
	}

	private bool IsArithmeticToken(TokenKind5 tokenKind)
	{
		// Returns true only when the chartKind field is Subtract, Multiply, Divide or Add.
		if (this.chartKind != TokenKind5.Subtract && this.chartKind != TokenKind5.Multiply && this.chartKind != TokenKind5.Divide && this.chartKind != TokenKind5.Add)
		{
			return false;
		}
		return true;
	}

	private bool IsUnaryToken(TokenKind5 tokenKind)
	{
		// Returns true only when chartKind is one of the seven unary-style kinds listed.
		if (this.chartKind != TokenKind5.UnaryPlus && this.chartKind != TokenKind5.UnaryMinus && this.chartKind != TokenKind5.Percent && this.chartKind != TokenKind5.Not && this.chartKind != TokenKind5.BitwiseNot && this.chartKind != TokenKind5.Decrement && this.chartKind != TokenKind5.Increment)
		{
			return false;
		}
		return true;
	}

	private bool IsRangeToken(TokenKind5 tokenKind)
	{
		// Returns true only for Range or RangeIntersection in chartKind.
		if (this.chartKind != TokenKind5.RangeIntersection && this.chartKind != TokenKind5.Range)
		{
			return false;
		}
		return true;
	}

	private bool IsRelationalToken(TokenKind5 tokenKind)
	{
		// Returns true only when chartKind is Equal, LessOrEqual, NotEqual, LessThan or
		// GreaterThan.
		if (this.chartKind != TokenKind5.Equal && this.chartKind != TokenKind5.LessOrEqual && this.chartKind != TokenKind5.NotEqual && this.chartKind != TokenKind5.LessThan && this.chartKind != TokenKind5.GreaterThan)
		{
			return false;
		}
		return true;
	}

	private void WriteCellContent(CellRecord3 record)
	{
		CellRecord7 previous = null;
		ItemList items = record.aujm();
		// A null list or an empty list writes nothing, so no element is left open.
		if (items == null || items.khf() < 1)
		{
			return;
		}
		int count = items.khf();
		int repeatCount = 1;
		int index = 0;
		while (index < count)
		{
			CellRecord7 current = items.khc(index);
			// IsSameCellStyle returns false when the styles match, so matching items only raise
			// repeatCount. For styles A, A, B: index 0 opens the first element, index 1 makes
			// repeatCount 2, and index 2 writes "2", closes that element and opens a new one for
			// B.
			if (!this.IsSameCellStyle(previous, current))
			{
				repeatCount++;
			}
			else
			{
				bool startNext = index + 1 <= count;
				if (index != 0)
				{
					if (repeatCount > 1)
					{
						this.xmlWriter.WriteAttributeString(spr1467.abeg(2858, spr1467.abeh(2850)), spr1467.abeg(2858, spr1467.abeh(2850)), null, repeatCount.ToString());
					}
					this.xmlWriter.WriteEndElement();
					// The counter is reset after the element closes, so each run's count starts
					// again at 1.
					repeatCount = 1;
				}
				if (startNext)
				{
					this.xmlWriter.WriteStartElement(spr1467.abeg(2808, spr1467.abeh(2802)));
					this.xmlWriter.WriteAttributeString(spr1467.abeg(2808, spr1467.abeh(2802)), spr1467.abeg(2808, spr1467.abeh(2802)), null, (string)this.attributeValues[this.cellKeyPrefix + record.aumr() + spr1467.abeg(2829, spr1467.abeh(2826)) + index]);
				}
			}
			previous = current;
			index++;
		}
		// This closes the element opened for the last run. A count of 1 is not written.
		if (repeatCount > 1)
		{
			this.xmlWriter.WriteAttributeString(spr1467.abeg(2858, spr1467.abeh(2850)), spr1467.abeg(2858, spr1467.abeh(2850)), null, repeatCount.ToString());
		}
		this.xmlWriter.WriteEndElement();
	}

	private bool IsSameCellStyle(CellRecord7 previous, CellRecord7 current)
	{
		Color color;
		if (previous != null)
		{
			// The styles match when the abeg() colors, the abee() colors and the abee().argk()
			// values are all equal. A null previous item always counts as a new run.
			color = current.abeg().orq();
			if (color.Equals(previous.abeg().orq()))
			{
				color = current.abee().argc();
				if (color.Equals(previous.abee().argc()) && current.abee().argk() == previous.abee().argk())
				{
					return false;
				}
			}
		}
		return true;
	}

	private void WriteFlagRecord(Cell2 cell)
	{
		bool flag = false;
		this.xmlWriter.WriteStartElement(spr1467.abeg(2863, spr1467.abeh(2856)));
		// The flag is set when auhl() or auhb() is true. With auhl() true, a second attribute is
		// added only if auhb() is false.
		if (cell.auhl())
		{
			this.xmlWriter.WriteAttributeString(spr1467.abeg(2863, spr1467.abeh(2856)), spr1467.abeg(2863, spr1467.abeh(2856)), null, spr1467.abeg(2863, spr1467.abeh(2856)));
			if (!cell.auhb())
			{
				this.xmlWriter.WriteAttributeString(spr1467.abeg(2863, spr1467.abeh(2856)), spr1467.abeg(2863, spr1467.abeh(2856)), null, spr1467.abeg(2863, spr1467.abeh(2856)));
			}
			flag = true;
		}
		else if (cell.auhb())
		{
			flag = true;
		}
		// The inner empty element is written only when the flag is set, and it is closed before
		// the outer element.
		if (flag)
		{
			cell.auhi();
			this.xmlWriter.WriteStartElement(spr1467.abeg(2875, spr1467.abeh(2868)));
			this.xmlWriter.WriteEndElement();
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteEmptyRecord(ChartSeries3 series)
	{
		// A null series writes nothing. Any other series writes one empty element.
		if (series == null)
		{
			return;
		}
		this.xmlWriter.WriteStartElement(spr1467.abeg(2886, spr1467.abeh(2880)));
		this.xmlWriter.WriteEndElement();
	}

	private void WriteTypedElement(bool primary, StyleBundle styles)
	{
		string localName;
		// The primary flag only selects which of two element names is written as an empty element.
		if (primary)
		{
			localName = spr1467.abeg(2896, spr1467.abeh(2889));
		}
		else
		{
			localName = spr1467.abeg(2908, spr1467.abeh(2901));
		}
		this.xmlWriter.WriteStartElement(localName);
		this.xmlWriter.WriteEndElement();
	}

	private void WriteAttributeNode(AttributeRecord record)
	{
		// Writes a single empty element, whatever the record holds.
		this.xmlWriter.WriteStartElement(spr1467.abeg(2919, spr1467.abeh(2914)));
		this.xmlWriter.WriteEndElement();
	}
}
