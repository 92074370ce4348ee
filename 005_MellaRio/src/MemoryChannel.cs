/*
 * Holds one memory channel's frequency, a list index into workbook.lfl()'s style records and a
 * packed flag byte: the low four bits are the mode, 0x10 locked, 0x20 skip and 0x40 tone.
 * Frequency moves between the stored double, an integer step (ComputeDisplayValue and
 * SetFrequencyFromStep) and a raw two-byte value (LoadFromBytes). List index -1 and 15 both mean
 * the default record. CopyFrom, SaveTo and WriteTo re-resolve the index when records cross books
 * or are rewritten.
 */
using System;
using System.Collections;

class MemoryChannel
{
    private Workbook4 workbook;
    private short channelIndex;
    internal double frequency;
    private byte flags;
    private int listIndex = -1;

    internal MemoryChannel(int index, Workbook4 owner, double value)
    {
        channelIndex = (short)index;
        workbook = owner;
        frequency = value;
    }

    internal MemoryChannel(int index, Workbook4 owner, double value, MemoryChannel source)
    {
        channelIndex = (short)index;
        workbook = owner;
        frequency = value;
        // The source is copied only when its index is at or below the new one; channelIndex is
        // never taken from it.
        if (source != null)
        {
            if (source.ChannelIndex() <= index)
            {
                CopyFrom(source);
            }
        }
    }

    public int ChannelIndex()
    {
        return channelIndex;
    }

    internal void SetChannelIndex(int index)
    {
        channelIndex = (short)index;
    }

    public double Frequency()
    {
        return frequency;
    }

    public void Frequency(double value)
    {
        // Zero or negative values leave frequency untouched and only mark the channel skipped; in
        // every case the tone bit is cleared.
        if (value < double.Epsilon)
        {
            SetSkipFlag(true);
        }
        else
        {
            frequency = value;
            SetSkipFlag(false);
        }
        HasTone(false);
    }

    internal int ComputeDisplayValue()
    {
        double value = frequency;
        // Worked example with stq() = 8: 0.5 gives (int)(0.5 * 13 + 0.5) = 7, while 2.0 gives
        // (int)(16.5) + 5 = 21.
        return (value <= 1.0) ? ((int)(value * (workbook.lfl().stq() + 5) + 0.5)) : ((int)(value * workbook.lfl().stq() + 0.5) + 5);
    }

    internal void SetFrequencyFromStep(int step)
    {
        int unit = workbook.lfl().stq();
        workbook.lfl().stp();
        int padding = workbook.lfl().sts();
        int value = step;
        // With stq() = 8 and sts() = 5, step 21 gives (int)(16 * 100 / 8 + 0.5) / 100 = 2.0,
        // rounded to hundredths, and step 7 gives 7 / 13, about 0.54.
        if (value >= unit + padding)
        {
            frequency = (int)((value - 5) * 100.0 / unit + 0.5) / 100.0;
        }
        else
        {
            frequency = 1.0 * value / (unit + padding);
        }
        HasTone(false);
    }

    internal byte Mode()
    {
        return (byte)(flags & 0xF);
    }

    internal void Mode(byte value)
    {
        // Clearing the low nibble first lets a new mode replace the old one; value must fit in
        // four bits, or it sets flag bits as well.
        flags &= 240;
        flags |= value;
    }

    public byte ModeCode()
    {
        return Mode();
    }

    internal int ListIndex()
    {
        return listIndex;
    }

    internal void ListIndex(int value)
    {
        listIndex = value;
    }

    public bool IsSkipped()
    {
        return GetSkipFlag();
    }

    public void LoadFrequencyFromRadio(bool value)
    {
        SetSkipFlag(value);
        HasTone(false);
        // Un-skipping a channel that has no frequency gives it the default from apvt().
        if (!value && frequency == 0.0)
        {
            frequency = workbook.lfo().afqd().apvt();
        }
    }

    internal bool GetSkipFlag()
    {
        return (flags & 0x20) != 0;
    }

    internal void SetSkipFlag(bool value)
    {
        if (value)
        {
            flags |= 32;
        }
        else
        {
            flags &= 223;
        }
    }

    internal void CopyFrom(MemoryChannel source)
    {
        frequency = source.frequency;
        listIndex = source.listIndex;
        flags = source.flags;
        // Across books, the index is re-resolved by passing the source's record to this book's
        // srg.
        if (source.workbook.lfl() != workbook.lfl())
        {
            listIndex = workbook.lfl().srg(source.GetRecord());
        }
    }

    internal void SaveTo(MemoryChannel source, CellRange3 context)
    {
        channelIndex = source.channelIndex;
        frequency = source.frequency;
        // A null context takes this branch, and the remapping further down is then done without
        // the cache.
        if (context == null || !context.abdq)
        {
            // Going through the step form applies this book's stq() and sts() to the frequency.
            // The tone bit this clears is restored when flags are copied just after.
            SetFrequencyFromStep(source.ComputeDisplayValue());
        }
        listIndex = source.listIndex;
        flags = source.flags;
        if (source.channelIndex == -1)
        {
            channelIndex = -1;
            return;
        }
        workbook.lfm().aemx();
        if ((context != null && context.abdm) || workbook.lfl() == source.workbook.lfl())
        {
            listIndex = source.listIndex;
            return;
        }
        // abdn caches source index to this book's index; the Hashtable indexer yields null for a
        // missing key, so only indexes already resolved are taken from it.
        if (context != null && context.abdn[source.listIndex] != null)
        {
            listIndex = (int)context.abdn[source.listIndex];
            return;
        }
        int sourceIndex = source.listIndex;
        CellStyle3 record = source.GetRecord();
        if (record != null)
        {
            listIndex = workbook.lfl().srg(record);
        }
        else
        {
            listIndex = -1;
        }
        if (context != null)
        {
            // Keyed by the original source index; the key cannot already be present, since a cache
            // hit returns above.
            context.abdn.Add(sourceIndex, listIndex);
        }
    }

    internal bool Differs(MemoryChannel other)
    {
        // Returns true only when list index, flags and frequency all agree, frequency within
        // double.Epsilon.
        if (listIndex != other.listIndex)
        {
            return false;
        }
        if (flags != other.flags)
        {
            return false;
        }
        return Math.Abs(frequency - other.frequency) <= double.Epsilon;
    }

    internal bool IsAssigned()
    {
        // 15 is treated like -1, since both resolve to the default record in GetRecord, so neither
        // counts as assigned.
        if (listIndex != -1)
        {
            return listIndex != 15;
        }
        return false;
    }

    internal bool IsEquivalentTo(MemoryChannel other)
    {
        if (other == null)
        {
            return listIndex == -1 || listIndex == 15;
        }
        return GetRecord().Equals(other.GetRecord());
    }

    internal void LoadFromBytes(byte[] data)
    {
        ushort raw = BitConverter.ToUInt16(data, 4);
        // Bytes 4 and 5 in machine byte order. With stp() = 16, raw 128 gives floor(112 / 2.56 +
        // 0.5) / 100 = 0.44, below 1.0, so it is recomputed as (int)(12800 / 272.0 + 0.5) / 100 =
        // 0.47.
        frequency = Math.Floor((raw - workbook.lfl().stp()) / 2.56 + 0.5) / 100.0;
        if (frequency < 1.0)
        {
            frequency = (int)(raw * 100.0 / (256 + workbook.lfl().stp()) + 0.5) / 100.0;
        }
        listIndex = BitConverter.ToUInt16(data, 6);
        if (listIndex == 65535)
        {
            listIndex = -1;
        }
        Mode((byte)(data[9] & 7));
        // Bits are only set here, so flag bits already set before the call stay set; data needs at
        // least ten bytes.
        if ((data[8] & 1) != 0)
        {
            SetSkipFlag(true);
        }
        if ((data[8] & 4) != 0)
        {
            HasTone(true);
        }
        if ((data[9] & 16) != 0)
        {
            IsLocked(true);
        }
    }

    public void WriteTo(CellStyle3 style, CellOptions options)
    {
        Worksheet2 sheet = workbook.lfo();
        ChannelBank bank = workbook.lfo().afoq();
        bank.vgz();
        // The given style is registered directly, and each group's record for this channel,
        // created where ajaf() allows, is pointed at that index.
        if (options.afbw())
        {
            SetRecord(style);
            for (int i = 0; i < sheet.afoq().Count; i++)
            {
                ChannelGroup group = sheet.afoq().vgu(i);
                CellRecord3 record = group.aizt(channelIndex);
                if (record != null)
                {
                    record.tpk(listIndex);
                }
                else if (group.ajaf())
                {
                    record = group.aizs(channelIndex);
                    record.tpk(listIndex);
                }
            }
            return;
        }
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i < sheet.afoq().Count; i++)
        {
            ChannelGroup group = sheet.afoq().vgu(i);
            CellRecord3 record = group.aizt(channelIndex);
            if (record == null && group.ajaf())
            {
                record = group.aizs(channelIndex);
            }
            if (record == null)
            {
                continue;
            }
            // Records sharing a tqt() key share one new record: the first merges style into a
            // fresh record via azzl and stores its tqu() index, later ones take that index.
            int key = record.tqt();
            if (hashtable[key] == null)
            {
                CellStyle3 created = record.CreateRecord();
                AddressValidator.azzl(style, created, options);
                record.AttachRecord(created);
                hashtable.Add(key, record.tqu());
            }
            else
            {
                record.tpk((int)hashtable[key]);
            }
        }
        CellStyle3 own = CreateRecord();
        AddressValidator.azzl(style, own, options);
        SetRecord(own);
    }

    public CellStyle3 CreateRecord()
    {
        CellStyle3 record = new CellStyle3(workbook.lfl());
        if (listIndex == -1 || listIndex == 15)
        {
            record.anvo(workbook.lfl(), 15);
        }
        else
        {
            record.anvo(workbook.lfl(), listIndex);
        }
        return record;
    }

    internal void SetRecord(CellStyle3 record)
    {
        listIndex = workbook.lfl().srg(record);
    }

    internal CellStyle3 GetRecord()
    {
        if (listIndex == -1 || listIndex == 15)
        {
            return workbook.lfl().sti();
        }
        return workbook.lfl().stg().aacp(listIndex);
    }

    internal bool IsLocked()
    {
        return (flags & 0x10) != 0;
    }

    internal void IsLocked(bool value)
    {
        if (value)
        {
            flags |= 16;
            return;
        }
        flags &= 239;
    }

    internal bool HasTone()
    {
        return (flags & 0x40) != 0;
    }

    internal void HasTone(bool value)
    {
        if (value)
        {
            flags |= 64;
        }
        else
        {
            flags &= 191;
        }
    }

    internal bool HasPendingChange()
    {
        if (IsAssigned() || IsSkipped() || ModeCode() != 0)
        {
            return true;
        }
        // With no assignment, skip or mode, the channel still counts as changed when its frequency
        // differs from the default.
        return frequency != workbook.lfo().afqd().apvt();
    }
}
