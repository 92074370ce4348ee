/*
 * Holds one defined name of a workbook: its label, sheet scope, a flag word, formula token bytes
 * and four optional texts (custom menu, description, help topic, status bar). Parse fills these
 * fields from a binary name record. The formula can also be set from text through SetDisplayText
 * or Define, which encode it through the context. DisplayText decodes the bytes on demand and
 * caches the result in displayText, and any method that replaces or rewrites formulaBytes clears
 * that cache. GetRangeBounds, ToRange, Hyperlink and Children resolve the stored formula into cell
 * ranges through the same context.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;

internal class Formula3
{
    internal TextPair textPair;

    /// <summary>
    /// Bit 0 set means hidden, bit 2 (4) marks a function, bit 3 (8) a procedure and bit 5 (0x20) a
    /// built-in name; the other bits are kept as read.
    /// </summary>
    private ushort flags;

    /// <summary>
    /// Starts with a two-byte length prefix copied from the record, followed by the formula tokens;
    /// FormulaData strips the prefix again.
    /// </summary>
    private byte[] formulaBytes;

    private string customMenu;

    private string description;

    private string helpTopic;

    private string statusBarText;

    private string label;

    private byte shortcutKey;

    private string name;

    private byte builtInIndex;

    /// <summary>
    /// 0 means a workbook-level name; a value n greater than 0 scopes the name to the sheet at
    /// position n - 1, as QualifiedName and ToRange read it.
    /// </summary>
    private int sheetIndex;

    private SheetContext3 context;

    /// <summary>
    /// Cached formula text; null means it must be decoded from formulaBytes again on the next
    /// DisplayText call.
    /// </summary>
    internal string displayText;

    [System.Runtime.CompilerServices.SpecialName]
    internal ushort Flags()
    {
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlags(ushort value)
    {
        flags = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] FormulaBytes()
    {
        return formulaBytes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormulaBytes(byte[] value)
    {
        formulaBytes = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string CustomMenu()
    {
        return customMenu;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCustomMenu(string value)
    {
        customMenu = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Description()
    {
        return description;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDescription(string value)
    {
        description = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string HelpTopic()
    {
        return helpTopic;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHelpTopic(string value)
    {
        helpTopic = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string StatusBarText()
    {
        return statusBarText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStatusBarText(string value)
    {
        statusBarText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabel(string value)
    {
        label = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ShortcutKey()
    {
        return shortcutKey;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShortcutKey(byte value)
    {
        shortcutKey = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetContext3 Context()
    {
        return context;
    }

    internal Formula3(SheetContext3 sheetContext)
    {
        context = sheetContext;
    }

    internal Formula3(SheetContext3 sheetContext, string value)
    {
        context = sheetContext;
        name = value;
    }

    /// <summary>
    /// Sets the name and always sets the built-in bit, even when text is null or not found in the
    /// table. Only a table hit changes builtInIndex; otherwise it keeps its previous value.
    /// </summary>
    internal void SetBuiltInValue(string text)
    {
        if (text != null)
        {
            int value;
            // The 14-entry table is static and shared by every instance, so it is built only on
            // the first call that finds it null.
            if (LookupTables2.bcie == null)
            {
                LookupTables2.bcie = new System.Collections.Generic.Dictionary<string, int>(14)
                {
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        0
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        1
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        2
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        3
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        4
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        5
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        6
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        7
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        8
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        9
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        10
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        11
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        12
                    },
                    {
                        RecordTableEnumerator.b("\0\u0004\u000e", 9),
                        13
                    }
                };
            }
            // Each key maps to a value from 0 to 13, and the switch copies that value straight
            // into builtInIndex.
            if (LookupTables2.bcie.TryGetValue(text, out value))
            {
                switch (value)
                {
                    case 0:
                        builtInIndex = 0;
                        break;
                    case 1:
                        builtInIndex = 1;
                        break;
                    case 2:
                        builtInIndex = 2;
                        break;
                    case 3:
                        builtInIndex = 3;
                        break;
                    case 4:
                        builtInIndex = 4;
                        break;
                    case 5:
                        builtInIndex = 5;
                        break;
                    case 6:
                        builtInIndex = 6;
                        break;
                    case 7:
                        builtInIndex = 7;
                        break;
                    case 8:
                        builtInIndex = 8;
                        break;
                    case 9:
                        builtInIndex = 9;
                        break;
                    case 10:
                        builtInIndex = 10;
                        break;
                    case 11:
                        builtInIndex = 11;
                        break;
                    case 12:
                        builtInIndex = 12;
                        break;
                    case 13:
                        builtInIndex = 13;
                        break;
                }
            }
        }
        name = text;
        SetState(CellFlagState.BuiltIn);
    }

    /// <summary>
    /// Linear search by reference identity through the context's name collection; returns -1 when
    /// this instance is not in it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Position()
    {
        int i = 0;
        while (i < Context().tbx().Count)
        {
            if (this == Context().tbx().qpo(i))
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        return name;
    }

    /// <summary>
    /// The collection is told about the new name while the name field still holds the old one, and
    /// only then is the field updated.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(string value)
    {
        context.tbx().qpn(this, value);
        name = value;
    }

    /// <summary>
    /// A sheet-scoped name gets the sheet name and a separator in front of it. When the validator
    /// accepts the sheet name, it is also enclosed in the same delimiter string. A workbook-level
    /// name (Index 0) is returned bare.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string QualifiedName()
    {
        if (Index() != 0)
        {
            string text = context.tco(sheetIndex - 1).lns();
            if (NameValidator2.bbjm(text))
            {
                return RecordTableEnumerator.b("\0", 8) + text + RecordTableEnumerator.b("\0", 8) + name;
            }
            return text + RecordTableEnumerator.b("\0", 8) + name;
        }
        return name;
    }

    /// <summary>
    /// Same value as Value; SetRawValue below changes the name without notifying the collection,
    /// unlike SetValue.
    /// </summary>
    internal string RawValue()
    {
        return name;
    }

    internal void SetRawValue(string value)
    {
        name = value;
    }

    /// <summary>
    /// Decodes with row and column -1 and zero offsets only when no text is cached. When
    /// formulaBytes is null, it returns whatever displayText holds, which may be null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string DisplayText()
    {
        if (formulaBytes != null && displayText == null)
        {
            displayText = context.tbt().aoyo(-1, -1, formulaBytes, 0, 0, bExcel97ToXlsRefLimit: true);
        }
        return displayText;
    }

    /// <summary>
    /// Null or empty text leaves the old formulaBytes in place. A later DisplayText then returns
    /// that text, or decodes the old bytes again if the text was null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDisplayText(string value)
    {
        displayText = value;
        if (value != null && value != "")
        {
            formulaBytes = context.tds().EncodeFormulaText(displayText, 0, 0, ParseOptions2.Formula, ElementDescriptor.None, false, true);
        }
    }

    /// <summary>
    /// Stores text only; the tokens are not re-encoded, so the two representations can differ until
    /// one of them is replaced.
    /// </summary>
    internal void SetDisplayTextRaw(string value)
    {
        displayText = value;
    }

    /// <summary>
    /// After encoding, only one representation is kept. While the context is calculating, the bytes
    /// are dropped and the text stays. Otherwise the text is dropped, so DisplayText rebuilds it
    /// from the new bytes.
    /// </summary>
    internal void ApplyDisplayText(string value)
    {
        displayText = value;
        if (value != null && value != "")
        {
            formulaBytes = context.tds().EncodeFormulaText(displayText, 0, 0, ParseOptions2.Formula, ElementDescriptor.None, false, true);
            if (context.tds().IsCalculating())
            {
                formulaBytes = null;
            }
            else
            {
                displayText = null;
            }
        }
    }

    /// <summary>
    /// Decodes through a different converter than DisplayText, on every call and without caching.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string FormulaText()
    {
        return context.tbu().adtv(-1, -1, formulaBytes, 0, 0, bExcel97ToXlsRefLimit: true);
    }

    /// <summary>
    /// The input is first passed through StringSplitter.ayny with zero offsets, and the result is
    /// then stored and encoded by SetDisplayText.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetConvertedDisplayText(string value)
    {
        string text = StringSplitter.ayny(value, 0, 0);
        SetDisplayText(text);
    }

    /// <summary>
    /// Looks up this name's position in the collection by name and scope; Index() - 1 gives -1 for
    /// a workbook-level name. If the name is not found, it reports false without scanning any
    /// sheet.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReferenced()
    {
        int index = context.tbx().qpn(name, Index() - 1);
        if (index == -1)
        {
            return false;
        }
        // Every sheet's cell store is scanned block by block, and only cells that hold a formula
        // are tested against the name's position.
        for (int sheet = 0; sheet < context.Count; sheet++)
        {
            CellGrid grid = context.tco(sheet).lnm();
            for (int block = 0; block < grid.CellStore().Count; block++)
            {
                CellInfo4 info = grid.CellStore().wci(block);
                for (int i = 0; i < info.akck(); i++)
                {
                    CellValue8 cell = info.akco(i);
                    if (!cell.HasFormula())
                    {
                        continue;
                    }
                    // Bytes from the cell's ucb object take precedence over the cell's own raw
                    // formula bytes.
                    if (cell.ucb() != null)
                    {
                        if (MessageRouter.ReadFlagAt(cell.ucb().aeej(), -1, -1, index, context))
                        {
                            return true;
                        }
                    }
                    else if (MessageRouter.ReadFlagAt(cell.GetRawBytes(), -1, -1, index, context))
                    {
                        return true;
                    }
                }
            }
            WorkbookContext workbook = context.tco(sheet);
            // A per-sheet collection that reports the name's position also counts as a reference,
            // but only when lpv is set and the collection is non-empty.
            if (workbook.lpv() != null && workbook.loj().Count > 0 && workbook.loj().amna(index))
            {
                return true;
            }
            RowList rows = workbook.lqq();
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                CellTable row = rows.GetRow(rowIndex);
                for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
                {
                    Cell3 item = row.bbdk(cellIndex);
                    item.xua();
                    if (item.xtv() != null)
                    {
                        byte[] array = item.xtv();
                        MessageRouter.ReadFlagAt(array, -1, array.Length - 1, index, context);
                    }
                    if (item.xtz() != null)
                    {
                        byte[] array2 = item.xtz();
                        MessageRouter.ReadFlagAt(array2, -1, array2.Length - 1, index, context);
                    }
                }
            }
            CollectionRecord records = workbook.lpz();
            for (int recordIndex = 0; recordIndex < records.Count; recordIndex++)
            {
                CellRange6 record = records.bbda(recordIndex);
                if (record.ket() != null)
                {
                    byte[] array3 = record.ket();
                    MessageRouter.ReadFlagAt(array3, 0, array3.Length - 1, index, context);
                }
                if (record.kel() != null)
                {
                    byte[] array4 = record.kel();
                    MessageRouter.ReadFlagAt(array4, 0, array4.Length - 1, index, context);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Visible is the inverse of bit 0, so a new instance with flags 0 is visible.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool Visible()
    {
        return !HasFlag();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVisible(bool value)
    {
        SetFlag(!value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasFlag()
    {
        return !((flags & 1) == 0);
    }

    /// <summary>
    /// 65534 is 0xFFFE, which clears bit 0 and keeps every other bit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlag(bool value)
    {
        if (value)
        {
            flags |= 1;
        }
        else
        {
            flags &= 65534;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFunction()
    {
        return !((flags & 4) == 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsProcedure()
    {
        return !((flags & 8) == 0);
    }

    /// <summary>
    /// 65527 is 0xFFF7, which clears only bit 3.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetProcedure(bool value)
    {
        if (value)
        {
            flags |= 8;
        }
        else
        {
            flags &= 65527;
        }
    }

    internal void ClearDisplayText()
    {
        displayText = null;
    }

    /// <summary>
    /// The built-in bit is tested first, so a name with both bit 5 and bit 2 set reports BuiltIn.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal CellFlagState State()
    {
        if ((flags & 0x20) != 0)
        {
            return CellFlagState.BuiltIn;
        }
        if ((flags & 4) != 0)
        {
            return CellFlagState.Function;
        }
        return CellFlagState.Normal;
    }

    /// <summary>
    /// Function and BuiltIn only add their own bit and never clear the other. Normal uses mask
    /// 65499 (0xFFDB) to clear bits 2 and 5 together. For example, flags 0x25 become 0x01, and the
    /// hidden bit survives.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetState(CellFlagState state)
    {
        switch (state)
        {
            case CellFlagState.Function:
                flags |= 4;
                break;
            case CellFlagState.BuiltIn:
                flags |= 32;
                break;
            case CellFlagState.Normal:
                flags &= 65499;
                break;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return sheetIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(int value)
    {
        sheetIndex = value;
    }

    /// <summary>
    /// Returns the sheet position of a single leading reference token, or -1. The token is read at
    /// byte 2, with its two-byte reference index at 3, when afow() is false, and at byte 4, with
    /// the index at 5, when it is true. The index counts only if mef maps it to the current tdb()
    /// value. For example, bytes [n, n, 58, 1, 0] give reference index 1, which is then mapped with
    /// meh.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int LocalSheetIndex()
    {
        int result = -1;
        if (!Context().tcn().afow())
        {
            if (formulaBytes != null && formulaBytes.Length > 2)
            {
                byte token = formulaBytes[2];
                // Only these six token codes are followed by a reference index; any other first
                // token leaves the result at -1.
                if (token == 58 || token == 59 || token == 90 || token == 91 || token == 122 || token == 123)
                {
                    int reference = BitConverter.ToUInt16(formulaBytes, 3);
                    int sheet = context.tcx().mef(reference);
                    if (sheet == context.tdb())
                    {
                        result = context.tcx().meh(reference);
                    }
                }
            }
        }
        else if (formulaBytes != null && formulaBytes.Length > 2)
        {
            byte token2 = formulaBytes[4];
            if (token2 == 58 || token2 == 59 || token2 == 90 || token2 == 91 || token2 == 122 || token2 == 123)
            {
                int reference2 = BitConverter.ToUInt16(formulaBytes, 5);
                int sheet2 = context.tcx().mef(reference2);
                if (sheet2 == context.tdb())
                {
                    result = context.tcx().meh(reference2);
                }
            }
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte BuiltInIndex()
    {
        return builtInIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBuiltInIndex(byte value)
    {
        builtInIndex = value;
    }

    /// <summary>
    /// Text starting with '=' is parsed as formula text, while other text is encoded against the
    /// given sheet. An empty or null text fails at text[0]. Scope becomes index + 1, so index -1
    /// yields workbook scope. The final call always overwrites the name and sets the built-in bit.
    /// </summary>
    internal void Define(SheetContext3 sheetContext, int index, string text, string value)
    {
        if (text[0] == '=')
        {
            SetDisplayText(text);
        }
        else
        {
            formulaBytes = FormulaEvaluator3.EncodeText(sheetContext, index, text);
        }
        sheetIndex = index + 1;
        SetBuiltInValue(value);
    }

    /// <summary>
    /// The cached text is cleared because the new tokens no longer match it.
    /// </summary>
    internal void SetRange(int index, CellRange4 range)
    {
        formulaBytes = FormulaEvaluator3.EncodeBlock(context, index, range);
        displayText = null;
    }

    /// <summary>
    /// Record layout as read here: bytes 0-1 hold the flags, byte 2 the shortcut key and byte 3 the
    /// name length in characters. Bytes 4-5 hold the formula length, 8-9 the sheet index and 10-13
    /// the lengths of the four optional texts. Byte 14 holds the name's encoding flag, and the name
    /// itself starts at byte 15.
    /// </summary>
    internal void Parse(byte[] data)
    {
        flags = BitConverter.ToUInt16(data, 0);
        shortcutKey = data[2];
        sheetIndex = BitConverter.ToUInt16(data, 8);
        int offset = 14;
        byte nameLength = data[3];
        // This test reads the flags parsed just above, so the record's own built-in bit decides
        // which branch decodes the name.
        if (State() != CellFlagState.BuiltIn)
        {
            // A nonzero flag means two bytes per character. The offset then moves past the flag
            // byte and 2 * nameLength bytes: for 3 characters, 14 + 6 + 1 = 21.
            if (data[14] != 0)
            {
                name = Encoding.Unicode.GetString(data, 15, nameLength * 2);
                offset += 2 * nameLength + 1;
            }
            else
            {
                // One-byte characters are placed into the even slots of a UTF-16 buffer, leaving
                // the high bytes zero. For nameLength 3, data[15..17] go to chars[0], chars[2] and
                // chars[4], and the offset becomes 14 + 3 + 1 = 18.
                byte[] chars = new byte[2 * nameLength];
                for (int i = 0; i < 2 * nameLength; i++)
                {
                    if (i % 2 == 0)
                    {
                        chars[i] = data[15 + i / 2];
                    }
                }
                name = Encoding.Unicode.GetString(chars);
                offset += nameLength + 1;
            }
            // Only names that contain a space character go through this replacement before the
            // built-in lookup.
            if (name != null && name.IndexOf(' ') != -1)
            {
                name = name.Replace(RecordTableEnumerator.b("\0\u0004\u000e", 15), "");
            }
            if (name != null)
            {
                // Matching is done on the upper-case form. A hit in the range 0 to 13 turns an
                // ordinary record into a built-in one: the name is stored upper-cased, the index
                // is set and the built-in bit is raised.
                string upper = name.ToUpper();
                if (LookupTables2.bcif == null)
                {
                    LookupTables2.bcif = new System.Collections.Generic.Dictionary<string, int>(14)
                    {
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            0
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            1
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            2
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            3
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            4
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            5
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            6
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            7
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            8
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            9
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            10
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            11
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            12
                        },
                        {
                            RecordTableEnumerator.b("\0\u0004\u000e", 15),
                            13
                        }
                    };
                }
                int value;
                if (LookupTables2.bcif.TryGetValue(upper, out value) && value >= 0 && value <= 13)
                {
                    builtInIndex = (byte)value;
                    name = upper;
                    SetState(CellFlagState.BuiltIn);
                }
            }
        }
        else
        {
            // For built-in records, the index byte replaces the name text at position 15, and data
            // continues at 16. Indexes above 13 match no case and leave name as it was.
            builtInIndex = data[15];
            offset = 16;
            switch (builtInIndex)
            {
                case 0:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 1:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 2:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 3:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 4:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 5:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 6:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 7:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 8:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 9:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 10:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 11:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 12:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
                case 13:
                    name = RecordTableEnumerator.b("\0\u0004\u000e", 15);
                    break;
            }
        }
        int formulaLength = BitConverter.ToUInt16(data, 4);
        // The sum of the four optional text lengths; zero means nothing follows the formula in
        // this record.
        int extraLength = data[10] + data[11] + data[12] + data[13];
        if (extraLength == 0)
        {
            // Without optional texts, the formula takes every remaining byte, and the declared
            // length only goes into the prefix. For example, with data.Length 30 and offset 18,
            // formulaBytes is 14 bytes long: the 2 prefix bytes plus 12 token bytes.
            if (formulaLength != 0)
            {
                formulaBytes = new byte[data.Length - offset + 2];
                Array.Copy(data, 4, formulaBytes, 0, 2);
                Array.Copy(data, offset, formulaBytes, 2, formulaBytes.Length - 2);
            }
            return;
        }
        // With optional texts present, exactly formulaLength token bytes are copied, and the
        // offset moves past them so the texts are read from the right place. A zero length leaves
        // formulaBytes unchanged.
        if (formulaLength != 0)
        {
            formulaBytes = new byte[formulaLength + 2];
            Array.Copy(data, 4, formulaBytes, 0, 2);
            Array.Copy(data, offset, formulaBytes, 2, formulaBytes.Length - 2);
            offset += formulaBytes.Length - 2;
        }
        // Each optional text that has a nonzero length is read in a fixed order: custom menu,
        // description, help topic, status bar. Each one starts with a flag byte, where nonzero
        // means two bytes per character and zero means one byte read as ASCII.
        if (data[10] != 0)
        {
            if (data[offset] != 0)
            {
                customMenu = Encoding.Unicode.GetString(data, offset + 1, data[10] * 2);
                offset += 1 + data[10] * 2;
            }
            else
            {
                customMenu = Encoding.ASCII.GetString(data, offset + 1, data[10]);
                offset += 1 + data[10];
            }
        }
        if (data[11] != 0)
        {
            if (data[offset] != 0)
            {
                description = Encoding.Unicode.GetString(data, offset + 1, data[11] * 2);
                offset += 1 + data[11] * 2;
            }
            else
            {
                description = Encoding.ASCII.GetString(data, offset + 1, data[11]);
                offset += 1 + data[11];
            }
        }
        if (data[12] != 0)
        {
            if (data[offset] != 0)
            {
                helpTopic = Encoding.Unicode.GetString(data, offset + 1, data[12] * 2);
                offset += 1 + data[12] * 2;
            }
            else
            {
                helpTopic = Encoding.ASCII.GetString(data, offset + 1, data[12]);
                offset += 1 + data[12];
            }
        }
        if (data[13] != 0)
        {
            if (data[offset] != 0)
            {
                statusBarText = Encoding.Unicode.GetString(data, offset + 1, data[13] * 2);
                offset += 1 + data[13] * 2;
            }
            else
            {
                statusBarText = Encoding.ASCII.GetString(data, offset + 1, data[13]);
                offset += 1 + data[13];
            }
        }
    }

    /// <summary>
    /// Returns the token bytes without the two-byte prefix. When afow() is true, four bytes are
    /// dropped from each end instead: a 20-byte array yields the 12 bytes at indexes 4 to 15. A
    /// null formula gives null.
    /// </summary>
    internal byte[] FormulaData()
    {
        if (formulaBytes != null)
        {
            if (Context().tcn().afow())
            {
                byte[] array = new byte[formulaBytes.Length - 8];
                Array.Copy(formulaBytes, 4, array, 0, array.Length);
                return array;
            }
            byte[] array2 = new byte[formulaBytes.Length - 2];
            Array.Copy(formulaBytes, 2, array2, 0, array2.Length);
            return array2;
        }
        return null;
    }

    /// <summary>
    /// Flags 14 set bits 1, 2 and 3 and replace all other flags. The name then reports IsFunction
    /// and IsProcedure as true, stays visible and is not built-in.
    /// </summary>
    internal void InitValue(string value)
    {
        name = value;
        flags = 14;
    }

    /// <summary>
    /// Copies every field, including name and scope. The formula bytes are not assigned directly
    /// but are produced by ResolveBytes, which receives both the source and this instance's
    /// context.
    /// </summary>
    internal void CopyFrom(Formula3 other)
    {
        builtInIndex = other.builtInIndex;
        sheetIndex = other.sheetIndex;
        name = other.name;
        flags = other.flags;
        formulaBytes = BinaryEncoder.ResolveBytes(other.context, context, other.formulaBytes, -1, 0, 0);
        label = other.label;
        customMenu = other.customMenu;
        description = other.description;
        helpTopic = other.helpTopic;
        shortcutKey = other.shortcutKey;
        displayText = other.displayText;
        statusBarText = other.statusBarText;
    }

    /// <summary>
    /// Name and sheet index stay as they are. A source without tokens beyond the prefix gives only
    /// its display text and leaves this formulaBytes untouched. Otherwise the bytes are converted
    /// and this displayText is kept.
    /// </summary>
    internal void CopyDefinition(Formula3 other)
    {
        if (other.formulaBytes == null || other.formulaBytes.Length <= 2)
        {
            displayText = other.displayText;
        }
        else
        {
            formulaBytes = BinaryEncoder.ResolveBytes(other.context, context, other.formulaBytes, -1, 0, 0);
        }
        flags = other.flags;
        builtInIndex = other.builtInIndex;
        label = other.label;
        customMenu = other.customMenu;
        description = other.description;
        helpTopic = other.helpTopic;
        shortcutKey = other.shortcutKey;
        statusBarText = other.statusBarText;
    }

    /// <summary>
    /// Same as the two-argument overload, except that displayText is always copied from the source.
    /// The converted bytes are also passed with the map and offset to MessageRouter.WriteTable
    /// before use. A source without tokens leaves this formulaBytes untouched.
    /// </summary>
    internal void CopyDefinition(Formula3 other, Hashtable map, int offset)
    {
        if (other.formulaBytes != null && other.formulaBytes.Length > 2)
        {
            formulaBytes = BinaryEncoder.ResolveBytes(other.context, context, other.formulaBytes, -1, 0, 0);
            MessageRouter.WriteTable(Context(), map, false, offset, -1, -1, formulaBytes);
        }
        flags = other.flags;
        builtInIndex = other.builtInIndex;
        label = other.label;
        customMenu = other.customMenu;
        description = other.description;
        helpTopic = other.helpTopic;
        shortcutKey = other.shortcutKey;
        displayText = other.displayText;
        statusBarText = other.statusBarText;
    }

    /// <summary>
    /// Moves the scope one sheet down; a workbook-level name (0) would become -1.
    /// </summary>
    internal void DecrementIndex()
    {
        sheetIndex--;
    }

    internal bool IsEmpty()
    {
        return FormulaEvaluator3.ValidateBlock(context, formulaBytes, -1);
    }

    /// <summary>
    /// Calling DisplayText here may decode the bytes and fill the text cache as a side effect.
    /// </summary>
    public override string ToString()
    {
        return string.Format(RecordTableEnumerator.b("ng\u0001", 4), Value(), DisplayText());
    }

    /// <summary>
    /// Returns [sheet reference, first row, first column, last row, last column] or null. The
    /// token-based ProcessBlocks result is used first. Only when it fails, formulaBytes exist and
    /// evaluate is true is the formula resolved and materialized. A RangeReference result then
    /// fills the five slots, with its two sheet fields mapped to one sheet reference through mef.
    /// </summary>
    internal int[] GetRangeBounds(int row, int column, bool evaluate)
    {
        int[] array = FormulaEvaluator3.ProcessBlocks(context, formulaBytes, -1, true, row, column);
        if (array != null)
        {
            return array;
        }
        if (formulaBytes == null)
        {
            return array;
        }
        if (!evaluate)
        {
            return array;
        }
        CalcEngine2 renderer = new CalcEngine2(context.tcn());
        FormulaNode node = context.tds().ResolveReference(this, null);
        if (node == null)
        {
            return array;
        }
        string text = node.rau();
        if (text == null)
        {
            return array;
        }
        // The resolved node's text must equal one of the three compared strings; any other text
        // stops the evaluation path with null.
        if (!(text == RecordTableEnumerator.b("=\0\0", 14)) && !(text == RecordTableEnumerator.b("=\0\0", 14)) && !(text == RecordTableEnumerator.b("=\0\0", 14)))
        {
            return array;
        }
        object obj = renderer.Materialize(node, null);
        if (!(obj is RangeReference))
        {
            return array;
        }
        RangeReference reference = (RangeReference)obj;
        array = new int[5]
        {
            context.tcx().mef(reference.bbfe, reference.bbff),
            reference.bbfh.aedv,
            reference.bbfh.aedx,
            reference.bbfh.aedw,
            reference.bbfh.aedy
        };
        return array;
    }

    /// <summary>
    /// Converts the bounds from GetRangeBounds into a range on the referenced sheet, or null.
    /// Columns are swapped when reversed, while rows are used as given. The sheet reference must
    /// map to the current tdb() value, as in LocalSheetIndex. For example, rows 2 to 5 and columns
    /// 7 to 3 become CreateRange(2, 3, 4, 5).
    /// </summary>
    internal CellRange3 ToRange()
    {
        CellRange3 range = null;
        int sheetReference = 0;
        int firstRow = 0;
        int firstColumn = 0;
        int lastRow = 0;
        int lastColumn = 0;
        int[] array = GetRangeBounds(0, 0, true);
        if (array != null)
        {
            sheetReference = array[0];
            firstRow = array[1];
            firstColumn = array[2];
            lastRow = array[3];
            lastColumn = array[4];
        }
        if (array == null)
        {
            return null;
        }
        if (lastColumn < firstColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }
        int sheet = context.tcx().mef(sheetReference);
        if (sheet != context.tdb())
        {
            return null;
        }
        int num = context.tcx().meh(sheetReference);
        if (num < 0)
        {
            return null;
        }
        if (num > context.Count)
        {
            return null;
        }
        CellGrid grid = context.tco(num).lnm();
        range = grid.CreateRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
        // The range is named with the bare name for workbook scope, and with the owning sheet's
        // name and a separator in front for a sheet-scoped name.
        if (sheetIndex == 0)
        {
            range.SetNameUnchecked(name);
        }
        else
        {
            range.SetNameUnchecked(context.tco(sheetIndex - 1).lns() + RecordTableEnumerator.b("\0", 6) + name);
        }
        return range;
    }

    /// <summary>
    /// Both update methods pass this name's formulaBytes, with the target sheet and the index and
    /// count, to MessageRouter. They then drop the cached text so the next DisplayText decodes the
    /// bytes again.
    /// </summary>
    internal void UpdatePayload(int sheet, int index, int count)
    {
        MessageRouter.WriteSessionPayload(context.tco(sheet), false, index, count, index, index, -1, -1, formulaBytes);
        displayText = null;
    }

    internal void UpdateChecked(int sheet, int index, int count)
    {
        MessageRouter.WriteSessionChecked(context.tco(sheet), false, index, count, index, index, -1, -1, formulaBytes);
        displayText = null;
    }

    /// <summary>
    /// Returns null when there are no tokens beyond the two-byte prefix and when ReadFrames returns
    /// null or an empty list. Otherwise each list element is cast to CellRange3, so a non-range
    /// element would throw.
    /// </summary>
    public CellRange3[] Children()
    {
        CellRange3[] array = null;
        ArrayList arrayList;
        if (formulaBytes == null)
        {
            return null;
        }
        if (formulaBytes.Length <= 2)
        {
            return null;
        }
        arrayList = MessageRouter.ReadFrames(formulaBytes, -1, -1, context, null);
        if (arrayList != null)
        {
            if (arrayList.Count == 0)
            {
                return null;
            }
            array = new CellRange3[arrayList.Count];
            for (int i = 0; i < arrayList.Count; i++)
            {
                array[i] = (CellRange3)arrayList[i];
            }
        }
        return array;
    }

    /// <summary>
    /// ToRange is tried first. Only when it yields nothing and the display text starts with the
    /// compared prefix is the formula materialized. A RangeReference then needs a sheet position
    /// from 0 to context.Count before a range is built on that sheet's grid.
    /// </summary>
    public CellRange3 Hyperlink()
    {
        CellRange3 range = ToRange();
        if (range == null)
        {
            string text = DisplayText();
            if (text != null)
            {
                if (text.StartsWith(RecordTableEnumerator.b("=\0\0", 19)))
                {
                    CalcEngine2 renderer = new CalcEngine2(context.tcn());
                    FormulaNode node = context.tds().ResolveReference(this, null);
                    object obj = renderer.Materialize(node, null);
                    if (obj is RangeReference)
                    {
                        RangeReference reference = (RangeReference)obj;
                        if (reference.bbff < 0)
                        {
                            return null;
                        }
                        if (reference.bbff > context.Count)
                        {
                            return null;
                        }
                        range = new CellRange3(reference.bbfh.aedv, reference.bbfh.aedx, reference.bbfh.aedw - reference.bbfh.aedv + 1, reference.bbfh.aedy - reference.bbfh.aedv, context.tco(reference.bbff).lnm());
                    }
                }
            }
        }
        return range;
    }

    /// <summary>
    /// Clears both the tokens and the cached text; DisplayText then returns null until a new
    /// formula is set.
    /// </summary>
    internal void Reset()
    {
        formulaBytes = null;
        displayText = null;
    }
}
