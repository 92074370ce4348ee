/*
 * Builds a CellRecord3 from one XML element by walking its child elements in document order and
 * handing each one, matched by local name, to a reader that fills part of the record. Some
 * children are handled inline: flags and texts set by a differing-text test, nested elements read
 * by recursion, and raw XML kept and re-parsed on its own reader. ApplyProperties turns a pair of
 * strings into a value plus a bracketed comma list. After the closing tag, ReadElement registers
 * the record in asek.GetTable() and appends it to aseo. ReadSection walks one wrapper element and
 * passes its matching children to ReadSheetElements.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
	/// <summary>
	/// The reader must sit on the record's start element, and the element must not be self-closing:
	/// with no EndElement node, the loop below would run on into the following siblings. The
	/// recursive call further down checks IsEmptyElement first for this reason.
	/// </summary>
	private CellRecord3 ReadElement(XmlTextReader reader, CellData data)
	{
		CellRecord3 record = new CellRecord3(asej, asek.GetTable(), 0);
		record.SetData(data);

		// Linked records are attached only when the child-records element comes before the value
		// element, because this flag is read at the moment the value is set.
		bool hasChildRecords = false;
		string stateCode = null;

		reader.Read();

		// Raw XML is kept only if the element that sets this flag comes earlier in the document
		// than the raw element itself.
		bool keepRawXml = false;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					stateCode = ReadValueOrElement(reader);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					ReadValueOrElement(reader);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					ReadValueElement(reader, record);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					string value = ReadValueOrElement(reader);
					if (value != null)
					{
						record.SetValue(CodeTranslator.Translate(value));

						if (!ases && hasChildRecords)
						{
							// Each linked record is cast to CellRecord7, so an item of any other
							// type throws InvalidCastException out of ReadElement. The finally
							// block disposes the enumerator just as a foreach would.
							IEnumerator enumerator = record.GetLinkedRecords().CreateEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									CellRecord7 linked = (CellRecord7)enumerator.Current;
									linked.AttachTo(record.GetTarget());
								}
							}
							finally
							{
								IDisposable disposable = enumerator as IDisposable;
								if (disposable != null)
									disposable.Dispose();
							}
						}
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					ReadSheetNode(reader, record.GetSecondaryValue());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					if (keepRawXml || record.HasRawXml())
					{
						// ReadOuterXml consumes the whole element and advances the main reader
						// past it, so no Skip is needed here. The copy is then parsed on a
						// separate reader, which leaves the main reader's position untouched.
						record.Raw.Xml = reader.ReadOuterXml();

						XmlTextReader rawReader = XmlHelper.CreateReaderFromStringReader(new StringReader(record.Raw.Xml));
						rawReader.Read();
						rawReader.MoveToContent();

						if (rawReader.NodeType == XmlNodeType.Element && rawReader.LocalName == RecordTableEnumerator.b("", 0))
							ReadSection(rawReader, record);

						rawReader.Close();
					}
					else
						reader.Skip();
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					string text = ReadValueOrElement(reader);
					if (text != null)
						keepRawXml = text != RecordTableEnumerator.b("", 0);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					record.SetChild(ReadElement(reader, record.GetChildData()));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					ReadChildRecords(reader, record);
					hasChildRecords = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					ReadAnchorProperties(reader, record.GetAnchor(), record);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					ReadFormatting(reader, record);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					ReadConditionalRules(reader, record);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					string[] values = ReadStringArray(reader);
					ApplyProperties(record, values, false, true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					string[] values = ReadStringArray(reader);
					ApplyProperties(record, values, false, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					string[] values = ReadStringArray(reader);
					ApplyProperties(record, values, false, true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					string[] values = ReadStringArray(reader);
					ApplyProperties(record, values, false, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
				{
					string[] values = ReadStringArray(reader);
					ApplyProperties(record, values, true, false);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					string text = ReadValueOrElement(reader);
					if (text != null)
						record.SetEnabled(text != RecordTableEnumerator.b("", 0));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					string text = ReadValueOrElement(reader);
					if (text != null)
						record.SetFlag(text != RecordTableEnumerator.b("", 0));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					string text = ReadValueOrElement(reader);
					if (text != null)
						record.SetFlag(CodeTranslator.ToBoolean(text));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 0))
				{
					ReadFormatBlock(reader, record);
				}
				else
					reader.Skip();
			}
			else
				reader.Skip();
		}

		// Consumes the record's closing tag, so the caller's reader continues at the next sibling.
		reader.ReadEndElement();

		// Uses the last value keepRawXml held in the loop, so a flag element that appears after
		// the raw element still sets the state here.
		record.GetState().SetActive(keepRawXml);

		if (stateCode != null)
			record.SetState(CodeTranslator.Translate(stateCode));

		asek.GetTable().Register(record);
		aseo.Add(record);

		return record;
	}

	/// <summary>
	/// The values array needs at least two entries; a shorter one throws inside the try block, and
	/// the fallback swallows the second failure. isPrimary wins over isSecondary when both are
	/// true.
	/// </summary>
	private void ApplyProperties(CellRecord3 record, string[] values, bool isPrimary, bool isSecondary)
	{
		if (isPrimary)
		{
			try
			{
				if (values[0] != null)
					record.SetValue(values[0]);

				// The second value is a delimited list. For "[a,b]", Substring(1, 3) gives "a,b",
				// which splits into "a" and "b". Items are not trimmed, and "[]" (length 2) is
				// skipped.
				if (values[1] != null && values[1].Length > 2)
				{
					string str = values[1].Substring(1, values[1].Length - 2);

					ArrayList items = new ArrayList();
					items.AddRange(str.Split(','));

					record.GetValueItems().SetItems(items);
				}
			}
			catch
			{
				// Any failure in the parse falls back to storing the raw second string as the
				// value, and errors from that are ignored.
				try
				{
					if (values[1] != null)
						record.SetValue(values[1]);
				}
				catch (Exception)
				{
				}
			}

			return;
		}

		if (isSecondary)
		{
			try
			{
				bool hasItems = false;

				if (values[0] != null)
				{
					record.SetSecondaryValue(values[0]);
					hasItems = record.GetSecondaryItems().HasItems();
				}

				// When SetSecondaryValue already produced items and asek.IsFilterEnabled() is
				// false, the explicit list is not applied.
				if (hasItems && !asek.IsFilterEnabled())
					return;

				if (values[1] == null)
					return;

				if (values[1].Length > 2)
				{
					string str = values[1].Substring(1, values[1].Length - 2);

					ArrayList items = new ArrayList();
					items.AddRange(str.Split(','));

					record.GetSecondaryItems().SetItems(items);
				}
			}
			catch
			{
				try
				{
					if (values[1] != null)
						record.SetSecondaryValue(values[1]);
				}
				catch (Exception)
				{
				}
			}

			return;
		}

		try
		{
			bool isMarked = false;
			bool hasTextItems = false;

			if (values[0] != null)
			{
				// When the first value matches this comparison string in upper case, the text
				// comes from the second value and the list parse below is skipped.
				if (values[0].ToUpper() == RecordTableEnumerator.b("", 13))
				{
					isMarked = true;

					if (values[1] != null)
						record.SetText(values[1]);
				}
				else
				{
					record.SetText(values[0]);
					hasTextItems = record.GetTextItems().HasItems();
				}
			}

			if (hasTextItems && !asek.IsFilterEnabled())
				return;

			if (values[1] == null || isMarked)
				return;

			if (values[1].Length > 2)
			{
				string str = values[1].Substring(1, values[1].Length - 2);

				ArrayList items = new ArrayList();
				items.AddRange(str.Split(','));

				record.GetTextItems().SetItems(items);
			}
			else if (asek.GetFilter() != null)
			{
				// A list of length 2 or less clears the text items only when asek.GetFilter() is
				// non-null; otherwise existing items stay.
				record.GetTextItems().SetItems(new ArrayList());
			}
		}
		catch
		{
			try
			{
				if (values[1] != null)
					record.SetText(values[1]);
			}
			catch (Exception)
			{
			}
		}
	}

	private void ReadSection(XmlTextReader reader, CellRecord3 record)
	{
		// A self-closing element has no EndElement node, so it is skipped whole instead of being
		// entered.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 10))
					ReadSheetElements(reader, record);
				else
					reader.Skip();
			}
			else
				reader.Skip();
		}

		// Consumes the section's closing tag after all child elements have been read or skipped.
		reader.ReadEndElement();
	}
}
