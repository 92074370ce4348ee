/*
 * Maps an XML element holding one child of five possible kinds (ShadowElement, sprΉ, EmptyElement,
 * GlowElement, TextElement) to a single ChildElement slot and writes it back. Reading matches each
 * child element's local name, stores a wrapper around an instance built from the reader, and skips
 * anything else. Writing picks the typed element by the stored name and has it write itself inside
 * this element. CreateChild, reached through ChildHandler once Initialize has run, fills the empty
 * slot from a name instead of from XML.
 */
using Spire.Presentation.Collections;
using System;
using System.Xml;

internal class XmlElementMapper : XmlElementBase2
{
    public delegate XmlElementMapper PageFactory();

    public delegate void ElementAction(XmlElementMapper A_0);

    public delegate void ElementCompletion(XmlElementMapper A_0);

    private ChildElement child;

    private ChildElement.ElementHandler handler;

    protected override void ReadXmlContent(XmlReader A_0)
    {
        bool flag = false;
        string b = default(string);
        string localName = A_0.LocalName;
        ReadAttributes(A_0);
        if (A_0.IsEmptyElement)
        {
            return;
        }
        int x = 3;
        while (true)
        {
            // Read is left out only right after Skip, which has already moved to the next node; in
            // every other case, including after a child is built from the reader, the loop reads
            // forward first.
            if (!flag || A_0.EOF)
            {
                if (!A_0.Read())
                {
                    return;
                }
            }
            if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == localName)
            {
                return;
            }
            flag = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            // Each recognised child replaces whatever was stored, so when several appear the last
            // one wins; unlike CreateChild, reading never throws when a child already exists.
            b = A_0.LocalName;
            if (b == TextLineFormatCollection.b("'%+", x))
            {
                child = ChildElement.ᜀ<ShadowElement>(TextLineFormatCollection.b("'0f", x), new ShadowElement(A_0));
            }
            else if (b == TextLineFormatCollection.b("'#x", x))
            {
                child = ChildElement.ᜀ<sprΉ>(TextLineFormatCollection.b("'0f", x), new sprΉ(A_0));
            }
            else if (b == TextLineFormatCollection.b("'#&", x))
            {
                child = ChildElement.ᜀ<EmptyElement>(TextLineFormatCollection.b("'0f", x), new EmptyElement(A_0));
            }
            else if (b == TextLineFormatCollection.b("'%,", x))
            {
                child = ChildElement.ᜀ<GlowElement>(TextLineFormatCollection.b("'0f", x), new GlowElement(A_0));
            }
            else if (b == TextLineFormatCollection.b("'#w", x))
            {
                child = ChildElement.ᜀ<TextElement>(TextLineFormatCollection.b("'0f", x), new TextElement(A_0));
            }
            else
            {
                A_0.Skip();
                flag = true;
            }
        }
    }

    private void ReadAttributes(XmlReader A_0)
    {
    }

    public XmlElementMapper(XmlReader A_0) : base(A_0)
    {
    }

    public XmlElementMapper()
    {
    }

    protected override void ResetState()
    {
    }

    protected override void Initialize()
    {
        // ChildHandler returns null until this has run.
        handler = CreateChild;
    }

    protected override void Finish()
    {
    }

    public override void WriteXmlContent(string A_0, XmlWriter A_1, string A_2)
    {
        // WriteStartElement here receives A_0 as prefix and A_2 as local name, with a null
        // namespace.
        A_1.WriteStartElement(A_0, A_2, null);
        if (child != null)
        {
            int x = 17;
            // The stored name selects which typed element to fetch and is also passed on as the
            // local name that element writes; if it matches no branch, only the empty wrapper
            // element is written.
            string text = child.ᜂ();
            if (text == TextLineFormatCollection.b("%36d", x))
            {
                child.ᜁ<sprΉ>().WriteXmlContent(TextLineFormatCollection.b("%3w", x), A_1, child.ᜂ());
            }
            else if (text == TextLineFormatCollection.b("%39;", x))
            {
                child.ᜁ<EmptyElement>().WriteXmlContent(TextLineFormatCollection.b("%3w", x), A_1, child.ᜂ());
            }
            else if (text == TextLineFormatCollection.b("%3<,", x))
            {
                child.ᜁ<ShadowElement>().WriteXmlContent(TextLineFormatCollection.b("%3w", x), A_1, child.ᜂ());
            }
            else if (text == TextLineFormatCollection.b("", x))
            {
                child.ᜁ<GlowElement>().WriteXmlContent(TextLineFormatCollection.b("%3w", x), A_1, child.ᜂ());
            }
            else if (text == TextLineFormatCollection.b("%35=", x))
            {
                child.ᜁ<TextElement>().WriteXmlContent(TextLineFormatCollection.b("%3w", x), A_1, child.ᜂ());
            }
        }
        A_1.WriteEndElement();
    }

    public ChildElement.ElementHandler ChildHandler
    {
        get
        {
            return handler;
        }
    }

    /// <summary>
    /// Fills the slot only while it is empty and throws if a child is already present. It also
    /// throws when the name matches none of the five kinds, with the given name appended to the
    /// message. On success it returns the new wrapper, which is also kept in the slot.
    /// </summary>
    private ChildElement CreateChild(string A_0)
    {
        int index = 10;
        string text;
        if (child == null)
        {
            text = A_0;
            if (text == TextLineFormatCollection.b("!\")", index))
            {
                child = ChildElement.ᜀ<sprΉ>(TextLineFormatCollection.b("!*w", index), new sprΉ());
            }
            else if (text == TextLineFormatCollection.b("!/5", index))
            {
                child = ChildElement.ᜀ<EmptyElement>(TextLineFormatCollection.b("!*w", index), new EmptyElement());
            }
            else if (text == TextLineFormatCollection.b("!+7", index))
            {
                child = ChildElement.ᜀ<ShadowElement>(TextLineFormatCollection.b("!*w", index), new ShadowElement());
            }
            else if (text == TextLineFormatCollection.b("!\"3", index))
            {
                child = ChildElement.ᜀ<TextElement>(TextLineFormatCollection.b("!*w", index), new TextElement());
            }
            else
            {
                if (!(text == TextLineFormatCollection.b("!%0", index)))
                {
                    throw new Exception(TextLineFormatCollection.b("!", index) + A_0);
                }
                child = ChildElement.ᜀ<GlowElement>(TextLineFormatCollection.b("!*w", index), new GlowElement());
            }
        }
        else
        {
            throw new Exception(TextLineFormatCollection.b("!/w", index));
        }
        return child;
    }

    public ChildElement ChildCollection
    {
        get
        {
            return child;
        }
        // Setting null empties the slot, which lets CreateChild create a child again.
        set
        {
            child = value;
        }
    }
}
