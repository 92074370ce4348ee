/*
 * Holds one field of the cache owned by a sprᨷ: its name, a 16-bit flags word whose bits record
 * which kinds of values the items contain, the item list, and, for calculated fields, a formula in
 * both text and binary form. Serialize writes the field as a chain of records: a header built from
 * the field, an item-type record, and then either the formula record with one record per token, or
 * the item values packed into a buffer. That buffer's length comes from GetValuesSize and
 * WriteValues fills it. Range-grouped fields add a range record and a second buffer of bounds plus
 * items. Other methods turn the item values into text bounds and arrays of grouping labels.
 */
#pragma warning disable 768,1570,1574,1587,1591,1717,CS0109, CS0169,CS0414,CS0282,CS0067,CS0108,CS0042

namespace MellaRio.Core.Converter.Spreadsheet.PivotTable
{
    using System.Runtime.CompilerServices;
    using Spire.License;
    using MellaRio.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using MellaRio.Core.Spreadsheet.Collections;
    /// <summary>
    /// The sizing methods and the static Write helpers share one rule: each value type maps to a
    /// fixed record length. A blank is 4 bytes; an error, short or bool is 6; a number, int or
    /// DateTime is 12; a string is 6 plus its encoded text. Any change to a Write helper must be
    /// matched in GetValuesSize, or the buffers allocated in Serialize will be too short or too
    /// long.
    /// </summary>
    internal class PivotCacheField
    {
        /// <summary>
        /// Owning cache. GetIndex searches its ᜍ collection, and GetFormulaText binds the parser
        /// reached through it.
        /// </summary>
        private sprᨷ cache;

        internal string name;

        /// <summary>
        /// Bits used here: 0x1 all-atoms, 0x2 (set instead of 0x1 by SetAllAtoms(false)), 0x4, 0x8
        /// parent, 0x10 range group, 0x20 number, 0x40 integer, 0x80 text, 0x100 (set together with
        /// number or date), 0x200 short items, 0x400 (set by every constructor), 0x800 dates and
        /// 0x8000 calculated. The mask 0x9A0 (2464) gathers the four value-type bits.
        /// </summary>
        internal ushort flags;

        /// <summary>
        /// Entries are lu objects. A null entry, or one whose ᜀ is null, counts as a blank both in
        /// HasBlanks and when written.
        /// </summary>
        internal ArrayList items;

        internal string formula;

        /// <summary>
        /// Binary form of the formula. When set, GetFormulaText decodes it instead of returning
        /// formula. Calculated fields need it non-null to be sized or written.
        /// </summary>
        internal byte[] formulaData;

        /// <summary>
        /// Token objects written after the formula record, each costing 12 bytes in GetRecordSize;
        /// Serialize casts each one to sprἔ.
        /// </summary>
        internal ArrayList formulaTokens;

        /// <summary>
        /// Written as its own record by Serialize, right after the header.
        /// </summary>
        internal ushort itemType;

        internal int sourceIndex;

        internal int baseIndex;

        internal MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng range;

        internal int groupIndex;

        internal bool isProcessed;

        internal bool isReferenced;

        /// <summary>
        /// Bit 0x1 marks blanks that the item list does not show; bit 0x10 marks custom grouping.
        /// </summary>
        private byte extraFlags;

        [SpecialName]
        internal sprᨷ GetCache()
        {
            return cache;
        }

        /// <summary>
        /// Leaves name null and sets flags to 0x401: all-atoms plus bit 0x400.
        /// </summary>
        internal PivotCacheField(sprᨷ owner)
        {
            cache = owner;
            flags = 1025;
        }

        /// <summary>
        /// Flags become 0x401 when allAtoms is true and 0x402 otherwise; both keep bit 0x400. A
        /// null or empty name throws xf before any field is assigned.
        /// </summary>
        internal PivotCacheField(sprᨷ owner, string fieldName, bool allAtoms)
        {
            if (fieldName == null || fieldName == "")
            {
                throw new xf(bsc.ᜌ, RecordTableEnumerator.b("", 7));
            }
            cache = owner;
            if (allAtoms)
            {
                flags = 1025;
            }
            else
            {
                flags = 1026;
            }
            name = fieldName;
        }

        /// <summary>
        /// 33829 is 0x8425: calculated (0x8000), 0x400, number (0x20), 0x4 and all-atoms (0x1).
        /// formulaTokens starts empty and formulaData stays null, so GetFormulaText returns
        /// formulaText until binary data is assigned.
        /// </summary>
        internal PivotCacheField(sprᨷ owner, string fieldName, string formulaText)
        {
            if (fieldName == null || fieldName == "")
            {
                throw new xf(bsc.ᜌ, RecordTableEnumerator.b("", 12));
            }
            cache = owner;
            flags = 33829;
            name = fieldName;
            formula = formulaText;
            formulaTokens = new ArrayList();
        }

        /// <summary>
        /// True only when all four type bits (mask 0x9A0) are set and HasBlanks is true. For
        /// example, flags containing 0x9A0 with one null item qualify.
        /// </summary>
        [SpecialName]
        internal bool HasAllTypesAndBlanks()
        {
            if ((flags & 2464) == 2464)
            {
                return HasBlanks();
            }
            return false;
        }

        /// <summary>
        /// Decodes formulaData through the owner's parser when present, and falls back to the
        /// stored text when there is no binary form or decoding throws.
        /// </summary>
        [SpecialName]
        internal string GetFormulaText()
        {
            try
            {
                if (formulaData == null)
                {
                    return formula;
                }
                zz parser = cache.rnj.nqd;
                // The parser is reached through the cache and is bound to this cache only for the
                // conversion, then unbound right after.
                parser.ᜀ(cache);
                string text = parser.ᜫ().ᜀ(0, formulaData, 0, 0, false);
                parser.ᜀ(null);
                return text;
            }
            catch
            {
                return formula;
            }
        }

        [SpecialName]
        internal bool IsAllAtoms()
        {
            return (flags & 1) != 0;
        }

        /// <summary>
        /// Clears both 0x1 and 0x2 (mask 0xFFFC) before setting one of them, so exactly one of the
        /// two bits is set afterwards.
        /// </summary>
        [SpecialName]
        internal void SetAllAtoms(bool value)
        {
            if (value)
            {
                flags &= 65532;
                flags |= 1;
            }
            else
            {
                flags &= 65532;
                flags |= 2;
            }
        }

        [SpecialName]
        internal bool IsShortItems()
        {
            return (flags & 512) != 0;
        }

        /// <summary>
        /// True when neither the text bit 0x80 nor the date bit 0x800 is set. A numbers-only field
        /// qualifies, and so does a field with no type bits.
        /// </summary>
        [SpecialName]
        internal bool HasNoTextOrDates()
        {
            if (!HasText())
            {
                return !HasDates();
            }
            return false;
        }

        [SpecialName]
        internal bool IsNumberField()
        {
            return (flags & 32) != 0;
        }

        /// <summary>
        /// Setting adds 0x120 (number plus 0x100). Clearing removes 0x20 and the integer bit 0x40
        /// but leaves 0x100, which HasDates may share.
        /// </summary>
        [SpecialName]
        internal void SetNumberField(bool value)
        {
            if (value)
            {
                flags |= 288;
            }
            else
            {
                flags &= 65439;
            }
        }

        [SpecialName]
        internal bool IsIntegerField()
        {
            return (flags & 64) != 0;
        }

        /// <summary>
        /// Setting adds 0x160, so an integer field is always a number field as well. Clearing
        /// removes only 0x40, which turns an integer field into a decimal one.
        /// </summary>
        [SpecialName]
        internal void SetIntegerField(bool value)
        {
            if (value)
            {
                flags |= 352;
            }
            else
            {
                flags &= 65471;
            }
        }

        /// <summary>
        /// Decimal means the number bits 0x120 are set and the integer bit 0x40 is clear. Flags of
        /// 0x120 pass; 0x160 does not.
        /// </summary>
        [SpecialName]
        internal bool IsDecimalField()
        {
            return (flags & 352) == 288;
        }

        /// <summary>
        /// Only true has an effect: it drops 0x40 and ensures 0x120. false leaves the flags
        /// unchanged.
        /// </summary>
        [SpecialName]
        internal void SetDecimalField(bool value)
        {
            if (value)
            {
                flags &= 65471;
                flags |= 288;
            }
        }

        [SpecialName]
        internal bool HasText()
        {
            return (flags & 0x80) != 0;
        }

        [SpecialName]
        internal void SetHasText(bool value)
        {
            if (value)
            {
                flags |= 128;
            }
            else
            {
                flags &= 65407;
            }
        }

        [SpecialName]
        internal bool HasDates()
        {
            return (flags & 0x800) != 0;
        }

        /// <summary>
        /// Setting adds 0x900 (date plus 0x100). Clearing removes only 0x800, so a 0x100 left
        /// behind keeps IsTextOnly false, because the masked value becomes 0x180 rather than 0x80.
        /// </summary>
        [SpecialName]
        internal void SetHasDates(bool value)
        {
            if (value)
            {
                flags |= 2304;
            }
            else
            {
                flags &= 63487;
            }
        }

        /// <summary>
        /// True unless the field is dates-only; a dates-only field answers with HasBlanks.
        /// </summary>
        [SpecialName]
        internal bool HasBlanksIfDates()
        {
            if (!IsDatesOnly())
            {
                return true;
            }
            return HasBlanks();
        }

        [SpecialName]
        internal bool HasParent()
        {
            return (flags & 8) != 0;
        }

        [SpecialName]
        internal bool IsCalculated()
        {
            return (flags & 0x8000) != 0;
        }

        /// <summary>
        /// Clearing uses 0x7FFF, which drops only the top bit.
        /// </summary>
        [SpecialName]
        internal void SetCalculated(bool value)
        {
            if (value)
            {
                flags |= 32768;
            }
            else
            {
                flags &= 32767;
            }
        }

        [SpecialName]
        internal bool IsRangeGroup()
        {
            return (flags & 0x10) != 0;
        }

        [SpecialName]
        internal void SetRangeGroup(bool value)
        {
            if (value)
            {
                flags |= 16;
            }
            else
            {
                flags &= 65519;
            }
        }

        /// <summary>
        /// Each of the three *Only tests compares the 0x9A0 type bits with one exact pattern: dates
        /// 0x900, numbers 0x120, text 0x80. Any extra type bit makes the test fail, even a 0x100
        /// left behind by a clear.
        /// </summary>
        [SpecialName]
        internal bool IsDatesOnly()
        {
            return (flags & 2464) == 2304;
        }

        [SpecialName]
        internal bool IsNumbersOnly()
        {
            return (flags & 2464) == 288;
        }

        [SpecialName]
        internal bool IsTextOnly()
        {
            return (flags & 2464) == 128;
        }

        /// <summary>
        /// True when none of the three exact patterns match. This includes a field with no type
        /// bits at all, such as the 0x401 or 0x402 set by the constructors.
        /// </summary>
        [SpecialName]
        internal bool IsMixed()
        {
            if (!IsNumbersOnly() && !IsTextOnly())
            {
                return !IsDatesOnly();
            }
            return false;
        }

        /// <summary>
        /// Works like HasBlanksIfDates, but numbers-only fields are also sent to HasBlanks. Every
        /// other field reports true.
        /// </summary>
        [SpecialName]
        internal bool HasBlanksIfDatesOrNumbers()
        {
            if (!IsDatesOnly() && !IsNumbersOnly())
            {
                return true;
            }
            return HasBlanks();
        }

        [SpecialName]
        internal bool IsCustomGrouped()
        {
            return (extraFlags & 0x10) != 0;
        }

        /// <summary>
        /// Clearing uses 0xEF, which drops bit 0x10 only.
        /// </summary>
        [SpecialName]
        internal void SetCustomGrouped(bool value)
        {
            if (value)
            {
                extraFlags |= 16;
            }
            else
            {
                extraFlags &= 239;
            }
        }

        /// <summary>
        /// Scans the items first: the first null entry, or entry with a null ᜀ, returns true at
        /// once. Otherwise bit 0x1 of extraFlags decides, so an empty or null list reports only
        /// that bit.
        /// </summary>
        [SpecialName]
        internal bool HasBlanks()
        {
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    lu item = (lu)items[i];
                    if (item == null || item.ᜀ == null)
                    {
                        return true;
                    }
                }
            }
            return (extraFlags & 1) != 0;
        }

        [SpecialName]
        internal void SetHasBlanks(bool value)
        {
            if (value)
            {
                extraFlags |= 1;
            }
            else
            {
                extraFlags &= 254;
            }
        }

        /// <summary>
        /// Requires HasBlanks. Then it is true if items is null, or if there is exactly one item;
        /// that single item need not itself be blank when the flag bit supplied the blank.
        /// </summary>
        [SpecialName]
        internal bool IsBlankOnly()
        {
            if (!HasBlanks())
            {
                return false;
            }
            if (items == null)
            {
                return true;
            }
            return items.Count == 1;
        }

        [SpecialName]
        private int GetItemsSize()
        {
            return GetValuesSize(items);
        }

        /// <summary>
        /// Computes the byte count WriteValues will use for the same list by summing per-entry
        /// record lengths; a null list gives 0. Types not handled here add nothing, and WriteValues
        /// writes nothing for them either. Example: a blank, a double and a bool give 4 + 12 + 6 =
        /// 22.
        /// </summary>
        private int GetValuesSize(ArrayList values)
        {
            if (values == null)
            {
                return 0;
            }
            int size = 0;
            foreach (object entry in values)
            {
                if (entry == null)
                {
                    size += 4;
                    continue;
                }
                object value = ((lu)entry).ᜀ;
                if (value == null)
                {
                    size += 4;
                }
                else if (value is string)
                {
                    // ahd.ᜀ decides the string's form. The fixed 6-byte error size is used only
                    // when it returns true and leaves errorFlag false; otherwise the size is a
                    // string record of 6 plus the encoded length from bxf.ᜃ.
                    bool errorFlag = false;
                    bool isError = ahd.ᜀ((string)value, ref errorFlag);
                    if (!isError || errorFlag)
                    {
                        size += 6 + bxf.ᜃ((string)value);
                    }
                    else
                    {
                        size += 6;
                    }
                }
                else if (value is double)
                {
                    size += 12;
                }
                else if (value is int)
                {
                    // An int is written as a double number record, so it takes 12 bytes rather
                    // than 6.
                    size += 12;
                }
                else if (value is short)
                {
                    size += 6;
                }
                else if (value is DateTime)
                {
                    size += 12;
                }
                else if (value is bool)
                {
                    size += 6;
                }
            }
            return size;
        }

        /// <summary>
        /// Sizes range.ᜃ, the range's own value list. Serialize calls this only after checking
        /// range and range.ᜃ for null.
        /// </summary>
        [SpecialName]
        private int GetRangeItemsSize()
        {
            return GetValuesSize(range.ᜃ);
        }

        /// <summary>
        /// Starts from 20 bytes plus the encoded name, adds 6, then adds either the formula part or
        /// the items. Calculated fields return early, so their items never count. Example: a
        /// 10-byte formula with 2 tokens adds 8 + 10 + 2 × 12 = 42.
        /// </summary>
        [SpecialName]
        internal int GetRecordSize()
        {
            int size = 20 + bxf.ᜃ(name);
            size += 6;
            if (IsCalculated())
            {
                size += 8 + formulaData.Length;
                size += formulaTokens.Count * 12;
                return size;
            }
            if (items != null)
            {
                size += GetValuesSize(items);
            }
            return size;
        }

        /// <summary>
        /// Type bytes 249,0 and a length of 4 + formula length, then the formula length and token
        /// count as 16-bit values, then the formula bytes. The return of 8 + length matches the
        /// formula part of GetRecordSize.
        /// </summary>
        internal int WriteFormula(byte[] data, int offset)
        {
            data[offset] = 249;
            data[offset + 1] = 0;
            Array.Copy(BitConverter.GetBytes((short)(4 + formulaData.Length)), 0, data, offset + 2, 2);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((short)formulaData.Length), 0, data, offset, 2);
            Array.Copy(BitConverter.GetBytes((short)formulaTokens.Count), 0, data, offset + 2, 2);
            offset += 4;
            Array.Copy(formulaData, 0, data, offset, formulaData.Length);
            return 8 + formulaData.Length;
        }

        /// <summary>
        /// Fixed 12-byte record: type 246,0, length 8, two zero bytes, the 16-bit index, 0xFF 0xFF
        /// and two zeros.
        /// </summary>
        internal int WriteFormulaItem(byte[] data, int offset, int index)
        {
            data[offset++] = 246;
            data[offset++] = 0;
            data[offset++] = 8;
            data[offset++] = 0;
            data[offset++] = 0;
            data[offset++] = 0;
            Array.Copy(BitConverter.GetBytes((short)index), 0, data, offset, 2);
            offset += 2;
            data[offset++] = byte.MaxValue;
            data[offset++] = byte.MaxValue;
            data[offset++] = 0;
            data[offset] = 0;
            return 12;
        }

        /// <summary>
        /// Writes from offset 0, one record per entry, so data must be sized by GetValuesSize for
        /// this same list. Each Write helper returns its length, and that length advances the
        /// offset.
        /// </summary>
        internal void WriteValues(byte[] data, ArrayList values)
        {
            int offset = 0;
            foreach (object entry in values)
            {
                if (entry == null)
                {
                    offset += WriteBlank(data, offset);
                    continue;
                }
                object value = ((lu)entry).ᜀ;
                if (value == null)
                {
                    offset += WriteBlank(data, offset);
                }
                else if (value is string)
                {
                    string text = (string)value;
                    // The lookup table is built on first use and kept in the static spr៝.yax,
                    // mapping seven fixed strings to 0 through 6.
                    if (spr៝.yax == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 0);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 1);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 2);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 3);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 4);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 5);
                        dictionary.Add(RecordTableEnumerator.b("", 0), 6);
                        spr៝.yax = dictionary;
                    }
                    int errorIndex;
                    // A string found in the table is written as a 6-byte error record whose code
                    // byte is chosen by the switch below. Any other string becomes a string
                    // record.
                    if (!spr៝.yax.TryGetValue(text, out errorIndex))
                    {
                        offset += WriteString(data, offset, text);
                        continue;
                    }
                    switch (errorIndex)
                    {
                        case 0:
                            offset += WriteError(data, offset, 7);
                            break;
                        case 1:
                            offset += WriteError(data, offset, 42);
                            break;
                        case 2:
                            offset += WriteError(data, offset, 29);
                            break;
                        case 3:
                            offset += WriteError(data, offset, 0);
                            break;
                        case 4:
                            offset += WriteError(data, offset, 36);
                            break;
                        case 5:
                            offset += WriteError(data, offset, 23);
                            break;
                        case 6:
                            offset += WriteError(data, offset, 15);
                            break;
                        default:
                            offset += WriteString(data, offset, text);
                            break;
                    }
                }
                else if (value is double)
                {
                    offset += WriteNumber(data, offset, (double)value);
                }
                else if (value is short)
                {
                    // A short becomes a 6-byte integer record, while an int is widened to double
                    // and written as a 12-byte number.
                    offset += WriteInteger(data, offset, (short)value);
                }
                else if (value is int)
                {
                    offset += WriteNumber(data, offset, (double)(int)value);
                }
                else if (value is DateTime)
                {
                    offset += WriteDateTime(data, offset, (DateTime)value);
                }
                else if (value is bool)
                {
                    offset += WriteBoolean(data, offset, (bool)value);
                }
            }
        }

        /// <summary>
        /// Records go out in a fixed order: the header built from this whole field, the item type,
        /// then the content chosen below.
        /// </summary>
        internal void Serialize(amk writer)
        {
            bri header = new bri(this);
            header.ᜀ(writer);
            brj typeRecord = new brj(itemType);
            typeRecord.ᜀ(writer);
            // A calculated field writes its formula and then one record per token, and stops; its
            // items and range are never written.
            if (IsCalculated())
            {
                bx formulaRecord = new bx(this);
                formulaRecord.ᜀ(writer);
                foreach (object token in formulaTokens)
                {
                    rp tokenRecord = new rp((sprἔ)token);
                    tokenRecord.ᜀ(writer);
                }
                return;
            }
            byte[] data;
            // A field that is not range-grouped writes all items as one value buffer, or nothing
            // when items is null.
            if (!IsRangeGroup())
            {
                if (items != null)
                {
                    data = new byte[GetItemsSize()];
                    WriteValues(data, items);
                    writer.ᜀ(data);
                }
                return;
            }
            // A range-grouped field with no range, or no range values, writes nothing after the
            // type record.
            if (range == null || range.ᜃ == null)
            {
                return;
            }
            data = new byte[GetRangeItemsSize()];
            WriteValues(data, range.ᜃ);
            writer.ᜀ(data);
            // After the range values comes the range record, and then a second value buffer of
            // three bounds followed by the items.
            ash rangeRecord = new ash(range);
            rangeRecord.ᜀ(writer);
            ArrayList values = new ArrayList();
            lu bound;
            // When range.ᜂ is nonzero, the bounds come from ᜅ and ᜆ, and ᜉ is cast to short, so
            // WriteValues emits it as a 6-byte integer record. Otherwise ᜇ and ᜈ are used and ᜉ
            // keeps its own boxed type.
            if ((int)range.ᜂ != 0)
            {
                bound = new lu();
                bound.ᜀ = range.ᜅ;
                values.Add(bound);
                bound = new lu();
                bound.ᜀ = range.ᜆ;
                values.Add(bound);
                bound = new lu();
                bound.ᜀ = (short)range.ᜉ;
                values.Add(bound);
                if (items != null)
                {
                    values.AddRange(items);
                }
            }
            else
            {
                bound = new lu();
                bound.ᜀ = range.ᜇ;
                values.Add(bound);
                bound = new lu();
                bound.ᜀ = range.ᜈ;
                values.Add(bound);
                bound = new lu();
                bound.ᜀ = range.ᜉ;
                values.Add(bound);
                values.AddRange(items);
            }
            // Sized with GetValuesSize on the same list, so the buffer matches exactly what
            // WriteValues writes into it.
            data = new byte[GetValuesSize(values)];
            WriteValues(data, values);
            writer.ᜀ(data);
        }

        /// <summary>
        /// Finds the position of this field in the owner's ᜍ collection by reference. A field that
        /// is not found gives 0, the same as the first field.
        /// </summary>
        [SpecialName]
        internal int GetIndex()
        {
            int index = 0;
            foreach (object item in cache.ᜍ)
            {
                PivotCacheField field = (PivotCacheField)item;
                if ((object)field == this)
                {
                    return index;
                }
                index++;
            }
            return 0;
        }

        internal void SetBaseIndex(int value)
        {
            baseIndex = value;
        }

        /// <summary>
        /// Six bytes: type 203,0, length 2, the code byte and a zero.
        /// </summary>
        internal static int WriteError(byte[] data, int offset, byte code)
        {
            data[offset++] = 203;
            data[offset++] = 0;
            data[offset++] = 2;
            data[offset++] = 0;
            data[offset++] = code;
            data[offset++] = 0;
            return 6;
        }

        /// <summary>
        /// Four bytes: type 207,0 and a zero length.
        /// </summary>
        internal static int WriteBlank(byte[] data, int offset)
        {
            data[offset++] = 207;
            data[offset++] = 0;
            data[offset++] = 0;
            data[offset++] = 0;
            return 4;
        }

        /// <summary>
        /// Type 205,0, a 16-bit length patched at the end, the character count, then the text
        /// encoded by sprᰎ.ᜀ. The length field holds 2 + encoded bytes and the return is 6 +
        /// encoded bytes, the string size GetValuesSize adds.
        /// </summary>
        internal static int WriteString(byte[] data, int offset, string value)
        {
            int start = offset;
            data[offset++] = 205;
            data[offset++] = 0;
            // Skips the length field, which can only be filled once the encoded size is known.
            offset += 2;
            Array.Copy(BitConverter.GetBytes((short)value.Length), 0, data, offset, 2);
            offset += 2;
            int written = 0;
            // An empty string writes a length of 3 and reports 7 bytes. The seventh byte is not
            // written and keeps whatever the buffer already holds.
            if (value == "")
            {
                Array.Copy(BitConverter.GetBytes((short)3), 0, data, start + 2, 2);
                return 7;
            }
            written = sprᰎ.ᜀ(data, offset, value);
            Array.Copy(BitConverter.GetBytes((short)(2 + written)), 0, data, start + 2, 2);
            return 4 + written + 2;
        }

        /// <summary>
        /// 12 bytes: type 201,0, length 8, then the double from BitConverter in the machine's byte
        /// order.
        /// </summary>
        internal static int WriteNumber(byte[] data, int offset, double value)
        {
            data[offset++] = 201;
            data[offset++] = 0;
            data[offset++] = 8;
            data[offset++] = 0;
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 8);
            return 12;
        }

        /// <summary>
        /// Six bytes: type 204,0, length 2, then the 16-bit value.
        /// </summary>
        internal static int WriteInteger(byte[] data, int offset, short value)
        {
            data[offset++] = 204;
            data[offset++] = 0;
            data[offset++] = 2;
            data[offset++] = 0;
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 2);
            return 6;
        }

        /// <summary>
        /// Six bytes: type 202,0, length 2, then 1 or 0 and a padding zero.
        /// </summary>
        internal static int WriteBoolean(byte[] data, int offset, bool value)
        {
            data[offset++] = 202;
            data[offset++] = 0;
            data[offset++] = 2;
            data[offset++] = 0;
            data[offset++] = (value ? ((byte)1) : ((byte)0));
            data[offset++] = 0;
            return 6;
        }

        /// <summary>
        /// 12 bytes: type 206,0, length 8, year and month as 16-bit values, then day, hour, minute
        /// and second as single bytes. Fractions of a second are dropped.
        /// </summary>
        internal static int WriteDateTime(byte[] data, int offset, DateTime value)
        {
            data[offset++] = 206;
            data[offset++] = 0;
            data[offset++] = 8;
            data[offset++] = 0;
            Array.Copy(BitConverter.GetBytes((ushort)value.Year), 0, data, offset, 2);
            Array.Copy(BitConverter.GetBytes((ushort)value.Month), 0, data, offset + 2, 2);
            data[offset + 4] = (byte)value.Day;
            data[offset + 5] = (byte)value.Hour;
            data[offset + 6] = (byte)value.Minute;
            data[offset + 7] = (byte)value.Second;
            return 12;
        }

        /// <summary>
        /// Returns three strings: the lowest and highest value as text, and in slot 2 a marker set
        /// when any item is a DateTime, int or double. With no such item all three stay null. items
        /// must be non-null and every entry must be an lu.
        /// </summary>
        internal string[] GetValueBounds()
        {
            string[] bounds = new string[3];
            ArrayList dates = new ArrayList();
            ArrayList numbers = new ArrayList();
            foreach (object entry in items)
            {
                lu item = (lu)entry;
                if (item.ᜀ is DateTime)
                {
                    bounds[2] = RecordTableEnumerator.b("", 11);
                    dates.Add((DateTime)item.ᜀ);
                }
                else if (item.ᜀ is int || item.ᜀ is double)
                {
                    bounds[2] = RecordTableEnumerator.b("", 11);
                    numbers.Add(Convert.ToDouble(item.ᜀ, CultureInfo.InvariantCulture));
                }
            }
            // The date branch sorts the collected DateTime values and formats the first and last
            // with a fixed format string under the invariant culture.
            if (bounds[2] != null && bounds[2].Equals(RecordTableEnumerator.b("", 11)))
            {
                dates.Sort();
                DateTime first = (DateTime)dates[0];
                string firstText = first.ToString(RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture);
                DateTime last = (DateTime)dates[dates.Count - 1];
                string lastText = last.ToString(RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture);
                bounds[0] = firstText;
                bounds[1] = lastText;
            }
            else if (bounds[2] != null && bounds[2].Equals(RecordTableEnumerator.b("", 11)))
            {
                numbers.Sort();
                bounds[0] = numbers[0].ToString();
                bounds[1] = numbers[numbers.Count - 1].ToString();
            }
            return bounds;
        }

        /// <summary>
        /// Builds grouping labels from GetValueBounds. The result is null when no date or number
        /// item exists. When the marker matches, a 14-entry array is returned, whose first and last
        /// entries carry the part of the lower and upper bound before 'T'.
        /// </summary>
        internal object[] GetGroupLabels(SxRng grouping)
        {
            string[] bounds = GetValueBounds();
            if (bounds[2] == null)
            {
                return null;
            }
            if (bounds[2].Equals(RecordTableEnumerator.b("", 15)))
            {
                object[] monthLabels = new object[14];
                monthLabels[0] = RecordTableEnumerator.b("", 15) + bounds[0].Split(new char[] { 'T' })[0];
                monthLabels[1] = RecordTableEnumerator.b("", 15);
                monthLabels[2] = RecordTableEnumerator.b("", 15);
                monthLabels[3] = RecordTableEnumerator.b("", 15);
                monthLabels[4] = RecordTableEnumerator.b("", 15);
                monthLabels[5] = RecordTableEnumerator.b("", 15);
                monthLabels[6] = RecordTableEnumerator.b("", 15);
                monthLabels[7] = RecordTableEnumerator.b("", 15);
                monthLabels[8] = RecordTableEnumerator.b("", 15);
                monthLabels[9] = RecordTableEnumerator.b("", 15);
                monthLabels[10] = RecordTableEnumerator.b("", 15);
                monthLabels[11] = RecordTableEnumerator.b("", 15);
                monthLabels[12] = RecordTableEnumerator.b("", 15);
                monthLabels[13] = RecordTableEnumerator.b("", 15) + bounds[1].Split(new char[] { 'T' })[0];
                return monthLabels;
            }
            if (!bounds[2].Equals(RecordTableEnumerator.b("", 15)))
            {
                return null;
            }
            // Numeric path: both bounds are parsed by bcs.ᝍ. The step is 1 when the lower bound
            // text has no '.', and 0.1 otherwise; a span of 2 or less always uses 0.1. The chosen
            // step is stored in grouping.ᜉ.
            double start = bcs.ᝍ(bounds[0]);
            double end = bcs.ᝍ(bounds[1]);
            double step = 0.1;
            if (bounds[0].IndexOf('.') == -1)
            {
                step = 1.0;
            }
            if (end - start <= 2d)
            {
                step = 0.1;
            }
            grouping.ᜉ = step;
            // One label per step, plus a first and a last edge label. Example: bounds 1 and 10
            // with step 1 give (int)(9 / 1) + 2 = 11 labels.
            int count = (int)((end - start) / step) + 2;
            object[] labels = new object[count];
            labels[0] = RecordTableEnumerator.b("", 15) + start.ToString();
            if (step != 1d)
            {
                for (int i = 1; i < count - 1; i++)
                {
                    end = start + step;
                    labels[i] = start.ToString() + RecordTableEnumerator.b("", 15) + end.ToString();
                    start = end;
                }
            }
            else
            {
                // With step 1, each middle label runs from start to end − 1, joined by a fixed
                // text, except the last middle label, which ends at end. For bounds 1 and 10 this
                // gives 1–1 through 8–8 and then 9–10.
                for (int i = 1; i < count - 1; i++)
                {
                    end = start + step;
                    if (i != count - 2)
                    {
                        labels[i] = start.ToString() + RecordTableEnumerator.b("", 15) + (end - 1d).ToString();
                    }
                    else
                    {
                        labels[i] = start.ToString() + RecordTableEnumerator.b("", 15) + end.ToString();
                    }
                    start = end;
                }
            }
            // The final label uses the last computed end, start plus (count − 2) steps, rather
            // than the parsed upper bound; for bounds 1 and 10 that is 1 + 9 = 10.
            labels[count - 1] = RecordTableEnumerator.b("", 15) + end.ToString();
            return labels;
        }

        /// <summary>
        /// Each array starts with a label for start and ends with one for end, and groupBy decides
        /// the middle entries. A single-value list has its own handling for ᜄ and ᜀ. Other cases
        /// fall through to the general switch, which returns null for any groupBy it does not list.
        /// </summary>
        [SpecialName]
        internal object[] BuildGroupLabels(string start, string end, ArrayList values, double interval, aao groupBy)
        {
            if (values.Count == 1)
            {
                if (groupBy == aao.ᜄ)
                {
                    // 368 slots: slot 0 is the start, slots 1 to 366 hold one label per day, and
                    // slot 367 is the end.
                    object[] days = new object[368];
                    string firstDay = RecordTableEnumerator.b("", 10) + start.Split(new char[] { 'T' })[0];
                    string lastDay = RecordTableEnumerator.b("", 10) + end.Split(new char[] { 'T' })[0];
                    days[0] = firstDay;
                    string[] longMonths = new string[7]
                    {
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10)
                    };
                    // The seven 31-day runs land at slots 1–31, 61–91, 122–152, 183–213, 214–244,
                    // 275–305 and 336–366. The offsets of 29 and 30 leave room for the shorter
                    // runs filled below.
                    int index = 0;
                    for (int month = 0; month < longMonths.Length; month++)
                    {
                        if (month == 1)
                        {
                            index += 29;
                        }
                        else if (month != 0 && month != 4)
                        {
                            index += 30;
                        }
                        for (int day = 1; day <= 31; day++)
                        {
                            index++;
                            days[index] = string.Concat(day, RecordTableEnumerator.b("", 10), longMonths[month]);
                        }
                    }
                    string[] shortMonths = new string[4]
                    {
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10),
                        RecordTableEnumerator.b("", 10)
                    };
                    // The four 30-day runs begin after slots 91, 152, 244 and 305, filling 92–121,
                    // 153–182, 245–274 and 306–335.
                    index = 60;
                    for (int month = 0; month < shortMonths.Length; month++)
                    {
                        index += month == 2 ? 62 : 31;
                        for (int day = 1; day <= 30; day++)
                        {
                            index++;
                            days[index] = string.Concat(day, RecordTableEnumerator.b("", 10), shortMonths[month]);
                        }
                    }
                    // A 29-day run fills 32–60, so every slot from 1 to 366 is set exactly once.
                    index = 31;
                    for (int day = 1; day <= 29; day++)
                    {
                        index++;
                        days[index] = string.Concat(day, RecordTableEnumerator.b("", 10));
                    }
                    days[367] = lastDay;
                    return days;
                }
                if (groupBy == aao.ᜀ)
                {
                    double from = bcs.ᝍ(start);
                    double to = bcs.ᝍ(end);
                    double step = interval;
                    int count;
                    // Counts whole steps plus two edge labels, plus one more when the span is not
                    // a whole multiple of the step. The remainder is truncated to int, so a
                    // remainder below 1 counts as none. Example: 0 to 10 with step 3 leaves
                    // remainder 1, giving 3 + 1 + 2 = 6 labels.
                    if ((int)((to - from) % step) == 0)
                    {
                        count = (int)((to - from) / step) + 2;
                    }
                    else
                    {
                        count = (int)((to - from) / step) + 1 + 2;
                    }
                    object[] labels = new object[count];
                    labels[0] = RecordTableEnumerator.b("", 10) + from.ToString();
                    // Each middle label runs from the current value to the next step minus 1. For
                    // the example this gives 0–2, 3–5, 6–8 and 9–11, and the last label carries
                    // 12.
                    for (int i = 1; i < count - 1; i++)
                    {
                        to = from + step;
                        labels[i] = from.ToString() + RecordTableEnumerator.b("", 10) + (to - 1d).ToString();
                        from = to;
                    }
                    labels[count - 1] = RecordTableEnumerator.b("", 10) + to.ToString();
                    return labels;
                }
            }
            // Edge labels for the general switch: a fixed text plus the date part before 'T'.
            string startLabel = RecordTableEnumerator.b("", 10) + start.Split(new char[] { 'T' })[0];
            string endLabel = RecordTableEnumerator.b("", 10) + end.Split(new char[] { 'T' })[0];
            switch (groupBy)
            {
                case aao.ᜁ:
                case aao.ᜂ:
                    {
                        // 62 entries: the start label, 60 entries for 0 to 59, each a fixed text
                        // followed by the number, then the end label.
                        object[] labels = new object[62];
                        labels[0] = startLabel;
                        for (int i = 0; i < 60; i++)
                        {
                            if (i >= 10)
                            {
                                labels[i + 1] = RecordTableEnumerator.b("", 10) + i;
                            }
                            else
                            {
                                labels[i + 1] = RecordTableEnumerator.b("", 10) + i;
                            }
                        }
                        labels[61] = endLabel;
                        return labels;
                    }
                case aao.ᜃ:
                    {
                        // 26 entries: the start label, a fixed label, eleven labels for 1 to 11,
                        // another fixed label at slot 13, eleven more at slots 14 to 24, then the
                        // end label.
                        object[] labels = new object[26];
                        labels[0] = startLabel;
                        labels[1] = RecordTableEnumerator.b("", 10);
                        for (int hour = 1; hour < 12; hour++)
                        {
                            labels[hour + 1] = string.Concat(hour, RecordTableEnumerator.b("", 10));
                        }
                        labels[13] = RecordTableEnumerator.b("", 10);
                        for (int hour = 1; hour < 12; hour++)
                        {
                            labels[hour + 13] = string.Concat(hour, RecordTableEnumerator.b("", 10));
                        }
                        labels[25] = endLabel;
                        return labels;
                    }
                // Uses the same 368-slot day layout as the single-value case, but with the general
                // edge labels.
                case aao.ᜄ:
                    {
                        object[] days = new object[368];
                        days[0] = startLabel;
                        string[] longMonths = new string[7]
                        {
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10)
                        };
                        int index = 0;
                        for (int month = 0; month < longMonths.Length; month++)
                        {
                            if (month == 1)
                            {
                                index += 29;
                            }
                            else if (month != 0 && month != 4)
                            {
                                index += 30;
                            }
                            for (int day = 1; day <= 31; day++)
                            {
                                index++;
                                days[index] = string.Concat(day, RecordTableEnumerator.b("", 10), longMonths[month]);
                            }
                        }
                        string[] shortMonths = new string[4]
                        {
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10),
                            RecordTableEnumerator.b("", 10)
                        };
                        index = 60;
                        for (int month = 0; month < shortMonths.Length; month++)
                        {
                            index += month == 2 ? 62 : 31;
                            for (int day = 1; day <= 30; day++)
                            {
                                index++;
                                days[index] = string.Concat(day, RecordTableEnumerator.b("", 10), shortMonths[month]);
                            }
                        }
                        index = 31;
                        for (int day = 1; day <= 29; day++)
                        {
                            index++;
                            days[index] = string.Concat(day, RecordTableEnumerator.b("", 10));
                        }
                        days[367] = endLabel;
                        return days;
                    }
                case aao.ᜅ:
                    {
                        // 14 entries: the two edge labels around twelve fixed texts.
                        object[] labels = new object[14];
                        labels[0] = startLabel;
                        labels[1] = RecordTableEnumerator.b("", 10);
                        labels[2] = RecordTableEnumerator.b("", 10);
                        labels[3] = RecordTableEnumerator.b("", 10);
                        labels[4] = RecordTableEnumerator.b("", 10);
                        labels[5] = RecordTableEnumerator.b("", 10);
                        labels[6] = RecordTableEnumerator.b("", 10);
                        labels[7] = RecordTableEnumerator.b("", 10);
                        labels[8] = RecordTableEnumerator.b("", 10);
                        labels[9] = RecordTableEnumerator.b("", 10);
                        labels[10] = RecordTableEnumerator.b("", 10);
                        labels[11] = RecordTableEnumerator.b("", 10);
                        labels[12] = RecordTableEnumerator.b("", 10);
                        labels[13] = endLabel;
                        return labels;
                    }
                case aao.ᜆ:
                    {
                        // 6 entries: the two edge labels around four fixed texts.
                        object[] labels = new object[6];
                        labels[0] = startLabel;
                        labels[1] = RecordTableEnumerator.b("", 10);
                        labels[2] = RecordTableEnumerator.b("", 10);
                        labels[3] = RecordTableEnumerator.b("", 10);
                        labels[4] = RecordTableEnumerator.b("", 10);
                        labels[5] = endLabel;
                        return labels;
                    }
                case aao.ᜇ:
                    {
                        string firstLabel = RecordTableEnumerator.b("", 10) + start.Split(new char[] { 'T' })[0];
                        string lastLabel = RecordTableEnumerator.b("", 10) + end.Split(new char[] { 'T' })[0];
                        int firstYear;
                        int lastYear;
                        // Years come from the date part, parsed by DateTime.Parse under the
                        // current culture. A parse failure is rethrown as ArgumentException.
                        try
                        {
                            firstYear = DateTime.Parse(start.Split(new char[] { 'T' })[0]).Year;
                            lastYear = DateTime.Parse(end.Split(new char[] { 'T' })[0]).Year;
                        }
                        catch (Exception)
                        {
                            throw new ArgumentException(RecordTableEnumerator.b("", 10));
                        }
                        // One label per year in the inclusive span, plus two edge labels. A span
                        // of three years gives 5 entries, the middle three being the year numbers
                        // as text.
                        int count = lastYear - firstYear + 1 + 2;
                        object[] years = new object[count];
                        years[0] = firstLabel;
                        for (int i = 1; i < count - 1; i++)
                        {
                            years[i] = firstYear.ToString();
                            firstYear++;
                        }
                        years[count - 1] = lastLabel;
                        return years;
                    }
                default:
                    return null;
            }
        }
    }
}
