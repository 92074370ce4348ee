/*
 * Reads and writes an XML element whose six optional string attributes map onto the fields below
 * and whose one recognised child element is handed to a SoundSerializer. ReadXml first takes the
 * attributes through ReadAttributes, then walks the children up to the element's own end tag and
 * skips any child it does not recognise. WriteXml emits only the non-null attributes, followed by
 * the sound child. The public properties expose the same fields, so values that were read in can
 * be changed before they are written back out.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class HyperlinkSerializer : ElementBase
{
    private string id;
    private string action;
    private string tooltip;
    private string targetFrame;
    private string history;
    private string highlightClick;
    /// <summary>
    /// Set either from the parsed child element or by InitializeChild, and WriteXml writes it
    /// without a null check.
    /// </summary>
    private SoundSerializer sound;

    protected override void ReadXml(XmlReader reader)
    {
        // Captured before ReadAttributes moves the reader, so the loop can recognise this
        // element's own end tag.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // After Skip the reader already sits on the next node, so this flag makes the loop test
        // that node instead of calling Read and passing over it. The EOF check ends the loop if
        // Skip reached the end of the input.
        bool skipped = false;
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "")
                {
                    this.sound = new SoundSerializer(reader);
                }
                else
                {
                    reader.Skip();
                    skipped = true;
                }
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        string name;
        int index;
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == "")
            {
                continue;
            }
            if ((name = __nc2356069e9d1e79ca9243781(reader)) == null)
            {
                continue;
            }
            // The name-to-index table is built on first use and kept in a shared static field that
            // later elements reuse. Each index selects one switch case below, and names missing
            // from the table are ignored rather than rejected.
            if (LookupTables.StringIndexTable199 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add("", 0);
                dictionary.Add("", 1);
                dictionary.Add("", 2);
                dictionary.Add("", 3);
                dictionary.Add("", 4);
                dictionary.Add("", 5);
                LookupTables.StringIndexTable199 = dictionary;
            }
            if (!LookupTables.StringIndexTable199.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    id = reader.Value;
                    break;
                case 1:
                    action = reader.Value;
                    break;
                case 2:
                    tooltip = reader.Value;
                    break;
                case 3:
                    targetFrame = reader.Value;
                    break;
                case 4:
                    history = reader.Value;
                    break;
                case 5:
                    highlightClick = reader.Value;
                    break;
            }
        }
        // Returns the reader from the last attribute to the element node, so the caller's
        // IsEmptyElement check applies to the element itself.
        reader.MoveToElement();
    }

    public HyperlinkSerializer(XmlReader reader) : base(reader)
    {
    }

    public HyperlinkSerializer()
    {
    }

    protected override void ResetState()
    {
    }

    protected override void ClearState()
    {
    }

    protected override void InitializeChild()
    {
        this.sound = new SoundSerializer();
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        // Each attribute is written only when its field is non-null, so an attribute that was
        // absent on read stays absent on write.
        writer.WriteStartElement(prefix, localName, null);
        if (this.id != null)
        {
            writer.WriteAttributeString("", this.id);
        }
        if (this.action != null)
        {
            writer.WriteAttributeString("", this.action);
        }
        if (this.tooltip != null)
        {
            writer.WriteAttributeString("", this.tooltip);
        }
        if (this.targetFrame != null)
        {
            writer.WriteAttributeString("", this.targetFrame);
        }
        if (this.history != null)
        {
            writer.WriteAttributeString("", this.history);
        }
        if (this.highlightClick != null)
        {
            writer.WriteAttributeString("", this.highlightClick);
        }
        this.sound.WriteXml("", writer, "");
        writer.WriteEndElement();
    }

    public string Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Action
    {
        get { return this.action; }
        set { this.action = value; }
    }

    public string Tooltip
    {
        get { return this.tooltip; }
        set { this.tooltip = value; }
    }

    public string TargetFrame
    {
        get { return this.targetFrame; }
        set { this.targetFrame = value; }
    }

    public string History
    {
        get { return this.history; }
        set { this.history = value; }
    }

    public string HighlightClick
    {
        get { return this.highlightClick; }
        set { this.highlightClick = value; }
    }

    /// <summary>
    /// Read-only, so callers change the sound through the returned object rather than by replacing
    /// it.
    /// </summary>
    public SoundSerializer Sound
    {
        get { return this.sound; }
    }
}
