/*
 * Groups the per-sheet tables the evaluator reads: enginePrefixes gives reference prefixes per
 * engine, formulaEngines maps sheet names to engines, plus index tables.
 */
using System.Collections;
using System.Web;
using System.Windows.Forms;
using System.Xml.XPath;
internal class SheetContext
{
    internal bool isLoaded;
    public System.Collections.Hashtable enginePrefixes;
    internal System.Collections.Hashtable columnIndexes;
    internal System.Collections.Hashtable rowIndexes;
    internal System.Collections.Hashtable nameIndexes;
    public System.Collections.Hashtable sheetLookup;
    public System.Collections.Hashtable sheetNames;
    public System.Collections.Hashtable formulaEngines;
}
