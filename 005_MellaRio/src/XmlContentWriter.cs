using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Xml;

internal class XmlContentWriter
{
	private readonly XmlTextWriter m_xmlWriter;

	private readonly StringBuilder m_stringBuilder;

	#region constructor
	public XmlContentWriter(Stream stream, Encoding encoding, bool bIndent)
	{
		if (encoding.CodePage != 65000)
		{
			m_xmlWriter = XmlReaderFactory.XmlTextWriter(stream, encoding);
		}
		else
		{
			byte[] preamble = encoding.GetPreamble();
			if (preamble.Length != 0)
			{
				m_xmlWriter = XmlReaderFactory.XmlTextWriter(stream, encoding);
			}
			else
			{
				byte[] bytes = EncodingPreamble.GetBytes();
				stream.Write(bytes, 0, bytes.Length);
				m_xmlWriter = XmlReaderFactory.XmlTextWriter(stream, encoding);
			}
		}
		m_stringBuilder = new StringBuilder(2048);
		m_xmlWriter.Namespaces = false;
		if (bIndent)
		{
			m_xmlWriter.Formatting = Formatting.Indented;
			m_xmlWriter.Indentation = 1;
			m_xmlWriter.IndentChar = '\t';
		}
	}

	public XmlContentWriter(Stream stream, bool bIndent)
		: this(stream, System.Text.Encoding.UTF8, bIndent)
	{
	}
	#endregion

	/// <summary>
	/// Gets the XmlTextWriter object.
	/// </summary>
	/// <value>The XmlTextWriter object.</value>
	public XmlTextWriter Writer
	{
		get { return m_xmlWriter; }
	}

	/// <summary>
	/// Write xml document start nodes.
	/// </summary>
	/// <param name="rootName">Root node name.</param>
	public void WriteDocumentStart(string rootName)
	{
		m_xmlWriter.WriteStartDocument(true);
		WriteElementStart(rootName);
	}

	/// <summary>
	/// Write xml document end nodes.
	/// </summary>
	public void WriteDocumentEnd()
	{
		m_xmlWriter.WriteEndElement();
		m_xmlWriter.WriteEndDocument();
		m_xmlWriter.Flush();
	}

	public void WriteElementStart(string tagName)
	{
		m_xmlWriter.WriteStartElement(tagName);
	}

	/// <summary>
	/// Write xml end tags.
	/// </summary>
	public void WriteElementEnd()
	{
		m_xmlWriter.WriteEndElement();
	}

	public void WriteElementEndNamed(string tagName)
	{
		m_xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Write xml full end tags.
	/// </summary>
	public void WriteFullElementEnd()
	{
		m_xmlWriter.WriteFullEndElement();
	}

	public void WriteFullElementEndNamed(string tagName)
	{
		m_xmlWriter.WriteFullEndElement();
	}

	/// <summary>
	/// Write raw xml string.
	/// </summary>
	/// <param name="rawXml">Raw xml string.</param>
	public void WriteRaw(string rawXml)
	{
		m_xmlWriter.WriteRaw(rawXml);
	}

	/// <summary>
	/// Write tag.
	/// </summary>
	/// <param name="tagName">Tag name.</param>
	public void WriteEmptyElement(string tagName)
	{
		WriteElementString(tagName, null);
	}

	public void WriteElementString(string tagName, string tagContent)
	{
		WriteElementStart(tagName);
		WriteText(tagContent);
		WriteElementEnd();
	}

	public void WriteElementIfNotEmpty(string tagName, string tagContent)
	{
		if (StringChecks.IsNotNullOrEmpty(tagContent))
		{
			WriteElementString(tagName, tagContent);
		}
	}

	public void WriteDateElementIfSet(string tagName, DateTime time)
	{
		if (time.Year > 1)
		{
			WriteElementString(tagName, ValueConverter3.FormatDateInvariant(time));
		}
	}

	public void WriteIntElement(string tagName, int value)
	{
		WriteElementString(tagName, ValueConverter3.IntToString(value));
	}

	/// <summary>
	/// Write string.
	/// </summary>
	/// <param name="text">String content.</param>
	public void WriteText(string text)
	{
		m_xmlWriter.WriteString(EscapeXmlText(text));
	}

	/// <summary>
	/// Write attribute.
	/// </summary>
	/// <param name="attrName">Attribute name.</param>
	/// <param name="attrValue">Attribute value.</param>
	public void WriteAttribute(string attrName, string attrValue)
	{
		m_xmlWriter.WriteAttributeString(attrName, EscapeXmlText(attrValue));
	}

	/// <summary>
	/// Write memory stream as a base64 xml string.
	/// </summary>
	/// <param name="ms">Memory stream.</param>
	public void WriteBinaryContent(MemoryStream ms)
	{
		WriteBase64Chunks(ms.GetBuffer(), 0, (int)ms.Length);
	}

	/// <summary>
	/// Write byte array as a base64 xml string.
	/// </summary>
	/// <param name="buffer">byte array buffer.</param>
	/// <param name="index">index</param>
	/// <param name="count">count</param>
	public void WriteBase64Chunks(byte[] buffer, int index, int count)
	{
		Base64Encoder b64Encoder = new Base64Encoder(buffer, index, count);
		while (!b64Encoder.IsFinished())
		{
			WriteText(b64Encoder.NextLine());
			m_xmlWriter.WriteWhitespace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 16));
		}
	}
	#region escape xml iilegal chars

	/// <summary>
	/// Check whether a char is allowed in xml.
	/// </summary>
	/// <param name="c"> Specified char</param>
	/// <returns>If the char is allowed, return true, else return false.</returns>
	private static bool EscapedXMLDotNet11(char c)
	{
		if (c == '\t' || c == '\n' || c == '\r')
		{
			return true;
		}
		if (c >= ' ' && c <= 0xD7FF)
		{
			return true;
		}
		if (c < 0xE000)
		{
			return false;
		}
		return c <= 0xFFFD;
	}

	/// <summary>
	/// If a string contains some illegal chars, xmlwriter can not escape them.
	/// Remove them by hand.
	/// </summary>
	/// <param name="s">String which waitting for escape.</param>
	/// <returns>String without illegal chars.</returns>
	public string EscapeXmlText(string s)
	{
		if (!IsEscapedSomeIIlegalCharacter(s))
		{
			return s;
		}

		m_stringBuilder.Length = 0;
		for (int i = 0; i < s.Length; i++)
		{
			char ch = s[i];
			if (EscapedXMLDotNet11(ch))
			{
				m_stringBuilder.Append(ch);
			}
		}
		return m_stringBuilder.ToString();
	}

	/// <summary>
	/// Check wether a string need to be escaped.
	/// </summary>
	/// <param name="str"> Specified string.</param>
	/// <returns>If need to be escaped, return true, else return false.</returns>
	private static bool IsEscapedSomeIIlegalCharacter(string str)
	{
		if (!StringChecks.IsNotNullOrEmpty(str))
		{
			return false;
		}
		for (int i = 0; i < str.Length; i++)
		{
			if (!EscapedXMLDotNet11(str[i]))
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	[Conditional("DEBUG")]
	private static void DebugDispose()
	{
	}

	[Conditional("DEBUG")]
	private static void DebugStart(string tagName)
	{
	}

	[Conditional("DEBUG")]
	private static void DebugDispose(string tagName)
	{
	}
}
