internal class RecordWalker
{
    private PacketBuffer buffer;

    private RecordWalker() { }
    internal RecordWalker(PacketBuffer source)
    {
        buffer = source;
    }

    internal void WalkBody()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadUInt32() + 4L;
        while (reader.GetReadPosition() < end)
        {
            switch (reader.ReadByte())
            {
                case 1:
                    WalkSection();
                    break;
                case 0:
                    WalkTail();
                    break;
                default:
                    reader.SkipPrefixedBlock();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkSection()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadUInt32() + 4L;
        reader.SkipRead(1L);
        while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
            reader.ReadByte();
        reader.SeekRead(end);
    }

    internal void WalkTail()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag == 0)
                buffer.ReadSizedString();
        }
        while (buffer.GetReadPosition() < end)
        {
            buffer.ReadByte();
            WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkTable()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadInt32() + 4L;
        while (reader.GetReadPosition() < end)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    WalkStrings();
                    break;
                case 1:
                    WalkDispatch();
                    break;
                case 2:
                    WalkList();
                    break;
                case 3:
                    WalkGroup();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkGroup()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    WalkRun();
                    break;
                case 1:
                    WalkRun();
                    break;
                case 2:
                    WalkRun();
                    break;
                case 3:
                    WalkRun();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkRun()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadInt32();
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkList()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        while (buffer.GetReadPosition() < end)
        {
            buffer.ReadByte();
            WalkEntry();
        }
        buffer.SeekRead(end);
    }

    internal void WalkEntry()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadByte();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadBool();
                    break;
                case 3:
                    buffer.ReadByte();
                    break;
                case 4:
                    buffer.ReadBool();
                    break;
                case 5:
                    buffer.ReadInt32();
                    break;
                case 6:
                    buffer.ReadBool();
                    break;
                case 7:
                    buffer.ReadInt32();
                    break;
                case 8:
                    buffer.ReadInt32();
                    break;
                case 9:
                    buffer.ReadInt32();
                    break;
                case 10:
                    buffer.ReadBool();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    WalkSequence();
                    break;
                case 1:
                    WalkSequence();
                    break;
                case 2:
                    WalkSequence();
                    break;
                case 3:
                    WalkOptionals();
                    break;
                case 4:
                    WalkCounted();
                    break;
                case 5:
                    WalkPair();
                    break;
                case 6:
                    WalkChoice();
                    break;
                case 7:
                    buffer.SkipRead(4L);
                    long count = buffer.ReadUInt32();
                    if (count != 0L)
                    {
                        for (int index = 0; index < count; ++index)
                        {
                            buffer.SkipRead(6L);
                            byte item;
                            while ((item = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                            {
                                switch (item)
                                {
                                    case 0:
                                        buffer.ReadByte();
                                        break;
                                    case 1:
                                        buffer.ReadInt32();
                                        break;
                                }
                            }
                        }
                    }
                    break;
                case 8:
                    WalkOperands();
                    break;
                default:
                    buffer.SkipPrefixedBlock();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkOperands()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadSizedString();
                    break;
                case 1:
                    buffer.ReadBool();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
                case 3:
                    buffer.ReadSizedString();
                    break;
                case 4:
                    buffer.ReadByte();
                    break;
                case 5:
                    buffer.ReadBool();
                    break;
                case 6:
                    buffer.ReadBool();
                    break;
                case 7:
                    buffer.ReadBool();
                    break;
                case 8:
                    buffer.ReadInt32();
                    break;
                case 9:
                    buffer.ReadBool();
                    break;
                case 10:
                    buffer.ReadSizedString();
                    break;
                case 11:
                    buffer.ReadBool();
                    break;
                case 12:
                    buffer.ReadBool();
                    break;
                case 13:
                    buffer.ReadBool();
                    break;
                case 14:
                    buffer.ReadInt32();
                    break;
                case 15:
                    buffer.ReadInt32();
                    break;
                case 16:
                    buffer.ReadByte();
                    break;
                case 17:
                    buffer.ReadInt32();
                    break;
                case 18:
                    buffer.ReadByte();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    WalkHeader();
                    break;
                case 1:
                    WalkStringTable();
                    break;
                case 2:
                    WalkSpan();
                    break;
                case 3:
                    WalkTerms();
                    break;
                case 4:
                    WalkTerms();
                    break;
                case 5:
                    WalkTerms();
                    break;
                case 6:
                    WalkTerms();
                    break;
                case 7:
                    WalkFlagged();
                    break;
                case 8:
                    WalkFlagged();
                    break;
                case 9:
                    SkipBlock();
                    break;
                case 10:
                    SkipPaddedCalls();
                    break;
                case 11:
                    SkipPaddedCalls();
                    break;
                case 12:
                    SkipPadded();
                    break;
                default:
                    buffer.SkipPrefixedBlock();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void SkipPadded()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        do
        {
        }
        while (OfficeValueConverters.SecondaryByteLimit != buffer.ReadByte());
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void SkipPaddedCalls()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        do
        {
        }
        while (OfficeValueConverters.SecondaryByteLimit != buffer.ReadByte());
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkLengthPrefixed();
        }
        buffer.SeekRead(end);
    }

    internal void SkipBlock()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        buffer.SeekRead(end);
    }

    internal void WalkFlagged()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadSizedString();
                    break;
                case 1:
                    buffer.ReadSizedString();
                    break;
                case 2:
                    buffer.ReadSizedString();
                    break;
                case 3:
                    buffer.ReadSizedString();
                    break;
                case 4:
                    buffer.ReadSizedString();
                    break;
                case 5:
                    buffer.ReadBool();
                    break;
                case 6:
                    buffer.ReadBool();
                    break;
                case 7:
                    buffer.ReadBool();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
            {
                long entryEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                buffer.SkipRead(1L);
                byte field;
                while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (field)
                    {
                        case 0:
                            buffer.ReadSizedString();
                            break;
                        case 1:
                            buffer.ReadSizedString();
                            break;
                    }
                }
                buffer.SeekRead(entryEnd);
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkChoice()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        if (buffer.GetReadPosition() == end)
            return;
        switch (buffer.ReadByte())
        {
            case 1:
                buffer.SkipRead(6L);
                buffer.ReadSizedString();
                buffer.SkipRead(1L);
                break;
            case 2:
                buffer.SkipRead(5L);
                byte tag;
                while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (tag)
                    {
                        case 0:
                            buffer.ReadByte();
                            break;
                        case 1:
                            buffer.ReadInt32();
                            break;
                    }
                }
                break;
            case 3:
                buffer.SkipRead(5L);
                WalkPairs();
                break;
        }
        buffer.SeekRead(end);
    }

    internal void WalkPairs()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag == 0)
                buffer.SkipRead(1L);
        }
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                case 1:
                    buffer.SkipRead(4L);
                    break;
                case 2:
                    WalkIndexed();
                    break;
                case 3:
                    buffer.SkipRead(6L);
                    buffer.ReadSizedString();
                    buffer.SkipRead(1L);
                    break;
                case 10:
                case 11:
                    buffer.ReadSizedString();
                    break;
                default:
                    buffer.SkipPrefixedBlock();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkIndexed()
    {
        buffer.SkipRead(4L);
        long count = buffer.ReadUInt32();
        for (int index = 0; index < count; ++index)
        {
            buffer.SkipRead(1L);
            WalkValue();
        }
    }

    internal void WalkValue()
    {
        long start = buffer.GetReadPosition();
        long size = buffer.ReadUInt32();
        if (size == 0L)
            return;
        byte kind = buffer.ReadByte();
        buffer.SeekRead(start);
        switch ((EffectType2)kind)
        {
            case EffectType2.const_1:
                WalkBytes();
                break;
            case EffectType2.const_2:
                WalkBytesD();
                break;
            case EffectType2.const_3:
                {
                    buffer.SkipRead(4L);
                    buffer.ReadByte();
                    long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                    long count = buffer.ReadUInt32();
                    for (int index = 0; index < count; ++index)
                    {
                        buffer.SkipRead(1L);
                        if (index == 0)
                            WalkSubtree();
                        else if (index == 1)
                            WalkSubtree();
                        else
                            WalkSubtree();
                    }
                    buffer.SeekRead(end);
                    break;
                }
            case EffectType2.const_4:
                WalkFlags();
                break;
            case EffectType2.const_5:
                {
                    buffer.SkipRead(4L);
                    buffer.ReadByte();
                    long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                    buffer.SkipRead(1L);
                    byte tag;
                    while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        switch (tag)
                        {
                            case 0:
                                buffer.ReadUInt32();
                                break;
                            case 1:
                                buffer.ReadBool();
                                break;
                        }
                    }
                    buffer.SeekRead(end);
                    break;
                }
            case EffectType2.const_6:
                WalkBytesB();
                break;
            case EffectType2.const_7:
                WalkBytesC();
                break;
            case EffectType2.const_8:
                WalkInfo();
                break;
            case EffectType2.const_9:
                WalkItems();
                break;
            case EffectType2.const_10:
                WalkWide();
                break;
            case EffectType2.const_11:
                WalkFixedA();
                break;
            case EffectType2.const_12:
                WalkFixedB();
                break;
            case EffectType2.const_13:
                WalkMarked();
                break;
            case EffectType2.const_14:
                WalkMarkedB();
                break;
            case EffectType2.const_15:
                {
                    buffer.SkipRead(4L);
                    buffer.ReadByte();
                    long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                    buffer.SkipRead(1L);
                    byte tag;
                    while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        switch (tag)
                        {
                            case 0:
                                buffer.ReadInt32();
                                break;
                            case 1:
                                buffer.ReadInt32();
                                break;
                        }
                    }
                    buffer.SeekRead(end);
                    break;
                }
            case EffectType2.const_16:
                WalkSlots();
                break;
            case EffectType2.const_17:
                WalkFixedC();
                break;
            case EffectType2.const_19:
                WalkFixedD();
                break;
            case EffectType2.const_20:
                WalkFixedE();
                break;
            case EffectType2.const_21:
                {
                    buffer.SkipRead(4L);
                    buffer.ReadByte();
                    long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                    buffer.SkipRead(1L);
                    byte tag;
                    while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        if (tag != 0)
                            break;
                        buffer.ReadInt32();
                    }
                    buffer.SeekRead(end);
                    break;
                }
            case EffectType2.const_22:
                WalkFixedF();
                break;
            case EffectType2.const_23:
                {
                    buffer.SkipRead(4L);
                    buffer.ReadByte();
                    long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                    buffer.SkipRead(1L);
                    byte tag;
                    while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        if (tag != 0)
                            break;
                        buffer.ReadInt32();
                    }
                    buffer.SeekRead(end);
                    break;
                }
            case EffectType2.const_25:
                WalkStringTable();
                break;
            case EffectType2.const_26:
                WalkStringData();
                break;
            case EffectType2.const_28:
                WalkNameTable();
                break;
            case EffectType2.const_29:
                WalkAliasHead();
                break;
            case EffectType2.const_30:
                WalkAliasTail();
                break;
            default:
                buffer.SkipPrefixedBlock();
                break;
        }
    }

    internal void WalkStringTable()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        do
        {
        }
        while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkStringData()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        do
        {
        }
        while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkNameTable()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        do
        {
        }
        while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkAliasHead()
    {
        WalkAliasBody();
    }

    internal void WalkAliasTail()
    {
        WalkAliasBody();
    }

    internal void WalkAliasBody()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadNextByte();
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkReferences();
        }
        buffer.SeekRead(end);
    }

    internal void WalkFixedA()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SeekRead(end);
    }

    internal void WalkFixedB()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SeekRead(end);
    }

    internal void WalkMarked()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkMarkedB()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkSlots()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkFixedC()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SeekRead(end);
    }

    internal void WalkFixedD()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadInt32();
        }
        buffer.SeekRead(end);
    }

    internal void WalkFixedE()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadInt32();
        }
        buffer.SeekRead(end);
    }

    internal void WalkFixedF()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadInt32();
        }
        buffer.SeekRead(end);
    }

    internal void WalkFlags()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    buffer.ReadInt32();
                    break;
                case 4:
                case 5:
                    buffer.ReadUInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkPair()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        if (buffer.GetReadPosition() == end)
            return;
        if (2 == buffer.ReadByte())
            WalkTerms();
        buffer.SeekRead(end);
    }

    internal void WalkTerms()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        PacketBuffer reader = buffer;
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadSizedString();
                    break;
                case 1:
                    reader.ReadSizedString();
                    break;
                case 2:
                    reader.ReadSizedString();
                    break;
                case 3:
                    reader.ReadSizedString();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkCounted()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        if (buffer.GetReadPosition() == end)
            return;
        byte kind = buffer.ReadByte();
        if (3 == kind)
        {
            buffer.SkipRead(6L);
            buffer.ReadInt32();
        }
        else if (1 != kind)
        {
            buffer.SkipRead(6L);
            buffer.ReadInt32();
        }
        buffer.SeekRead(end);
    }

    internal void WalkOptionals()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        if (buffer.GetReadPosition() == end)
            return;
        if (1 != buffer.ReadByte() && buffer.ReadInt32() > 0L)
        {
            buffer.SkipRead(1L);
            WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkSequence()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        PacketBuffer reader = buffer;
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadInt32();
                    break;
                case 1:
                    reader.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkDispatch()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        PacketBuffer reader = buffer;
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadInt32();
                    break;
                case 1:
                    reader.ReadByte();
                    break;
                case 2:
                    reader.ReadBool();
                    break;
                case 3:
                    reader.ReadInt32();
                    break;
                case 4:
                    reader.ReadBool();
                    break;
                case 5:
                    reader.ReadBool();
                    break;
                case 6:
                    reader.ReadBool();
                    break;
                case 7:
                    reader.ReadByte();
                    break;
                case 8:
                    reader.ReadInt32();
                    break;
                case 9:
                    reader.ReadInt32();
                    break;
                case 10:
                    reader.ReadInt32();
                    break;
                case 11:
                    reader.ReadInt32();
                    break;
                case 12:
                    reader.ReadBool();
                    break;
                case 13:
                    reader.ReadInt32();
                    break;
                case 14:
                    reader.ReadBool();
                    break;
                case 15:
                    reader.ReadInt32();
                    break;
                case 16:
                    reader.ReadBool();
                    break;
                case 17:
                    reader.ReadByte();
                    break;
                case 18:
                    reader.ReadByte();
                    break;
                case 19:
                    reader.ReadByte();
                    break;
            }
        }
        while (reader.GetReadPosition() < end)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    WalkNamed();
                    break;
                case 1:
                    WalkLeafB();
                    break;
                case 2:
                    WalkRuns();
                    break;
                case 3:
                    WalkBranches();
                    break;
                default:
                    buffer.SkipPrefixedBlock();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkBranches()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag > 3)
                break;
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadByte();
                    break;
                case 3:
                    buffer.ReadInt32();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    WalkBranch();
                    break;
                case 1:
                    WalkBranch();
                    break;
                case 2:
                    WalkSubtree();
                    break;
                case 3:
                    WalkSubtree();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkBranch()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag > 2)
                break;
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadByte();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkRuns()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        do
        {
        }
        while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    WalkGroupB();
                    break;
                case 1:
                    WalkGroupA();
                    break;
                case 2:
                    WalkRecords();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkRecords()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
                case 3:
                    buffer.ReadInt32();
                    break;
                case 4:
                    buffer.ReadInt32();
                    break;
                case 5:
                    buffer.ReadInt32();
                    break;
                case 6:
                    buffer.ReadInt32();
                    break;
                case 7:
                    buffer.ReadInt32();
                    break;
                case 8:
                    buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkGroupA()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadByte();
                    break;
                case 1:
                    buffer.ReadByte();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkLeaf();
        }
        buffer.SeekRead(end);
    }

    internal void WalkGroupB()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadByte();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkLeaf();
        }
        buffer.SeekRead(end);
    }

    internal void WalkLeaf()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkLeafB()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkNamed()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag == 0)
                buffer.ReadByte();
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
            {
                buffer.SkipRead(4L);
                long count = buffer.ReadInt32();
                for (int index = 0; index < count; ++index)
                {
                    buffer.SkipRead(1L);
                    WalkTag();
                }
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkStrings()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadByte();
        }
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    {
                        long entryEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        buffer.SkipRead(1L);
                        byte field;
                        while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                        {
                            switch (field)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                    buffer.ReadInt32();
                                    break;
                                case 8:
                                case 9:
                                case 10:
                                    buffer.ReadBool();
                                    break;
                            }
                        }
                        buffer.SeekRead(entryEnd);
                        break;
                    }
                case 1:
                    {
                        long sectionEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        if (buffer.GetReadPosition() < sectionEnd)
                        {
                            byte kind = buffer.ReadByte();
                            if (1 == kind)
                            {
                                buffer.GetReadPosition();
                                buffer.ReadInt32();
                                buffer.SkipRead(1L);
                                byte field;
                                while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                {
                                    if (field != 0)
                                        break;
                                    buffer.ReadSizedString();
                                }
                                while (buffer.GetReadPosition() < sectionEnd)
                                {
                                    if (buffer.ReadByte() == 0)
                                    {
                                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                                        long count = buffer.ReadUInt32();
                                        for (int index = 0; index < count; ++index)
                                        {
                                            buffer.SkipRead(1L);
                                            WalkTag();
                                        }
                                        buffer.SeekRead(listEnd);
                                    }
                                }
                            }
                            else if (2 == kind)
                            {
                                WalkMulti();
                            }
                        }
                        buffer.SeekRead(sectionEnd);
                        break;
                    }
                case 2:
                    WalkLengthPrefixed();
                    break;
                case 3:
                    WalkHeader();
                    break;
                case 4:
                    WalkDirect();
                    break;
                case 5:
                    buffer.SkipRead(buffer.ReadUInt32());
                    break;
                case 6:
                    buffer.SkipRead(buffer.ReadUInt32());
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkDirect()
    {
        PacketBuffer reader = buffer;
        long start = reader.GetReadPosition();
        if (reader.ReadInt32() == 0)
            return;
        byte kind = reader.ReadByte();
        reader.SeekRead(start);
        if (kind == 1)
            WalkSpan();
        else
            WalkReferences();
    }

    internal void WalkReferences()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long end = reader.GetReadPosition() + (long)reader.ReadInt32() + 4L;
        reader.SkipWrite(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadSizedString();
                    break;
                case 1:
                    reader.ReadByte();
                    break;
            }
        }
        while (reader.GetReadPosition() < end)
        {
            if (reader.ReadByte() == 0)
            {
                uint count = reader.ReadUInt32();
                for (int index = 0; index < count; ++index)
                {
                    reader.SkipRead(1L);
                    WalkAltD();
                }
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkSpan()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        int length = reader.ReadInt32();
        long end = start + length + 4L;
        while (reader.GetReadPosition() < end)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    WalkEnd();
                    break;
                case 1:
                    WalkWide();
                    break;
                case 2:
                    WalkBytesD();
                    break;
                case 3:
                    WalkBytesC();
                    break;
                case 4:
                    WalkBytes();
                    break;
                case 5:
                    WalkBytesB();
                    break;
                case 6:
                    WalkInfo();
                    break;
                case 7:
                    WalkItems();
                    break;
                default:
                    reader.SkipPrefixedBlock();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkInfo()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        int length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadByte();
                    break;
                case 1:
                    reader.ReadInt32();
                    break;
                case 2:
                    reader.ReadInt32();
                    break;
                case 3:
                    reader.ReadInt32();
                    break;
                case 4:
                    reader.ReadInt32();
                    break;
                case 5:
                    reader.ReadInt32();
                    break;
                case 6:
                    reader.ReadInt32();
                    break;
                case 7:
                    reader.ReadInt32();
                    break;
                case 8:
                    reader.ReadInt32();
                    break;
                case 9:
                    reader.ReadInt32();
                    break;
                case 10:
                    reader.ReadInt32();
                    break;
                case 11:
                    reader.ReadInt32();
                    break;
                case 12:
                    reader.ReadInt32();
                    break;
                case 13:
                    reader.ReadBool();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkItems()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        int length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            reader.ReadUInt32();
        }
        reader.SeekRead(end);
    }

    internal void WalkBytes()
    {
        buffer.SkipRead(4L);
        buffer.ReadByte();
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadNextByte();
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    buffer.ReadInt32();
                    break;
                case 8:
                    buffer.ReadBool();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkSubtree();
        }
        buffer.SeekRead(end);
    }

    internal void WalkBytesB()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        int length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadInt32();
                    break;
                case 1:
                    reader.ReadInt32();
                    break;
                case 2:
                    reader.ReadByte();
                    break;
            }
        }
        while (reader.GetReadPosition() < end)
        {
            if (reader.ReadByte() == 0)
                WalkSubtree();
        }
        reader.SeekRead(end);
    }

    internal void WalkBytesC()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        int length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadInt32();
                    break;
                case 1:
                    reader.ReadInt32();
                    break;
                case 2:
                    reader.ReadInt32();
                    break;
            }
        }
        while (reader.GetReadPosition() < end)
        {
            if (reader.ReadByte() == 0)
                WalkSubtree();
        }
        reader.SeekRead(end);
    }

    internal void WalkBytesD()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        int length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            reader.ReadInt32();
        }
        while (reader.GetReadPosition() < end)
        {
            if (reader.ReadByte() == 0)
                WalkSubtree();
        }
        reader.SeekRead(end);
    }

    internal void WalkWide()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        long length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            reader.ReadByte();
        }
        while (reader.GetReadPosition() < end)
        {
            if (reader.ReadByte() == 0)
                WalkLengthPrefixed();
        }
        reader.SeekRead(end);
    }

    internal void WalkEnd()
    {
        PacketBuffer reader = buffer;
        reader.ReadUInt32();
        reader.ReadByte();
        long start = reader.GetReadPosition();
        long length = reader.ReadInt32();
        long end = start + length + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadUInt32();
                    break;
                case 1:
                    reader.ReadBool();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkHeader()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadInt32() + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadByte();
                    break;
                case 1:
                    reader.ReadByte();
                    break;
                case 2:
                    reader.ReadByte();
                    break;
                case 3:
                    reader.ReadInt32();
                    break;
            }
        }
        while (reader.GetReadPosition() < end)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    WalkLengthPrefixed();
                    break;
                case 1:
                    WalkBits();
                    break;
                case 2:
                    WalkTrailer();
                    break;
                case 3:
                    WalkMarker();
                    break;
                case 4:
                    WalkMarker();
                    break;
                default:
                    reader.SkipPrefixedBlock();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkTrailer()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadUInt32() + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadInt32();
                    break;
                case 1:
                    reader.ReadInt32();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkMarker()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadUInt32() + 4L;
        reader.SkipRead(1L);
        byte tag;
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    reader.ReadByte();
                    break;
                case 1:
                    reader.ReadByte();
                    break;
                case 2:
                    reader.ReadByte();
                    break;
            }
        }
        reader.SeekRead(end);
    }

    internal void WalkBits()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag == 0)
                buffer.ReadByte();
        }
        buffer.SeekRead(end);
    }

    internal void WalkTag()
    {
        buffer.SkipRead(5L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadSizedString();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                default:
                    buffer.ReadSizedString();
                    break;
            }
        }
    }

    internal void WalkMulti()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    {
                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        long count = buffer.ReadUInt32();
                        for (int index = 0; index < count; ++index)
                        {
                            buffer.SkipRead(1L);
                            WalkTag();
                        }
                        buffer.SeekRead(listEnd);
                        break;
                    }
                case 1:
                    {
                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        long count = buffer.ReadUInt32();
                        for (int index = 0; index < count; ++index)
                        {
                            buffer.SkipRead(1L);
                            WalkTag();
                        }
                        buffer.SeekRead(listEnd);
                        break;
                    }
                case 2:
                    {
                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        long count = buffer.ReadUInt32();
                        for (int index = 0; index < count; ++index)
                        {
                            buffer.ReadByte();
                            buffer.SkipRead(4L);
                            byte kind = buffer.ReadByte();
                            buffer.SkipRead(5L);
                            byte field;
                            if (1 != kind)
                            {
                                while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                {
                                    switch (field)
                                    {
                                        case 0:
                                            buffer.ReadSizedString();
                                            break;
                                        case 1:
                                            buffer.ReadSizedString();
                                            break;
                                        case 2:
                                            buffer.ReadSizedString();
                                            break;
                                        case 3:
                                            buffer.ReadSizedString();
                                            break;
                                        case 4:
                                            buffer.ReadSizedString();
                                            break;
                                        case 5:
                                            buffer.ReadSizedString();
                                            break;
                                        case 6:
                                            buffer.ReadSizedString();
                                            break;
                                        case 7:
                                            buffer.ReadSizedString();
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                {
                                    switch (field)
                                    {
                                        case 0:
                                            buffer.ReadSizedString();
                                            break;
                                        case 1:
                                            buffer.ReadSizedString();
                                            break;
                                        case 2:
                                            buffer.ReadSizedString();
                                            break;
                                        case 3:
                                            buffer.ReadSizedString();
                                            break;
                                        case 4:
                                            buffer.ReadSizedString();
                                            break;
                                        case 5:
                                            buffer.ReadSizedString();
                                            break;
                                        case 6:
                                            buffer.ReadSizedString();
                                            break;
                                        case 7:
                                            buffer.ReadSizedString();
                                            break;
                                    }
                                }
                            }
                        }
                        buffer.SeekRead(listEnd);
                        break;
                    }
                case 3:
                    {
                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        long count = buffer.ReadUInt32();
                        for (int index = 0; index < count; ++index)
                        {
                            buffer.ReadByte();
                            buffer.SkipRead(5L);
                            byte field;
                            while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                            {
                                switch (field)
                                {
                                    case 0:
                                        buffer.ReadSizedString();
                                        break;
                                    case 1:
                                        buffer.ReadSizedString();
                                        break;
                                    case 2:
                                        buffer.ReadSizedString();
                                        break;
                                }
                            }
                        }
                        buffer.SeekRead(listEnd);
                        break;
                    }
                case 4:
                    {
                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        long count = buffer.ReadUInt32();
                        for (int index = 0; index < count; ++index)
                        {
                            buffer.ReadByte();
                            WalkPayload();
                        }
                        buffer.SeekRead(listEnd);
                        break;
                    }
                case 5:
                    {
                        long entryEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                        buffer.SkipRead(1L);
                        byte field;
                        while ((field = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                        {
                            switch (field)
                            {
                                case 0:
                                    buffer.ReadSizedString();
                                    break;
                                case 1:
                                    buffer.ReadSizedString();
                                    break;
                                case 2:
                                    buffer.ReadSizedString();
                                    break;
                                case 3:
                                    buffer.ReadSizedString();
                                    break;
                            }
                        }
                        buffer.SeekRead(entryEnd);
                        break;
                    }
            }
        }
    }

    internal void WalkPayload()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadBool();
                    break;
                case 1:
                    buffer.ReadByte();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
                case 3:
                    buffer.ReadBool();
                    break;
                case 4:
                    buffer.ReadInt32();
                    break;
            }
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
            {
                buffer.SkipRead(4L);
                long count = buffer.ReadUInt32();
                for (int index = 0; index < count; ++index)
                {
                    buffer.SkipRead(5L);
                    byte kind = buffer.ReadByte();
                    long itemEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                    if (kind == 3)
                    {
                        buffer.SeekRead(itemEnd);
                    }
                    else
                    {
                        buffer.SkipRead(1L);
                        while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
                            buffer.ReadSizedString();
                        buffer.SeekRead(itemEnd);
                    }
                }
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkLengthPrefixed()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        if (buffer.GetReadPosition() < end)
        {
            byte kind = buffer.ReadByte();
            long innerEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
            switch (kind)
            {
                case 1:
                    {
                        buffer.SkipRead(1L);
                        byte tag;
                        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                        {
                            switch (tag)
                            {
                                case 0:
                                    buffer.SkipRead(4L);
                                    break;
                                case 1:
                                    buffer.SkipRead(1L);
                                    break;
                            }
                        }
                        while (buffer.GetReadPosition() < innerEnd)
                        {
                            switch (buffer.ReadByte())
                            {
                                case 0:
                                    {
                                        long groupEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                                        buffer.SkipRead(1L);
                                        byte flag;
                                        while ((flag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                        {
                                            if (flag == 0)
                                                buffer.SkipRead(1L);
                                        }
                                        while (buffer.GetReadPosition() < groupEnd)
                                        {
                                            switch (buffer.ReadByte())
                                            {
                                                case 0:
                                                case 1:
                                                    buffer.SkipRead(4L);
                                                    break;
                                                case 2:
                                                    buffer.SkipRead(4L);
                                                    long count = buffer.ReadUInt32();
                                                    for (int index = 0; index < count; ++index)
                                                    {
                                                        buffer.SkipRead(1L);
                                                        WalkAltD();
                                                    }
                                                    break;
                                                case 3:
                                                    buffer.SkipRead(6L);
                                                    buffer.ReadSizedString();
                                                    buffer.SkipRead(1L);
                                                    break;
                                                case 10:
                                                case 11:
                                                    buffer.ReadSizedString();
                                                    break;
                                                default:
                                                    buffer.SkipPrefixedBlock();
                                                    break;
                                            }
                                        }
                                        buffer.SeekRead(groupEnd);
                                        break;
                                    }
                                case 1:
                                    WalkAltC();
                                    break;
                                case 2:
                                    WalkGuarded();
                                    break;
                                default:
                                    buffer.SkipPrefixedBlock();
                                    break;
                            }
                        }
                        break;
                    }
                case 3:
                    buffer.SkipRead(1L);
                    WalkSubtree();
                    break;
                case 4:
                    {
                        buffer.SkipRead(1L);
                        byte tag;
                        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                        {
                            switch (tag)
                            {
                                case 0:
                                    buffer.ReadByte();
                                    break;
                                case 1:
                                    buffer.ReadBool();
                                    break;
                            }
                        }
                        while (buffer.GetReadPosition() < innerEnd)
                        {
                            switch (buffer.ReadByte())
                            {
                                case 0:
                                    {
                                        long listEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
                                        long count = buffer.ReadUInt32();
                                        for (int index = 0; index < count; ++index)
                                        {
                                            if (buffer.GetReadPosition() >= listEnd)
                                                break;
                                            buffer.SkipRead(5L);
                                            buffer.SkipRead(2L);
                                            buffer.ReadInt32();
                                            buffer.SkipRead(2L);
                                            buffer.SkipRead(1L);
                                            buffer.SkipRead(1L);
                                            buffer.ReadInt32();
                                            buffer.SkipRead(1L);
                                            WalkSubtree();
                                        }
                                        buffer.SeekRead(listEnd);
                                        break;
                                    }
                                case 1:
                                    WalkAltB();
                                    break;
                                case 2:
                                    WalkGalteNix();
                                    break;
                                case 3:
                                    WalkAltC();
                                    break;
                                default:
                                    buffer.SkipPrefixedBlock();
                                    break;
                            }
                        }
                        break;
                    }
                case 5:
                    {
                        buffer.SkipRead(1L);
                        byte tag;
                        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                        {
                            if (tag == 0)
                                buffer.ReadByte();
                        }
                        while (buffer.GetReadPosition() < innerEnd)
                        {
                            switch (buffer.ReadByte())
                            {
                                case 0:
                                case 1:
                                    WalkSubtree();
                                    break;
                                default:
                                    buffer.SkipPrefixedBlock();
                                    break;
                            }
                        }
                        break;
                    }
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkSubtree()
    {
        long length = buffer.ReadInt32();
        long end = buffer.GetReadPosition() + length;
        if (buffer.GetReadPosition() < end)
        {
            byte kind = buffer.ReadByte();
            long innerEnd = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
            switch ((BorderStyle)kind)
            {
                case BorderStyle.Item1:
                    buffer.SkipRead(2L);
                    buffer.ReadByte();
                    buffer.SkipRead(1L);
                    buffer.ReadByte();
                    buffer.SkipRead(1L);
                    buffer.ReadByte();
                    buffer.SkipRead(1L);
                    if (buffer.GetReadPosition() < innerEnd && buffer.ReadByte() == 0)
                        WalkNested();
                    break;
                case BorderStyle.Item2:
                    buffer.SkipRead(2L);
                    buffer.ReadSizedString();
                    buffer.SkipRead(1L);
                    if (buffer.GetReadPosition() < innerEnd && buffer.ReadByte() == 0)
                        WalkNested();
                    break;
                case BorderStyle.Item3:
                    buffer.SkipRead(2L);
                    buffer.ReadByte();
                    buffer.SkipRead(1L);
                    if (buffer.GetReadPosition() < innerEnd && buffer.ReadByte() == 0)
                        WalkNested();
                    break;
                case BorderStyle.Item4:
                    buffer.SkipRead(1L);
                    byte tag;
                    while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        switch (tag)
                        {
                            case 0:
                                buffer.ReadSizedString();
                                break;
                            case 1:
                                buffer.ReadByte();
                                break;
                            case 2:
                                buffer.ReadByte();
                                break;
                            case 3:
                                buffer.ReadByte();
                                break;
                        }
                    }
                    if (buffer.GetReadPosition() < innerEnd && buffer.ReadByte() == 0)
                        WalkNested();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkNested()
    {
        PacketBuffer reader = buffer;
        long end = reader.GetReadPosition() + (long)reader.ReadInt32() + 4L;
        uint count = reader.ReadUInt32();
        for (int index = 0; index < count; ++index)
        {
            if (reader.GetReadPosition() > end)
                break;
            reader.SkipRead(1L);
            long start = reader.GetReadPosition();
            long itemEnd = start + (long)reader.ReadInt32() + 4L;
            if (start < itemEnd)
            {
                reader.SkipRead(1L);
                while (true)
                {
                    byte tag = reader.ReadByte();
                    if (tag == 0)
                        reader.ReadSizedString();
                    else if (tag == 1)
                        reader.ReadInt32();
                    else
                        break;
                }
            }
            reader.SeekRead(itemEnd);
        }
        reader.SeekRead(end);
    }

    internal void WalkGuarded()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadInt32();
                    break;
                case 1:
                    buffer.ReadInt32();
                    break;
                case 2:
                    buffer.ReadInt32();
                    break;
                case 3:
                    buffer.ReadInt32();
                    break;
                case 4:
                    buffer.ReadByte();
                    break;
                case 5:
                    buffer.ReadByte();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkGalteNix()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
                break;
            buffer.ReadByte();
        }
        while (buffer.GetReadPosition() < end)
        {
            if (buffer.ReadByte() == 0)
                WalkAltC();
        }
        buffer.SeekRead(end);
    }

    internal void WalkAltB()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag == 0)
                buffer.ReadInt32();
            else if (tag == 1)
                buffer.ReadBool();
        }
        buffer.SeekRead(end);
    }

    internal void WalkAltC()
    {
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadPercentage();
                    break;
                case 1:
                    buffer.ReadPercentage();
                    break;
                case 2:
                    buffer.ReadPercentage();
                    break;
                case 3:
                    buffer.ReadPercentage();
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal void WalkAltD()
    {
        long position = buffer.GetReadPosition();
        long size = buffer.ReadUInt32();
        if (size == 0L)
            return;
        byte kind = buffer.ReadByte();
        buffer.SeekRead(position);
        PacketBuffer reader = buffer;
        long start;
        long length;
        long end;
        byte tag;
        switch (kind)
        {
            case 0:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SeekRead(end);
                break;
            case 1:
                WalkBytes();
                break;
            case 2:
                WalkBytesD();
                break;
            case 3:
                {
                    reader.ReadInt32();
                    reader.ReadByte();
                    start = reader.GetReadPosition();
                    length = reader.ReadInt32();
                    end = start + length + 4L;
                    uint count = reader.ReadUInt32();
                    for (int index = 0; index < count; ++index)
                    {
                        reader.SkipRead(1L);
                        WalkSubtree();
                    }
                    reader.SeekRead(end);
                    break;
                }
            case 4:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (tag)
                    {
                        case 0:
                            reader.ReadInt32();
                            break;
                        case 1:
                            reader.ReadInt32();
                            break;
                        case 2:
                            reader.ReadInt32();
                            break;
                        case 3:
                            reader.ReadInt32();
                            break;
                        case 4:
                            reader.ReadUInt32();
                            break;
                        case 5:
                            reader.ReadUInt32();
                            break;
                    }
                }
                reader.SeekRead(end);
                break;
            case 5:
                WalkEnd();
                break;
            case 6:
                WalkBytesB();
                break;
            case 7:
                WalkBytesC();
                break;
            case 8:
                WalkInfo();
                break;
            case 9:
                WalkItems();
                break;
            case 10:
                WalkWide();
                break;
            case 11:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SeekRead(end);
                break;
            case 12:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SeekRead(end);
                break;
            case 13:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (tag)
                    {
                        case 0:
                            reader.ReadInt32();
                            break;
                        case 1:
                            reader.ReadInt32();
                            break;
                    }
                }
                reader.SeekRead(end);
                break;
            case 14:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (tag)
                    {
                        case 0:
                            reader.ReadInt32();
                            break;
                        case 1:
                            reader.ReadInt32();
                            break;
                    }
                }
                reader.SeekRead(end);
                break;
            case 15:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (tag)
                    {
                        case 0:
                            reader.ReadInt32();
                            break;
                        case 1:
                            reader.ReadInt32();
                            break;
                    }
                }
                reader.SeekRead(end);
                break;
            case 16:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    switch (tag)
                    {
                        case 0:
                            reader.ReadInt32();
                            break;
                        case 1:
                            reader.ReadInt32();
                            break;
                        case 2:
                            reader.ReadInt32();
                            break;
                    }
                }
                reader.SeekRead(end);
                break;
            case 17:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SeekRead(end);
                break;
            case 18:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadSizedString();
                }
                reader.SeekRead(end);
                break;
            case 19:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadInt32();
                }
                reader.SeekRead(end);
                break;
            case 20:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadUInt32();
                }
                reader.SeekRead(end);
                break;
            case 21:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadInt32();
                }
                reader.SeekRead(end);
                break;
            case 22:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadInt32();
                }
                reader.SeekRead(end);
                break;
            case 23:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadInt32();
                }
                reader.SeekRead(end);
                break;
            case 24:
                {
                    reader.ReadInt32();
                    reader.ReadByte();
                    start = reader.GetReadPosition();
                    length = reader.ReadInt32();
                    end = start + length + 4L;
                    reader.SkipRead(1L);
                    while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        switch (tag)
                        {
                            case 0:
                                reader.ReadSizedString();
                                break;
                            case 1:
                                reader.ReadByte();
                                break;
                        }
                    }
                    while (reader.GetReadPosition() < end)
                    {
                        if (reader.ReadByte() == 0)
                        {
                            uint count = reader.ReadUInt32();
                            for (int index = 0; index < count; ++index)
                            {
                                reader.SkipRead(1L);
                                WalkValue();
                            }
                        }
                    }
                    reader.SeekRead(end);
                    break;
                }
            case 25:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                do
                {
                }
                while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
                while (reader.GetReadPosition() < end)
                {
                    if (reader.ReadByte() == 0)
                        WalkLengthPrefixed();
                }
                reader.SeekRead(end);
                break;
            case 26:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                do
                {
                }
                while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
                while (reader.GetReadPosition() < end)
                {
                    if (reader.ReadByte() == 0)
                        WalkSubtree();
                }
                reader.SeekRead(end);
                break;
            case 27:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag == 0)
                        reader.ReadBool();
                }
                while (reader.GetReadPosition() < end)
                {
                    switch (reader.ReadByte())
                    {
                        case 0:
                            WalkSubtree();
                            break;
                        case 1:
                            WalkSubtree();
                            break;
                    }
                }
                reader.SeekRead(end);
                break;
            case 28:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                do
                {
                }
                while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
                while (reader.GetReadPosition() < end)
                {
                    if (reader.ReadByte() == 0)
                        WalkSubtree();
                }
                reader.SeekRead(end);
                break;
            case 29:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                do
                {
                }
                while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit);
                while (reader.GetReadPosition() < end)
                {
                    if (reader.ReadByte() == 0)
                        WalkReferences();
                }
                reader.SeekRead(end);
                break;
            case 30:
                reader.ReadInt32();
                reader.ReadByte();
                start = reader.GetReadPosition();
                length = reader.ReadInt32();
                end = start + length + 4L;
                reader.SkipRead(1L);
                while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                {
                    if (tag != 0)
                        break;
                    reader.ReadByte();
                }
                while (reader.GetReadPosition() < end)
                {
                    if (reader.ReadByte() == 0)
                        WalkReferences();
                }
                reader.SeekRead(end);
                break;
            default:
                reader.SkipPrefixedBlock();
                break;
        }
    }
}
