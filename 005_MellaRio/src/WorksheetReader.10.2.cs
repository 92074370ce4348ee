/*
 * Reads the XML for a chart text area and its nested text, style, fill and color elements with a
 * forward-only XmlTextReader. Each reader method consumes one element: it steps past the start
 * tag, walks the children, skips non-element nodes and names it does not handle, and then consumes
 * the end tag so the caller resumes at the next sibling. ReadChartPart sends children to
 * ReadStyleEntry, ReadFillStyle, ReadColorDefinition and ReadShapeInfo, and then applies the
 * gathered records to the ChartTextArea. When neither a style nor a fill was read, it falls back
 * to defaults taken from context2.
 */
using System.Drawing;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	#region methods
	/// <summary>
	/// Expects the reader on the start tag of a non-empty element. Inside each non-empty matching
	/// child, the text of every matching grandchild is stored in A_1: through Text when A_1 already
	/// has a value, otherwise through SetValue. If several grandchildren match, the last one read
	/// wins.
	/// </summary>
	void ReadShapeInfo(XmlTextReader A_0, CellRecord4 A_1)
	{
		string text = null;
		A_0.Read();
		while (true)
		{
			// The parent's end tag ends the loop, and ReadEndElement leaves the reader after it.
			if (A_0.NodeType == XmlNodeType.EndElement)
			{
				A_0.ReadEndElement();
				break;
			}
			A_0.MoveToContent();
			// Empty elements have no children to descend into, so they are skipped whole.
			if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName != RecordTableEnumerator.b("", 4))
			{
				A_0.Skip();
				continue;
			}
			A_0.Read();
			while (true)
			{
				if (A_0.NodeType == XmlNodeType.EndElement)
				{
					A_0.ReadEndElement();
					break;
				}
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
				{
					A_0.Skip();
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 4))
				{
					// ReadElementString moves past the element, so this branch needs no Skip.
					text = A_0.ReadElementString();
					if (A_1.GetValue() != null)
					{
						A_1.Text = text;
					}
					else
					{
						A_1.SetValue(text);
					}
				}
				else
				{
					A_0.Skip();
				}
			}
		}
	}

	/// <summary>
	/// A_2 chooses which set of defaults applies at the end. flag records that a style element was
	/// seen, even when ReadStyleEntry returned null for it.
	/// </summary>
	private void ReadChartPart(XmlTextReader A_0, ChartTextArea A_1, bool A_2)
	{
		A_1.SetAutoFit(false);
		CellRecord3 styleRecord = null;
		CellRecord3 fillRecord = null;
		bool flag = false;
		A_0.Read();
		while (true)
		{
			if (A_0.NodeType == XmlNodeType.EndElement)
			{
				A_0.ReadEndElement();
				break;
			}
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				// Only an exact match locks the area; any other value, or a missing attribute,
				// unlocks it.
				string value = ReadValueAttribute(A_0);
				if (value == RecordTableEnumerator.b("", 1))
				{
					A_1.SetLocked(true);
				}
				else
				{
					A_1.SetLocked(false);
				}
			}
			else if (A_0.IsEmptyElement)
			{
				// The lock check above reads only an attribute, so it runs even for empty
				// elements, while the branches below need child content.
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				styleRecord = ReadStyleEntry(A_0);
				flag = true;
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				fillRecord = ReadFillStyle(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				ChildRecord childRecord = ReadColorDefinition(A_0);
				if (childRecord != null)
				{
					childRecord.ApplyTo(context2, A_1);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				this.ReadShapeInfo(A_0, A_1.GetTextBody());
			}
			else
			{
				A_0.Skip();
			}
		}
		// The fill is applied first, and its Format is then passed to the style record.
		if (fillRecord != null)
		{
			fillRecord.ApplyTo(A_1, workbookContext, A_2);
		}
		if (!flag)
		{
			A_1.SetIsDefault(true);
		}
		else
		{
			if (styleRecord != null)
			{
				CellFormatRecord format;
				if (fillRecord == null)
				{
					format = null;
				}
				else
				{
					format = fillRecord.Format;
				}
				styleRecord.ApplyTo(format, A_1, workbookContext, A_2);
			}
			// A styled area with neither runs nor text gets an empty string instead of null.
			if (A_1.GetRuns() == null && A_1.GetText() == null)
			{
				A_1.SetText("");
			}
		}
		// The defaults below apply only when neither a fill nor a style record was read.
		if (fillRecord != null || styleRecord != null)
		{
			return;
		}
		int num;
		// With A_2 false, the only default is white text for chart styles 41 to 48.
		if (!A_2)
		{
			num = context2.GetChartStyle();
			switch (num)
			{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				A_1.Data().SetColor(System.Drawing.Color.White);
				break;
			}
			return;
		}
		A_1.SetIsDefault(true);
		// Bold is forced when the default font does not set bold.
		if (!context2.GetDefaultStyle().GetFont().IsSet(RecordFlag.Bold))
		{
			A_1.Data().SetBold(true);
		}
		if (context2.GetDefaultStyle().GetFont().IsSet(RecordFlag.Size))
		{
			// Scales the default size by 1.2; for example, 10 becomes 12.
			A_1.Data().SetSize(context2.GetDefaultStyle().GetFont().GetSize() * 1.2);
			return;
		}
		// With no default size, the size becomes 18, and styles 41 to 48 also get white text.
		num = context2.GetChartStyle();
		switch (num)
		{
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
			A_1.Data().SetSize(18.0);
			A_1.Data().SetColor(System.Drawing.Color.White);
			return;
		}
		A_1.Data().SetSize(18.0);
	}

	/// <summary>
	/// Reads the attribute and then skips the whole element, so any content is discarded; the
	/// result is null when the attribute is absent.
	/// </summary>
	private static string ReadValueAttribute(XmlTextReader A_0)
	{
		string attribute = A_0.GetAttribute(RecordTableEnumerator.b("", 13));
		A_0.Skip();
		return attribute;
	}

	void ReadShapeFormat(XmlTextReader A_0, LegendStyle A_1)
	{
		new ColorParser(A_1, context, context2, mappings).Parse(A_0, A_1.Fill);
	}

	/// <summary>
	/// Returns null for an empty element or when no non-empty matching child exists; when several
	/// children match, the last one wins.
	/// </summary>
	ChildRecord ReadColorDefinition(XmlTextReader A_0)
	{
		ChildRecord childRecord = null;
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return null;
		}
		childRecord = null;
		A_0.Read();
		while (true)
		{
			if (A_0.NodeType == XmlNodeType.EndElement)
			{
				A_0.ReadEndElement();
				break;
			}
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 11) && !A_0.IsEmptyElement)
			{
				childRecord = ReadColorValues(A_0);
			}
			else
			{
				A_0.Skip();
			}
		}
		return childRecord;
	}

	CellRecord3 ReadFillStyle(XmlTextReader A_0)
	{
		return ReadGradientStyle(A_0);
	}

	/// <summary>
	/// Each child whose name passes a check stores its attribute in the matching value field. A
	/// repeated name overwrites the earlier value, and unmatched children are skipped.
	/// </summary>
	ChildRecord ReadColorValues(XmlTextReader A_0)
	{
		ChildRecord childRecord = new ChildRecord();
		A_0.Read();
		while (true)
		{
			if (A_0.NodeType == XmlNodeType.EndElement)
			{
				A_0.ReadEndElement();
				break;
			}
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 13))
			{
				childRecord.Value9 = ReadValueAttribute(A_0);
			}
			else
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value1 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value2 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value3 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value4 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value5 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value6 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value7 = ReadValueAttribute(A_0);
					continue;
				}
				if (A_0.LocalName == RecordTableEnumerator.b("", 13))
				{
					childRecord.Value8 = ReadValueAttribute(A_0);
					continue;
				}
				A_0.Skip();
			}
		}
		return childRecord;
	}

	/// <summary>
	/// Returns null when no child yields a record, and a later matching child replaces an earlier
	/// result.
	/// </summary>
	CellRecord3 ReadStyleEntry(XmlTextReader A_0)
	{
		CellRecord3 styleRecord = null;
		A_0.Read();
		while (true)
		{
			if (A_0.NodeType == XmlNodeType.EndElement)
			{
				A_0.ReadEndElement();
				break;
			}
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 4))
			{
				styleRecord = ReadGradientStyle(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 4)
				|| A_0.LocalName == RecordTableEnumerator.b("", 4)
				|| A_0.LocalName == RecordTableEnumerator.b("", 4))
			{
				string[] colorRGB = ReadColorPair(A_0);
				// When both colors are null, no record is created and any earlier styleRecord is
				// kept.
				if (colorRGB[0] != null || null != colorRGB[1])
				{
					styleRecord = new CellRecord3();
					styleRecord.SetColor(colorRGB[0], colorRGB[1]);
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		return styleRecord;
	}

	/// <summary>
	/// Always returns a record, even for an element with no children.
	/// </summary>
	static CellRecord3 ReadGradientStyle(XmlTextReader A_0)
	{
		CellRecord3 styleRecord = new CellRecord3();
		A_0.Read();
		bool flag = true;
		while (true)
		{
			if (A_0.NodeType == XmlNodeType.EndElement)
			{
				A_0.ReadEndElement();
				break;
			}
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 19))
			{
				string attribute = A_0.GetAttribute(RecordTableEnumerator.b("", 19));
				string attribute2 = A_0.GetAttribute(RecordTableEnumerator.b("", 19));
				string attribute3 = A_0.GetAttribute(RecordTableEnumerator.b("", 19));
				if (attribute != null)
				{
					// Integer division by -60000 flips the sign and truncates toward zero: 5400000
					// becomes -90, and 30000 becomes 0.
					styleRecord.Rotation = ValueConverter2.ToInt32(attribute) / -60000;
				}
				if (attribute2 != null)
				{
					styleRecord.SetAnchor(ValueConverter2.ParseAnchor(attribute2));
				}
				// Checked after the rotation attribute, so a match overrides the computed rotation
				// with 255.
				if (attribute3 != null && attribute3 == RecordTableEnumerator.b("", 19))
				{
					styleRecord.Rotation = 255;
				}
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", 19))
			{
				// flag is true only for the first such child, so only that call to ReadRecords
				// gets true.
				ReadRecords(A_0, styleRecord, flag);
				if (flag)
				{
					flag = false;
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		return styleRecord;
	}
	#endregion
}
