internal partial class SheetXmlParser
{
	#region Private Methods
	/// <summary>
	/// Fills a cell from the current element: each non-empty child whose name matches the b(…, 15)
	/// string is opened, and every non-empty grandchild with that same name is read as text. While
	/// the cell has no value the text becomes its value; once it has one, the text goes to
	/// formulaText, so later text replaces earlier formulaText.
	/// </summary>
	private void ReadCaption(System.Xml.XmlTextReader reader, RangeCell cell)
	{
		string text;

		// Expects the reader on a non-empty start element; Read steps onto its first child, and
		// the loop ends at the parent's end tag.
		reader.Read();

		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if((reader.NodeType != System.Xml.XmlNodeType.Element) || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}

			if(reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
			{
				reader.Skip();
				continue;
			}

			reader.Read();

			while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();

				if((reader.NodeType == System.Xml.XmlNodeType.Element) && !reader.IsEmptyElement && (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
				{
					text = reader.ReadElementString();

					if(cell.GetValue() != null)
					{
						cell.formulaText = text;
					}
					else
					{
						cell.SetValue(text);
					}
				}
				else
				{
					reader.Skip();
				}
			}

			// Consumes the matched child's end tag so the outer loop resumes on the next sibling.
			reader.ReadEndElement();
		}

		reader.ReadEndElement();
	}

	/// <summary>
	/// Hides the text box, then collects a line-format builder from an "rgb" child and a
	/// shape-format builder from a "theme" child. Both are applied only after the end tag is
	/// consumed. When neither builder exists, fallback settings come from context2: for a non-first
	/// box, styles 41 to 48 pass White to xpu. For the first box it turns on auto-size, calls
	/// xpx(true) unless rpi has the Bold flag, and passes 1.2 times xqk when the FontSize flag is
	/// set (10 gives 12), otherwise 18.
	/// </summary>
	private void ReadFormat(System.Xml.XmlTextReader reader, ShapeTextBox textBox, bool isFirst)
	{
		textBox.SetIsVisible(false);
		RichTextBuilder lineFormat = null;
		RichTextBuilder shapeFormat = null;
		// Records that an "rgb" child appeared even when ReadLineFormat returned null; this
		// separates auto-size from forcing non-null text below.
		bool hasLineFormat = false;
		AnchorInfo anchor;
		string value;

		reader.Read();

		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if(reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				value = ReadStringValue(reader);

				if(value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					textBox.SetIsModified(true);
				}
				else
				{
					textBox.SetIsModified(false);
				}
			}
			else if(reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if(reader.LocalName == "rgb")
			{
				lineFormat = ReadLineFormat(reader);
				hasLineFormat = true;
			}
			else if(reader.LocalName == "theme")
			{
				shapeFormat = ReadShapeFormatOrDefault(reader);
			}
			else if(reader.LocalName == "diagonalDown")
			{
				anchor = ReadOptionalFont(reader);

				if(anchor != null)
				{
					anchor.ahjc(context2, textBox);
				}
			}
			else if(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				ReadShapes(reader, textBox.rli());
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();

		if(shapeFormat != null)
		{
			// Shape-format runs are written before line-format runs, and the line format takes its
			// font from the shape format when one exists.
			shapeFormat.WriteFormattedRuns(textBox, asdo, isFirst);
		}

		if(!hasLineFormat)
		{
			textBox.SetIsAutoSize(true);
		}
		else
		{
			if(lineFormat != null)
			{
				lineFormat.WriteRuns(shapeFormat == null ? null : shapeFormat.currentFont, textBox, asdo, isFirst);
			}

			// With a line format present, the box is given empty text when it has neither cells
			// nor built text.
			if((textBox.GetCells() == null) && (textBox.BuildText() == null))
			{
				textBox.SetText("");
			}
		}

		// Any builder, even an empty one, suppresses every fallback setting below.
		if((shapeFormat != null) || (lineFormat != null))
		{
			return;
		}

		if(!isFirst)
		{
			switch(context2.roa())
			{
				case 41:
				case 42:
				case 43:
				case 44:
				case 45:
				case 46:
				case 47:
				case 48:
					textBox.__n2c624232cdd221771294dfbb().xpu(System.Drawing.Color.White);
					break;
			}

			return;
		}

		textBox.SetIsAutoSize(true);

		if(!context2.rpi().__n2c624232cdd221771294dfbb().xpr(RecordFlag.Bold))
		{
			textBox.__n2c624232cdd221771294dfbb().xpx(true);
		}

		if(context2.rpi().__n2c624232cdd221771294dfbb().xpr(RecordFlag.FontSize))
		{
			textBox.__n2c624232cdd221771294dfbb().xpu(context2.rpi().__n2c624232cdd221771294dfbb().xqk()*1.2);
			return;
		}

		int styleIndex = context2.roa();

		if((styleIndex == -1) || (styleIndex == 2))
		{
			textBox.__n2c624232cdd221771294dfbb().xpu(18d);
			return;
		}

		switch(styleIndex)
		{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				textBox.__n2c624232cdd221771294dfbb().xpu(18d);
				textBox.__n2c624232cdd221771294dfbb().xpu(System.Drawing.Color.White);
				return;
		}

		textBox.__n2c624232cdd221771294dfbb().xpu(18d);
	}

	/// <summary>
	/// Prefers the "val" attribute and skips the element; otherwise returns the element's text via
	/// ReadElementString, which throws if the element has child elements. In both cases the reader
	/// ends past the element.
	/// </summary>
	private static string ReadStringValue(System.Xml.XmlTextReader reader)
	{
		string value;

		value = reader.GetAttribute("val");

		if(value == null)
		{
			value = reader.ReadElementString();
		}
		else
		{
			reader.Skip();
		}

		return value;
	}

	/// <summary>
	/// Delegates the element to a StyleSheetReader2 that shares this parser's context, context2 and
	/// asds, passing the group's flg.
	/// </summary>
	private void ReadBody(System.Xml.XmlTextReader reader, ChartGroup2 group)
	{
		StyleSheetReader2 styleReader = new StyleSheetReader2(group, context, context2, asds);
		styleReader.bbmv(reader, group.flg);
	}

	/// <summary>
	/// Returns null for an empty element or when no non-empty "border" child exists; with several
	/// "border" children the last one wins.
	/// </summary>
	private AnchorInfo ReadOptionalFont(System.Xml.XmlTextReader reader)
	{
		AnchorInfo result = null;

		if(reader.IsEmptyElement)
		{
			reader.Skip();
			return null;
		}

		result = null;
		reader.Read();

		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if((reader.NodeType == System.Xml.XmlNodeType.Element) && (reader.LocalName == "border") && !reader.IsEmptyElement)
			{
				result = ReadFontProperties(reader);
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();

		return result;
	}

	private RichTextBuilder ReadShapeFormatOrDefault(System.Xml.XmlTextReader reader)
	{
		return ReadShapeFormat(reader);
	}

	/// <summary>
	/// Maps nine child element names onto AnchorInfo fields through ReadStringValue. Fields whose
	/// element is absent keep whatever AnchorInfo's constructor gives them, and a repeated element
	/// overwrites the earlier value.
	/// </summary>
	private AnchorInfo ReadFontProperties(System.Xml.XmlTextReader reader)
	{
		AnchorInfo result;

		result = new AnchorInfo();
		reader.Read();

		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if(reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if(reader.LocalName == "left")
			{
				result.ahit = ReadStringValue(reader);
			}
			else if(reader.LocalName == "start")
			{
				result.ahiu = ReadStringValue(reader);
			}
			else if(reader.LocalName == "vertical")
			{
				result.ahiv = ReadStringValue(reader);
			}
			else if(reader.LocalName == "bottom")
			{
				result.ahiw = ReadStringValue(reader);
			}
			else if(reader.LocalName == "end")
			{
				result.ahix = ReadStringValue(reader);
			}
			else if(reader.LocalName == "top")
			{
				result.ahiy = ReadStringValue(reader);
			}
			else if(reader.LocalName == "right")
			{
				result.ahiz = ReadStringValue(reader);
			}
			else if(reader.LocalName == "horizontal")
			{
				result.ahja = ReadStringValue(reader);
			}
			else if(reader.LocalName == "diagonal")
			{
				result.ahjb = ReadStringValue(reader);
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
	/// Builds the line format from the last recognised child: a b(…, 10) child yields a full
	/// shape-format builder. A "tint", "theme" or "rgb" child yields a templated builder only when
	/// one of the first two parts is non-null, so a later child with two null parts leaves the
	/// earlier builder in place.
	/// </summary>
	private RichTextBuilder ReadLineFormat(System.Xml.XmlTextReader reader)
	{
		RichTextBuilder builder = null;
		string[] parts = null;

		reader.Read();

		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if((reader.NodeType != System.Xml.XmlNodeType.Element) || reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				builder = ReadShapeFormat(reader);
			}
			else if(reader.LocalName == "tint" || reader.LocalName == "theme" || reader.LocalName == "rgb")
			{
				parts = ReadArrayFormulaParts(reader);

				if(parts[0] != null || parts[1] != null)
				{
					builder = new RichTextBuilder();
					builder.SetTemplatedText(parts[0], parts[1]);
				}
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();

		return builder;
	}

	/// <summary>
	/// Always returns a builder, even for an element with no recognised children. A "color" child
	/// is read only through its attributes: rgb is parsed by anhs and divided by -60000 into apps,
	/// so 5400000 gives -90. Indexed is parsed by anhy and passed to apqf.
	/// </summary>
	private static RichTextBuilder ReadShapeFormat(System.Xml.XmlTextReader reader)
	{
		RichTextBuilder builder;

		builder = new RichTextBuilder();
		reader.Read();

		bool isFirst = true;
		string rgbValue = null;
		string indexedValue = null;
		string themeValue = null;

		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if(reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if(reader.LocalName == "color")
			{
				rgbValue = reader.GetAttribute("rgb");
				indexedValue = reader.GetAttribute("indexed");
				themeValue = reader.GetAttribute("theme");

				if(rgbValue != null)
				{
					builder.apps = ValueFormatter.anhs(rgbValue) / -60000;
				}

				if(indexedValue != null)
				{
					builder.apqf(ValueFormatter.anhy(indexedValue));
				}

				if(themeValue != null)
				{
					if(themeValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
					{
						builder.apps = 255;
					}

					if(themeValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
					{
						builder.apps = 90;
					}
				}

				// Skip moves past the whole color element, including any children, since only its
				// attributes are used.
				reader.Skip();
			}
			else if(reader.LocalName == "tint")
			{
				// Only the first "tint" element is read with isFirst true; every later one gets
				// false.
				ReadCellElements(reader, builder, isFirst);

				if(isFirst)
				{
					isFirst = false;
				}
			}
			else
			{
				reader.Skip();
			}
		}

		reader.ReadEndElement();

		return builder;
	}
	#endregion
}
