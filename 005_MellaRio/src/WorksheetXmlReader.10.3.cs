/*
 * Reads nested XML markup with a pull-style XmlTextReader and applies what it finds to cell
 * entries, shapes and RichText objects. Each reading method starts on its own start element, steps
 * inside, loops over the children until the matching end element, skips any child it does not
 * handle, and consumes the end tag so the caller resumes on the next sibling. ReadShapeProperties
 * sends its children to ReadFill, ReadLineFormat, ReadBorder and ReadShapeContent, then writes the
 * collected results to the shape and falls back to workbook-derived defaults. ReadFill and
 * ReadLineFormat both build RichText through ReadFillElement.
 */
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.SpreadsheetML.Presentation;
using MellaRio.Core.Spreadsheet.ShapeGeometry;
using MellaRio.Core.Spreadsheet.CustomDocumentProperty;
using MellaRio.Core.Spreadsheet.ExchangeData;
using MellaRio.Core.Spreadsheet.Shapes;
internal partial class WorksheetXmlReader
{
		/// <summary>
		/// Handles each non-empty "r" child and, inside it, each non-empty "t" child in document
		/// order. Each text goes to atcc when atdq() is non-null and to atdb otherwise. Empty "r"
		/// or "t" elements are skipped, so Read is never called on a self-closing tag.
		/// </summary>
		private void ReadTextProperties(System.Xml.XmlTextReader reader, CellEntry entry)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement || reader.LocalName != "r")
				{
					reader.Skip();
					continue;
				}
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && reader.LocalName == "t")
					{
						string text = reader.ReadElementString();
						if (entry.atdq() != null)
						{
							entry.atcc = text;
						}
						else
						{
							entry.atdb(text);
						}
					}
					else
					{
						reader.Skip();
					}
				}
				// Consumes the "r" end tag, which the inner loop stops on but does not read.
				reader.ReadEndElement();
			}
			reader.ReadEndElement();
		}
		
		/// <summary>
		/// Expects the reader on a non-empty start element. After reading, formatting from "rPr" is
		/// applied first and then the "t" fill, which takes the rPr CurrentFormat when one was
		/// read.
		/// </summary>
		private void ReadShapeProperties(System.Xml.XmlTextReader reader, ActorState shape, bool useDefaults)
		{
			shape.aczc(false);
			RichText fill = null;
			RichText bodyText = null;
			bool hasFill = false;
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				// "ea" is checked before the empty-element test because ReadStringValue can read a
				// self-closing tag through its "val" attribute.
				if (reader.LocalName == "ea")
				{
					string value = ReadStringValue(reader);
					shape.__n4e07408562bedb8b60ce05c1(value == "cs");
				}
				else if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else if (reader.LocalName == "t")
				{
					fill = this.ReadFill(reader);
					// Set even when ReadFill returns null, so an empty "t" result still takes the
					// branch below instead of acyt(true).
					hasFill = true;
				}
				else if (reader.LocalName == "rPr")
				{
					bodyText = this.ReadLineFormat(reader);
				}
				else if (reader.LocalName == "highlight")
				{
					AnchorInfo anchor = this.ReadBorder(reader);
					if (anchor != null)
					{
						anchor.agkj(this.workbook, shape);
					}
				}
				else if (reader.LocalName == "latin")
				{
					this.ReadShapeContent(reader, shape.rdg());
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();

			if (bodyText != null)
			{
				bodyText.WriteRichRuns(shape, this.Options, useDefaults);
			}
			if (!hasFill)
			{
				shape.acyt(true);
			}
			else
			{
				if (fill != null)
				{
					fill.WriteRuns(bodyText != null ? bodyText.CurrentFormat : null, shape, this.Options, useDefaults);
				}
				if (shape.acyq() == null && shape.acys() == null)
				{
					shape.acym("");
				}
			}
			// Defaults apply only when neither a fill nor line formatting was read.
			if (bodyText != null || fill != null)
			{
				return;
			}

			if (!useDefaults)
			{
				int styleIndex = this.workbook.rga();
				if (styleIndex >= 41 && styleIndex <= 48)
				{
					shape.__n4a44dc15364204a80fe80e90().wwg(Color.White);
				}
				return;
			}

			shape.acyt(true);
			if (!this.workbook.rhk().__n4a44dc15364204a80fe80e90().wwg((ColorIndex2)17))
			{
				shape.__n4a44dc15364204a80fe80e90().wwn(true);
			}
			if (this.workbook.rhk().__n4a44dc15364204a80fe80e90().wwg((ColorIndex2)12))
			{
				// Scales the workbook value by 1.2; for example, 10 becomes 12.
				shape.__n4a44dc15364204a80fe80e90().wwm(this.workbook.rhk().__n4a44dc15364204a80fe80e90().wwz() * 1.2);
				return;
			}
			// When the test above fails, a fixed 18.0 is used instead, and the 41 to 48 style
			// range also gets white.
			int chartStyle = this.workbook.rga();
			shape.__n4a44dc15364204a80fe80e90().wwm(18.0);
			if (chartStyle >= 41 && chartStyle <= 48)
			{
				shape.__n4a44dc15364204a80fe80e90().wwg(Color.White);
			}
		}
		
		/// <summary>
		/// A "val" attribute takes precedence and the element is skipped. Otherwise the element
		/// text is read, which moves the reader past the end tag in both cases.
		/// </summary>
		private static string ReadStringValue(System.Xml.XmlTextReader reader)
		{
			string text = reader.GetAttribute("val");
			if (text != null)
			{
				reader.Skip();
			}
			else
			{
				text = reader.ReadElementString();
			}
			return text;
		}
		
		private void ReadShapeContent(System.Xml.XmlTextReader reader, ChildContainer container)
		{
			new ElementBinder(container, this.sheetOptions, this.workbook, this.cache).bafe(reader, container.flp);
		}
		
		/// <summary>
		/// Returns null for a self-closing element or when no non-empty "highlight" child exists.
		/// With several such children, the last one wins.
		/// </summary>
		private AnchorInfo ReadBorder(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return null;
			}
			AnchorInfo anchor = null;
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "highlight" && !reader.IsEmptyElement)
				{
					anchor = this.ReadBorderDetails(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			return anchor;
		}
		
		private RichText ReadLineFormat(System.Xml.XmlTextReader reader)
		{
			return ReadFillElement(reader);
		}
		
		/// <summary>
		/// Each known child element is stored as its raw string. A repeated element overwrites the
		/// earlier value, and unknown children are skipped.
		/// </summary>
		private AnchorInfo ReadBorderDetails(System.Xml.XmlTextReader reader)
		{
			AnchorInfo anchor = new AnchorInfo();
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "tint")
				{
					anchor.agka = ReadStringValue(reader);
				}
				else if (reader.LocalName == "lumMod")
				{
					anchor.agkb = ReadStringValue(reader);
				}
				else if (reader.LocalName == "shade")
				{
					anchor.agkc = ReadStringValue(reader);
				}
				else if (reader.LocalName == "alpha")
				{
					anchor.agkd = ReadStringValue(reader);
				}
				else if (reader.LocalName == "satOff")
				{
					anchor.agke = ReadStringValue(reader);
				}
				else if (reader.LocalName == "hueMod")
				{
					anchor.agkf = ReadStringValue(reader);
				}
				else if (reader.LocalName == "hueOff")
				{
					anchor.agkg = ReadStringValue(reader);
				}
				else if (reader.LocalName == "satMod")
				{
					anchor.agkh = ReadStringValue(reader);
				}
				else if (reader.LocalName == "lumOff")
				{
					anchor.agki = ReadStringValue(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			return anchor;
		}
		
		/// <summary>
		/// Later matching children replace an earlier result. A ReadFormulaParts child produces a
		/// RichText only when at least one of its first two parts is non-null, so the result can
		/// stay null.
		/// </summary>
		private RichText ReadFill(System.Xml.XmlTextReader reader)
		{
			RichText result = null;
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "effectDag")
				{
					result = ReadFillElement(reader);
				}
				else if (reader.LocalName == "effectLst" || reader.LocalName == "sp3d" || reader.LocalName == "style")
				{
					string[] parts = ReadFormulaParts(reader);
					if (parts[0] != null || parts[1] != null)
					{
						result = new RichText();
						result.SetTaggedValue(parts[0], parts[1]);
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			return result;
		}
		
		/// <summary>
		/// The "srgbClr" element is read only through its attributes and then skipped. Only the
		/// first "schemeClr" is passed to ReadRecordBody with isFirst set to true.
		/// </summary>
		private static RichText ReadFillElement(System.Xml.XmlTextReader reader)
		{
			RichText richText = new RichText();
			reader.Read();
			bool isFirst = true;
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == "srgbClr")
				{
					string rotation = reader.GetAttribute("val");
					string anchor = reader.GetAttribute("lastClr");
					string vertical = reader.GetAttribute("type");
					if (rotation != null)
					{
						// The parsed value is divided by -60000; for example, a parsed 5400000
						// gives -90.
						richText.StartIndex = ValueFormatter.amgg(rotation) / -60000;
					}
					if (anchor != null)
					{
						richText.HorizontalAlign = ValueFormatter.amgm(anchor);
					}
					// These type checks run after "val", so "tx1" (255) or "2" (90) overrides any
					// StartIndex computed from it.
					if (vertical == "tx1")
					{
						richText.StartIndex = 255;
					}
					if (vertical == "2")
					{
						richText.StartIndex = 90;
					}
					reader.Skip();
				}
				else if (reader.LocalName == "schemeClr")
				{
					ReadRecordBody(reader, richText, isFirst);
					isFirst = false;
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			return richText;
		}
}
