/*
 * Maps a name of a given kind, within a caller-supplied context object, to a string.
 */
namespace Spire.Spreadsheet
{
    internal interface INameResolver
    {
        string Resolve(string name, Spire.Spreadsheet.Forms.Formula.Operations.NameType nameType, object context);
    }
}
