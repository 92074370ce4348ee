/*
 * Maps a name of a given kind to a replacement within a context. Returning null keeps the original
 * name.
 */
using Spire.Spreadsheet.Forms.Formula.Operations;

internal interface INameResolver
{
	string ResolveName(string name, NameType type, object context);
}
