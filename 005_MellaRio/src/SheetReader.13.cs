/*
 * Reads parts of a spreadsheet package's XML with an XmlTextReader and stores what it finds in
 * State and in workbook.TextStore. Each container reader follows one pattern: skip an empty
 * element, step into its children, hand matching children to a narrower reader, skip everything
 * else, then consume the end tag. This leaves the reader just past the element it was called on.
 * ReadSharedStringItems calls itself for nested elements, and ApplyDefaultFlags sets a fixed group
 * of option flags.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
	/// <summary>
	/// Builds State.ItemsByName from child elements, mapping a plain attribute value to a
	/// relationship-namespace attribute value; a repeated key overwrites the earlier entry.
	/// </summary>
	private void ReadAttributeMap(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			// Returning here leaves any earlier State.ItemsByName in place, because the new table
			// is only created for a non-empty element.
			return;
		}
		State.ItemsByName = new Hashtable();
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", 8))
				{
					string attribute = A_0.GetAttribute(RecordTableEnumerator.b("", 8));
					string attribute2 = A_0.GetAttribute(RecordTableEnumerator.b("", 8), relationshipNamespace);
					// A child missing the plain attribute gives a null key, which the Hashtable
					// indexer rejects with ArgumentNullException.
					State.ItemsByName[(object)attribute] = (object)attribute2;
					A_0.Skip();
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}

	private void ReadRequiredAttribute(XmlTextReader A_0)
	{
		// The attribute must be read before Skip, because Skip moves the reader off the element
		// and its attributes are no longer available.
		State.SixthPart = A_0.GetAttribute(RecordTableEnumerator.b("", 6), relationshipNamespace);
		A_0.Skip();
		if (State.SixthPart == null)
		{
			// The reader has already been advanced past the element when this throws.
			throw new FormulaException(ErrorCode3.MissingAttribute, RecordTableEnumerator.b("", 6));
		}
	}

	private void ReadStylesSection(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", 5))
				{
					ReadCellFormat(A_0);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 5))
				{
					// The name passed here is forwarded by ReadGroup to ReadNamedGroup, which
					// compares it to child element names.
					ReadGroup(A_0, RecordTableEnumerator.b("", 5));
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}

	private void ReadGroup(XmlTextReader A_0, string A_1)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", 12))
				{
					ReadNamedGroup(A_0, A_1);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}

	private void ReadNamedGroup(XmlTextReader A_0, string A_1)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element)
			{
				// A child is read only when its name equals A_1 and A_1 is one fixed name, so a
				// call with any other A_1 skips every child.
				if (A_0.LocalName == A_1 && A_1 == RecordTableEnumerator.b("", 18))
				{
					ReadCellFormat(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}

	/// <summary>
	/// Only an element that has attributes produces a CellAttributes entry; an element without
	/// attributes adds nothing to State.Keys.
	/// </summary>
	private void ReadCellFormat(XmlTextReader A_0)
	{
		if (A_0.HasAttributes)
		{
			CellAttributes cellAttributes = new CellAttributes();
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", 11))
				{
					cellAttributes.FirstValue = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 11) && A_0.NamespaceURI == relationshipNamespace)
				{
					string value = A_0.Value;
					// When State.FindItem returns null, PartTarget and PartSource keep their
					// defaults.
					PartInfo partInfo = State.FindItem(value);
					if (partInfo != null)
					{
						cellAttributes.PartTarget = partInfo.Target;
						cellAttributes.PartSource = partInfo.Source;
					}
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 11))
				{
					cellAttributes.SecondValue = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 11))
				{
					cellAttributes.ThirdValue = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 11))
				{
					cellAttributes.FourthValue = A_0.Value;
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 11))
				{
					cellAttributes.FifthValue = A_0.Value;
				}
			}
			// MoveToElement returns from the attributes to the element, so the Skip below moves
			// past the whole element.
			A_0.MoveToElement();
			State.Keys.Add((object)cellAttributes);
		}
		A_0.Skip();
	}

	private void ReadSharedStringItems(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			// ReferenceEquals matches only when mainNamespace is the same string instance the
			// reader returns; otherwise the value comparison with the second namespace decides.
			if (A_0.NodeType != XmlNodeType.Element
				|| (!object.ReferenceEquals((object)A_0.NamespaceURI, (object)mainNamespace) && A_0.NamespaceURI != RecordTableEnumerator.b("", 17)))
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 17))
			{
				if (A_0.HasAttributes)
				{
					TextHolder textHolder = new TextHolder();
					while (A_0.MoveToNextAttribute())
					{
						if (A_0.LocalName == RecordTableEnumerator.b("", 17))
						{
							textHolder.TextOne = A_0.Value;
						}
						else if (A_0.LocalName == RecordTableEnumerator.b("", 17) && A_0.NamespaceURI == relationshipNamespace)
						{
							textHolder.TextFive = A_0.Value;
							// TextFive keeps the raw relationship value and TextThree holds what
							// State.GetPathByKey resolves it to.
							textHolder.TextThree = State.GetPathByKey(textHolder.TextFive);
						}
						else if (A_0.LocalName == RecordTableEnumerator.b("", 17))
						{
							textHolder.TextTwo = A_0.Value;
						}
					}
					A_0.MoveToElement();
					workbook.TextStore.Holders.Add((object)textHolder);
				}
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName != RecordTableEnumerator.b("", 17))
			{
				A_0.Skip();
				continue;
			}
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				continue;
			}
			A_0.Read();
			string text = null;
			// num is the holder count before this element's children are read; num2 becomes the
			// count after the last nested call, so their difference is how many holders the
			// nesting added.
			int num = workbook.TextStore.Holders.Count;
			int num2 = num;
			while (XmlSerializationHelper.LoadXmlFlag(A_0))
			{
				string localName = A_0.LocalName;
				if (localName == null)
				{
					A_0.Skip();
				}
				else if (localName == RecordTableEnumerator.b("", 17))
				{
					text = XmlSerializationHelper.StripControlCharacters(A_0.ReadInnerXml());
				}
				else if (localName == RecordTableEnumerator.b("", 17))
				{
					ReadSharedStringItems(A_0);
					num2 = workbook.TextStore.Holders.Count;
				}
				else
				{
					A_0.Skip();
				}
			}
			if (num2 - num == 1)
			{
				// When exactly one holder was added, it receives this element's text, even when
				// that text is null.
				TextHolder textHolder2 = (TextHolder)workbook.TextStore.Holders[num];
				textHolder2.TextSix = text;
			}
			if (text == null)
			{
				continue;
			}
			TextItem textItem = new TextItem();
			textItem.SourceText = text;
			int num3 = text.IndexOf(RecordTableEnumerator.b("", 17));
			if (num3 == -1)
			{
				continue;
			}
			StringBuilder stringBuilder = new StringBuilder(4);
			// Copying starts 9 characters after the start of the match and stops before the next
			// '"' or at the end of the text; for a match at index 4, copying starts at 13.
			for (num3 += 9; num3 < text.Length; num3++)
			{
				if (text[num3] == '"')
				{
					break;
				}
				stringBuilder.Append(text[num3]);
			}
			textItem.Value = stringBuilder.ToString();
			workbook.TextStore.Items.Add((object)textItem);
			// IsStandalone is true when no nested call added a holder.
			textItem.IsStandalone = (num2 == num);
		}
		A_0.ReadEndElement();
	}

	/// <summary>
	/// Sets all sixteen flags on the object from workbook.GetOptions(): flags 02, 10, 14, 15 and 16
	/// become true and the other eleven become false.
	/// </summary>
	private void ApplyDefaultFlags()
	{
		SheetOptions2 options = workbook.GetOptions();
		options.SetFlag01(false);
		options.SetFlag03(false);
		options.SetFlag14(true);
		options.SetFlag02(true);
		options.SetFlag15(true);
		options.SetFlag04(false);
		options.SetFlag06(false);
		options.SetFlag09(false);
		options.SetFlag08(false);
		options.SetFlag05(false);
		options.SetFlag11(false);
		options.SetFlag12(false);
		options.SetFlag10(true);
		options.SetFlag16(true);
		options.SetFlag07(false);
		options.SetFlag13(false);
	}
}
