/*
 * Writes the chart model's drawing data as XML inside one drawingObjects element, using an
 * XmlTextWriter the caller supplies. WriteWorkbook keeps that writer in a field, then writes one
 * Anchor for each entry of the anchor collection and after them one Shape for each entry of abzz.
 * Each Anchor holds From, To and SpAnchor children built from the same CellFormat11, and each
 * Shape holds one Pen built from a FillFormat. The private writers use the stored field, so they
 * work only after WriteWorkbook has set it.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Text.RegularExpressions;

class SheetXmlWriter7
{
	/// <summary>
	/// Null until WriteWorkbook assigns it; every private writer below reads it.
	/// </summary>
	private System.Xml.XmlTextWriter writer;
	private ChartModel2 model;
	public SheetXmlWriter7(ChartModel2 model)
	{
		this.model = model;
	}

	/// <summary>
	/// The caller owns the writer and any content outside drawingObjects; this method opens and
	/// closes only that element.
	/// </summary>
	internal void WriteWorkbook(System.Xml.XmlTextWriter xmlWriter)
	{
		this.writer = xmlWriter;
		xmlWriter.WriteStartElement("drawingObjects");
		int i2 = 0;
		// afos() is called again on every check, so the loop sees the collection's count at each
		// step.
		while (i2 < (this.model.abzo.afos().Count))
		{
			this.WriteAnchor(this.model.abzo.afos().tdj(i2));
			i2++;
		}
		// Each element is cast to FontInfo4, so any other type throws InvalidCastException; ids
		// are 1-based, so element 0 is written with Id 1.
		for (int i = 0; i < this.model.abzz.Count; i++)
		{
			FontInfo4 rxArray = (FontInfo4)this.model.abzz[i];
			this.WriteShape(i + 1, rxArray);
		}
		xmlWriter.WriteEndElement();
		return;
	}

	private void WriteAnchor(Worksheet2 sheet)
	{
		CellFormat11 rxObj = sheet.lpz();
		this.writer.WriteStartElement("Anchor");
		// The value is lqs() plus one, so an lqs() of 0 is written as "1".
		this.writer.WriteAttributeString("Anchor", "_movingtype", null, "" + (sheet.lqs() + 1));
		// The children always come in this order: From, then To, then SpAnchor.
		this.WriteFrom(rxObj);
		this.WriteTo(rxObj);
		this.WriteShapeAnchor(rxObj);
		this.writer.WriteEndElement();
		return;
	}

	private void WriteFrom(CellFormat11 anchor)
	{
		this.writer.WriteStartElement("From");
		if (anchor.wil() != 0)
		{
			this.writer.WriteAttributeString("From", "X", null, "");
		}
		else
		{
			this.writer.WriteAttributeString("From", "X", null, "");
		}
		System.Double n = 0d, o = 0d;
		// bbka fills n and o through out parameters. They are rounded to four places, so 1.234567
		// is written as "1.2346".
		NameValidator.bbka(anchor, out n, out o);
		this.writer.WriteAttributeString("From", "X_unit", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(n, 4)) + "");
		this.writer.WriteAttributeString("From", "Y_unit", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(o, 4)) + "");
		// When why() is true, only ColIndex is written; otherwise the Column and Row pair is
		// written.
		if (anchor.why())
		{
			this.writer.WriteAttributeString("From", "ColIndex", null, SpreadsheetTextHelper.IntToInvariantString(anchor.wik()) + "");
		}
		else
		{
			this.writer.WriteAttributeString("From", "Column", null, SpreadsheetTextHelper.IntToInvariantString(anchor.wif()));
			this.writer.WriteAttributeString("From", "Row", null, SpreadsheetTextHelper.IntToInvariantString(anchor.wid()));
		}
		// Y is written only when wha() is Absolute or zero; for any other kind it is left out.
		if (anchor.wha() == ValueKind3.Absolute)
		{
			this.writer.WriteAttributeString("From", "Y", null, "");
		}
		else if (anchor.wha() == 0)
		{
			this.writer.WriteAttributeString("From", "Y", null, "");
		}
		// Each of these four offsets is rounded to four decimal places before it is formatted.
		this.writer.WriteAttributeString("From", "CellName", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(anchor.whn(), 4)) + "");
		this.writer.WriteAttributeString("From", "Column", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(anchor.whe(), 4)) + "");
		this.writer.WriteAttributeString("From", "Row", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(anchor.whu(), 4)) + "");
		this.writer.WriteAttributeString("From", "SubString", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(anchor.whs(), 4)) + "");
		// T carries wic() only when wir() is false.
		if (anchor.wir())
		{
			this.writer.WriteAttributeString("From", "T", null, "");
		}
		else
		{
			this.writer.WriteAttributeString("From", "T", null, SpreadsheetTextHelper.IntToInvariantString(anchor.wic()));
		}
		// Q is written whenever whk() is true. n is written only when whj() is true and whk() is
		// false. Neither is written when both are false.
		if (anchor.whj())
		{
			if (anchor.whk())
			{
				this.writer.WriteAttributeString("From", "Q", null, "");
			}
			else
			{
				this.writer.WriteAttributeString("From", "n", null, "");
			}
		}
		else if (anchor.whk())
		{
			this.writer.WriteAttributeString("From", "Q", null, "");
		}
		// Markers are appended in a fixed order. For example, wio() and who() true with wim()
		// Single gives "[]", and all flags false with a non-Single wim() gives "None".
		System.Text.StringBuilder sb = new System.Text.StringBuilder("");
		if (anchor.wio() != false)
		{
			sb.Append("[");
		}
		if (anchor.wip() != false)
		{
			sb.Append("#");
		}
		if (anchor.who() != false)
		{
			sb.Append("]");
		}
		if (anchor.wim() != UnderlineKind.Single)
		{
			sb.Append("None");
		}
		this.writer.WriteAttributeString("From", "OperatType", null, sb.ToString());

		this.writer.WriteEndElement();
		return;
	}

	private void WriteTo(CellFormat11 anchor)
	{
		this.writer.WriteStartElement("To Anchor");
		this.WriteTextBox(anchor, true);
		this.writer.WriteEndElement();
		return;
	}

	private void WriteShapeAnchor(CellFormat11 anchor)
	{
		this.writer.WriteStartElement("SpAnchor");
		this.WriteTextBox(anchor, false);
		this.writer.WriteEndElement();
		return;
	}

	/// <summary>
	/// isEnd picks the pair that feeds x: true gives wia() minus whu(), false gives wgz() minus
	/// whs(). For example, wia 5.5 and whu 2.25 give "3.25".
	/// </summary>
	private void WriteTextBox(CellFormat11 anchor, bool isEnd)
	{
		this.writer.WriteStartElement("TextBox");
		if (isEnd)
		{
			this.writer.WriteAttributeString("TextBox", "x", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(anchor.wia() - anchor.whu(), 4)) + "");
			this.writer.WriteAttributeString("TextBox", "w", null, "");
			this.writer.WriteAttributeString("TextBox", "NoFill", null, "");
			this.writer.WriteAttributeString("TextBox", "NoLine", null, "");
		}
		else
		{
			this.writer.WriteAttributeString("TextBox", "x", null, SpreadsheetTextHelper.DoubleToInvariantText(System.Math.Round(anchor.wgz() - anchor.whs(), 4)) + "");
			this.writer.WriteAttributeString("TextBox", "w", null, "");
			this.writer.WriteAttributeString("TextBox", "NoFill", null, "");
			this.writer.WriteAttributeString("TextBox", "NoLine", null, "");
		}
		this.writer.WriteEndElement();
	}

	private void WriteShape(int id, FontInfo4 shape)
	{
		this.writer.WriteStartElement("Shape");
		this.writer.WriteAttributeString("Shape", "Id", null, "" + id);
		this.writer.WriteAttributeString("Shape", "Group", null, "");
		// The Pen, built from a FillFormat that wraps the shape, is the only child of each Shape.
		this.WritePen(new FillFormat(shape));
		this.writer.WriteEndElement();
		return;
	}

	private void WritePen(FillFormat format)
	{
		System.Drawing.Color color = default(System.Drawing.Color);
		ColorKind rxBytes = format.abzn();
		this.writer.WriteStartElement("Pen");
		// s and sb both take abzl() and are skipped when IsNullOrEmpty reports true.
		if (SpreadsheetTextHelper.IsNullOrEmpty(format.abzl()) == false)
		{
			this.writer.WriteAttributeString("Pen", "s", null, format.abzl());
			this.writer.WriteAttributeString("Pen", "sb", null, format.abzl());
		}
		if (format.abzh())
		{
			this.writer.WriteAttributeString("Pen", "FillType", null, "");
			this.writer.WriteAttributeString("Pen", "FillColor", null, "");
			this.writer.WriteAttributeString("Pen", "FillColorBlend", null, "");
		}
		if (format.abzj())
		{
			this.writer.WriteAttributeString("Pen", "w", null, "");
			this.writer.WriteAttributeString("Pen", "w_type", null, "");
			this.writer.WriteAttributeString("Pen", "w_data", null, "");
		}
		if (format.abzk())
		{
			this.writer.WriteAttributeString("Pen", "NoLine", null, "");
		}
		// PenWidth is left out only when abzi() is exactly zero.
		if (format.abzi() != 0d)
		{
			this.writer.WriteAttributeString("Pen", "PenWidth", null, SpreadsheetTextHelper.DoubleToInvariantString(format.abzi()) + "");
		}
		color = format.abzf();
		// s_class is written only when the color is not empty, as default(Color) is.
		if (!color.IsEmpty)
		{
			string s = SpreadsheetTextHelper.ColorToHexPrefixed(format.abzf());
			this.writer.WriteAttributeString("Pen", "s_class", null, s);
		}
		// ColorKind values other than these four write no s_colType or s_data.
		switch (rxBytes)
		{
			case ColorKind.Indexed:
			case ColorKind.Scheme:
				this.writer.WriteAttributeString("Pen", "s_colType", null, "");
				this.writer.WriteAttributeString("Pen", "s_data", null, "");
				break;
			case ColorKind.Rgb:
			case ColorKind.Theme:
				this.writer.WriteAttributeString("Pen", "s_colType", null, "");
				this.writer.WriteAttributeString("Pen", "s_data", null, "");
				break;
		}
		// Arrow and Colored are each written only when their flag is true.
		if (format.abzm())
		{
			this.writer.WriteAttributeString("Pen", "Arrow", null, "");
		}
		if (format.abzg())
		{
			this.writer.WriteAttributeString("Pen", "Colored", null, "");
		}
		this.writer.WriteEndElement();
	}
}
