internal partial class FlaggedRecord2 : RecordBase2
{
    internal FlaggedRecord2() : base(61450, 2)
    {
    }

    internal override void Accept(object visitor)
    {
        // A visitor of any other type is ignored without an error.
        Visitor target = visitor as Visitor;
        if (target != null)
        {
            target.Visit(this);
        }
    }

    internal int Code()
    {
        return code;
    }

    internal void SetCode(int value)
    {
        code = value;
    }

    internal bool IsLocked()
    {
        // Bits used in flags: 0x01 locked, 0x02 dirty, 0x04 hidden, 0x08 pinned, 0x10 read-only,
        // 0x40 expanded, 0x80 marked, 0x400 selected; each setter leaves all other bits as they
        // were.
        return (flags & 0x01) != 0;
    }

    internal void SetLocked(bool value)
    {
        if (value)
        {
            flags |= 0x01;
        }
        else
        {
            // The complement mask clears just this bit; for example flags 0x05 becomes 0x04.
            flags &= ~0x01;
        }
    }

    internal bool IsHidden()
    {
        return (flags & 0x04) != 0x00;
    }

    internal void SetHidden(bool value)
    {
        if (value)
        {
            flags |= 0x04;
        }
        else
        {
            flags &= ~0x04;
        }
    }

    internal bool IsSelected()
    {
        // ShapeWrapper reads this bit to choose which shape supplies its format settings.
        return (flags & 0x400) != 0x00;
    }

    internal void SetSelected(bool value)
    {
        if (value)
        {
            flags |= 0x400;
        }
        else
        {
            flags &= ~0x400;
        }
    }

    internal bool IsExpanded()
    {
        return (flags & 0x40) != 0x00;
    }

    internal void SetExpanded(bool value)
    {
        if (value)
        {
            flags |= 0x40;
        }
        else
        {
            flags &= ~0x40;
        }
    }

    internal bool IsMarked()
    {
        return (flags & 0x80) != 0x00;
    }

    internal void SetMarked(bool value)
    {
        if (value)
        {
            flags |= 0x80;
        }
        else
        {
            flags &= ~0x80;
        }
    }

    internal bool IsPinned()
    {
        return (flags & 0x08) != 0x00;
    }

    internal void SetPinned(bool value)
    {
        if (value)
        {
            flags |= 0x08;
        }
        else
        {
            flags &= ~0x08;
        }
    }

    internal bool IsReadOnly()
    {
        return (flags & 0x10) != 0x00;
    }

    internal void SetReadOnly(bool value)
    {
        if (value)
        {
            flags |= 0x10;
        }
        else
        {
            flags &= ~0x10;
        }
    }

    internal bool IsDirty()
    {
        return (flags & 0x02) != 0x00;
    }

    internal void SetDirty(bool value)
    {
        if (value)
        {
            flags |= 0x02;
        }
        else
        {
            flags &= ~0x02;
        }
    }

    internal StatusCode Category()
    {
        // The category is not kept in code or flags, so Read and Write neither load nor save it.
        return (StatusCode)bxg().kre();
    }

    internal void SetCategory(StatusCode value)
    {
        bxg().krd((int)value);
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        // The field order must match Write: code first, then flags, each as a 32-bit integer.
        code = reader.ReadInt32();

        flags = reader.ReadInt32();
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(code);

        writer.Write(flags);
    }

    internal override int GetSize()
    {
        // The size is fixed and does not depend on the values of code or flags.
        return 16;
    }

}
