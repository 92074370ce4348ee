/*
 * Reads sheet XML with a forward-only XmlTextReader and stores what it finds in the shared
 * Context. ReadRecordElement builds a style object from the sheet's default style, applies the
 * record's attributes to it, then reads the Value1, Value2 and Qualifier children, and last
 * applies the two formula strings. AddSplitItems turns space-separated text into parsed ranges for
 * ReadRecordElement. ReadBody walks the Range children and sets column or row spans, using
 * ReadIndexAttributes to fetch their indexes. Each reader method expects the reader on the
 * element's start tag and leaves it past that element.
 */
using System;
using System.Xml;
using System.Collections;

internal partial class SheetXmlReader2
{
	private void ReadRecordElement(System.Xml.XmlTextReader xtr, bool toHTML)
	{
		string expression = null, format = null, condition = null;
		// Bold, italic and underline are reset after creation, so only the attributes below can
		// turn them on.
		CellStyle6 condval = Context.GetSheetBands().CreateStyle(Context.GetSheetBands().GetDefaultStyle());

		condval.SetBold(false);
		condval.SetItalic(false);
		condval.SetUnderline(false);
		condval.Apply(CriterionOperator.None);

		if (xtr.HasAttributes)
		{
			while (xtr.MoveToNextAttribute())
			{
				// Namespaced attributes, including xmlns declarations, are ignored.
				if (xtr.NamespaceURI != "")
					continue;

				switch (xtr.LocalName)
				{
					case "Format":
						condval.Apply(CodeMapper.ParseBorderStyle(xtr.Value));
						break;
					case "Face":
						condval.Apply(CodeMapper.ParseName(xtr.Value));
						break;
					case "Bold":
						// Only the exact text "1" counts; "true" leaves bold off.
						if (xtr.Value == "1")
							condval.SetBold(true);
						break;
					case "Italic":
						if (xtr.Value == "1")
							condval.SetItalic(true);
						break;
					case "Underline":
						if (xtr.Value == "1")
							condval.SetUnderline(true);
						break;
					case "Type":
						condval.SetTypeName(xtr.Value);
						break;
					case "Strikethrough":
						condval.SetUnderline(xtr.Value);
						break;
					case "FontColor":
						condval.SetText(xtr.Value);
						break;
					case "Style":
						condval.SetStyleName(xtr.Value);
						break;
					case "Size":
						condval.Apply(CodeMapper.ParseDataType(xtr.Value));
						break;
					case "Condition":
						// The Condition attribute and any Qualifier child both append to the same
						// range list.
						this.AddSplitItems(xtr.Value, condval.GetRanges());
						break;
					case "Color":
						condval.Apply(CodeMapper.ParseColor(xtr.Value));
						break;
					case "Visible":
						if (xtr.Value == "0")
							condval.Apply(false);
						break;
					default:
						break;
				}
			}

			// Returns to the element so IsEmptyElement and Skip act on it, not on the last
			// attribute.
			xtr.MoveToElement();
		}

		// an empty tag so there is no content to be read
		if (xtr.IsEmptyElement)
		{
			xtr.Skip();
			return;
		}

		xtr.Read();
		expression = null;
		format = null;

		// The loop stops at the record's end tag, so every branch must advance the reader or it
		// would never end.
		while (xtr.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (xtr.NodeType == System.Xml.XmlNodeType.Comment)
			{
				xtr.Read();
				continue;
			}

			xtr.MoveToContent();
			if (xtr.NodeType != System.Xml.XmlNodeType.Element)
			{
				xtr.Skip();
				continue;
			}

			switch (xtr.LocalName)
			{
				case "Value1":
					if (toHTML)
					{
						// In this form Value1 wraps inner Value1 elements, and each one overwrites
						// expression, so the last one wins.
						xtr.Read();
						while (xtr.NodeType != System.Xml.XmlNodeType.EndElement)
						{
							xtr.MoveToContent();
							if (xtr.NodeType == System.Xml.XmlNodeType.Element && xtr.LocalName == "Value1")
							{
								expression = xtr.ReadElementString();
								// For example "A1>0" becomes "=A1>0", while an empty string is
								// left as it is.
								if (!string.IsNullOrEmpty(expression) && expression[0] != '=')
									expression = "=" + expression;
							}
							else
								xtr.Skip();
						}
						// Consumes the outer Value1 end tag.
						xtr.ReadEndElement();
					}
					else
					{
						expression = xtr.ReadElementString();
						if (!string.IsNullOrEmpty(expression) && expression[0] != '=')
							expression = "=" + expression;
					}
					break;
				case "Value2":
					if (toHTML)
					{
						xtr.Read();
						while (xtr.NodeType != System.Xml.XmlNodeType.EndElement)
						{
							xtr.MoveToContent();
							if (xtr.NodeType == System.Xml.XmlNodeType.Element && xtr.LocalName == "Value2")
							{
								format = xtr.ReadElementString();
								if (!string.IsNullOrEmpty(format) && format[0] != '=')
									format = "=" + format;
							}
							else
								xtr.Skip();
						}
						xtr.ReadEndElement();
					}
					else
					{
						format = xtr.ReadElementString();
						if (!string.IsNullOrEmpty(format) && format[0] != '=')
							format = "=" + format;
					}
					break;
				case "Qualifier":
					condition = xtr.ReadElementString();
					if (condition != null && condition.Length > 0)
						this.AddSplitItems(condition, condval.GetRanges());
					break;
				default:
					xtr.Skip();
					break;
			}
		}

		// A value that never appeared stays null and is passed to Apply as null.
		if (expression != null)
			expression = CodeMapper.NormalizeFormula(expression);
		if (format != null)
			format = CodeMapper.NormalizeFormula(format);

		condval.Apply(expression, format);
		xtr.ReadEndElement();
	}

	private void AddSplitItems(string text, System.Collections.ArrayList list)
	{
		string item;
		string[] parts;

		// Splitting on single spaces turns "A1  B2" into three parts, and the empty middle one is
		// skipped below.
		parts = text.Split(' ');

		for (int i = 0; i < parts.Length; i++)
		{
			item = parts[i].Trim();
			if (item.Length <= 0)
				continue;

			CellRange4 range = CodeMapper.ParseRange(item);

			// Add this to the ArrayList
			list.Add(range);
		}
	}

	/// <summary>
	/// When columns is true, each Range sets a column span, and otherwise a row span.
	/// </summary>
	private void ReadBody(System.Xml.XmlTextReader xtr, bool columns)
	{
		if (xtr.IsEmptyElement)
		{
			xtr.Skip();
			return;
		}

		CodeMapper.ReadAttributeInt(xtr);
		xtr.Read();

		while (xtr.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			xtr.MoveToContent();
			if (xtr.NodeType != System.Xml.XmlNodeType.Element)
			{
				xtr.Skip();
				continue;
			}

			if (!object.ReferenceEquals(xtr.NamespaceURI, mainNamespace))
			{
				xtr.Skip();
				continue;
			}

			if (xtr.LocalName != "Range")
			{
				xtr.Skip();
				continue;
			}

			if (columns)
			{
				int index = -1, first = -1, last = -1;
				this.ReadIndexAttributes(xtr, ref index, ref first, ref last);
				// Skip moves past the whole Range, including any children.
				xtr.Skip();

				// A Range without an Index attribute is ignored.
				if (index == -1)
					continue;

				if (first == -1 && last == -1)
				{
					Context.GetCellFormatsCore().SetColumnSpan(index, 0);
				}
				else
				{
					if (first == -1)
						first = 0;
					// For example StartIndex=3 with no EndIndex gives SetColumnSpan(index, 3,
					// 255), and EndIndex=300 is also cut down to 255.
					if (last == -1 || last > 255)
						last = 255;
					Context.GetCellFormatsCore().SetColumnSpan(index, first, last);
				}
			}
			else
			{
				int index = -1, first = -1, last = -1;
				this.ReadIndexAttributes(xtr, ref index, ref first, ref last);
				xtr.Skip();

				if (index == -1)
					continue;

				if (first == -1 && last == -1)
				{
					Context.GetCellValuesCore().SetRowSpan(0, index);
				}
				else
				{
					if (first == -1)
						first = 0;
					if (last == -1 || last > 65535)
						last = 65535;
					// The index comes last here, unlike the column call.
					Context.GetCellValuesCore().SetRowSpan(first, last, index);
				}
			}
		}

		xtr.ReadEndElement();
	}

	/// <summary>
	/// A missing attribute leaves its argument unchanged, which is why callers preset -1 to mean
	/// absent.
	/// </summary>
	private void ReadIndexAttributes(System.Xml.XmlTextReader xtr, ref int index, ref int start, ref int end)
	{
		if (!xtr.HasAttributes)
			return;

		while (xtr.MoveToNextAttribute())
		{
			if (xtr.NamespaceURI != "")
				continue;

			switch (xtr.LocalName)
			{
				case "Index":
					index = CodeMapper.ParseInvariantInt(xtr.Value);
					break;
				case "StartIndex":
					start = CodeMapper.ParseInvariantInt(xtr.Value);
					break;
				case "EndIndex":
					end = CodeMapper.ParseInvariantInt(xtr.Value);
					break;
				default:
					break;
			}
		}

		// Puts the reader back on the element so the caller's Skip passes the whole element.
		xtr.MoveToElement();
	}
}
