/*
 * Reads a named child of a node, keeping two of its sub-elements and an optional ChildSection, and
 * writes them back under a new element with the same name and namespace.
 */
using Spire.Presentation.Collections;

internal class ObjectNodeBlock
{
	internal XmlElementNode LeadingNode;
	internal XmlElementNode TrailingNode;
	internal ChildSection ChildBlock;
	internal static string ElementName;
	internal bool IsEnabled = true;

	static ObjectNodeBlock()
	{
		ElementName = TextLineFormatCollection.b( "", 14 );
	}

	public ObjectNodeBlock()
	{
	}

	internal void ReadXml( XmlElementNode node )
	{
		node = node.ᜀ( ElementName, node.NamespaceURI );
		LeadingNode = node.ᜀ( TextLineFormatCollection.b( "", 15 ), node.NamespaceURI );
		TrailingNode = node.ᜀ( TextLineFormatCollection.b( "", 15 ), node.NamespaceURI );

		// ChildBlock stays null when that section is absent, and WriteXml then skips it.
		if ( node.ᜀ( ChildSection.ᜃ, node.NamespaceURI ) != null )
		{
			ChildBlock = new ChildSection();
			ChildBlock.ᜁ( node );
		}
	}

	internal void WriteXml( XmlElementNode node )
	{
		node = node.ᜇ( ElementName, node.NamespaceURI );

		// Each part is appended only when present, so missing parts produce no elements.
		if ( TrailingNode != null )
			node.AppendChild( TrailingNode );

		if ( ChildBlock != null )
			ChildBlock.ᜀ( node );

		if ( LeadingNode != null )
			node.AppendChild( LeadingNode );
	}
}
