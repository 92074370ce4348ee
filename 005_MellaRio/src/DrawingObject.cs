/*
 * Holds the settings of one drawing object owned by a CellRecordList: range-checked numeric
 * values, flags whose effect depends on the object kind, and link, border and collection objects
 * that are created on demand. The constructor that takes a kind calls Initialize, which first
 * applies kind-specific defaults and then creates or clears the group. Setting ObjectKind to a new
 * value repeats both steps, while SetObjectKindSilently skips them. CopyFrom takes another
 * object's state and rebuilds each sub-object as a new instance tied to this object's owner
 * instead of sharing references. The lazy properties create their sub-object on first read, while
 * the Get* methods return the field as it is, possibly null.
 */
using System;

internal partial class DrawingObject
{
    /// <summary>
    /// Supplies the mjv() value passed to every sub-object created here, and is the list that Index
    /// searches.
    /// </summary>
    private CellRecordList owner;
    internal byte[] rawData;
    private CellRecord3 group;
    private RecordKind objectKind;
    private bool isReadOnly;
    private bool isEnabled;
    private AttributeNode primaryLink;
    private bool isAllowed;
    private AttributeNode secondaryLink;
    private bool isLocked;
    private AttributeNode tertiaryLink;
    private bool isVisible;
    private CellBorderInfo formatStyle;
    private CellBorderInfo formatOverride;
    private bool isDirty;
    private int rotation;
    private int transparency;
    /// <summary>
    /// These initializers run for both constructors; ApplyDefaults only overrides transparency,
    /// isDirty, isAllowed and skew for particular kinds and leaves the rest at these values.
    /// </summary>
    private int leftMargin = 150;
    private int scale = 75;
    private bool isAutoScale = true;
    private DateValue textFormat;
    private AnchorPosition anchor;
    private bool isHidden;
    private double scaleFactor = 1.0;
    private int spacing = 100;
    private bool isUpdating;
    private int skew = 50;
    private bool isEditable = true;
    private bool isRepeatable = true;
    private AttributeNode defaultLink;
    private ChartGroup2 childCollection;
    private ChartGroup2 shapeCollection;
    private ChartGroup2 commentCollection;
    private ChartGroup2 pictureCollection;
    internal CellRecordList Owner
    {
        get
        {
            return this.owner;
        }
    }
    /// <summary>
    /// Fields are assigned before Initialize because ApplyDefaults and CreateGroup both switch on
    /// objectKind.
    /// </summary>
    internal DrawingObject(CellRecordList owner, RecordKind objectKind, bool isReadOnly)
    {
        this.owner = owner;
        this.objectKind = objectKind;
        this.isReadOnly = isReadOnly;
        this.Initialize();
    }
    internal void Initialize()
    {
        this.ApplyDefaults();
        this.CreateGroup();
    }
    /// <summary>
    /// Only sets values and never resets them, so after a kind change a value set for the previous
    /// kind stays in place; for example, skew stays 0 after moving from Kind44 to a kind in the
    /// default case instead of returning to 50.
    /// </summary>
    internal void ApplyDefaults()
    {
        switch (this.objectKind)
        {
            case RecordKind.Kind7:
            case RecordKind.Kind8:
            case RecordKind.Kind10:
            case RecordKind.Kind11:
            case RecordKind.Kind15:
            case RecordKind.Kind16:
            case RecordKind.Kind19:
            case RecordKind.Kind20:
            case RecordKind.Kind22:
            case RecordKind.Kind23:
            case RecordKind.Kind25:
            case RecordKind.Kind26:
            case RecordKind.Kind29:
            case RecordKind.Kind30:
            case RecordKind.Kind32:
            case RecordKind.Kind33:
            case RecordKind.Kind51:
            case RecordKind.Kind52:
            case RecordKind.Kind54:
            case RecordKind.Kind55:
                this.transparency = 100;
                return;
            case RecordKind.Kind35:
            case RecordKind.Kind36:
                this.isDirty = true;
                return;
            case RecordKind.Kind44:
            case RecordKind.Kind45:
            case RecordKind.Kind47:
            case RecordKind.Kind48:
                this.isDirty = true;
                this.skew = 0;
                return;
            // Kind46 and Kind49 also turn on isAllowed, which the IsAllowed getter exposes because
            // both kinds are in its permitted list.
            case RecordKind.Kind46:
            case RecordKind.Kind49:
                this.isAllowed = true;
                this.isDirty = true;
                this.skew = 0;
                return;
            default:
                return;
        }
    }
    internal CellRecord3 Group
    {
        get
        {
            return this.group;
        }
        set
        {
            this.group = value;
        }
    }
    internal CellRecord3 GetGroup()
    {
        return this.group;
    }
    /// <summary>
    /// For the listed kinds a new CellRecord3 is bound to this object and otn is called on it; any
    /// other kind gets a null group, so GetItem, GetLink, GetRenderer and GetHandler return null
    /// for it.
    /// </summary>
    private void CreateGroup()
    {
        switch (this.objectKind)
        {
            case RecordKind.Kind13:
            case RecordKind.Kind21:
            case RecordKind.Kind22:
            case RecordKind.Kind23:
            case RecordKind.Kind24:
            case RecordKind.Kind25:
            case RecordKind.Kind26:
            case RecordKind.Kind27:
            case RecordKind.Kind28:
            case RecordKind.Kind29:
            case RecordKind.Kind30:
            case RecordKind.Kind31:
            case RecordKind.Kind32:
            case RecordKind.Kind33:
            case RecordKind.Kind34:
            case RecordKind.Kind36:
            case RecordKind.Kind37:
            case RecordKind.Kind38:
            case RecordKind.Kind39:
            case RecordKind.Kind44:
            case RecordKind.Kind46:
            case RecordKind.Kind47:
            case RecordKind.Kind48:
            case RecordKind.Kind49:
            case RecordKind.Kind50:
            case RecordKind.Kind51:
            case RecordKind.Kind52:
            case RecordKind.Kind53:
            case RecordKind.Kind54:
            case RecordKind.Kind55:
            case RecordKind.Kind56:
            case RecordKind.Kind57:
            case RecordKind.Kind60:
            case RecordKind.Kind61:
            case RecordKind.Kind62:
            case RecordKind.Kind64:
                this.group = new CellRecord3(this);
                this.group.otn();
                return;
            default:
                this.group = null;
                return;
        }
    }
    /// <summary>
    /// Skips Initialize, so objectKind keeps its default enum value, the group stays null and no
    /// kind defaults are applied until CopyFrom or the setters fill the object.
    /// </summary>
    internal DrawingObject(CellRecordList owner)
    {
        this.owner = owner;
    }
    /// <summary>
    /// Copies the plain values first, then rebuilds each sub-object with the owner's mjv() and
    /// fills it through aret, abci, oss or flw. A field whose source counterpart is null is left as
    /// it was, not cleared.
    /// </summary>
    internal void CopyFrom(DrawingObject source)
    {
        this.objectKind = source.objectKind;
        this.isReadOnly = source.isReadOnly;
        this.rotation = source.rotation;
        this.leftMargin = source.leftMargin;
        this.isDirty = source.isDirty;
        this.transparency = source.transparency;
        this.isReadOnly = source.isReadOnly;
        this.skew = source.skew;
        this.isUpdating = source.isUpdating;
        this.isLocked = source.isLocked;
        this.isEditable = source.isEditable;
        this.isHidden = source.isHidden;
        this.spacing = source.spacing;
        this.isAutoScale = source.isAutoScale;
        this.scale = source.scale;
        this.anchor = source.anchor;
        this.textFormat = source.textFormat;
        this.scaleFactor = source.scaleFactor;
        // isLocked was copied a few lines above, so this checks the source's flag; if the source
        // has a tertiaryLink but isLocked is false, the link is not copied.
        if (this.isLocked && source.tertiaryLink != null)
        {
            this.tertiaryLink = new AttributeNode(this.owner.mjv(), this);
            this.tertiaryLink.aret(source.tertiaryLink);
        }
        this.isEnabled = source.isEnabled;
        if (this.isEnabled && source.primaryLink != null)
        {
            this.primaryLink = new AttributeNode(this.owner.mjv(), this);
            this.primaryLink.aret(source.primaryLink);
        }
        this.isAllowed = source.isAllowed;
        if (this.isAllowed && source.secondaryLink != null)
        {
            this.secondaryLink = new AttributeNode(this.owner.mjv(), this);
            this.secondaryLink.aret(source.secondaryLink);
        }
        this.isRepeatable = source.isRepeatable;
        if (this.isRepeatable && source.defaultLink != null)
        {
            this.defaultLink = new AttributeNode(this.owner.mjv(), this);
            this.defaultLink.aret(source.defaultLink);
        }
        this.isVisible = source.isVisible;
        // Both border objects depend on isVisible; with isVisible false neither is copied, even
        // when the source has them.
        if (this.isVisible)
        {
            if (source.formatStyle != null)
            {
                this.formatStyle = new CellBorderInfo(this.owner.mjv());
                this.formatStyle.abci(source.formatStyle);
            }
            if (source.formatOverride != null)
            {
                this.formatOverride = new CellBorderInfo(this.owner.mjv());
                this.formatOverride.abci(source.formatOverride);
            }
        }
        // An existing group is reused and overwritten by oss; a group created here does not get
        // the otn call that CreateGroup makes.
        if (source.group != null)
        {
            if (this.group == null)
            {
                this.group = new CellRecord3(this);
            }
            this.group.oss(source.group);
        }
        // Each collection is replaced by a new instance when the source has one, using the same
        // CollectionKind values as the matching lazy properties below.
        if (source.childCollection != null)
        {
            this.childCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind12);
            this.childCollection.flw(source.childCollection);
        }
        if (source.shapeCollection != null)
        {
            this.shapeCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind13);
            this.shapeCollection.flw(source.shapeCollection);
        }
        if (source.commentCollection != null)
        {
            this.commentCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind14);
            this.commentCollection.flw(source.commentCollection);
        }
        if (source.pictureCollection != null)
        {
            this.pictureCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind15);
            this.pictureCollection.flw(source.pictureCollection);
        }
    }
    /// <summary>
    /// GetItem and the three getters after it pass through to the group and return null when the
    /// current kind has no group.
    /// </summary>
    internal AttributeRecord GetItem ()
    {
        if (this.group != null)
        {
            return this.group.otg();
        }
        return null;
    }
    internal AttributeNode GetLink ()
    {
        if (this.group != null)
        {
            return this.group.otc();
        }
        return null;
    }
    internal CellFormat7 GetRenderer ()
    {
        if (this.group != null)
        {
            return this.group.otd();
        }
        return null;
    }
    internal ObjectHandler GetHandler ()
    {
        if (this.group != null)
        {
            return this.group.ote();
        }
        return null;
    }
    internal RecordKind ObjectKind
    {
        get
        {
            return this.objectKind;
        }
        // Initialize runs only when the kind really changes, so assigning the same kind keeps the
        // existing group and current values.
        set
        {
            if (this.objectKind != value)
            {
                this.objectKind = value;
                this.Initialize();
            }
        }
    }
    /// <summary>
    /// Leaves the group and defaults untouched, so the group may not match the new kind until
    /// Initialize runs.
    /// </summary>
    internal void SetObjectKindSilently(RecordKind value)
    {
        this.objectKind = value;
    }
    /// <summary>
    /// Finds the position by reference equality with a linear scan of the owner, and throws
    /// RecordException when this object is not in that list.
    /// </summary>
    internal int Index
    {
        get
        {
            for (int index = 0; index < this.owner.Count; index++)
            {
                if (this == this.owner.mjv(index))
                {
                    return index;
                }
            }
            throw new RecordException(ErrorCode.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﾬﾮﾰ\ufeb6", 4));
        }
    }
    /// <summary>
    /// Scans every RangeCell returned by owner.mjv().rpe() and counts those whose auiq() is this
    /// object, so the cost grows with the number of cells.
    /// </summary>
    internal int ItemCount
    {
        get
        {
            int count = 0;
            foreach (RangeCell cell in this.owner.mjv().rpe())
            {
                if (cell.auiq() == this)
                {
                    count++;
                }
            }
            return count;
        }
    }
    public bool IsReadOnly
    {
        get
        {
            return this.isReadOnly;
        }
        set
        {
            if (this.isReadOnly != value)
            {
                this.isReadOnly = value;
            }
        }
    }
    /// <summary>
    /// For kinds that AttributeRules.amnr rejects, the getter reports false whatever is stored and
    /// the setter does nothing; SetEnabledSilently bypasses this check.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            if (AttributeRules.amnr(this.objectKind))
            {
                return this.isEnabled;
            }
            return false;
        }
        set
        {
            if (AttributeRules.amnr(this.objectKind))
            {
                this.isEnabled = value;
            }
        }
    }
    internal void SetEnabledSilently(bool value)
    {
        this.isEnabled = value;
    }
    /// <summary>
    /// Reading this creates the link, so GetPrimaryLink is non-null afterwards and CopyFrom will
    /// copy it when isEnabled is true.
    /// </summary>
    public AttributeNode PrimaryLink
    {
        get
        {
            if (this.primaryLink == null)
            {
                this.primaryLink = new AttributeNode(this.owner.mjv(), this);
            }
            return this.primaryLink;
        }
    }
    /// <summary>
    /// Permitted for six kinds only; for any other kind the getter returns false and the setter
    /// ignores the value, although SetAllowedSilently can still store one.
    /// </summary>
    public bool IsAllowed
    {
        get
        {
            switch (this.objectKind)
            {
                case RecordKind.Kind7:
                case RecordKind.Kind8:
                case RecordKind.Kind15:
                case RecordKind.Kind16:
                case RecordKind.Kind46:
                case RecordKind.Kind49:
                    return this.isAllowed;
                default:
                    return false;
            }
        }
        set
        {
            switch (this.objectKind)
            {
                case RecordKind.Kind7:
                case RecordKind.Kind8:
                case RecordKind.Kind15:
                case RecordKind.Kind16:
                case RecordKind.Kind46:
                case RecordKind.Kind49:
                    this.isAllowed = value;
                    return;
                default:
                    return;
            }
        }
    }
    internal void SetAllowedSilently(bool value)
    {
        this.isAllowed = value;
    }
    public AttributeNode SecondaryLink
    {
        get
        {
            if (this.secondaryLink == null)
            {
                this.secondaryLink = new AttributeNode(this.owner.mjv(), this);
            }
            return this.secondaryLink;
        }
    }
    /// <summary>
    /// Unlike IsEnabled and IsVisible, this flag is accepted when either amnr or amna approves the
    /// kind.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            if (AttributeRules.amnr(this.objectKind) || AttributeRules.amna(this.objectKind))
            {
                return this.isLocked;
            }
            return false;
        }
        set
        {
            if (AttributeRules.amnr(this.objectKind) || AttributeRules.amna(this.objectKind))
            {
                this.isLocked = value;
            }
        }
    }
    internal void SetLockedSilently(bool value)
    {
        this.isLocked = value;
    }
    public AttributeNode TertiaryLink
    {
        get
        {
            if (this.tertiaryLink == null)
            {
                this.tertiaryLink = new AttributeNode(this.owner.mjv(), this);
            }
            return this.tertiaryLink;
        }
    }
    /// <summary>
    /// Also controls whether CopyFrom copies FormatStyle and FormatOverride.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            if (AttributeRules.amnr(this.objectKind))
            {
                return this.isVisible;
            }
            return false;
        }
        set
        {
            if (AttributeRules.amnr(this.objectKind))
            {
                this.isVisible = value;
            }
        }
    }
    internal void SetVisibleSilently(bool value)
    {
        this.isVisible = value;
    }
    /// <summary>
    /// Created on first read, while GetFormatStyle returns null until then; the same holds for
    /// FormatOverride and GetFormatOverride.
    /// </summary>
    internal CellBorderInfo FormatStyle
    {
        get
        {
            if (this.formatStyle == null)
            {
                this.formatStyle = new CellBorderInfo(this.owner.mjv());
            }
            return this.formatStyle;
        }
    }
    public CellBorderInfo FormatOverride
    {
        get
        {
            if (this.formatOverride == null)
            {
                this.formatOverride = new CellBorderInfo(this.owner.mjv());
            }
            return this.formatOverride;
        }
    }
    internal CellBorderInfo GetFormatStyle()
    {
        return this.formatStyle;
    }
    internal CellBorderInfo GetFormatOverride()
    {
        return this.formatOverride;
    }
    public bool IsDirty
    {
        get
        {
            return this.isDirty;
        }
        set
        {
            this.isDirty = value;
        }
    }
    /// <summary>
    /// Accepts 0 to 500 inclusive, for example 500 is stored and 501 throws ArgumentException; the
    /// default is 150.
    /// </summary>
    public int LeftMargin
    {
        get
        {
            return this.leftMargin;
        }
        set
        {
            if (value < 0 || value > 500)
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﾣﾥ\ufea5\ufeaf\ufea9\ufeab\ufea1\ufea7\ufea8\ufeaa\ufeb0=\ufeac\ufeaf\ufea9\ufea3\ufea4=\ufeaf\ufe99\ufeae\ufea3\ufeb4\ufea7\ufea8", 6));
            }
            this.leftMargin = value;
        }
    }
    /// <summary>
    /// Accepts 0 to 360 inclusive, so both 0 and 360 are stored; 361 or -1 throws
    /// ArgumentException.
    /// </summary>
    public int Rotation
    {
        get
        {
            return this.rotation;
        }
        set
        {
            if (value < 0 || value > 360)
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﾩﾫﾥ﻽ﾥ\ufebb\ufe99\ufeae\ufea3\ufeb4\ufea7\ufea8", 4));
            }
            this.rotation = value;
        }
    }
    /// <summary>
    /// Accepts -100 to 100 inclusive, and an out-of-range value throws RecordException rather than
    /// ArgumentException; ApplyDefaults sets 100 for many kinds.
    /// </summary>
    public int Transparency
    {
        get
        {
            return this.transparency;
        }
        set
        {
            if (value < -100 || value > 100)
            {
                throw new RecordException(ErrorCode.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﾰﾲﾬﻴﻬﻰﻯﺊﻴﻰ\ufe99\ufeae\ufea3\ufeb4\ufea7\ufea8", 9));
            }
            this.transparency = value;
        }
    }
    /// <summary>
    /// Accepts 5 to 200 inclusive, for example 4 throws RecordException and the default 75 is
    /// within range.
    /// </summary>
    public int Scale
    {
        get
        {
            return this.scale;
        }
        set
        {
            if (value < 5 || value > 200)
            {
                throw new RecordException(ErrorCode.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﾴﾶﾰﻮﻴﻮ\ufe8c\ufeae\ufea3\ufeb4\ufea7\ufea8", 7));
            }
            this.scale = value;
        }
    }
    public DateValue TextFormat
    {
        get
        {
            return this.textFormat;
        }
        set
        {
            this.textFormat = value;
        }
    }
    /// <summary>
    /// Has no range check, and any assignment clears isAutoScale; setting IsAutoScale back to true
    /// afterwards does not restore the earlier factor.
    /// </summary>
    public double ScaleFactor
    {
        get
        {
            return this.scaleFactor;
        }
        set
        {
            this.scaleFactor = value;
            this.isAutoScale = false;
        }
    }
    internal bool IsAutoScale
    {
        get
        {
            return this.isAutoScale;
        }
        set
        {
            this.isAutoScale = value;
        }
    }
    /// <summary>
    /// Accepts 0 to 300 inclusive and throws ArgumentException otherwise; the default is 100.
    /// </summary>
    public int Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            if (value < 0 || value > 300)
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﾵ\ufea5ﻮﻸ\ufea5ﻳ\ufe99\ufeae\ufea3\ufeb4\ufea7\ufea8", 14));
            }
            this.spacing = value;
        }
    }
    public AnchorPosition Anchor
    {
        get
        {
            return this.anchor;
        }
        set
        {
            this.anchor = value;
        }
    }
    public bool IsHidden
    {
        get
        {
            return this.isHidden;
        }
        set
        {
            this.isHidden = value;
        }
    }
    /// <summary>
    /// Accepts 0 or any value from 10 to 90, for example 0, 10 and 90 are stored while 5 and 91
    /// throw RecordException; the default is 50, and ApplyDefaults sets 0 for some kinds.
    /// </summary>
    public int Skew
    {
        get
        {
            return this.skew;
        }
        set
        {
            if (value == 0 || value >= 10 && value <= 90)
            {
                this.skew = value;
                return;
            }
            throw new RecordException(ErrorCode.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﻹﻻ﻽ﻩﻷ\ufeb5\ufeb6\ufeb5\ufeb6\ufe97\ufe9d\ufe9e\ufe96\ufe9d\ufe9e\ufea9\ufeae\ufea3\ufeb4\ufea7\ufea8", 0));
        }
    }
    internal bool IsUpdating
    {
        get
        {
            return this.isUpdating;
        }
        set
        {
            this.isUpdating = value;
        }
    }
    public bool IsEditable
    {
        get
        {
            return this.isEditable;
        }
        set
        {
            this.isEditable = value;
        }
    }
    internal bool IsRepeatable
    {
        get
        {
            return this.isRepeatable;
        }
        set
        {
            this.isRepeatable = value;
        }
    }
    /// <summary>
    /// Created on first read; CopyFrom copies it only while isRepeatable is true, which is its
    /// default.
    /// </summary>
    internal AttributeNode DefaultLink
    {
        get
        {
            if (this.defaultLink == null)
            {
                this.defaultLink = new AttributeNode(this.owner.mjv(), this);
            }
            return this.defaultLink;
        }
    }
    /// <summary>
    /// These raw getters let callers test whether a link exists without the lazy properties
    /// creating one.
    /// </summary>
    internal AttributeNode GetDefaultLink()
    {
        return this.defaultLink;
    }
    internal AttributeNode GetTertiaryLink()
    {
        return this.tertiaryLink;
    }
    internal AttributeNode GetPrimaryLink()
    {
        return this.primaryLink;
    }
    internal AttributeNode GetSecondaryLink()
    {
        return this.secondaryLink;
    }
    /// <summary>
    /// The four collections differ only in CollectionKind (Kind12 to Kind15), and each is created
    /// on first read.
    /// </summary>
    internal ChartGroup2 ChildCollection
    {
        get
        {
            if (this.childCollection == null)
            {
                this.childCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind12);
            }
            return this.childCollection;
        }
    }
    internal ChartGroup2 ShapeCollection
    {
        get
        {
            if (this.shapeCollection == null)
            {
                this.shapeCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind13);
            }
            return this.shapeCollection;
        }
    }
    internal ChartGroup2 CommentCollection
    {
        get
        {
            if (this.commentCollection == null)
            {
                this.commentCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind14);
            }
            return this.commentCollection;
        }
    }
    internal ChartGroup2 PictureCollection
    {
        get
        {
            if (this.pictureCollection == null)
            {
                this.pictureCollection = new ChartGroup2(this.owner.mjv(), this, CollectionKind.Kind15);
            }
            return this.pictureCollection;
        }
    }
}
