/*
 * Finds, among the XML parts loaded from a style source, the first whose root element has a
 * particular attribute value, then builds a GradientFillElement from the first element with a
 * particular local name inside that root. A null source, no matching part or an exception while
 * reading the part yields null.
 */
using System;
using System.IO;
using System.Xml;
using Spire.Presentation.Collections;

internal class PageLocator
{
	private static string CDATA;

	public static GradientFillElement FindMatchingSection(StyleBase3 fileSrc)
	{
		XmlAttribute val = null;
		GradientFillElement result = null;
		if (fileSrc == null)
		{
			return null;
		}
		ParagraphBase[] array = fileSrc.loadXMLData();
		for (int i = 0; i < array.Length; i++)
		{
			val = array[i].GetXmlDocument().DocumentElement.Attributes[TextLineFormatCollection.DecodeString("", 3)];
			if (val == null)
			{
				continue;
			}
			// Parts without the attribute are skipped; the first part whose attribute equals CDATA
			// ends the search.
			if (val.Value == CDATA)
			{
				result = loadNativeStyleXML(array[i].GetXmlDocument());
				break;
			}
		}
		return result;
	}

	private static GradientFillElement loadNativeStyleXML(XmlDocument doc)
	{
		StringReader stringReader = null;
		XmlTextReader xmlTextReader = null;
		try
		{
			if (doc == null)
			{
				return null;
			}
			// Only the root's inner XML is scanned, so the root element itself can never be the
			// match.
			stringReader = new StringReader(doc.DocumentElement.InnerXml);
			try
			{
				xmlTextReader = new XmlTextReader(stringReader);
				while (!xmlTextReader.EOF)
				{
					if (xmlTextReader.LocalName != TextLineFormatCollection.DecodeString("", 8))
					{
						xmlTextReader.Read();
					}
					else
					{
						// The element is built while the reader is positioned on the matching
						// node. Both readers are disposed by the finally blocks after it returns.
						return new GradientFillElement(xmlTextReader);
					}
				}
				return null;
			}
			finally
			{
				if (xmlTextReader != null)
				{
					((IDisposable)xmlTextReader).Dispose();
				}
			}
		}
		catch (Exception)
		{
			return null;
		}
		finally
		{
			if (stringReader != null)
			{
				((IDisposable)stringReader).Dispose();
			}
		}
	}

	/// <summary>
	/// Runs once, so CDATA holds its value before any search compares against it.
	/// </summary>
	static PageLocator()
	{
		CDATA = TextLineFormatCollection.DecodeString("", 9);
	}
}
