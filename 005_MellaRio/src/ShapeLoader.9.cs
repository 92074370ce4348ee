/*
 * Reads a shape's anchor XML into a ShapeContext2. ParseElement takes one of two paths: for an
 * absolute context it locates an anchor element, directly or under one group child, and copies its
 * offset and extent attributes as parsed numbers; otherwise it records the element's name and an
 * edit attribute, then scans the child elements, passing the from and to children to
 * ParseElementFields and converting size and position through CodeTranslator.EmuToPixels with
 * aviq. GetPendingItems hands out the avip list.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeLoader
{
	#region Methods

	/// <summary>
	/// Returns true only on the non-absolute path, when a child matches the last name in the loop;
	/// the absolute path always returns false.
	/// </summary>
	private bool ParseElement(XmlElement element, ShapeContext2 context)
	{
		bool found = false;

		if (context.IsAbsolute)
		{
			context.AnchorName = RecordTableEnumerator.b(string.Empty, 17);
			XmlElement anchor = null;
			// If the element itself carries the anchor name, the anchor is its direct child;
			// otherwise it is looked for one level down, inside a group child.
			if (element.LocalName == RecordTableEnumerator.b(string.Empty, 17))
			{
				anchor = CodeTranslator.FindChildElement(element, RecordTableEnumerator.b(string.Empty, 17));
			}
			else
			{
				XmlElement group = CodeTranslator.FindChildElement(element, RecordTableEnumerator.b(string.Empty, 17));
				if (group == null)
				{
					group = CodeTranslator.FindChildElement(element, RecordTableEnumerator.b(string.Empty, 17));
				}
				if (group != null)
				{
					anchor = CodeTranslator.FindChildElement(group, RecordTableEnumerator.b(string.Empty, 17));
				}
			}

			// Without an anchor, AnchorName is the only value set on the context.
			if (anchor == null)
			{
				return found;
			}

			XmlElement offset = CodeTranslator.FindChildElement(anchor, RecordTableEnumerator.b(string.Empty, 17));
			// Any exception while parsing the offset is swallowed: a Left assigned before the
			// failure is kept, and parsing goes on with the extent.
			try
			{
				if (offset != null)
				{
					string left = CodeTranslator.GetAttributeValue(offset, RecordTableEnumerator.b(string.Empty, 17));
					if (left != null)
					{
						context.Left = CodeTranslator.ParseInt(left);
					}
					string topText = CodeTranslator.GetAttributeValue(offset, RecordTableEnumerator.b(string.Empty, 17));
					double top = CodeTranslator.ParseDouble(topText);
					// Keeps the double-to-int cast in range: a top of 3e9, or NaN, fails the test
					// and Top stays unchanged.
					if (top < int.MaxValue)
					{
						context.Top = (int)top;
					}
				}
			}
			catch
			{
			}

			XmlElement extent = CodeTranslator.FindChildElement(anchor, RecordTableEnumerator.b(string.Empty, 17));
			if (extent == null)
			{
				return found;
			}
			// On this path the extent values are stored as parsed, without the EmuToPixels
			// conversion the child loop applies.
			string width = CodeTranslator.GetAttributeValue(extent, RecordTableEnumerator.b(string.Empty, 17));
			if (width != null)
			{
				context.ExtentWidth = CodeTranslator.ParseInt(width);
			}
			string height = CodeTranslator.GetAttributeValue(extent, RecordTableEnumerator.b(string.Empty, 17));
			if (height != null)
			{
				context.ExtentHeight = CodeTranslator.ParseInt(height);
			}
			return found;
		}

		context.AnchorName = element.LocalName;
		context.EditAs = CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b(string.Empty, 17));
		XmlNodeList nodes = element.ChildNodes;
		// Non-element children such as text or comments are skipped; for each element the name
		// checks run in order and only the first match applies.
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlElement elem = nodes[i] as XmlElement;
			if (elem == null)
			{
				continue;
			}
			string name = elem.LocalName;
			if (name == RecordTableEnumerator.b(string.Empty, 17))
			{
				ParseElementFields(elem, context, true);
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 17))
			{
				ParseElementFields(elem, context, false);
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 17))
			{
				string widthText = CodeTranslator.GetAttributeValue(elem, RecordTableEnumerator.b(string.Empty, 17));
				if (widthText != null)
				{
					int width = CodeTranslator.ParseInt(widthText);
					context.Width = CodeTranslator.EmuToPixels(width, aviq);
				}
				string heightText = CodeTranslator.GetAttributeValue(elem, RecordTableEnumerator.b(string.Empty, 17));
				if (heightText != null)
				{
					int height = CodeTranslator.ParseInt(heightText);
					context.Height = CodeTranslator.EmuToPixels(height, aviq);
				}
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 17) && context.Left == 0)
			{
				string leftText = CodeTranslator.GetAttributeValue(elem, RecordTableEnumerator.b(string.Empty, 17));
				if (leftText != null)
				{
					int left = CodeTranslator.ParseInt(leftText);
					context.Left = CodeTranslator.EmuToPixels(left, aviq);
				}
				string topText = CodeTranslator.GetAttributeValue(elem, RecordTableEnumerator.b(string.Empty, 17));
				if (topText != null)
				{
					int top = CodeTranslator.ParseInt(topText);
					context.Top = CodeTranslator.EmuToPixels(top, aviq);
				}
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 17))
			{
				found = true;
			}
		}
		return found;
	}

	/// <summary>
	/// Fills either the From or the To fields, chosen by isFrom, from the text of each child
	/// element: columns and rows are stored as parsed integers, their offsets go through
	/// EmuToPixels, and x and y stay doubles.
	/// </summary>
	private void ParseElementFields(XmlElement element, ShapeContext2 context, bool isFrom)
	{
		XmlNodeList nodes = element.ChildNodes;
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlElement elem = nodes[i] as XmlElement;
			if (elem == null)
			{
				continue;
			}
			string name = elem.LocalName;
			string value = XmlHelper2.GetText(elem);
			if (name == RecordTableEnumerator.b(string.Empty, 12))
			{
				int column = CodeTranslator.ParseInt(value);
				if (isFrom)
					context.FromColumn = column;
				else
					context.ToColumn = column;
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 12))
			{
				int columnOffset = CodeTranslator.EmuToPixels(CodeTranslator.ParseInt(value), aviq);
				if (isFrom)
					context.FromColumnOffset = columnOffset;
				else
					context.ToColumnOffset = columnOffset;
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 12))
			{
				int row = CodeTranslator.ParseInt(value);
				if (isFrom)
					context.FromRow = row;
				else
					context.ToRow = row;
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 12))
			{
				int rowOffset = CodeTranslator.EmuToPixels(CodeTranslator.ParseInt(value), aviq);
				if (isFrom)
					context.FromRowOffset = rowOffset;
				else
					context.ToRowOffset = rowOffset;
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 12))
			{
				double x = CodeTranslator.ParseDouble(value);
				if (isFrom)
					context.FromX = x;
				else
					context.ToX = x;
			}
			else if (name == RecordTableEnumerator.b(string.Empty, 12))
			{
				double y = CodeTranslator.ParseDouble(value);
				if (isFrom)
					context.FromY = y;
				else
					context.ToY = y;
			}
		}
	}

	/// <summary>
	/// Returns the avip list itself, so changes made by the caller are seen by this loader.
	/// </summary>
	internal ArrayList GetPendingItems()
	{
		return avip;
	}

	#endregion
}
