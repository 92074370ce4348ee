/*
 * Builds XML readers, writers and documents over streams, strings and archive entries. Every
 * reader and document created here has its XmlResolver set to null, so external resources are not
 * fetched. MoveToNextElement walks a reader forward to the next element, or past the enclosing end
 * tag.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class XmlHelper
{
	private XmlHelper()
	{
	}

	public static XmlTextWriter CreateTextWriter(Stream A_0, Encoding A_1)
	{
		StreamWriter streamWriter = new StreamWriter(A_0, A_1);
		// Forces "\n" line endings in everything the XmlTextWriter writes, in place of the
		// platform default.
		streamWriter.NewLine = "\n";
		return new XmlTextWriter(streamWriter);
	}

	public static XmlTextReader CreateReaderWithNamespaces(string A_0, Hashtable A_1)
	{
		NameTable nameTable = new NameTable();
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
		// A null table leaves only the manager's default prefixes; otherwise each key becomes a
		// prefix bound to its value as namespace URI, so the parsed text can use prefixes it never
		// declares.
		if (A_1 != null)
		{
			IDictionaryEnumerator enumerator = A_1.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		XmlParserContext xmlParserContext = new XmlParserContext(nameTable, xmlNamespaceManager, null, XmlSpace.Default);
		XmlTextReader xmlTextReader = new XmlTextReader(A_0, XmlNodeType.Document, xmlParserContext);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	public static XmlDocument ParseXml(string A_0)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(A_0);
		return xmlDocument;
	}

	public static XmlDocument LoadXml(Stream A_0)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(A_0);
		return xmlDocument;
	}

	public static void SaveXml(XmlDocument A_0, Stream A_1)
	{
		A_0.Save(A_1);
	}

	public static string GetOuterXml(XmlDocument A_0)
	{
		return A_0.OuterXml;
	}

	internal static bool MoveToNextElement(XmlTextReader A_0)
	{
		while (true)
		{
			XmlNodeType nodeType = A_0.NodeType;
			switch (nodeType)
			{
			// None means the reader is at end of input. An end tag is consumed so the caller
			// resumes after the parent. Text, comments and other nodes are skipped until an
			// element appears.
			case XmlNodeType.None:
				return false;
			case XmlNodeType.Element:
				return true;
			case XmlNodeType.EndElement:
				A_0.ReadEndElement();
				return false;
			default:
				A_0.Skip();
				continue;
			}
		}
	}

	internal static XmlTextReader CreateReaderFromStream(Stream A_0)
	{
		XmlTextReader xmlTextReader = new XmlTextReader(A_0);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	internal static XmlTextReader CreateReaderFromString(string A_0)
	{
		// Like the other factories, this one clears the reader's resolver.
		XmlTextReader xmlTextReader = new XmlTextReader(A_0);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	internal static XmlTextReader CreateReaderFromStringReader(StringReader A_0)
	{
		XmlTextReader xmlTextReader = new XmlTextReader(A_0);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	internal static XmlTextReader CreateReaderFromParts(string A_0, XmlNodeType A_1, XmlParserContext A_2)
	{
		XmlTextReader xmlTextReader = new XmlTextReader(A_0, A_1, A_2);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	internal static XmlTextReader OpenEntryReader(RecordCollection4 A_0, string A_1)
	{
		// Returns null when gok finds no entry for the name, so callers must check before reading.
		ArchiveEntry archiveEntry = A_0.gok(A_1);
		if (archiveEntry == null)
		{
			return null;
		}
		Stream stream = A_0.goa(archiveEntry);
		XmlTextReader result = new XmlTextReader(stream);
		result.XmlResolver = null;
		return result;
	}

	internal static XmlTextWriter CreateEntryWriter(string A_0, PackageWriter A_1)
	{
		// axov is called with the name before the writer exists, and the returned entry's gtc
		// receives the local DateTime.Now.
		ArchiveEntry archiveEntry = A_1.axov(A_0);
		archiveEntry.gtc(DateTime.Now);
		// A_1 itself serves as the output stream, encoded as UTF-8 with no byte order mark.
		XmlTextWriter result = new XmlTextWriter(A_1, new UTF8Encoding(false));
		return result;
	}
}
