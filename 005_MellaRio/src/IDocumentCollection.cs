/*
 * Enumerable, titled, counted collection that opens an IDocumentWriter from an IXmlValueReader.
 */
using System.Collections;
using System.Runtime.CompilerServices;

internal interface IDocumentCollection : IEnumerable
{
	IDocumentWriter OpenWriter(IXmlValueReader reader);

	[SpecialName]
	string GetTitle();

	[SpecialName]
	int GetCount();
}
