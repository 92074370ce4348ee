/*
 * Decodes formula reference tokens and evaluates several formula functions inside the partial
 * FormulaEvaluator4 class, all reading shared workbook state through Context. ReadReference turns
 * a token's raw bytes into a four-int array: two position values, a sheet index and an extern
 * sheet index. EvaluateOperand2 uses that array to answer keyword queries about a referenced cell
 * or sheet. The other methods evaluate child nodes through xgw, convert the results and return a
 * value or an ErrorValue. A wrong argument count raises FormulaException naming the sheet and the
 * cell position.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator4 {
        /// <summary>
        /// Returns null for a name with no range and for any unlisted code. Otherwise slot 0 is the
        /// value paired with the cell's uax and slot 1 the value paired with its ube, which is how
        /// EvaluateOperand2 reads them.
        /// </summary>
        private int[] ReadReference(RecordNode node, Cell4 cell) {
            // With no cell, the extern sheet index stays 0 unless a 3D code below replaces it.
            int externSheetIndex = 0;
            if (cell != null) {
                externSheetIndex = cell.uay().agqk().lqs();
            }

            // Only the codes 58/90/122 and 59/91/123 overwrite this default sheet index.
            int sheetIndex = Context.afos().tdw();
            // With a null cell both offsets stay 0, so codes 44 and 45 resolve against a zero
            // position.
            int rowOffset = 0;
            int columnOffset = 0;
            if (cell != null) {
                rowOffset = cell.uax();
                columnOffset = cell.ube();
            }

            // Each case lists three codes 32 apart (35, 67, 99 and so on), and all three are
            // decoded the same way.
            switch (node.Data[0]) {
                case 35:
                case 67:
                case 99: {
                    // The stored index is 1-based, so a stored 3 looks up name entry 2.
                    int nameIndex = BitConverter.ToUInt16(node.Data, 1) - 1;
                    CellReference4 reference = Context.afos().tcs().qqj(nameIndex);
                    // Here slot 3 comes from the range's workbook rather than from the cell, while
                    // slot 2 keeps the default sheet index.
                    CellRange3 range = reference.aafo();
                    if (range != null) {
                        return new int[4] {
                        range.Left(),
                        range.Top(),
                        sheetIndex,
                        range.Workbook().lqs()
                    };
                    }

                    return null;
                }
                case 36:
                case 68:
                case 100: {
                    // The Int32 at offset 1 fills slot 0 and the short reference at offset 5 fills
                    // slot 1.
                    int firstRow = BitConverter.ToInt32(node.Data, 1);
                    int lastCol = ValueCodec.ReadShortRef(node.Data, 5);
                    return new int[4] {
                    firstRow,
                    lastCol,
                    sheetIndex,
                    externSheetIndex
                };
                }
                case 37:
                case 69:
                case 101: {
                    int firstRow = BitConverter.ToInt32(node.Data, 1);
                    // Same layout as the case above, except slot 1 is read at offset 9, so bytes 5
                    // to 8 are not read.
                    int lastCol = ValueCodec.ReadShortRef(node.Data, 9);
                    return new int[4] {
                    firstRow,
                    lastCol,
                    sheetIndex,
                    externSheetIndex
                };
                }
                case 44:
                case 76:
                case 108: {
                    // The stored values are combined with the cell's uax/ube offsets and the byte
                    // at offset 6, so the result depends on which cell holds the formula.
                    int firstRow = ValueCodec.ResolveSharedRow(node.Data, 1, rowOffset, node.Data[6]);
                    int lastCol = ValueCodec.ResolveSharedColumn(node.Data, 5, columnOffset, node.Data[6]);
                    return new int[4] {
                    firstRow,
                    lastCol,
                    sheetIndex,
                    externSheetIndex
                };
                }
                case 45:
                case 77:
                case 109: {
                    // Same as the case above, but the flag byte is at offset 10 and the column
                    // part is at offset 9.
                    int firstRow = ValueCodec.ResolveSharedRow(node.Data, 1, rowOffset, node.Data[10]);
                    int lastCol = ValueCodec.ResolveSharedColumn(node.Data, 9, columnOffset, node.Data[10]);
                    return new int[4] {
                    firstRow,
                    lastCol,
                    sheetIndex,
                    externSheetIndex
                };
                }
                case 58:
                case 90:
                case 122: {
                    // The UInt16 at offset 1 selects both sheet values, so all later fields start
                    // 2 bytes further on than in the plain cases.
                    ushort xIndex = BitConverter.ToUInt16(node.Data, 1);
                    sheetIndex = Context.afos().tds().mfa(xIndex);
                    externSheetIndex = Context.afos().tds().mfc(xIndex);
                    int firstRow = BitConverter.ToInt32(node.Data, 3);
                    int lastCol = ValueCodec.ReadShortRef(node.Data, 7);
                    return new int[4] {
                    firstRow,
                    lastCol,
                    sheetIndex,
                    externSheetIndex
                };
                }
                case 59:
                case 91:
                case 123: {
                    // The fields are read before the lookups here, but the result matches the case
                    // above except that slot 1 comes from offset 11.
                    int firstRow = BitConverter.ToInt32(node.Data, 3);
                    int lastCol = ValueCodec.ReadShortRef(node.Data, 11);
                    ushort xIndex = BitConverter.ToUInt16(node.Data, 1);
                    sheetIndex = Context.afos().tds().mfa(xIndex);
                    externSheetIndex = Context.afos().tds().mfc(xIndex);
                    return new int[4] {
                    firstRow,
                    lastCol,
                    sheetIndex,
                    externSheetIndex
                };
                }
            }

            return null;
        }

        /// <summary>
        /// The first child must evaluate to a string keyword, and an optional second child names a
        /// reference. Answers are 1-based numbers, "$"-prefixed addresses, bracketed file paths or
        /// helper results. A reference that cannot be decoded gives an empty string.
        /// </summary>
        private object EvaluateOperand2(RecordNode node, Cell4 cell) {
            int count = node.Children.Count;
            if (cell != null) {
                // The cell is passed to Context.afns.aaym before any argument is checked.
                Context.afns.aaym(cell);
            }

            if (count != 1 && count != 2) {
                throw new FormulaException(ErrorCode3.BadParameter,
                    string.Concat("Wrong number of arguments in sheet ", cell.uay().agqk().loo(), ", cell ", cell.FormatPosition()));
            }

            object obj = xgw((RecordNode)node.Children[0], cell);
            // A non-string keyword, including null or an error value, gives ErrorValue.Value.
            if (!(obj is string)) {
                return ErrorValue.Value;
            }

            string text = (string)obj;
            // Upper-casing makes the keyword match case-insensitive.
            switch (text.ToUpper()) {
                case "CELL": {
                    if (count == 1) {
                        // Returns a 1-based value: ube 0 gives 1. With a reference, slot 1 of the
                        // decoded array is used instead.
                        return cell.ube() + 1;
                    }

                    int[] area = ReadReference((RecordNode)node.Children[1], cell);
                    if (area == null) {
                        return "";
                    }

                    return area[1] + 1;
                }
                case "COLUMN": {
                    if (count == 1) {
                        // Returns the 1-based uax of the current cell, or slot 0 plus 1 for a
                        // reference.
                        return cell.uax() + 1;
                    }

                    int[] area = ReadReference((RecordNode)node.Children[1], cell);
                    if (area == null) {
                        return "";
                    }

                    return area[0] + 1;
                }
                case "COLUMNS": {
                    string fileName = Context.afpd();
                    // A null or empty file name gives an empty string rather than a path.
                    if (fileName == null || fileName == "") {
                        return "";
                    }

                    // For "C:\dir\book.xls" the result is "C:\dir\[book.xls]" plus the sheet name.
                    // With no backslash, the index is -1, so the prefix is empty and the whole
                    // name is bracketed.
                    int separatorIndex = fileName.LastIndexOf('\\');
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(fileName.Substring(0, separatorIndex + 1));
                    stringBuilder.Append('[');
                    stringBuilder.Append(fileName.Substring(separatorIndex + 1));
                    stringBuilder.Append(']');
                    if (node.Children.Count == 1) {
                        stringBuilder.Append(cell.uay().agqk().loo());
                    } else {
                        // Only a RangeReference result changes the sheet used. Any other value
                        // falls back to the current cell's sheet.
                        object reference = xgw((RecordNode)node.Children[1], cell);
                        if (reference is RangeReference) {
                            stringBuilder.Append(Context.afos().tdj(((RangeReference)reference).bbga).loo());
                        } else {
                            stringBuilder.Append(cell.uay().agqk().loo());
                        }
                    }

                    return stringBuilder.ToString();
                }
                case "ROW": {
                    if (count == 1) {
                        int row = cell.uax() + 1;
                        // With uax 4 the text is "$", then avgp of ube, then "$5".
                        return string.Concat("$", DateConverter.avgp(cell.ube()), "$", row.ToString());
                    }

                    int[] area = ReadReference((RecordNode)node.Children[1], cell);
                    if (area == null) {
                        return "";
                    }

                    int lastRow = area[0] + 1;
                    return string.Concat("$", DateConverter.avgp(area[1]), "$", lastRow.ToString());
                }
                case "ROWS":
                case "COLOR":
                case "ADDRESS":
                case "FILENAME":
                case "FORMAT":
                case "PARENTHESES":
                case "PREFIX":
                case "PROTECT": {
                    // A null target is passed on unchanged when the reference is missing or fails
                    // the checks below.
                    Cell4 target = null;
                    if (node.Children.Count != 1) {
                        int[] area = ReadReference((RecordNode)node.Children[1], cell);
                        if (area != null) {
                            int sheetIndex = area[2];
                            int externSheetIndex = area[3];
                            // The reference is used only if it is on the sheet from tdw and its
                            // extern index falls in 0 to Count-1.
                            if (sheetIndex == Context.afos().tdw() && externSheetIndex >= 0 && externSheetIndex < Context.afos().Count) {
                                if (text.ToUpper() == "INFO_TYPE_0") {
                                    return (double)(int)(Context.afos().tdj(externSheetIndex).loi().agro(area[1]) + 0.5);
                                }

                                target = Context.afos().tdj(externSheetIndex).loi().agqt(area[0], area[1]);
                            }
                        }
                    } else {
                        target = cell;
                    }

                    // Maps the upper-cased keyword to a FormulaParser4 helper that reads the
                    // target cell. Any keyword not listed gives ErrorValue.Value.
                    switch (text.ToUpper()) {
                        case "INFO_TYPE_1":
                            return FormulaParser4.GetFormulaText(target);
                        case "INFO_TYPE_2":
                            return FormulaParser4.GetUnderlyingValue(target);
                        case "INFO_TYPE_3":
                            return FormulaParser4.GetTokenText(target);
                        case "INFO_TYPE_4":
                            return FormulaParser4.ScoreBlankFormula(target);
                        case "INFO_TYPE_5":
                            return FormulaParser4.GetOperatorText(target);
                        case "INFO_TYPE_6":
                            return FormulaParser4.GetRoundedNumericValue(target);
                        case "INFO_TYPE_7":
                            return FormulaParser4.ParseTableReferenceValue(target);
                        case "INFO_TYPE_8":
                            return FormulaParser4.ParseReferenceValue(target);
                        default:
                            return ErrorValue.Value;
                    }
                }
                default:
                    // Unrecognised keywords give an empty string, not an error.
                    return "";
            }
        }

        /// <summary>
        /// Turns one argument into a single character code from 1 to 255. Errors pass through
        /// unchanged, and null, out-of-range or unsupported values give ErrorValue.Value.
        /// </summary>
        private object ConvertToText(RecordNode node, Cell4 cell) {
            object obj = xgw((RecordNode)node.Children[0], cell);
            if (obj == null) {
                return ErrorValue.Value;
            }

            if (obj is ErrorValue) {
                return obj;
            }

            int code = 0;
            switch (Type.GetTypeCode(obj.GetType())) {
                case TypeCode.Boolean:
                    // False is rejected and true maps to code 1.
                    if (!(bool)obj) {
                        return ErrorValue.Value;
                    }

                    code = 1;
                    break;
                case TypeCode.Double:
                    // The cast truncates toward zero: 65.9 gives 65 ("A"), while 0.5 gives 0 and
                    // is rejected.
                    code = (int)ValueConverter3.ToDouble(obj);
                    if (code <= 0 || code > 255) {
                        return ErrorValue.Value;
                    }

                    break;
                case TypeCode.DateTime:
                    // Dates are converted to a number using the Context.afok().zqz() setting, then
                    // range-checked like doubles.
                    code = (int)DateConverter.avgo((DateTime)obj, Context.afok().zqz());
                    if (code <= 0 || code > 255) {
                        return ErrorValue.Value;
                    }

                    break;
                case TypeCode.String: {
                    string text = (string)obj;
                    // The text must pass NameValidator.bbkg before parsing. double.Parse uses the
                    // current culture, and any parse failure becomes ErrorValue.Value.
                    if (!NameValidator.bbkg(text)) {
                        return ErrorValue.Value;
                    }

                    try {
                        code = (int)double.Parse(text);
                    } catch {
                        return ErrorValue.Value;
                    }

                    if (code <= 0 || code > 255) {
                        return ErrorValue.Value;
                    }

                    break;
                }
                default:
                    return ErrorValue.Value;
            }

            return ((char)code).ToString();
        }

        /// <summary>
        /// Treats the first child as a 1-based index into the remaining children. Between 2 and 255
        /// children are required; otherwise it throws.
        /// </summary>
        private object EvaluateArguments2(RecordNode node, Cell4 cell) {
            if (node.Children == null || node.Children.Count < 2 || node.Children.Count > 255) {
                throw new FormulaException(ErrorCode3.BadParameter,
                    "Wrong number of arguments in sheet " + cell.uay().agqk().loo() + ", cell " + cell.FormatPosition());
            }

            object obj = xgw((RecordNode)node.Children[0], cell);
            if (obj == null) {
                return ErrorValue.Value;
            }

            // amjs converts the value with the zqz setting. Errors it yields are returned, and a
            // result still of string type is rejected.
            obj = ValueConverter.amjs(obj, Context.afok().zqz());
            if (obj is ErrorValue) {
                return obj;
            }

            if (obj is string) {
                return ErrorValue.Value;
            }

            // Truncation means 2.9 selects child 2. An index of 0 or less is rejected.
            int index = (int)ValueConverter3.ToDouble(obj);
            if (index <= 0) {
                return ErrorValue.Value;
            }

            // With 3 children only indexes 1 and 2 are valid, so 3 gives ErrorValue.Value.
            if (node.Children.Count <= index) {
                return ErrorValue.Value;
            }

            // Only the selected child is evaluated. The other branches never run.
            return xgw((RecordNode)node.Children[index], cell);
        }

        /// <summary>
        /// Rounds the first argument up to a multiple of the second. Exactly two children are
        /// required; otherwise it throws.
        /// </summary>
        private object EvaluateRatio(RecordNode node, Cell4 cell) {
            if (node.Children.Count == 2) {
                object obj = xgw((RecordNode)node.Children[0], cell);
                if (obj == null) {
                    // A null first argument returns 0 before the second child is evaluated.
                    return 0.0;
                }

                obj = ValueConverter.amjs(obj, Context.afok().zqz());
                if (obj is ErrorValue) {
                    return obj;
                }

                double number = (double)obj;
                object obj2 = xgw((RecordNode)node.Children[1], cell);
                if (obj2 == null) {
                    return 0.0;
                }

                obj2 = ValueConverter.amjs(obj2, Context.afok().zqz());
                if (obj2 is ErrorValue) {
                    return obj2;
                }

                double significance = (double)obj2;
                // A zero number or a zero significance gives 0, which also avoids dividing by
                // zero.
                if (number == 0.0) {
                    return 0.0;
                }

                if (significance == 0.0) {
                    return 0.0;
                }

                // For 7 and 3, Ceiling(2.33) is 3, giving 9. For -7 and -3 the quotient is also 3,
                // giving -9.
                double quotient = Math.Ceiling(number / significance);
                // Opposite signs such as 7 and -3 give Ceiling(-2.33) = -2 and so ErrorValue.Num.
                // For -2 and 5 the ceiling is -0, which fails this test, so -0 is returned.
                if (quotient < 0.0) {
                    return ErrorValue.Num;
                }

                return quotient * significance;
            }

            throw new FormulaException(ErrorCode3.BadParameter,
                "Wrong number of arguments in sheet " + cell.uay().agqk().loo() + ", cell " + cell.FormatPosition());
        }
    }
