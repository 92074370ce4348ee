/*
 * Keeps one integer, Index, taken from the IndexName child of an ElementNode and writes it back
 * under that same name.
 */
using System;
using Spire.Presentation.Collections;

internal partial class IndexSerializer
{
	internal int Index;
	internal static string IndexName = TextLineFormatCollection.b(string.Empty, 11);

	internal void ReadIndex(ElementNode A_0)
	{
		A_0 = A_0.dcg(IndexName, A_0.NamespaceURI);
		// Index takes whatever dcg returns for this child; the trailing 0 is also the field's own
		// starting value.
		Index = A_0.dcg(TextLineFormatCollection.b(string.Empty, 6), string.Empty, 0);
	}

	internal void WriteIndex(ElementNode A_0)
	{
		A_0 = A_0.dch(IndexName, A_0.NamespaceURI);
		A_0.dch(TextLineFormatCollection.b(string.Empty, 11), string.Empty, Index);
	}
}
