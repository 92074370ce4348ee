/*
 * Wraps an XML element node and exposes three typed getters. Each getter passes a key from
 * TextLineFormatCollection.b to the inherited dck helper, with an empty string and a last argument
 * of false or -1. DefaultPrefix is set once, in the static constructor.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class AttributeReader : XmlElementNode {
    
    internal static readonly string DefaultPrefix;
    
    public AttributeReader(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : 
            base(prefix, localName, namespaceUri, document) {
    }

	internal bool GetBoolAttribute()
	{
		return this.dck(TextLineFormatCollection.b("f", 1), "", false);
	}

	internal int GetIntAttribute()
	{
		return this.dck(TextLineFormatCollection.b("r", 0), "", -1);
	}

	internal int GetOffsetAttribute()
	{
		return this.dck(TextLineFormatCollection.b("}", 17), "", -1);
	}

    static AttributeReader()
	{
		DefaultPrefix = TextLineFormatCollection.b("d", 2);
    }
}
