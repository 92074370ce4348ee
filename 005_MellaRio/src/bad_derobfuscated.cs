/*
 * Maps one token (wt) to a value by switching on its first byte. Literal tokens return a string, a
 * bool, a double or a stored item directly. Reference, area and name tokens are decoded into a
 * sheet, rows and columns and handed to the ᜀ overloads that read cells. The optional context
 * supplies the current row (kci) and column (ᜧ), and kch().ous() gives the sheet when the token
 * carries no extern index. Extern entries whose book differs from mpo.oku().juo() go to sprᜅ, and
 * names without a stored area are rebuilt through juv() and evaluated recursively with ឫ.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
    /// <summary>
    /// Results can be null, bfg.ᜆ, bfg.ᜂ, a string, a boxed bool or double, an item from token.ᜃ(),
    /// an sprᵗ, an object[][] or whatever the ᜀ overloads return, so callers must handle every one
    /// of these shapes.
    /// </summary>
    private object ធ(wt token, abs context)
    {
        // Passed with every RecordTableEnumerator.b call below, and the returned strings are
        // compared with the token's function name from token.ᜅ().ᜀ().
        const int StringKey = 8;

        // Only this first byte selects the case, and each case then reads its payload from
        // token.ᜁ() at fixed offsets after it.
        byte tokenType = token.ᜁ()[0];

        switch (tokenType)
        {
            case 0x17:
                // Bit 0 of byte 2 selects how the bytes from offset 3 onward are decoded: when set
                // they are UTF-16 little-endian via Encoding.Unicode, so a 7-byte array gives 4
                // bytes and 2 characters; when clear they go to sprᰐ.ᜀ.
                if ((token.ᜁ()[2] & 1) != 0)
                {
                    return Encoding.Unicode.GetString(token.ᜁ(), 3, token.ᜁ().Length - 3);
                }
                return sprᰐ.ᜀ(token.ᜁ(), 3, token.ᜁ().Length - 3);

            case 0x18:
                // Byte 1 picks a sub-kind; only 25, 29 and 7 are handled, and any other value
                // falls through to bfg.ᜆ.
                if (token.ᜁ()[1] == 25)
                {
                    int offset = 0;
                    byte[] data = token.ᜁ();
                    int currentRow = 0;
                    int currentColumn = 0;
                    // Without a context the current position passed to the decoder stays at row 0,
                    // column 0.
                    if (context != null)
                    {
                        currentRow = context.kci();
                        currentColumn = context.ᜧ();
                    }

                    // sprⰧ.ᜀ yields four ints, read in order as extern index, first row, column
                    // and last row; a null result gives bfg.ᜆ.
                    int[] reference = sprⰧ.ᜀ(mpo.oku(), data, offset, currentRow, currentColumn);
                    if (reference == null)
                    {
                        return bfg.ᜆ;
                    }

                    int externIndex = reference[0];
                    int firstRow = reference[1];
                    int column = reference[2];
                    int lastRow = reference[3];
                    int sheetIndex = mpo.oku().ᜋ().ᜂ(externIndex);

                    // Bit 3 of byte 5 selects the area read with its last argument set to true;
                    // otherwise bbc.ᜀ decides whether to read one cell at the context's row. The
                    // (ushort) and (byte) casts keep only the low 16 and 8 bits, so a row of 65536
                    // becomes 0.
                    if ((data[offset + 5] & 8) != 0)
                    {
                        return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, (int)(ushort)firstRow, (int)(ushort)lastRow, (int)(byte)column, (int)(byte)column, true);
                    }
                    if (bbc.ᜀ(token))
                    {
                        return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, (int)(ushort)context.kci(), column);
                    }
                    return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, (int)(ushort)firstRow, (int)(ushort)lastRow, (int)(byte)column, (int)(byte)column, false);
                }
                if (token.ᜁ()[1] == 29)
                {
                    // A 32-bit index at bytes 2..5 is looked up in jua() after a cast to bnd; a
                    // null jua() gives bfg.ᜆ.
                    int index = BitConverter.ToInt32(token.ᜁ(), 2);
                    if (mpo.oku().jua() == null)
                    {
                        return bfg.ᜆ;
                    }
                    return ((bnd)mpo.oku().jua()).ᜅ(index);
                }
                if (token.ᜁ()[1] == 7)
                {
                    byte[] data = token.ᜁ();
                    // One is added to the stored row, so bytes 2..3 of 04 00 give row 5 on a
                    // little-endian machine; the column is byte 4, and the last row comes from
                    // context.kch().ᜃ().
                    int row = BitConverter.ToUInt16(data, 2) + 1;
                    int column = data[4] & 255;
                    return ᜀ(token, context.kch().ous(), context, row, context.kch().ᜃ(), column, column, false);
                }
                return bfg.ᜆ;

            case 0x1C:
                return ahm.ᜂ(token.ᜁ()[1]);

            case 0x1D:
                // Any nonzero byte 1 gives true, e.g. 0x02 is true and only 0x00 is false.
                if (token.ᜁ()[1] != 0)
                {
                    return true;
                }
                return false;

            case 0x1E:
                // A function name equal to the looked-up string forces 1.0 in place of the 16-bit
                // integer stored at bytes 1..2.
                if (token.ᜅ() != null)
                {
                    string functionName = token.ᜅ().ᜀ();
                    if (functionName != null && functionName == RecordTableEnumerator.b("", StringKey))
                    {
                        return 1d;
                    }
                }
                return (double)BitConverter.ToUInt16(token.ᜁ(), 1);

            case 0x1F:
                // The same function-name override applies here; otherwise the result is the 8-byte
                // double at bytes 1..8.
                if (token.ᜅ() != null)
                {
                    string functionName = token.ᜅ().ᜀ();
                    if (functionName != null && functionName == RecordTableEnumerator.b("", StringKey))
                    {
                        return 1d;
                    }
                }
                return BitConverter.ToDouble(token.ᜁ(), 1);

            case 0x20:
            case 0x40:
            case 0x60:
                // Returns the first item of token.ᜃ(); an absent or empty list gives null.
                if (token.ᜃ() != null && token.ᜃ().Count != 0)
                {
                    return token.ᜃ()[0];
                }
                return null;

            case 0x23:
            case 0x43:
            case 0x63:
            {
                // With an empty ᜇ() list no lookup is attempted and the result is null.
                if (mpo.oku().ᜇ().Count == 0)
                {
                    return null;
                }

                ushort nameIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
                // The stored index is one-based, so a stored 1 reads entry 0.
                ajv name = mpo.oku().ᜇ().ᜁ(nameIndex - 1);
                int externIndex = 0;
                int firstRow = 0;
                int lastRow = 0;
                int firstColumn = 0;
                int lastColumn = 0;
                int[] area = null;

                // name.ᜀ gives five ints (extern index, first row, first column, last row, last
                // column), or null when the name has no fixed area. The context position is passed
                // when a context is present.
                if (context == null)
                {
                    area = name.ᜀ(0, 0, false);
                }
                else
                {
                    area = name.ᜀ(context.kci(), context.ᜧ(), false);
                }

                if (area == null)
                {
                    // A null or empty ᜇ() text, or one equal to the looked-up string, skips
                    // evaluation and goes to the overload that takes the name and an externIndex
                    // that is still 0.
                    if (name.ᜇ() == null || name.ᜇ() == "" || name.ᜇ() == RecordTableEnumerator.b("", StringKey))
                    {
                        return ᜀ(name, token, context, externIndex);
                    }

                    try
                    {
                        // The definition is evaluated with a null context, and only an sprᵗ result
                        // is turned back into a cell or area read; any other value is returned
                        // unchanged.
                        wt definition = mpo.oku().juv().ᜀ(name, context);
                        object value = ឫ(definition, null);
                        if (!(value is sprᵗ))
                        {
                            return value;
                        }

                        sprᵗ range = (sprᵗ)value;
                        int rangeSheet = range.ᜁ;
                        firstRow = range.ᜃ.nwb;
                        firstColumn = range.ᜃ.ᜂ;
                        lastRow = range.ᜃ.ᜁ;
                        lastColumn = range.ᜃ.ᜃ;

                        // An area whose corners coincide, e.g. rows 3..3 and columns 2..2, is read
                        // as a single cell.
                        if (firstRow == lastRow && firstColumn == lastColumn)
                        {
                            return ᜀ(token, mpo.oku().ᜊ(rangeSheet), context, firstRow, firstColumn);
                        }

                        // For type byte 0x43, with a context whose kdb() is false, a one-row or
                        // one-column area is narrowed to the cell in line with the context. For
                        // example, row 5 spanning columns 2..6 with the context at column 4 reads
                        // cell (5, 4); if the context lies outside the span, the whole area is
                        // read.
                        if (token.ᜁ()[0] == 0x43 && context != null && !context.kdb())
                        {
                            if (firstRow == lastRow)
                            {
                                if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
                                {
                                    return ᜀ(token, mpo.oku().ᜊ(rangeSheet), context, firstRow, context.ᜧ());
                                }
                            }
                            else if (firstColumn == lastColumn && context.kci() <= lastRow && context.kci() >= firstRow)
                            {
                                return ᜀ(token, mpo.oku().ᜊ(rangeSheet), context, context.kci(), firstColumn);
                            }
                        }

                        return ᜀ(token, mpo.oku().ᜊ(rangeSheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
                    }
                    catch (Exception)
                    {
                        // When the evaluation throws and the function name matches, bfg.ᜂ is
                        // returned; otherwise `throw;` rethrows with the original stack trace.
                        if (token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", StringKey))
                        {
                            return bfg.ᜂ;
                        }
                        throw;
                    }
                }

                externIndex = area[0];
                firstRow = area[1];
                firstColumn = area[2];
                lastRow = area[3];
                lastColumn = area[4];
                // Book and sheet both come from the extern entry, and a sheet index outside
                // 0..65534 gives bfg.ᜆ before any book comparison.
                int bookIndex = mpo.oku().ᜋ().ᜃ(externIndex);
                int sheetIndex = mpo.oku().ᜋ().ᜂ(externIndex);

                if (sheetIndex < 0 || sheetIndex >= 65535)
                {
                    return bfg.ᜆ;
                }

                // A book other than juo() goes to sprᜅ, using the single-cell overload when the
                // corners coincide and the area overload otherwise.
                if (bookIndex != mpo.oku().juo())
                {
                    if (firstRow == lastRow && firstColumn == lastColumn)
                    {
                        return sprᜅ.ᜀ(mpo.oku(), bookIndex, sheetIndex, firstRow, firstColumn);
                    }
                    return sprᜅ.ᜀ(token, bookIndex, mpo.oku(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, mpk, (string)null);
                }

                // The single-cell and 0x43 narrowing rules from the computed-name path above also
                // apply to the stored area.
                if (firstRow == lastRow && firstColumn == lastColumn)
                {
                    return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, firstRow, firstColumn);
                }

                if (context != null && !context.kdb() && token.ᜁ()[0] == 0x43)
                {
                    if (firstRow == lastRow)
                    {
                        if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
                        {
                            return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, firstRow, context.ᜧ());
                        }
                    }
                    else if (firstColumn == lastColumn && context.kci() <= lastRow && context.kci() >= firstRow)
                    {
                        return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, (int)(ushort)context.kci(), firstColumn);
                    }
                }

                return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            case 0x24:
            case 0x44:
            case 0x64:
            {
                // The row is a 16-bit value at bytes 1..2 and the column is byte 3, read on the
                // sheet from context.kch().ous().
                int row = BitConverter.ToUInt16(token.ᜁ(), 1);
                int column = token.ᜁ()[3];

                if (token.ᜅ() != null)
                {
                    string functionName = token.ᜅ().ᜀ();
                    if (functionName != null)
                    {
                        // If the name matches either of the first two looked-up strings, the
                        // reference itself comes back as a one-cell sprᵗ on sheet ous().ᜩ()
                        // instead of its value; if it matches either of the next two, the result
                        // is 1.0.
                        if (functionName == RecordTableEnumerator.b("", StringKey) || functionName == RecordTableEnumerator.b("", StringKey))
                        {
                            sprᵗ range = default(sprᵗ);
                            range.ᜃ.nwb = row;
                            range.ᜃ.ᜁ = row;
                            range.ᜃ.ᜂ = column;
                            range.ᜃ.ᜃ = column;
                            range.ᜁ = context.kch().ous().ᜩ();
                            return range;
                        }
                        if (functionName == RecordTableEnumerator.b("", StringKey) || functionName == RecordTableEnumerator.b("", StringKey))
                        {
                            return 1d;
                        }
                    }
                }

                return ᜀ(token, context.kch().ous(), context, row, column);
            }

            case 0x25:
            case 0x45:
            case 0x65:
            {
                // Rows are 16-bit values at bytes 1 and 3 and columns are bytes 5 and 7; the last
                // argument is true only for type byte 0x65.
                int firstRow = BitConverter.ToUInt16(token.ᜁ(), 1);
                int lastRow = BitConverter.ToUInt16(token.ᜁ(), 3);
                int firstColumn = token.ᜁ()[5];
                int lastColumn = token.ᜁ()[7];
                return ᜀ(token, context.kch().ous(), context, firstRow, lastRow, firstColumn, lastColumn, token.ᜁ()[0] == 0x65);
            }

            case 0x2A:
            case 0x2B:
            case 0x3C:
            case 0x3D:
            case 0x4A:
            case 0x4B:
            case 0x5C:
            case 0x5D:
            case 0x6A:
            case 0x6B:
            case 0x7C:
            case 0x7D:
                // These twelve type bytes always give bfg.ᜆ without reading any payload.
                return bfg.ᜆ;

            case 0x2C:
            case 0x4C:
            case 0x6C:
            {
                // bsd.ᜁ and bsd.ᜀ combine the stored row and column with the context's row and
                // column, passing byte 4 as an extra argument, so this path reads from the
                // context.
                int row = bsd.ᜁ(token.ᜁ(), 1, context.kci(), token.ᜁ()[4]);
                int column = bsd.ᜀ(token.ᜁ(), 3, context.ᜧ(), token.ᜁ()[4]);
                return ᜀ(token, context.kch().ous(), context, row, column);
            }

            case 0x2D:
            case 0x4D:
            case 0x6D:
            {
                // Rows at bytes 1 and 3 and columns at bytes 5 and 7 are resolved against the
                // context, using byte 6 for the first corner and byte 8 for the last.
                int firstRow = bsd.ᜁ(token.ᜁ(), 1, context.kci(), token.ᜁ()[6]);
                int lastRow = bsd.ᜁ(token.ᜁ(), 3, context.kci(), token.ᜁ()[8]);
                int firstColumn = bsd.ᜀ(token.ᜁ(), 5, context.ᜧ(), token.ᜁ()[6]);
                int lastColumn = bsd.ᜀ(token.ᜁ(), 7, context.ᜧ(), token.ᜁ()[8]);
                return ᜀ(token, context.kch().ous(), context, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            case 0x39:
            case 0x59:
            case 0x69:
            {
                // The extern index is at bytes 1..2 and the one-based name index at bytes 3..4.
                int externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
                ushort nameIndex = BitConverter.ToUInt16(token.ᜁ(), 3);
                int bookIndex = mpo.oku().ᜋ().ᜃ(externIndex);
                int sheetIndex = mpo.oku().ᜋ().ᜂ(externIndex);

                if (bookIndex != mpo.oku().juo())
                {
                    // Another book goes to sprᜅ with the name index made zero-based.
                    return sprᜅ.ᜀ(token, mpo.oku(), bookIndex, sheetIndex, nameIndex - 1, false, mpk);
                }

                if (sheetIndex == -1)
                {
                    return bfg.ᜆ;
                }

                ajv name = mpo.oku().ᜇ().ᜁ(nameIndex - 1);
                // Unlike the 0x23 case, the area is requested at position 0,0 whatever the
                // context.
                int[] area = name.ᜀ(0, 0, false);

                if (area == null)
                {
                    // A missing definition here gives bfg.ᜂ, and an evaluated definition is
                    // returned as it is, with the context passed on.
                    if (name.ᜇ() == null || name.ᜇ() == "" || name.ᜇ() == RecordTableEnumerator.b("", StringKey))
                    {
                        return bfg.ᜂ;
                    }

                    try
                    {
                        wt definition = mpo.oku().juv().ᜀ(name, context);
                        return ឫ(definition, context);
                    }
                    catch (Exception)
                    {
                        if (token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", StringKey))
                        {
                            return bfg.ᜂ;
                        }
                        throw;
                    }
                }

                externIndex = area[0];
                int firstRow = area[1];
                int firstColumn = area[2];
                int lastRow = area[3];
                int lastColumn = area[4];
                // The sheet now comes from the area's extern index, replacing the one read from
                // the token.
                sheetIndex = mpo.oku().ᜋ().ᜂ(externIndex);

                if (firstRow == lastRow && firstColumn == lastColumn)
                {
                    return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, firstRow, firstColumn);
                }
                return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            case 0x3A:
            case 0x5A:
            case 0x7A:
            {
                int externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
                // An index at or past Count of ᜋ() gives bfg.ᜆ before the entry is fetched.
                if (externIndex >= mpo.oku().ᜋ().Count)
                {
                    return bfg.ᜆ;
                }

                // Field ggu is used as the book, and ᜁ..ᜂ as the first and last sheet of a span.
                hu reference = mpo.oku().ᜋ().ᜀ(externIndex);
                int bookIndex = reference.ggu;
                int sheetIndex = reference.ᜁ;
                int row = BitConverter.ToUInt16(token.ᜁ(), 3);
                int column = token.ᜁ()[5];

                if (bookIndex != mpo.oku().juo())
                {
                    return sprᜅ.ᜀ(mpo.oku(), bookIndex, sheetIndex, row, column);
                }

                // This range check runs only for the current book, because other books have
                // already returned.
                if (sheetIndex == -1 || sheetIndex >= mpo.oku().Count)
                {
                    return bfg.ᜆ;
                }

                // When ᜁ differs from ᜂ and the function name matches, the cell is read on each
                // sheet of the span into one row of a jagged array. For example, span 2..4 gives
                // values[0] of length 3 for sheets 2, 3 and 4. Otherwise only sheet ᜁ is read.
                if (reference.ᜁ != reference.ᜂ && token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", StringKey))
                {
                    object[][] values = new object[1][];
                    values[0] = new object[reference.ᜂ - reference.ᜁ + 1];
                    for (int sheet = reference.ᜁ; sheet <= reference.ᜂ; sheet++)
                    {
                        values[0][sheet - reference.ᜁ] = ᜀ(token, mpo.oku().ᜊ(sheet), context, row, column);
                    }
                    return values;
                }

                return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, row, column);
            }

            case 0x3B:
            case 0x5B:
            case 0x7B:
            {
                int externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
                if (externIndex >= mpo.oku().ᜋ().Count)
                {
                    return bfg.ᜆ;
                }

                hu reference = mpo.oku().ᜋ().ᜀ(externIndex);
                int bookIndex = reference.ggu;
                int sheetIndex = reference.ᜁ;
                // After the extern index, rows are at bytes 3 and 5 and columns at bytes 7 and 9.
                int firstRow = BitConverter.ToUInt16(token.ᜁ(), 3);
                int lastRow = BitConverter.ToUInt16(token.ᜁ(), 5);
                int firstColumn = token.ᜁ()[7];
                int lastColumn = token.ᜁ()[9];

                if (bookIndex != mpo.oku().juo())
                {
                    return sprᜅ.ᜀ(token, bookIndex, mpo.oku(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, mpk, (string)null);
                }

                if (sheetIndex < 0 || sheetIndex >= mpo.oku().Count)
                {
                    return bfg.ᜆ;
                }

                // The same multi-sheet expansion as the single-cell case applies, with each
                // element being a full area read on one sheet.
                if (reference.ᜁ != reference.ᜂ && token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", StringKey))
                {
                    object[][] values = new object[1][];
                    values[0] = new object[reference.ᜂ - reference.ᜁ + 1];
                    for (int sheet = reference.ᜁ; sheet <= reference.ᜂ; sheet++)
                    {
                        values[0][sheet - reference.ᜁ] = ᜀ(token, mpo.oku().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
                    }
                    return values;
                }

                return ᜀ(token, mpo.oku().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            default:
                // Type bytes not listed give null.
                return null;
        }
    }
}
