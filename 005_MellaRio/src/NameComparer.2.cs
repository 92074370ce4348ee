/*
 * Orders BlobInfo items by name, ignoring case unless caseSensitive is set; string.Compare uses
 * the current culture.
 */
using System.Collections.Generic;

internal partial class NameComparer : IComparer<BlobInfo>
{
	private bool caseSensitive;

	internal NameComparer(bool caseSensitive)
	{
		this.caseSensitive = caseSensitive;
	}

	int IComparer<BlobInfo>.Compare(BlobInfo x, BlobInfo y)
	{
		return string.Compare(x.GetName(), y.GetName(), !this.caseSensitive);
	}
}
