/*
 * Groups the Hashtables the evaluator reads, including engineNames, which is keyed by engine, and
 * airc, which is keyed by sheet token.
 */
using System.Collections;

partial class WorkbookContext
{
    internal bool isCalculated;

    public Hashtable engineNames;

    internal Hashtable rangeTable;

    internal Hashtable nameTable;

    internal Hashtable valueTable;

    public Hashtable aira;

    public Hashtable formulaCache;

    public Hashtable airc;
}
