/*
 * Reads parts of a sheet's XML with an XmlTextReader and stores what it finds in workbook objects.
 * ReadCellElement makes a new item from the workbook, applies the element's recognised attributes,
 * then collects two formula strings and a list of ranges from its children.
 * ParseSpaceSeparatedList turns that list into CellBounds entries. ReadCellContent reads child
 * elements through ReadCellReferenceAttributes and passes their numbers to one of two workbook
 * collections, chosen by isColumn. Each reader method expects the reader on a start element and
 * leaves it past that element.
 */
using System;
using System.Collections;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
	private void ReadCellElement(XmlTextReader reader, bool nestedValues)
	{
		string firstFormula = null;
		string secondFormula = null;
		string rangeText = null;
		BoolValue item;
		// The item is created and reset before any attribute is read, so attributes that are
		// absent keep these defaults.
		item = workbook.lqu().bbdv(workbook.lqu().bbdu());
		item.keu(false);
		item.kfb(false);
		item.kfa(false);
		item.keu(ValueKind.None);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Only attributes with no namespace are matched; namespaced ones are passed over.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("\u34e2\u34e3\u34e4\u34e5\u34e2\u34e3\u34e4\u34e5", 3))
				{
					item.keu(CodeTranslator.ParseToggleState(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					item.keu(CodeTranslator.ParseCategory(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u34dc\u34dd\u34de\u34df\u34e0\u34e1\u34dc", 3) && reader.Value == RecordTableEnumerator.b("", 3))
				{
					item.keu(true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u34e9\u34ea\u34eb", 3) && reader.Value == RecordTableEnumerator.b("", 3))
				{
					item.kfb(true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3) && reader.Value == RecordTableEnumerator.b("", 3))
				{
					item.kfa(true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					item.kfa(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					item.kex(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u34ef\u34f0\u34f1", 3))
				{
					item.kfd(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					item.kfb(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					item.keu(CodeTranslator.ParseColorScheme(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u34d8\u34d9\u34da\u34db\u34d8", 3))
				{
					this.ParseSpaceSeparatedList(reader.Value, item.kfn());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u34e6\u34e7\u34e8", 3))
				{
					item.keu(CodeTranslator.ParseToken(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u34ec\u34ed\u34ee", 3) && reader.Value == RecordTableEnumerator.b("", 3))
				{
					item.kfh(false);
				}
			}
			// Returning to the element is needed so that IsEmptyElement and the reads below apply
			// to the element, not to its last attribute.
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			// An empty element has no children, so the item keeps only what its attributes set,
			// and the two-formula call at the end is not made.
			reader.Skip();
			return;
		}
		reader.Read();
		firstFormula = null;
		secondFormula = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Comment nodes are stepped over so they are not treated as content.
			if (reader.NodeType == XmlNodeType.Comment)
			{
				reader.Read();
				continue;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("\u34f9\u34fa\u34fb\u34fc", 3))
			{
				// With nestedValues set, the formula is taken from matching child elements, and
				// the last match wins; otherwise the element's own text is the formula.
				if (nestedValues)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.MoveToContent();
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 3))
						{
							firstFormula = reader.ReadElementString();
							// Any non-empty formula whose first character is not '=' gets a fixed
							// prefix added to its front.
							if (firstFormula != null && firstFormula != "" && firstFormula[0] != '=')
							{
								firstFormula = RecordTableEnumerator.b("", 3) + firstFormula;
							}
						}
						else
						{
							reader.Skip();
						}
					}
					reader.ReadEndElement();
				}
				else
				{
					firstFormula = reader.ReadElementString();
					if (firstFormula != null && firstFormula != "" && firstFormula[0] != '=')
					{
						firstFormula = RecordTableEnumerator.b("", 3) + firstFormula;
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\u3521\u3522\u3523", 3))
			{
				if (nestedValues)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.MoveToContent();
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 3))
						{
							secondFormula = reader.ReadElementString();
							if (secondFormula != null && secondFormula != "" && secondFormula[0] != '=')
							{
								secondFormula = RecordTableEnumerator.b("", 3) + secondFormula;
							}
						}
						else
						{
							reader.Skip();
						}
					}
					reader.ReadEndElement();
				}
				else
				{
					secondFormula = reader.ReadElementString();
					if (secondFormula != null && secondFormula != "" && secondFormula[0] != '=')
					{
						secondFormula = RecordTableEnumerator.b("", 3) + secondFormula;
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\u34ff\u3500\u3501\u3502\u34ff", 3))
			{
				rangeText = reader.ReadElementString();
				if (rangeText != null && rangeText.Length > 0)
				{
					this.ParseSpaceSeparatedList(rangeText, item.kfn());
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// A formula stays null when its element was absent, and only non-null formulas are
		// converted before both are stored together.
		if (firstFormula != null)
		{
			firstFormula = CodeTranslator.anhb(firstFormula);
		}
		if (secondFormula != null)
		{
			secondFormula = CodeTranslator.anhb(secondFormula);
		}
		item.keu(firstFormula, secondFormula);
		reader.ReadEndElement();
	}

	private void ParseSpaceSeparatedList(string text, ArrayList result)
	{
		string part;
		string[] parts;
		int index;
		CellBounds bounds;
		// Parts are split on single spaces, so two spaces in a row or an empty input give empty
		// parts that are skipped.
		parts = text.Split(' ');
		for (index = 0; index < parts.Length; index++)
		{
			part = parts[index].Trim();
			if (part.Length <= 0)
			{
				continue;
			}
			// Each remaining part becomes one CellBounds, added to the caller's list in input
			// order.
			bounds = CodeTranslator.anhd(part);
			result.Add(bounds);
		}
	}

	private void ReadCellContent(XmlTextReader reader, bool isColumn)
	{
		int value;
		int first;
		int last;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		CodeTranslator.ReadIntAttribute(reader);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// The namespace is compared by reference, so mainNamespace must be the same interned
			// string from this reader's name table; an equal but separate string would not match.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.b("\u3524\u3525\u3526\u3527\u3528", 10))
			{
				reader.Skip();
				continue;
			}
			// The values start at -1, meaning absent, because ReadCellReferenceAttributes changes
			// only the ones whose attributes it finds.
			value = -1;
			first = -1;
			last = -1;
			this.ReadCellReferenceAttributes(reader, ref value, ref first, ref last);
			// Skip moves the reader past the whole child element once its attributes have been
			// read.
			reader.Skip();
			// A child without the first value is ignored.
			if (value == -1)
			{
				continue;
			}
			if (isColumn)
			{
				// With neither bound present, only the value and zero are passed on.
				if (first == -1 && last == -1)
				{
					workbook.lps().qqa(value, 0);
					continue;
				}
				if (first == -1)
				{
					first = 0;
				}
				// A missing or too large upper bound is clamped to 255. For example, with the
				// lower bound missing and an upper bound of 300, the call gets 0 and 255.
				if (last == -1 || last > 255)
				{
					last = 255;
				}
				workbook.lps().qqa(value, first, last);
			}
			else
			{
				if (first == -1 && last == -1)
				{
					workbook.loq().amfp(0, value);
					continue;
				}
				if (first == -1)
				{
					first = 0;
				}
				// Here the clamp is 65535, and the value goes in the last position instead of the
				// first.
				if (last == -1 || last > 65535)
				{
					last = 65535;
				}
				workbook.loq().amfp(first, last, value);
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellReferenceAttributes(XmlTextReader reader, ref int value, ref int first, ref int last)
	{
		if (!reader.HasAttributes)
		{
			return;
		}
		// Only attributes with no namespace are matched. A repeated attribute overwrites the
		// earlier value.
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 0))
			{
				value = CodeTranslator.anin(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 0))
			{
				first = CodeTranslator.anin(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\u3537\u3538\u3539\u353a\u3537\u3538\u3539", 0))
			{
				last = CodeTranslator.anin(reader.Value);
			}
		}
		// Returning to the element lets the caller's Skip move past the whole element.
		reader.MoveToElement();
	}
}
