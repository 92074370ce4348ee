/*
 * Declares a callback that turns an untyped item list and a flag into an object.
 */
namespace Spire.Spreadsheet
{
    internal delegate object ListEvaluator(System.Collections.ArrayList items, bool flag);
}
