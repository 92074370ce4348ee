/*
 * Writes one XML element per range under the document element of asez, filled from the record that
 * tiy() returns. The element gets attributes from the helper methods below. When Margins.adgw() is
 * true it also gets two margin attributes and a margin child element. AppendChildElement then adds
 * one child chosen by the record's Dock() kind. Fixed children follow, ending with an
 * asfe-qualified group of three text nodes taken from the record and the range.
 */
using System.Drawing;
using System.Xml;

internal partial class CellXmlWriter
{
	private void WriteSheet(CellRange9 A_0)
	{
		CellRecord6 record = A_0.tiy();
		XmlElement xmlElement = AddQualifiedElement(asez.DocumentElement, "", "", classAttribute);
		string text = GetEncodedName(record);
		// XmlConvert.EncodeName returns null for a null name, so this attribute is simply left out
		// when no name source is found.
		if (text != null)
		{
			AddAttribute(xmlElement, "", text);
		}
		string text2 = GetColorName(record);
		string text3 = GetFormulaText(record);
		AddAttribute(xmlElement, "", "");
		AddAttribute(xmlElement, "", BuildSizeString(record));
		AddAttribute(xmlElement, "", text2);
		// GetFormulaText returns null when adgw() is false, so text3 is only written inside this
		// guard; the same test gates the margin child further down.
		if (record.Margins.adgw())
		{
			AddAttribute(xmlElement, "", text3);
			AddAttribute(xmlElement, "", record.Margins.adhf() + "");
		}
		AddQualifiedAttribute(xmlElement, "", "", asfd, "");
		// This call comes before the remaining children, so any element it adds sits first among
		// them in document order.
		AppendChildElement(xmlElement, record);
		if (record.Margins.adgw())
		{
			XmlElement xmlElement2 = AddQualifiedElement(xmlElement, "", "", classAttribute);
			AddAttribute(xmlElement2, "", ValueFormatter.angb(record.Margins.adhb()));
			AddAttribute(xmlElement2, "", ValueFormatter.angc(record.Margins.adgx()));
		}
		XmlElement xmlElement3 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddAttribute(xmlElement3, "", "");
		AddAttribute(xmlElement3, "", "");
		AddAttribute(xmlElement3, "", "");
		AddAttribute(xmlElement3, "", "");
		AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddQualifiedAttribute(xmlElement, "", "", asfd, "");
		XmlElement xmlElement4 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		string text4 = "";
		// text4 starts as the literal above and is extended only when awvw() is true.
		if (record.Hyperlinks.awvw())
		{
			text4 += "";
		}
		AddAttribute(xmlElement4, "", text4);
		XmlElement xmlElement5 = AddElement(xmlElement4, "");
		AddAttribute(xmlElement5, "", "");
		// The three asfe-qualified children hold, in order, the record's position string and the
		// anhq-formatted tiz() and tjb() values of the range.
		XmlElement xmlElement6 = AddQualifiedElement(xmlElement, "", "", asfe);
		AddAttribute(xmlElement6, "", "");
		XmlElement xmlElement7 = AddQualifiedElement(xmlElement6, "", "", asfe);
		XmlNodeHelper.baye(xmlElement7, BuildPositionString(record));
		XmlElement xmlElement8 = AddQualifiedElement(xmlElement6, "", "", asfe);
		XmlNodeHelper.baye(xmlElement8, ValueFormatter.anhq(A_0.tiz()));
		XmlElement xmlElement9 = AddQualifiedElement(xmlElement6, "", "", asfe);
		XmlNodeHelper.baye(xmlElement9, ValueFormatter.anhq(A_0.tjb()));
	}

	private string GetFormulaText(ChartShape A_0)
	{
		if (!A_0.Margins.adgw())
		{
			return null;
		}
		return "" + ValueFormatter.angb(A_0.Margins.adgz());
	}

	private string GetColorName(ChartShape A_0)
	{
		string result = null;
		ElementKind4 kind = A_0.Dock();
		// Quadrant and explosion handles return null before the fill is inspected, so they get no
		// colour value at all.
		if (kind == ElementKind4.QuadrantHandle || kind == ElementKind4.ExplosionHandle)
		{
			return null;
		}
		if (A_0.Shapes.bbef() == CellTypeKind.Gradient)
		{
			Color color = A_0.Shapes.bbem().auhe();
			// An empty Color, for example a gradient with no colour set, falls back to a fixed
			// literal instead of the formatted value.
			if (!color.IsEmpty)
			{
				result = "" + ValueFormatter.angb(color);
			}
			else
			{
				result = "";
			}
		}
		else if (kind != ElementKind4.RoundHandle)
		{
			result = "";
		}
		else
		{
			result = "";
		}
		return result;
	}

	private string GetEncodedName(ChartShape A_0)
	{
		string text = null;
		// The priority is workbook ankj, then a non-empty 50048 property. If both are missing,
		// HeaderText is used, except for image handles. Example: no workbook and an empty property
		// on a rectangle handle gives HeaderText.
		if (A_0.OwningWorkbook != null)
		{
			text = A_0.OwningWorkbook.ankj;
		}
		string text2 = A_0.GetProperties().awxe().banr(50048);
		if (text2 != "" && text2 != null)
		{
			text = text2;
		}
		if (A_0.Dock() != ElementKind4.ImageHandle && text == null)
		{
			text = A_0.HeaderText;
		}
		return XmlConvert.EncodeName(text);
	}

	private string GetEncodedRefName(ChartShape A_0)
	{
		// Without an owning workbook there is no reference name, and null is returned.
		if (A_0.OwningWorkbook != null)
		{
			return XmlConvert.EncodeName(A_0.OwningWorkbook.ankk);
		}
		return null;
	}

	private void AppendChildElement(XmlElement A_0, ChartShape A_1)
	{
		// A null text means no asfd attribute and none of the text-dependent attributes are added
		// in any branch.
		string text = asey.ahmv.kqi(A_1);
		if (A_1.Dock() == ElementKind4.ImageHandle)
		{
			XmlElement xmlElement = AddQualifiedElement(A_0, "", "", classAttribute);
			if (text != null)
			{
				AddQualifiedAttribute(xmlElement, "", "", asfd, text);
			}
			AddAttribute(xmlElement, "", "");
			if (text != null)
			{
				AddAttribute(xmlElement, "", "");
			}
		}
		else if (A_1.Dock() == ElementKind4.RectangleHandle)
		{
			XmlElement xmlElement2 = AddQualifiedElement(A_0, "", "", classAttribute);
			if (text != null)
			{
				AddQualifiedAttribute(xmlElement2, "", "", asfd, text);
			}
			// A value of exactly 1.0 is treated as the default and not written.
			if (A_1.Drawings.obb() != 1.0)
			{
				AddAttribute(xmlElement2, "", ValueFormatter.angb(A_1.Drawings.obb()));
			}
			AddAttribute(xmlElement2, "", GetColorName(A_1));
			if (text != null)
			{
				AddAttribute(xmlElement2, "", "");
			}
		}
		else if (A_1.Dock() == ElementKind4.RoundHandle)
		{
			// Round handles get fixed attributes only, ignoring text and obb().
			XmlElement xmlElement3 = AddQualifiedElement(A_0, "", "", classAttribute);
			AddAttribute(xmlElement3, "", "");
			AddQualifiedAttribute(xmlElement3, "", "", asfd, "");
		}
		else if (text != null || A_1.Drawings.obb() != 1.0)
		{
			XmlElement xmlElement4 = AddQualifiedElement(A_0, "", "", classAttribute);
			if (text != null)
			{
				AddQualifiedAttribute(xmlElement4, "", "", asfd, text);
			}
			if (A_1.Drawings.obb() != 1.0)
			{
				AddAttribute(xmlElement4, "", ValueFormatter.angb(A_1.Drawings.obb()));
			}
			if (text != null)
			{
				AddAttribute(xmlElement4, "", "");
			}
		}
	}
}
