/// <summary>
/// Wraps an XmlTextReader over a stream and gives forward-only navigation for parsing element by
/// element. The constructor rewinds the stream and positions the reader on the root element.
/// FindElement and FindElementWithOptions step to the next element start (or chosen text nodes)
/// inside the named element, and report false at its end tag. Attribute getters scan the current
/// element's attributes and then move back to the element. SkipElement, ReadText and ReadElementXml
/// consume content and advance the shared reader position.
/// </summary>
internal class StreamXmlReader
{
	private readonly System.Xml.XmlTextReader reader;

	public StreamXmlReader(System.IO.Stream A_0)
	{
		// Rewinds so parsing starts at the beginning wherever the stream was left; the stream must
		// be seekable.
		A_0.Position = 0L;
		reader = XmlReaderFactory.aptb(A_0);
		Initialize();
	}

	private void Initialize()
	{
		// With no resolver, external DTDs and entities are not fetched.
		reader.XmlResolver = null;
		// Skips the declaration, comments and whitespace so the reader sits on the root element.
		reader.MoveToContent();
	}

	public bool FindElement(string A_0)
	{
		return FindElementWithOptions(A_0, ReadOptions.None);
	}

	public bool FindElementWithOptions(string A_0, ReadOptions A_1)
	{
		reader.MoveToElement();
		// An empty element has no children and no end tag, so there is nothing to find.
		if (IsEmptyElement && LocalName == A_0)
		{
			return false;
		}
		while (reader.Read())
		{
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				return true;
			case System.Xml.XmlNodeType.Text:
				if ((A_1 & ReadOptions.Text) != 0)
				{
					return true;
				}
				break;
			case System.Xml.XmlNodeType.Whitespace:
				if ((A_1 & ReadOptions.Whitespace) != 0)
				{
					return true;
				}
				break;
			case System.Xml.XmlNodeType.SignificantWhitespace:
				if ((A_1 & ReadOptions.SignificantWhitespace) != 0)
				{
					return true;
				}
				break;
			case System.Xml.XmlNodeType.EndElement:
				if (IsEndElementNamed(A_0))
				{
					return false;
				}
				break;
			}
		}
		return false;
	}

	public void SkipElement()
	{
		reader.MoveToElement();
		if (IsEmptyElement)
		{
			return;
		}
		string text = LocalName;
		// Child elements met by Read are passed over with Skip, until the end tag with the start
		// element's local name.
		while (!IsEndElementNamed(text))
		{
			reader.Read();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
		}
	}

	public bool IsEndElementNamed(string A_0)
	{
		if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
		{
			return LocalName == A_0;
		}
		return false;
	}

	public string GetAttributeOrDefault(string A_0, string A_1)
	{
		string result = A_1;
		while (reader.MoveToNextAttribute())
		{
			if (LocalName == A_0)
			{
				result = reader.Value;
				break;
			}
		}
		// Returning to the element lets later calls read its name and attributes.
		reader.MoveToElement();
		return result;
	}

	public int GetIntAttribute(string A_0, int A_1)
	{
		string text = GetAttributeOrDefault(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return NumberFormatter3.astg(text);
	}

	public double GetDoubleAttribute(string A_0, double A_1)
	{
		string text = GetAttributeOrDefault(A_0, null);
		if (text == null)
		{
			return A_1;
		}
		return NumberFormatter3.asth(text);
	}

	public bool MoveToStartElement()
	{
		return reader.MoveToElement();
	}

	public bool HasForeignAttribute()
	{
		while (reader.MoveToNextAttribute())
		{
			// Stops on the first attribute without the xml prefix and leaves the reader on it.
			if (reader.Prefix != "xml")
			{
				return true;
			}
		}
		return false;
	}

	public string ReadText()
	{
		return reader.ReadString();
	}

	public string ReadElementXml()
	{
		string result = reader.ReadOuterXml();
		// Skips trailing whitespace so the reader lands on the next meaningful node.
		while (reader.NodeType == System.Xml.XmlNodeType.Whitespace)
		{
			reader.Read();
		}
		return result;
	}

	public string Prefix
	{
		get
		{
			return reader.Prefix;
		}
	}

	public string LocalName
	{
		get
		{
			return reader.LocalName;
		}
	}

	private bool IsEmptyElement
	{
		get
		{
			return reader.IsEmptyElement;
		}
	}

	public string CurrentValue
	{
		get
		{
			return reader.Value;
		}
	}

	public string NamespaceUri
	{
		get
		{
			return reader.NamespaceURI;
		}
	}
}
