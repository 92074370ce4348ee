/*
 * Reads XML document-property sections into the workbook: core and extended properties fill the
 * built-in property object, and custom properties fill the custom property collection. Each
 * section reader moves the XmlReader to the first element, checks its local name, returns at once
 * for an empty root, then walks the child elements until the root's end element. A child's local
 * name is mapped to a small integer through a table in StringIndexTables that is built on first
 * use and then reused; names not in the table map to -1 and their element is skipped.
 * ReadCustomProperties hands each matching child to ReadCustomProperty, which types and fills one
 * property from its recognised child elements. Dates go through DateTime.Parse and numbers through
 * XmlConvert, so malformed text throws instead of being ignored.
 */
using Spire.CompoundFile.XLS;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
internal partial class WorkbookXmlReader
{
	public void ReadCoreProperties(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0082\ub74bᐙ\u6e07\ueb53\uffff\uffff䋅䰅ᅃ\ubd67\ucac4", 3));
		}
		// Steps over the XML declaration, whitespace and comments so the name check below sees the
		// root element.
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		// On a wrong root the XmlException message is the expected-name text followed by the
		// actual local name.
		if (A_0.LocalName != RecordTableEnumerator.b("\u0098\ub762ᑇ\u0441ด", 3))
		{
			throw new XmlException(RecordTableEnumerator.b("\u0098\ub762ᑇ\u0441ด", 3) + A_0.LocalName);
		}
		// An empty root carries no properties and leaves the reader positioned on that element.
		if (A_0.IsEmptyElement)
		{
			return;
		}
		XlsBuiltInDocumentProperties builtInProperties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
		// Moves past the root's start tag onto its first child; the loop stops at the root's end
		// element.
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			if (A_0.NodeType != XmlNodeType.Element)
			{
				// On a non-element node such as whitespace or text, Skip advances by one node, so
				// the loop keeps moving.
				A_0.Skip();
				continue;
			}
			string localName = A_0.LocalName;
			int value = -1;
			if (localName != null)
			{
				// The name table is built only on the first call and shared by every later call.
				if (StringIndexTables.StringIndexTable40 == null)
				{
					StringIndexTables.StringIndexTable40 = new Dictionary<string, int>(10)
					{
						{ RecordTableEnumerator.b("", 3), 0 },
						{ RecordTableEnumerator.b("", 3), 1 },
						{ RecordTableEnumerator.b("", 3), 2 },
						{ RecordTableEnumerator.b("", 3), 3 },
						{ RecordTableEnumerator.b("", 3), 4 },
						{ RecordTableEnumerator.b("", 3), 5 },
						{ RecordTableEnumerator.b("", 3), 6 },
						{ RecordTableEnumerator.b("", 3), 7 },
						{ RecordTableEnumerator.b("", 3), 8 },
						{ RecordTableEnumerator.b("", 3), 9 }
					};
				}
				// An unknown name yields -1, which reaches the default branch and skips the whole
				// element with its subtree.
				if (!StringIndexTables.StringIndexTable40.TryGetValue(localName, out value))
				{
					value = -1;
				}
			}
			switch (value)
			{
			case 0:
				builtInProperties.Category = ReadElementText(A_0);
				break;
			case 1:
				// DateTime.Parse uses the current culture and throws FormatException on text it
				// cannot parse.
				builtInProperties.CreatedTime = DateTime.Parse(ReadElementText(A_0));
				break;
			case 2:
				builtInProperties.Author = ReadElementText(A_0);
				break;
			case 3:
				builtInProperties.Comments = ReadElementText(A_0);
				break;
			case 4:
				builtInProperties.Keywords = ReadElementText(A_0);
				break;
			case 5:
				builtInProperties.LastAuthor = ReadElementText(A_0);
				break;
			case 6:
				builtInProperties.LastPrinted = DateTime.Parse(ReadElementText(A_0));
				break;
			case 7:
				builtInProperties.LastSaveTime = DateTime.Parse(ReadElementText(A_0));
				break;
			case 8:
				builtInProperties.Subject = ReadElementText(A_0);
				break;
			case 9:
				builtInProperties.Title = ReadElementText(A_0);
				break;
			default:
				A_0.Skip();
				break;
			}
		}
	}

	public void ReadExtendedProperties(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0080\ub75e\u088b\ub767ᑂ\ud5e8ᘧ\u000d柭", 7));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != RecordTableEnumerator.b("\u0098\ub762ᑇ\u0441ด", 7))
		{
			throw new XmlException(RecordTableEnumerator.b("\u0098\ub762ᑇ\u0441ด", 7) + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		XlsBuiltInDocumentProperties builtInProperties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			string localName = A_0.LocalName;
			int value = -1;
			if (localName != null)
			{
				if (StringIndexTables.StringIndexTable41 == null)
				{
					StringIndexTables.StringIndexTable41 = new Dictionary<string, int>(15)
					{
						{ RecordTableEnumerator.b("", 7), 0 },
						{ RecordTableEnumerator.b("", 7), 1 },
						{ RecordTableEnumerator.b("", 7), 2 },
						{ RecordTableEnumerator.b("", 7), 3 },
						{ RecordTableEnumerator.b("", 7), 4 },
						{ RecordTableEnumerator.b("", 7), 5 },
						{ RecordTableEnumerator.b("", 7), 6 },
						{ RecordTableEnumerator.b("", 7), 7 },
						{ RecordTableEnumerator.b("", 7), 8 },
						{ RecordTableEnumerator.b("", 7), 9 },
						{ RecordTableEnumerator.b("", 7), 10 },
						{ RecordTableEnumerator.b("", 7), 11 },
						{ RecordTableEnumerator.b("", 7), 12 },
						{ RecordTableEnumerator.b("", 7), 13 },
						{ RecordTableEnumerator.b("", 7), 14 }
					};
				}
				if (!StringIndexTables.StringIndexTable41.TryGetValue(localName, out value))
				{
					value = -1;
				}
			}
			switch (value)
			{
			case 0:
				builtInProperties.ApplicationName = ReadElementText(A_0);
				break;
			case 1:
				// XmlConvert.ToInt32 expects plain XML integer text: "1,234" throws
				// FormatException and values beyond Int32 throw OverflowException.
				builtInProperties.Characters = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 2:
				builtInProperties.Company = ReadElementText(A_0);
				break;
			case 3:
				builtInProperties.LineCount = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 4:
				builtInProperties.Manager = ReadElementText(A_0);
				break;
			case 5:
				builtInProperties.MultimediaClipCount = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 6:
				builtInProperties.SlideCount = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 7:
				builtInProperties.PageCount = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 8:
				builtInProperties.ParagraphCount = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 9:
				builtInProperties.PresentationTarget = ReadElementText(A_0);
				break;
			case 10:
				builtInProperties.Template = ReadElementText(A_0);
				break;
			case 11:
				// The edit time is stored as whole minutes, so the text "90" becomes a TimeSpan of
				// 1 hour 30 minutes.
				builtInProperties.EditTime = TimeSpan.FromMinutes(XmlConvert.ToInt32(ReadElementText(A_0)));
				break;
			case 12:
				builtInProperties.WordCount = XmlConvert.ToInt32(ReadElementText(A_0));
				break;
			case 13:
			{
				// This branch writes to the custom property collection rather than to the built-in
				// properties.
				CustomPropertyCollection customProperties = (CustomPropertyCollection)(object)workbook.CustomDocumentProperties;
				XlsDocumentProperty xlsDocumentProperty = (XlsDocumentProperty)(object)customProperties.ᜃ(RecordTableEnumerator.b("\u008b\ub764ᑘ\u045bหᕲ\ud0f4됶丨㍼㫺\ue745ﲦﴌ", 7));
				// Encoding.Unicode is UTF-16 little-endian at two bytes per character, so text
				// "abc" plus the one-character suffix gives an 8-byte blob.
				xlsDocumentProperty.Blob = Encoding.Unicode.GetBytes(ReadElementText(A_0) + RecordTableEnumerator.b("\u0099", 7));
				break;
			}
			case 14:
			{
				// ReadElementContentAsDouble reads the content and moves past the end tag, so no
				// extra Read is needed here.
				double num = A_0.ReadElementContentAsDouble();
				// Only values strictly above 14.0 change the version: "14.0" leaves Version as it
				// was, while "15.0" sets Version2010.
				if (num > 14.0)
				{
					workbook.Version = ExcelVersion.Version2010;
				}
				break;
			}
			default:
				A_0.Skip();
				break;
			}
		}
	}

	public void ReadCustomProperties(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u009f\ub772ᑔ\u6e04\ueb45\ua85a", 17));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != RecordTableEnumerator.b("\u0098\ub764ᑜ\u045aหᕸ\u0000捹", 17))
		{
			throw new XmlException(RecordTableEnumerator.b("\u0098\ub764ᑜ\u045aหᕸ\u0000捹", 17) + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		CustomPropertyCollection customProperties = (CustomPropertyCollection)(object)workbook.CustomDocumentProperties;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			// Only children with the expected name are handed on; any other child is skipped
			// together with its subtree.
			if (A_0.LocalName == RecordTableEnumerator.b("\u008f\ub75dᐚ\u6e03\ueb5d\uffff", 17))
			{
				// ReadCustomProperty finishes with a Read past this child, which keeps this loop
				// advancing.
				ReadCustomProperty(A_0, customProperties);
			}
			else
			{
				A_0.Skip();
			}
		}
	}

	/// <summary>
	/// Unlike the section readers, this expects the reader to be already on the property element
	/// and does not search for it.
	/// </summary>
	public void ReadCustomProperty(XmlReader A_0, CustomPropertyCollection A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0087\ub758ᑅ\u0459ศ", 1));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0087\ub758ᑅ\u0459ศ", 1));
		}
		if (A_0.LocalName != RecordTableEnumerator.b("\u008f\ub75dᐚ\u6e03\ueb5d\uffff", 1))
		{
			throw new XmlException(RecordTableEnumerator.b("\u008f\ub75dᐚ\u6e03\ueb5d\uffff", 1) + A_0.LocalName);
		}
		XlsDocumentProperty property = null;
		// MoveToAttribute moves onto the attribute only when it exists, so property stays null
		// when the element lacks it.
		if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			property = (XlsDocumentProperty)(object)A_1.ᜃ(A_0.Value);
		}
		// Returns from the attribute to the element node so that IsEmptyElement and Read act on
		// the element.
		A_0.MoveToElement();
		if (!A_0.IsEmptyElement)
		{
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				if (A_0.NodeType != XmlNodeType.Element)
				{
					// Non-element children are stepped over one node at a time with Read.
					A_0.Read();
					continue;
				}
				string localName = A_0.LocalName;
				int value = -1;
				if (localName != null)
				{
					if (StringIndexTables.StringIndexTable42 == null)
					{
						StringIndexTables.StringIndexTable42 = new Dictionary<string, int>(7)
						{
							{ RecordTableEnumerator.b("\u0082\ub75f", 1), 0 },
							{ RecordTableEnumerator.b("\u0085\ub769ᑉ\u045f丠", 1), 1 },
							{ RecordTableEnumerator.b(" \ub777ᑜ䕆", 1), 2 },
							{ RecordTableEnumerator.b("\u0093\ub769ᜪ", 1), 3 },
							{ RecordTableEnumerator.b("\u0082\ub73b", 1), 4 },
							{ RecordTableEnumerator.b("\u0086\ub75aᑆ\u041e", 1), 5 },
							{ RecordTableEnumerator.b("\u0083\ub74e", 1), 6 }
						};
					}
					if (!StringIndexTables.StringIndexTable42.TryGetValue(localName, out value))
					{
						value = -1;
					}
				}
				// Each recognised child sets the type before the value; if several are present,
				// the last one processed decides both.
				switch (value)
				{
				case 0:
					property.PropertyType = PropertyType.String;
					property.Text = ReadElementText(A_0);
					break;
				case 1:
					property.PropertyType = PropertyType.AsciiString;
					property.Text = ReadElementText(A_0);
					break;
				case 2:
					property.PropertyType = PropertyType.DateTime;
					property.DateTime = DateTime.Parse(ReadElementText(A_0));
					break;
				case 3:
					property.PropertyType = PropertyType.Double;
					property.Double = XmlConvert.ToDouble(ReadElementText(A_0));
					break;
				case 4:
					property.PropertyType = PropertyType.Int32;
					property.Int32 = XmlConvert.ToInt32(ReadElementText(A_0));
					break;
				case 5:
					property.PropertyType = PropertyType.Int;
					property.Integer = XmlConvert.ToInt32(ReadElementText(A_0));
					break;
				case 6:
					property.PropertyType = PropertyType.Bool;
					// bool.Parse accepts "true" or "False" in any letter case but throws
					// FormatException on "1" or "0".
					property.Boolean = bool.Parse(ReadElementText(A_0));
					break;
				default:
					A_0.Skip();
					break;
				}
			}
		}
		// Consumes the property's end tag, or the empty element itself, so the caller's loop
		// resumes at the next sibling.
		A_0.Read();
	}
}
