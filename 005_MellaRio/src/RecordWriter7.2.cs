internal partial class RecordWriter7
{
    internal Cell3 Definition;
    internal ByteList Data;
    internal ChunkWriter Reader;
    internal int Id;
    internal byte[] Payload;
    /// <summary>
    /// -1 means inactive. The constructor sets a level only for Primary and Secondary kinds, or
    /// when xtv returns a payload.
    /// </summary>
    internal int Level = -1;

    /// <summary>
    /// None, Skip and Hidden kinds skip Prepare, leaving Reader, Data and Payload null and Level at
    /// -1. Any other unlisted kind is prepared and gets a level only if xtv returns non-null.
    /// </summary>
    internal RecordWriter7(int id, Cell3 definition, int level)
    {
        Id = id;
        Definition = definition;
        switch (definition.xtf)
        {
            case RecordKind2.Primary:
            case RecordKind2.Secondary:
                Prepare();
                Level = level;
                return;
            case RecordKind2.None:
            case RecordKind2.Skip:
            case RecordKind2.Hidden:
                return;
        }

        Prepare();
        Payload = definition.xtv();
        if (Payload != null)
        {
            Level = level;
        }
    }

    /// <summary>
    /// Active only for levels 0, 1 and 2.
    /// </summary>
    internal bool IsActive()
    {
        if (Level > -1)
        {
            return Level < 3;
        }
        return false;
    }

    /// <summary>
    /// Without Data, Primary and Secondary records count as empty, while every other kind counts as
    /// having data.
    /// </summary>
    internal bool HasData()
    {
        if (Data != null)
        {
            return true;
        }

        switch (Definition.xtf)
        {
            case RecordKind2.Primary:
            case RecordKind2.Secondary:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Starts at 4, then adds fxz from Reader and 8 plus klp of Data when each is present. If
    /// nothing was added, the result is 6 rather than 4.
    /// </summary>
    internal int GetSize()
    {
        int size = 4;
        if (Reader != null)
        {
            size += Reader.fxz();
        }
        if (Data != null)
        {
            size += 8 + ListSerializer.klp(Data);
        }
        if (size > 4)
        {
            return size;
        }
        return 6;
    }

    /// <summary>
    /// With no xtl, Reader and Data stay null. Data is dropped again when ong leaves it empty, so
    /// it is never kept as an empty list.
    /// </summary>
    private void Prepare()
    {
        if (Definition.xtl == null)
        {
            return;
        }

        Reader = new ChunkWriter(Definition.xtl);
        Data = new ByteList();
        Data.ong(Definition.xtl);
        if (Data.Count < 1)
        {
            Data = null;
        }
    }
}
