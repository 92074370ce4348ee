/*
 * Holds the shared lookup state for processing one workbook: hash tables for styles, borders,
 * fonts, fills, number formats, cell styles, colors, sheets, relations and defined names, plus a
 * shared item list and lookup tables. The constructor starts every collection empty, sets the
 * sheet root prefix and copies the standard width from the evaluation context. Defined names are
 * stored as DefinedName3 objects keyed by name and resolved against the whole name table.
 */
using System.Collections;

internal class WorkbookContext3
{
    internal double standardWidth;
    internal EvaluationContext context;
    internal Hashtable styleTable;
    internal Hashtable borderTable;
    internal Hashtable definedNames;
    internal Hashtable fontTable;
    internal Hashtable fillTable;
    internal Hashtable numberFormatTable;
    internal Hashtable cellStyleTable;
    internal Hashtable colorTable;
    internal PackageArchive package;
    internal Hashtable sheetTable;
    internal Hashtable relationTable;
    internal ArrayList sharedItems;
    internal LookupTables lookupTables;
    internal string rootPrefix;
    internal Hashtable extraTable;

    /// <summary>
    /// A missing name gives null because the Hashtable indexer returns null for absent keys;
    /// otherwise resolution is handed to ahua together with the full table.
    /// </summary>
    internal string GetDefinedName(string name)
    {
        DefinedName3 definedName = (DefinedName3)this.definedNames[name];
        if (definedName == null)
        {
            return null;
        }
        return definedName.ahua(this.definedNames);
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException when the name is already present, so each name can be
    /// added only once.
    /// </summary>
    internal void AddDefinedName(string name, string formula, ArrayList references)
    {
        this.definedNames.Add(name, new DefinedName3(formula, references));
    }

    internal WorkbookContext3(EvaluationContext source)
    {
        rootPrefix = "Sheet";
        context = source;
        // The width is copied once here as a double, so later changes in the source are not seen.
        standardWidth = context.afnx().tel();
        styleTable = new Hashtable();
        borderTable = new Hashtable();
        fontTable = new Hashtable();
        definedNames = new Hashtable();
        numberFormatTable = new Hashtable();
        cellStyleTable = new Hashtable();
        colorTable = new Hashtable();
        sheetTable = new Hashtable();
        fillTable = new Hashtable();
        relationTable = new Hashtable();
        sharedItems = new ArrayList();
        lookupTables = new LookupTables();
        extraTable = new Hashtable();
    }
}
