/*
 * Creates a properties part for a chunk collection, wraps it in a package part, registers and adds
 * that part, then links both ways.
 */
using Spire.Presentation.Collections;

internal sealed partial class SlideShapeConverter
{
	private static void InitializeTextFormat(ChunkCollection collection)
	{
		int key = 6;
		collection.dfo = new PresentationPropertiesPart(collection);
		collection.dfo.amrm();
		PackagePart part = new PackagePart(TextLineFormatCollection.b("", key));
		part.aerh = collection.dfo;
		part.aere = TextLineFormatCollection.b("", key);
		collection.dgk.axyh(TextLineFormatCollection.b("", key), part.aerd);
		collection.dgq(part);
		// Closes the two-way link: the package part holds the properties in aerh, and the
		// properties now hold the part.
		collection.dfo.dab = part;
	}
}
