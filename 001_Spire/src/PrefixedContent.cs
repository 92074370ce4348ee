/*
 * Holds an element's markup as a raw string. ReadFrom captures the reader's current element as
 * outer XML into Content. WriteStrippedContent writes that string back raw, but first, for each of
 * the four stored namespace strings that the writer already maps to a prefix, it removes a text
 * pattern built from that prefix and that string. The two constructors fill the namespace list
 * from different arguments to TextLineFormatCollection.b. SimplePrefixedContent only forwards to
 * these constructors, and ParentNodeBase is an abstract reader base whose GetParent returns null
 * unless a subclass overrides it.
 */
using Spire.Presentation.Collections;
using System;
using System.Xml;

internal class PrefixedContent : ElementReaderBase {
    
    private string[] namespacesField;
    
    private string nsUriField;
	
	protected override void ReadFrom(System.Xml.XmlReader reader)
	{
		// ReadOuterXml consumes the whole element and moves the reader past it, so the caller
		// continues from the next node.
		nsUriField = reader.ReadOuterXml();
	}

    internal PrefixedContent(System.Xml.XmlReader reader) : 
            base(reader) {
        this.namespacesField = new string[] {
                TextLineFormatCollection.b(")", 9),
                TextLineFormatCollection.b("+", 9),
                TextLineFormatCollection.b("1", 9),
                TextLineFormatCollection.b("7", 9)};
    }

    internal PrefixedContent() {
        this.namespacesField = new string[] {
                TextLineFormatCollection.b("1", 14),
                TextLineFormatCollection.b("7", 14),
                TextLineFormatCollection.b("9", 14),
                TextLineFormatCollection.b(@"`Tfrov}dlqVkngjLx}g,Myheg~r~\", 14)};
    }

    protected override void Prepare()
    {
        return;
    }

    protected override void Reset()
    {
        return;
    }

    protected override void Finish()
    {
        return;
    }

	public override void WriteStrippedContent(string name, System.Xml.XmlWriter writer, string ns)
	{
		string content = this.Content;
		string[] array = this.namespacesField;
		for (int index = 0; index < array.Length; index++)
		{
			string text = array[index];
			// LookupPrefix returns null when the namespace is not in scope on the writer, and in
			// that case the content stays unchanged for this entry.
			string prefix = writer.LookupPrefix(text);
			if (prefix != null)
			{
				content = content.Replace(TextLineFormatCollection.b("o", 2) + prefix + TextLineFormatCollection.b(";", 2) + text + TextLineFormatCollection.b("o", 2), string.Empty);
			}
		}
		writer.WriteRaw(content);
	}

	public virtual string Content
	{
		get
		{
			return this.nsUriField;
		}
		set
		{
			this.nsUriField = value;
		}
	}

    public delegate void ItemAction(PrefixedContent item);

    public delegate PrefixedContent ItemFactory();
}

internal class SimplePrefixedContent : PrefixedContent {
    
    public SimplePrefixedContent(System.Xml.XmlReader reader) : 
            base(reader) {
    }
    
    public SimplePrefixedContent() {
    }

    internal void Validate() {
    }
}

internal abstract class ParentNodeBase : ElementReaderBase {
    
    public ParentNodeBase(System.Xml.XmlReader reader) : 
            base(reader) {
    }
    
    public ParentNodeBase() {
    }

	public virtual ParentElement2 GetParent()
	{
		return null;
    }

    public delegate ParentNodeBase ParentFactory();
    
    public delegate void ParentAction(ParentNodeBase node);
}
