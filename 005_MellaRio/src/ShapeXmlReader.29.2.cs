/*
 * Reads spreadsheet XML into workbook objects with a forward-only XmlReader: worksheet settings
 * (code name, tab colour, outline summary placement, fit-to-page), a background picture taken from
 * a related package entry, and built-in and extended document properties. The worksheet-level
 * readers expect the reader on their own element and move it beyond that element, so a caller's
 * loop can go on with the next sibling. The two document-property readers turn element local names
 * into integer cases through lookup tables that are built on first use and then kept on
 * ElementIndexTable. Both readers write their values onto the workbook's built-in property object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
 using MellaRio.Core.Spreadsheet.OleObject;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.CompoundFile.XLS;
using MellaRio.Core.Parsing.Excel;
using System.Linq;
using MellaRio.Core.Spreadsheet.XmlSerialization;


    internal partial class ShapeXmlReader 
    {
		private void ReadWorksheetProperties(XmlReader xmlReader, XlsWorksheetBase worksheet)
		{
			if (xmlReader == null)
			{
				throw new System.ArgumentNullException(m_str43);
			}
			if (worksheet == null)
			{
				throw new System.ArgumentNullException(m_str44);
			}
			// Both attributes are optional, and a missing one leaves the worksheet value as it
			// was. XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and throws
			// FormatException on anything else.
			if (xmlReader.MoveToAttribute(m_str22))
			{
				worksheet.CodeName = xmlReader.Value;
			}
			if (xmlReader.MoveToAttribute(m_str23))
			{
				worksheet.IsTransitionEvaluation = XmlConvert.ToBoolean(xmlReader.Value);
			}
			// The reader must return from the attribute to the element so that IsEmptyElement and
			// Read act on the element itself.
			xmlReader.MoveToElement();
			if (!xmlReader.IsEmptyElement)
			{
				xmlReader.Read();
				// This loop runs until the end tag of the properties element. Non-element nodes
				// such as whitespace are skipped.
				while (xmlReader.NodeType != XmlNodeType.EndElement)
				{
					if (xmlReader.NodeType != XmlNodeType.Element)
					{
						xmlReader.Skip();
						continue;
					}
					var localName = xmlReader.LocalName;
					switch (localName)
					{
						case  m_str24:
							// TabColor
							ReadColorProperties(xmlReader, worksheet.TabColorObject);
							// This case advances the reader one more node after
							// ReadColorProperties returns. The other two cases leave the advance
							// to their own helpers.
							xmlReader.Read();
							break;
						case m_str25:

							// If PageSetupBase does not implement IPageSetup, the cast gives null
							// and the helper throws ArgumentNullException.
							ReadOutlineProperties(xmlReader, worksheet.PageSetupBase as IPageSetup);
							break;
						case m_str42:
							ReadFitToPage(xmlReader, worksheet.PageSetupBase as IPageSetup);
							break;
						default:
							xmlReader.Skip();
							break;
					}
				}
			}
			// Consumes the end tag, or the empty element itself, so the caller lands on the next
			// node.
			xmlReader.Read();
		}

		 private void ReadFitToPage(XmlReader xmlReader, IPageSetup pageSetup)
		{
			if (xmlReader == null)
			{
				throw new System.ArgumentNullException(m_str26);
			}
			if (pageSetup == null)
			{
				throw new System.ArgumentNullException(m_str26);
			}

			// The reader must already be on the expected element name, otherwise an XmlException
			// is thrown.
			if (xmlReader.LocalName != m_str27)
			{
				throw new System.Xml.XmlException();
			}
			if (xmlReader.MoveToAttribute(m_str45))
			{
				pageSetup.IsFitToPage = XmlConvert.ToBoolean(xmlReader.Value);
			}
			xmlReader.Read();
		}

		/// <summary>
		/// Loads outline.
		/// </summary>
		private void ReadOutlineProperties(XmlReader xmlReader, IPageSetup pageSetup)
		{
			if (xmlReader == null)
			{
					throw new System.ArgumentNullException(m_str29);
	}
			if (pageSetup == null){
				throw new System.ArgumentNullException(m_str29);
			}

			if (xmlReader.MoveToAttribute(m_str30))
			{
				pageSetup.IsSummaryRowBelow = XmlConvert.ToBoolean(xmlReader.Value);
			}

			if (xmlReader.MoveToAttribute(m_str31))
			{
				pageSetup.IsSummaryColumnRight = XmlConvert.ToBoolean(xmlReader.Value);
			}

			xmlReader.MoveToElement();

			// Skip consumes the whole outline element with any children, after the move back from
			// its attributes.
			xmlReader.Skip();
		}

		/// <summary>
		/// Loads the background picture.
		/// </summary>
		private void ReadBackgroundImage(XmlReader r, XlsWorksheet sheet, string m_str32)
		{
			if (r == null)
			{
				throw new ArgumentNullException(m_str35);
			}
			if (sheet == null)
			{
				throw new ArgumentNullException(m_str35);
			}
			if (m_str32 == null)
			{
				throw new ArgumentNullException(m_str35);
			}

			// The relation id is looked up by local name together with namespace URI. With no such
			// attribute, no image is loaded.
			if (r.MoveToAttribute(m_str33, m_str34))
			{
				var sid = r.Value;
				var data = sheet.DataHolder;
				var relations = data.uah();
				var relation = relations[sid];
				ZipEntry target = data.uaa().ajuq(relation, m_str32);

				// The entry's stream is copied into a new MemoryStream that is not disposed here,
				// because Image.FromStream needs its stream to stay open for the life of the
				// image. The cast on the next line throws InvalidCastException if DataStream is
				// not a MemoryStream.
				var stream = new System.IO.MemoryStream();
				var baseStream = (System.IO.MemoryStream)target.DataStream();
				baseStream.WriteTo(stream);

				// The cast to Bitmap throws for image types that are not bitmaps, such as
				// metafiles.
				sheet.PageSetup.BackgoundImage = (Bitmap)Image.FromStream(stream);

				// The used relation id is removed, so later readers of this relations collection
				// no longer see it.
				relations.Remove(sid);
			}

			r.Skip();
		}

		/// <summary>
		/// Loads the built in document properties.
		/// </summary>
		public void ReadBuiltInDocumentProperties(XmlReader xmlReader)
		{
		if (xmlReader==null)
		{
			throw new ArgumentNullException(m_str36);
		}
		// Steps over leading non-element nodes, such as the XML declaration, until the root
		// element is reached.
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		// A root with any other name is rejected, and its name is added to the exception message.
		if (xmlReader.LocalName != m_str46)
		{
			throw new System.Xml.XmlException(m_str37 + xmlReader.LocalName);
		}
		// An empty root element sets no properties and leaves the reader where it is.
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		var properties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			var elementName=xmlReader.LocalName;
			if (elementName == null)
			{
				xmlReader.Skip();
				continue;
			}
			// The name-to-case table is built once and then reused by later calls. Add throws
			// ArgumentException if two of the names are equal.
			if (ElementIndexTable.baxd == null)
			{
				var indexes = new Dictionary<string, int>(10);
				indexes.Add(m_str47, 0);
				indexes.Add(m_str48, 1);
				indexes.Add(m_str49, 2);
				indexes.Add(m_str50, 3);
				indexes.Add(m_str51, 4);
				indexes.Add(m_str52, 5);
				indexes.Add(m_str53, 6);
				indexes.Add(m_str54, 7);
				indexes.Add(m_str55, 8);
				indexes.Add(m_str56, 9);
				ElementIndexTable.baxd = indexes;
			}
			int number;
			// Element names that are not in the table are skipped whole.
			if (!ElementIndexTable.baxd.TryGetValue(elementName, out number))
			{
				xmlReader.Skip();
				continue;
			}
		
			// Each case relies on ReadElementText to move past the element, because continue goes
			// straight back to the loop test.
			switch (number)
			{
				case 0:
					{
					properties.Category = ReadElementText(xmlReader);
					continue;
					}
				case 1:
					{
					// DateTime.Parse uses the current culture and throws FormatException on text
					// it cannot read.
					properties.CreatedTime = DateTime.Parse(ReadElementText(xmlReader));
					continue;
					}
				case 2:
					{
					properties.Author= ReadElementText(xmlReader);
					continue;
					}
				case 3:
					{
					properties.Comments = ReadElementText(xmlReader);
					continue;
					}
				case 4:
					{
					properties.Keywords = ReadElementText(xmlReader);
					continue;
					}
				case 5:
					{
					properties.LastAuthor = ReadElementText(xmlReader);
					continue;
					}
				case 6:
					{
					properties.LastPrinted = DateTime.Parse(ReadElementText(xmlReader));
					continue;
					}
				case 7:
					{
					properties.LastSaveTime= DateTime.Parse(ReadElementText(xmlReader));
					continue;
					}
				case 8:
					{
					properties.Subject = ReadElementText(xmlReader);
					continue;
					}
				case 9:
					{
					properties.Title = ReadElementText(xmlReader);
					continue;
					}
				default:
					{
					xmlReader.Skip();
					continue;
					}
			}
		}
	}

		public void ReadExtendedDocumentProperties(XmlReader xmlReader)
		{
		if (xmlReader==null)
		{
			throw new ArgumentNullException(m_str38);
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != m_str57)
		{
			throw new XmlException(m_str39 + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		// Extended properties are also stored on the built-in property object.
		var properties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			var elementName = xmlReader.LocalName;
			if (elementName == null)
			{
				xmlReader.Skip();
				continue;
			}
			if (ElementIndexTable.baxe == null)
			{
				var indexes = new Dictionary<string, int>(15);
				indexes.Add(m_str58, 0);
				indexes.Add(m_str59, 1);
				indexes.Add(m_str60, 2);
				indexes.Add(m_str61, 3);
				indexes.Add(m_str62, 4);
				indexes.Add(m_str63, 5);
				indexes.Add(m_str64, 6);
				indexes.Add(m_str65, 7);
				indexes.Add(m_str66, 8);
				indexes.Add(m_str67, 9);
				indexes.Add(m_str68, 10);
				indexes.Add(m_str69, 11);
				indexes.Add(m_str70, 12);
				indexes.Add(m_str71, 13);
				indexes.Add(m_str72, 14);
				ElementIndexTable.baxe = indexes;
			}
			int number;
			if (!ElementIndexTable.baxe.TryGetValue(elementName, out number))
			{
				xmlReader.Skip();
				continue;
			}

			switch (number)
			{
				case 0:
				{
					properties.ApplicationName = ReadElementText(xmlReader);
					continue;
				}
				case 1:
				{
					// XmlConvert.ToInt32 parses in invariant form and throws on text that is not
					// an integer or that overflows Int32.
					properties.Characters = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 2:
				{
					properties.Company = ReadElementText(xmlReader);
					continue;
				}
				case 3:
				{
					properties.LineCount = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 4:
				{
					properties.Manager = ReadElementText(xmlReader);
					continue;
				}
				case 5:
				{
					properties.MultimediaClipCount = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 6:
				{
					properties.SlideCount = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 7:
				{
					properties.PageCount = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 8:
				{
					properties.ParagraphCount = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 9:
				{
					properties.PresentationTarget = ReadElementText(xmlReader);
					continue;
				}
				case 10:
				{
					properties.Template = ReadElementText(xmlReader);
					continue;
				}
				case 11:
				{
					// The number is read as minutes, so "90" becomes a TimeSpan of 1 hour 30
					// minutes.
					properties.EditTime = TimeSpan.FromMinutes(XmlConvert.ToInt32(ReadElementText(xmlReader)));
					continue;
				}
				case 12:
				{
					properties.WordCount = XmlConvert.ToInt32(ReadElementText(xmlReader));
					continue;
				}
				case 13:
				{
					var vts = (CustomPropertyCollection)workbook.CustomDocumentProperties;
					// The custom property named by m_str40 receives the element text with m_str41
					// appended, encoded as UTF-16 little-endian. For example, "ab" gives 4 bytes
					// plus the bytes of the suffix.
					XlsDocumentProperty custom = (XlsDocumentProperty)vts.erw(m_str40);
					custom.Blob = System.Text.Encoding.Unicode.GetBytes(ReadElementText(xmlReader) + m_str41);
					continue;
				}
				case 14:
				{
					// ReadElementContentAsDouble consumes the element by itself. Only a value
					// strictly above 14 sets Version2010, so "14.03" sets it while "14" leaves the
					// version unchanged.
					var version = xmlReader.ReadElementContentAsDouble();
					if (version > 14d)
					{
						workbook.Version = ExcelVersion.Version2010;
					}
					continue;
				}
				default:
				{
					xmlReader.Skip();
					continue;
				}

			}
		}
	}
    }
