/*
 * Writes border, underline, option and shape elements through the shared xmlWriter. Each method
 * opens one element, adds attributes chosen from the passed object or from nodeSource and
 * currentToken, and closes it. The two border writers differ in how the inside-border flag reaches
 * uun and in how the pattern attribute is chosen. Every color written in these methods goes
 * through ToHexColor. The two shape writers call uuv and uux between opening and closing their
 * element.
 */
using System;
using System.Drawing;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
	internal partial class SheetXmlWriter3
	{
		/// <summary>
		/// Writes one border element whose first attribute comes from uun(border, false). Every
		/// later attribute is optional and is added only when its source value is set, so a border
		/// with all defaults and no pattern yields an element with just that one attribute.
		/// </summary>
		private void WriteBorderElement(Color foreColor, ItemBase border, ContextInfo pattern)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 16));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, uun(border, false));
			double width = border.arez();
			// A zero width is skipped. Otherwise abxj converts the width, taking nodeSource.rog()
			// as its first argument, and a fixed suffix is appended to the number.
			if (width != 0d)
			{
				double points = ValueConverter.abxj(nodeSource.rog(), width);
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, points.ToString() + RecordTableEnumerator.b("", 16));
			}
			// The border's own color is written only when arfj() holds and arer() is both named
			// and non-empty.
			if (border.arfj() && border.arer().Name != null && !border.arer().IsEmpty)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, ToHexColor(border.arer()));
			}
			if (!foreColor.IsEmpty)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, ToHexColor(foreColor));
			}
			if (pattern != null)
			{
				// A zero pattern value or an empty foreColor writes a fixed value, so aptq is only
				// reached for a non-zero value with a foreground color present.
				if (pattern.bbdn() == 0 || foreColor.IsEmpty)
				{
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
				}
				else
				{
					xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, LabelFormatter.aptq(pattern.bbdn()));
				}
			}
			double transparency = border.areu();
			if (transparency != 0d)
			{
				// Transparency becomes a percentage opacity. A transparency of 0.25 gives (1 -
				// 0.25) * 100 = 75 plus the suffix, and the same string is written to two
				// attributes.
				string opacity = string.Concat((1d - transparency) * 100d, RecordTableEnumerator.b("", 16));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, opacity);
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, opacity);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Follows the same steps as the three-argument overload with two differences.
		/// forInsideBorder is passed through to uun. Whenever a pattern is given, the pattern
		/// attribute always comes from aptq(bbdn()), even for a zero value or an empty foreColor.
		/// </summary>
		private void WriteBorderElement(Color foreColor, ItemBase border, ContextInfo pattern, bool forInsideBorder)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 13));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, uun(border, forInsideBorder));
			double width = border.arez();
			if (width != 0d)
			{
				double points = ValueConverter.abxj(nodeSource.rog(), width);
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, points.ToString() + RecordTableEnumerator.b("", 13));
			}
			if (border.arfj() && border.arer().Name != null && !border.arer().IsEmpty)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, ToHexColor(border.arer()));
			}
			if (!foreColor.IsEmpty)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, ToHexColor(foreColor));
			}
			if (pattern != null)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, LabelFormatter.aptq(pattern.bbdn()));
			}
			double transparency = border.areu();
			if (transparency != 0d)
			{
				string opacity = string.Concat((1d - transparency) * 100d, RecordTableEnumerator.b("", 13));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, opacity);
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, opacity);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Builds a fixed prefix followed by two lowercase hex digits each for red, green and blue,
		/// and drops alpha. For R=10, G=255 and B=0 the digits are "0a", "ff" and "00", so the
		/// result is the prefix plus "0aff00".
		/// </summary>
		private string ToHexColor(Color color)
		{
			// PadLeft keeps each channel at two digits, because Convert.ToString gives a single
			// digit for values under 16.
			string text = Convert.ToString(color.R, 16).PadLeft(2, '0');
			string text2 = Convert.ToString(color.G, 16).PadLeft(2, '0');
			string text3 = Convert.ToString(color.B, 16).PadLeft(2, '0');
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(RecordTableEnumerator.b("", 14));
			stringBuilder.Append(text);
			stringBuilder.Append(text2);
			stringBuilder.Append(text3);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes the color from xpz() and the value of xpt() on every call. Each of the xpi() and
		/// xph() flags adds three fixed attributes, and an Auto kind from xps() adds two more.
		/// </summary>
		private void WriteUnderlineElement(CellInfo3 underline)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 7));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, ToHexColor(underline.xpz()));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, underline.xpt());
			if (underline.xpi())
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
			}
			if (underline.xph())
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
			}
			if (underline.xps() == ValueKind4.Auto)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
			}
			// One size string, built from xpw() plus a suffix, is reused for three attributes, so
			// all three always carry the same value.
			string size = string.Concat(underline.xpw(), RecordTableEnumerator.b("", 7));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, size);
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, size);
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, size);
			xmlWriter.WriteEndElement();
		}

		private void WriteOptionsElement()
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11));
			// Only the three stacked kinds returned by nodeSource.rom() get this extra fixed
			// attribute.
			if (nodeSource.rom() == TokenKind2.StackedArea || nodeSource.rom() == TokenKind2.StackedLine || nodeSource.rom() == TokenKind2.StackedBar)
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			}
			// Each ValueConverter test on currentToken adds its own fixed attributes independently
			// of the others.
			if (ValueConverter.abww(currentToken))
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			}
			if (ValueConverter.abwv(currentToken))
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			}
			if (ValueConverter.abxh(currentToken))
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			}
			// abxi takes precedence, and abxg is checked only when abxi fails, so at most one of
			// these two attributes is written.
			if (ValueConverter.abxi(currentToken))
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			}
			else if (ValueConverter.abxg(currentToken))
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			}
			// These two attributes are written for every token, whatever the tests above returned.
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
			// When rqg() holds, a fixed attribute is written, then rph() as a lowercase "true" or
			// "false".
			if (nodeSource.rqg())
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
				bool flag = nodeSource.rph();
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, flag.ToString().ToLower());
			}
			xmlWriter.WriteEndElement();
		}

		private void WriteShapeProperties(CellData2 spPr)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 18));
			// The first attribute's value comes from one of two pairs, picked by abxj on the kind
			// from nodeSource.rom(), and within each pair by spPr.txx().
			if (ValueConverter.abxj(nodeSource.rom()))
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, spPr.txx() ? RecordTableEnumerator.b("", 18) : RecordTableEnumerator.b("", 18));
			}
			else
			{
				xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, spPr.txx() ? RecordTableEnumerator.b("", 18) : RecordTableEnumerator.b("", 18));
			}
			// uuv and uux run only after the attribute is written, since XmlWriter throws when an
			// attribute follows child content. Here uux receives nodeSource.rot().
			uuv(spPr);
			uux(nodeSource.rot());
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Works like WriteShapeProperties, but with a single attribute choice driven only by
		/// spPr.txx(), and uux receives nodeSource.rou() instead of rot().
		/// </summary>
		private void WriteShapeElement(CellData2 spPr)
		{
			xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 17));
			xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, spPr.txx() ? RecordTableEnumerator.b("", 17) : RecordTableEnumerator.b("", 17));
			uuv(spPr);
			uux(nodeSource.rou());
			xmlWriter.WriteEndElement();
		}
	}
}
