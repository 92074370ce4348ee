/*
 * Groups four ArrayList collections, for rows, columns, formats and links, each starting empty.
 */
using System.Collections;

internal class CollectionGroup
{
	internal ArrayList Rows = new ArrayList();

	internal ArrayList Columns = new ArrayList();

	internal ArrayList Formats = new ArrayList();

	internal ArrayList Links = new ArrayList();
}
