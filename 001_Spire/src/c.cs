/*
 * Wraps XML-like element nodes in small model classes and holds per-calendar formatting data.
 * NodeWrapperCollection reads a node's children into AttributeNode wrappers and, on save, writes
 * each wrapper under a newly created container element. NodeAttributeStore reads two string
 * attributes from a node and writes them onto a new child element. CalendarData resolves a
 * calendar name through a fixed, case-insensitive table and fills its pattern arrays, letting null
 * arguments fall back to related arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Internal.Utilities;

class NodeWrapperCollection : ElementBase2, IEnumerable
{
    internal override void LoadItems(ElementNode node)
    {
        ElementNode[] children = node.dck(TextLineFormatCollection.b("FNnL", 11), TextLineFormatCollection.b("FNnL", 11));

        // Clearing first makes a repeated load replace the list rather than append to it.
        this.items.Clear();
        foreach (ElementNode item in children)
            this.items.Add(new AttributeNode(item));
    }

    internal override void Save(ElementNode node)
    {
        // An empty collection writes nothing, not even the container element.
        if (this.Count == 0)
            return;

        // The node is reassigned to the new container, so each item's element is created inside it
        // rather than beside it.
        node = node.dch(TextLineFormatCollection.b("FNnL", 12), TextLineFormatCollection.b("FNnL", 12));
        foreach (AttributeNode item in this)
        {
            ElementNode child = node.dch(TextLineFormatCollection.b("FNnL", 12), TextLineFormatCollection.b("FNnL", 12));
            item.Save(child);
        }
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public AttributeNode this[int index]
    {
        get
        {
            return (AttributeNode)this.items[index];
        }
    }

    /// <summary>
    /// Returns the new item's index, as ArrayList.Add reports it.
    /// </summary>
    internal int Add(AttributeNode item)
    {
        return this.items.Add(item);
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    #region Fields
    ArrayList items = new ArrayList();
    #endregion
}

/// <summary>
/// Holds two strings that move between node attributes and a child element.
/// </summary>
class NodeAttributeStore
{
    internal void ReadAttributes(ElementNode node)
    {
        this.firstValue = node.GetAttribute(TextLineFormatCollection.b("5yu0", 7), "");
        this.secondValue = node.GetAttribute(TextLineFormatCollection.b("5yu0", 7), "");
    }

    internal void WriteAttributes(ElementNode node)
    {
        // The values go onto a newly created child element, not onto the node passed in.
        ElementNode child = node.dch(TextLineFormatCollection.b("FNnL", 12), TextLineFormatCollection.b("FNnL", 12));
        child.SetAttribute(TextLineFormatCollection.b("5yu0", 12), "", this.firstValue);
        child.SetAttribute(TextLineFormatCollection.b("5yu0", 12), "", this.secondValue);
    }

    #region Fields
    string firstValue, secondValue;
    #endregion
}

class CalendarData
{
    internal string CalendarName;
    internal Calendar Calendar;
    internal string[] LongPatterns;
    internal string[] ShortPatterns;

    internal string[] MonthPatterns;
    internal string[] AbbreviatedMonthPatterns;
    internal string[] DayPatterns;
    internal string[] ShortDayPatterns;

    internal string[] EraPatterns;
    /// <summary>
    /// Two-entry fallback shared by every instance created without era patterns.
    /// </summary>
    private static readonly string[] defaultEraPatterns = new string[] { string.Empty, string.Empty };

    /// <summary>
    /// The comparer makes name lookups ignore case, and every CalendarData with the same name
    /// shares one Calendar instance from this table.
    /// </summary>
    private static readonly IDictionary calendars = new Hashtable(StringComparer.InvariantCultureIgnoreCase) { { TextLineFormatCollection.b("1/y2u1", 14), new GregorianCalendar() },{ TextLineFormatCollection.b("4z0EdE", 14), new HijriCalendar() },
	{ TextLineFormatCollection.b("3dF.1/xEz21m2", 14), new ThaiBuddhistCalendar() },{ TextLineFormatCollection.b("22EEb1y", 14), new HebrewCalendar() },{ TextLineFormatCollection.b("3XdEY2cEw", 14), new JapaneseCalendar() },
	{ TextLineFormatCollection.b("X2bEc1z", 14), new KoreanCalendar() } };

    internal CalendarData(string calendarName, string[] longPatterns, string[] shortPatterns, string[] monthPatterns, string[] abbreviatedMonthPatterns, string[] dayPatterns, string[] shortDayPatterns, string[] eraPatterns)
    {
        const int num = 1;

        this.CalendarName = calendarName;
        // The Hashtable indexer yields null for an unknown name, which routes that case to the
        // exception below.
        this.Calendar = (Calendar)calendars[calendarName];
        if (this.Calendar == null)
            throw new AppException(TextLineFormatCollection.b("tEJf3y22A1T121y wewz2p2EdA44A2", num) + calendarName);

        this.LongPatterns = longPatterns;
        // A null argument makes the short and long patterns the same array reference, so editing
        // one edits the other.
        this.ShortPatterns = shortPatterns ?? LongPatterns;

        this.MonthPatterns = monthPatterns;
        this.AbbreviatedMonthPatterns = abbreviatedMonthPatterns ?? MonthPatterns;
        this.DayPatterns = dayPatterns ?? MonthPatterns;
        this.ShortDayPatterns = shortDayPatterns ?? DayPatterns;

        // Any null argument on these lines shares an existing array rather than copying it.
        this.EraPatterns = eraPatterns ?? defaultEraPatterns;
    }
}
