/*
 * Turns a reference written as text into a value for the formula evaluator. It evaluates the
 * node's first child, insists on a string, and may rewrite it through ReferenceShifter. It then
 * tries, in order, a sheet-qualified form split at '!', an unqualified single cell, an unqualified
 * range split at ':', and finally a workbook-level name from Context.aemh().srn. In each branch
 * the string from node.qqc().qqa(), when present, chooses the result: a CellReference with bounds,
 * a one-based number, or cell contents from ResolveReference, FillValueMatrix, BuildValueMatrix,
 * EvaluateNode or RangeHelper.GetSubRange. Any text that cannot be parsed or found yields
 * ErrorValue.Ref.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// isA1Style chooses whether the text is parsed as given or first passed through
    /// ReferenceShifter.axdz; the result is an ErrorValue, a CellReference, a double, or whatever
    /// the resolving helpers return.
    /// </summary>
    private object ResolveCellValue(FormulaNode3 node, EvalContext evalContext, bool isA1Style)
    {
        // Passed to every RecordTableEnumerator.b call below, so all searched-for and compared
        // strings in this method come from calls with this same argument.
        int stringKey = 6;
        // False when evalContext is null; only read at the multi-cell link area and in the
        // named-range branch, where true skips the name dispatch and returns the whole range as a
        // matrix.
        bool contextFlag = evalContext != null && evalContext.tqp();
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        // Errors raised while evaluating the argument are passed through unchanged rather than
        // converted to Ref, so the caller sees the original error value.
        object argumentValue = zuf(argument, evalContext);
        if (argumentValue is ErrorValue)
        {
            return argumentValue;
        }
        if (!(argumentValue is string))
        {
            return ErrorValue.Ref;
        }
        // Trimming lets text such as " A1 " parse the same as "A1".
        string referenceText = ((string)argumentValue).Trim();
        if (!isA1Style)
        {
            // IndexOf is case-sensitive, so text like "r1c1" has neither 'R' nor 'C' and returns
            // Ref before any conversion.
            if (referenceText.IndexOf('R') == -1 && referenceText.IndexOf('C') == -1)
            {
                return ErrorValue.Ref;
            }
            // The converted text replaces the original, so every branch below parses the rewritten
            // form.
            referenceText = ReferenceShifter.axdz(referenceText, evalContext.tpc(), evalContext.tpd());
        }

        string functionName;
        if (referenceText.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            // The text must split into exactly two pieces with a non-empty sheet part; "Sheet1"
            // alone gives one piece and "a!b!c" gives three, both returning Ref.
            string[] parts = referenceText.Split('!');
            if (parts[0] == null || parts[0] == "" || parts.Length != 2)
            {
                return ErrorValue.Ref;
            }
            string sheetName = parts[0];
            // A quoted sheet name loses its first and last characters; "'Sales'" (length 7)
            // becomes Substring(1, 5) = "Sales".
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            // sqz returns -1 for an unknown sheet name, which is reported as Ref instead of being
            // passed to src.
            int sheetIndex = Context.aemh().sqz(sheetName);
            if (sheetIndex == -1)
            {
                return ErrorValue.Ref;
            }
            Workbook sheet = Context.aemh().src(sheetIndex);
            // Upper-casing makes the cell part case-insensitive before the range and single-cell
            // parsers see it, so "a1" is handled as "A1".
            parts[1] = parts[1].ToUpper();

            if (parts[1].IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
            {
                string[] bounds = parts[1].Split(':');
                bool startRowFlag = false;
                bool startColumnFlag = false;
                bool startRowOnly = false;
                bool startColumnOnly = false;
                bool endRowFlag = false;
                bool endColumnFlag = false;
                bool endRowOnly = false;
                bool endColumnOnly = false;
                int startRow;
                int startColumn;
                int endRow;
                int endColumn;
                // Both bounds must parse; ltf reports row and column through out parameters and
                // sets the four ref flags per bound.
                bool startParsed = ReferenceParser.ltf(bounds[0], out startRow, out startColumn, true, ref startRowFlag, ref startColumnFlag, ref startRowOnly, ref startColumnOnly);
                bool endParsed = ReferenceParser.ltf(bounds[1], out endRow, out endColumn, true, ref endRowFlag, ref endColumnFlag, ref endRowOnly, ref endColumnOnly);
                if (!startParsed || !endParsed)
                {
                    return ErrorValue.Ref;
                }
                // Mixing bound kinds, where one end sets startRowOnly or startColumnOnly and the
                // other does not, is rejected.
                if (startRowOnly != endRowOnly || startColumnOnly != endColumnOnly)
                {
                    return ErrorValue.Ref;
                }
                // The widened ends 255 and 65535 are the largest values the later byte and ushort
                // casts can carry without wrapping.
                if (endRowOnly)
                {
                    endColumn = 255;
                }
                if (endColumnOnly)
                {
                    endRow = 65535;
                }
                // The end row is capped at the sheet's lez().afnw(0); with a cap of 99, an end row
                // of 65535 from a column-only bound becomes 99.
                if (endRow > sheet.lez().afnw(0))
                {
                    endRow = sheet.lez().afnw(0);
                }

                // With no qqc() result or a null name, the range is returned as a filled value
                // matrix.
                if (node.qqc() == null || (functionName = node.qqc().qqa()) == null)
                {
                    return FillValueMatrix(node, sheet, evalContext, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn, true);
                }
                // These four names get the bounds themselves as a CellReference on the target
                // sheet instead of the cell values.
                if (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    CellReference rangeReference = default(CellReference);
                    rangeReference.azui = default(RangeBounds);
                    rangeReference.azui.adch = startRow;
                    rangeReference.azui.adci = endRow;
                    rangeReference.azui.adcj = startColumn;
                    rangeReference.azui.adck = endColumn;
                    rangeReference.azug = sheet.lhh();
                    return rangeReference;
                }
                // Any other name falls back to the same value matrix as the nameless case.
                return FillValueMatrix(node, sheet, evalContext, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn, true);
            }

            // qph accepts single-cell text; atwy then yields zero-based row and column after every
            // occurrence of the string from RecordTableEnumerator.b is removed.
            if (NameValidator2.qph(parts[1]))
            {
                int cellRow;
                int cellColumn;
                DateConverter2.atwy(parts[1].Replace(RecordTableEnumerator.b("", stringKey), ""), out cellRow, out cellColumn);
                if (node.qqc() == null || (functionName = node.qqc().qqa()) == null)
                {
                    return ResolveReference(null, sheet, evalContext, cellRow, cellColumn);
                }
                if (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    CellReference cellReference = default(CellReference);
                    cellReference.azui = default(RangeBounds);
                    cellReference.azui.adch = cellRow;
                    cellReference.azui.adci = cellRow;
                    cellReference.azui.adcj = cellColumn;
                    cellReference.azui.adck = cellColumn;
                    cellReference.azug = sheet.lhh();
                    return cellReference;
                }
                // Positions are stored zero-based and returned one-based, so a stored row of 4
                // returns 5.0; the column check below works the same way.
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return cellRow + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return cellColumn + 1d;
                }
                // A single cell yields 1 for these two names, the same value lastRow - firstRow +
                // 1 gives below when both bounds are equal.
                if (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return 1d;
                }
                return ResolveReference(null, sheet, evalContext, cellRow, cellColumn);
            }

            // Text that is neither a range nor a cell is looked up as a name scoped to sheetIndex;
            // element 1 of the result is the link index, and -1 means not found.
            int[] linkInfo = Context.aemh().sqn().qev(sheetIndex, parts[1], false, false);
            int linkIndex = linkInfo[1];
            if (linkIndex == -1)
            {
                return ErrorValue.Ref;
            }
            BookLink link = Context.aemh().sqn().qex(linkIndex);
            // A link that fails zii() cannot be resolved to an area and gives Ref.
            if (!link.zii())
            {
                return ErrorValue.Ref;
            }
            // The five-element area array is unpacked in the order the locals name: area index,
            // first row, first column, last row, last column.
            int[] area = link.zhh(0, 0, false);
            int areaIndex = area[0];
            int firstRow = area[1];
            int firstColumn = area[2];
            int lastRow = area[3];
            int lastColumn = area[4];
            // lvt and lvs map the area index to the book and sheet that the area lives in, used
            // below to pick the resolver.
            int bookIndex = Context.aemh().srk().lvt(areaIndex);
            int linkSheetIndex = Context.aemh().srk().lvs(areaIndex);

            // Names not matched here fall through to resolving the area's contents rather than
            // returning an error.
            if (node.qqc() != null && (functionName = node.qqc().qqa()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    CellReference linkReference = default(CellReference);
                    linkReference.azui = default(RangeBounds);
                    linkReference.azui.adch = firstRow;
                    linkReference.azui.adci = lastRow;
                    linkReference.azui.adcj = firstColumn;
                    linkReference.azui.adck = lastColumn;
                    linkReference.azug = linkSheetIndex;
                    return linkReference;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return firstRow + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return firstColumn + 1d;
                }
                // Counts include both ends, so rows 2 through 6 give 6 - 2 + 1 = 5; the column
                // count below is computed the same way.
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return (double)lastRow - (double)firstRow + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return (double)lastColumn - (double)firstColumn + 1d;
                }
            }

            // A one-cell area resolves to a single value; a book index other than sro() is read
            // through RangeHelper instead of a local sheet.
            if (firstRow == lastRow && firstColumn == lastColumn)
            {
                if (bookIndex != Context.aemh().sro())
                {
                    return RangeHelper.GetSubRange(Context.aemh(), bookIndex, linkSheetIndex, firstRow, firstColumn);
                }
                return ResolveReference(node, Context.aemh().src(linkSheetIndex), evalContext, firstRow, firstColumn);
            }
            // A multi-cell area in another book goes through the longer GetSubRange overload with
            // evaluationCache and a null name.
            if (bookIndex != Context.aemh().sro())
            {
                return RangeHelper.GetSubRange(node, bookIndex, Context.aemh(), linkSheetIndex, firstRow, firstColumn, lastRow, lastColumn, evaluationCache, (string)null);
            }
            // A local multi-cell area is evaluated with contextFlag, so the evaluating context
            // decides how the area is consumed.
            return EvaluateNode(node, Context.aemh().src(linkSheetIndex), evalContext, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, contextFlag, true);
        }

        // An unqualified single cell is read from the sheet returned by evalContext.tov().afnx()
        // and follows the same dispatch as the qualified form, minus the count names.
        if (NameValidator2.qph(referenceText))
        {
            int row;
            int column;
            DateConverter2.atwy(referenceText.Replace(RecordTableEnumerator.b("", stringKey), ""), out row, out column);
            if (node.qqc() == null || (functionName = node.qqc().qqa()) == null)
            {
                return ResolveReference(null, evalContext.tov().afnx(), evalContext, row, column);
            }
            if (functionName == RecordTableEnumerator.b("", stringKey))
            {
                CellReference cellReference = default(CellReference);
                cellReference.azui = default(RangeBounds);
                cellReference.azui.adch = row;
                cellReference.azui.adci = row;
                cellReference.azui.adcj = column;
                cellReference.azui.adck = column;
                cellReference.azug = evalContext.tov().afnx().lhh();
                return cellReference;
            }
            if (functionName == RecordTableEnumerator.b("", stringKey))
            {
                return row + 1d;
            }
            if (functionName == RecordTableEnumerator.b("", stringKey))
            {
                return column + 1d;
            }
            return ResolveReference(null, evalContext.tov().afnx(), evalContext, row, column);
        }

        // An unqualified range follows the qualified range rules, with bounds clamped against the
        // context sheet rather than a named one.
        if (referenceText.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            string[] bounds = referenceText.Split(':');
            bool startRowFlag = false;
            bool startColumnFlag = false;
            bool startRowOnly = false;
            bool startColumnOnly = false;
            bool endRowFlag = false;
            bool endColumnFlag = false;
            bool endRowOnly = false;
            bool endColumnOnly = false;
            int startRow;
            int startColumn;
            int endRow;
            int endColumn;
            bool startParsed = ReferenceParser.ltf(bounds[0], out startRow, out startColumn, true, ref startRowFlag, ref startColumnFlag, ref startRowOnly, ref startColumnOnly);
            bool endParsed = ReferenceParser.ltf(bounds[1], out endRow, out endColumn, true, ref endRowFlag, ref endColumnFlag, ref endRowOnly, ref endColumnOnly);
            if (!startParsed || !endParsed)
            {
                return ErrorValue.Ref;
            }
            if (startRowOnly != endRowOnly || startColumnOnly != endColumnOnly)
            {
                return ErrorValue.Ref;
            }
            if (endRowOnly)
            {
                endColumn = 255;
            }
            if (endColumnOnly)
            {
                endRow = 65535;
            }
            if (endRow > evalContext.tov().afnx().lez().afnw(0))
            {
                endRow = evalContext.tov().afnx().lez().afnw(0);
            }

            if (node.qqc() == null || (functionName = node.qqc().qqa()) == null)
            {
                return FillValueMatrix(node, evalContext.tov().afnx(), evalContext, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn, true);
            }
            if (functionName == RecordTableEnumerator.b("", stringKey)
                || functionName == RecordTableEnumerator.b("", stringKey)
                || functionName == RecordTableEnumerator.b("", stringKey)
                || functionName == RecordTableEnumerator.b("", stringKey))
            {
                CellReference rangeReference = default(CellReference);
                rangeReference.azui = default(RangeBounds);
                rangeReference.azui.adch = startRow;
                rangeReference.azui.adci = endRow;
                rangeReference.azui.adcj = startColumn;
                rangeReference.azui.adck = endColumn;
                rangeReference.azug = evalContext.tov().afnx().lhh();
                return rangeReference;
            }
            // Two names here build the matrix with BuildValueMatrix instead of FillValueMatrix,
            // unlike the qualified range branch.
            if (functionName == RecordTableEnumerator.b("", stringKey)
                || functionName == RecordTableEnumerator.b("", stringKey))
            {
                return BuildValueMatrix(node, evalContext.tov().afnx(), evalContext, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn);
            }
            return FillValueMatrix(node, evalContext.tov().afnx(), evalContext, (ushort)startRow, (ushort)endRow, (byte)startColumn, (byte)endColumn, true);
        }

        // As a last resort the whole text is treated as a defined name; srn returning null means
        // the name does not exist.
        CellBlock namedRange = Context.aemh().srn(referenceText);
        if (namedRange == null)
        {
            return ErrorValue.Ref;
        }
        // Decides between returning the whole named range as a matrix (false) and only its
        // top-left cell (true).
        bool useFirstCell = false;
        if (!contextFlag)
        {
            if (node.qqc() == null)
            {
                useFirstCell = true;
            }
            else
            {
                functionName = node.qqc().qqa();
                if (functionName == null)
                {
                    useFirstCell = true;
                }
                else
                {
                    // The lookup table is built once and stored in the static FunctionTable.baxi;
                    // Dictionary.Add throws on a duplicate key, so the eleven strings must all
                    // differ.
                    if (FunctionTable.baxi == null)
                    {
                        Dictionary<string, int> functionIndexes = new Dictionary<string, int>(11);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 0);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 1);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 2);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 3);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 4);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 5);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 6);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 7);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 8);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 9);
                        functionIndexes.Add(RecordTableEnumerator.b("", stringKey), 10);
                        FunctionTable.baxi = functionIndexes;
                    }
                    int functionIndex;
                    // Names outside the table defer to ContextFlags.acsm to decide whether only
                    // the first cell is used.
                    if (!FunctionTable.baxi.TryGetValue(functionName, out functionIndex))
                    {
                        useFirstCell = ContextFlags.acsm(node, true);
                    }
                    else
                    {
                        switch (functionIndex)
                        {
                            // These four indexes leave useFirstCell false, so the whole named
                            // range is returned as a matrix.
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                                break;
                            case 4:
                            case 5:
                                // The named range's bounds and the lhh() of its sheet are returned
                                // as a reference instead of values.
                                return new CellReference { azui = namedRange.llw(), azug = namedRange.llx().lhh() };
                            case 6:
                                // Only when this node is the first argument of the qqc() result is
                                // a reference returned; otherwise the top-left cell's value is
                                // used.
                                if (node.qqc().qqd()[0] != (object)node)
                                {
                                    useFirstCell = true;
                                    break;
                                }
                                return new CellReference { azui = namedRange.llw(), azug = namedRange.llx().lhh() };
                            case 7:
                                // Start positions are stored zero-based, so lmc() of 2 returns
                                // 3.0; lmd() below follows the same rule.
                                return (double)(namedRange.lmc() + 1);
                            case 8:
                                return (double)(namedRange.lmd() + 1);
                            case 9:
                                // lly() and llz() are returned unchanged, which suits sizes that
                                // are already counts; they also set the matrix extent at the end
                                // of the method.
                                return (double)namedRange.lly();
                            case 10:
                                return (double)namedRange.llz();
                            // Handled the same way as a name missing from the table.
                            default:
                                useFirstCell = ContextFlags.acsm(node, true);
                                break;
                        }
                    }
                }
            }
        }

        if (!useFirstCell)
        {
            // The end position is start plus size minus one; a range starting at row 3 with lly()
            // of 4 covers rows 3 through 6.
            return BuildValueMatrix(node, namedRange.llx(), evalContext, namedRange.lmc(), namedRange.lmc() + namedRange.lly() - 1, namedRange.lmd(), namedRange.lmd() + namedRange.llz() - 1);
        }
        // lmf(0, 0) gives the top-left cell's context, whose tpc() and tpd() fill the row and
        // column positions ResolveReference takes elsewhere.
        EvalContext firstCell = namedRange.lmf(0, 0);
        return ResolveReference(null, firstCell.tov().afnx(), evalContext, firstCell.tpc(), firstCell.tpd());
    }
}
