/*
 * An element node type that passes its namespace, schema type names and owning document to the
 * base constructor. DefaultValues holds the single b(12939, 5) string, shared by all instances.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class StyleElement2 : ElementNode
{
	internal static readonly string[] DefaultValues = new string[]
	{
		Spire.Presentation.Collections.TextLineFormatCollection.b(12939,5)
	};

	public StyleElement2(string nameSpaceUri, string schemaTypeName, string qualifiedSchemaTypeName, XmlDocument xmlDoc) : base(nameSpaceUri, schemaTypeName, qualifiedSchemaTypeName, xmlDoc)
	{

		string text;
		if ((text = schemaTypeName) != null)
		{
			int count = 0;
			if (text == TextLineFormatCollection.b(13378, count))
			{
			}
		}
	}
}
