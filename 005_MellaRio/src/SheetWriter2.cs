/*
 * Serializes a workbook into a nested, numbered record stream through the shared writer class61_0.
 * WriteWorksheet wraps WriteWorksheetContent, which writes, in this order, workbook properties,
 * view settings, defined names, the CellFormat2 from Options() and, when method_88 has entries,
 * the cells, each under its own numbered WriterScope. Cells are dispatched by kind to string,
 * related or array-formula writers, and string cells go deeper into column rules and per-key data
 * records with their row values. The nesting of using blocks shapes the output, and the order of
 * calls fixes the order of fields. WriteSharedStrings and WritePageSetup are separate entry points
 * that WriteWorksheet does not call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class SheetWriter2 : BinaryWriterBase
{
    /// <summary>
    /// The context and workbook are passed to the base by reference, and flags defaults to 3 when
    /// the caller omits it.
    /// </summary>
    internal SheetWriter2(ExportContext context, ref Workbook2 workbook, byte flags = 3)
        : base(ref context, ref workbook, flags)
    {
    }

    internal void WriteWorksheet(Workbook2 workbook)
    {
        // The outer scope, opened with the default tag, wraps the whole body, so every record
        // WriteWorksheetContent emits is nested inside it.
        using (WriterScope scope = new WriterScope(ref class61_0))
        {
            WriteWorksheetContent(workbook);
        }
        return;
    }

    /// <summary>
    /// Each section gets its own tagged scope: 0 properties, 1 view settings, 3 defined names, 0x0f
    /// (15) cell format, 5 cells. Changing the call order changes the order of sections in the
    /// output.
    /// </summary>
    internal void WriteWorksheetContent(Workbook2 workbook)
    {
        using (WriterScope scope = new WriterScope(ref class61_0, 0, 0))
        {
            WriteWorkbookProperties(workbook);
        }
        using (WriterScope scope = new WriterScope(ref class61_0, 1, 0))
        {
            WriteViewSettings(workbook);
        }
        using (WriterScope scope = new WriterScope(ref class61_0, 3, 0))
        {
            WriteDefinedNames(workbook);
        }
        using (WriterScope scope = new WriterScope(ref class61_0, 0x0f, 0))
        {
            WriteCellFormat(workbook.Options());
        }
        // When method_88 is empty, the cells section is left out entirely rather than written as
        // an empty scope tagged 5.
        if (workbook.Sheets().method_88().Count > 0)
        {
            using (WriterScope scope = new WriterScope(ref class61_0, 5, 0))
            {
                WriteCells(workbook);
            }
        }
        return;
    }

    /// <summary>
    /// Writes the entries of tableSchemas.arrayList_0 in list order, one record each. An empty list
    /// writes nothing, and an entry that is not a string throws InvalidCastException at the cast.
    /// </summary>
    internal void WriteSharedStrings(Workbook2 workbook)
    {
        int index = 0;

        while (index < workbook.tableSchemas.arrayList_0.Count)
        {
            string text = (string)workbook.tableSchemas.arrayList_0[index];
            this.WriteSharedString(text);
            index++;
        }
        return;
    }

    internal void WriteSharedString(string value)
    {
        // Each string gets its own scope tagged 0, with the text as field 0x19 (25).
        using (WriterScope scope = new WriterScope(ref this.class61_0, 0, 0))
        {
            this.class61_0.method_46(0x19, value);
        }
        return;
    }

    /// <summary>
    /// The three int.Parse calls throw FormatException on non-numeric text and
    /// ArgumentNullException on null, so string_2, string_0 and string_3 must hold integers.
    /// string_1 is written without a null check, while string_4 is written only when present.
    /// </summary>
    internal void WritePageSetup(ChartFormatSettings settings)
    {
        using (WriterScope scope = new WriterScope(ref this.class61_0, 0, 0))
        {
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 1, 0))
            {
                this.class61_0.method_16(int.Parse(settings.string_2));
            }
            this.class61_0.method_46(2, settings.string_1);
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 3, 0))
            {
                this.class61_0.method_16(int.Parse(settings.string_0));
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 5, 0))
            {
                this.class61_0.method_27(settings.bool_1);
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 9, 0))
            {
                this.class61_0.method_27(settings.bool_3);
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 15, 0))
            {
                this.class61_0.method_16(int.Parse(settings.string_3));
            }
            if (settings.string_4 != null)
            {
                using (WriterScope innerScope = new WriterScope(ref this.class61_0, 12, 0))
                {
                    this.class61_0.method_31(settings.string_4);
                }
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 13, 0))
            {
                this.class61_0.method_27(settings.bool_4);
            }
            // Print settings nest under 0x15 (21) and sheet flags under 0x18 (24), after all the
            // simple fields.
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 0x15, 0))
            {
                this.WritePrintSettings(settings);
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 0x18, 0))
            {
                this.WriteSheetFlags(settings);
            }
        }
        return;
    }

    internal void WriteSheetFlags(ChartFormatSettings settings)
    {
        // Each method_101(n) … method_102() pair brackets one value under number n, the same way a
        // scope does elsewhere. The three booleans are always written, even when false: bool_5 as
        // 4, bool_7 as 5, bool_8 as 9.
        this.class61_0.method_101(4);
        this.class61_0.method_27(settings.bool_5);
        this.class61_0.method_102();
        this.class61_0.method_101(5);
        this.class61_0.method_27(settings.bool_7);
        this.class61_0.method_102();
        this.class61_0.method_101(9);
        this.class61_0.method_27(settings.bool_8);
        this.class61_0.method_102();
        // string_8 is optional and is written as field 0 only when it is not null.
        if (settings.string_8 != null)
        {
            this.class61_0.method_46(0, settings.string_8);
        }
        return;
    }

    internal void WritePrintSettings(ChartFormatSettings settings)
    {
        // Each of the three settings is optional and is skipped when null, so an all-null settings
        // object leaves its parent scope empty.
        if (settings.string_5 != null)
        {
            this.class61_0.method_46(0, settings.string_5);
        }
        if (settings.string_6 != null)
        {
            this.class61_0.method_46(1, settings.string_6);
        }
        if (settings.string_7 != null)
        {
            // Convert.ToInt32 throws FormatException on non-numeric text, and null never reaches
            // it because of the check above.
            using (WriterScope scope = new WriterScope(ref this.class61_0, 2, 0))
            {
                this.class61_0.method_16(Convert.ToInt32(settings.string_7));
            }
        }
        return;
    }

    internal void WriteCells(Workbook2 workbook)
    {
        // Walks the same method_88 collection that WriteWorksheetContent checked for entries
        // before opening this section.
        CellCollection cells = workbook.Sheets().method_88();
        int index = 0;

        while (index < cells.Count)
        {
            Cell3 cell = cells.method_0(index);
            string text = cell.method_29();

            // Cells whose method_29 text is null, empty or only whitespace are skipped. For
            // example, "  " trims to length 0 and writes nothing.
            if ((text != null) && (text.Trim().Length != 0))
            {
                CellKind2 kind = cell.method_0();

                // Only kinds const_3, const_0 and const_4 are written, and every other kind is
                // silently skipped. All three branches call WriteCell, which dispatches on the
                // kind again.
                if (kind == CellKind2.const_3)
                {
                    this.WriteCell(cell);
                }
                else if (kind == CellKind2.const_0)
                {
                    this.WriteCell(cell);
                }
                else if (kind == CellKind2.const_4)
                {
                    this.WriteCell(cell);
                }
            }
            index++;
        }
        return;
    }

    internal void WriteCell(Cell3 cell)
    {
        // const_0 goes to the string writer and const_4 to the related writer. Anything else,
        // which coming from WriteCells can only be const_3, falls through to the array-formula
        // writer.
        if (cell.method_0() == CellKind2.const_0)
        {
            this.WriteStringCell(cell);
            return;
        }
        if (cell.method_0() == CellKind2.const_4)
        {
            this.WriteRelatedCell(cell);
            return;
        }
        this.WriteArrayFormula(cell);

        return;
    }

    internal void WriteArrayFormula(Cell3 cell)
    {
        // Record tagged 11: the two texts from method_24 as fields 0 and 1, then one scope tagged
        // 2 for each formula in method_2.
        using (WriterScope scope = new WriterScope(ref this.class61_0, 11, 0))
        {
            string firstText;
            string secondText;

            cell.method_24(out firstText, out secondText);
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 0, 0))
            {
                this.class61_0.method_34(firstText);
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 1, 0))
            {
                this.class61_0.method_34(secondText);
            }
            ArrayList formulas = cell.method_2();
            int index = 0;

            while (index < formulas.Count)
            {
                CellFormula3 formula = (CellFormula3)formulas[index];
                // Field 3 (the formula's method_8 text) is always present. Flags 4 and 5 are
                // written only when true, so a false flag is shown by its absence, never by a
                // false value.
                using (WriterScope innerScope = new WriterScope(ref this.class61_0, 2, 0))
                {
                    this.class61_0.method_101(3);
                    this.class61_0.method_34(formula.method_8());
                    this.class61_0.method_102();

                    if (formula.method_23())
                    {
                        this.class61_0.method_101(4);
                        this.class61_0.method_27(true);
                        this.class61_0.method_102();
                    }
                    if (formula.method_25())
                    {
                        this.class61_0.method_101(5);
                        this.class61_0.method_27(true);
                        this.class61_0.method_102();
                    }
                }
                index++;
            }
        }
        return;
    }

    internal void WriteRelatedCell(Cell3 cell)
    {
        // Record tagged 10. Field 0 is always the literal "rId1", whatever the cell holds, and
        // field 1 is the first text from method_24.
        using (WriterScope scope = new WriterScope(ref this.class61_0, 10, 0))
        {
            string firstText;
            string secondText;

            cell.method_24(out firstText, out secondText);
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 0, 0))
            {
                this.class61_0.method_34("rId1");
            }
            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 1, 0))
            {
                this.class61_0.method_34(firstText);
            }
            ArrayList formulas = cell.method_2();

            // Returning here still disposes the outer scope through the using block, so a cell
            // with no formulas yields a closed record holding only fields 0 and 1.
            if (formulas.Count == 0)
            {
                return;
            }
            int index = 0;

            while (index < formulas.Count)
            {
                CellFormula3 formula = (CellFormula3)formulas[index];
                using (WriterScope innerScope = new WriterScope(ref this.class61_0, 2, 0))
                {
                    this.class61_0.method_101(3);
                    this.class61_0.method_34(formula.method_8());
                    this.class61_0.method_102();

                    // Unlike the array-formula writer, the optional flags here are 5 (method_25)
                    // and 6 (method_31). Flag 4 is never written for related cells.
                    if (formula.method_25())
                    {
                        this.class61_0.method_101(5);
                        this.class61_0.method_27(true);
                        this.class61_0.method_102();
                    }
                    if (formula.method_31())
                    {
                        this.class61_0.method_101(6);
                        this.class61_0.method_27(true);
                        this.class61_0.method_102();
                    }
                }
                index++;
            }
        }
        return;
    }

    internal void WriteStringCell(Cell3 cell)
    {
        // Record tagged 9. Each part is optional: the text as field 0, the string list under 1,
        // column rules under 3, and data records under 8.
        using (WriterScope scope = new WriterScope(ref this.class61_0, 9, 0))
        {
            if (!string.IsNullOrEmpty(cell.method_29()))
            {
                this.class61_0.method_32(0, cell.method_29());
            }
            if ((cell.method_6() != null) && (cell.method_6().Length != 0))
            {
                using (WriterScope innerScope = new WriterScope(ref this.class61_0, 1, 0))
                {
                    this.WriteStringList(cell.method_6());
                }
            }
            if ((cell.method_2() != null) && (cell.method_2().Count > 0))
            {
                using (WriterScope innerScope = new WriterScope(ref this.class61_0, 3, 0))
                {
                    this.WriteColumnRules(cell.method_2());
                }
            }
            // The data-record section depends on method_9 having entries, but WriteDataRecords
            // walks the key array from method_6.
            if ((cell.method_9() != null) && (cell.method_9().Count > 0))
            {
                using (WriterScope innerScope = new WriterScope(ref this.class61_0, 8, 0))
                {
                    this.WriteDataRecords(cell);
                }
            }
        }
        return;
    }

    internal void WriteDataRecords(Cell3 cell)
    {
        // The output is positional: for each key, the index written is the key's 0-based position
        // in this array, not the key itself.
        string[] keys = cell.method_6();
        int index = 0;

        while (index < keys.Length)
        {
            // A scope tagged 9 is opened for every key, even when method_13 finds no extras, so a
            // missing entry still leaves an empty record and the positions stay aligned.
            using (WriterScope scope = new WriterScope(ref this.class61_0, 9, 0))
            {
                CellExtras extras = cell.method_13(keys[index]);

                if (extras != null)
                {
                    using (WriterScope innerScope = new WriterScope(ref this.class61_0, 10, 0))
                    {
                        this.class61_0.method_16(index);
                    }
                    if (extras.class2781_0 != null)
                    {
                        object attribute = extras.class2781_0.method_1(AttributeKind.const_2);

                        if (attribute != null)
                        {
                            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 11, 0))
                            {
                                // Only the exact string "true" counts as true. "True" or "1"
                                // writes false, and an attribute that is not a string throws at
                                // the cast.
                                this.class61_0.method_27(((string)attribute) == "true");
                            }
                        }
                    }
                    if ((extras.arrayList_0 != null) && (extras.arrayList_0.Count > 0))
                    {
                        int recordIndex = 0;

                        while (recordIndex < extras.arrayList_0.Count)
                        {
                            // Each value set in extras.arrayList_0 gets its own scope tagged 12,
                            // in list order.
                            PivotFieldValueSet valueSet = (PivotFieldValueSet)extras.arrayList_0[recordIndex];
                            using (WriterScope innerScope = new WriterScope(ref this.class61_0, 12, 0))
                            {
                                this.WriteRecordFields(valueSet);
                            }
                            recordIndex++;
                        }
                    }
                }
            }
            index++;
        }
        return;
    }

    internal void WriteRecordFields(PivotFieldValueSet valueSet)
    {
        using (WriterScope scope = new WriterScope(ref this.class61_0, 13, 0))
        {
            // The index is written 1-based. For example, method_1() returning 0 writes 1.
            this.class61_0.method_16(valueSet.method_1() + 1);
        }
        if (valueSet.method_13().Count > 0)
        {
            // Every RowCell in method_13 gets its own scope tagged 14. An empty list writes only
            // the index.
            for (int index = 0; index < valueSet.method_13().Count; index++)
            {
                RowCell rowCell = (RowCell)valueSet.method_13()[index];
                using (WriterScope scope = new WriterScope(ref this.class61_0, 14, 0))
                {
                    this.WriteRecordField(valueSet, rowCell);
                }
            }
        }
        return;
    }

    internal void WriteRecordField(PivotFieldValueSet valueSet, RowCell rowCell)
    {
        // Field 15 is derived from the value set's method_1 together with the row cell's int_0,
        // passed to DateConverter.smethod_6.
        this.class61_0.method_32(15, DateConverter.smethod_6(valueSet.method_1(), rowCell.int_0));
        string typeText = null;
        string valueText = null;

        // SerializeValue returns the value as a type text and a value text. The type text is
        // turned into a byte code by ParseCellType and written under 0x10 (16), and the value text
        // goes under 0x11 (17).
        ServiceRegistry.SerializeValue(rowCell, out typeText, out valueText);
        using (WriterScope scope = new WriterScope(ref this.class61_0, 0x10, 0))
        {
            this.class61_0.method_22(OfficeValueConverters.ParseCellType(typeText));
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 0x11, 0))
        {
            this.class61_0.method_31(valueText);
        }
        return;
    }

    /// <summary>
    /// Every element must be a CellFormula3, or the cast throws. Each rule gets its own scope
    /// tagged 4, in list order.
    /// </summary>
    internal void WriteColumnRules(ArrayList rules)
    {
        int index = 0;

        while (index < rules.Count)
        {
            CellFormula3 rule = (CellFormula3)rules[index];
            using (WriterScope scope = new WriterScope(ref this.class61_0, 4, 0))
            {
                this.WriteColumnRule(rule);
            }
            index++;
        }
        return;
    }

    internal void WriteColumnRule(CellFormula3 rule)
    {
        // The rule's text, when present, is written as field 5 through method_47, where most text
        // fields in this class use method_32.
        if (rule.method_8() != null)
        {
            this.class61_0.method_47(5, rule.method_8());
        }
        // method_12 is evaluated against the sheets of class1580_0. A null result leaves field 6
        // out.
        string text = rule.method_12(this.class1580_0.Sheets());

        if (text != null)
        {
            this.class61_0.method_32(6, text);
        }
        // method_6 is always written as field 7, so every rule record holds at least this field.
        using (WriterScope scope = new WriterScope(ref this.class61_0, 7, 0))
        {
            this.class61_0.method_16(rule.method_6());
        }
        return;
    }

    internal void WriteStringList(string[] values)
    {
        // Every value becomes a repeated field 2 in order. There is no null check on the array, so
        // callers must pass a non-null array, as WriteStringCell does.
        for (int index = 0; index < values.Length; index++)
        {
            this.class61_0.method_32(2, values[index]);
        }
        return;
    }

    internal void WriteCellFormat(CellFormat2 format)
    {
        // Fields 1 to 7 and 9 are written in ascending order, and number 8 is not used.
        // UnderlineStyle goes through FromCompressionMode to a byte before writing.
        using (WriterScope scope = new WriterScope(ref this.class61_0, 1, 0))
        {
            this.class61_0.method_22(OfficeValueConverters.FromCompressionMode(format.UnderlineStyle()));
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 2, 0))
        {
            this.class61_0.method_27(format.Wrapped());
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 3, 0))
        {
            // Calculated is written as a byte, 1 or 0, through method_22 rather than as a boolean
            // through method_27 like the other flags.
            this.class61_0.method_22((byte)(format.Calculated() ? 1 : 0));
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 4, 0))
        {
            this.class61_0.method_27(format.ShrinkToFit());
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 5, 0))
        {
            this.class61_0.method_16(format.Precision());
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 6, 0))
        {
            this.class61_0.method_29(format.Tolerance());
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 7, 0))
        {
            this.class61_0.method_27(format.Hidden());
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 9, 0))
        {
            this.class61_0.method_27(format.Gridlines());
        }
        return;
    }

    internal void WriteDefinedNames(Workbook2 workbook)
    {
        // The session handle holds the name links used below to turn a name's 1-based scope number
        // into a sheet index.
        WorkbookContext context = ServiceRegistry.GetSessionHandle(workbook);
        IEnumerator enumerator = workbook.Sheets().method_13().GetEnumerator();

        try 
        {
            CellFormula2 definedName;
            string formulaText;

            while (enumerator.MoveNext()) 
            {
                definedName = (CellFormula2)enumerator.Current;

                // Names of kind const_1 are never written.
                if (definedName.method_43() != DefinedNameKind.const_1)
                {
                    formulaText = definedName.method_24();
                    // Formula text must be longer than one character, so a lone "=" or an empty
                    // text is skipped. A leading '=' is then stripped, so "=Sheet1!$A$1" becomes
                    // "Sheet1!$A$1", and "{}" is replaced by "#REF!".
                    if ((formulaText != null) && (formulaText.Length > 1))
                    {
                        if (formulaText[0] == '=')
                        {
                            formulaText = formulaText.Substring(1);
                        }
                        if (formulaText.Equals("{}"))
                        {
                            formulaText = "#REF!";
                        }
                        // A const_0 name whose formula starts with "#REF!" is dropped, while names
                        // of other kinds are kept even with a broken reference. For example, "={}"
                        // becomes "#REF!" and a const_0 name holding it is not written.
                        if ((definedName.method_43() != DefinedNameKind.const_0) || !formulaText.StartsWith("#REF!"))
                        {
                            int sheetIndex = -1;

                            // method_45 is 1-based, with 0 meaning no scope. For example,
                            // method_45 = 3 matches a link whose method_56 is 2, and if that
                            // link's int_0 is 5 the index is 4. With no match, the index stays -1.
                            if (definedName.method_45() != 0)
                            {
                                int linkIndex = 0;

                                while (linkIndex < context.arrayList_0.Count)
                                {
                                    NameLink link = (NameLink)context.arrayList_0[linkIndex];
                                    
                                    if ((definedName.method_45() - 1) == link.class1583_0.method_56())
                                    {
                                        sheetIndex = link.int_0 - 1;
                                        break;
                                    }
                                    linkIndex++;
                                }
                            }
                            string name = definedName.method_19();
                            
                            // Built-in names are matched without regard to case and given the
                            // "_xlnm." prefix that spreadsheet formats reserve for them. For
                            // example, "print_area" is written as "_xlnm.Print_Area", and other
                            // names pass through unchanged.
                            if (string.Compare(name, "_FilterDatabase", true) == 0)
                            {
                                name = "_xlnm._FilterDatabase";
                            }
                            else if (string.Compare(name, "Print_Area", true) == 0)
                            {
                                name = "_xlnm.Print_Area";
                            }
                            else if (string.Compare(name, "Print_Titles", true) == 0)
                            {
                                name = "_xlnm.Print_Titles";
                            }
                            using (WriterScope scope = new WriterScope(ref this.class61_0, 4, 0))
                            {
                                this.WriteDefinedName(name, sheetIndex, formulaText, definedName.method_33());
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            // The enumerator is disposed when it supports IDisposable, as a foreach loop would do,
            // even if a write throws.
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return;
    }

    internal void WriteDefinedName(string name, int sheetIndex, string formula, bool hidden)
    {
        // Name and formula are written only when not null. The sheet index is always written, as
        // -1 when no scope link matched, and the hidden flag only when true.
        if (name != null)
        {
            this.class61_0.method_32(0, name);
        }
        if (formula != null)
        {
            this.class61_0.method_32(1, formula);
        }
        using (WriterScope scope = new WriterScope(ref this.class61_0, 2, 0))
        {
            this.class61_0.method_16(sheetIndex);
        }
        if (hidden)
        {
            using (WriterScope scope = new WriterScope(ref this.class61_0, 3, 0))
            {
                this.class61_0.method_27(hidden);
            }
        }
        return;
    }

    internal void WriteWorkbookProperties(Workbook2 workbook)
    {
        // The ExtendedData is created on first use and stored on the workbook, so later writes
        // reuse the same package and its view.
        if (workbook.package == null)
        {
            workbook.package = new ExtendedData(workbook);
        }
        SheetView view = workbook.package.class2783_0;

        if (workbook != null)
        {
            // Three fields numbered 0, 2 and 3: AutoFit from Options(), the sheets' method_0
            // value, and whether the view's string_1 is exactly "1".
            this.class61_0.method_49(0, workbook.Options().AutoFit());
            this.class61_0.method_49(2, workbook.Sheets().method_0());
            this.class61_0.method_49(3, view.string_1 == "1");
        }
        return;
    }

    internal void WriteViewSettings(Workbook2 workbook)
    {
        // The active tab nests under the scope tagged 2 inside the view-settings section.
        using (WriterScope scope = new WriterScope(ref this.class61_0, 2, 0))
        {
            this.WriteActiveTab(workbook);
        }
        return;
    }

    internal void WriteActiveTab(Workbook2 workbook)
    {
        // A negative method_48 value writes nothing, which leaves the enclosing scope tagged 2
        // empty.
        if (workbook.Sheets().method_48() >= 0)
        {
            this.class61_0.method_51(0, workbook.Sheets().method_48());
        }
        return;
    }
}
