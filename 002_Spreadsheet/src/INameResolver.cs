/*
 * Turns a name of a given NameType, within a context, into a string.
 */
using Spire.Spreadsheet.Forms.Formula.Operations;

internal interface INameResolver
{
    string Resolve(string name, NameType type, object context);
}
