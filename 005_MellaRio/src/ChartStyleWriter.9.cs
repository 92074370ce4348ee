/*
 * Joins the calculation chain of a workbook context into one text. FlattenToString walks each
 * record in chain order and hands its cell to AppendToken, which writes only number, string and
 * boolean cells, through FormatToken and NormalizeReference. NormalizeReference strips quoting
 * from sheet-qualified references.
 */
using System;
using System.Text;

using MellaRio;
using MellaRio.Core;
using MellaRio.Base;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.OleSaveFormat;
using MellaRio.Core.Subdocument;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Interface;

partial class ChartStyleWriter
{
    static string FlattenToString(WorkbookContext2 context)
    {
        StringBuilder builder = new StringBuilder();
        // The separator starts empty so the first token has no prefix, and it is set after every
        // record, so a skipped cell still leaves its ". " behind.
        string separator = "";

        foreach (CellRecord3 record in context.CalculationChain)
        {
            builder.Append(separator);
            AppendToken(record.Cell, builder);
            separator = ". ";
        }

        // Null comes back only when nothing was appended at all, for example for an empty chain.
        if (builder.Length <= 0)
            return null;

        return builder.ToString();

    }
    static void AppendToken(CellRange6 token, StringBuilder builder)
    {
        if (token == null)
            return;

        // Null cells and cells of any other data type add nothing.
        switch (token.DataType)
        {
            case PrintOrientation.Number:
            case PrintOrientation.String:
            case PrintOrientation.Boolean:
                builder.Append(FormatToken(token));
                break;
        }
    }

    static string FormatToken(CellRange6 token)
    {
        string formula = token.Formula;
        return NormalizeReference(formula);
    }

    static string NormalizeReference(string reference)
    {
        if (!reference.StartsWith("'"))
            return reference;

        // Drops the opening quote, then removes every doubled quote, e.g. 'My''Sheet'!A1 becomes
        // MySheet'!A1.
        reference = reference.Substring(1);
        reference = reference.Replace("''", "");

        if (reference.IndexOf("''") < 0)
            return reference;

        string[] parts = reference.Split(new char[] { '!' });
        string sheet = parts[0];

        string[] cells = parts[1].Split(new char[] { ':' });

        string result = "";
        string separator = "";
        for (int i = 0; i < cells.Length; i++)
        {
            // Each colon-separated cell gets the sheet prefix and they are joined by '+', e.g.
            // sheet S with A1:B2 gives S!A1+S!B2.
            result += separator + sheet + "!" + cells[i];
            separator = "+";
        }
        return result;
    }

}
