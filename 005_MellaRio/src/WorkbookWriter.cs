/*
 * Serializes workbook-level lists as records into an in-memory buffer and passes it to
 * PackageWriter.smethod_1 under a given name. WriteWorkbook writes a fixed order of sections
 * between types 278 and 279. Names, fonts, shared items, groups and the palette come from the
 * workbook's Sheets() object, and five further lists come from the context's class2766_0. Most
 * sections write a begin record carrying the item count, one record per item, and an end record.
 * Save closes and clears the buffer, so each instance saves only once.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class WorkbookWriter
{
    private WorkbookContext context;

    private Workbook2 workbook;

    private MemoryStream buffer;

    private PackageWriter packageWriter;

    internal WorkbookWriter(PackageWriter writer, WorkbookContext workbookContext)
    {
        context = workbookContext;
        packageWriter = writer;
        workbook = workbookContext.class1580_0;
        buffer = new MemoryStream();
    }
    internal void Save(string name, OutputStream output)
    {
        WriteWorkbook();
        PackageWriter.smethod_1(name, buffer, output);
        buffer.Close();
        buffer = null;
    }
    /// <summary>
    /// This call order is the order of sections in the output, so reordering the calls changes the
    /// written layout.
    /// </summary>
    private void WriteWorkbook()
    {
        RecordHeader workbookBegin = new RecordHeader(278);
        workbookBegin.method_0(buffer);
        WriteNameRecords();
        WriteFontRecords();
        WriteItems(context.class2766_0);
        WriteEntries(context.class2766_0);
        WriteValidations(context.class2766_0);
        WriteSecondaryValidations(context.class2766_0);
        WriteConditionalRules(context.class2766_0);
        WriteSharedItems();
        WriteGroups();
        WritePalette();
        RecordHeader workbookEnd = new RecordHeader(279);
        workbookEnd.method_0(buffer);
    }
    private void WritePalette()
    {
        RecordHeader paletteBegin = new RecordHeader(473);
        paletteBegin.method_0(buffer);
        RecordHeader colorsBegin = new RecordHeader(565);
        colorsBegin.method_0(buffer);
        // Exactly 64 palette entries are always written, even when other sections are empty. Each
        // entry holds the alpha, red, green and blue parts of the color that method_11 returns for
        // its index.
        for (int i = 0; i < 64; i++)
        {
            Color color = workbook.Sheets().method_32().method_11(i);
            PaletteColor paletteColor = new PaletteColor(color.A, color.R, color.G, color.B);
            paletteColor.method_0(buffer);
        }
        RecordHeader colorsEnd = new RecordHeader(566);
        colorsEnd.method_0(buffer);
        RecordHeader paletteEnd = new RecordHeader(474);
        paletteEnd.method_0(buffer);
    }
    private void WriteGroups()
    {
        GroupCollection groups = workbook.Sheets().method_167();
        // A null collection skips the whole section. An empty collection still writes the
        // collection record and the 509 end record.
        if (groups == null)
        {
            return;
        }
        int count = groups.Count;
        GroupCollectionRecord groupsRecord = new GroupCollectionRecord(groups);
        groupsRecord.method_0(buffer);
        for (int i = 0; i < count; i++)
        {
            PivotTableStyle style = groups.method_8(i);
            WriteGroup(style);
        }
        RecordHeader groupsEnd = new RecordHeader(509);
        groupsEnd.method_0(buffer);
    }
    private void WriteGroup(PivotTableStyle style)
    {
        TableGroupRecord groupRecord = new TableGroupRecord(style);
        groupRecord.method_0(buffer);
        // The member count is taken once before the loop. Each member is written as a
        // GroupMemberRecord between the group record and the 511 end record.
        for (int count = style.method_3().Count, j = 0; j < count; j++)
        {
            GroupMemberRecord memberRecord = new GroupMemberRecord(style.method_3().method_1(j));
            memberRecord.method_0(buffer);
        }
        RecordHeader groupEnd = new RecordHeader(511);
        groupEnd.method_0(buffer);
    }
    private void WriteNameRecords()
    {
        System.Collections.ArrayList arrayList = workbook.Sheets().method_107();
        // An empty list writes nothing, not even a begin and end pair. Fonts, items, entries, both
        // validation lists, conditional rules and shared items below follow the same rule.
        if (arrayList.Count == 0)
        {
            return;
        }
        RecordHeader namesBegin = new RecordHeader(615, arrayList.Count);
        namesBegin.method_0(buffer);
        for (int i = 0; i < arrayList.Count; i++)
        {
            NameRecord2 nameRecord = (NameRecord2)arrayList[i];
            RangePairRecord rangePair = new RangePairRecord();
            // method_13 and method_12 of each name record go to method_7 in that order.
            rangePair.method_7(nameRecord.method_13(), nameRecord.method_12());
            rangePair.method_0(buffer);
        }
        RecordHeader namesEnd = new RecordHeader(616);
        namesEnd.method_0(buffer);
    }
    private void WriteFontRecords()
    {
        System.Collections.ArrayList arrayList = workbook.Sheets().method_104();
        if (arrayList.Count == 0)
        {
            return;
        }
        RecordHeader fontsBegin = new RecordHeader(611, arrayList.Count);
        fontsBegin.method_0(buffer);
        foreach (FontRecord font in arrayList)
        {
            LinkRecord linkRecord = new LinkRecord();
            // Each font record is converted with the workbook passed along to method_7.
            linkRecord.method_7(font, workbook);
            linkRecord.method_0(buffer);
        }
        RecordHeader fontsEnd = new RecordHeader(612);
        fontsEnd.method_0(buffer);
    }
    private void WriteItems(ExportLists lists)
    {
        System.Collections.ArrayList items = lists.arrayList_0;
        if (items.Count == 0)
        {
            return;
        }
        RecordHeader itemsBegin = new RecordHeader(603, items.Count);
        itemsBegin.method_0(buffer);
        foreach (ItemData item in items)
        {
            ItemRecord itemRecord = new ItemRecord(workbook);
            itemRecord.method_7(item);
            itemRecord.method_0(buffer);
        }
        RecordHeader itemsEnd = new RecordHeader(604);
        itemsEnd.method_0(buffer);
    }
    private void WriteEntries(ExportLists lists)
    {
        System.Collections.ArrayList entries = lists.arrayList_1;
        if (entries.Count == 0)
        {
            return;
        }
        RecordHeader entriesBegin = new RecordHeader(613, entries.Count);
        entriesBegin.method_0(buffer);
        foreach (Entry entry in entries)
        {
            EntryRecord entryRecord = new EntryRecord();
            entryRecord.method_7(entry);
            entryRecord.method_0(buffer);
        }
        RecordHeader entriesEnd = new RecordHeader(614);
        entriesEnd.method_0(buffer);
    }
    private void WriteValidations(ExportLists lists)
    {
        System.Collections.ArrayList validations = lists.arrayList_2;
        if (validations.Count == 0)
        {
            return;
        }
        RecordHeader validationsBegin = new RecordHeader(626, validations.Count);
        validationsBegin.method_0(buffer);
        for (int i = 0; i < validations.Count; i++)
        {
            ItemRecord2 item = (ItemRecord2)validations[i];
            ValidationRecord validationRecord = new ValidationRecord();
            validationRecord.method_7(item);
            validationRecord.method_0(buffer);
        }
        RecordHeader validationsEnd = new RecordHeader(627);
        validationsEnd.method_0(buffer);
    }
    /// <summary>
    /// Uses the same ItemRecord2 and ValidationRecord handling as WriteValidations, but reads
    /// arrayList_3 and writes between types 617 and 618 instead of 626 and 627.
    /// </summary>
    private void WriteSecondaryValidations(ExportLists lists)
    {
        System.Collections.ArrayList validations = lists.arrayList_3;
        if (validations.Count == 0)
        {
            return;
        }
        RecordHeader validationsBegin = new RecordHeader(617, validations.Count);
        validationsBegin.method_0(buffer);
        for (int i = 0; i < validations.Count; i++)
        {
            ItemRecord2 item = (ItemRecord2)validations[i];
            ValidationRecord validationRecord = new ValidationRecord();
            validationRecord.method_7(item);
            validationRecord.method_0(buffer);
        }
        RecordHeader validationsEnd = new RecordHeader(618);
        validationsEnd.method_0(buffer);
    }
    private void WriteConditionalRules(ExportLists lists)
    {
        System.Collections.ArrayList rules = lists.arrayList_4;
        if (rules.Count == 0)
        {
            return;
        }
        RecordHeader rulesBegin = new RecordHeader(619, rules.Count);
        rulesBegin.method_0(buffer);
        for (int i = 0; i < rules.Count; i++)
        {
            ConditionalRule rule = (ConditionalRule)rules[i];
            ConditionalRecord conditionalRecord = new ConditionalRecord();
            conditionalRecord.method_7(rule);
            conditionalRecord.method_0(buffer);
        }
        RecordHeader rulesEnd = new RecordHeader(620);
        rulesEnd.method_0(buffer);
    }
    private void WriteSharedItems()
    {
        SharedItemCollection items = workbook.Sheets().method_108();
        // The count read here drives the empty check and the begin record, while the loop re-reads
        // items.Count on each pass.
        int count = items.Count;
        if (count == 0)
        {
            return;
        }
        RecordHeader itemsBegin = new RecordHeader(505, count);
        itemsBegin.method_0(buffer);
        for (int i = 0; i < items.Count; i++)
        {
            CellFormat5 item = items.method_3(i);
            SharedItemRecord itemRecord = new SharedItemRecord();
            // Every shared item is written with false as the second argument to method_7.
            itemRecord.method_7(item, false, workbook);
            itemRecord.method_0(buffer);
        }
        RecordHeader itemsEnd = new RecordHeader(506);
        itemsEnd.method_0(buffer);
    }
}
