internal partial class WorksheetReader3 : MellaRio.Core.Spreadsheet.XlsObject
{
	/// <summary>
	/// Applies diagonal flags from the current element's attributes; an element with no attributes
	/// leaves xf untouched.
	/// </summary>
	private void ReadBorderAttributes(System.Xml.XmlReader reader, XfRecord xf)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("Unknown resource");
		}
		if (xf == null)
		{
			throw new System.ArgumentNullException("Unknown resource");
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		// Set before any attribute is read, then cleared again below when GetBorderKind still
		// returns 0 after both flags are applied.
		xf.HasDiagonalFlags = true;
		if (reader.MoveToAttribute("Unknown resource", "Unknown resource"))
		{
			xf.DiagonalUp = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("Unknown resource", "Unknown resource"))
		{
			xf.DiagonalDown = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		// Returns the reader from an attribute to the element node, so the caller's next Read or
		// Skip moves on from the element.
		reader.MoveToElement();
		if ((int)xf.GetBorderKind() == 0)
		{
			xf.HasDiagonalFlags = false;
		}
	}
	private void ReadBorderElement(System.Xml.XmlReader reader, XfRecord xf)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("Unknown resource");
		}
		if (xf == null)
		{
			throw new System.ArgumentNullException("Unknown resource");
		}
		// An empty element has no children and no end tag, so reading on would consume the next
		// sibling.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.LocalName == "Unknown resource" && reader.NamespaceURI == "Unknown resource")
			{
				ReadBorderLine(reader, xf);
			}
			// Runs after ReadBorderLine as well; that method leaves the reader on the child
			// element, so Skip moves past it.
			reader.Skip();
		}
		// Clears IncludeBorder even when a line set it, if the combined border kind comes out as
		// 0.
		if ((int)xf.GetBorderKind() == 0)
		{
			xf.IncludeBorder = false;
		}
	}
	private void ReadBorderLine(System.Xml.XmlReader reader, XfRecord xf)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("Unknown resource");
		}
		if (xf == null)
		{
			throw new System.ArgumentNullException("Unknown resource");
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		xf.IncludeBorder = true;
		reader.MoveToAttribute("Unknown resource", "Unknown resource");
		string position = reader.Value;
		string lineStyle = "Unknown resource";
		string weight = "Unknown resource";
		// The name's position in LineStyleNames is cast to BordersLineType, so that array's order
		// must match the enum values.
		int index = System.Array.IndexOf<string>(BorderLineNames.LineStyleNames, position);
		MellaRio.Core.IBorder border = xf.Borders[(MellaRio.BordersLineType)index];
		if (reader.MoveToAttribute("Unknown resource", "Unknown resource"))
		{
			border.Color = ParseColor(reader.Value);
		}
		if (reader.MoveToAttribute("Unknown resource", "Unknown resource"))
		{
			lineStyle = reader.Value;
		}
		if (reader.MoveToAttribute("Unknown resource", "Unknown resource"))
		{
			weight = reader.Value;
		}
		// A missing style or weight attribute keeps its default string, so ParseLineStyle always
		// receives two values.
		border.LineStyle = ParseLineStyle(lineStyle, weight);
		reader.MoveToElement();
	}
}
