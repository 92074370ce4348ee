/*
 * Evaluates nine reference-related worksheet functions for the formula engine. EvaluateFunction
 * upper-cases the name and looks it up in a static table that it builds on first use. It then
 * dispatches to a helper, passing along the Worksheet2 context and an asReference flag. Parsing
 * and R1C1 conversion turn reference text into zero-based row and column indices, or into A1 text.
 * Any resulting reference is evaluated again through the Spreadsheet of the context worksheet.
 * Failures are returned as FormulaException values, not thrown, so callers must check the result
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class ReferenceFormulaEvaluator : IFunctionEvaluator
{
    /// <summary>
    /// Used only for named-range lookup in ParseRangeReference; evaluation of references goes
    /// through the spreadsheet of the context worksheet instead.
    /// </summary>
    private Spreadsheet spreadsheet;
    /// <summary>
    /// Shared by all instances and built once in the static constructor; ParseCellReference reads
    /// two named groups from its matches.
    /// </summary>
    private static Regex cellReferenceRegex;

    /// <summary>
    /// Runs once per type, before any instance or static member is used, so cellReferenceRegex is
    /// ready for every parse.
    /// </summary>
    static ReferenceFormulaEvaluator()
    {
        int stringKey = 4;
        cellReferenceRegex = new Regex(HeaderClickEventHandler.DecodeString("", stringKey));
    }

    public ReferenceFormulaEvaluator(Spreadsheet spreadsheet)
    {
        this.spreadsheet = spreadsheet;
    }

    /// <summary>
    /// Explicit interface members forward to the public methods; the context object must be a
    /// Worksheet2, or the casts inside throw InvalidCastException.
    /// </summary>
    object IFunctionEvaluator.Resolve(string name, object context) => InvokeFunction(name, context);

    object[,] IFunctionEvaluator.ResolveArray(string name, object context) => EvaluateRange(name, context);

    object IFunctionEvaluator.Evaluate(string name, ArrayList args, bool flag, object context) => EvaluateFunction(name, args, flag, context);

    /// <summary>
    /// Evaluates reference text as a single value by handing it to the context worksheet's
    /// spreadsheet, with that worksheet as the base for unqualified references.
    /// </summary>
    public object InvokeFunction(string reference, object context)
    {
        Worksheet2 worksheet = (Worksheet2)context;
        return worksheet.GetSpreadsheet().EvaluateFormula(reference, worksheet);
    }

    /// <summary>
    /// Evaluates reference text as a two-dimensional block of values through the context
    /// worksheet's spreadsheet; OffsetReference uses it for multi-cell results.
    /// </summary>
    public object[,] EvaluateRange(string reference, object context)
    {
        Worksheet2 worksheet = (Worksheet2)context;
        return worksheet.GetSpreadsheet().EvaluateReference(reference, worksheet);
    }

    /// <summary>
    /// The name lookup is case-insensitive because of ToUpper. asReference asks the offset and
    /// indirect helpers to return reference text instead of evaluating it; the other helpers ignore
    /// it.
    /// </summary>
    public object EvaluateFunction(string functionName, ArrayList args, bool asReference, object context)
    {
        int stringKey = 6;
        Worksheet2 worksheet = (Worksheet2)context;
        string name = functionName.ToUpper();

        // The id table is static and filled only while it is still null, so it is built on the
        // first call and reused afterwards by every instance.
        if (FormulaKeywordTables.ErrorIds == null)
        {
            // Each decoded name maps to one id from 0 to 8, matching the cases of the switch
            // below; adding a name needs both a new entry here and a new case.
            Dictionary<string, int> functionIds = new Dictionary<string, int>(9);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 0);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 1);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 2);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 3);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 4);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 5);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 6);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 7);
            functionIds.Add(HeaderClickEventHandler.DecodeString("", stringKey), 8);
            FormulaKeywordTables.ErrorIds = functionIds;
        }

        int functionId;
        // An unknown name yields a Name error value instead of an exception.
        if (!FormulaKeywordTables.ErrorIds.TryGetValue(name, out functionId))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }

        switch (functionId)
        {
            case 0:
                return GetRowNumber(args, worksheet, stringKey);
            case 1:
                return GetColumnNumber(args, worksheet, stringKey);
            case 2:
                return CountRows(args, stringKey);
            case 3:
                return CountColumns(args, stringKey);
            case 4:
                return OffsetReference(args, asReference, context, stringKey);
            case 5:
                return IndirectReference(args, asReference, worksheet, context, stringKey);
            case 6:
                return GetInfoValue(args, stringKey);
            case 7:
                return IsEmptyCell(args, context, stringKey);
            case 8:
                return IsCellReference(args, context, stringKey);
        }
        return CreateError(FormulaErrorType.Name, stringKey);
    }

    /// <summary>
    /// With no arguments, returns the one-based row of the cell on top of the spreadsheet's
    /// processing stack, or -1 if that entry is null. With one string argument, returns the first
    /// row of the range or cell it names.
    /// </summary>
    private object GetRowNumber(ArrayList args, Worksheet2 worksheet, int stringKey)
    {
        if (args.Count == 0)
        {
            SheetCell cell = (SheetCell)worksheet.GetSpreadsheet().ProcessingStack.Peek();
            if (cell == null)
            {
                return -1;
            }
            return cell.GetRow() + 1;
        }
        // Non-string arguments, such as already evaluated values, are rejected with a Name error,
        // as are extra arguments.
        if (args.Count != 1 || !(args[0] is string))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }

        string reference = (string)args[0];
        int firstColumn, firstRow, lastColumn, lastRow;
        string sheetName;
        // For a range, only its top row counts after normalisation; for example, "B5:A2" gives row
        // index 1, so the result is 2.
        if (ParseRangeReference(reference, out firstColumn, out firstRow, out lastColumn, out lastRow, out sheetName))
        {
            return firstRow + 1;
        }
        // Falls back to a single cell; a row of -1 means the text had no row part, so it is
        // reported as a Name error.
        ParseCellReference(reference, out firstColumn, out firstRow);
        if (firstRow < 0)
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        return firstRow + 1;
    }

    /// <summary>
    /// Mirrors GetRowNumber but returns the one-based column: no arguments use the current cell,
    /// and a range gives its leftmost column.
    /// </summary>
    private object GetColumnNumber(ArrayList args, Worksheet2 worksheet, int stringKey)
    {
        if (args.Count == 0)
        {
            SheetCell cell = (SheetCell)worksheet.GetSpreadsheet().ProcessingStack.Peek();
            if (cell == null)
            {
                return -1;
            }
            return cell.GetColumn() + 1;
        }
        if (args.Count != 1 || !(args[0] is string))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }

        string reference = (string)args[0];
        int firstColumn, firstRow, lastColumn, lastRow;
        string sheetName;
        if (ParseRangeReference(reference, out firstColumn, out firstRow, out lastColumn, out lastRow, out sheetName))
        {
            return firstColumn + 1;
        }
        ParseCellReference(reference, out firstColumn, out firstRow);
        if (firstColumn < 0)
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        return firstColumn + 1;
    }

    /// <summary>
    /// Accepts either range text or an already evaluated two-dimensional array, and returns its row
    /// count.
    /// </summary>
    private object CountRows(ArrayList args, int stringKey)
    {
        if (args.Count != 1)
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        if (args[0] is string)
        {
            int firstColumn, firstRow, lastColumn, lastRow;
            string sheetName;
            if (!ParseRangeReference((string)args[0], out firstColumn, out firstRow, out lastColumn, out lastRow, out sheetName))
            {
                return CreateError(FormulaErrorType.Name, stringKey);
            }
            // Bounds are inclusive and already ordered; for example, "A2:A5" gives rows 1 and 4,
            // so the result is 4 - 1 + 1 = 4.
            return lastRow - firstRow + 1;
        }
        // Values other than text must be rank-2 arrays; a one-dimensional array or a scalar gives
        // a Name error.
        if (!(args[0] is Array))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        Array values = (Array)args[0];
        if (values.Rank != 2)
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        // Upper bound plus one equals the length when the lower bound is zero; a 3x2 array gives
        // 3.
        return values.GetUpperBound(0) + 1;
    }

    /// <summary>
    /// Same flow as CountRows, using the column bounds or the second dimension of the array; for
    /// example, "B1:D1" gives 3.
    /// </summary>
    private object CountColumns(ArrayList args, int stringKey)
    {
        if (args.Count != 1)
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        if (args[0] is string)
        {
            int firstColumn, firstRow, lastColumn, lastRow;
            string sheetName;
            if (!ParseRangeReference((string)args[0], out firstColumn, out firstRow, out lastColumn, out lastRow, out sheetName))
            {
                return CreateError(FormulaErrorType.Name, stringKey);
            }
            return lastColumn - firstColumn + 1;
        }
        if (!(args[0] is Array))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        Array values = (Array)args[0];
        if (values.Rank != 2)
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        return values.GetUpperBound(1) + 1;
    }

    /// <summary>
    /// Expects exactly five arguments: reference text, row offset, column offset, height and width.
    /// Builds A1 text for the shifted area, then either returns that text or evaluates it.
    /// </summary>
    private object OffsetReference(ArrayList args, bool asReference, object context, int stringKey)
    {
        if (args.Count != 5 || !(args[0] is string))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        // The offsets may arrive as int or double; height and width, checked next, must already be
        // int.
        if (!(args[1] is int) && !(args[1] is double))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        if (!(args[2] is int) && !(args[2] is double))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }
        if (!(args[3] is int) || !(args[4] is int))
        {
            return CreateError(FormulaErrorType.Name, stringKey);
        }

        string reference = (string)args[0];
        // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the even
        // one, so 2.7 becomes 3 and 2.5 becomes 2.
        int rowOffset = Convert.ToInt32(args[1]);
        int columnOffset = Convert.ToInt32(args[2]);
        int height = (int)args[3];
        int width = (int)args[4];
        // A zero or negative size cannot form an area, so it gives a reference error.
        if (height <= 0 || width <= 0)
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }

        int firstColumn, firstRow, lastColumn, lastRow;
        string sheetName;
        // When the text is not a range, the sheet prefix is split off by hand so that sheetName
        // can be kept for the rebuilt reference.
        if (!ParseRangeReference(reference, out firstColumn, out firstRow, out lastColumn, out lastRow, out sheetName))
        {
            string sheetPart;
            string cellPart;
            // A quoted sheet name needs a closing quote, then '!', then at least one character;
            // for example, "'S'!B3" gives the sheet name S.
            if (reference[0] == '\'')
            {
                int quoteEnd = reference.IndexOf('\'', 1);
                if (quoteEnd < 0 || reference.Length < quoteEnd + 3 || reference[quoteEnd + 1] != '!')
                {
                    return CreateError(FormulaErrorType.ErrRef, stringKey);
                }
                sheetPart = reference.Substring(0, quoteEnd + 1);
                sheetName = reference.Substring(1, quoteEnd - 1);
                cellPart = reference.Substring(quoteEnd + 2);
            }
            else
            {
                // Unquoted text that starts with this decoded prefix is refused as a reference.
                if (reference.ToUpper().StartsWith(HeaderClickEventHandler.DecodeString("", stringKey)))
                {
                    return CreateError(FormulaErrorType.ErrRef, stringKey);
                }
                // Without '!', the reference has no sheet part and stays relative to the context
                // worksheet.
                int separator = reference.IndexOf('!');
                if (separator < 0)
                {
                    sheetPart = null;
                    sheetName = null;
                    cellPart = reference;
                }
                else
                {
                    sheetPart = reference.Substring(0, separator);
                    sheetName = sheetPart;
                    cellPart = reference.Substring(separator + 1);
                }
            }

            // The same decoded prefix is also refused on the cell part after a sheet name.
            if (sheetPart != null && cellPart.ToUpper().StartsWith(HeaderClickEventHandler.DecodeString("", stringKey)))
            {
                return CreateError(FormulaErrorType.ErrRef, stringKey);
            }

            ParseCellReference(reference, out firstColumn, out firstRow);
            // A negative index means the regex did not supply a column or a row, so there is no
            // origin cell to offset from.
            if (firstRow < 0 || firstColumn < 0)
            {
                return CreateError(FormulaErrorType.ErrRef, stringKey);
            }
        }

        // The offsets move the top-left corner, and the size then sets the bottom-right corner.
        // For example, B3 (row 2, column 1) with offsets 1 and 2 and size 2x1 gives rows 3 to 4
        // and column 3.
        firstRow += rowOffset;
        firstColumn += columnOffset;
        lastRow = firstRow + height - 1;
        lastColumn = firstColumn + width - 1;
        // Moving left of column A or above row 1 yields a reference error rather than wrapping
        // around.
        if (firstRow < 0 || lastRow < 0 || firstColumn < 0 || lastColumn < 0)
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }

        string firstCell = CellReferenceConverter.ToA1Reference(firstRow, firstColumn);
        string lastCell = CellReferenceConverter.ToA1Reference(lastRow, lastColumn);
        string result;
        // A one-cell area is written as a single reference; this choice also decides single-value
        // versus block evaluation below.
        if (firstCell == lastCell)
        {
            result = firstCell;
        }
        else
        {
            result = string.Concat(firstCell, HeaderClickEventHandler.DecodeString("", stringKey), lastCell);
        }
        // The original sheet name is carried over, so the shifted area stays on the same sheet; it
        // is wrapped between two decoded pieces.
        if (sheetName != null && sheetName.Length > 0)
        {
            result = string.Concat(HeaderClickEventHandler.DecodeString("", stringKey), sheetName, HeaderClickEventHandler.DecodeString("", stringKey), result);
        }

        // In reference mode the caller gets the text, for example for another function that needs
        // a reference argument.
        if (asReference)
        {
            return result;
        }
        if (firstCell == lastCell)
        {
            return InvokeFunction(result, context);
        }
        return EvaluateRange(result, context);
    }

    /// <summary>
    /// A single string, or a string with true, is treated as A1 text. A string with false is
    /// converted from R1C1 notation relative to the current cell first. Any other argument shape
    /// gives a reference error.
    /// </summary>
    private object IndirectReference(ArrayList args, bool asReference, Worksheet2 worksheet, object context, int stringKey)
    {
        if (args.Count == 1 && args[0] is string)
        {
            if (asReference)
            {
                return args[0];
            }
            return InvokeFunction((string)args[0], context);
        }
        if (args.Count != 2 || !(args[0] is string) || !(args[1] is bool))
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }

        // The second argument selects the notation: true means A1, which needs no conversion.
        bool a1Style = (bool)args[1];
        if (a1Style)
        {
            if (asReference)
            {
                return args[0];
            }
            return InvokeFunction((string)args[0], context);
        }

        // Without a current cell, the base stays -1; the converters then treat relative parts as
        // absolute, or use A and 1 when a part is empty.
        int baseRow = -1;
        int baseColumn = -1;
        SheetCell cell = (SheetCell)worksheet.GetSpreadsheet().ProcessingStack.Peek();
        if (cell != null)
        {
            baseRow = cell.GetRow();
            baseColumn = cell.GetColumn();
        }

        // The converter returns either the A1 text or a FormulaException for a malformed or
        // out-of-range reference.
        object converted = ConvertR1C1Reference((string)args[0], baseRow, baseColumn);
        // Errors found during conversion are passed on unchanged, so the caller sees the specific
        // error.
        if (converted is FormulaException)
        {
            return converted;
        }
        if (!(converted is string))
        {
            return CreateError(FormulaErrorType.CellValue, stringKey);
        }
        if (asReference)
        {
            return converted;
        }
        return InvokeFunction((string)converted, context);
    }

    /// <summary>
    /// Needs two arguments. The first, upper-cased, must equal one decoded keyword, or a CellValue
    /// error results; the second argument is then returned unchanged.
    /// </summary>
    private object GetInfoValue(ArrayList args, int stringKey)
    {
        if (args.Count != 2)
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }
        string infoType = args[0].ToString().ToUpper();
        if (infoType != HeaderClickEventHandler.DecodeString("", stringKey))
        {
            return CreateError(FormulaErrorType.CellValue, stringKey);
        }
        return args[1];
    }

    /// <summary>
    /// Returns true only for an existing cell with neither a formula nor a value. Non-text
    /// arguments and references that find no cell both give false, not an error.
    /// </summary>
    private object IsEmptyCell(ArrayList args, object context, int stringKey)
    {
        if (args.Count != 1)
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }
        if (!(args[0] is string))
        {
            return false;
        }
        // The argument is looked up as a cell reference on the context worksheet; an evaluated
        // value would not reach here because non-strings return false above.
        SheetCell cell = FindCell(args[0].ToString(), context);
        if (cell == null)
        {
            return false;
        }
        if (cell.GetFormula() != null)
        {
            return false;
        }
        if (cell.GetValue() != null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reports whether the text finds a cell on the context worksheet. The wrong argument count is
    /// the only error; anything else gives true or false.
    /// </summary>
    private object IsCellReference(ArrayList args, object context, int stringKey)
    {
        if (args.Count != 1)
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }
        if (!(args[0] is string))
        {
            return false;
        }
        SheetCell cell = FindCell(args[0].ToString(), context);
        if (cell != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Parses range text into inclusive, zero-based bounds and an optional sheet name, returning
    /// false when the text is not a valid range. Whole-row ranges leave both columns at -1, and
    /// whole-column ranges leave both rows at -1.
    /// </summary>
    internal bool ParseRangeReference(string reference, out int firstColumn, out int firstRow, out int lastColumn, out int lastRow, out string sheetName)
    {
        int stringKey = 11;
        // The outputs start at -1 so that every early false return leaves them marked as unset.
        firstColumn = -1;
        lastColumn = -1;
        firstRow = -1;
        lastRow = -1;
        sheetName = null;

        // Text without the decoded marker is looked up as a named range; its RefersTo text, minus
        // its first character, is parsed in its place.
        if (reference.IndexOf(HeaderClickEventHandler.DecodeString("", stringKey)) < 0)
        {
            INamedRange namedRange = spreadsheet.NamedRangeStore[reference];
            if (namedRange == null)
            {
                return false;
            }
            reference = namedRange.RefersTo.Remove(0, 1);
        }

        string cells;
        // A quoted sheet name ends at the next quote and must be followed by '!' and at least one
        // more character; "'My Sheet'!A1:B2" gives the sheet "My Sheet" and the cells "A1:B2".
        if (reference[0] == '\'')
        {
            int quoteEnd = reference.IndexOf('\'', 1);
            if (quoteEnd < 0 || reference.Length < quoteEnd + 3 || reference[quoteEnd + 1] != '!')
            {
                return false;
            }
            sheetName = reference.Substring(1, quoteEnd - 1);
            cells = reference.Substring(quoteEnd + 2);
        }
        else
        {
            // Unquoted text that starts with this decoded prefix is not accepted as a range.
            if (reference.ToUpper().StartsWith(HeaderClickEventHandler.DecodeString("", stringKey)))
            {
                return false;
            }
            int separator = reference.IndexOf('!');
            if (separator < 0)
            {
                sheetName = null;
                cells = reference;
            }
            else
            {
                sheetName = reference.Substring(0, separator);
                cells = reference.Substring(separator + 1);
            }
        }

        // Exactly one ':' is allowed; "A1" or "A1:B2:C3" return false.
        string[] parts = cells.Split(new char[] { ':' });
        if (parts.Length != 2)
        {
            return false;
        }
        // Each end is parsed separately; a missing column or row comes back as -1, which is what
        // the shape checks below rely on.
        ParseCellReference(parts[0], out firstColumn, out firstRow);
        ParseCellReference(parts[1], out lastColumn, out lastRow);

        // Three shapes are accepted: two full cells, two row-only ends, or two column-only ends.
        // Mixing them, as in "A1:3", returns false.
        if (firstColumn < 0)
        {
            // Whole rows, such as 1:5.
            if (firstRow < 0 || lastColumn >= 0 || lastRow < 0)
            {
                return false;
            }
        }
        else if (firstRow < 0)
        {
            // Whole columns, such as A:C.
            if (lastColumn < 0 || lastRow >= 0)
            {
                return false;
            }
        }
        else if (lastColumn < 0 || lastRow < 0)
        {
            return false;
        }

        // The corners are normalised so that first is never after last; "C5:A2" gives columns 0 to
        // 2 and rows 1 to 4.
        if (firstColumn > lastColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }
        if (firstRow > lastRow)
        {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }
        return true;
    }

    /// <summary>
    /// Turns one A1 cell reference into zero-based indices, leaving -1 for any part that the regex
    /// does not capture. If the regex does not match at all, both stay -1.
    /// </summary>
    internal void ParseCellReference(string reference, out int column, out int row)
    {
        int stringKey = 13;
        column = -1;
        row = -1;
        Match match = cellReferenceRegex.Match(reference);
        if (!match.Success)
        {
            return;
        }

        // The captured letters become a column index from 'A' = 0; only the first two letters are
        // used.
        Group columnGroup = match.Groups[HeaderClickEventHandler.DecodeString("", stringKey)];
        if (columnGroup.Success)
        {
            string letters = columnGroup.Value;
            // For one letter, the index is its offset from 'A', so C gives 2.
            column = char.ToUpper(letters[0]) - 65;
            if (letters.Length == 2)
            {
                // For two letters, the formula is (first + 1) * 26 + second, so AB gives (1 + 0) *
                // 26 + 1 = 27, the column after Z (25) and AA (26).
                column = (1 + column) * 26 + char.ToUpper(letters[1]) - 65;
            }
        }
        else
        {
            column = -1;
        }

        Group rowGroup = match.Groups[HeaderClickEventHandler.DecodeString("", stringKey)];
        if (rowGroup.Success)
        {
            // Row digits are one-based in the text, so "12" gives row index 11.
            row = int.Parse(rowGroup.Value) - 1;
        }
        else
        {
            row = -1;
        }
    }

    /// <summary>
    /// Rewrites R1C1 references inside a text into A1 form, copying everything else unchanged. It
    /// walks the characters, flushing plain text from segmentStart, and hands each recognised R or
    /// C token to a converter that appends the A1 form.
    /// </summary>
    private object ConvertR1C1Reference(string formula, int baseRow, int baseColumn)
    {
        int stringKey = 13;
        StringBuilder builder = new StringBuilder();
        int segmentStart = 0;
        int position = 0;

        while (position < formula.Length)
        {
            char current = formula[position];
            // Quoted text is skipped to its closing quote, so letters inside string literals are
            // never read as references.
            if (current == '"')
            {
                position++;
                while (position < formula.Length && formula[position] != '"')
                {
                    position++;
                }
            }
            else if (current == 'R' || current == 'r')
            {
                // An R counts only at the start of a word and only when followed by a non-letter,
                // C or the end of the text; so a word such as RAND is copied as is.
                bool startsToken = position <= 0 || !char.IsLetter(formula[position - 1]);
                bool followedByReference = position + 1 >= formula.Length
                    || !char.IsLetter(formula[position + 1])
                    || formula[position + 1] == 'C'
                    || formula[position + 1] == 'c';
                if (startsToken && followedByReference)
                {
                    if (position != segmentStart)
                    {
                        builder.Append(formula, segmentStart, position - segmentStart);
                    }

                    // The token runs to the first character outside brackets that is neither a
                    // letter nor a digit; bracket tracking keeps offsets such as "[-1]" inside it.
                    int tokenEnd = formula.Length - 1;
                    bool inBracket = false;
                    for (int scan = position + 1; scan < formula.Length; scan++)
                    {
                        char next = formula[scan];
                        if (next == '[')
                        {
                            inBracket = true;
                        }
                        else if (next == ']')
                        {
                            inBracket = false;
                        }
                        else if (!inBracket && !char.IsLetterOrDigit(next))
                        {
                            tokenEnd = scan - 1;
                            break;
                        }
                    }
                    // An unclosed bracket means a malformed relative offset, which gives a
                    // reference error.
                    if (inBracket)
                    {
                        return CreateError(FormulaErrorType.ErrRef, stringKey);
                    }

                    // tokenEnd is passed by reference because a row range such as "R1:R3" extends
                    // the token past the colon; the scan resumes after the updated end.
                    ConvertRowReference(builder, formula, position, ref tokenEnd, baseRow, baseColumn);
                    position = tokenEnd;
                    segmentStart = tokenEnd + 1;
                }
            }
            else if (current == 'C' || current == 'c')
            {
                // A C starts a column-only token only when a digit or '[' follows; an R...C pair
                // has already been consumed by the R branch.
                bool startsToken = position <= 0 || !char.IsLetter(formula[position - 1]);
                if (startsToken && position + 1 < formula.Length
                    && (char.IsDigit(formula[position + 1]) || formula[position + 1] == '['))
                {
                    ConvertColumnReference(builder, formula, segmentStart, ref position, baseRow, baseColumn);
                    segmentStart = position + 1;
                }
            }
            position++;
        }

        // Text after the last converted token is appended here.
        if (segmentStart != formula.Length)
        {
            builder.Append(formula, segmentStart, formula.Length - segmentStart);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Converts one R-started token spanning start to end into A1 text. Forms covered: a cell such
    /// as "R2C3", a whole row such as "R2", and a row range such as "R1:R3". Bracketed parts are
    /// offsets from the zero-based base row and column.
    /// </summary>
    private static object ConvertRowReference(StringBuilder builder, string formula, int start, ref int end, int baseRow, int baseColumn)
    {
        int stringKey = 11;
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        int columnPosition = -1;
        // Finding a C inside the token decides between a cell reference and a row-only reference.
        for (int scan = start; scan <= end; scan++)
        {
            if (formula[scan] == 'C' || formula[scan] == 'c')
            {
                columnPosition = scan;
                break;
            }
        }

        int rowStart = start;
        if (columnPosition == -1)
        {
            // A ':' right after a row-only token marks a row range, and both ends are written with
            // a ':' between them.
            if (end + 1 != formula.Length && formula[end + 1] == ':')
            {
                for (int part = 0; part < 2; part++)
                {
                    if (part == 1)
                    {
                        builder.Append(':');
                        // The second end starts just past the colon; end moves to its last digit,
                        // or to the end of the text if no non-digit follows.
                        rowStart = end + 2;
                        bool inBracket = false;
                        for (int scan = rowStart + 1; scan < formula.Length; scan++)
                        {
                            char next = formula[scan];
                            if (next == '[')
                            {
                                inBracket = true;
                            }
                            else if (next == ']')
                            {
                                inBracket = false;
                            }
                            else if (!inBracket && !char.IsDigit(next))
                            {
                                end = scan - 1;
                                break;
                            }
                        }
                        if (rowStart > end)
                        {
                            end = formula.Length - 1;
                        }
                    }

                    // An opening bracket after R marks a relative row; the flag is not reset
                    // between the two ends.
                    if (formula[rowStart + 1] == '[')
                    {
                        rowAbsolute = false;
                    }

                    int rangeRow;
                    // For an absolute row, "R3" gives "$3". For a relative row, "R[2]" with base
                    // row 4 gives 4 + 1 + 2 = 7. Rows below 1 give a reference error.
                    if (rowAbsolute || baseRow == -1)
                    {
                        builder.Append('$');
                        rangeRow = 0;
                        if (end > rowStart)
                        {
                            rangeRow = int.Parse(formula.Substring(rowStart + 1, end - rowStart));
                        }
                    }
                    else
                    {
                        rangeRow = baseRow + 1;
                        if (end > rowStart + 2)
                        {
                            rangeRow += int.Parse(formula.Substring(rowStart + 2, end - rowStart - 2));
                        }
                    }
                    if (rangeRow < 1)
                    {
                        return CreateError(FormulaErrorType.ErrRef, stringKey);
                    }
                    builder.Append(rangeRow);
                }
                return null;
            }

            if (formula[rowStart + 1] == '[')
            {
                rowAbsolute = false;
            }

            // The same rules apply to a lone row, which is written as a one-row range: "R2" gives
            // "$2:$2", and "R[1]" with base row 4 gives "6:6".
            bool absolute = rowAbsolute || baseRow == -1;
            int row;
            if (absolute)
            {
                builder.Append('$');
                row = 0;
                if (end > rowStart)
                {
                    row = int.Parse(formula.Substring(rowStart + 1, end - rowStart));
                }
            }
            else
            {
                row = baseRow + 1;
                if (end > rowStart + 2)
                {
                    row += int.Parse(formula.Substring(rowStart + 2, end - rowStart - 2));
                }
            }
            if (row < 1)
            {
                return CreateError(FormulaErrorType.ErrRef, stringKey);
            }
            builder.Append(row);
            builder.Append(':');
            if (absolute)
            {
                builder.Append('$');
            }
            builder.Append(row);
            return null;
        }

        // The bracket checks on each side of C decide whether each part is relative or absolute.
        if (formula[rowStart + 1] == '[')
        {
            rowAbsolute = false;
        }
        if (columnPosition != end && formula[columnPosition + 1] == '[')
        {
            columnAbsolute = false;
        }

        // The try block turns int.Parse failures on malformed digits into a reference error value.
        try
        {
            // Relative column: "C[2]" with base column 1 gives 3, which is D. The allowed range is
            // 0 to 255.
            if (!columnAbsolute && baseColumn != -1)
            {
                int column = baseColumn + int.Parse(formula.Substring(columnPosition + 2, end - columnPosition - 2));
                if (column > 255 || column < 0)
                {
                    return CreateError(FormulaErrorType.ErrRef, stringKey);
                }
                AppendColumnName(builder, column);
            }
            else if (columnPosition == end)
            {
                // A bare C means the current column, or A when there is no current cell.
                if (baseColumn != -1)
                {
                    AppendColumnName(builder, baseColumn);
                }
                else
                {
                    builder.Append('A');
                }
            }
            else
            {
                // An absolute column is one-based in R1C1 and zero-based here, so "C3" gives index
                // 2, written as "$C".
                builder.Append('$');
                int column = int.Parse(formula.Substring(columnPosition + 1, end - columnPosition)) - 1;
                if (column < 0)
                {
                    return CreateError(FormulaErrorType.ErrRef, stringKey);
                }
                AppendColumnName(builder, column);
            }

            if (!rowAbsolute && baseRow != -1)
            {
                // For "R[-1]C[2]" with base row 4, the text between "R[" and "]C" is "-1", giving
                // 4 - 1 + 1 = 4; with base column 1, the whole token becomes "D4".
                int row = baseRow + int.Parse(formula.Substring(rowStart + 2, columnPosition - rowStart - 3)) + 1;
                if (row < 1)
                {
                    return CreateError(FormulaErrorType.ErrRef, stringKey);
                }
                builder.Append(row);
            }
            else if (rowStart + 1 == columnPosition)
            {
                // A bare R means the current row, written one-based, or 1 when there is no current
                // cell.
                if (baseRow != -1)
                {
                    builder.Append(baseRow + 1);
                }
                else
                {
                    builder.Append('1');
                }
            }
            else
            {
                // An absolute row is written as-is with a '$' prefix, so "R2C3" becomes "$C$2".
                builder.Append('$');
                int row = int.Parse(formula.Substring(rowStart + 1, columnPosition - rowStart - 1));
                if (row < 1)
                {
                    return CreateError(FormulaErrorType.ErrRef, stringKey);
                }
                builder.Append(row);
            }
            return null;
        }
        catch (Exception)
        {
            return CreateError(FormulaErrorType.ErrRef, stringKey);
        }
    }

    /// <summary>
    /// Converts a column-only token such as "C2", "C[-1]" or "C2:C4" into an A1 column range. It
    /// also flushes the pending text before the token, and moves position to the token's last
    /// character.
    /// </summary>
    private object ConvertColumnReference(StringBuilder builder, string formula, int segmentStart, ref int position, int baseRow, int baseColumn)
    {
        int stringKey = 6;
        bool inBracket = false;
        bool isRange = false;
        int firstEnd = formula.Length - 1;
        int tokenEnd = formula.Length - 1;

        // Finds where the first column part ends and, if ':' is followed by C, where the second
        // part ends; digits and bracketed offsets stay inside the token.
        for (int scan = position + 1; scan < formula.Length; scan++)
        {
            char next = formula[scan];
            if (next == '[')
            {
                inBracket = true;
                continue;
            }
            if (next == ']')
            {
                inBracket = false;
                continue;
            }
            if (inBracket)
            {
                continue;
            }
            // For "C2:C4", firstEnd stops at the '2', the scan jumps over the second C, and
            // tokenEnd reaches the '4'.
            if (next == ':' && scan + 1 < formula.Length
                && (formula[scan + 1] == 'C' || formula[scan + 1] == 'c'))
            {
                firstEnd = scan - 1;
                scan++;
                isRange = true;
                continue;
            }
            if (char.IsDigit(next))
            {
                continue;
            }
            tokenEnd = scan - 1;
            if (!isRange)
            {
                firstEnd = scan - 1;
            }
            break;
        }

        // Unlike the R branch, the caller leaves it to this method to copy the plain text that
        // precedes the token.
        if (segmentStart != position)
        {
            builder.Append(formula, segmentStart, position - segmentStart);
        }

        bool columnAbsolute = true;
        int column = 0;
        int currentEnd = firstEnd;
        // The first pass writes the first column; the second pass writes the range end, or repeats
        // the same column for a single-column token.
        for (int part = 0; part < 2; part++)
        {
            if (part == 1)
            {
                builder.Append(':');
                // A single column is repeated without a '$'; "C2" gives "$B:B".
                if (!isRange)
                {
                    AppendColumnName(builder, column);
                    position = tokenEnd;
                    return null;
                }
                // currentEnd + 2 skips the ':' and lands on the second C, so "C2:C4" gives
                // "$B:$D".
                position = currentEnd + 2;
                currentEnd = tokenEnd;
            }

            int columnStart = position;
            // If characters follow C and the next one is '[', the part is a relative offset;
            // otherwise it is absolute or bare.
            if (columnStart != currentEnd && formula[columnStart + 1] == '[')
            {
                columnAbsolute = false;
            }

            try
            {
                // Relative: "C[-1]" with base column 3 gives 2, which is C; only a negative result
                // is rejected here.
                if (!columnAbsolute && baseColumn != -1)
                {
                    column = baseColumn + int.Parse(formula.Substring(columnStart + 2, currentEnd - columnStart - 2));
                    if (column < 0)
                    {
                        return CreateError(FormulaErrorType.ErrRef, stringKey);
                    }
                    AppendColumnName(builder, column);
                }
                else if (columnStart == currentEnd)
                {
                    // A bare C uses the current column, or A when there is no current cell.
                    if (baseColumn != -1)
                    {
                        AppendColumnName(builder, baseColumn);
                    }
                    else
                    {
                        builder.Append('A');
                    }
                }
                else
                {
                    // Absolute columns are one-based in the text; "C1" gives index 0, written as
                    // "$A".
                    builder.Append('$');
                    column = int.Parse(formula.Substring(columnStart + 1, currentEnd - columnStart)) - 1;
                    if (column < 0)
                    {
                        return CreateError(FormulaErrorType.ErrRef, stringKey);
                    }
                    AppendColumnName(builder, column);
                }
            }
            catch (Exception)
            {
                return CreateError(FormulaErrorType.ErrRef, stringKey);
            }
        }

        position = tokenEnd;
        return null;
    }

    /// <summary>
    /// Writes a zero-based column index as one or two letters: 3 gives D, and 27 gives the letters
    /// 27 / 26 - 1 = 0 (A) and 27 % 26 = 1 (B), so AB.
    /// </summary>
    private static void AppendColumnName(StringBuilder builder, int column)
    {
        if (column < 26)
        {
            builder.Append((char)(65 + column));
            return;
        }
        builder.Append((char)(column / 26 - 1 + 65));
        builder.Append((char)(column % 26 + 65));
    }

    /// <summary>
    /// Builds, but does not throw, the error value that the evaluators return; its message is
    /// decoded from stringKey.
    /// </summary>
    private static FormulaException CreateError(FormulaErrorType errorType, int stringKey)
    {
        return new FormulaException(errorType, HeaderClickEventHandler.DecodeString("", stringKey));
    }

    /// <summary>
    /// The cell a reference names on the sheet given as context, or null when it holds none.
    /// </summary>
    private SheetCell FindCell(string reference, object context)
    {
        return ((Worksheet2)context).CellAtReference(reference);
    }
}
