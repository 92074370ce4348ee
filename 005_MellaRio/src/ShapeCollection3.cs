/*
 * Keeps a mixed list of plain string names and RangeRecord date entries, plus an active flag.
 * Entries come in through AddName, AddItem, AddShape and AddShapeDetailed. RemoveByKey and
 * RemoveByName delete the first entry that matches. ContainsMatch tests a cell and ContainsValue
 * tests a raw value against every entry; when the flag is set, null input (and a blank cell)
 * matches before any entry is checked. CopyFrom appends copies of another collection's entries and
 * takes over its flag.
 */
using System;
using System.Collections;
using System.Reflection;

//base collection
[DefaultMember("Item")]
internal partial class ShapeCollection3 :CollectionBase
{
    #region 内部变量

    /// <summary>
    /// Set by SetActive and CopyFrom, and cleared by RemoveByName(null); the lookup methods read it
    /// through GetActive.
    /// </summary>
    private bool isActive;
    internal string Title;
    #endregion
    #region 内部方法

    /// <summary>
    /// Removes at most one entry: the first RangeRecord whose kind equals kind and whose date parts
    /// agree down to that kind's precision. For example, kind Hour compares year, month, day and
    /// hour, and ignores the minute and second passed in. If nothing matches, the list is left
    /// unchanged.
    /// </summary>
    internal void RemoveByKey(ShapeKind kind,int year,int month,int day,int hour,
        int minute,int second)
    {
        for(int index = 0;index < this.Count;index++)
        {
            object item = Item(index);
            if(! (item is RangeRecord))
                continue;

            RangeRecord record = (RangeRecord) item;

            // A record of another kind never matches, even when its fields agree.
            if(record.GetKind() != kind)
                continue;

            bool matched;
            switch(kind)
            {
                case ShapeKind.Day:
                    matched = record.GetYear() == year && record.GetMonth() == month
                        && record.GetDay() == day;
                    break;
                case ShapeKind.Hour:
                    matched = record.GetYear() == year && record.GetMonth() == month
                        && record.GetDay() == day && record.GetHour() == hour;
                    break;
                case ShapeKind.Minute:
                    matched = record.GetYear() == year && record.GetMonth() == month
                        && record.GetDay() == day && record.GetHour() == hour
                        && record.GetMinute() == minute;
                    break;
                case ShapeKind.Month:
                    matched = record.GetYear() == year && record.GetMonth() == month;
                    break;
                case ShapeKind.Second:
                    matched = record.GetYear() == year && record.GetMonth() == month
                        && record.GetDay() == day && record.GetHour() == hour
                        && record.GetMinute() == minute && record.GetSecond() == second;
                    break;
                case ShapeKind.Year:
                    matched = record.GetYear() == year;
                    break;
                // A kind not listed here never matches, so nothing is removed.
                default:
                    matched = false;
                    break;
            }

            if(matched)
            {
                // Returning right after RemoveAt means the shifted indexes are never walked.
                InnerList.RemoveAt(index);
                return;
            }
        }

    }
    internal void RemoveByName(string name)
    {
        // A null name removes nothing; it only clears the active flag.
        if(name == null)
        {
            isActive = false;
            return;
        }

        for(int index = 0;index < Count;index++)
        {
            object item = Item(index);
            if(!(item is string))
                continue;

            // Exact, case-sensitive comparison by string value; only the first equal name is
            // removed.
            if((string) item != name)
                continue;

            InnerList.RemoveAt(index);
            return ;

        }
    }
    /// <summary>
    /// Appends to the current contents without clearing them.
    /// </summary>
    internal void CopyFrom(ShapeCollection3 source)
    {
        // The source's flag replaces this collection's flag rather than being combined with it.
        isActive = source.isActive;

        for(int index = 0;index < source.Count;index++)
        {
            object item = source.Item(index);
            if(item is RangeRecord)
            {
                RangeRecord original =(RangeRecord)item;
                // Each record is rebuilt through a new instance and CopyFrom, so the two
                // collections do not share record objects; other items are added as the same
                // references.
                RangeRecord copy = new RangeRecord();
                copy.CopyFrom(original);
                InnerList.Add(copy);
                continue;
            }

            InnerList.Add(item);
        }
    }
    /// <summary>
    /// When active, a null or blank cell matches at once. Without the flag, null and blank
    /// cells never match, and otherwise a cell matches a date entry by its own test or a text entry
    /// by equal display text.
    /// </summary>
    internal bool ContainsMatch(Cell5 cell)
    {
        if(this.GetActive())
        {
            if(cell == null)
                return true;

            if(cell.ValueKind() == StepKind.Blank)
                return true;
        }

        // These lines are reached with a null or blank cell only when the flag is off, so such
        // cells fail.
        if(cell == null)
            return false;

        if(cell.ValueKind() == StepKind.Blank)
            return false;

        for(int index = 0;index < Count;index++)
        {
            object item = Item(index);
            if(item is RangeRecord)
            {
                if(((RangeRecord)item).IsMatch(cell))
                    return true;
                continue;
            }

            // Non-record items compare their ToString text with the cell's display text,
            // case-sensitively.
            if(item.ToString().Equals(cell.DisplayText()))
                return true;
        }

        return false;
    }
    /// <summary>
    /// Works like ContainsMatch for a raw value: null matches only when active, records use
    /// IsMatch, and other items compare ToString text with value.ToString(); there is no blank
    /// test.
    /// </summary>
    internal bool ContainsValue(object value)
    {
        if(this.GetActive() && value == null)
            return true;

        if(value == null)
            return false;

        for(int index = 0;index < Count;index++)
        {
            object item = Item(index);
            if(item is RangeRecord)
            {
                if(((RangeRecord)item).IsMatch(value))
                    return true;
                continue;
            }

            if(item.ToString().Equals(value.ToString()))
                return true;
        }

        return false;
    }
    #endregion

    #region 属性
    public bool GetActive()
    {
        return this.isActive;
    }

    public void SetActive(bool value)
    {
        this.isActive = value;
    }

    public object Item(int index)
    {
        // An index outside 0..Count-1 throws from the underlying ArrayList.
        return InnerList[index];
    }
    #endregion

    #region 构造函数
    public ShapeCollection3()
    {
    }
    #endregion

    #region 方法
    internal void AddName(string name)
    {
        InnerList.Add(name);
    }
    internal void AddItem(RangeRecord record)
    {
        InnerList.Add(record);
    }
    internal void AddShape(ShapeKind kind,int year,int month,int day)
    {
        // The time parts are fixed at zero.
        RangeRecord record = new RangeRecord(kind,year,month,day,0,0,0);
        InnerList.Add(record);
    }
    internal void AddShapeDetailed(ShapeKind kind,int year,int month,int day,int hour,int minute,int second)
    {
        RangeRecord record = new RangeRecord(kind,year,month,day,hour,minute,second);
        InnerList.Add(record);
    }
    #endregion
}
