/*
 * Declares a contract for resolving a name into a string.
 */
using Spire.Spreadsheet.Forms.Formula.Operations;

internal interface INameResolver
{
 /// <summary>
 /// The NameType and an untyped context object are passed along with the name.
 /// </summary>
 string ResolveName(string name,NameType nameType,object context);
}
