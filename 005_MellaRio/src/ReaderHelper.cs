/*
 * Turns an XmlElement tree into UTF-8 XML text without certain attributes, and strips fixed marker
 * strings from text. SerializeElementToString starts WriteElement, which recurses over the tree
 * together with WriteChildren.
 */
using System.IO;
using System.Text;
using System.Xml;

internal abstract class ReaderHelper {
	/// <summary>
	/// Removes every occurrence of each of the four strings returned by RecordTableEnumerator.b,
	/// applied one after another.
	/// </summary>
	internal static string RemoveMarkers(string text) {
		int num = 17;
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), "");
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), "");
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), "");
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), "");
		return text;
	}

	internal static string SerializeElementToString(XmlElement element)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		ReaderHelper.WriteElement(xmlTextWriter, element);
		xmlTextWriter.Flush();
		memoryStream.Flush();
		// GetBuffer may return an array longer than what was written, so Length bounds the decode.
		int num = (int)memoryStream.Length;
		byte[] buffer = memoryStream.GetBuffer();
		memoryStream.Close();
		xmlTextWriter = null;
		memoryStream = null;
		// The writer first emits a three-byte UTF-8 byte order mark, which is skipped here; a
		// Length of 10 decodes 7 bytes.
		return Encoding.UTF8.GetString(buffer, 3, num - 3);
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
				// Attributes matching any of these five names are left out of the output.
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
					|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
					|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
					|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
					|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
				{
					continue;
				}
				attributes[i].WriteTo(writer);
			}
		}
		// Self-closing elements stay self-closing; all others get an explicit end tag, even with
		// no children.
		if (!element.IsEmpty)
		{
			ReaderHelper.WriteChildren(writer, element);
			writer.WriteFullEndElement();
		}
		else
		{
			writer.WriteEndElement();
		}
	}

	private static void WriteChildren(XmlTextWriter writer, XmlElement element)
	{
		// Recursing through WriteElement applies the attribute filter at every depth; other nodes
		// are copied as they are.
		foreach (XmlNode xmlNode in element)
		{
			if (xmlNode is XmlElement)
			{
				ReaderHelper.WriteElement(writer, (XmlElement)xmlNode);
			}
			else
			{
				xmlNode.WriteTo(writer);
			}
		}
	}

	internal static bool ValidateReader(XmlTextReader reader)
	{
		return XmlReaderFactory.arag(reader);
	}

	internal static XmlTextReader CreateReader(PackageArchive archive, string entryName)
	{
		return XmlReaderFactory.arag(archive, entryName);
	}

	protected ReaderHelper()
	{
	}
}
