/// <summary>
/// Keeps the per-node state of a cell or record owner: a status, flag and completion bits with
/// their boolean mirrors, an active switch, and lazily created attribute list, attribute record,
/// builder and handler objects. The owner's token kind drives both the derived status and Refresh,
/// which creates the objects a given kind needs. When the owner is a CellRecord3, each attribute
/// object is seeded on first creation from the matching object in its cell data's NodeState, so a
/// record starts with its cell's settings. CopyFrom clones another state's values and any objects
/// it has.
/// </summary>
internal class NodeState
{
    internal byte[] Payload;

    private AttrList attrList;

    private AttributeRecord attributeRecord;

    private AttributeBuilder attributeBuilder;

    private NodeHandler handler;

    private bool retained;

    private bool flagged;

    internal bool Dirty;

    /// <summary>
    /// Only CellRecord3 and CellData owners yield a token kind; CellRecord7 is also recognized, but
    /// only when locating the workbook context.
    /// </summary>
    private object owner;

    /// <summary>
    /// When set, Status returns the stored value instead of deriving one from the token kind.
    /// </summary>
    internal bool HasStatus;

    private AttributeKind2 status;

    /// <summary>
    /// Bit value 1 tracks the flagged state and bit value 2 the complete state; the masks in this
    /// class leave all other bits untouched.
    /// </summary>
    internal ushort Flags;

    private bool marked;

    /// <summary>
    /// Starts true; SetRetained, SetFlagged, SetMarked and Deactivate clear it, and only SetActive,
    /// SetActiveFlag or CopyFrom can set it again.
    /// </summary>
    private bool active = true;

    internal NodeState(object owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// The argument is not read; the call only clears the active switch.
    /// </summary>
    internal void Deactivate(object value)
    {
        active = false;
    }

    internal bool IsActive()
    {
        if (active)
        {
            return true;
        }
        return false;
    }

    internal void SetActive(bool value)
    {
        active = value;
    }

    internal void SetActiveFlag(bool value)
    {
        active = value;
    }

    /// <summary>
    /// Any other owner, including null or a CellRecord7, falls back to Kind14.
    /// </summary>
    internal TokenKind ResolveStateCode()
    {
        if (owner is CellRecord3)
        {
            return ((CellRecord3)owner).GetTokenKind();
        }
        if (owner is CellData)
        {
            return ((CellData)owner).GetTokenKind();
        }
        return TokenKind.Kind14;
    }

    /// <summary>
    /// An explicit status wins; otherwise four blocks of seven token kinds map to fixed statuses,
    /// so a CellData owner of Kind22 with no status set returns Kind4, and any unlisted kind
    /// returns the stored field, which keeps its default until set or copied.
    /// </summary>
    public AttributeKind2 Status()
    {
        if (HasStatus)
        {
            return status;
        }
        TokenKind kind = ResolveStateCode();
        switch (kind)
        {
            case TokenKind.Kind9:
            case TokenKind.Kind10:
            case TokenKind.Kind11:
            case TokenKind.Kind17:
            case TokenKind.Kind18:
            case TokenKind.Kind19:
            case TokenKind.Kind20:
                return AttributeKind2.Kind0;
            case TokenKind.Kind21:
            case TokenKind.Kind22:
            case TokenKind.Kind23:
            case TokenKind.Kind24:
            case TokenKind.Kind25:
            case TokenKind.Kind26:
            case TokenKind.Kind27:
                return AttributeKind2.Kind4;
            case TokenKind.Kind28:
            case TokenKind.Kind29:
            case TokenKind.Kind30:
            case TokenKind.Kind31:
            case TokenKind.Kind32:
            case TokenKind.Kind33:
            case TokenKind.Kind34:
                return AttributeKind2.Kind3;
            case TokenKind.Kind50:
            case TokenKind.Kind51:
            case TokenKind.Kind52:
            case TokenKind.Kind53:
            case TokenKind.Kind54:
            case TokenKind.Kind55:
            case TokenKind.Kind56:
                return AttributeKind2.Kind1;
            default:
                return status;
        }
    }

    /// <summary>
    /// The value is kept only when IsCommentKind accepts the owner's token kind; otherwise the call
    /// changes nothing, whereas ApplyStatus stores unconditionally.
    /// </summary>
    public void SetStatus(AttributeKind2 value)
    {
        if (ShapeCollection2.IsCommentKind(ResolveStateCode()))
        {
            HasStatus = true;
            status = value;
        }
    }

    internal void ApplyStatus(AttributeKind2 value)
    {
        HasStatus = true;
        status = value;
    }

    /// <summary>
    /// Returns the raw field without the token-kind fallback that Status applies.
    /// </summary>
    internal AttributeKind2 ReadStatus()
    {
        return status;
    }

    /// <summary>
    /// Payload, Dirty and the owner are not copied. Sub-objects are created here only when the
    /// source has them, and ones this state already holds are kept when the source lacks them.
    /// </summary>
    internal void CopyFrom(NodeState source)
    {
        Flags = source.Flags;
        flagged = source.flagged;
        retained = source.retained;
        marked = source.marked;
        status = source.status;
        HasStatus = source.HasStatus;
        active = source.active;
        if (source.attrList != null)
        {
            // Creating the list may first seed it from the cell data's state; the copy from the
            // source follows.
            EnsureAttrList();
            attrList.CopyFrom(source.attrList);
        }
        if (source.attributeRecord != null)
        {
            EnsureAttributeRecord();
            attributeRecord.CopyFrom(source.attributeRecord);
        }
        if (source.attributeBuilder != null)
        {
            EnsureAttributeBuilder();
            attributeBuilder.CopyFrom(source.attributeBuilder);
        }
        if (source.handler != null)
        {
            // The handler is rebuilt around this state rather than shared with the source.
            handler = new NodeHandler(this);
            handler.CopyFrom(source.handler);
        }
    }

    /// <summary>
    /// The non-Peek accessors create their object on first use; the Peek ones return null when it
    /// does not exist yet, so reading another state through them never forces creation.
    /// </summary>
    internal AttrList NodeList()
    {
        EnsureAttrList();
        return attrList;
    }

    internal AttributeRecord NodeSetProperty()
    {
        EnsureAttributeRecord();
        return attributeRecord;
    }

    internal AttributeRecord PeekNodeSet()
    {
        return attributeRecord;
    }

    internal AttrList PeekNodeList()
    {
        return attrList;
    }

    /// <summary>
    /// May return null; Handler creates one when needed.
    /// </summary>
    internal NodeHandler ChildHandler()
    {
        return handler;
    }

    internal AttributeBuilder ValueBindingProperty()
    {
        EnsureAttributeBuilder();
        return attributeBuilder;
    }

    internal AttributeBuilder PeekValueBinding()
    {
        return attributeBuilder;
    }

    internal NodeHandler Handler()
    {
        if (handler == null)
        {
            handler = new NodeHandler(this);
        }
        return handler;
    }

    internal bool IsRetained()
    {
        return retained;
    }

    /// <summary>
    /// Bit value 2 is set whatever value is passed, so only SetComplete(false) clears it again; the
    /// active switch is cleared too.
    /// </summary>
    internal void SetRetained(bool value)
    {
        retained = value;
        Flags |= 2;
        SetActiveFlag(value: false);
    }

    internal bool IsComplete()
    {
        return (Flags & 2) != 0;
    }

    internal void SetComplete(bool value)
    {
        if (value)
        {
            Flags |= 2;
        }
        else
        {
            // 65533 masks out only bit value 2 of the 16-bit flags.
            Flags &= 65533;
        }
    }

    internal bool IsFlagged()
    {
        return flagged;
    }

    internal void SetFlagged(bool value)
    {
        // Like SetRetained, this sets its bit, here bit value 1, regardless of value and clears
        // the active switch.
        flagged = value;
        Flags |= 1;
        SetActiveFlag(value: false);
    }

    internal bool HasFlagBit()
    {
        return (Flags & 1) != 0;
    }

    internal void SetFlagBit(bool value)
    {
        if (value)
        {
            Flags |= 1;
        }
        else
        {
            // 65534 masks out only bit value 1.
            Flags &= 65534;
        }
    }

    internal bool IsMarked()
    {
        return marked;
    }

    internal void SetMarked(bool value)
    {
        // Unlike the flagged and retained setters, marking touches no flag bit.
        marked = value;
        SetActiveFlag(value: false);
    }

    /// <summary>
    /// Walks from the owner to its sheet's workbook context; a null or unrecognized owner yields
    /// null, which is then handed to a new attribute list or record.
    /// </summary>
    internal WorkbookContext2 BuildLocator()
    {
        if (owner != null)
        {
            if (owner is CellRecord7 cellRecord7)
            {
                return cellRecord7.GetRecord().GetSheet().GetContext();
            }
            if (owner is CellRecord3 cellRecord3)
            {
                return cellRecord3.GetSheet().GetContext();
            }
            if (owner is CellData cellData)
            {
                return cellData.GetWorksheet().GetWorkbookContext();
            }
        }
        return null;
    }

    private void EnsureAttrList()
    {
        // Runs only while the list is missing, so seeding from the cell data happens once, at
        // creation.
        if (attrList == null)
        {
            attrList = new AttrList(BuildLocator(), this);
            CellData cellData = null;
            AttrList source = null;
            // For a CellRecord3 owner, the list its cell data's state already holds is copied in;
            // if that state has none yet, the new list stays as constructed.
            if (owner != null && owner is CellRecord3)
            {
                CellRecord3 record = (CellRecord3)owner;
                cellData = record.GetCellData();
                if (cellData != null && cellData.GetNodeState() != null)
                {
                    source = cellData.GetNodeState().PeekNodeList();
                }
            }
            if (source != null)
            {
                attrList.CopyFrom(source);
            }
        }
    }

    private void EnsureAttributeRecord()
    {
        if (attributeRecord == null)
        {
            attributeRecord = new AttributeRecord(BuildLocator(), this);
            CellData cellData = null;
            AttributeRecord source = null;
            if (owner != null && owner is CellRecord3)
            {
                CellRecord3 record = (CellRecord3)owner;
                cellData = record.GetCellData();
                if (cellData != null && cellData.GetNodeState() != null)
                {
                    source = cellData.GetNodeState().PeekNodeSet();
                }
            }
            if (source != null)
            {
                attributeRecord.CopyFrom(source);
            }
        }
    }

    private void EnsureAttributeBuilder()
    {
        if (attributeBuilder == null)
        {
            // The builder is bound to the owner itself, not to the workbook context.
            attributeBuilder = new AttributeBuilder(owner, this);
            CellData cellData = null;
            AttributeBuilder source = null;
            if (owner != null && owner is CellRecord3)
            {
                CellRecord3 record = (CellRecord3)owner;
                cellData = record.GetCellData();
                if (cellData != null && cellData.GetNodeState() != null)
                {
                    source = cellData.GetNodeState().PeekValueBinding();
                }
            }
            if (source != null)
            {
                attributeBuilder.CopyFrom(source);
            }
        }
    }

    /// <summary>
    /// Creates or resets the objects the owner's token kind needs; kinds not listed leave the state
    /// unchanged. Unlike SetFlagged and SetRetained, the Kind13 and Kind61/Kind62 branches set
    /// their booleans and bits without clearing the active switch.
    /// </summary>
    internal void Refresh()
    {
        TokenKind kind = ResolveStateCode();
        switch (kind)
        {
            case TokenKind.Kind13:
                flagged = true;
                SetFlagBit(value: true);
                EnsureAttributeRecord();
                EnsureAttrList();
                ValueBindingProperty().InitializeFor(ResolveStateCode());
                break;
            case TokenKind.Kind12:
            case TokenKind.Kind64:
                EnsureAttributeRecord();
                ValueBindingProperty().InitializeFor(ResolveStateCode());
                break;
            case TokenKind.Kind35:
            case TokenKind.Kind36:
            case TokenKind.Kind47:
            case TokenKind.Kind48:
                // Any existing handler is replaced by a fresh one here and in the Kind44 branch.
                handler = new NodeHandler(this);
                break;
            case TokenKind.Kind61:
            case TokenKind.Kind62:
                retained = true;
                SetComplete(value: true);
                EnsureAttributeRecord();
                ValueBindingProperty().InitializeFor(ResolveStateCode());
                break;
            case TokenKind.Kind60:
                // NodeSetProperty creates the attribute record if needed before it is disabled.
                NodeSetProperty().SetEnabled(false);
                ValueBindingProperty().InitializeFor(ResolveStateCode());
                break;
            case TokenKind.Kind44:
                handler = new NodeHandler(this);
                handler.Initialize(0);
                break;
            case TokenKind.Kind37:
            case TokenKind.Kind38:
            case TokenKind.Kind39:
            case TokenKind.Kind57:
                ValueBindingProperty().InitializeFor(ResolveStateCode());
                break;
        }
    }
}
