/*
 * Holds one record unpacked from a flat int array. The first four entries become the id, kind,
 * index and a 16-bit option word, and the rest is copied into Payload. The option word packs a
 * level in bits 1 to 8 and single flags at 512, 1024, 2048 and 4096, which the accessors read and
 * the setters change in place. IsVisibleType combines three of those flags with a range test on
 * Kind, so SetLocked and SetExtendedFormat change its answer.
 */
using System;

internal partial class SpreadsheetRecord
{
    internal ushort Options;
    internal int RecordId;
    internal RecordType Kind;
    internal System.Collections.ArrayList Continuations;
    internal int Index;
    internal int[] Payload;

    /// <summary>
    /// data must hold at least four entries, or data.Length - 4 is negative and the allocation
    /// throws. The fourth entry is truncated to 16 bits. Example: {7, 2, 3, 518, 10, 20} gives
    /// RecordId 7, Index 3, Options 518 and Payload {10, 20}.
    /// </summary>
    internal SpreadsheetRecord(int[] data)
    {
        RecordId = data[0];
        Kind = (RecordType)data[1];
        Index = data[2];
        Options = (ushort)data[3];
        Payload = new int[data.Length - 4];
        Array.Copy(data, 4, Payload, 0, Payload.Length);
    }

    /// <summary>
    /// Only this constructor assigns Continuations from codeTokenList; the other two leave it null.
    /// </summary>
    internal SpreadsheetRecord(int[] data, System.Collections.ArrayList codeTokenList, bool includeUnknown)
    {
        RecordId = data[0];
        Kind = (RecordType)data[1];
        Index = data[2];
        Options = (ushort)data[3];
        Payload = new int[data.Length - 4];
        Array.Copy(data, 4, Payload, 0, Payload.Length);
        Continuations = codeTokenList;
    }

    internal SpreadsheetRecord(int[] data, System.Collections.ArrayList codeTokenList)
    {
        RecordId = data[0];
        Kind = (RecordType)data[1];
        Index = data[2];
        Options = (ushort)data[3];
        Payload = new int[data.Length - 4];
        Array.Copy(data, 4, Payload, 0, Payload.Length);
    }

    /// <summary>
    /// Mask 510 keeps bits 1 to 8, so the result lies in 0 to 255. Example: Options 518 keeps 6,
    /// and the shift gives 3. GetOutlineLevel computes the same value.
    /// </summary>
    internal int GetLevel()
    {
        return (Options & 510) >> 1;
    }

    /// <summary>
    /// Each case passes its own encoded constant through __6941.__ and RecordTableEnumerator.b with
    /// format 3, and any Kind not listed reaches the final call.
    /// </summary>
    internal string GetTypeName()
    {
        int format = 3;
        switch (Kind)
        {
        case RecordType.Cell:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170719 ^ 17170753), format);
        case RecordType.Row:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170715 ^ 17170753), format);
        case RecordType.Column:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170723 ^ 17170753), format);
        case RecordType.Range:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170709 ^ 17170753), format);
        case RecordType.Sheet:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170713 ^ 17170753), format);
        case RecordType.Name:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170701 ^ 17170753), format);
        case RecordType.Style:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170707 ^ 17170753), format);
        case RecordType.Format:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170725 ^ 17170753), format);
        case RecordType.Chart:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170711 ^ 17170753), format);
        case RecordType.Shape:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170717 ^ 17170753), format);
        case RecordType.Comment:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170703 ^ 17170753), format);
        case RecordType.Hyperlink:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170727 ^ 17170753), format);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(__6941.__(17170721 ^ 17170753), format);
    }

    /// <summary>
    /// Kind is compared by its underlying enum value, so any value between Cell and Picture passes,
    /// including members not named in GetTypeName.
    /// </summary>
    internal bool IsVisibleType()
    {
        if ((Options & 512) == 0)
        {
            return false;
        }
        if (Kind < RecordType.Cell)
        {
            return false;
        }
        if (Kind > RecordType.Picture)
        {
            return false;
        }
        if (HasAutoFilter())
        {
            return false;
        }
        if (HasExtendedFormat())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same 512 bit that IsVisibleType requires, so SetLocked(false) makes IsVisibleType
    /// return false. 65023 is 0xFDFF and clears only that bit.
    /// </summary>
    internal void SetLocked(bool value)
    {
        if (value)
        {
            Options |= 512;
        }
        else
        {
            Options &= 65023;
        }
    }

    internal bool HasExtendedFormat()
    {
        return (Options & 2048) != 0;
    }

    /// <summary>
    /// 63487 is 0xF7FF and clears only bit 2048, leaving the level and the other flags intact.
    /// </summary>
    internal void SetExtendedFormat(bool value)
    {
        if (value)
        {
            Options |= 2048;
        }
        else
        {
            Options &= 63487;
        }
    }

    internal bool HasHighlight()
    {
        return (Options & 4096) != 0;
    }

    internal int GetOutlineLevel()
    {
        return (Options & 510) >> 1;
    }

    internal bool HasAutoFilter()
    {
        return (Options & 1024) != 0;
    }
}
