/*
 * Declares an object that saves through attribute and value writers, loads back through the
 * matching readers, and exposes its DocumentContext.
 */
using System.Runtime.CompilerServices;

internal interface IDocumentWriter
{
	void WriteAttributes(IAttributeWriter writer);

	void WriteValues(IXmlValueWriter writer);

	void ReadInto(IAttributeReader reader);

	bool ReadFrom(IXmlValueReader reader);

	[SpecialName]
	DocumentContext GetContext();

	void WriteNamedInt(string name, int value);
}
