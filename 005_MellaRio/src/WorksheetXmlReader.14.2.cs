internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Reads four numeric attributes of the current element. Each is parsed as a double and cut
	/// toward zero by the int cast, so "12.9" gives 12 and "-3.7" gives -3. A missing attribute, or
	/// one that does not parse, leaves the matching crop offset as it was. Unlike the other
	/// readers, this method always finishes past the element.
	/// </summary>
	private void ReadBitmapCrop(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㔑ⴓ葕翗暙㬛੝✟㸡蜣䤥湧畩坫䔭累渱", 7));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㔑ⴓ葕翗暙㬛੝✟㸡蜣䤥湧畩坫䔭累渱", 7));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㨓ॕ䨗筙䐛簝裟", 7))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㔑ⴓ葕翗暙㬛੝✟㸡蜣䤥湧畩坫䔭累渱", 7));
		}
		string text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㨓ॕ䨗筙䐛簝裟", 7));
		// num is reused across all four parses. TryParse overwrites it even when it fails, but the
		// offsets are only assigned on success, so a value from an earlier attribute is never
		// stored by mistake.
		double num = 0.0;
		if (double.TryParse(text, out num))
		{
			shape.CropLeftOffset = (int)num;
		}
		text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("笓ध喗䖙", 7));
		if (double.TryParse(text, out num))
		{
			shape.CropBottomOffset = (int)num;
		}
		text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("笓ध喗䖙", 7));
		if (double.TryParse(text, out num))
		{
			shape.CropRightOffset = (int)num;
		}
		text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("笓ध喗䖙", 7));
		if (double.TryParse(text, out num))
		{
			shape.CropTopOffset = (int)num;
		}
		// Skip moves past the element and any children it has, so the caller resumes at the next
		// sibling.
		reader.Skip();
	}

	/// <summary>
	/// Walks the element's children and passes each matching child to ReadShapeColors with false,
	/// so the color lands in ColorTo; every other child is skipped whole. For an empty element it
	/// returns without moving, so the caller must advance past it.
	/// </summary>
	private void ReadBitmapPicture(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("烋ᜍ爏劑渓ࠕ栗", 11));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("昋ढ़䜏儑こ愕老", 11));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("烋ᜍ爏劑渓ࠕ栗", 11))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("烋ᜍ爏劑渓ࠕ栗", 11));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// The loop stops on the parent's end tag and leaves it as the current node; this method
		// does not consume it.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("áఋ䜍縏买䀓䘕䨗", 11))
			{
				// IsEmptyElement is captured before the call because ReadShapeColors moves the
				// reader. For an empty child that call returns without advancing, so the extra
				// Read here is what stops the loop from seeing the same node forever.
				bool isEmpty = reader.IsEmptyElement;
				ReadShapeColors(reader, shape, false);
				if (isEmpty)
				{
					reader.Read();
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// After stepping inside the element, each matching child goes to ReadShapeColors with true, so
	/// it sets ColorFrom. Other nodes are stepped over one Read at a time rather than skipped, so
	/// their nested nodes are visited one by one. The loop ends at the first end tag it reaches.
	/// </summary>
	private void ReadBitmapChildren(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("猃਩㨋䔍渏簑", 6));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("猃਩㨋䔍渏簑", 6));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("猃਩㨋䔍渏簑", 6))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("猃਩㨋䔍渏簑", 6));
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("猃਩㨋䔍渏簑", 6))
			{
				ReadShapeColors(reader, shape, true);
			}
			// This Read also runs after ReadShapeColors has handled a child, moving one node
			// further on.
			reader.Read();
		}
	}

	/// <summary>
	/// Builds a color from one attribute by prefixing its value and passing it to
	/// ColorTranslator.FromHtml, then stores it in ColorFrom or ColorTo according to isFromColor.
	/// Without the attribute the stored value is default(Color). For a non-empty element, nested
	/// matching elements carry an integer alpha that is applied to ColorTo.
	/// </summary>
	private void ReadShapeColors(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape, bool isFromColor)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16));
		}
		System.Drawing.Color color = default(System.Drawing.Color);
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16)))
		{
			// FromHtml throws on text it cannot read as a color, which ends the whole read with an
			// exception.
			color = System.Drawing.ColorTranslator.FromHtml(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16) + reader.Value);
		}
		if (isFromColor)
		{
			shape.ColorFrom = color;
		}
		else
		{
			shape.ColorTo = color;
		}
		// MoveToElement returns from the attribute to its element, so IsEmptyElement and NodeType
		// below describe the element and not the attribute.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16) && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怃Ṅ愇怉㠋魍䠏", 16)))
			{
				// FromArgb keeps the RGB of ColorTo and replaces only its alpha. For example,
				// (255,10,20,30) with a value of 128 becomes (128,10,20,30). int.Parse throws on a
				// value that is not an integer, and FromArgb throws for an alpha outside 0 to 255.
				// ColorTo is updated even when isFromColor is true.
				shape.ColorTo = System.Drawing.Color.FromArgb(int.Parse(reader.Value), shape.ColorTo);
			}
			reader.Read();
		}
		// Consumes the end tag so the caller sees the next node.
		reader.Read();
	}

	/// <summary>
	/// Checks every argument except values, which is passed on unchecked. It then steps inside the
	/// element and sends each child element by its local name to ReadShapeBody, SkipShapeElement or
	/// ReadShapeHyperlink. Nodes that are not elements are skipped, and an element with any other
	/// name throws XmlException.
	/// </summary>
	private void ReadShape(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string partPath, ChartSeriesCollection charts, System.Collections.Generic.List<string> names, System.Collections.Generic.Dictionary<string, object> values)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		if (relations == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		if (partPath == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		if (charts == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		if (names == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				// Each branch must leave the reader past the child it handled; otherwise the loop
				// would meet the same node again.
				string localName = reader.LocalName;
				if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7))
				{
					ReadShapeBody(reader, shape, relations, partPath, charts, names, values);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7))
				{
					SkipShapeElement(reader, shape);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7))
				{
					ReadShapeHyperlink(reader, shape, relations, partPath, charts, names, values);
				}
				else
				{
					throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("٠٢٤٦٨٪", 7));
				}
			}
		}
		// Consumes the shape's end tag.
		reader.Read();
	}

	/// <summary>
	/// Checks the element's name, then skips its whole subtree. The shape is only checked for null
	/// and is not changed.
	/// </summary>
	private static void SkipShapeElement(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㤃䈅漇㤉䨋守瀏資樓挗丙", 1));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㤃䈅漇㤉䨋守瀏資樓挗丙", 1));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㤃䈅漇㤉䨋守瀏資樓挗丙", 1))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㤃䈅漇㤉䨋守瀏資樓挗丙", 1));
		}
		reader.Skip();
	}

	internal static void ReadShapeBody(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string partPath, ChartSeriesCollection charts, System.Collections.Generic.List<string> names, System.Collections.Generic.Dictionary<string, object> values)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		if (shape == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		// Visible is set first so that a shape without the hidden attribute stays visible. When
		// the attribute is present, its boolean value is inverted, so "true" or "1" hides the
		// shape.
		shape.Visible = true;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			// XmlConvert.ToInt32 throws on text that is not a valid integer, so a bad id stops the
			// read.
			shape.ShapeId = System.Xml.XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			shape.Name = reader.Value;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			shape.AlternativeText = reader.Value;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			shape.Visible = !System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		reader.MoveToElement();
		// When relations is null, or the element has no content, Skip moves past the whole element
		// in one step. Child elements are therefore only read when relations is supplied.
		if (relations == null || reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string localName = reader.LocalName;
				if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
				{
					ReadShapeHyperlink(reader, shape, relations, partPath, charts, names, values);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
				{
					SkipShapeElement(reader, shape);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
				{
					// ReadOuterXml returns the child's full markup and moves past it, so the loop
					// goes on with the next sibling. The markup is stored under a fixed key.
					string xml = reader.ReadOuterXml();
					shape.eay.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), xml);
				}
				else
				{
					throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
				}
			}
		}
		// Consumes the end tag of the element.
		reader.Read();
	}
}
