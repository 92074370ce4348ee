/*
 * Represents an XML element that, once parsed, removes its non-text children that do not match one
 * element name, collects regex matches from its remaining inner XML into Values, and links itself
 * to the first PresentationElement in the document whose Value equals its Label attribute. Its
 * string properties read and write attributes, some in the element's own namespace and some in the
 * namespace named by ValueAttributeName. Values stays null, and Current keeps its prior value,
 * until ProcessDescendants runs, so callers read them only after that step.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Xml;

#pragma warning disable 109
internal class ReferenceElement : XmlElementBase
{
    private string[] values;

    private PresentationElement current;

    internal static readonly string KeyAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);

    internal static readonly string NameAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);

    internal static readonly string NamespaceLookupKey = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);

    internal static readonly string ValueAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);

    public ReferenceElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
        : base(prefix, localName, namespaceURI, doc)
    {
    }

    /// <summary>
    /// The base pass runs first. Pruning then walks the children from last to first, so each
    /// RemoveChild only shifts nodes that were already visited.
    /// </summary>
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        for (int num = ChildNodes.Count - 1; num >= 0; num--)
        {
            // Text and whitespace nodes are skipped; otherwise the name check would remove them.
            if (ChildNodes.Item(num).NodeType == XmlNodeType.Text)
            {
                continue;
            }
            if (ChildNodes.Item(num).NodeType == XmlNodeType.Whitespace)
            {
                continue;
            }
            if (ChildNodes.Item(num).Name != Spire.Presentation.Collections.TextLineFormatCollection.b("", 1)
                && ChildNodes.Item(num).Name != Spire.Presentation.Collections.TextLineFormatCollection.b("", 1))
            {
                RemoveChild(ChildNodes.Item(num));
            }
        }
        // The pattern runs over InnerXml after pruning, so removed children contribute no matches;
        // when nothing matches, values becomes an empty array.
        MatchCollection matchCollection = Regex.Matches(base.InnerXml, Spire.Presentation.Collections.TextLineFormatCollection.b("\u2002\u2008\u2002\u2003\u2002\u202e\u2002\u2000\u2002\u2001\u2002\u202f\u2002\u2004\u2002\u202c\u2002\u202d\u2002\u202a\u2002\u202b\u2002\ud831\ude0c\u2002\ud831\ude0d\u2002\ud831\ude06\u2002\ud831\ude07\u2002\ud831\ude0e\u2002\ud831\ude0f\u2002\ud831\ude08\u2002\ud831\ude09\u2002\ud831\ude0a\u2002\ud831\ude0b", 1));
        values = new string[matchCollection.Count];
        for (int num2 = 0; num2 < matchCollection.Count; num2++)
        {
            values[num2] = matchCollection[num2].Value;
        }
        // When Label is empty, no search runs and current is left unchanged.
        if (Label != "")
        {
            IEnumerator enumerator = OwnerDocument.GetElementsByTagName(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), NamespaceLookupKey).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // Each element found must be a PresentationElement, or the cast throws
                    // InvalidCastException. The loop stops at the first element whose Value equals
                    // Label; if none does, current is unchanged.
                    PresentationElement element = (PresentationElement)enumerator.Current;
                    if (element.Value == Label)
                    {
                        current = element;
                        break;
                    }
                }
            }
            finally
            {
                // The enumerator is disposed if it implements IDisposable, even when the cast
                // inside the loop throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }

    public string Caption
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), base.NamespaceURI, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), base.NamespaceURI, value);
        }
    }

    public string Heading
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), base.NamespaceURI, "");
        }
    }

    public string Label
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), base.NamespaceURI, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), base.NamespaceURI, value);
        }
    }

    public PresentationElement Current
    {
        get
        {
            return current;
        }
        // The field is assigned before the attribute is written, and value must not be null
        // because its Value is read.
        set
        {
            current = value;
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), base.NamespaceURI, value.Value);
        }
    }

    /// <summary>
    /// Descriptor, Note, Summary and Remarks pass ValueAttributeName as the attribute namespace
    /// rather than the element's own NamespaceURI.
    /// </summary>
    public string Descriptor
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), ValueAttributeName, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17), ValueAttributeName, value);
        }
    }

    public string Note
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ValueAttributeName, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), ValueAttributeName, value);
        }
    }

    public string Summary
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), ValueAttributeName, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), ValueAttributeName, value);
        }
    }

    public string Remarks
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), ValueAttributeName, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), ValueAttributeName, value);
        }
    }

    public string[] Values
    {
        // Returns the array itself rather than a copy, so changes made by a caller show in later
        // reads.
        get
        {
            return values;
        }
    }
}
