/*
 * Keeps link data for one Workbook3 host: AddLink stores a ParseContext per integer id in linkMap,
 * and GetLinkTarget reads the hvb field of that context back. The constructor creates only linkMap
 * and IndexMap. rowMap, aliasMap, SheetMap and NameMap stay null until a caller assigns them, so
 * LoadRowMap or the RowMap setter has to run before CopyRows or CopyColumns. Those two methods
 * append records from rowMap into the caller's list, each under its own key.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
internal class LinkTable
{
    internal Workbook3 Host;
    /// <summary>
    /// Filled only from outside, through LoadRowMap or the RowMap setter; ReadRowMap and the getter
    /// return the same instance.
    /// </summary>
    private Hashtable rowMap;
    private Hashtable linkMap;
    private Hashtable aliasMap;
    internal Hashtable SheetMap;
    internal Hashtable NameMap;
    internal Hashtable IndexMap;
    internal string FileName;
    internal ArrayList Entries = new ArrayList();
    /// <summary>
    /// Unlike rowMap and aliasMap, this map is created up front, so PendingMap never returns null
    /// unless a caller assigns null.
    /// </summary>
    private Hashtable pendingMap = new Hashtable();
    internal ArrayList Extras = new ArrayList();
    internal LinkTable(Workbook3 host)
    {
        Host = host;
        linkMap = new Hashtable();
        IndexMap = new Hashtable();
    }
    /// <summary>
    /// Rejects a name when ValueFormatter.anhc gives a length below 1. Hashtable.Add throws
    /// ArgumentException on a repeated id, so each id can be registered only once.
    /// </summary>
    internal void AddLink(Workbook2 workbook, int id, string name, string path)
    {
        int length;
        ParseContext context;
        length = ValueFormatter.anhc(name);
        if (length < 1)
        {
            throw (new ApplicationException(RecordTableEnumerator.b("", 2) + name));
        }
        // The context keeps this table and the workbook alongside the id, name and path fields set
        // below.
        context = new ParseContext(this, workbook);
        context.huy = id;
        context.huz = name;
        context.hva = path;
        linkMap.Add(id, context);
    }
    /// <summary>
    /// Throws ApplicationException for an id that AddLink never registered, instead of returning
    /// null.
    /// </summary>
    internal Workbook2 GetLinkTarget(int id)
    {
        if (linkMap.ContainsKey(id) == false)
        {
            throw (new ApplicationException(RecordTableEnumerator.b("", 15)));
        }
        return ((ParseContext)linkMap[id]).hvb;
    }

    internal void LoadRowMap(Hashtable map)
    {
        rowMap = map;
    }
    internal Hashtable ReadRowMap()
    {
        return rowMap;
    }

    internal Hashtable RowMap
    {
        get
        {
            return rowMap;
        }
        set
        {
            rowMap = value;
        }
    }

    internal Hashtable AliasMap
    {
        get
        {
            return aliasMap;
        }
        set
        {
            aliasMap = value;
        }
    }

    internal Hashtable LinkMap
    {
        get
        {
            return linkMap;
        }
        set
        {
            linkMap = value;
        }
    }

    internal Hashtable PendingMap
    {
        get
        {
            return pendingMap;
        }
        set
        {
            pendingMap = value;
        }
    }
    internal Hashtable ReadLinkMap()
    {
        return linkMap;
    }

    /// <summary>
    /// Each AppendRecords call reads from rowMap into target under the same key.
    /// </summary>
    internal void CopyRows(ArrayList target)
    {
        string key = RecordTableEnumerator.b("", 14);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
    }
    /// <summary>
    /// Like CopyRows but with a different key; it also reads rowMap.
    /// </summary>
    internal void CopyColumns(ArrayList target)
    {
        string key = RecordTableEnumerator.b("", 8);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
        XmlRecordReader.AppendRecords(rowMap, target, key);
    }
}
