internal partial class DefinedName3 {
    /// <summary>
    /// The Anchor handed to every constructor. Workbook returns it, FormulaText reaches the
    /// decoding context through it, and CountSelfReferences walks its akll list.
    /// </summary>
    private Anchor owner;
    internal string name;
    /// <summary>
    /// Bit field read by the predicates below. Bits 1 and 2 hold the scope, and SetScopeFlag leaves
    /// exactly one of them set. The mask 2464 combines bits 32, 128, 256 and 2048.
    /// </summary>
    internal ushort flags;
    /// <summary>
    /// CellItem entries, or nulls. Their lca values decide both the byte counts in the size methods
    /// and the tokens that WriteTokens emits.
    /// </summary>
    internal System.Collections.ArrayList items;
    internal string formulaText;
    /// <summary>
    /// When set, FormulaText decodes this in preference to formulaText. WriteRecord and the linked
    /// branch of GetRecordSize read its Length, so those callers need it non-null.
    /// </summary>
    internal byte[] formulaBytes;
    /// <summary>
    /// SheetSource entries. WriteRecord writes their count and Serialize writes one
    /// ObjectHeaderRecord per entry. Only the formula constructor creates this list.
    /// </summary>
    internal System.Collections.ArrayList sources;
    internal ushort sourceKind;
    internal int linkedIndex;
    internal int index;
    /// <summary>
    /// Used by Serialize only when the published bit 16 is set. Its dlb list supplies the values,
    /// and dla chooses which start/end pair is written.
    /// </summary>
    internal MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng pivotRange;
    internal int extent;
    internal bool isValidated;
    internal bool isModified;
    /// <summary>
    /// Separate from flags: bit 1 is the dirty flag that HasExternalReferences falls back on, and
    /// bit 16 is the cached flag.
    /// </summary>
    private byte stateFlags;
    [System.Runtime.CompilerServices.SpecialName]
    internal Anchor Workbook() {
        return owner;
    }
    /// <summary>
    /// Sets flags to 1025 (1024 | 1), so IsGlobal is true. The name and every list stay null.
    /// </summary>
    internal DefinedName3(Anchor anchor) {
        owner = anchor;
        flags = 1025;
    }
    /// <summary>
    /// A null or empty name throws before any field is assigned. isGlobal picks 1025 or 1026, which
    /// differ only in scope bit 1 or 2.
    /// </summary>
    internal DefinedName3(Anchor anchor, string itemName, bool isGlobal) {
        if (itemName == null || itemName == "")
            throw new FormulaException(ErrorCode2.InvalidName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        flags = (ushort)(isGlobal ? 1025 : 1026);
        name = itemName;
        owner = anchor;
    }
    /// <summary>
    /// 33829 is 32768 | 1024 | 32 | 4 | 1, so the name starts global, built-in and linked. sources
    /// is created here because IsLinkedName makes GetRecordSize and Serialize read it.
    /// </summary>
    internal DefinedName3(Anchor anchor, string itemName, string formula) {
        if (itemName == null || itemName == "")
            throw new FormulaException(ErrorCode2.InvalidName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        owner = anchor;
        flags = 33829;
        name = itemName;
        formulaText = formula;
        sources = new System.Collections.ArrayList();
    }
    /// <summary>
    /// Needs all four bits of 2464 set (32, 128, 256, 2048), not just one, and also needs
    /// HasExternalReferences.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsResolvable() {
        return (flags & 2464) == 2464 && HasExternalReferences();
    }
    /// <summary>
    /// Decoding runs only when formulaBytes exists. Any exception from decoding is swallowed and
    /// the stored formulaText is returned instead, and the same happens when formulaBytes is null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string FormulaText() {
        try {
            if (formulaBytes != null) {
                WorkbookContext context = owner.akky.abwu;
                // The context receives the owner before andy runs and is reset to null after it,
                // so the decode happens against this name's workbook.
                context.sen(owner);
                string result = context.seo().andy(0, formulaBytes, 0, 0, false);
                context.sen(null);
                return result;
            }
        } catch (System.Exception) {}
        return formulaText;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsGlobal() {
        return (flags & 1) != 0;
    }
    /// <summary>
    /// 65532 clears bits 1 and 2 before one is set, so exactly one scope bit remains. For example,
    /// 1026 with value true becomes 1025.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScopeFlag(bool value) {
        if (value) {
            flags &= 65532;
            flags |= 1;
        } else {
            flags &= 65532;
            flags |= 2;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHiddenName() {
        return (flags & 512) != 0;
    }
    /// <summary>
    /// True unless macro bit 128 or command bit 2048 is set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsUserDefined() {
        return !IsMacroName() && !IsCommandName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsBuiltIn() {
        return (flags & 32) != 0;
    }
    /// <summary>
    /// True sets bits 32 and 256 together. False uses 65439, which clears bits 32 and 64 but leaves
    /// 256.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBuiltIn(bool value) {
        if (value)
            flags |= 288;
        else
            flags &= 65439;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsCompact() {
        return (flags & 64) != 0;
    }
    /// <summary>
    /// True sets bits 32, 64 and 256. False uses 65471, which clears only bit 64, so IsBuiltInOnly
    /// becomes true if 32 and 256 were set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRecalcFlags(bool value) {
        if (value)
            flags |= 352;
        else
            flags &= 65471;
    }
    /// <summary>
    /// Of bits 32, 64 and 256, exactly 32 and 256 must be set. For example, 1025 | 288 passes,
    /// while 1025 | 352 fails because bit 64 is set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsBuiltInOnly() {
        return (flags & 352) == 288;
    }
    /// <summary>
    /// True clears bit 64 and sets 32 and 256, which makes IsBuiltInOnly true. False changes
    /// nothing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAutoUpdate(bool value) {
        if (value) {
            flags &= 65471;
            flags |= 288;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsMacroName() {
        return (flags & 128) != 0;
    }
    /// <summary>
    /// 65407 clears only bit 128.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMacroName(bool value) {
        if (value)
            flags |= 128;
        else
            flags &= 65407;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsCommandName() {
        return (flags & 2048) != 0;
    }
    /// <summary>
    /// True sets bits 2048 and 256. False uses 63487, which clears only 2048 and leaves 256 set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCommandFlags(bool value) {
        if (value)
            flags |= 2304;
        else
            flags &= 63487;
    }
    /// <summary>
    /// Returns false only when IsExternal holds and HasExternalReferences is false; every other
    /// combination returns true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsNotVisible() {
        return !(IsExternal() ? !HasExternalReferences() : false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSystem() {
        return (flags & 8) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLinkedName() {
        return (flags & 32768) != 0;
    }
    /// <summary>
    /// 32767 clears only the top bit, 32768.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLinkedName(bool value) {
        if (value)
            flags |= 32768;
        else
            flags &= 32767;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsPublished() {
        return (flags & 16) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPublished(bool value) {
        if (value)
            flags |= 16;
        else
            flags &= 65519;
    }
    /// <summary>
    /// IsExternal, IsAutoOpen and IsSheetScoped compare the same 2464 mask against different exact
    /// patterns (2304, 288 and 128), so at most one of them is true at a time.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsExternal() {
        return (flags & 2464) == 2304;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAutoOpen() {
        return (flags & 2464) == 288;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSheetScoped() {
        return (flags & 2464) == 128;
    }
    /// <summary>
    /// True only when none of the three exact 2464 patterns match.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsPrintable() {
        return (IsAutoOpen() || IsSheetScoped()) ? false : !IsExternal();
    }
    /// <summary>
    /// When either the 288 or the 2304 pattern matches, the result depends on
    /// HasExternalReferences; otherwise it is true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEvaluated() {
        return (IsAutoOpen() || IsExternal()) ? HasExternalReferences() : true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsCached() {
        return (stateFlags & 16) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCached(bool value) {
        if (value)
            stateFlags |= 16;
        else
            stateFlags &= 239;
    }
    /// <summary>
    /// Any null item, or any item whose lca is null, returns true at once. Otherwise, including
    /// when items is null or empty, the result is the dirty bit 1 of stateFlags.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasExternalReferences() {
        if (items != null) {
            foreach (CellItem item in items)
                if (item == null || item.lca == null)
                    return true;
        }
        return (stateFlags & 1) != 0;
    }
    /// <summary>
    /// 254 clears bit 1, the same bit HasExternalReferences reads once no item forces true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDirty(bool value) {
        if (value)
            stateFlags |= 1;
        else
            stateFlags &= 254;
    }
    /// <summary>
    /// False whenever HasExternalReferences is false. Otherwise true when items is null or holds
    /// exactly one entry.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSingleToken() {
        return !HasExternalReferences() ? false : (items == null || items.Count == 1);
    }
    /// <summary>
    /// Predicts the byte count that WriteTokens writes for items, and Serialize allocates its
    /// buffer from this result. Nulls and null values count 4, the size of WriteEmptyToken. int,
    /// double and DateTime count 12, and bool and short count 6. Unlisted types add nothing, and
    /// WriteTokens writes nothing for them either. Each case must keep matching its writer, or the
    /// buffer will be too short or will keep trailing zero bytes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private int GetItemsSize() {
        int num = 0;
        if (items != null) {
            foreach (object obj1 in items) {
                if (obj1 == null) {
                    num += 4;
                    continue;
                }
                object value = ((CellItem)obj1).lca;
                if (value == null)
                    num += 4;
                else if (value is int)
                    num += 12;
                else if (value is string) {
                    bool result = false;
                    // A string counts 6 when wzl succeeds and leaves result false. Otherwise it
                    // counts 6 plus azkb of the text.
                    num += (DateConverter.wzl((string)value, ref result) && !result ? 6 : 6 + BoundsValidator.azkb((string)value));
                } else if (value is bool)
                    num += 6;
                else if (value is short)
                    num += 6;
                else if (value is double)
                    num += 12;
                else if (value is System.DateTime)
                    num += 12;
            }
        }
        return num;
    }
    /// <summary>
    /// Applies the same sizing rules to any list. Serialize uses it for the start/end/step list it
    /// builds for published names.
    /// </summary>
    private int GetValuesSize(System.Collections.ArrayList values) {
        int num = 0;
        if (values != null) {
            foreach (object obj1 in values) {
                if (obj1 == null) {
                    num += 4;
                    continue;
                }
                object value = ((CellItem)obj1).lca;
                if (value == null)
                    num += 4;
                else if (value is int)
                    num += 12;
                else if (value is string) {
                    bool result = false;
                    num += (DateConverter.wzl((string)value, ref result) && !result ? 6 : 6 + BoundsValidator.azkb((string)value));
                } else if (value is bool)
                    num += 6;
                else if (value is short)
                    num += 6;
                else if (value is double)
                    num += 12;
                else if (value is System.DateTime)
                    num += 12;
            }
        }
        return num;
    }
    /// <summary>
    /// Applies the same sizing rules to pivotRange.dlb. It dereferences pivotRange without a check,
    /// so callers must first confirm it is non-null, as Serialize does.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private int GetPivotValuesSize() {
        int num = 0;
        if (pivotRange.dlb != null) {
            foreach (object obj1 in pivotRange.dlb) {
                if (obj1 == null) {
                    num += 4;
                    continue;
                }
                object value = ((CellItem)obj1).lca;
                if (value == null)
                    num += 4;
                else if (value is int)
                    num += 12;
                else if (value is string) {
                    bool result = false;
                    num += (DateConverter.wzl((string)value, ref result) && !result ? 6 : 6 + BoundsValidator.azkb((string)value));
                } else if (value is bool)
                    num += 6;
                else if (value is short)
                    num += 6;
                else if (value is double)
                    num += 12;
                else if (value is System.DateTime)
                    num += 12;
            }
        }
        return num;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRecordSize() {
        // The fixed part is 26 bytes plus azkb of the name. For example, a name sized 5 gives 31.
        int num = 20 + BoundsValidator.azkb(name) + 6;
        if (IsLinkedName()) {
            // Linked names add 8 bytes, the formula bytes and 12 per source; the sizes of items
            // are then ignored. For example, 31 plus 8, plus 10 formula bytes, plus 2 sources at
            // 12 each gives 73.
            return num + 8 + formulaBytes.Length + sources.Count * 12;
        }
        // Non-linked names add the same per-item sizes that GetItemsSize computes.
        if (items != null) {
            foreach (object obj1 in items) {
                if (obj1 == null) {
                    num += 4;
                    continue;
                }
                object value = ((CellItem)obj1).lca;
                if (value == null)
                    num += 4;
                else if (value is int)
                    num += 12;
                else if (value is string) {
                    bool result = false;
                    num += (DateConverter.wzl((string)value, ref result) && !result ? 6 : 6 + BoundsValidator.azkb((string)value));
                } else if (value is bool)
                    num += 6;
                else if (value is short)
                    num += 6;
                else if (value is double)
                    num += 12;
                else if (value is System.DateTime)
                    num += 12;
            }
        }
        return num;
    }
    /// <summary>
    /// Writes a two-byte tag, then a two-byte length, then the formula length, the source count and
    /// the formula bytes, all through BitConverter in platform byte order. The length field covers
    /// the four count bytes plus the formula. For example, 10 formula bytes give a length field of
    /// 14 and a return value of 18.
    /// </summary>
    internal int WriteRecord(byte[] buffer, int offset) {
        buffer[offset] = 249;
        buffer[offset + 1] = 0;
        byte[] bytes1 = System.BitConverter.GetBytes((short)(4 + formulaBytes.Length));
        System.Array.Copy(bytes1, 0, buffer, offset + 2, 2);
        int num = offset + 4;
        byte[] bytes2 = System.BitConverter.GetBytes((short)formulaBytes.Length);
        System.Array.Copy(bytes2, 0, buffer, num, 2);
        byte[] bytes3 = System.BitConverter.GetBytes((short)sources.Count);
        System.Array.Copy(bytes3, 0, buffer, num + 2, 2);
        int position = num + 4;
        System.Array.Copy(formulaBytes, 0, buffer, position, formulaBytes.Length);
        return 8 + formulaBytes.Length;
    }
    /// <summary>
    /// Always writes and returns 12 bytes. The header's length field of 8 covers the two zero
    /// bytes, the two-byte count and the four trailing bytes.
    /// </summary>
    internal int WriteArrayToken(byte[] buffer, int offset, int count) {
        buffer[offset++] = 246;
        buffer[offset++] = 0;
        buffer[offset++] = 8;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        byte[] bytes = System.BitConverter.GetBytes((short)count);
        System.Array.Copy(bytes, 0, buffer, offset, 2);
        int position = offset + 2;
        buffer[position] = 255;
        int num = position + 1;
        buffer[num] = 255;
        int position1 = num + 1;
        buffer[position1] = 0;
        buffer[position1 + 1] = 0;
        return 12;
    }
    /// <summary>
    /// Writes the tokens back to back from offset 0, so buffer must be at least as large as the
    /// matching size method reports for the same list. int values are widened and written as
    /// 12-byte double tokens.
    /// </summary>
    internal void WriteTokens(byte[] buffer, System.Collections.ArrayList values) {
        int offset = 0;
        foreach (object obj1 in values) {
            if (obj1 == null) {
                offset += WriteEmptyToken(buffer, offset);
                continue;
            }
            object value = ((CellItem)obj1).lca;
            switch (value) {
                case null:
                    offset += WriteEmptyToken(buffer, offset);
                    break;
                case string text:
                    // The lookup table is a shared static built lazily on the first string value.
                    // Its seven keys map to indices 0 through 6, and each index selects one byte
                    // value below.
                    if (ElementIndexTable.bavv == null)
                        ElementIndexTable.bavv = new System.Collections.Generic.Dictionary<string, int>(7) {
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0 },
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1 },
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2 },
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3 },
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4 },
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 5 },
                            { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 6 }
                        };
                    int errorIndex;
                    if (ElementIndexTable.bavv.TryGetValue(text, out errorIndex)) {
                        // continue applies to the foreach, so a matched string produces only the
                        // 6-byte byte token and skips WriteStringToken.
                        switch (errorIndex) {
                            case 0:
                                offset += WriteByteToken(buffer, offset, 7);
                                continue;
                            case 1:
                                offset += WriteByteToken(buffer, offset, 42);
                                continue;
                            case 2:
                                offset += WriteByteToken(buffer, offset, 29);
                                continue;
                            case 3:
                                offset += WriteByteToken(buffer, offset, 0);
                                continue;
                            case 4:
                                offset += WriteByteToken(buffer, offset, 36);
                                continue;
                            case 5:
                                offset += WriteByteToken(buffer, offset, 23);
                                continue;
                            case 6:
                                offset += WriteByteToken(buffer, offset, 15);
                                continue;
                        }
                    }
                    // Strings not in the table, and table hits whose index has no case, are
                    // written as string tokens.
                    offset += WriteStringToken(buffer, offset, text);
                    break;
                case double number:
                    offset += WriteDoubleToken(buffer, offset, number);
                    break;
                case short shortValue:
                    offset += WriteShortToken(buffer, offset, shortValue);
                    break;
                case int intValue:
                    offset += WriteDoubleToken(buffer, offset, (double)intValue);
                    break;
                case System.DateTime date:
                    offset += WriteDateToken(buffer, offset, date);
                    break;
                case bool flag:
                    offset += WriteBoolToken(buffer, offset, flag);
                    break;
            }
        }
    }
    /// <summary>
    /// The spr118 record and the sourceKind record are always written first. After them exactly one
    /// branch runs: linked names write spr142 and one header per source; unpublished names write
    /// their item tokens as one raw block; published names write pivot tokens, spr7554, and then a
    /// start/end/step block followed by the items.
    /// </summary>
    internal void Serialize(ByteSink sink) {
        new spr118(this).__n5feceb66ffc86f38d952786c(sink);
        new spr1839(sourceKind).__n5feceb66ffc86f38d952786c(sink);
        if (IsLinkedName()) {
            new spr142(this).__n5feceb66ffc86f38d952786c(sink);
            foreach (SheetSource source in sources) {
                ObjectHeaderRecord header = new ObjectHeaderRecord(source);
                header.__n5feceb66ffc86f38d952786c(sink);
            }
        } else if (!IsPublished()) {
            // When items is null, an unpublished name writes only the two leading records.
            if (items != null) {
                byte[] data = new byte[GetItemsSize()];
                WriteTokens(data, items);
                sink.aahe(data);
            }
        } else {
            // A published name without a pivot range or dlb stops after the two leading records.
            if (pivotRange == null || pivotRange.dlb == null)
                return;
            byte[] pivotData = new byte[GetPivotValuesSize()];
            WriteTokens(pivotData, pivotRange.dlb);
            sink.aahe(pivotData);
            new spr7554(pivotRange).__n5feceb66ffc86f38d952786c(sink);
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            // When dla is 0 the block uses dlf and dlg with dlh unchanged. Any other dla uses dld
            // and dle, and casts dlh to short so that it becomes a 6-byte short token instead of a
            // 12-byte double token.
            if ((int)pivotRange.dla == 0) {
                CellItem start = new CellItem();
                start.lca = pivotRange.dlf;
                values.Add(start);
                CellItem end = new CellItem();
                end.lca = pivotRange.dlg;
                values.Add(end);
                CellItem step = new CellItem();
                step.lca = pivotRange.dlh;
                values.Add(step);
                values.AddRange(items);
            } else {
                CellItem start = new CellItem();
                start.lca = pivotRange.dld;
                values.Add(start);
                CellItem end = new CellItem();
                end.lca = pivotRange.dle;
                values.Add(end);
                CellItem step = new CellItem();
                step.lca = (short)pivotRange.dlh;
                values.Add(step);
                if (items != null)
                    values.AddRange(items);
            }
            // The buffer is sized from the same list that is written next, so the size and the
            // written bytes stay in step.
            byte[] data = new byte[GetValuesSize(values)];
            WriteTokens(data, values);
            sink.aahe(data);
        }
    }
    /// <summary>
    /// Returns how many entries in the owner's akll list come before this instance. The result is 0
    /// both when this is the first entry and when it is not found.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int CountSelfReferences() {
        int count = 0;
        foreach (object obj1 in owner.akll) {
            if ((DefinedName3)obj1 == this)
                return count;
            ++count;
        }
        return 0;
    }
    internal void SetIndex(int value) {
        index = value;
    }
    /// <summary>
    /// Writes a tag, a length of 2, the value and one padding byte: 6 bytes in all, matching the
    /// sizing for table-matched strings.
    /// </summary>
    internal static int WriteByteToken(byte[] buffer, int offset, byte value) {
        buffer[offset++] = 203;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        buffer[offset++] = value;
        buffer[offset++] = 0;
        return 6;
    }
    /// <summary>
    /// Writes a 4-byte header with a zero length and no payload.
    /// </summary>
    internal static int WriteEmptyToken(byte[] buffer, int offset) {
        buffer[offset++] = 207;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        buffer[offset++] = 0;
        return 4;
    }
    /// <summary>
    /// The tag goes at start, the two size bytes at start + 2 are filled in last, the character
    /// count goes at start + 4, and the text starts at start + 6. For an empty string the size
    /// field is 3 and the return value is 7, with nothing written after the count. Otherwise size
    /// is the byte count from WriteString plus 2 for the count field. For example, 6 text bytes
    /// give a size of 8 and a return value of 12.
    /// </summary>
    internal static int WriteStringToken(byte[] buffer, int offset, string value) {
        int start = offset;
        buffer[offset++] = 205;
        buffer[offset++] = 0;
        int lengthOffset = offset + 2;
        // This is value.Length, the number of UTF-16 code units, cast to short, not the number of
        // encoded bytes.
        int length = value.Length;
        byte[] bytes1 = System.BitConverter.GetBytes((short)length);
        System.Array.Copy(bytes1, 0, buffer, lengthOffset, 2);
        int textOffset = lengthOffset + 2;
        if (value == "") {
            byte[] bytes2 = System.BitConverter.GetBytes((short)3);
            System.Array.Copy(bytes2, 0, buffer, start + 2, 2);
            return 7;
        }
        int size = StringCodec.WriteString(buffer, textOffset, value) + 2;
        byte[] bytes = System.BitConverter.GetBytes((short)size);
        System.Array.Copy(bytes, 0, buffer, start + 2, 2);
        return 4 + size;
    }
    /// <summary>
    /// A 4-byte header with length 8, then the 8 bytes of the double from BitConverter: 12 bytes.
    /// </summary>
    internal static int WriteDoubleToken(byte[] buffer, int offset, double value) {
        buffer[offset++] = 201;
        buffer[offset++] = 0;
        buffer[offset++] = 8;
        buffer[offset++] = 0;
        byte[] bytes = System.BitConverter.GetBytes(value);
        System.Array.Copy(bytes, 0, buffer, offset, 8);
        return 12;
    }
    /// <summary>
    /// A 4-byte header with length 2, then the two value bytes: 6 bytes.
    /// </summary>
    internal static int WriteShortToken(byte[] buffer, int offset, short value) {
        buffer[offset++] = 204;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        byte[] bytes = System.BitConverter.GetBytes(value);
        System.Array.Copy(bytes, 0, buffer, offset, 2);
        return 6;
    }
    /// <summary>
    /// A 4-byte header, then 1 or 0, then a padding byte: 6 bytes.
    /// </summary>
    internal static int WriteBoolToken(byte[] buffer, int offset, bool value) {
        buffer[offset++] = 202;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        buffer[offset++] = value ? (byte)1 : (byte)0;
        buffer[offset++] = 0;
        return 6;
    }
    /// <summary>
    /// The header says 8, and the payload holds the year and month as two bytes each, then the day,
    /// hour, minute and second as one byte each. Milliseconds are dropped.
    /// </summary>
    internal static int WriteDateToken(byte[] buffer, int offset, System.DateTime value) {
        buffer[offset++] = 206;
        buffer[offset++] = 0;
        buffer[offset++] = 8;
        buffer[offset++] = 0;
        byte[] bytes1 = System.BitConverter.GetBytes((ushort)value.Year);
        System.Array.Copy(bytes1, 0, buffer, offset, 2);
        byte[] bytes2 = System.BitConverter.GetBytes((ushort)value.Month);
        System.Array.Copy(bytes2, 0, buffer, offset + 2, 2);
        buffer[offset + 4] = (byte)value.Day;
        buffer[offset + 5] = (byte)value.Hour;
        buffer[offset + 6] = (byte)value.Minute;
        buffer[offset + 7] = (byte)value.Second;
        return 12;
    }
    /// <summary>
    /// Collects DateTime values into dates and int or double values into numbers as doubles,
    /// marking slot 2 whenever one is seen. Slots 0 and 1 receive the smallest and largest values
    /// after sorting. items must be non-null and hold only CellItem entries, or the cast throws.
    /// With no matching values, all three slots stay null.
    /// </summary>
    internal string[] GetMinMaxStrings() {
        string[] strArray = new string[3];
        System.Collections.ArrayList dates = new System.Collections.ArrayList();
        System.Collections.ArrayList numbers = new System.Collections.ArrayList();
        foreach (object obj1 in items) {
            CellItem item = (CellItem)obj1;
            switch (item.lca) {
                case System.DateTime _:
                    strArray[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                    dates.Add((System.DateTime)item.lca);
                    break;
                case int _:
                    strArray[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                    numbers.Add((double)(int)item.lca);
                    break;
                case double _:
                    strArray[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                    numbers.Add((double)item.lca);
                    break;
            }
        }
        if (strArray[2] != null && strArray[2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))) {
            // ArrayList.Sort uses the default comparer, so the dates are ordered chronologically
            // and index 0 and the last index are the minimum and maximum.
            dates.Sort();
            System.DateTime first = (System.DateTime)dates[0];
            // Dates are formatted with the invariant culture, so the result does not depend on the
            // thread's culture settings.
            string str1 = first.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), System.Globalization.CultureInfo.InvariantCulture);
            System.DateTime last = (System.DateTime)dates[dates.Count - 1];
            string str2 = last.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), System.Globalization.CultureInfo.InvariantCulture);
            strArray[0] = str1;
            strArray[1] = str2;
        } else if (strArray[2] != null && strArray[2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))) {
            numbers.Sort();
            strArray[0] = numbers[0].ToString();
            strArray[1] = numbers[numbers.Count - 1].ToString();
        }
        return strArray;
    }
    /// <summary>
    /// Returns null when GetMinMaxStrings found no date or number. Otherwise it builds labels:
    /// either a fixed 14-slot date set, or numeric buckets whose step is written back into
    /// range.dlh.
    /// </summary>
    internal object[] BuildPivotValues(MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng range) {
        string[] strArray = GetMinMaxStrings();
        if (strArray[2] == null)
            return null;
        if (strArray[2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))) {
            object[] labels = new object[14];
            // Only the part before the first 'T' of the minimum string is kept, which drops the
            // time portion of an ISO-style date.
            labels[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + strArray[0].Split('T')[0];
            for (int position = 1; position < 13; ++position)
                labels[position] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            labels[13] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + strArray[1].Split('T')[0];
            return labels;
        }
        if (!strArray[2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
            return null;
        double minimum = XmlHelper.alpl(strArray[0]);
        double maximum = XmlHelper.alpl(strArray[1]);
        // The step is 1.0 when the minimum string has no decimal point. It becomes 0.1 if there is
        // a point, or if the span is 2 or less whatever the first test chose.
        double step = strArray[0].IndexOf('.') == -1 ? 1.0 : 0.1;
        if (maximum - minimum <= 2.0)
            step = 0.1;
        range.dlh = step;
        // The slot count is the number of whole steps plus two edge labels. For example, minimum
        // 0, maximum 10 and step 1 give 12 slots.
        int length = (int)((maximum - minimum) / step) + 2;
        object[] values = new object[length];
        values[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + minimum.ToString();
        // Seeding next with maximum means that when no inner bucket is built (length 2, as with a
        // span of 0.05 at step 0.1) the last label still shows the maximum.
        double next = maximum;
        for (int position = 1; position < length - 1; ++position) {
            next = minimum + step;
            // With step 1 each upper bound is next - 1, except in the final inner bucket. Tracing
            // 0 to 10: slot 1 spans 0 to 0 and slot 10 spans 9 to 10.
            string upper = (step == 1.0 && position != length - 2) ? (next - 1.0).ToString() : next.ToString();
            values[position] = minimum.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + upper;
            minimum = next;
        }
        values[length - 1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + next.ToString();
        return values;
    }
    /// <summary>
    /// Numeric buckets are built only for exactly one value grouped by Range. Every other grouping
    /// returns fixed label sets bracketed by the start and end labels, or null for unhandled
    /// groupings.
    /// </summary>
    internal object[] BuildSeriesValues(string start, string end, System.Collections.ArrayList values, double interval, FieldId groupBy) {
        if (values.Count == 1 && groupBy == FieldId.Range) {
            double minimum = XmlHelper.alpl(start);
            double maximum = XmlHelper.alpl(end);
            // The cast of the remainder truncates, so a remainder below 1 counts as exact. For
            // example, a span of 10 with interval 3 leaves 1 and gives 6 slots, while a span of
            // 10.5 with interval 5 leaves 0.5 and gives 4.
            int length = (int)((maximum - minimum) % interval) == 0
                ? (int)((maximum - minimum) / interval) + 2
                : (int)((maximum - minimum) / interval) + 1 + 2;
            object[] series = new object[length];
            series[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + minimum.ToString();
            for (int position = 1; position < length - 1; ++position) {
                // Tracing 0 to 10 with interval 3: the buckets are 0 to 2, 3 to 5, 6 to 8 and 9 to
                // 11, and maximum ends at 12 for the final label.
                maximum = minimum + interval;
                series[position] = minimum.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + (maximum - 1.0).ToString();
                minimum = maximum;
            }
            series[length - 1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + maximum.ToString();
            return series;
        }
        // The non-range groupings use only the date part before 'T' of start and end for their
        // first and last labels.
        string first = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + start.Split('T')[0];
        string last = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + end.Split('T')[0];
        switch (groupBy) {
            case FieldId.Seconds:
            case FieldId.Minutes: {
                // 62 slots: the start label, one label for each unit 0 through 59, and the end
                // label.
                object[] labels = new object[62];
                labels[0] = first;
                for (int unit = 0; unit < 60; ++unit) {
                    if (unit >= 10)
                        labels[unit + 1] = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), unit);
                    else
                        labels[unit + 1] = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), unit);
                }
                labels[61] = last;
                return labels;
            }
            case FieldId.Hours: {
                // 26 slots: the start label, two fixed labels at 1 and 13 each followed by eleven
                // numbered labels for 1 through 11, and the end label.
                object[] labels = new object[26];
                labels[0] = first;
                labels[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                for (int hour = 1; hour < 12; ++hour)
                    labels[hour + 1] = string.Concat(hour, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                labels[13] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                for (int hour = 1; hour < 12; ++hour)
                    labels[hour + 13] = string.Concat(hour, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                labels[25] = last;
                return labels;
            }
            case FieldId.Days: {
                // 368 slots: the start label, 366 day labels and the end label. Three passes fill
                // slots 1 to 366 exactly once.
                object[] labels = new object[368];
                labels[0] = first;
                string[] longMonths = new string[7]
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
                };
                int position = 0;
                for (int month = 0; month < longMonths.Length; ++month) {
                    // Seven 31-day blocks land at 1, 61, 122, 183, 214, 275 and 336. The offsets
                    // of 29 and 30 leave gaps for the blocks written later, and month 4 adds
                    // nothing because it directly follows a gap.
                    if (month == 1)
                        position += 29;
                    else if (month != 0 && month != 4)
                        position += 30;
                    for (int day = 1; day <= 31; ++day)
                        labels[++position] = string.Concat(day, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), longMonths[month]);
                }
                string[] shortMonths = new string[4]
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
                };
                // Four 30-day blocks fill 92, 153, 245 and 306. Starting at 60, the offsets of 31
                // skip the 31-day blocks, and 62 skips two adjacent ones.
                position = 60;
                for (int month = 0; month < shortMonths.Length; ++month) {
                    position += month == 2 ? 62 : 31;
                    for (int day = 1; day <= 30; ++day)
                        labels[++position] = string.Concat(day, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), shortMonths[month]);
                }
                // The 29-day block fills slots 32 to 60, between the first two 31-day blocks.
                position = 31;
                for (int day = 1; day <= 29; ++day)
                    labels[++position] = string.Concat(day, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                labels[367] = last;
                return labels;
            }
            case FieldId.Months: {
                // 14 slots: start, twelve fixed labels, end.
                object[] labels = new object[14];
                labels[0] = first;
                for (int month = 1; month < 13; ++month)
                    labels[month] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                labels[13] = last;
                return labels;
            }
            case FieldId.Quarters: {
                // 6 slots: start, four fixed labels, end.
                object[] labels = new object[6];
                labels[0] = first;
                for (int quarter = 1; quarter < 5; ++quarter)
                    labels[quarter] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                labels[5] = last;
                return labels;
            }
            case FieldId.Years: {
                int firstYear = 0;
                int lastYear = 0;
                // A parse failure on either date part is rethrown as ArgumentException.
                try {
                    firstYear = System.DateTime.Parse(start.Split('T')[0]).Year;
                    lastYear = System.DateTime.Parse(end.Split('T')[0]).Year;
                } catch (System.Exception) {
                    throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                }
                // The slot count is the inclusive year count plus the two edge labels, so three
                // consecutive years give 5 slots holding three year numbers.
                int length = lastYear - firstYear + 1 + 2;
                object[] labels = new object[length];
                labels[0] = first;
                for (int position = 1; position < length - 1; ++position) {
                    labels[position] = firstYear.ToString();
                    ++firstYear;
                }
                labels[length - 1] = last;
                return labels;
            }
            default:
                return null;
        }
    }
}
