/*
 * Reads and writes a StyleBase3 element that holds a list of ParagraphItem children. ReadContent
 * collects each child element with the matching name and skips the rest, and WriteContent writes
 * the paragraphs back in list order. CreateInstance supplies a fresh, empty ParagraphList2.
 * ParagraphFactory exposes a delegate that creates a new paragraph and registers it in the list.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation.Collections;

internal class ParagraphList2 : StyleBase3
{
    
    private System.Collections.Generic.List<ParagraphItem> paragraphs;
    
    /// <summary>
    /// Created by CreateFactories; ParagraphFactory returns null until that has run.
    /// </summary>
    private ParagraphBase.ParagraphCreator paragraphCreator;

    protected override void ReadContent(System.Xml.XmlReader reader)
    {
        bool skipped = false;
        string localName;
        string startName = reader.LocalName;
        ReadAttributes(reader);
        // A self-closing element yields an empty paragraph list.
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (true)
        {
            // Read is skipped when the previous step left the reader already positioned; at EOF it
            // still runs so that it returns false.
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
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            localName = reader.LocalName;
            if (localName != null && localName == TextLineFormatCollection.b("", 14))
            {
                paragraphs.Add(new ParagraphItem(reader));
                // Here skipped is set after a ParagraphItem reads its own content, so the next
                // pass inspects the node where that constructor left the reader instead of reading
                // past it first.
                skipped = true;
            }
            else
            {
                // Skip moves past the whole unknown element, so the reader is already on the next
                // node.
                reader.Skip();
                skipped = true;
            }
        }
    }
    
    private void ReadAttributes(System.Xml.XmlReader reader)
    {
    }
    
    public ParagraphList2(System.Xml.XmlReader reader) : 
            base(reader)
    {
    }
    
    public ParagraphList2()
    {
    }
    
    protected override void CreateParagraphs()
    {
        // ReadContent, CreateParagraph and WriteContent depend on this list and throw
        // NullReferenceException if it is missing.
        paragraphs = new System.Collections.Generic.List<ParagraphItem>();
    }
    
    protected override void CreateFactories()
    {
        paragraphCreator = new ParagraphBase.ParagraphCreator(CreateParagraph);
    }
    
    protected override void ResetState()
    {
    }
    
    public override void WriteContent(string prefix, System.Xml.XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        foreach (ParagraphItem paragraph in paragraphs)
        {
            paragraph.WriteContent(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Returns a new, empty list of the same concrete type; it does not copy the paragraphs.
    /// </summary>
    protected override StyleBase3 CreateInstance()
    {
        return new ParagraphList2();
    }
    
    public override ParagraphBase.ParagraphCreator ParagraphFactory()
    {
        return paragraphCreator;
    }
    
    /// <summary>
    /// The paragraph is added before it is returned, so it is written out even if the caller only
    /// fills it in afterwards.
    /// </summary>
    private ParagraphBase CreateParagraph()
    {
        ParagraphItem paragraph = new ParagraphItem();
        paragraphs.Add(paragraph);
        return paragraph;
    }
    
    private void AddParagraph(ParagraphItem paragraph)
    {
        paragraphs.Add(paragraph);
    }
    
    /// <summary>
    /// ToArray copies the list, so callers cannot add or remove paragraphs through the returned
    /// array.
    /// </summary>
    public override ParagraphBase[] GetParagraphs()
    {
        return paragraphs.ToArray();
    }
    
    public delegate void ParagraphAction(ParagraphList2 list);
}
