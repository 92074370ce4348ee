/*
 * Static XML helpers. ToXmlString serialises an XmlElement through WriteElement and WriteChildren,
 * which recurse through the tree and leave out attributes with certain encoded names, and it
 * returns UTF-8 text without the byte-order mark. StripControlCharacters deletes an encoded
 * substring, and the two reader methods pass straight through to XmlHelper.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal abstract class XmlSerializationHelper
	{
		#region Methods

		internal static string StripControlCharacters(string str)
		{
			// Each Replace removes every occurrence of the string that RecordTableEnumerator.b
			// returns; a null str throws on the first call.
			str = str.Replace(RecordTableEnumerator.b("궇귅텉톍돐롔뢌닎쥐녒Ꚕꇖ끘⾚䂜", 10), "");
			str = str.Replace(RecordTableEnumerator.b("궇귅텉톍돐롔뢌닎쥐녒Ꚕꇖ끘⾚䂜", 10), "");
			str = str.Replace(RecordTableEnumerator.b("궇귅텉톍돐롔뢌닎쥐녒Ꚕꇖ끘⾚䂜", 10), "");
			return str.Replace(RecordTableEnumerator.b("궇귅텉톍돐롔뢌닎쥐녒Ꚕꇖ끘⾚䂜", 10), "");
		}
		internal static string ToXmlString(XmlElement element)
		{
			MemoryStream stream = new MemoryStream();
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			XmlSerializationHelper.WriteElement(writer, element);
			writer.Flush();
			stream.Flush();
			int length = (int)stream.Length;
			// GetBuffer returns the stream's internal array, which can be longer than the data, so
			// only Length bytes are decoded; the three skipped bytes are the UTF-8 byte-order mark
			// that XmlTextWriter writes for Encoding.UTF8.
			byte[] buffer = stream.GetBuffer();
			stream.Close();
			writer = null;
			stream = null;
			return Encoding.UTF8.GetString(buffer, 3, length - 3);
		}
        private static void WriteElement(XmlTextWriter writer, XmlElement element)
		{
			writer.WriteStartElement(element.Name);
			if (element.HasAttributes)
			{
				XmlAttributeCollection attributes = element.Attributes;
				for (int i = 0; i < attributes.Count; i++)
				{
					string name = attributes[i].Name;
					// Attributes with these names are not written; all others are copied as they
					// are.
					if (name == RecordTableEnumerator.b("탴톉츴좲", 0x10)
						|| name == RecordTableEnumerator.b("궾귺", 16)
						|| name == RecordTableEnumerator.b("궾귺", 16)
						|| name == RecordTableEnumerator.b("썇삙", 0x10)
						|| name == RecordTableEnumerator.b("썇삙", 0x10))
					{
						continue;
					}
					attributes[i].WriteTo(writer);
				}
			}
			// IsEmpty yields a self-closing tag; otherwise WriteFullEndElement forces a separate
			// end tag even when there are no children.
			if (element.IsEmpty)
			{
				writer.WriteEndElement();
			}
			else
			{
                WriteChildren(writer, element);
				writer.WriteFullEndElement();
			}
		}
        private static void WriteChildren(XmlTextWriter writer, XmlElement element)
		{
			IEnumerator enumerator = element.GetEnumerator();
			while (enumerator.MoveNext())
			{
				XmlNode current = (XmlNode)enumerator.Current;
				if (current is XmlElement)
				{
                    // Child elements go back through WriteElement, so the attribute filter applies
                    // at every depth and recursion depth equals nesting depth; text, comments and
                    // other nodes are copied with WriteTo.
                    WriteElement(writer, (XmlElement)current);
				}
				else
				{
					current.WriteTo(writer);
				}
			}
		}
        internal static bool LoadXmlFlag(XmlTextReader reader)
		{
            return XmlHelper.MoveToNextElement(reader);
		}
        internal static XmlTextReader OpenXmlReader(RecordCollection4 reader, string skey)
		{
            return XmlHelper.OpenEntryReader(reader, skey);
		}
		#endregion

	}

}
