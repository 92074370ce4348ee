/// <summary>
/// Groups four internal helpers: a record with a fixed type code, an effect element that moves four
/// child nodes and five attributes between an element and its fields, a snapshot of three-D
/// settings filled from a format object, and a decoder that scales and shifts coordinates by a
/// width and height. ConstantSizeNode sets base.ber to the same constant that its override returns.
/// AnimationEffectElement is read by WriteElement and saved by the other override, using None, NaN
/// and null as unset markers. ThreeDFormat copies only the values its source defines, and
/// RangeDecoder does all of its arithmetic through AnimationEffectTables.ComputeLayout.
/// </summary>
internal class ConstantSizeNode : RecordBase  {

    // Fields
    internal const int DefaultValue = 0xf14c;

    // Constructors
    internal ConstantSizeNode() {
        // Keeps base.ber equal to DefaultValue and to the value the override returns.
        base.ber = 0xf14c;
    }

    /// <summary>
    /// Every argument goes to the base constructor, and base.ber is not assigned here.
    /// </summary>
    internal ConstantSizeNode(object parent, int recordType, int instance, int version, byte[] data) : base(parent, recordType, instance, version, data) {
    }

    // Methods
    internal override int __n5feceb66ffc86f38d952786c() {
        // Returns the constant no matter which constructor built the record.
        return 0xf14c;
    }
}
/// <summary>
/// Holds four optional child nodes and five attribute values, each with an unset marker (None, NaN
/// or null) that the constructor sets and the save path passes as its default.
/// </summary>
internal class AnimationEffectElement : EffectBase  {

    // Fields

    internal AlignmentKind2 alignmentValue;
    internal ElementNode firstChild;
    internal ElementNode secondChild;
    internal ElementNode firstNode;
    internal ElementNode lastNode;
    internal string nameValue;
    internal OutlineStyle outlineValue;
    internal string textValue;
    internal float ratioValue;
    /// <summary>
    /// These name tables are passed to bbg to convert enum values to and from attribute text, and
    /// the static constructor builds them once.
    /// </summary>
    private static readonly NamedIndexList alignmentNames;
    private static readonly NamedIndexList outlineNames;

    // Constructors
    internal AnimationEffectElement() {
        this.alignmentValue = AlignmentKind2.None;
        this.outlineValue = OutlineStyle.None;
        // NaN marks the ratio as unset, and the save path passes float.NaN beside it as the
        // default.
        this.ratioValue = float.NaN;
    }

    // Methods
    internal override void WriteElement(ElementNode element) {
        // LoadFromXml runs against the element's own namespace before the children and attributes
        // are copied into fields.
        LoadFromXml(element, Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), element.NamespaceURI);
        // All four children are looked up in the element's namespace and kept by reference, and
        // the save path appends them again in this order.
        this.firstNode = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), element.NamespaceURI);
        this.firstChild = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), element.NamespaceURI);
        this.secondChild = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), element.NamespaceURI);
        this.lastNode = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), element.NamespaceURI);
        // Enum attributes are read through their name tables with -1 as the fallback, and the
        // result is then cast to the enum.
        this.alignmentValue = (AlignmentKind2) element.bbg(AnimationEffectElement.alignmentNames, Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), string.Empty, -1);
        this.nameValue = element.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), string.Empty, null);
        this.outlineValue = (OutlineStyle) element.bbg(AnimationEffectElement.outlineNames, Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), string.Empty, -1);
        // Falls back to NaN, the same unset marker the constructor uses.
        this.ratioValue = element.bbk(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), string.Empty, float.NaN);
        this.textValue = element.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 11), string.Empty, null);
    }

    /// <summary>
    /// Mirrors WriteElement: it writes the base data, appends the stored children in the order
    /// first node, first child, second child, last node, and then writes the five attributes.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementNode element) {
        SaveToXml(element, Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 14), element.NamespaceURI);
        // Null children are skipped, so a child that was missing on read is not written back.
        if (this.firstNode != null) {
            element.AppendChild(this.firstNode);
        }
        if (this.firstChild != null) {
            element.AppendChild(this.firstChild);
        }
        if (this.secondChild != null) {
            element.AppendChild(this.secondChild);
        }
        if (this.lastNode != null) {
            element.AppendChild(this.lastNode);
        }
        // Passes -1 with the value, matching the -1 fallback used when reading.
        element.bbg(AnimationEffectElement.alignmentNames, Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 14), string.Empty, (int) this.alignmentValue, -1);
        element.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 14), string.Empty, this.nameValue);
        element.bbg(AnimationEffectElement.outlineNames, Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 14), string.Empty, (int) this.outlineValue, -1);
        // float.NaN goes beside ratioValue as the default, matching the unset marker.
        element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 14), string.Empty, this.ratioValue, float.NaN);
        element.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 14), string.Empty, this.textValue);
    }

    // Other Methods
    static AnimationEffectElement() {
        // Runs once before the type is first used, so both tables exist before any read or write.
        AnimationEffectElement.alignmentNames = new NamedIndexList(new string[] { Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 5), Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 5) });
        AnimationEffectElement.outlineNames = new NamedIndexList(new string[] { Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 5), Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 5) });
    }
}
/// <summary>
/// The getters return the held bevel, camera and light-rig objects themselves, not copies, so
/// changing a returned object changes this instance.
/// </summary>
internal class ThreeDFormat  {

    // Fields

    internal double Depth;
    internal Spire.Presentation.Drawing.BevelColorType bevelColorType;
    internal Spire.Presentation.ShapeBevelStyle topBevel;
    internal Spire.Presentation.ShapeBevelStyle bottomBevel;
    internal double Width;
    internal Spire.Presentation.Camera camera;
    internal double Altitude;
    internal Spire.Presentation.LightRig lightRig;
    internal Spire.Presentation.PresetMaterialType materialPreset;
    internal Spire.Presentation.Drawing.Backdrop backdrop;
    internal System.Drawing.Color topColor;
    internal System.Drawing.Color contourColor;
    internal bool hasBevel;
    internal float bevelScale;

    // Constructors
    internal ThreeDFormat() {
        // None stands for an unspecified material, and Load also skips a None source.
        this.materialPreset = Spire.Presentation.PresetMaterialType.None;
        // The bevels differ only in the constructor flag, and Load overwrites their three
        // properties without replacing the objects.
        this.topBevel = new Spire.Presentation.ShapeBevelStyle(true);
        this.bottomBevel = new Spire.Presentation.ShapeBevelStyle(false);
        this.camera = new Spire.Presentation.Camera();
        this.lightRig = new Spire.Presentation.LightRig();
        // The backdrop is created here, and Load does not change it.
        this.backdrop = new Spire.Presentation.Drawing.Backdrop();
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the objects Load writes into already
    /// exist.
    /// </summary>
    internal ThreeDFormat(Spire.Presentation.Drawing.FormatThreeD format, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform) : this() {
        this.Load(format, slide, transform);
    }

    // Methods
    internal void Load(Spire.Presentation.Drawing.FormatThreeD format, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform) {
        // A null format leaves every default unchanged.
        if (format == null) {
            return;
        }
        // NaN in the source means unspecified, so the field keeps its value; for example, acfk =
        // NaN leaves Depth at 0 on a new instance.
        if (!double.IsNaN(format.ShapeThreeD.acfk)) {
            this.Depth = format.ShapeThreeD.acfk;
        }
        if (!double.IsNaN(format.ShapeThreeD.acfn)) {
            this.Width = format.ShapeThreeD.acfn;
        }
        if (!double.IsNaN(format.ShapeThreeD.acfo)) {
            this.Altitude = format.ShapeThreeD.acfo;
        }
        // Copies each property into the existing bevel object, so references handed out earlier by
        // GetTopBevel stay current.
        if (format.ShapeThreeD.acfp != null) {
            this.topBevel.acrd = format.ShapeThreeD.acfp.acrd;
            this.topBevel.acre = format.ShapeThreeD.acfp.acre;
            this.topBevel.acrc = format.ShapeThreeD.acfp.acrc;
        }
        if (format.ShapeThreeD.acfq != null) {
            this.bottomBevel.acrd = format.ShapeThreeD.acfq.acrd;
            this.bottomBevel.acre = format.ShapeThreeD.acfq.acre;
            this.bottomBevel.acrc = format.ShapeThreeD.acfq.acrc;
        }
        // Colors are resolved against the slide and transform at load time, and a null source
        // leaves the color unchanged (Color.Empty on a new instance).
        if (format.ShapeThreeD.acfv != null) {
            this.topColor = format.ShapeThreeD.acfv.aboi(slide, transform);
        }
        if (format.ShapeThreeD.acfw != null) {
            this.contourColor = format.ShapeThreeD.acfw.aboi(slide, transform);
        }
        // Unlike the other settings, the bevel color type is copied even when it holds its
        // default.
        this.bevelColorType = format.ShapeThreeD.acfx;
        if (format.ablj != null) {
            this.camera.acrs = format.ablj.acrs;
            this.camera.acrr = format.ablj.acrr;
            this.camera.acrn = format.ablj.acrn;
            // The sorted list is cleared and then replaced by a shallow clone of the source when
            // one exists, so it ends up empty when the source has none.
            this.camera.acrt.Clear();
            if (format.ablj.acrt != null) {
                this.camera.acrt = (System.Collections.SortedList) format.ablj.acrt.Clone();
            }
            this.camera.acro = format.ablj.acro;
        }
        // Only these three light-rig values are copied.
        if (format.ablk != null) {
            this.lightRig.abzu = format.ablk.abzu;
            this.lightRig.abzq = format.ablk.abzq;
            this.lightRig.abzs = format.ablk.abzs;
        }
        // A source of None is treated as unspecified and keeps the current material.
        if (format.ShapeThreeD.acfy != Spire.Presentation.PresetMaterialType.None) {
            this.materialPreset = format.ShapeThreeD.acfy;
        }
    }

    public double GetDepth() {
        return this.Depth;
    }

    public double GetWidth() {
        return this.Width;
    }

    public double GetAltitude() {
        return this.Altitude;
    }

    /// <summary>
    /// Returns the held object, and edits made through it show in later Load results and getters.
    /// </summary>
    public Spire.Presentation.ShapeBevelStyle GetTopBevel() {
        return this.topBevel;
    }

    public Spire.Presentation.ShapeBevelStyle GetBottomBevel() {
        return this.bottomBevel;
    }

    public System.Drawing.Color GetTopColor() {
        return this.topColor;
    }

    public System.Drawing.Color GetContourColor() {
        return this.contourColor;
    }

    public Spire.Presentation.Drawing.BevelColorType GetBevelColorType() {
        return this.bevelColorType;
    }

    public Spire.Presentation.Camera GetCamera() {
        return this.camera;
    }

    public Spire.Presentation.LightRig GetLightRig() {
        return this.lightRig;
    }

    public Spire.Presentation.PresetMaterialType GetMaterialPreset() {
        return this.materialPreset;
    }
}
/// <summary>
/// Turns raw values into scaled and offset coordinates for a box of the given width and height,
/// passing the entries list to every ComputeLayout call.
/// </summary>
internal class RangeDecoder  {

    // Fields
    private const long ReferenceBase = -27273042329600L;
    /// <summary>
    /// These reference operands for the X and Y scale and offset sit just below ReferenceBase and
    /// are passed straight into ComputeLayout.
    /// </summary>
    private const long ScaleXReference = -27273042329602L;
    private const long ScaleYReference = -27273042329603L;
    private const long OffsetXReference = -27273042329608L;
    private const long OffsetYReference = -27273042329609L;
    private long width;
    private long height;

    // Constructors
    internal RangeDecoder(long width, long height) {
        this.width = width;
        this.height = height;
    }

    // Methods
    internal long DecodeValue(System.Collections.ArrayList entries, long value, AnimationEffectTables.CellFlags[] flags) {
        // NormalizeValue may rewrite this local by ref before scaling.
        long normalized = value;
        this.NormalizeValue(entries, ref normalized, flags);
        // Normalizes first, then multiply-divides with ScaleXReference and width, then applies the
        // add-subtract step with OffsetXReference, so the scaling happens before the offset.
        return AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, OffsetXReference, AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, normalized, ScaleXReference, this.width), 0L);
    }

    internal long DecodeAltValue(System.Collections.ArrayList entries, long value, AnimationEffectTables.CellFlags[] flags) {
        long normalized = value;
        this.NormalizeValue(entries, ref normalized, flags);
        // Uses the same pipeline as DecodeValue with the Y scale, Y offset and height.
        return AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, OffsetYReference, AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, normalized, ScaleYReference, this.height), 0L);
    }

    /// <summary>
    /// Applies only the X scaling, with no normalization or offset.
    /// </summary>
    internal long DecodeLow(System.Collections.ArrayList entries, long value, AnimationEffectTables.CellFlags[] flags) {
        return AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, value, ScaleXReference, this.width);
    }

    /// <summary>
    /// Applies only the Y scaling, with no normalization or offset.
    /// </summary>
    internal long DecodeHigh(System.Collections.ArrayList entries, long value, AnimationEffectTables.CellFlags[] flags) {
        return AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, value, ScaleYReference, this.height);
    }

    private void NormalizeValue(System.Collections.ArrayList entries, ref long value, AnimationEffectTables.CellFlags[] flags) {
        // Values at or above ReferenceBase pass through unchanged, and only values below it are
        // used to index flags.
        if (value >= ReferenceBase) {
            return;
        }
        // The index is the distance below ReferenceBase minus one: ReferenceBase - 1 gives index
        // 0, and ReferenceBase - 4 gives index 3.
        int index = (int) (ReferenceBase - value - 1L);
        // Only the four near and far bits count, and a cell with none of them leaves the value
        // alone.
        AnimationEffectTables.CellFlags cell = flags[index] & (AnimationEffectTables.CellFlags.HorizontalNear | AnimationEffectTables.CellFlags.HorizontalFar | AnimationEffectTables.CellFlags.VerticalNear | AnimationEffectTables.CellFlags.VerticalFar);
        if (cell == 0) {
            return;
        }
        // The horizontal and vertical parts are applied one after the other, horizontal first, so
        // when both are set the vertical step works on the already adjusted value.
        AnimationEffectTables.CellFlags horizontal = cell & (AnimationEffectTables.CellFlags.HorizontalNear | AnimationEffectTables.CellFlags.HorizontalFar);
        AnimationEffectTables.CellFlags vertical = cell & (AnimationEffectTables.CellFlags.VerticalNear | AnimationEffectTables.CellFlags.VerticalFar);
        if (horizontal != 0) {
            // Judging by the half-width step below, AddSubtract acts as a + b - c and
            // MultiplyDivide as a * b / c, so this feeds IfElse the X-minus-Y difference, the
            // Y-over-X ratio and 1.
            long scaleX = AnimationEffectTables.ComputeLayout(entries, EffectKind.IfElse, AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, ScaleXReference, 0L, ScaleYReference), AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, ScaleYReference, 1L, ScaleXReference), 1L);
            if (horizontal == AnimationEffectTables.CellFlags.HorizontalNear) {
                // Near: the value is scaled directly, which keeps the near edge fixed.
                value = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, value, scaleX, 1L);
            }
            else if (horizontal == AnimationEffectTables.CellFlags.HorizontalFar) {
                // Far: measures the distance from width, scales that distance and subtracts it
                // from width again, which keeps the far edge fixed.
                long distance = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, this.width, 0L, value);
                long scaled = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, distance, scaleX, 1L);
                value = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, this.width, 0L, scaled);
            }
            else {
                // When both horizontal bits are set, the value is scaled about the midpoint; for
                // example, width 1000 gives half 500, value 600 gives offset 100, and the result
                // is the scaled offset plus 500.
                long half = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, this.width, 1L, 2L);
                long offset = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, value, 0L, half);
                long scaled = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, offset, scaleX, 1L);
                value = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, scaled, half, 0L);
            }
        }
        if (vertical != 0) {
            // Mirrors the horizontal branch with X and Y swapped and height in place of width.
            long scaleY = AnimationEffectTables.ComputeLayout(entries, EffectKind.IfElse, AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, ScaleYReference, 0L, ScaleXReference), AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, ScaleXReference, 1L, ScaleYReference), 1L);
            if (vertical == AnimationEffectTables.CellFlags.VerticalNear) {
                value = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, value, scaleY, 1L);
            }
            else if (vertical == AnimationEffectTables.CellFlags.VerticalFar) {
                long distance = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, this.height, 0L, value);
                long scaled = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, distance, scaleY, 1L);
                value = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, this.height, 0L, scaled);
            }
            else {
                // The midpoint case uses the same steps; for example, height 800 gives half 400,
                // and value 300 gives offset -100 before scaling.
                long half = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, this.height, 1L, 2L);
                long offset = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, value, 0L, half);
                long scaled = AnimationEffectTables.ComputeLayout(entries, EffectKind.MultiplyDivide, offset, scaleY, 1L);
                value = AnimationEffectTables.ComputeLayout(entries, EffectKind.AddSubtract, scaled, half, 0L);
            }
        }
    }
}
