/// <summary>
/// Holds a set of on/off flags, a label and an optional Token for one record. ParseFlags fills most
/// flags from bits of bytes 19 and 20 of a raw buffer. CopyFrom duplicates a whole record. Each
/// flag is reached through two properties that read and write the same field. The Label setter
/// hashes the label into Code, which lives inside the Token. The Token is created on first need,
/// and Code, GetCount and Matches fall back to fixed answers while it is still null.
/// </summary>
internal class FlagRecord
{
    private string label;
    private bool enabled = false;
    private bool visible = false;
    private bool locked = false;
    private bool pinned = false;
    private bool archived = false;
    private bool shared = false;
    private bool starred = false;
    private bool muted = false;
    private bool hidden = false;
    private bool readOnly = false;
    private bool expanded = false;
    /// <summary>
    /// Selected, ready, active, dirty and marked start true while the rest start false. ParseFlags
    /// never writes selected, ready or active, so those three keep their defaults or whatever was
    /// set before parsing.
    /// </summary>
    private bool selected = true;
    private bool ready = true;
    private bool active = true;
    private bool dirty = true;
    private bool marked = true;


    /// <summary>
    /// Stays null until the Target getter, the Code setter or CopyFrom assigns it.
    /// </summary>
    internal Token target = null;

    internal Token Target
    {
        get
        {
            // The getter never returns null: the first read creates an empty Token and stores it,
            // so later reads return that same instance.
            if (target == null)
                target = new Token();
            return target;
        }
        set
        {
            target = value;
        }
    }

    internal FlagRecord()
    {
    }

    public void CopyFrom(FlagRecord source)
    {
        enabled = source.enabled;
        visible = source.visible;
        selected = source.selected;
        ready = source.ready;
        active = source.active;
        locked = source.locked;
        pinned = source.pinned;
        archived = source.archived;
        shared = source.shared;
        starred = source.starred;
        muted = source.muted;
        hidden = source.hidden;
        readOnly = source.readOnly;
        expanded = source.expanded;
        label = source.label;
        // A null source Token stays null here. Otherwise a new Token receives the source's Token
        // through ᜀ, so the two records never hold the same Token instance.
        if (source.target == null)
        {
            target = null;
        }
        else
        {
            target = new Token();
            target.ᜀ(source.target);
        }
        marked = source.marked;
        dirty = source.dirty;
    }

    internal void ParseFlags(byte[] data)
    {
        // A buffer shorter than 23 bytes returns before anything is read, and every flag keeps its
        // current value. Only bytes 19 and 20 are ever read.
        if (data.Length < 23)
            return;
        int flag;

        // Dirty is set before the marked check on purpose, because bit 4 may force it true
        // afterwards. The result is dirty = bit 64 OR bit 4 of byte 20. For example, byte 20 =
        // 0x04 gives marked and dirty both true. Checking dirty after marked would overwrite the
        // forced value.
        flag = data[20] & 64;
        dirty = !(flag == 0);

        flag = data[20] & 4;
        if (flag != 0)
        {
            marked = true;
            dirty = true;
        }
        else
        {
            marked = false;
        }

        // Bits 4 through 128 of byte 19 map in turn to pinned, archived, shared, starred, hidden
        // and muted. Bits 1 and 2 of byte 19 are not read.
        flag = data[19] & 4;
        pinned = !(flag == 0);

        flag = data[19] & 8;
        archived = !(flag == 0);

        flag = data[19] & 16;
        shared = !(flag == 0);

        flag = data[19] & 32;
        starred = !(flag == 0);

        flag = data[19] & 64;
        hidden = !(flag == 0);

        flag = data[19] & 128;
        muted = !(flag == 0);

        // Bits 1, 2, 8, 16 and 32 of byte 20 map to enabled, visible, readOnly, locked and
        // expanded. Bits 4 and 64 were handled above, and bit 128 is not read.
        flag = data[20] & 1;
        enabled = !(flag == 0);

        flag = data[20] & 2;
        visible = !(flag == 0);

        flag = data[20] & 8;
        readOnly = !(flag == 0);

        flag = data[20] & 16;
        locked = !(flag == 0);

        expanded = !((data[20] & 32) == 0);
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    /// <summary>
    /// Each Is-prefixed property aliases the field of its unprefixed twin, so a write through
    /// either name is seen by both.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    public bool Visible
    {
        get
        {
            return visible;
        }
        set { visible = value; }
    }

    public bool IsVisible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }


    public bool Locked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }

    public bool IsLocked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }

    public bool Pinned
    {
        get
        {
            return pinned;
        }
        set
        {
            pinned = value;
        }
    }
     public bool IsPinned
    {
        get
        {
            return pinned;
        }
        set
        {
            pinned = value;
        }
    }
    public bool Archived
    {
        get
        {
            return archived;
        }
        set { archived = value;
        }
    }

    public bool IsArchived
    {
        get { return archived; }
        set { archived = value; }
    }

    public bool Shared
    {
        get
        {
            return shared;
        }
        set { shared = value;
        }
    }
    public bool IsShared
    {
        get
        {
            return shared;
        }
        set
        {
            shared = value;
        }
    }

    public bool Starred
    {
        get
        {
            return starred;
        }
        set
        {
            starred = value;
        }
    }

    public bool IsStarred
    {
        get
        {
            return starred;
        }
        set
        {
            starred = value;
        }
    }
    public bool Muted
    {
        get
        {
            return muted;
        }
        set
        {
            muted = value;
        }
    }


    public bool IsMuted
    {
        get
        {
            return muted;
        }
        set
        {
            muted = value;
        }
    }
    public bool Hidden
    {
        get
        {
            return hidden;
        }
        set
        {
            hidden = value;
        }
    }

    public bool IsHidden
    {
        get
        {
            return hidden;
        }
        set
        {
            hidden = value;
        }
    }
    public bool ReadOnly
    {
        get { return readOnly; }
        set
        {
            readOnly = value;
        }
    }

    public bool IsReadOnly
    {
        get { return readOnly; }
        set { readOnly = value; }
    }

    public bool Expanded
    {
        get { return expanded; }
        set
        {
            expanded = value;
        }
    }

    public bool IsExpanded
    {
        get
        {
            return expanded;
        }
        set
        {
            expanded = value;
        }
    }

    public bool Selected
    {
        get { return selected; }
        set { selected = value; }
    }

    public bool IsSelected
    {
        get { return selected; }
        set { selected = value; }
    }


    public bool Ready
    {
        get
        {
            return ready;
        }
        set
        {
            ready = value;
        }
    }
    public bool IsReady
    {
        get
        {
            return ready;
        }
        set { ready = value; }
    }
    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
        }
    }

    public bool IsActive
    {
        get
        {
            return active;
        }
        set { active = value; }
    }

    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
            // Setting Label also sets Code, which creates a Token if there is none. The ushort
            // cast keeps only the low 16 bits of the hash, so a hash of 70000 is stored as 4464.
            Code = (ushort)HashCalculator.ᜀ(value);
        }
    }

    internal ushort Code
    {
        get
        {
            // The getter does not create a Token; with none present it reports 0.
            if (target == null)
                return 0;

            return (ushort)target.ᜀ();
        }
        set
        {
            if (target == null)
                target = new Token();
            target.ᜀ((int)value);
        }
    }

    public int GetCount()
    {
        // With no Token the count is 0.
        if (target != null)
            return target.ᜀ();

        return 0;
    }

    internal bool Matches(string text)
    {
        if (target != null)
            return target.ᜀ(text);

        // With no Token, only null text counts as a match.
        return text == null;
    }

    public bool Marked
    {
        get { return marked; }
        set
        {
            marked = value;
        }
    }

    public bool IsMarked
    {
        get
        {
            return marked;
        }
        set
        {
            marked = value;
        }
    }

    public bool Dirty
    {
        get
        {
            return dirty;
        }
        set
        {
            dirty = value;
        }
    }

    public bool IsDirty
    {
        get { return dirty; }
        set { dirty = value; }
    }
}
