/// <summary>
/// Holds small serializers for paragraph-property XML: the simple classes each keep one value or a
/// list tied to a static element name set in their static constructor, and read and write it
/// through the ElementNode helpers dcg and dch. EntryCollection keeps ChartCellRange entries in an
/// ArrayList and lets each entry write itself. ShapePropertiesSerializer creates a child serializer
/// only for each part it finds while reading, and on writing emits the non-null parts in a fixed
/// order under the node it gets for "pPr". FontPropertiesElement exposes typed properties over its
/// own attributes, using NameList tables to turn enum values into names.
/// </summary>
internal class TextSpacingSerializer {

    /// <summary>
    /// Holds the value read from "val"; the 0 passed as the last argument to dcg is the fallback,
    /// so the field also ends up 0 when no value is found.
    /// </summary>
    internal int spacing;

    internal static string ElementName;

    /// <summary>
    /// The node parameter is reassigned locally, so the caller's reference is unchanged; "val" is
    /// looked up with an empty namespace and the result is cast to int.
    /// </summary>
    internal void ReadSpacing(ElementNode node) {
        node = node.dcg(ElementName, node.NamespaceURI);
        this.spacing = ((int)(node.dcg("val", "", 0)));
    }

    /// <summary>
    /// Writes with the same element name and "val" key that ReadSpacing reads, so a write followed
    /// by a read returns the same spacing.
    /// </summary>
    internal void WriteSpacing(ElementNode node) {
        node = node.dch(ElementName, node.NamespaceURI);
        node.dch("val", "", this.spacing);
    }

    static TextSpacingSerializer() {
        TextSpacingSerializer.ElementName = "indent";
    }
}


internal partial class BooleanFlagSerializer {

    internal static string ElementName;

    /// <summary>
    /// Starts true before any read, which matches the true fallback given in ReadFlag, so an unread
    /// flag and an absent value agree.
    /// </summary>
    internal bool flag = true;

    internal void ReadFlag(ElementNode node) {
        node = node.dcg(BooleanFlagSerializer.ElementName, node.NamespaceURI);
        this.flag = node.dcg("val", "", true);
    }

    internal void WriteFlag(ElementNode node) {
        node = node.dch(BooleanFlagSerializer.ElementName, node.NamespaceURI);
        // Passes true as an extra argument after the value, the same constant that ReadFlag uses
        // as its fallback.
        node.dch("val", "", this.flag, true);
    }

    static BooleanFlagSerializer() {
        BooleanFlagSerializer.ElementName = "spaceBefore";
    }
}

internal class EntryCollection : System.Collections.IEnumerable {

    internal static string ElementName;

    internal void ReadEntries(ElementNode node) {
        ElementNode[] children = node.dck(EntryCollection.ElementName, node.NamespaceURI);
        // Clearing comes before the empty check, so re-reading a node with no matching children
        // leaves the collection empty instead of keeping earlier entries.
        this.items.Clear();
        if ((children.Length <= 0)) {
            return;
        }
        foreach (ElementNode child in children) {
            this.items.Add(new ChartCellRange(child));
        }
    }

    internal void WriteEntries(ElementNode node) {
        // dch is called before the count check, so that call still happens when there are no
        // entries; only the per-entry writes are skipped.
        node = node.dch(EntryCollection.ElementName, node.NamespaceURI);
        if ((this.Count <= 0)) {
            return;
        }
        foreach (ChartCellRange entry in this) {
            // Each entry writes itself under the node returned by dch, in list order, which is the
            // order ReadEntries added them.
            entry.aijb(node);
        }
    }

    public int Count {
        get {
            return this.items.Count;
        }
    }

    public ChartCellRange this[int index] {
        get {
            // ArrayList throws ArgumentOutOfRangeException for an index below 0 or at or above
            // Count.
            return ((ChartCellRange)(this.items[index]));
        }
    }

    internal int Add(ChartCellRange entry) {
        // Returns the position of the new entry, taken from ArrayList.Add.
        return this.items.Add(entry);
    }

    public System.Collections.IEnumerator GetEnumerator() {
        return this.items.GetEnumerator();
    }

    /// <summary>
    /// Every element must be a ChartCellRange, because the indexer casts to it and the foreach in
    /// WriteEntries converts each item to it.
    /// </summary>
    internal System.Collections.ArrayList items = new System.Collections.ArrayList();

    static EntryCollection() {
        EntryCollection.ElementName = "tabs";
    }
}

internal class IndentSerializer {

    internal int indent;

    internal static string ElementName;

    internal void ReadIndent(ElementNode node) {
        node = node.dcg(IndentSerializer.ElementName, node.NamespaceURI);
        // Same pattern as ReadSpacing: the value comes from "val" with an empty namespace and a
        // fallback of 0, cast to int.
        this.indent = ((int)(node.dcg("val", "", 0)));
    }

    internal void WriteIndent(ElementNode node) {
        node = node.dch(IndentSerializer.ElementName, node.NamespaceURI);
        node.dch("val", "", this.indent);
    }

    static IndentSerializer() {
        IndentSerializer.ElementName = "numId";
    }
}

internal class ShapePropertiesSerializer {

    internal BoolFlagSerializer boolFlag;

    internal CountSerializer count;

    internal ElementNode extension;

    internal IndexElement index;

    internal FlagAttribute flagAttribute;

    internal OutlinePart outline;

    internal ChartPartSerializer chartPart;

    internal ColorModeSettings colorMode;

    internal static string ElementName;

    internal void ReadChildren(ElementNode node) {
        // Each optional part is built only when its element is found, so a part missing from the
        // input stays null and WriteChildren skips it.
        if ((node.dcg(IndexElement.PriorityElementName, node.NamespaceURI) != null)) {
            this.index = new IndexElement();
            this.index.ReadPriority(node);
        }
        if ((node.dcg(BoolFlagSerializer.FlagElementName, node.NamespaceURI) != null)) {
            this.boolFlag = new BoolFlagSerializer();
            this.boolFlag.ReadFlag(node);
        }
        if ((node.dcg(CountSerializer.CountName, node.NamespaceURI) != null)) {
            this.count = new CountSerializer();
            this.count.ReadCount(node);
        }
        // The extension node is kept as returned, without parsing, and may be null.
        this.extension = node.dcg(ShapePropertiesSerializer.ElementName, node.NamespaceURI);
        if ((node.dcg(FlagAttribute.VisibleElementName, node.NamespaceURI) != null)) {
            this.flagAttribute = new FlagAttribute();
            this.flagAttribute.ReadIsVisible(node);
        }
        if ((node.dcg(OutlinePart.ayew, node.NamespaceURI) != null)) {
            this.outline = new OutlinePart();
            this.outline.ayex(node);
        }
        if ((node.dcg(ChartPartSerializer.atpk, node.NamespaceURI) != null)) {
            this.chartPart = new ChartPartSerializer();
            this.chartPart.ReadContent(node);
        }
        this.colorMode = ((ColorModeSettings)((object)(node.dcg("", node.NamespaceURI))));
    }

    internal void WriteChildren(ElementNode node) {
        // Output order is fixed here as index, flagAttribute, outline, boolFlag, count, colorMode,
        // chartPart, extension, whatever order the parts had when read.
        node = node.dch(ShapePropertiesSerializer.ElementName, node.NamespaceURI);
        if ((this.index != null)) {
            this.index.WritePriority(node);
        }
        if ((this.flagAttribute != null)) {
            this.flagAttribute.WriteIsVisible(node);
        }
        if ((this.outline != null)) {
            this.outline.ayey(node);
        }
        if ((this.boolFlag != null)) {
            this.boolFlag.WriteFlag(node);
        }
        if ((this.count != null)) {
            this.count.WriteCount(node);
        }
        if ((this.colorMode != null)) {
            node.AppendChild(((System.Xml.XmlNode)(this.colorMode)));
        }
        if ((this.chartPart != null)) {
            this.chartPart.WriteContent(node);
        }
        if ((this.extension != null)) {
            // XmlNode.AppendChild moves a node that already has a parent rather than copying it,
            // and it throws if the node belongs to a different XmlDocument.
            node.AppendChild(this.extension);
        }
    }

    static ShapePropertiesSerializer() {
        ShapePropertiesSerializer.ElementName = "pPr";
    }
}

internal class FontPropertiesElement : XmlElementBase {

    internal static readonly NameList KindNames;

    internal static readonly NameList ModeNames;

    internal static readonly NameList WeightNames;

    internal static readonly NameList JustifyNames;

    internal static readonly string LineBreakName;

    internal static readonly string LabelAttributeName;

    /// <summary>
    /// Adds no state and passes all four arguments to the base constructor.
    /// </summary>
    public FontPropertiesElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : 
            base(prefix, localName, namespaceUri, document) {
    }

    public double Scale {
        get {
            // Reads the "indent" attribute in the element's own namespace, with 0 as the fallback
            // when it is absent.
            return this.drp("indent", this.NamespaceURI, 0);
        }
        set {
            this.dro("indent", this.NamespaceURI, value);
        }
    }

    public JustifyKind Justification {
        get {
            // The enum travels as an int together with the JustifyNames table; the fallback is 0.
            return ((JustifyKind)(this.drn(FontPropertiesElement.JustifyNames, "alignment", this.NamespaceURI, 0)));
        }
        set {
            this.dro(FontPropertiesElement.JustifyNames, "alignment", this.NamespaceURI, ((int)(value)));
        }
    }

    public char Delimiter {
        get {
            return this.drn("defTabSz", this.NamespaceURI, ' ');
        }
        set {
            this.dro("defTabSz", this.NamespaceURI, value);
        }
    }

    public SmallChoice Weight {
        get {
            return ((SmallChoice)(this.drn(FontPropertiesElement.WeightNames, "fontAlgn", this.NamespaceURI, 0)));
        }
        set {
            this.dro(FontPropertiesElement.WeightNames, "fontAlgn", this.NamespaceURI, ((int)(value)));
        }
    }

    public StyleKind Kind {
        get {
            return ((StyleKind)(this.drn(FontPropertiesElement.KindNames, "eaLnBrk", this.NamespaceURI, 0)));
        }
        set {
            this.dro(FontPropertiesElement.KindNames, FontPropertiesElement.LineBreakName, this.NamespaceURI, ((int)(value)));
        }
    }

    public ModeKind Mode {
        get {
            return ((ModeKind)(this.drn(FontPropertiesElement.ModeNames, "fontAlgn", this.NamespaceURI, 0)));
        }
        set {
            this.dro(FontPropertiesElement.ModeNames, "latinLnBrk", this.NamespaceURI, ((int)(value)));
        }
    }

    public System.Drawing.Color ForegroundColor {
        get {
            // The fallback colour is ColorTranslator.FromWin32(0), which gives black.
            return this.dro("schemeClr", this.NamespaceURI, System.Drawing.ColorTranslator.FromWin32(0));
        }
        set {
            this.drn("schemeClr", this.NamespaceURI, value);
        }
    }

    public string Label {
        get {
            return this.drn("schemeClr", this.NamespaceURI, "");
        }
        set {
            this.SetAttribute(FontPropertiesElement.LabelAttributeName, value);
        }
    }

    static FontPropertiesElement() {
        // Each array becomes a NameList that the properties above pass to drn and dro along with
        // an enum's int value, so the order of entries matters: reordering an array changes which
        // name goes with which enum value.
        string[] array = new string[8];
        array[0] = "marL";
        array[1] = "marR";
        array[2] = "indent";
        array[3] = "rtl";
        array[4] = "defTabSz";
        array[5] = "rtlCol";
        array[6] = "lvl";
        array[7] = "rtlCol";
        FontPropertiesElement.KindNames = new NameList(array);
        string[] array0 = new string[6];
        array0[0] = "defTabSz";
        array0[1] = "eaLnBrk";
        array0[2] = "latinLnBrk";
        array0[3] = "hangingPunct";
        array0[4] = "baseLine";
        array0[5] = "kinsoku";
        FontPropertiesElement.ModeNames = new NameList(array0);
        string[] array1 = new string[3];
        array1[0] = "";
        array1[1] = "";
        array1[2] = "";
        FontPropertiesElement.WeightNames = new NameList(array1);
        string[] array2 = new string[4];
        array2[0] = "";
        array2[1] = "";
        array2[2] = "marL";
        array2[3] = "indent";
        FontPropertiesElement.JustifyNames = new NameList(array2);
        // LineBreakName is the attribute name the Kind setter uses.
        FontPropertiesElement.LineBreakName = "latinLnBrk";
        // LabelAttributeName is the attribute that the Label setter writes through
        // XmlElement.SetAttribute, with no namespace.
        FontPropertiesElement.LabelAttributeName = "lang";
    }
}
