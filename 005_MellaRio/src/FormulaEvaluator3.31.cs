internal partial class FormulaEvaluator3
{
    #region Methods

    /// <summary>
    /// Decodes the reference operand held in a node's raw bytes into a four-element array: element
    /// 0 and element 1 are read by EvaluateExpression as row and column (each plus 1 for display),
    /// element 2 is a book index and element 3 a sheet index. It returns null for an unrecognised
    /// leading byte, or for a name that has no range.
    /// </summary>
    int[] ParseReference(RecordNode node, Cell4 cell)
    {
        // Sheet, row and column default to 0 when there is no cell, so a null cell still yields a
        // result for the encodings that do not depend on it.
        int sheetIndex = 0;
        if (cell != null)
        {
            sheetIndex = cell.uay().agqk().lqs();
        }
        // Local encodings always report the current book. Only the extern cases below take book
        // and sheet from the table looked up by index instead.
        int bookIndex = this.ApplicationContext.afos().tdw();
        int row = 0;
        int column = 0;
        if (cell != null)
        {
            row = cell.uax();
            column = cell.ube();
        }
        // The first data byte selects the layout of the rest of the bytes, and the three codes
        // grouped in each case are decoded the same way.
        switch (node.get_Data()[0])
        {
            case 35:
            case 67:
            case 99:
            {
                // The stored name index is taken as 1-based, so a stored 1 selects entry 0 of the
                // name collection.
                int nameIndex = System.BitConverter.ToUInt16(node.get_Data(), 1) - 1;
                CellReference4 reference = this.ApplicationContext.afos().tcs().qqj(nameIndex);
                CellRange3 range = reference.aafo();
                // Returns the range's Left and Top in slots 0 and 1, with the range's own workbook
                // index as the sheet slot, rather than the calling cell's sheet.
                return (range == null) ? null : new int[] { range.Left(), range.Top(), bookIndex, range.Workbook().lqs() };
            }

            case 36:
            case 68:
            case 100:
            {
                // Bytes 1–2 form an unsigned 16-bit value read in the machine's byte order, and
                // byte 3 supplies the second coordinate.
                return new int[] {
                    System.BitConverter.ToUInt16(node.get_Data(), 1),
                    node.get_Data()[3], bookIndex, sheetIndex
                 };
            }

            case 37:
            case 69:
            case 101:
            {
                // Same as the previous layout, but the second coordinate comes from byte 5 rather
                // than byte 3.
                return new int[] { System.BitConverter.ToUInt16(node.get_Data(), 1), node.get_Data()[5], bookIndex, sheetIndex };
            }

            case 44:
            case 76:
            case 108:
            {
                // Both coordinates go through ReferenceFormatter2 together with the calling cell's
                // row or column and a flags byte at offset 4, so the result depends on which cell
                // is being evaluated.
                return new int[] {
                    ReferenceFormatter2.axuj(node.get_Data(), 1, row, node.get_Data()[4]),
                    ReferenceFormatter2.axui(node.get_Data(), 3, column, node.get_Data()[4]), bookIndex, sheetIndex
                 };
            }

            case 45:
            case 77:
            case 109:
            {
                // Same as the previous case, but the column is read at offset 5 and the flags at
                // offset 6.
                return new int[] {
                    ReferenceFormatter2.axuj(node.get_Data(), 1, row, node.get_Data()[6]),
                    ReferenceFormatter2.axui(node.get_Data(), 5, column, node.get_Data()[6]), bookIndex, sheetIndex
                 };
            }

            case 58:
            case 90:
            case 122:
            {
                // Bytes 1–2 index an extern table that supplies the book and sheet, and the
                // coordinates follow from offset 3.
                int externIndex = System.BitConverter.ToUInt16(node.get_Data(), 1);
                int externBook = this.ApplicationContext.afos().tds().mfa(externIndex);
                int externSheet = this.ApplicationContext.afos().tds().mfc(externIndex);
                return new int[] {
                    System.BitConverter.ToUInt16(node.get_Data(), 3),
                    node.get_Data()[5], externBook, externSheet
                 };
            }

            case 59:
            case 91:
            case 123:
            {
                int externIndex = System.BitConverter.ToUInt16(node.get_Data(), 1);
                int externBook = this.ApplicationContext.afos().tds().mfa(externIndex);
                int externSheet = this.ApplicationContext.afos().tds().mfc(externIndex);
                return new int[] {
                    System.BitConverter.ToUInt16(node.get_Data(), 3),
                    node.get_Data()[7], externBook, externSheet
                 };
            }
        }
        // Any leading byte not listed above yields null, and callers treat null as an unusable
        // reference.
        return null;

    }

    /// <summary>
    /// Evaluates an information function. The first operand is a string key, and an optional second
    /// operand is a reference. Keys mapping to 0–3 are answered directly from position or file
    /// data. Keys mapping to 4–11 first resolve a target cell, then look the key up again in a
    /// second table and delegate to a FormulaParser4 helper.
    /// </summary>
    object EvaluateExpression(RecordNode node, Cell4 cell)
    {
        if (cell != null)
        {
            this.ApplicationContext.afns.aaym(cell);
        }
        int count = node.get_Children().Count;
        // Only one or two operands are accepted. Any other count throws instead of returning an
        // error value.
        if ((count != 1) && (count != 2))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) +
                cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 
                19) + cell.FormatPosition());
        }
        object infoType = this.EvaluateOperand((RecordNode)node.get_Children()[0], cell);
        // A non-string key, including an error value, becomes a value error rather than
        // propagating.
        if (!(infoType is string))
        {
            return ErrorValue.Value;
        }
        // The key is upper-cased before lookup, so it can only match table keys stored in that
        // exact upper-case form.
        string key = ((string)infoType).ToUpper();
        // The static table is built on first use and reused afterwards. Its entries map to indices
        // 0–11 that drive the switch below.
        if (LookupTables.bcjm == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary1 = new System.Collections.Generic.Dictionary<string, int>(12);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 8);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 9);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 10);
            dictionary1.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 11);
            LookupTables.bcjm = dictionary1;
        }
        int infoIndex;
        if (!LookupTables.bcjm.TryGetValue(key, out infoIndex))
        {
            // An unrecognised key returns an empty string, not an error value.
            return "";
        }
        switch (infoIndex)
        {
            case 0:
            {
                // With one operand the answer comes from the calling cell itself, which must then
                // be non-null.
                if (count == 1)
                {
                    return cell.ube() + 1;
                }
                int[] reference = this.ParseReference((RecordNode)node.get_Children()[1], cell);
                if (reference == null)
                {
                    return "";
                }
                // Slot 1 is read as the column and reported 1-based, so a stored 0 is returned as
                // 1.
                return reference[1] + 1;
            }

            case 1:
            {
                if (count == 1)
                {
                    return cell.uax() + 1;
                }
                int[] reference = this.ParseReference((RecordNode)node.get_Children()[1], cell);
                if (reference == null)
                {
                    return "";
                }
                return reference[0] + 1;
            }

            case 2:
            {
                // An empty or missing file name returns an empty string, skipping the bracketed
                // form entirely.
                string fileName = this.ApplicationContext.afpd();
                if ((fileName == null) || (fileName == ""))
                {
                    return "";
                }
                // The name is split at the last backslash. For example, "C:\data\a.xls" becomes
                // "C:\data\[a.xls]" followed by the sheet name. With no backslash, LastIndexOf
                // gives -1, so the prefix is empty and the whole name is bracketed.
                int separator = fileName.LastIndexOf('\\');
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append(fileName.Substring(0, separator + 1));
                builder.Append('[');
                builder.Append(fileName.Substring(separator + 1));
                builder.Append(']');
                if (count == 1)
                {
                    builder.Append(cell.uay().agqk().loo());
                }
                else
                {
                    object target = this.EvaluateOperand((RecordNode)node.get_Children()[1], cell);
                    // Only a RangeReference operand selects a different sheet. Any other operand
                    // value falls back to the calling cell's sheet.
                    if (target is RangeReference)
                    {
                        builder.Append(this.ApplicationContext.afos().tdj(((RangeReference)target).bbga).loo());
                    }
                    else
                    {
                        builder.Append(cell.uay().agqk().loo());
                    }
                }
                return builder.ToString();
            }

            case 3:
            {
                if (count == 1)
                {
                    // Combines two fixed text pieces with DateConverter.avgp applied to the column
                    // and the 1-based row.
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) +
                        DateConverter.avgp(cell.ube()) +
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) +
                        (cell.uax() + 1).ToString();
                }
                int[] reference = this.ParseReference((RecordNode)node.get_Children()[1], cell);
                if (reference == null)
                {
                    return "";
                }
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) +
                    DateConverter.avgp(reference[1]) +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) +
                    (reference[0] + 1).ToString();
            }

            // These keys are not answered here. Breaking out leads to the target-cell resolution
            // and the second lookup table below.
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            {
                break;
            }

            default:
            {
                return "";
            }
        }
        // Without a second operand the target is the calling cell. With one, the target stays null
        // unless the reference resolves to a valid sheet of the current book.
        Cell4 targetCell = null;
        if (count == 1)
        {
            targetCell = cell;
        }
        else
        {
            int[] reference = this.ParseReference((RecordNode)node.get_Children()[1], cell);
            // References into another book, or with a sheet index outside 0 to Count-1, are
            // rejected. The key is still looked up below with a null target cell.
            if ((reference != null) && (reference[2] == this.ApplicationContext.afos().tdw()) &&
                (reference[3] >= 0) && (reference[3] < this.ApplicationContext.afos().Count))
            {
                if (key == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                {
                    // One key is answered from the column-level value via agro and rounded half
                    // up. For example, 8.43 plus 0.5 truncates to 8, and 8.5 plus 0.5 gives 9.
                    return (double)(int)(this.ApplicationContext.afos().tdj(reference[3]).loi().agro(reference[1]) + 0.5);
                }
                // The reference's row (slot 0) and column (slot 1) select the target cell in the
                // resolved sheet.
                targetCell = this.ApplicationContext.afos().tdj(reference[3]).loi().agqt(reference[0], reference[1]);
            }
        }
        // A second lazily built table maps the same keys to the eight FormulaParser4 helpers. A
        // key from cases 4–11 that is missing here yields a value error.
        if (LookupTables.bcjn == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary2 = new System.Collections.Generic.Dictionary<string, int>(8);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6);
            dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7);
            LookupTables.bcjn = dictionary2;
        }
        int propertyIndex;
        if (!LookupTables.bcjn.TryGetValue(key, out propertyIndex))
        {
            return ErrorValue.Value;
        }
        switch (propertyIndex)
        {
            case 0:
            {
                return FormulaParser4.GetFormulaText(targetCell);
            }
            case 1:
            {
                return FormulaParser4.GetUnderlyingValue(targetCell);
            }
            case 2:
            {
                return FormulaParser4.GetTokenText(targetCell);
            }
            case 3:
            {
                return FormulaParser4.ScoreBlankFormula(targetCell);
            }
            case 4:
            {
                return FormulaParser4.GetOperatorText(targetCell);
            }
            case 5:
            {
                return FormulaParser4.GetRoundedNumericValue(targetCell);
            }
            case 6:
            {
                return FormulaParser4.ParseTableReferenceValue(targetCell);
            }
            case 7:
            {
                return FormulaParser4.ParseReferenceValue(targetCell);
            }
        }
        return ErrorValue.Value;
    }

    /// <summary>
    /// Converts its first operand to a one-character string whose character code is that number.
    /// For example, 65.9 truncates to 65 and gives "A", while 0 or 256 give a value error.
    /// </summary>
    object CoerceValue(RecordNode node, Cell4 cell)
    {
        int code = 0;
        object value = this.EvaluateOperand((RecordNode)node.get_Children()[0], cell);
        // A null operand is a value error, and an error value passes through unchanged.
        if (value == null)
        {
            return ErrorValue.Value;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        // Boolean true is treated as code 1 and bypasses the range check, while false is a value
        // error.
        if (typeCode == System.TypeCode.Boolean)
        {
            if (!((bool)value))
            {
                return ErrorValue.Value;
            }
            code = 1;
        }
        else
        {
            switch (typeCode)
            {
                case System.TypeCode.DateTime:
                {
                    // A DateTime is converted to a serial number using an application setting,
                    // then truncated.
                    code = (int)DateConverter.avgo((System.DateTime)value, this.ApplicationContext.afok().zqz());
                    break;
                }

                case System.TypeCode.String:
                {
                    string text = (string)value;
                    // Strings are rejected unless NameValidator.bbkg accepts them. double.Parse
                    // then uses the current culture, and any parse exception becomes a value
                    // error.
                    if (!NameValidator.bbkg(text))
                    {
                        return ErrorValue.Value;
                    }
                    try
                    {
                        code = (int)double.Parse(text);
                    }
                    catch
                    {
                        return ErrorValue.Value;
                    }
                    break;
                }
                case System.TypeCode.Double:
                {
                    code = (int)ValueConverter3.ToDouble(value);
                    break;
                }
                default:
                {
                    return ErrorValue.Value;
                }
            }
            // Only codes from 1 to 255 are accepted. Truncation runs first, so 0.9 becomes 0 and
            // is rejected.
            if ((code <= 0) || (code > 0xff))
            {
                return ErrorValue.Value;
            }
        }
        return ((char)code).ToString();
    }

    /// <summary>
    /// Chooses one operand by position. The first child is a 1-based index into the remaining
    /// children, and only the chosen child is evaluated, so errors in the others never surface.
    /// </summary>
    object EvaluateFunctionCall(RecordNode node, Cell4 cell)
    {
        if (node.get_Children() == null)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) +
                cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.FormatPosition());
        }
        // Fewer than two or more than thirty children throw rather than return an error value.
        if (node.get_Children().Count < 2)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) +
                cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.FormatPosition());
        }
        if (node.get_Children().Count > 30)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) +
                cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.FormatPosition());
        }
        object indexValue = this.EvaluateOperand((RecordNode)node.get_Children()[0], cell);
        if (indexValue == null)
        {
            return ErrorValue.Value;
        }
        // The index is normalised by ValueConverter.amjs. Error values pass through, and a string
        // that survives the conversion is a value error.
        indexValue = ValueConverter.amjs(indexValue, this.ApplicationContext.afok().zqz());
        if (indexValue is ErrorValue)
        {
            return indexValue;
        }
        if (indexValue is string)
        {
            return ErrorValue.Value;
        }
        // The index is truncated toward zero, so 2.9 selects child 2.
        int index = (int)ValueConverter3.ToDouble(indexValue);
        if (index <= 0)
        {
            return ErrorValue.Value;
        }
        // Because child 0 holds the index itself, a node with three children accepts indices 1 and
        // 2. Index 3 or above is a value error.
        if (index < node.get_Children().Count)
        {
            return this.EvaluateOperand((RecordNode)node.get_Children()[index], cell);
        }
        return ErrorValue.Value;
    }

    /// <summary>
    /// Rounds the first operand up to a multiple of the second by taking the ceiling of their
    /// quotient. For example, 7 and 2 give 3.5, then 4, then 8; -7 and -2 give 3.5, then 4, then
    /// -8.
    /// </summary>
    object EvaluateDivision2(RecordNode node, Cell4 cell)
    {
        double number;
        double significance;
        if (node.get_Children().Count != 2)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) +
                cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.FormatPosition());
        }
        object numberValue = this.EvaluateOperand((RecordNode)node.get_Children()[0], cell);
        // A null operand yields 0 immediately, before the other operand is examined.
        if (numberValue == null)
        {
            return 0.0;
        }
        numberValue = ValueConverter.amjs(numberValue, this.ApplicationContext.afok().zqz());
        if (numberValue is ErrorValue)
        {
            return numberValue;
        }
        // The converted values are cast straight to double, so amjs must return a double whenever
        // it returns no error value.
        number = (double)numberValue;
        object significanceValue = this.EvaluateOperand((RecordNode)node.get_Children()[1], cell);
        if (significanceValue == null)
        {
            return 0.0;
        }
        significanceValue = ValueConverter.amjs(significanceValue, this.ApplicationContext.afok().zqz());
        if (significanceValue is ErrorValue)
        {
            return significanceValue;
        }
        significance = (double)significanceValue;
        // A zero number or a zero significance both yield 0, which also avoids dividing by zero.
        if (number == 0.0)
        {
            return 0.0;
        }
        if (significance == 0.0)
        {
            return 0.0;
        }
        double d = System.Math.Ceiling((double)(number / significance));
        // A negative ceiling means the signs differ. For example, -7 and 2 give -3.5, then -3,
        // which is a Num error. However, -0.5 and 1 give a ceiling of negative zero, which is not
        // below zero, so the result is -0.
        if (d < 0.0)
        {
            return ErrorValue.Num;
        }
        return d * significance;
    }

    #endregion
}
