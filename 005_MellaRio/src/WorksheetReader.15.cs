internal partial class WorksheetReader
{
	/// <summary>
	/// Clears the context flag with pqp(false), then walks the child elements and sends each one to
	/// a handler chosen by its local name. After the closing tag it fills in defaults for whatever
	/// the children did not set. Non-element nodes, elements from any other namespace and
	/// unrecognised names are skipped, so they leave the context untouched.
	/// </summary>
	internal void ReadWorksheetElement(System.Xml.XmlTextReader reader)
	{
		context.pqp(false);
		bool cellElementMissing = true;
		reader.Read();
		bool contentRead = false;
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// ReferenceEquals matches only when NamespaceURI is the same string instance as
			// attributeKey; an equal string held in a separate instance fails the test and the
			// element is skipped.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, attributeKey))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				contentRead = true;
				// A self-closing element still sets contentRead, so the default at the end of the
				// method is not applied, even though ReadContent never runs.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					ReadContent(reader, context.prd(), true);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string visibilityText = ReadAttributeText(reader);
				// abfq receives true for any text other than the compared value, including null
				// when ReadAttributeText returns nothing.
				context.prd().abfq(visibilityText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				ReadSheetData(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				ReadColumnElement(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				ParseNode(reader, context.psf().mut());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				ParseNode(reader, context.psk().mut());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				ParseNode(reader, context.psm().mut());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
			{
				cellElementMissing = false;
				ReadCellElement(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string flagText = ReadAttributeText(reader);
				// A null text here leaves the flag on; only text parsed by akpi can turn it off.
				if (flagText == null)
				{
					context.pqp(true);
				}
				else
				{
					context.pqp(ValueConverter.akpi(flagText));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				string valueText = ReadAttributeText(reader);
				if (valueText != null)
				{
					context.ppz(ValueConverter.akpk(valueText));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag, so the caller continues after this element.
		reader.ReadEndElement();
		if (cellElementMissing)
		{
			context.prw(false);
		}
		// hasPendingValue is set by ReadColumnElement when it passes a parsed integer to prw. For
		// chart and dialog sheets without such a value, prw gets 0.
		if (!hasPendingValue && (context.pra() == CellKind.ChartSheet || context.pra() == CellKind.DialogSheet))
		{
			context.prw(0);
		}
		if (!contentRead)
		{
			context.prd().abfq(true);
		}
	}

	/// <summary>
	/// Unlike ReadWorksheetElement, this method does not check the namespace of child elements. In
	/// most branches a null attribute text leaves the matching context setting unchanged. fitRead
	/// records whether ppz received an aknh value, and only then is pss(false) called after the
	/// closing tag.
	/// </summary>
	private void ReadColumnElement(System.Xml.XmlTextReader reader)
	{
		bool fitRead = false;
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = ReadAttributeText(reader);
				if (text != null)
				{
					context.pqf(ValueConverter.ParseInteger(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = ReadAttributeText(reader);
				if (text != null)
				{
					context.ppz(ValueConverter.aknh(text));
					fitRead = true;
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = ReadAttributeText(reader);
				if (text != null)
				{
					context.prw(ValueConverter.ParseInteger(text));
					// ReadWorksheetElement reads this field after its loop to decide whether
					// prw(0) is applied.
					hasPendingValue = true;
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = ReadAttributeText(reader);
				if (text != null)
				{
					context.pqi(ValueConverter.ParseInteger(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = ReadAttributeText(reader);
				// Null text compares unequal, so a missing attribute gives ppw(true).
				context.ppw(text != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = ReadAttributeText(reader);
				if (text != null)
				{
					context.pqk(ValueConverter.aknh(text));
				}
				// ppw(false) runs even when the text is null, so if this element comes after the
				// one handled at 149, it overrides that result; the order of the children decides
				// the final value.
				context.ppw(false);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		if (fitRead)
		{
			context.pss(false);
		}
	}

	/// <summary>
	/// Fetches one Canvas2 from context.prp() before the loop and passes it to every child handler,
	/// so all children update the same object. Child namespaces are not checked here either.
	/// </summary>
	private void ReadCellElement(System.Xml.XmlTextReader reader)
	{
		Canvas2 format = context.prp();
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && !reader.IsEmptyElement)
			{
				CellValueHolder holder = ReadCellStyle(reader);
				// ReadCellStyle may return null, and in that case nothing is applied to the
				// format.
				if (holder != null)
				{
					holder.aese(context, format);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				string text = ReadAttributeText(reader);
				if (text != null)
				{
					format.yqg(ValueConverter.akmu(text));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && !reader.IsEmptyElement)
			{
				ReadCellFormat(reader, format);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && !reader.IsEmptyElement)
			{
				ReadSection(reader, format.pnf());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && !reader.IsEmptyElement)
			{
				CellData data = ReadDefaultFormat(reader);
				// amtd runs only when amsw is set, and before amsw is converted against
				// styleTable.
				if (data.amsw != null)
				{
					data.amtd(context, false);
					format.__n4a44dc15364204a80fe80e90(ValueConverter.aklo(data.amsw, styleTable));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				string text = ReadAttributeText(reader);
				// yqf receives true only on an exact match, so a missing attribute gives false,
				// the reverse of the default at 149.
				format.yqf(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
