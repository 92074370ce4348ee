/*
 * Holds the settings of one element owned by a SheetRenderer2: two optional values with their
 * flags, a scale and factor pair, alignment, an amount with its unit, a column range, visibility
 * with a data-binding object, and lazily built sub-objects for format, page setup, drawing,
 * shadow, glow, labels, error bars and trendlines. Several public setters check or convert their
 * input and clear a matching auto or default flag. The internal Store* methods write the raw field
 * with no check and no flag change. Each Peek* method returns its sub-object or null without
 * creating it. CopyFrom clones another instance's state into this one.
 */
using System.Runtime.CompilerServices;
using System.Collections;
using System;
internal partial class ShapeProperties {
    internal string Name="";
    internal ArrayList Items;
    private SheetRenderer2 owner;
    private ShapeKind kind;
    private ChoiceKind2 position=ChoiceKind2.Auto;
    private AreaFill pageSetup;
    /// <summary>
    /// Once set through NumericValue, this holds either a double or a DateTime. StoreNumericValue
    /// can put any object here.
    /// </summary>
    private object numericValue;
    /// <summary>
    /// Starts true and is set back to true by a null NumericValue. Any accepted value sets it to
    /// false.
    /// </summary>
    private bool hasNumeric=true;
    private bool hasText=true;
    private object altValue;
    private bool isAuto=true;
    /// <summary>
    /// Stays 0 until Scale, StoreScale, LeftLine or CopyFrom writes it. isAuto is cleared by the
    /// Scale and LeftLine setters.
    /// </summary>
    private double scale;
    private bool isDefault=true;
    private double factor;
    private BorderInfo format;
    private Alignment4 horizontalAlign=Alignment4.Center;
    private Alignment4 verticalAlign=Alignment4.Far;
    private BorderStyle6 orientation=BorderStyle6.Horizontal;
    private double amount;
    internal bool IsManual;
    private Alignment2 amountUnit;
    /// <summary>
    /// Set by the alignment and orientation setters and by the first read of Children. Within this
    /// class it is cleared only when CopyFrom copies a false value.
    /// </summary>
    private bool isDirty;
    private double fontSize=10;
    private bool isLocked;
    private bool isSelected;
    private bool isEnabled=true;
    private CellValueReader children;
    /// <summary>
    /// The StartColumn and EndColumn setters keep these in the range 1 to 31999. The Store method
    /// writes startColumn raw.
    /// </summary>
    private int startColumn=1;
    private bool isStacked=true;
    private int endColumn=1;
    /// <summary>
    /// While target is None, dataBinding may be dropped. A change away from None can create a fresh
    /// binding (see Target).
    /// </summary>
    private BorderKind3 target;
    private OleObject dataBinding;
    private bool isVisible=true;
    private CellData drawing;
    internal bool IsFixed;
    private BorderStyle4 fill;
    private Alignment5 outline;
    private bool isOutlineAuto=true;
    private Alignment5 leftLine;
    private Alignment5 rightLine;
    private bool isAltered;
    private bool isSelectable=true;
    private BorderInfo shadow;
    private BorderInfo glow;
    private CanvasNode labels;
    private CanvasNode errorBars;
    private CanvasNode trendlines;
    /// <summary>
    /// Only the Primary kind starts with amount 1; every other kind starts at 0. The altered flag
    /// is applied through the IsAltered property.
    /// </summary>
    internal ShapeProperties(ShapeKind kind,bool altered,SheetRenderer2 owner)
 {
        this.owner=owner;
        this.kind=kind;
        if (kind==ShapeKind.Primary)
        {
            amount=1;
        }
        IsAltered=altered;
    }
    internal SheetRenderer2 Owner
    {
        get
        {
            return owner;
        }
    }
    internal ShapeKind Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind=value;
        }
    }
    internal ChoiceKind2 Position
    {
        get
        {
            return position;
        }
        set
        {
            position=value;
        }
    }
    /// <summary>
    /// Created on first read with this instance and its owner, so later reads return the same
    /// object.
    /// </summary>
    public AreaFill PageSetup
    {
        get
        {
            if (pageSetup==null)
            {
                pageSetup=new AreaFill(owner,this);
            }
            return pageSetup;
        }
    }
    internal AreaFill PeekPageSetup()
    {
        return pageSetup;
    }
    /// <summary>
    /// Reads the same flag as HasNumeric, which is true while no numeric value has been accepted.
    /// </summary>
    internal bool IsNumericSet
    {
        get
        {
            return hasNumeric;
        }
    }
    public bool HasNumeric
    {
        get
        {
            return hasNumeric;
        }
        set
        {
            hasNumeric=value;
        }
    }
    /// <summary>
    /// The setter normalises every numeric type to a boxed double, so readers only meet double or
    /// DateTime. For example, (short)5 is stored as 5.0. A null value does not clear the stored
    /// object; it only sets hasNumeric back to true.
    /// </summary>
    public object NumericValue
    {
        get
        {
            return numericValue;
        }
        set
        {
            if (value==null)
            {
                hasNumeric=true;
                return;
            }
            // The switch runs on the runtime type of the boxed argument, not on the declared
            // object type.
            switch (System.Type.GetTypeCode(((object)value).GetType()))
            {
                case TypeCode.Single:
                    numericValue=(double)((float)value);
                    hasNumeric=false;
                    break;
                case TypeCode.UInt16:
                    numericValue=(double)((ushort)value);
                    hasNumeric=false;
                    break;
                case TypeCode.UInt64:
                    numericValue=(double)((ulong)value);
                    hasNumeric=false;
                    break;
                case TypeCode.UInt32:
                    numericValue=(double)((uint)value);
                    hasNumeric=false;
                    break;
                case TypeCode.Double:
                case TypeCode.DateTime:
                    numericValue=value;
                    hasNumeric=false;
                    break;
                case TypeCode.SByte:
                    numericValue=(double)((sbyte)value);
                    hasNumeric=false;
                    break;
                case TypeCode.Byte:
                    numericValue=(double)((byte)value);
                    hasNumeric=false;
                    break;
                case TypeCode.Int64:
                    numericValue=(double)((long)value);
                    hasNumeric=false;
                    break;
                case TypeCode.Decimal:
                    numericValue=(double)((decimal)value);
                    hasNumeric=false;
                    break;
                case TypeCode.Int16:
                    numericValue=(double)((short)value);
                    hasNumeric=false;
                    break;
                case TypeCode.Int32:
                    numericValue=(double)((int)value);
                    hasNumeric=false;
                    break;
                default:
                    // Types with no case here, such as Boolean, Char or String, throw and leave
                    // both the value and the flag unchanged.
                    throw new FormulaException(ErrorCode3.InvalidValue,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("AIA!tdqIbnv{mokbU^m~U~pv{qc]rknract\\~xRL+\\~xQS@\\~xXKL*",12));
            }
        }
    }
    /// <summary>
    /// Unlike the NumericValue setter, this does no type conversion and leaves hasNumeric as it
    /// was.
    /// </summary>
    internal void StoreNumericValue(object value)
    {
        numericValue=value;
    }
    internal void StoreAltValue(object value)
    {
        altValue=value;
    }
    public bool HasText
    {
        get
        {
            return hasText;
        }
        set
        {
            hasText=value;
        }
    }
    internal bool IsTextPresent
    {
        get
        {
            return hasText;
        }
    }
    /// <summary>
    /// Uses the same conversion rules as NumericValue, but drives hasText. A null value leaves
    /// altValue in place and sets hasText to true.
    /// </summary>
    public object AltValue
    {
        get
        {
            return altValue;
        }
        set
        {
            if (value==null)
            {
                hasText=true;
                return;
            }
            switch (System.Type.GetTypeCode(((object)value).GetType()))
            {
                case TypeCode.Single:
                    altValue=(double)((float)value);
                    hasText=false;
                    break;
                case TypeCode.UInt16:
                    altValue=(double)((ushort)value);
                    hasText=false;
                    break;
                case TypeCode.UInt64:
                    altValue=(double)((ulong)value);
                    hasText=false;
                    break;
                case TypeCode.UInt32:
                    altValue=(double)((uint)value);
                    hasText=false;
                    break;
                case TypeCode.Double:
                case TypeCode.DateTime:
                    altValue=value;
                    hasText=false;
                    break;
                case TypeCode.SByte:
                    altValue=(double)((sbyte)value);
                    hasText=false;
                    break;
                case TypeCode.Byte:
                    altValue=(double)((byte)value);
                    hasText=false;
                    break;
                case TypeCode.Int64:
                    altValue=(double)((long)value);
                    hasText=false;
                    break;
                case TypeCode.Decimal:
                    altValue=(double)((decimal)value);
                    hasText=false;
                    break;
                case TypeCode.Int16:
                    altValue=(double)((short)value);
                    hasText=false;
                    break;
                case TypeCode.Int32:
                    altValue=(double)((int)value);
                    hasText=false;
                    break;
                default:
                    throw new FormulaException(ErrorCode3.InvalidValue,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("AIA!tdqIbnv{mokbU^m~U~pv{qc]rknract\\~xRL+\\~xQS@\\~xXKL*",1));
            }
        }
    }
    public bool IsAuto
    {
        get
        {
            return isAuto;
        }
        set
        {
            isAuto=value;
        }
    }
    internal bool IsAutoInternal
    {
        get
        {
            return isAuto;
        }
    }
    /// <summary>
    /// Zero or negative values throw ArgumentException before any field changes. An accepted value
    /// also clears isAuto.
    /// </summary>
    public double Scale
    {
        get
        {
            return scale;
        }
        set
        {
            if (value<=0)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("PGA@p~OKLJLCLLPJ\\Ic~tnp]u`bm\\tvav\\obxm",15));
            }
            scale=value;
            isAuto=false;
        }
    }
    /// <summary>
    /// Skips the positive check and leaves isAuto untouched.
    /// </summary>
    internal void StoreScale(double value)
    {
        scale=value;
    }
    public bool IsDefault
    {
        get
        {
            return isDefault;
        }
        set
        {
            isDefault=value;
        }
    }
    internal bool IsDefaultInternal
    {
        get
        {
            return isDefault;
        }
    }
    /// <summary>
    /// Works like Scale: a value of 0 or below throws, and an accepted value clears isDefault.
    /// </summary>
    public double Factor
    {
        get
        {
            return factor;
        }
        set
        {
            if (value<=0)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MDJLOOSMe\\rlbRPLJOe\\tvavdxm\\}h~{k^L'^L'^ZnsEF;EF;]]Ss|EB3EB3Zfq]^L'^L'^ZnsEF:EF:]]Ss|EB4EB4Zfq]^L&^L&^ZnsEF;EF;]]Ss|EB2EB3Zfq]^L'^L'^ZnsEB2EB4Zfq]^L'^L'^ZnsEF;EF;]]Ss|EB3EB4Zfq]^L'^L'^ZnsEF:EF;]]Ss|EB3EB3Zfq]^L'^L'^ZnsEB3EB3Zfq]^L'^L'^ZnsEF;EF;]]Ss|EB4EB3Zfq]^L'^L'^Zns",2));
            }
            factor=value;
            isDefault=false;
        }
    }
    /// <summary>
    /// Skips the positive check and leaves isDefault untouched.
    /// </summary>
    internal void StoreFactor(double value)
    {
        factor=value;
    }
    /// <summary>
    /// Created on first read. CopyFrom also goes through this property, so copying a non-null
    /// source format creates this one.
    /// </summary>
    public BorderInfo Format
    {
        get
        {
            if (format==null)
            {
                format=new BorderInfo(owner,this);
            }
            return format;
        }
    }
    internal BorderInfo PeekFormat()
    {
        return format;
    }
    /// <summary>
    /// Every assignment marks the instance dirty, even when the value is unchanged.
    /// </summary>
    public Alignment4 HorizontalAlign
    {
        get
        {
            return horizontalAlign;
        }
        set
        {
            horizontalAlign=value;
            isDirty=true;
        }
    }
    public Alignment4 VerticalAlign
    {
        get
        {
            return verticalAlign;
        }
        set
        {
            verticalAlign=value;
            isDirty=true;
        }
    }
    public BorderStyle6 Orientation
    {
        get
        {
            return orientation;
        }
        set
        {
            orientation=value;
            isDirty=true;
        }
    }
    /// <summary>
    /// IsManual is cleared first, even when the value is later rejected. Kinds other than Primary
    /// and Secondary store nothing.
    /// </summary>
    public double Amount
    {
        get
        {
            return amount;
        }
        set
        {
            IsManual=false;
            switch (kind)
            {
                case ShapeKind.Primary:
                    // When ColorGroup.aljv returns false for the owner's ColorModeValue, the value
                    // is truncated toward zero. It is kept only if the result is within 1 to
                    // 31999. For example, 2.7 becomes 2, while 0.5 truncates to 0 and leaves
                    // amount and amountUnit unchanged.
                    if (!ColorGroup.aljv(owner.ColorModeValue()))
                    {
                        int whole=(int)value;
                        if (whole>=1&&whole<32000)
                        {
                            amount=(double)whole;
                            amountUnit=Alignment2.Fixed;
                        }
                    }
                    else
                    {
                        amount=value;
                        amountUnit=Alignment2.Fixed;
                    }
                    break;
                case ShapeKind.Secondary:
                    amount=value;
                    amountUnit=Alignment2.Fixed;
                    break;
            }
        }
    }
    /// <summary>
    /// Skips the Primary truncation and range check. It always forces the unit to Fixed and clears
    /// IsManual.
    /// </summary>
    internal void StoreAmount(double value)
    {
        amount=value;
        amountUnit=Alignment2.Fixed;
        IsManual=false;
    }
    /// <summary>
    /// Any unit other than Auto clears IsManual. Auto leaves IsManual as it was.
    /// </summary>
    public Alignment2 AmountUnit
    {
        get
        {
            return amountUnit;
        }
        set
        {
            amountUnit=value;
            if (value!=Alignment2.Auto)
            {
                IsManual=false;
            }
        }
    }
    /// <summary>
    /// Writes the same field as AmountUnit but never touches IsManual.
    /// </summary>
    public Alignment2 UnitKind
    {
        get
        {
            return amountUnit;
        }
        set
        {
            amountUnit=value;
        }
    }
    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
    }
    public double FontSize
    {
        get
        {
            return fontSize;
        }
        set
        {
            fontSize=value;
        }
    }
    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked=value;
        }
    }
    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected=value;
        }
    }
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled=value;
        }
    }
    /// <summary>
    /// The first read builds the reader over this instance and marks the instance dirty. Later
    /// reads return the same reader.
    /// </summary>
    public CellValueReader Children
    {
        get
        {
            if (children==null)
            {
                children=new CellValueReader(this);
                isDirty=true;
            }
            return children;
        }
    }
    internal CellValueReader PeekChildren()
    {
        return children;
    }
    /// <summary>
    /// Values outside 1 to 31999 throw. An accepted value also clears isStacked.
    /// </summary>
    public int StartColumn
    {
        get
        {
            return startColumn;
        }
        set
        {
            if (value<1||value>31999)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("AZlXF;XF;_Uhwop",4));
            }
            startColumn=value;
            isStacked=false;
        }
    }
    /// <summary>
    /// No range check, and isStacked is left as it is.
    /// </summary>
    internal void StoreStartColumn(int value)
    {
        startColumn=value;
    }
    internal bool IsStacked
    {
        get
        {
            return isStacked;
        }
        set
        {
            isStacked=value;
        }
    }
    public int EndColumn
    {
        get
        {
            return endColumn;
        }
        // Unlike StartColumn, an out-of-range value is ignored without an exception. For example,
        // 0 leaves the previous end column in place.
        set
        {
            if (value<1||value>31999)
            {
                return;
            }
            endColumn=value;
        }
    }
    public BorderKind3 Target
    {
        get
        {
            return target;
        }
        // Nothing happens when the value is unchanged. Switching to None drops the binding.
        // Switching from None to another value while visible replaces any existing binding with a
        // new one. A change between two non-None values keeps the current binding.
        set
        {
            if (target!=value)
            {
                if (value==BorderKind3.None)
                {
                    dataBinding=null;
                }
                else if (target==BorderKind3.None&&isVisible)
                {
                    dataBinding=new OleObject(this);
                }
                target=value;
            }
        }
    }
    /// <summary>
    /// Created on first read, whatever the current target or visibility.
    /// </summary>
    public OleObject DataBinding
    {
        get
        {
            if (dataBinding==null)
            {
                dataBinding=new OleObject(this);
            }
            return dataBinding;
        }
    }
    internal OleObject PeekDataBinding()
    {
        return dataBinding;
    }
    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
        // Setting true makes sure a binding exists. Setting false keeps any existing binding.
        set
        {
            if (value)
            {
                if (dataBinding==null)
                {
                    dataBinding=new OleObject(this);
                }
            }
            isVisible=value;
        }
    }
    /// <summary>
    /// Changes only the flag, without creating a binding as the IsVisible setter does.
    /// </summary>
    internal void StoreVisibility(bool value)
    {
        isVisible=value;
    }
    internal CellData PeekDrawing()
    {
        return drawing;
    }
    /// <summary>
    /// On first read, a Secondary instance passes 90 to acwi. Every new drawing then gets its
    /// binding and link set up before it is returned.
    /// </summary>
    public CellData Drawing
    {
        get
        {
            if (drawing==null)
            {
                drawing=new CellData(this);
                if (kind==ShapeKind.Secondary)
                {
                    drawing.acwi(90);
                }
                drawing.EnsureBinding().apyu(false);
                drawing.EnsureLink().ohn(AlignmentKind2.Center);
            }
            return drawing;
        }
    }
    public BorderStyle4 Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill=value;
        }
    }
    /// <summary>
    /// Assigning an outline also clears isOutlineAuto. StoreOutline leaves that flag alone.
    /// </summary>
    public Alignment5 Outline
    {
        get
        {
            return outline;
        }
        set
        {
            outline=value;
            isOutlineAuto=false;
        }
    }
    internal void StoreOutline(Alignment5 value)
    {
        outline=value;
    }
    internal bool IsOutlineAuto
    {
        get
        {
            return isOutlineAuto;
        }
        set
        {
            isOutlineAuto=value;
        }
    }
    /// <summary>
    /// A scale still at 0 is raised to 1, so the positive-scale rule of the Scale setter also holds
    /// here. isAuto is cleared just as a Scale assignment would clear it.
    /// </summary>
    public Alignment5 LeftLine
    {
        get
        {
            return leftLine;
        }
        set
        {
            if (scale==0)
            {
                scale=1;
            }
            leftLine=value;
            isAuto=false;
        }
    }
    internal void StoreLeftLine(Alignment5 value)
    {
        leftLine=value;
    }
    /// <summary>
    /// Mirrors LeftLine on the factor side: a factor of 0 becomes 1, and isDefault is cleared.
    /// </summary>
    public Alignment5 RightLine
    {
        get
        {
            return rightLine;
        }
        set
        {
            if (factor==0)
            {
                factor=1;
            }
            rightLine=value;
            isDefault=false;
        }
    }
    internal void StoreRightLine(Alignment5 value)
    {
        rightLine=value;
    }
    public bool IsAltered
    {
        get
        {
            return isAltered;
        }
        set
        {
            isAltered=value;
        }
    }
    /// <summary>
    /// Copies state field by field but keeps this instance's owner. Name, Items, position,
    /// pageSetup, IsManual and IsFixed are not copied. Sub-objects are rebuilt on this instance, or
    /// reused where a property returns an existing one, and then filled from the source.
    /// </summary>
    internal void CopyFrom(ShapeProperties source,CopyContext context)
    {
        kind=source.kind;
        if (source.format!=null)
        {
            Format.apxn(source.format);
        }
        else
        {
            format=null;
        }
        isSelectable=source.isSelectable;
        isAltered=source.isAltered;
        altValue=source.altValue;
        numericValue=source.numericValue;
        scale=source.scale;
        factor=source.factor;
        isAuto=source.isAuto;
        isDefault=source.isDefault;
        hasNumeric=source.hasNumeric;
        hasText=source.hasText;
        horizontalAlign=source.horizontalAlign;
        verticalAlign=source.verticalAlign;
        isDirty=source.isDirty;
        orientation=source.orientation;
        amount=source.amount;
        amountUnit=source.amountUnit;
        isLocked=source.isLocked;
        isSelected=source.isSelected;
        isEnabled=source.isEnabled;
        if (source.children!=null)
        {
            children=new CellValueReader(this);
            children.ajoh(source.children);
        }
        else
        {
            children=null;
        }
        startColumn=source.startColumn;
        endColumn=source.endColumn;
        target=source.target;
        isVisible=source.isVisible;
        // An existing binding on this instance is reused through the property and overwritten from
        // the source, not replaced.
        if (source.dataBinding!=null)
        {
            DataBinding.CopyFrom(source.dataBinding);
        }
        else
        {
            dataBinding=null;
        }
        if (source.drawing!=null)
        {
            drawing=new CellData(this);
            drawing.acwe(source.drawing,context);
        }
        else
        {
            drawing=null;
        }
        fill=source.fill;
        outline=source.outline;
        isOutlineAuto=source.isOutlineAuto;
        leftLine=source.leftLine;
        rightLine=source.rightLine;
        // Built directly rather than through Shadow, so apyu(false) from the lazy getter is not
        // applied before the copy.
        if (source.shadow!=null)
        {
            shadow=new BorderInfo(owner,this);
            shadow.apxn(source.shadow);
        }
        else
        {
            shadow=null;
        }
        // Goes through Glow, so a new glow first gets apyu(false) from the getter and then takes
        // the source's state.
        if (source.glow!=null)
        {
            Glow.apxn(source.glow);
        }
        else
        {
            glow=null;
        }
        // Unlike the fields above, labels, error bars and trendlines are not cleared when the
        // source has none. Any existing ones stay in place.
        if (source.labels!=null)
        {
            labels=new CanvasNode(owner,this,CanvasKind.Labels);
            labels.fjs(source.labels);
        }
        if (source.errorBars!=null)
        {
            errorBars=new CanvasNode(owner,this,CanvasKind.ErrorBars);
            errorBars.fjs(source.errorBars);
        }
        if (source.trendlines!=null)
        {
            trendlines=new CanvasNode(owner,this,CanvasKind.Trendlines);
            trendlines.fjs(source.trendlines);
        }
    }
    internal BorderInfo PeekShadow()
    {
        return shadow;
    }
    internal void StoreShadow(BorderInfo value)
    {
        shadow=value;
    }
    /// <summary>
    /// Created on first read and passed false through apyu before it is returned.
    /// </summary>
    public BorderInfo Shadow
    {
        get
        {
            if (shadow==null)
            {
                shadow=new BorderInfo(owner,this);
                shadow.apyu(false);
            }
            return shadow;
        }
    }
    internal BorderInfo PeekGlow()
    {
        return glow;
    }
    internal void StoreGlow(BorderInfo value)
    {
        glow=value;
    }
    /// <summary>
    /// Built the same way as Shadow: lazily, and with apyu(false) applied once at creation.
    /// </summary>
    public BorderInfo Glow
    {
        get
        {
            if (glow==null)
            {
                glow=new BorderInfo(owner,this);
                glow.apyu(false);
            }
            return glow;
        }
    }
    /// <summary>
    /// A Primary instance counts as attached only if it is the very object the owner returns from
    /// LeftBorder. A Secondary instance must be the one returned from RightBorder. Every other kind
    /// reports true.
    /// </summary>
    internal bool IsAttachedToOwner()
    {
        switch (kind)
        {
            case ShapeKind.Primary:
                return ReferenceEquals(owner.LeftBorder(),this);
            case ShapeKind.Secondary:
                return ReferenceEquals(owner.RightBorder(),this);
            default:
                return true;
        }
    }
    public bool IsSelectable
    {
        get
        {
            return isSelectable;
        }
        set
        {
            isSelectable=value;
        }
    }
    /// <summary>
    /// Each of these three properties creates its node on first read, tagged with its CanvasKind
    /// and tied to the owner and this instance.
    /// </summary>
    internal CanvasNode Labels
    {
        get
        {
            if (labels==null)
            {
                labels=new CanvasNode(owner,this,CanvasKind.Labels);
            }
            return labels;
        }
    }
    internal CanvasNode ErrorBars
    {
        get
        {
            if (errorBars==null)
            {
                errorBars=new CanvasNode(owner,this,CanvasKind.ErrorBars);
            }
            return errorBars;
        }
    }
    internal CanvasNode Trendlines
    {
        get
        {
            if (trendlines==null)
            {
                trendlines=new CanvasNode(owner,this,CanvasKind.Trendlines);
            }
            return trendlines;
        }
    }
}
