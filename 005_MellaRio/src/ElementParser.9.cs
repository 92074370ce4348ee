/*
 * Fills a ParseContext2 from an XML element tree, and the context's ahle flag picks one of two
 * layouts. When the flag is set, the first ReadElement overload finds a section element, which is
 * either the given element itself or one found under a container, and copies integer and size
 * values from two of that section's children. Otherwise it records the element's local name and an
 * attribute, then walks the direct child elements. Two kinds of child are handed to the
 * three-argument overload, whose bool argument picks which of two field sets receives six kinds of
 * value. Several integers pass through ValueFormatter.anfm with the avhe field before being
 * stored.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ElementParser
{
	/// <summary>
	/// Reads an element into the parse context. Returns true if a marker child was found.
	/// </summary>
	private bool ReadElement(XmlElement element, ParseContext2 context)
	{
		bool found = false;
		XmlNodeList children;
		XmlElement child;
		string childName;
		string strValue;

		// No step in this branch sets found, so this layout always returns false.
		if (context.ahle)
		{
			context.ahlf = RecordTableEnumerator.b("", 3);
			XmlElement section = null;
			if (element.LocalName == RecordTableEnumerator.b("", 3))
			{
				section = ValueFormatter.anfl(element, RecordTableEnumerator.b("", 3));
			}
			else
			{
				// The second lookup runs only when the first returns null, and the section is then
				// looked up under whichever container was found.
				XmlElement container = ValueFormatter.anfl(element, RecordTableEnumerator.b("", 3));
				if (container == null)
				{
					container = ValueFormatter.anfl(element, RecordTableEnumerator.b("", 3));
				}
				if (container != null)
				{
					section = ValueFormatter.anfl(container, RecordTableEnumerator.b("", 3));
				}
			}

			// Without a section nothing more is read, so every context field except ahlf keeps its
			// earlier value.
			if (section == null)
			{
				return found;
			}

			XmlElement sizeElement = ValueFormatter.anfl(section, RecordTableEnumerator.b("", 3));
			// Any exception here is swallowed and leaves whatever was already assigned: if ahky
			// was set and the later size parse throws, ahky keeps its new value while ahkz is
			// unchanged.
			try
			{
				if (sizeElement != null)
				{
					strValue = ValueFormatter.anfm(sizeElement, RecordTableEnumerator.b("", 3));
					if (strValue != null)
					{
						context.ahky = ValueFormatter.anhc(strValue);
					}

					string sizeText = ValueFormatter.anfm(sizeElement, RecordTableEnumerator.b("", 3));
					double size = ValueFormatter.anhb(sizeText);
					// The cast runs only below int.MaxValue, so a larger value leaves ahkz
					// unchanged instead of overflowing; NaN also fails this comparison, while
					// negative values pass.
					if (size < 2147483647.0)
					{
						context.ahkz = (int)size;
					}
				}
			}
			catch
			{
			}

			XmlElement indexElement = ValueFormatter.anfl(section, RecordTableEnumerator.b("", 3));
			// If the section lacks this child, ahla and ahlb keep their existing values.
			if (indexElement == null)
			{
				return found;
			}

			strValue = ValueFormatter.anfm(indexElement, RecordTableEnumerator.b("", 3));
			if (strValue != null)
			{
				context.ahla = ValueFormatter.anhc(strValue);
			}

			strValue = ValueFormatter.anfm(indexElement, RecordTableEnumerator.b("", 3));
			if (strValue != null)
			{
				context.ahlb = ValueFormatter.anhc(strValue);
			}
			return found;
		}

		// Outside the flagged layout the element's own local name is stored in ahlf.
		context.ahlf = element.LocalName;
		context.ahkj = ValueFormatter.anfm(element, RecordTableEnumerator.b("", 3));

		children = element.ChildNodes;
		for (int i = 0; i < children.Count; i++)
		{
			// Text, comment and other non-element nodes are skipped.
			if (!(children[i] is XmlElement))
			{
				continue;
			}
			child = (XmlElement)children[i];
			childName = child.LocalName;

			// The bool passed here decides which set of context fields the child's values land in.
			if (childName == RecordTableEnumerator.b("", 3))
			{
				ReadElement(child, context, true);
			}
			else if (childName == RecordTableEnumerator.b("", 3))
			{
				ReadElement(child, context, false);
			}
			else if (childName == RecordTableEnumerator.b("", 3))
			{
				strValue = ValueFormatter.anfm(child, RecordTableEnumerator.b("", 3));
				if (strValue != null)
				{
					int row = ValueFormatter.anhc(strValue);
					context.ahkw = ValueFormatter.anfm(row, avhe);
				}

				strValue = ValueFormatter.anfm(child, RecordTableEnumerator.b("", 3));
				if (strValue != null)
				{
					int column = ValueFormatter.anhc(strValue);
					context.ahkx = ValueFormatter.anfm(column, avhe);
				}
			}
			else if (childName == RecordTableEnumerator.b("", 3) && context.ahky == 0)
			{
				strValue = ValueFormatter.anfm(child, RecordTableEnumerator.b("", 3));
				if (strValue != null)
				{
					int row = ValueFormatter.anhc(strValue);
					context.ahky = ValueFormatter.anfm(row, avhe);
				}

				strValue = ValueFormatter.anfm(child, RecordTableEnumerator.b("", 3));
				if (strValue != null)
				{
					int column = ValueFormatter.anhc(strValue);
					context.ahkz = ValueFormatter.anfm(column, avhe);
				}
			}
			else if (childName == RecordTableEnumerator.b("", 3))
			{
				// Only this child sets the result, and the loop still reads all remaining
				// children.
				found = true;
			}
		}
		return found;
	}

	/// <summary>
	/// Reads the position and size values of the child elements into the parse context.
	/// </summary>
	private void ReadElement(XmlElement element, ParseContext2 context, bool isChild)
	{
		XmlNodeList children = element.ChildNodes;
		for (int i = 0; i < children.Count; i++)
		{
			if (!(children[i] is XmlElement))
			{
				continue;
			}
			XmlElement child = (XmlElement)children[i];
			string childName = child.LocalName;
			// Each child's text is fetched once, even for a child whose name matches no branch.
			string strValue = ElementChecker.baxl(child);

			if (childName == RecordTableEnumerator.b("", 10))
			{
				// The first and third kinds store the parsed integer as is, while the second and
				// fourth also pass it through anfm with avhe.
				int iValue = ValueFormatter.anhc(strValue);
				if (isChild)
				{
					context.ahkk = iValue;
				}
				else
				{
					context.ahko = iValue;
				}
			}
			else if (childName == RecordTableEnumerator.b("", 10))
			{
				int iValue = ValueFormatter.anfm(ValueFormatter.anhc(strValue), avhe);
				if (isChild)
				{
					context.ahkl = iValue;
				}
				else
				{
					context.ahkp = iValue;
				}
			}
			else if (childName == RecordTableEnumerator.b("", 10))
			{
				int iValue = ValueFormatter.anhc(strValue);
				if (isChild)
				{
					context.ahkm = iValue;
				}
				else
				{
					context.ahkq = iValue;
				}
			}
			else if (childName == RecordTableEnumerator.b("", 10))
			{
				int iValue = ValueFormatter.anfm(ValueFormatter.anhc(strValue), avhe);
				if (isChild)
				{
					context.ahkn = iValue;
				}
				else
				{
					context.ahkr = iValue;
				}
			}
			else if (childName == RecordTableEnumerator.b("", 10))
			{
				// The last two kinds are parsed as doubles and stored without conversion.
				double dbValue = ValueFormatter.anhb(strValue);
				if (isChild)
				{
					context.ahks = dbValue;
				}
				else
				{
					context.ahku = dbValue;
				}
			}
			else if (childName == RecordTableEnumerator.b("", 10))
			{
				double dbValue = ValueFormatter.anhb(strValue);
				if (isChild)
				{
					context.ahkt = dbValue;
				}
				else
				{
					context.ahkv = dbValue;
				}
			}
		}
	}

	/// <summary>
	/// Returns the cachedItems field itself, so a caller that changes the list changes the parser's
	/// list.
	/// </summary>
	internal ArrayList GetChildList()
	{
		return cachedItems;
	}
}
