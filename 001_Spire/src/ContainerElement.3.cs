/*
 * Reads and writes one XML element holding three Node sub-elements, any number of Child elements
 * and at most one ParagraphList2. ReadContent walks the element's children with an XmlReader,
 * hands each recognized start tag to the matching constructor and skips everything else.
 * WriteContent emits the parts back in a fixed order: the three nodes, then the children, then the
 * paragraph list if there is one. The Create overrides set up the list, the nodes and the four
 * delegates, so they must run before reading, writing or using the factories. The delegates let
 * callers add Child and ParagraphList2 objects without reaching the private fields.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation.Collections;

internal partial class ContainerElement : XmlElementBase2
{
    
    private Node primaryNode;
    
    private Node secondaryNode;
    
    private Node tertiaryNode;
    
    private System.Collections.Generic.List<Child> children;
    
    private ParagraphList2 paragraphList;
    
    private Child.ChildCreator childCreator;
    
    private Child.ChildHandler childHandler;
    
    private StyleBase3.StyleCreator styleCreator;
    
    private StyleBase3.StyleSetter styleSetter;

    protected override void ReadContent(System.Xml.XmlReader reader)
    {
        // Set after reader.Skip(), which already leaves the reader on the following node; a
        // further Read would pass over that node unseen.
        bool skipped = false;
        string localName;
        // The loop ends at an end tag with this name or when Read reports no more input.
        string startName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element such as <x/> has no end tag, so reading on would consume the siblings
        // that follow it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (true)
        {
            // Read only when the last step did not skip; at EOF Read is still called so that it
            // returns false and the loop exits.
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == startName)
            {
                return;
            }
            skipped = false;
            // Text, whitespace and comment nodes between child elements are ignored.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                skipped = true;
            }
            else if (localName == TextLineFormatCollection.b("", 16))
            {
                // Each recognized single element replaces the current field, so when a tag repeats
                // only the last one read is kept.
                primaryNode = new Node(reader);
            }
            else if (localName == TextLineFormatCollection.b("", 16))
            {
                secondaryNode = new Node(reader);
            }
            else if (localName == TextLineFormatCollection.b("", 16))
            {
                tertiaryNode = new Node(reader);
            }
            else if (localName == TextLineFormatCollection.b("", 16))
            {
                // Child elements accumulate in document order; every occurrence is kept.
                children.Add(new Child(reader));
            }
            else if (localName == TextLineFormatCollection.b("", 16))
            {
                paragraphList = new ParagraphList2(reader);
            }
            else
            {
                // Unknown elements are skipped together with their whole subtree.
                reader.Skip();
                skipped = true;
            }
        }
    }
    
    private void ReadAttributes(System.Xml.XmlReader reader)
    {
    }
    
    public ContainerElement(System.Xml.XmlReader reader) : 
            base(reader)
    {
    }
    
    public ContainerElement()
    {
    }
    
    protected override void CreateChildren()
    {
        // ReadContent, CreateChild, AddChild and WriteContent all use this list and would throw
        // NullReferenceException if it had not been created.
        children = new System.Collections.Generic.List<Child>();
    }
    
    protected override void CreateHandlers()
    {
        childCreator = new Child.ChildCreator(CreateChild);
        childHandler = new Child.ChildHandler(AddChild);
        styleCreator = new StyleBase3.StyleCreator(CreateStyle);
        styleSetter = new StyleBase3.StyleSetter(SetStyle);
    }
    
    protected override void CreateNodes()
    {
        // WriteContent writes all three nodes unconditionally, so they start as empty Node objects
        // rather than null.
        primaryNode = new Node();
        secondaryNode = new Node();
        tertiaryNode = new Node();
    }
    
    /// <summary>
    /// Output order is fixed no matter what order the parts were read in; only the paragraph list
    /// is optional.
    /// </summary>
    public override void WriteContent(string prefix, System.Xml.XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        primaryNode.WriteContent(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        secondaryNode.WriteContent(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        tertiaryNode.WriteContent(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        foreach (Child child in children)
        {
            child.WriteContent(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        }
        if (paragraphList != null)
        {
            paragraphList.WriteContent(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Returns the same delegate each time; invoking it yields a new Child that is already appended
    /// to this element.
    /// </summary>
    public Child.ChildCreator ChildFactory()
    {
        return childCreator;
    }
    
    public Child.ChildHandler ChildAdded()
    {
        return childHandler;
    }
    
    private Child CreateChild()
    {
        Child child = new Child();
        children.Add(child);
        return child;
    }
    
    private void AddChild(Child child)
    {
        children.Add(child);
    }
    
    public StyleBase3.StyleCreator ElementFactory()
    {
        return styleCreator;
    }
    
    public StyleBase3.StyleSetter ElementAdded()
    {
        return styleSetter;
    }
    
    /// <summary>
    /// Only one paragraph list may be created this way; a second call throws, whereas SetStyle
    /// below replaces the list without any check.
    /// </summary>
    private StyleBase3 CreateStyle()
    {
        if (paragraphList != null)
        {
            throw new System.Exception(TextLineFormatCollection.b("", 3));
        }
        paragraphList = new ParagraphList2();
        return paragraphList;
    }
    
    private void SetStyle(StyleBase3 style)
    {
        // The cast throws InvalidCastException for any StyleBase3 that is not a ParagraphList2.
        paragraphList = (ParagraphList2)style;
    }
    
    public Node PrimaryNode()
    {
        return primaryNode;
    }
    
    public Node SecondaryNode()
    {
        return secondaryNode;
    }
    
    public Node TertiaryNode()
    {
        return tertiaryNode;
    }
    
    public Child[] GetChildren()
    {
        // ToArray returns a copy, so changing the returned array does not change this element's
        // children.
        return children.ToArray();
    }
    
    public StyleBase3 ParagraphElement()
    {
        return paragraphList;
    }
    
    public delegate ContainerElement ContainerFactory();
    
    public delegate void ContainerAction(ContainerElement container);
    
    public delegate void ContainerVisitor(ContainerElement container);
}
