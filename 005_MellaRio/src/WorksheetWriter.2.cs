/*
 * Serialises worksheet parts to XML through a shared XmlWriter: external workbook references, row
 * and column page breaks, key/value attribute sets and a drawing extent. External references pass
 * through WriteExternalReferences, which filters the workbook's extern books and hands each kept
 * one to WriteExternalBookRelation; that method registers a package relationship and writes its
 * generated id. Page breaks pass from WritePageBreaks to one writer per direction, and each sorts
 * breaks by location before calling WritePageBreak per break. The static constructor fills the
 * lookup tables once, before any member of the class is first used.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Resources;
using MellaRio.Core;
using MellaRio.Base;
using MellaRio.Converter;
using System.Collections.Generic;

internal partial class WorksheetWriter
{
    #region Nested Types

    /// <summary>
    /// Callback shape that takes a writer, two strings or flags and two SheetProtectionType values;
    /// no method here invokes it.
    /// </summary>
    private delegate void ProtectionWriter(System.Xml.XmlWriter writer,
        string dimensionVerticalType, SheetProtectionType displayVertical,
        bool displayHorizontal, SheetProtectionType dimensionHorizontalType);

    public enum CellType
    {
        Boolean,
        Error,
        inlineStr,
        Number,
        SharedString,
        str
    }

    public enum FormulaType
    {
        array,

        dataTable,

        normal,

        shared
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Runs once per application domain, so every WorksheetWriter instance shares these arrays;
    /// code that mutates them changes what all writers see.
    /// </summary>
    static WorksheetWriter()
    {
        // Seven IgnoreErrorType values, kept in the order listed here.
        IgnoreErrorTypes = new IgnoreErrorType[]
        {
            IgnoreErrorType.EmptyCellReferences,
            IgnoreErrorType.EvaluateToError,
            IgnoreErrorType.InconsistentFormula,
            IgnoreErrorType.NumberAsText,
            IgnoreErrorType.OmittedCells,
            IgnoreErrorType.TextDate,
            IgnoreErrorType.UnlockedFormulaCells
        };
        // Twelve names in a fixed order; some names appear twice, so lookups by index rely on this
        // exact order.
        LookupNames = new string[]
        {
            "emptyCellReference",
            "twoDigitTextYear",
            "evalError",
            "inconsistentRange",
            "formulaRange",
            "unlockedFormula",
            "numberStoredAsText",
            "unlockedFormula",
            "formula",
            "formulaRange",
            "evalError",
            "listDataValidation"
        };
        DefaultText = "<t xml:space=\"preserve\"/>";
        ElementNames = new string[]
        {
            "", "", "", "", "", "", ""
        };
        // Holds the newline, carriage return and tab characters.
        InvalidXmlChars = new char[] { '\n', '\r', '\t' };
    }
    #endregion

    #region Methods

    /// <summary>
    /// Writes one AlternateContent element whose attributes are the dictionary's entries, emitted
    /// in the dictionary's enumeration order, each through the class's WriteAttributeString helper
    /// with String.Empty as its last argument.
    /// </summary>
    private void WriteEntries(XmlWriter writer,
        Dictionary<string, string> dictionary)
    {
        if(writer == null)
            throw new ArgumentNullException("writer");

        if (dictionary == null)
            throw new ArgumentNullException("dictionary");

        writer.WriteStartElement("AlternateContent");
        foreach (KeyValuePair<string, string> keyValuePair in dictionary)
        {
            WriteAttributeString(writer, keyValuePair.Key,
                keyValuePair.Value, String.Empty);
        }
        writer.WriteEndElement();
    }


    /// <summary>
    /// Keeps the dictionary in step with a counter: zero means the key must be absent, any other
    /// value, negative included, is stored as its decimal string; e.g. 5 stores "5" and a later 0
    /// removes the key.
    /// </summary>
    private void SetOrRemoveEntry(Dictionary<string, string> dictionary, string attrKey, int value)
    {
        if (value == 0)
        {
            if (dictionary.ContainsKey(attrKey))
            {
                dictionary.Remove(attrKey);
            }
        }
        else
        {
            if (!dictionary.ContainsKey(attrKey))
            {
                dictionary.Add(attrKey, value.ToString());
            }
            else
            {
                dictionary[attrKey] = value.ToString();
            }
        }
    }

    /// <summary>
    /// Opens the externalReferences element lazily, only on the first book that qualifies, so a
    /// workbook with no qualifying books produces no element at all rather than an empty one.
    /// </summary>
    private void WriteExternalReferences(XmlWriter writer, RelationsCollection relation)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsExternBookCollection externWorkbooks = null;
        bool isPlugHeader = false;
        int i = 0, count = 0;
        MellaRio.Core.Spreadsheet.XlsExternWorkbook externWorkbook = null;
        if (writer == null)
            throw new ArgumentNullException("writer");

        externWorkbooks = workbook.ExternWorkbooks;
        MellaRio.Core.Spreadsheet.Collections.XlsWorksheetsCollection workSheets = workbook.Worksheets;

        // True until the wrapper element has been opened; after the loop, false means an end tag
        // is owed.
        isPlugHeader = true;

        if (externWorkbooks.Count > 0)
        {
            for (i = 0, count = externWorkbooks.Count; i < count; i++)
            {
                externWorkbook = externWorkbooks[i];

                // Add-in function books and internal references never get an externalReference
                // entry.
                if (externWorkbook.IsAddInFunctions)
                    continue;

                if (externWorkbook.IsInternalReference)
                    continue;

                // External spreadsheet references:
                if (!string.IsNullOrEmpty(externWorkbook.URL))
                {
                    // Example: books [add-in, URL "a", no URL, URL "b"] give one
                    // externalReferences wrapper with two children.
                    if(isPlugHeader)
                    {
                        writer.WriteStartElement("externalReferences");
                        isPlugHeader = false;
                    }
                    WriteExternalBookRelation(externWorkbook, writer, relation);
                }
            }
        }
        // Closes the wrapper only when it was opened, keeping start and end tags balanced.
        if(!isPlugHeader)
          writer.WriteEndElement();
    }

    /// <summary>
    /// The workbook parameter hides the field of the same name, so the field is reached as
    /// this.workbook below; renaming either changes which object is used.
    /// </summary>
    private void WriteExternalBookRelation(MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook,
        XmlWriter writer, RelationsCollection relationCollection)
    {
        string workbookFileName = null;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (workbook == null)
            throw new ArgumentNullException("workbook");

        // Get extern spreadsheet URL:
        workbookFileName = this.workbook.DataHolder.GetSpreadsheetUrl(workbook);

        // Write external reference:
        writer.WriteStartElement("externalReference");

        // The id is generated and used both as the key of the relationship and as the attribute
        // value, which ties this element to the package part.
        string relationId = relationCollection.GenerateRelationId();

        // The target is rooted with a leading slash in front of the file name returned by the data
        // holder.
        relationCollection[relationId] = new PackageRelationship2(
            @"/" + workbookFileName,
            OfficeXmlConstants.ExternalLinkType);

        writer.WriteAttributeString(OfficeXmlConstants.RelationId,
            XmlSerializationHelper.RelationNamespace, relationId);

        writer.WriteEndElement();
    }

    private void WritePageBreaks(XmlWriter writer, IWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        // Both casts need the concrete Xls collection types; any other implementation of the
        // interface throws InvalidCastException here, while a null collection is simply skipped.
        XlsHPageBreaksCollection hPageBreaks = (XlsHPageBreaksCollection)worksheet.HPageBreaks;
        if (hPageBreaks != null)
        {
            WriteHorizontalPageBreaks(writer, hPageBreaks);
        }
        XlsVPageBreaksCollection vPageBreaks = (XlsVPageBreaksCollection)worksheet.VPageBreaks;
        if (vPageBreaks != null)
        {
            WriteVerticalPageBreaks(writer, vPageBreaks);
        }
    }

    /// <summary>
    /// An empty collection returns before any tag is written, so no rowBreaks element appears.
    /// </summary>
    private void WriteHorizontalPageBreaks(XmlWriter writer,
        XlsHPageBreaksCollection breaks)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (breaks == null)
            throw new ArgumentNullException("breaks");

        string elementName = "rowBreaks";

        int count = breaks.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement(elementName);

        // Writes the total break count and then the manual break count, each with 0 as the
        // helper's last argument.
        WriteAttributeString(writer, elementName, count, 0);

        WriteAttributeString(writer, elementName,
                             breaks.ManualBreakCount, 0);


        // Groups breaks by row location; SortedList keeps keys ascending, so output is ordered by
        // row whatever the collection order.
        SortedList<int, List<XlsHPageBreak>> list
            = new SortedList<int, List<XlsHPageBreak>>();

        //  Iterate through every break in the worksheet's HPageBreaks
        //  collection
        for (int i = 0; i < count; i++)
        {
            XlsHPageBreak hPageBreak
                = (XlsHPageBreak)breaks[i];
            int rowNum = hPageBreak.HPageBreak.Location;

            List<XlsHPageBreak> breaksInRow = null;

            // Breaks that share a location are kept, not merged, in their original collection
            // order; e.g. locations 10, 3, 10 write as 3, 10, 10.
            if (!list.TryGetValue(rowNum, out breaksInRow))
            {
                breaksInRow = new List<XlsHPageBreak>();
                list.Add(rowNum, breaksInRow);
            }

            breaksInRow.Add(hPageBreak);
        }

        count = list.Count;
        for (int i = 0; i < count; i++)
        {
            List<XlsHPageBreak> breaksInRow = list.Values[i];

            int breakCount = breaksInRow.Count;
            for (int j = 0; j < breakCount; j++)
            {
                XlsHPageBreak brk = breaksInRow[j];

                BiffRecord27.HorizontalBreakRect xlsPageBreak = brk.HPageBreak;
                WritePageBreak(writer, xlsPageBreak.Location,
                    xlsPageBreak.MinColumn, xlsPageBreak.MaxColumn, brk.Type);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Mirrors the horizontal writer for columns: the key is the column location and min/max are
    /// row bounds.
    /// </summary>
    private void WriteVerticalPageBreaks(XmlWriter writer,
        XlsVPageBreaksCollection breaks)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (breaks == null)
            throw new ArgumentNullException("breaks");

        string elementName = "colBreaks";

        int count = breaks.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement(elementName);

        WriteAttributeString(writer, elementName, count, 0);

        WriteAttributeString(writer, elementName,
                             breaks.ManualBreakCount, 0);


        SortedList<int, List<XlsVPageBreak>> list
            = new SortedList<int, List<XlsVPageBreak>>();

        //  Iterate through every break in the worksheet's VPageBreaks
        //  collection
        for (int i = 0; i < count; i++)
        {
            XlsVPageBreak vPageBreak
                = (XlsVPageBreak)breaks[i];
            // Despite its name, rowNum holds the column location of a vertical break.
            int rowNum = vPageBreak.VPageBreak.Location;

            List<XlsVPageBreak> breaksInRow = null;

            if (!list.TryGetValue(rowNum, out breaksInRow))
            {
                breaksInRow = new List<XlsVPageBreak>();
                list.Add(rowNum, breaksInRow);
            }

            breaksInRow.Add(vPageBreak);
        }

        count = list.Count;
        for (int i = 0; i < count; i++)
        {
            List<XlsVPageBreak> breaksInRow = list.Values[i];

            int breakCount = breaksInRow.Count;
            for (int j = 0; j < breakCount; j++)
            {
                XlsVPageBreak brk = breaksInRow[j];

                BiffRecord26.VerticalBreakRect xlsPageBreak = brk.VPageBreak;
                WritePageBreak(writer, xlsPageBreak.Location,
                    xlsPageBreak.MinRow, xlsPageBreak.MaxRow, brk.Type);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one brk element: the location, the span bounds and a flag that is true only for
    /// manual breaks, each passed with a 0 or false as the helper's last argument.
    /// </summary>
    private void WritePageBreak(XmlWriter writer,
        int id, int min, int max, PageBreakType type)
    {
        writer.WriteStartElement("brk");

        WriteAttributeString(writer, "brk", id, 0);
        WriteAttributeString(writer, "brk", min, 0);
        WriteAttributeString(writer, "brk", max, 0);

        WriteAttributeString(writer, "brk",
            type == PageBreakType.Manual, false);

        writer.WriteEndElement();
    }

    #endregion

    #region Class Methods
    /// <summary>
    /// Converts the size's width and height with MathImpl.Convert to EMU and writes them as two
    /// attributes of one element.
    /// </summary>
    public static void WriteDrawingExtent(XmlWriter writer, Size extent)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            int left = extent.Width;
            int bottom = extent.Height;

            left = (int)MathImpl.Convert((double)left, MeasureUnits.EMU);
            bottom = (int)MathImpl.Convert((double)bottom, MeasureUnits.EMU);

            writer.WriteStartElement(RecordTableEnumerator.b("金", 10), RecordTableEnumerator.b("ksปׄ狞煪", 10));
            // A non-positive converted value is replaced by a fixed positive default, so the
            // written extent is always greater than zero.
            if (left <= 0)
                left = 8666049;
            if (bottom <= 0)
                bottom = 6293304;
            writer.WriteAttributeString(RecordTableEnumerator.b("kพן݆٪ᓿ㰦楳", 10), left.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("k᭞ө㻤", 10), bottom.ToString());
            writer.WriteEndElement();
        }
    #endregion
}
