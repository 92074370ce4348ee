/*
 * Holds a mixed list of plain strings and Element2 entries, each Element2 tagged with a SlotKind
 * granularity, and tests cells or raw values against them. Items are appended through the Add
 * methods, and RemoveMatching and RemoveNamed each delete at most the first hit. MatchesCriteria
 * and ContainsValue return true on the first item that matches. The shared IsModified flag makes
 * null values and blank cells count as matches. CopyFrom appends fresh Element2 copies but shares
 * every other item.
 */
using System;
using System.Collections;

internal partial class ElementCollection : CollectionBase
{
    /// <summary>
    /// When true, null values and blank cells match in MatchesCriteria and ContainsValue; CopyFrom
    /// carries it over and RemoveNamed(null) clears it.
    /// </summary>
    private bool isModified;
    internal string sourceName;

    public ElementCollection()
    {
    }

    public bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    /// <summary>
    /// Read-only, and items may be strings or Element2 objects, so callers type-test or cast what
    /// they get back.
    /// </summary>
    public object this[int index]
    {
        get { return InnerList[index]; }
    }

    /// <summary>
    /// Only Element2 items whose GroupingType equals kind are compared, and only down to that
    /// kind's granularity: for Day, just Year, Month and Day are checked, so the hour, minute and
    /// second arguments are ignored.
    /// </summary>
    internal void RemoveMatching(SlotKind kind, int year, int month, int day, int hour, int minute, int second)
    {
        for (int i = 0; i < Count; i++)
        {
            Element2 element = this[i] as Element2;
            if (element == null || element.GroupingType != kind)
                continue;

            bool matches;
            switch (kind)
            {
                case SlotKind.Year:
                    matches = element.Year == year;
                    break;
                case SlotKind.Month:
                    matches = element.Year == year && element.Month == month;
                    break;
                case SlotKind.Day:
                    matches = element.Year == year && element.Month == month && element.Day == day;
                    break;
                case SlotKind.Hour:
                    matches = element.Year == year && element.Month == month && element.Day == day
                        && element.Hour == hour;
                    break;
                case SlotKind.Minute:
                    matches = element.Year == year && element.Month == month && element.Day == day
                        && element.Hour == hour && element.Minute == minute;
                    break;
                case SlotKind.Second:
                    matches = element.Year == year && element.Month == month && element.Day == day
                        && element.Hour == hour && element.Minute == minute && element.Second == second;
                    break;
                // Any kind not listed above never matches, so nothing is removed for it.
                default:
                    matches = false;
                    break;
            }

            if (matches)
            {
                // Returning right after RemoveAt limits removal to one entry and keeps the loop
                // from running over shifted indices.
                InnerList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// A null name removes nothing and instead clears IsModified; otherwise only the first string
    /// item equal to name by ordinal comparison is removed.
    /// </summary>
    internal void RemoveNamed(string name)
    {
        if (name == null)
        {
            isModified = false;
            return;
        }
        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            if (item is string && (string)item == name)
            {
                InnerList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Appends to the existing items rather than replacing them; Element2 items become new
    /// instances, so later edits to one collection's elements do not reach the other, while strings
    /// and other items are shared.
    /// </summary>
    internal void CopyFrom(ElementCollection other)
    {
        isModified = other.isModified;
        for (int i = 0; i < other.Count; i++)
        {
            object item = other[i];
            if (item is Element2)
            {
                Element2 source = (Element2)item;
                Element2 copy = new Element2();
                copy.CopyFrom(source);
                InnerList.Add(copy);
            }
            else
            {
                InnerList.Add(item);
            }
        }
    }

    internal void AddText(string text)
    {
        InnerList.Add(text);
    }

    internal void AddElement(Element2 element)
    {
        InnerList.Add(element);
    }

    /// <summary>
    /// Hour, minute and second are set to zero.
    /// </summary>
    internal void AddNewElement(SlotKind kind, int year, int month, int day)
    {
        Element2 element = new Element2(kind, year, month, day, 0, 0, 0);
        InnerList.Add(element);
    }

    internal void AddElementWithValues(SlotKind kind, int year, int month, int day, int hour, int minute, int second)
    {
        Element2 element = new Element2(kind, year, month, day, hour, minute, second);
        InnerList.Add(element);
    }

    /// <summary>
    /// A cell counts as blank when it is null or its CurrentValueCategory is Blank, and such a cell
    /// matches only when IsModified is set.
    /// </summary>
    internal bool MatchesCriteria(Cell3 cell)
    {
        if (IsModified && (cell == null || cell.CurrentValueCategory == ValueKind5.Blank))
            return true;
        if (cell == null || cell.CurrentValueCategory == ValueKind5.Blank)
            return false;

        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            // Element2 items decide through their own Matches, while any other item compares its
            // ToString text with the cell's FormatValue text.
            if (item is Element2)
            {
                if (((Element2)item).Matches(cell))
                    return true;
            }
            else if (item.ToString().Equals(cell.FormatValue()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Follows the same rules as MatchesCriteria for a raw value: null plays the part of a blank
    /// cell, and non-Element2 items compare the ToString text of both sides.
    /// </summary>
    internal bool ContainsValue(object value)
    {
        if (IsModified && value == null)
            return true;
        if (value == null)
            return false;

        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            if (item is Element2)
            {
                if (((Element2)item).Matches(value))
                    return true;
            }
            else if (item.ToString().Equals(value.ToString()))
            {
                return true;
            }
        }
        return false;
    }
}
