/*
 * Holds the items of one pivot field and exposes the underlying list of PivotItem2 records as
 * PivotItem wrappers built on demand. Items are appended either blank or with a caption that must
 * be unique, and lookups scan the list in order. The constructor does not set itemList, so it must
 * be assigned before any item method runs.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.PivotTables.Enums;
using System;
using System.Reflection;

[DefaultMember("Item")]
internal class PivotItemCollection : CollectionExtended<PivotItem>
{
    internal ItemCollection2 itemList;
    private PivotField pivotField_0;
    /// <summary>
    /// Requires a PivotField parent; null or any other type throws ArgumentException.
    /// </summary>
    public PivotItemCollection(object object_1)
    {
        PivotField field;
        field = object_1 as PivotField;
        if (field == null)
        {
            throw new ArgumentException("parent type is error");
        }
        this.pivotField_0 = field;
    }

    public PivotField ParentField()
    {
        return this.pivotField_0;
    }

    public PivotItem GetItemAt(int int_0)
    {
        // Makes a fresh wrapper on every call, so two calls with the same index return different
        // objects that share one record.
        PivotItem item = new PivotItem(this);
        PivotItem2 class2 = this.itemList.method_1(int_0);
        item.itemData = class2;
        return item;
    }

    public PivotItem FindItemByCaption(string string_0)
    {
        int num = 0;
        // The first match in list order wins. A null search matches an item with no caption, other
        // captions compare case-sensitively, and null is returned when nothing matches.
        while (num < this.ItemCount())
        {
            object obj2 = this.GetItemAt(num).UserCaption;
            if (obj2 == null)
            {
                if (string_0 == null)
                {
                    return this.GetItemAt(num);
                }
            }
            else if (obj2.ToString().Equals(string_0))
            {
                return this.GetItemAt(num);
            }
            num++;
        }
        return null;
    }

    public int ItemCount()
    {
        return this.itemList.method_3();
    }

    public int AddItem(PivotItem pivotItem_0)
    {
        PivotItem2 item = new PivotItem2(this.itemList);
        this.itemList.method_0(item);
        // The new record is last, so its index is the count minus one; with three items before the
        // add, this returns 3.
        return (this.ItemCount() - 1);
    }

    public int AddUniqueItem(PivotItem pivotItem_0, XlsPivotField xlsPivotField_0)
    {
        if (pivotItem_0.UserCaption == null)
        {
            return -1;
        }
        for (int i = 0; i < this.itemList.method_3(); i++)
        {
            // An existing item without a caption also blocks the add. With captions A and B,
            // adding C returns 2 while adding A returns -1.
            if ((this.itemList.method_1(i).method_17() == null) || (pivotItem_0.UserCaption == null) || this.itemList.method_1(i).method_17().Equals(pivotItem_0.UserCaption))
            {
                return -1;
            }
        }
        PivotItem2 item = new PivotItem2(this.itemList, xlsPivotField_0.class1614_0);
        item.string_0 = pivotItem_0.UserCaption;
        this.itemList.method_0(item);
        return (this.ItemCount() - 1);
    }

    public int CountHidden()
    {
        int num = 0;
        // Counts records whose method_1 is true, the same flag that PivotItem.IsHidden returns.
        foreach (object obj2 in this.itemList.arrayList_0)
        {
            if (((PivotItem2) obj2).method_1())
            {
                num++;
            }
        }
        return num;
    }
}
