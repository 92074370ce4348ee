/*
 * Walks spreadsheet XML one node at a time through a single forward-only XmlTextReader over a
 * stream. The constructor rewinds the stream, builds the reader, turns off external resolution and
 * moves to the first content node. Callers then advance with MoveToNextContent or IsStartElement,
 * read attributes while on an element, and skip subtrees with SkipToEndElement. Every method moves
 * the same reader, so the order of calls decides what each one sees.
 */
using System.IO;
using System.Xml;


namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class XmlCursor
	{
    private readonly XmlTextReader reader;

    public XmlCursor(Stream stream)
    {
      // The stream must be seekable; rewinding makes reading start at the beginning even if the
      // stream was used before.
      stream.Position = 0L;
      reader = XmlHelper.CreateReaderFromStream(stream);
      ConfigureReader();
    }

    private void ConfigureReader()
    {
      reader.XmlResolver = null;
      // Skips the declaration, comments and whitespace so the cursor starts on the root element.
      reader.MoveToContent();
    }

    public bool IsStartElement(string localName)
    {
      return MoveToNextContent(localName, ReadOptions2.None);
    }

    public bool MoveToNextContent(string localName, ReadOptions2 options)
    {
      // If an attribute is current, this returns to its element so Read moves past the element
      // rather than the attribute.
      reader.MoveToElement();
      // A self-closing element with the requested name has no children and no end tag, so this
      // reports the end of that element at once.
      if (IsEmptyElement && CurrentLocalName == localName)
      {
        return false;
      }
      // Returns true on the next element at any depth, and on text or whitespace only when options
      // ask for it. Returns false at an end tag named localName or at the end of input. End tags
      // with other names are passed over.
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            return true;
          case XmlNodeType.Text:
            if ((options & ReadOptions2.StopAtText) != 0)
            {
              return true;
            }
            break;
          case XmlNodeType.Whitespace:
            if ((options & ReadOptions2.StopAtWhitespace) != 0)
            {
              return true;
            }
            break;
          case XmlNodeType.SignificantWhitespace:
            if ((options & ReadOptions2.StopAtSignificantWhitespace) != 0)
            {
              return true;
            }
            break;
          case XmlNodeType.EndElement:
            if (IsEndElementNamed(localName))
            {
              return false;
            }
            break;
        }
      }
      return false;
    }

    public void SkipToEndElement()
    {
      reader.MoveToElement();
      // A self-closing element has no end tag, so the cursor is already at its end.
      if (IsEmptyElement)
      {
        return;
      }
      string localName = CurrentLocalName;
      // Stops on the end tag that has the starting element's local name, leaving the cursor on it.
      while (!IsEndElementNamed(localName))
      {
        reader.Read();
        if (reader.NodeType == XmlNodeType.Element)
        {
          reader.Skip();
        }
      }
    }

    public bool IsEndElementNamed(string localName)
    {
      if (reader.NodeType == XmlNodeType.EndElement)
      {
        return CurrentLocalName == localName;
      }
      return false;
    }

    public string GetAttributeValue(string localName, string defaultValue)
    {
      string s = defaultValue;
      // The first attribute whose local name matches wins, whatever its prefix. The reader then
      // goes back to the element so navigation can continue from there.
      while (reader.MoveToNextAttribute())
      {
        if (CurrentLocalName == localName)
        {
          s = reader.Value;
          break;
        }
      }
      reader.MoveToElement();
      return s;
    }

    public int GetAttributeInt(string localName, int defaultValue)
    {
      // The null default tells a missing attribute apart from a present one, so only a present
      // value reaches the parser.
      string str = GetAttributeValue(localName, (string) null);
      if (str == null)
      {
        return defaultValue;
      }
      return NumberFormatter2.aubx(str);
    }

    public double GetAttributeDouble(string localName, double defaultValue)
    {
      string str = GetAttributeValue(localName, (string) null);
      if (str == null)
      {
        return defaultValue;
      }
      return NumberFormatter2.auby(str);
    }

    public bool MoveToOwningElement()
    {
		return reader.MoveToElement();
    }

    public bool MoveToNextNamespaceDeclaration()
    {
      // Leaves the reader on the matching attribute; callers read it through the Current
      // properties and call MoveToOwningElement to go back.
      while (reader.MoveToNextAttribute())
      {
        if (reader.Prefix != RecordTableEnumerator.b("", 10))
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

    public string ReadOuterXml()
    {
      // After ReadOuterXml the reader sits past the element. This loop skips whitespace nodes so
      // the next call starts on content.
      string outerXml = reader.ReadOuterXml();
      while (reader.NodeType == XmlNodeType.Whitespace)
      {
        reader.Read();
      }
      return outerXml;
    }

    public string CurrentPrefix
    {
      get { return reader.Prefix; }
    }

    public string CurrentLocalName
    {
      get { return reader.LocalName; }
    }

    private bool IsEmptyElement
    {
      get { return reader.IsEmptyElement; }
    }

    public string CurrentValue
    {
      get { return reader.Value; }
    }

    public string CurrentNamespaceUri
    {
      get { return reader.NamespaceURI; }
    }
	}
}
