/*
 * Reads and writes one XML element that carries four optional attributes, at most one child picked
 * from a fixed set of forty-one names, an optional extension list and an optional extension item.
 * Reading begins with ReadElements, which first runs ReadAttributes and then walks the direct
 * children. For each child it looks up an index in a shared name table and builds the matching
 * serializer from the same reader. WriteElements goes the other way: it leaves out attributes that
 * still hold their defaults and picks the child writer by the stored choice's name. CreateElement,
 * CreateExtensionList and CreateExtensionItem fill the same fields when the object is built in
 * code, and each of them refuses a second value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;

/// <summary>
/// Holds the state of one element between reading and writing; ResetDefaults and InitializeHandlers
/// override base members that set up the starting values and the delegates that other code uses to
/// fill this object.
/// </summary>
internal class PresentationXmlSerializer : ElementBase
{
    /// <summary>
    /// Shared default for the scheme attribute, computed once for all instances; ResetDefaults
    /// copies it into each instance and WriteElements compares against it to decide whether the
    /// attribute is written.
    /// </summary>
    private static SmallQuad defaultScheme;

    /// <summary>
    /// Current scheme value; starts as defaultScheme and is replaced only when the attribute is
    /// present on read or set through Scheme.
    /// </summary>
    private SmallQuad scheme;
    /// <summary>
    /// Defaults to true in ResetDefaults, so only a false value is ever written out.
    /// </summary>
    private bool isEnabled;
    /// <summary>
    /// uint.MaxValue marks "no value"; any other number is written as an attribute.
    /// </summary>
    private uint order;
    /// <summary>
    /// Raw attribute text, stored as read; null means the attribute is left out on write.
    /// </summary>
    private string value;
    /// <summary>
    /// The single chosen child; ReadElements overwrites it for every recognised child, while
    /// CreateElement throws if it is already set.
    /// </summary>
    private ChoiceContainer currentElement;
    /// <summary>
    /// Optional extension list child; written after the chosen child and before the extension item.
    /// </summary>
    private ExtensionListSerializer extensionList;
    /// <summary>
    /// Optional extension item; kept as ExtensionItemSerializer but exposed and accepted as
    /// ColorTransformSet, so the property and setter convert between the two types.
    /// </summary>
    private ExtensionItemSerializer extensionItem;
    /// <summary>
    /// Delegate bound to CreateElement in InitializeHandlers; null until that method has run.
    /// </summary>
    private ChoiceContainer.ChangeHandler readHandler;
    /// <summary>
    /// Delegate bound to CreateExtensionList, so callers outside the class can create the list
    /// through the one-instance check.
    /// </summary>
    private ExtensionListSerializer.ListFactory extensionListFactory;
    /// <summary>
    /// Delegate bound to SetExtensionList, which replaces the list without any check.
    /// </summary>
    private ExtensionListSerializer.ListSetter extensionListWriter;
    /// <summary>
    /// Delegate bound to CreateExtensionItem, which builds an ExtensionItemSerializer but hands it
    /// back typed as ColorTransformSet.
    /// </summary>
    private ColorTransformSet.ColorFactory extensionItemFactory;
    /// <summary>
    /// Delegate bound to SetExtensionItem, which casts its argument back to
    /// ExtensionItemSerializer.
    /// </summary>
    private ColorTransformSet.ColorSetter extensionItemWriter;

    /// <summary>
    /// Runs once before first use of the class, so every instance shares one converted default; a
    /// failure in ValueConverter.Convert here would surface as a type initialization error on first
    /// use.
    /// </summary>
    static PresentationXmlSerializer()
    {
        int key = 14;
        defaultScheme = ValueConverter.Convert(TextLineFormatCollection.GetString("", key));
    }

    /// <summary>
    /// Hands the reader to the base class; ReadElements expects the reader on the element's start
    /// tag, because it takes that tag's local name as the end marker for its child loop.
    /// </summary>
    public PresentationXmlSerializer(XmlReader reader) : base(reader)
    {
    }

    /// <summary>
    /// Builds an empty instance for code that fills the fields through the handlers or setters
    /// instead of parsing XML.
    /// </summary>
    public PresentationXmlSerializer()
    {
    }

    /// <summary>
    /// Getter only; the value comes from InitializeHandlers, so it reads null before the base class
    /// has called that method.
    /// </summary>
    public ExtensionListSerializer.ListFactory ExtensionListFactory
    {
        get { return extensionListFactory; }
    }

    /// <summary>
    /// Getter only; it wraps SetExtensionList, which replaces the list and also accepts null.
    /// </summary>
    public ExtensionListSerializer.ListSetter ExtensionListWriter
    {
        get { return extensionListWriter; }
    }

    /// <summary>
    /// Getter only; it wraps CreateExtensionItem, which throws if an extension item already exists.
    /// </summary>
    public ColorTransformSet.ColorFactory ExtensionItemFactory
    {
        get { return extensionItemFactory; }
    }

    /// <summary>
    /// Getter only; the wrapped SetExtensionItem throws InvalidCastException when given a
    /// ColorTransformSet that is not an ExtensionItemSerializer.
    /// </summary>
    public ColorTransformSet.ColorSetter ExtensionItemWriter
    {
        get { return extensionItemWriter; }
    }

    /// <summary>
    /// Getter only; the wrapped CreateElement throws when a choice already exists or when the name
    /// is not in its table.
    /// </summary>
    public ChoiceContainer.ChangeHandler ReadHandler
    {
        get { return readHandler; }
    }

    /// <summary>
    /// Any value can be set; when it compares equal to defaultScheme, WriteElements writes no
    /// attribute.
    /// </summary>
    public SmallQuad Scheme
    {
        get { return scheme; }
        set { scheme = value; }
    }

    /// <summary>
    /// Setting false makes WriteElements emit the attribute with a fixed string; true emits
    /// nothing.
    /// </summary>
    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    /// <summary>
    /// Setting uint.MaxValue is the same as clearing the value, since WriteElements treats that
    /// number as absent.
    /// </summary>
    public uint Order
    {
        get { return order; }
        set { order = value; }
    }

    /// <summary>
    /// Uses this.value because the setter's implicit parameter is also named value.
    /// </summary>
    public string Value
    {
        get { return this.value; }
        set { this.value = value; }
    }

    /// <summary>
    /// This setter skips the one-choice check in CreateElement and can replace or clear the choice
    /// freely; WriteElements writes nothing for a null choice.
    /// </summary>
    public ChoiceContainer CurrentElement
    {
        get { return currentElement; }
        set { currentElement = value; }
    }

    /// <summary>
    /// Read-only; the list is set by ReadElements, CreateExtensionList or SetExtensionList.
    /// </summary>
    public ExtensionListSerializer ExtensionList
    {
        get { return extensionList; }
    }

    /// <summary>
    /// The ExtensionItemSerializer field is returned as ColorTransformSet, which compiles only
    /// because it converts to that type.
    /// </summary>
    public ColorTransformSet ExtensionItem
    {
        get { return extensionItem; }
    }

    /// <summary>
    /// Reads attributes, then consumes direct children until the end tag of this element.
    /// Recognised children become the choice, the extension list or the extension item. Any other
    /// child is skipped with its whole subtree. A later recognised choice overwrites an earlier
    /// one, so with two choice children the last one wins.
    /// </summary>
    protected override void ReadElements(XmlReader reader)
    {
        int key = 18;
        // Captured before any Read, because the loop stops at the first end tag whose local name
        // equals this one.
        string elementName = reader.LocalName;
        // ReadAttributes moves the reader back to the element node at the end, which the
        // IsEmptyElement test below needs.
        ReadAttributes(reader);
        // A self-closing element has no end tag, so waiting for one would run the loop into the
        // parent's content.
        if (reader.IsEmptyElement)
            return;

        // True right after Skip, which already leaves the reader on the next node; calling Read
        // again would lose that node.
        bool skipped = false;
        while (true)
        {
            // Reads again unless the last step was a Skip; at end of input Read returns false and
            // the method returns with whatever has been read so far.
            if (!skipped || reader.EOF)
            {
                // False means the input ended before the matching end tag; the fields keep the
                // values read so far and no error is raised.
                if (!reader.Read())
                    return;
            }

            // Only the local name is compared, so a nested descendant with the same local name
            // would also end the loop if it were reached.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                return;

            // Cleared here so the next pass calls Read unless a skip happens below.
            skipped = false;
            // Text, whitespace, comments and other end tags are passed over; only element starts
            // are dispatched.
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            string localName = reader.LocalName;
            // A null name is treated like an unknown child: its subtree is skipped and the skipped
            // flag prevents a second advance.
            if (localName == null)
            {
                reader.Skip();
                skipped = true;
                continue;
            }

            // The table lives in the static LookupTables class, so it is built on the first read
            // by any instance and reused afterwards.
            if (LookupTables.StringIndexTable142 == null)
            {
                // Capacity 43 matches the entries added, indices 0 to 42: the first forty-one pick
                // a choice serializer, the last two are the extension children.
                Dictionary<string, int> table = new Dictionary<string, int>(43);
                table.Add(TextLineFormatCollection.GetString("", key), 0);
                table.Add(TextLineFormatCollection.GetString("", key), 1);
                table.Add(TextLineFormatCollection.GetString("", key), 2);
                table.Add(TextLineFormatCollection.GetString("", key), 3);
                table.Add(TextLineFormatCollection.GetString("", key), 4);
                table.Add(TextLineFormatCollection.GetString("", key), 5);
                table.Add(TextLineFormatCollection.GetString("", key), 6);
                table.Add(TextLineFormatCollection.GetString("", key), 7);
                table.Add(TextLineFormatCollection.GetString("", key), 8);
                table.Add(TextLineFormatCollection.GetString("", key), 9);
                table.Add(TextLineFormatCollection.GetString("", key), 10);
                table.Add(TextLineFormatCollection.GetString("", key), 11);
                table.Add(TextLineFormatCollection.GetString("", key), 12);
                table.Add(TextLineFormatCollection.GetString("", key), 13);
                table.Add(TextLineFormatCollection.GetString("", key), 14);
                table.Add(TextLineFormatCollection.GetString("", key), 15);
                table.Add(TextLineFormatCollection.GetString("", key), 16);
                table.Add(TextLineFormatCollection.GetString("", key), 17);
                table.Add(TextLineFormatCollection.GetString("", key), 18);
                table.Add(TextLineFormatCollection.GetString("", key), 19);
                table.Add(TextLineFormatCollection.GetString("", key), 20);
                table.Add(TextLineFormatCollection.GetString("", key), 21);
                table.Add(TextLineFormatCollection.GetString("", key), 22);
                table.Add(TextLineFormatCollection.GetString("", key), 23);
                table.Add(TextLineFormatCollection.GetString("", key), 24);
                table.Add(TextLineFormatCollection.GetString("", key), 25);
                table.Add(TextLineFormatCollection.GetString("", key), 26);
                table.Add(TextLineFormatCollection.GetString("", key), 27);
                table.Add(TextLineFormatCollection.GetString("", key), 28);
                table.Add(TextLineFormatCollection.GetString("", key), 29);
                table.Add(TextLineFormatCollection.GetString("", key), 30);
                table.Add(TextLineFormatCollection.GetString("", key), 31);
                table.Add(TextLineFormatCollection.GetString("", key), 32);
                table.Add(TextLineFormatCollection.GetString("", key), 33);
                table.Add(TextLineFormatCollection.GetString("", key), 34);
                table.Add(TextLineFormatCollection.GetString("", key), 35);
                table.Add(TextLineFormatCollection.GetString("", key), 36);
                table.Add(TextLineFormatCollection.GetString("", key), 37);
                table.Add(TextLineFormatCollection.GetString("", key), 38);
                table.Add(TextLineFormatCollection.GetString("", key), 39);
                table.Add(TextLineFormatCollection.GetString("", key), 40);
                table.Add(TextLineFormatCollection.GetString("", key), 41);
                table.Add(TextLineFormatCollection.GetString("", key), 42);
                // The table is stored only after all entries are added, so later calls see the
                // full set.
                LookupTables.StringIndexTable142 = table;
            }

            int index;
            // Names missing from the table get -1, which no case handles, so they fall to the
            // skipping default branch.
            if (!LookupTables.StringIndexTable142.TryGetValue(localName, out index))
                index = -1;

            switch (index)
            {
                // Cases 0 to 40 build the child serializer from the live reader and wrap it with a
                // name string in a ChoiceContainer. The same index picks the same serializer type
                // here, in WriteElements and in CreateElement. For example, indices 0, 1, 4, 14,
                // 27 and 28 all use EmptyTransitionSerializer. The three switches must change
                // together.
                case 0:
                    // skipped stays false after building the child, so the next pass calls Read
                    // before it tests the node.
                    currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer(reader));
                    break;
                case 1:
                    currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer(reader));
                    break;
                case 2:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 3:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 4:
                    currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer(reader));
                    break;
                case 5:
                    currentElement = ChoiceContainer.Create<OptionalBlackTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OptionalBlackTransitionSerializer(reader));
                    break;
                case 6:
                    currentElement = ChoiceContainer.Create<SplitTransitionSerializer>(TextLineFormatCollection.GetString("", key), new SplitTransitionSerializer(reader));
                    break;
                case 7:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 8:
                    currentElement = ChoiceContainer.Create<SplitTransitionSerializer>(TextLineFormatCollection.GetString("", key), new SplitTransitionSerializer(reader));
                    break;
                case 9:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 10:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 11:
                    currentElement = ChoiceContainer.Create<OptionalBlackTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OptionalBlackTransitionSerializer(reader));
                    break;
                // Indices 12, 19, 21 and 32 share ShapeTransitionSerializer; they differ only in
                // the name string given to the container.
                case 12:
                    currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer(reader));
                    break;
                case 13:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 14:
                    currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer(reader));
                    break;
                case 15:
                    currentElement = ChoiceContainer.Create<FlashTransitionSerializer>(TextLineFormatCollection.GetString("", key), new FlashTransitionSerializer(reader));
                    break;
                case 16:
                    currentElement = ChoiceContainer.Create<WheelTransitionSerializer>(TextLineFormatCollection.GetString("", key), new WheelTransitionSerializer(reader));
                    break;
                case 17:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 18:
                    currentElement = ChoiceContainer.Create<PrismTransitionSerializer>(TextLineFormatCollection.GetString("", key), new PrismTransitionSerializer(reader));
                    break;
                case 19:
                    currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer(reader));
                    break;
                case 20:
                    currentElement = ChoiceContainer.Create<RippleTransitionSerializer>(TextLineFormatCollection.GetString("", key), new RippleTransitionSerializer(reader));
                    break;
                case 21:
                    currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer(reader));
                    break;
                case 22:
                    currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer(reader));
                    break;
                case 23:
                    currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer(reader));
                    break;
                case 24:
                    currentElement = ChoiceContainer.Create<ZoomTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ZoomTransitionSerializer(reader));
                    break;
                case 25:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                // Index 26 is the only choice whose writer method in WriteElements is
                // WriteXmlContent rather than WriteElements.
                case 26:
                    currentElement = ChoiceContainer.Create<TransitionSideDirectionSerializer>(TextLineFormatCollection.GetString("", key), new TransitionSideDirectionSerializer(reader));
                    break;
                case 27:
                    currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer(reader));
                    break;
                case 28:
                    currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer(reader));
                    break;
                case 29:
                    currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer(reader));
                    break;
                case 30:
                    currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer(reader));
                    break;
                case 31:
                    currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer(reader));
                    break;
                case 32:
                    currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer(reader));
                    break;
                case 33:
                    currentElement = ChoiceContainer.Create<GlitterTransitionSerializer>(TextLineFormatCollection.GetString("", key), new GlitterTransitionSerializer(reader));
                    break;
                case 34:
                    currentElement = ChoiceContainer.Create<RippleTransitionSerializer>(TextLineFormatCollection.GetString("", key), new RippleTransitionSerializer(reader));
                    break;
                case 35:
                    currentElement = ChoiceContainer.Create<FlyThroughTransitionSerializer>(TextLineFormatCollection.GetString("", key), new FlyThroughTransitionSerializer(reader));
                    break;
                case 36:
                    currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer(reader));
                    break;
                case 37:
                    currentElement = ChoiceContainer.Create<VortexTransitionSerializer>(TextLineFormatCollection.GetString("", key), new VortexTransitionSerializer(reader));
                    break;
                case 38:
                    currentElement = ChoiceContainer.Create<StripsTransitionSerializer>(TextLineFormatCollection.GetString("", key), new StripsTransitionSerializer(reader));
                    break;
                case 39:
                    currentElement = ChoiceContainer.Create<PrismTransitionSerializer>(TextLineFormatCollection.GetString("", key), new PrismTransitionSerializer(reader));
                    break;
                case 40:
                    currentElement = ChoiceContainer.Create<RevealTransitionSerializer>(TextLineFormatCollection.GetString("", key), new RevealTransitionSerializer(reader));
                    break;
                // Index 41 reads the extension list; unlike CreateExtensionList, a repeated child
                // just replaces the earlier list.
                case 41:
                    extensionList = new ExtensionListSerializer(reader);
                    break;
                // Index 42 reads the extension item; a repeated child replaces the earlier one
                // without error.
                case 42:
                    extensionItem = new ExtensionItemSerializer(reader);
                    break;
                // Unknown children are skipped whole, and skipped is set so the node after the
                // subtree is examined without another Read.
                default:
                    reader.Skip();
                    skipped = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Walks every attribute of the current element, skips those with one prefix or with no name
    /// from GetAttributeName, and stores the four known attributes. Anything else is ignored. The
    /// reader ends back on the element node.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
        int key = 6;
        // MoveToNextAttribute returns false once there are no attributes left, so an element
        // without attributes leaves every field at its default.
        while (reader.MoveToNextAttribute())
        {
            // Attributes carrying this prefix are left unread, whatever their local name.
            if (reader.Prefix == TextLineFormatCollection.GetString("", key))
                continue;

            // GetAttributeName belongs to the base class; a null result means the attribute is
            // ignored here.
            string name = GetAttributeName(reader);
            if (name == null)
                continue;

            // Scheme goes through ValueConverter.Convert. The flag uses XmlConvert.ToBoolean,
            // which accepts true, false, 1 or 0 and throws FormatException otherwise. The order is
            // parsed as a 64-bit integer and cast to uint, which wraps under the default unchecked
            // arithmetic, so -1 becomes uint.MaxValue (the "absent" marker) and 4294967296 becomes
            // 0. The raw value text is kept as read.
            if (name == TextLineFormatCollection.GetString("", key))
                scheme = ValueConverter.Convert(reader.Value);
            else if (name == TextLineFormatCollection.GetString("", key))
                isEnabled = XmlConvert.ToBoolean(reader.Value);
            else if (name == TextLineFormatCollection.GetString("", key))
                order = (uint)XmlConvert.ToInt64(reader.Value);
            else if (name == TextLineFormatCollection.GetString("", key))
                value = reader.Value;
        }
        // Without this the reader would stay on the last attribute, where IsEmptyElement is false
        // and Read would move on from the attribute rather than from the element.
        reader.MoveToElement();
    }

    /// <summary>
    /// Sets the values that mean "attribute absent"; WriteElements tests against these same values,
    /// so changing one here needs the matching test there changed too.
    /// </summary>
    protected override void ResetDefaults()
    {
        // Copies the shared default, so a newly reset instance writes no scheme attribute.
        scheme = defaultScheme;
        isEnabled = true;
        // uint.MaxValue serves as "not set" because every smaller value is a valid order that gets
        // written.
        order = uint.MaxValue;
    }

    /// <summary>
    /// Binds each public delegate to the private method that keeps this object's rules, such as the
    /// single-choice and single-list checks.
    /// </summary>
    protected override void InitializeHandlers()
    {
        readHandler = new ChoiceContainer.ChangeHandler(CreateElement);
        extensionListFactory = new ExtensionListSerializer.ListFactory(CreateExtensionList);
        extensionListWriter = new ExtensionListSerializer.ListSetter(SetExtensionList);
        extensionItemFactory = new ColorTransformSet.ColorFactory(CreateExtensionItem);
        extensionItemWriter = new ColorTransformSet.ColorSetter(SetExtensionItem);
    }

    protected override void PrepareState()
    {
    }

    /// <summary>
    /// Writes the start tag with the given namespace and name, then the attributes that differ from
    /// their defaults, then the chosen child, the extension list and the extension item, and
    /// finally the end tag. Attributes must come before any child, because XmlWriter accepts
    /// attributes only directly after a start tag.
    /// </summary>
    public override void WriteElements(string ns, XmlWriter writer, string name)
    {
        int key = 5;
        // A null prefix lets XmlWriter pick or declare the prefix for the given namespace.
        writer.WriteStartElement(ns, name, null);

        // Left out when equal to the shared default, so a read and write cycle drops an attribute
        // that held the default value.
        if (scheme != defaultScheme)
            writer.WriteAttributeString(TextLineFormatCollection.GetString("", key), ValueConverter.Convert(scheme));

        // Only false is written, using a fixed string as the attribute value, since true is the
        // default.
        if (!isEnabled)
            writer.WriteAttributeString(TextLineFormatCollection.GetString("", key), TextLineFormatCollection.GetString("", key));

        // Any value other than the uint.MaxValue marker is written as a decimal string; order 0 is
        // written.
        if (order != uint.MaxValue)
            writer.WriteAttributeString(TextLineFormatCollection.GetString("", key), XmlConvert.ToString(order));

        // The stored text is written unchanged, including an empty value when one was read.
        if (value != null)
            writer.WriteAttributeString(TextLineFormatCollection.GetString("", key), value);

        string elementName;
        // Nothing is written for the choice when there is none or when its name is null.
        if (currentElement != null && (elementName = currentElement.GetName()) != null)
        {
            // Shared table built on the first write by any instance; its forty-one entries match
            // indices 0 to 40 of the choice switch in ReadElements.
            if (LookupTables.StringIndexTable143 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(41);
                table.Add(TextLineFormatCollection.GetString("", key), 0);
                table.Add(TextLineFormatCollection.GetString("", key), 1);
                table.Add(TextLineFormatCollection.GetString("", key), 2);
                table.Add(TextLineFormatCollection.GetString("", key), 3);
                table.Add(TextLineFormatCollection.GetString("", key), 4);
                table.Add(TextLineFormatCollection.GetString("", key), 5);
                table.Add(TextLineFormatCollection.GetString("", key), 6);
                table.Add(TextLineFormatCollection.GetString("", key), 7);
                table.Add(TextLineFormatCollection.GetString("", key), 8);
                table.Add(TextLineFormatCollection.GetString("", key), 9);
                table.Add(TextLineFormatCollection.GetString("", key), 10);
                table.Add(TextLineFormatCollection.GetString("", key), 11);
                table.Add(TextLineFormatCollection.GetString("", key), 12);
                table.Add(TextLineFormatCollection.GetString("", key), 13);
                table.Add(TextLineFormatCollection.GetString("", key), 14);
                table.Add(TextLineFormatCollection.GetString("", key), 15);
                table.Add(TextLineFormatCollection.GetString("", key), 16);
                table.Add(TextLineFormatCollection.GetString("", key), 17);
                table.Add(TextLineFormatCollection.GetString("", key), 18);
                table.Add(TextLineFormatCollection.GetString("", key), 19);
                table.Add(TextLineFormatCollection.GetString("", key), 20);
                table.Add(TextLineFormatCollection.GetString("", key), 21);
                table.Add(TextLineFormatCollection.GetString("", key), 22);
                table.Add(TextLineFormatCollection.GetString("", key), 23);
                table.Add(TextLineFormatCollection.GetString("", key), 24);
                table.Add(TextLineFormatCollection.GetString("", key), 25);
                table.Add(TextLineFormatCollection.GetString("", key), 26);
                table.Add(TextLineFormatCollection.GetString("", key), 27);
                table.Add(TextLineFormatCollection.GetString("", key), 28);
                table.Add(TextLineFormatCollection.GetString("", key), 29);
                table.Add(TextLineFormatCollection.GetString("", key), 30);
                table.Add(TextLineFormatCollection.GetString("", key), 31);
                table.Add(TextLineFormatCollection.GetString("", key), 32);
                table.Add(TextLineFormatCollection.GetString("", key), 33);
                table.Add(TextLineFormatCollection.GetString("", key), 34);
                table.Add(TextLineFormatCollection.GetString("", key), 35);
                table.Add(TextLineFormatCollection.GetString("", key), 36);
                table.Add(TextLineFormatCollection.GetString("", key), 37);
                table.Add(TextLineFormatCollection.GetString("", key), 38);
                table.Add(TextLineFormatCollection.GetString("", key), 39);
                table.Add(TextLineFormatCollection.GetString("", key), 40);
                LookupTables.StringIndexTable143 = table;
            }

            int index;
            // A name missing from this table writes no child and raises no error, so the choice is
            // silently dropped.
            if (LookupTables.StringIndexTable143.TryGetValue(elementName, out index))
            {
                switch (index)
                {
                    // Each case takes the wrapped serializer with Get and the type argument for
                    // that index; it has to match the type stored under that name by ReadElements
                    // or CreateElement. Each child is written under the name from GetName.
                    case 0:
                        currentElement.Get<EmptyTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 1:
                        currentElement.Get<EmptyTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 2:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 3:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 4:
                        currentElement.Get<EmptyTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 5:
                        currentElement.Get<OptionalBlackTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 6:
                        currentElement.Get<SplitTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 7:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 8:
                        currentElement.Get<SplitTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 9:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 10:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 11:
                        currentElement.Get<OptionalBlackTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 12:
                        currentElement.Get<ShapeTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 13:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 14:
                        currentElement.Get<EmptyTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 15:
                        currentElement.Get<FlashTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 16:
                        currentElement.Get<WheelTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 17:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 18:
                        currentElement.Get<PrismTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 19:
                        currentElement.Get<ShapeTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 20:
                        currentElement.Get<RippleTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 21:
                        currentElement.Get<ShapeTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 22:
                        currentElement.Get<EightDirectionTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 23:
                        currentElement.Get<EightDirectionTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 24:
                        currentElement.Get<ZoomTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 25:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 26:
                        // This serializer type is written through WriteXmlContent instead of
                        // WriteElements, with the same arguments.
                        currentElement.Get<TransitionSideDirectionSerializer>().WriteXmlContent(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 27:
                        currentElement.Get<EmptyTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 28:
                        currentElement.Get<EmptyTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 29:
                        currentElement.Get<EightDirectionTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 30:
                        currentElement.Get<EightDirectionTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 31:
                        currentElement.Get<EightDirectionTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 32:
                        currentElement.Get<ShapeTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 33:
                        currentElement.Get<GlitterTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 34:
                        currentElement.Get<RippleTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 35:
                        currentElement.Get<FlyThroughTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 36:
                        currentElement.Get<OrientationTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 37:
                        currentElement.Get<VortexTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 38:
                        currentElement.Get<StripsTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 39:
                        currentElement.Get<PrismTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                    case 40:
                        currentElement.Get<RevealTransitionSerializer>().WriteElements(TextLineFormatCollection.GetString("", key), writer, currentElement.GetName());
                        break;
                }
            }
        }

        // Written after the choice and before the item; the element name comes from a fixed
        // string.
        if (extensionList != null)
            extensionList.WriteElements(TextLineFormatCollection.GetString("", key), writer, TextLineFormatCollection.GetString("", key));

        // Written last among the children, just before the end tag.
        if (extensionItem != null)
            extensionItem.WriteElements(TextLineFormatCollection.GetString("", key), writer, TextLineFormatCollection.GetString("", key));

        // Closes the element opened at the start of this method, after all attributes and
        // children.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Creates the extension list for code that builds the element by hand; throws when one already
    /// exists, whether read from XML or created earlier.
    /// </summary>
    private ExtensionListSerializer CreateExtensionList()
    {
        int key = 7;
        if (extensionList != null)
            throw new Exception(TextLineFormatCollection.GetString("", key));
        // Stored before returning, so the caller fills the same instance that WriteElements will
        // output.
        extensionList = new ExtensionListSerializer();
        return extensionList;
    }

    /// <summary>
    /// Replaces the list unconditionally; passing null removes it from the output.
    /// </summary>
    private void SetExtensionList(ExtensionListSerializer list)
    {
        extensionList = list;
    }

    /// <summary>
    /// Same pattern as CreateExtensionList: throws when an item already exists, otherwise stores a
    /// new ExtensionItemSerializer.
    /// </summary>
    private ColorTransformSet CreateExtensionItem()
    {
        int key = 13;
        if (extensionItem != null)
            throw new Exception(TextLineFormatCollection.GetString("", key));
        extensionItem = new ExtensionItemSerializer();
        // Returned through the ColorTransformSet return type, so callers see the base type.
        return extensionItem;
    }

    /// <summary>
    /// Passing null clears the item, since the cast of null succeeds.
    /// </summary>
    private void SetExtensionItem(ColorTransformSet item)
    {
        // Any other ColorTransformSet subtype throws InvalidCastException here and leaves the
        // field unchanged.
        extensionItem = (ExtensionItemSerializer)item;
    }

    /// <summary>
    /// Builds an empty choice serializer for a given child name, stores it as the single choice and
    /// returns it for the caller to fill. It throws when a choice exists, when the name is null and
    /// when the name is unknown.
    /// </summary>
    private ChoiceContainer CreateElement(string name)
    {
        int key = 7;
        // Guards the single-choice rule; after ReadElements has found a choice, this throws until
        // the choice is cleared through CurrentElement.
        if (currentElement != null)
            throw new Exception(TextLineFormatCollection.GetString("", key));

        // A null name skips the lookup and reaches the throw at the end of the method.
        if (name != null)
        {
            // Third shared table, built on the first call; its forty-one entries line up with the
            // choice indices used when reading and writing.
            if (LookupTables.StringIndexTable144 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(41);
                table.Add(TextLineFormatCollection.GetString("", key), 0);
                table.Add(TextLineFormatCollection.GetString("", key), 1);
                table.Add(TextLineFormatCollection.GetString("", key), 2);
                table.Add(TextLineFormatCollection.GetString("", key), 3);
                table.Add(TextLineFormatCollection.GetString("", key), 4);
                table.Add(TextLineFormatCollection.GetString("", key), 5);
                table.Add(TextLineFormatCollection.GetString("", key), 6);
                table.Add(TextLineFormatCollection.GetString("", key), 7);
                table.Add(TextLineFormatCollection.GetString("", key), 8);
                table.Add(TextLineFormatCollection.GetString("", key), 9);
                table.Add(TextLineFormatCollection.GetString("", key), 10);
                table.Add(TextLineFormatCollection.GetString("", key), 11);
                table.Add(TextLineFormatCollection.GetString("", key), 12);
                table.Add(TextLineFormatCollection.GetString("", key), 13);
                table.Add(TextLineFormatCollection.GetString("", key), 14);
                table.Add(TextLineFormatCollection.GetString("", key), 15);
                table.Add(TextLineFormatCollection.GetString("", key), 16);
                table.Add(TextLineFormatCollection.GetString("", key), 17);
                table.Add(TextLineFormatCollection.GetString("", key), 18);
                table.Add(TextLineFormatCollection.GetString("", key), 19);
                table.Add(TextLineFormatCollection.GetString("", key), 20);
                table.Add(TextLineFormatCollection.GetString("", key), 21);
                table.Add(TextLineFormatCollection.GetString("", key), 22);
                table.Add(TextLineFormatCollection.GetString("", key), 23);
                table.Add(TextLineFormatCollection.GetString("", key), 24);
                table.Add(TextLineFormatCollection.GetString("", key), 25);
                table.Add(TextLineFormatCollection.GetString("", key), 26);
                table.Add(TextLineFormatCollection.GetString("", key), 27);
                table.Add(TextLineFormatCollection.GetString("", key), 28);
                table.Add(TextLineFormatCollection.GetString("", key), 29);
                table.Add(TextLineFormatCollection.GetString("", key), 30);
                table.Add(TextLineFormatCollection.GetString("", key), 31);
                table.Add(TextLineFormatCollection.GetString("", key), 32);
                table.Add(TextLineFormatCollection.GetString("", key), 33);
                table.Add(TextLineFormatCollection.GetString("", key), 34);
                table.Add(TextLineFormatCollection.GetString("", key), 35);
                table.Add(TextLineFormatCollection.GetString("", key), 36);
                table.Add(TextLineFormatCollection.GetString("", key), 37);
                table.Add(TextLineFormatCollection.GetString("", key), 38);
                table.Add(TextLineFormatCollection.GetString("", key), 39);
                table.Add(TextLineFormatCollection.GetString("", key), 40);
                LookupTables.StringIndexTable144 = table;
            }

            int index;
            // A name missing from the table falls out of the switch and reaches the throw below.
            if (LookupTables.StringIndexTable144.TryGetValue(name, out index))
            {
                switch (index)
                {
                    // Each case stores a fresh serializer made with its parameterless constructor
                    // and returns the container at once, so control never reaches the final throw
                    // for a known name.
                    case 0:
                        currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer());
                        return currentElement;
                    case 1:
                        currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer());
                        return currentElement;
                    case 2:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 3:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 4:
                        currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer());
                        return currentElement;
                    case 5:
                        currentElement = ChoiceContainer.Create<OptionalBlackTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OptionalBlackTransitionSerializer());
                        return currentElement;
                    case 6:
                        currentElement = ChoiceContainer.Create<SplitTransitionSerializer>(TextLineFormatCollection.GetString("", key), new SplitTransitionSerializer());
                        return currentElement;
                    case 7:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 8:
                        currentElement = ChoiceContainer.Create<SplitTransitionSerializer>(TextLineFormatCollection.GetString("", key), new SplitTransitionSerializer());
                        return currentElement;
                    case 9:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 10:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 11:
                        currentElement = ChoiceContainer.Create<OptionalBlackTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OptionalBlackTransitionSerializer());
                        return currentElement;
                    case 12:
                        currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer());
                        return currentElement;
                    case 13:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 14:
                        currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer());
                        return currentElement;
                    case 15:
                        currentElement = ChoiceContainer.Create<FlashTransitionSerializer>(TextLineFormatCollection.GetString("", key), new FlashTransitionSerializer());
                        return currentElement;
                    case 16:
                        currentElement = ChoiceContainer.Create<WheelTransitionSerializer>(TextLineFormatCollection.GetString("", key), new WheelTransitionSerializer());
                        return currentElement;
                    case 17:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 18:
                        currentElement = ChoiceContainer.Create<PrismTransitionSerializer>(TextLineFormatCollection.GetString("", key), new PrismTransitionSerializer());
                        return currentElement;
                    case 19:
                        currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer());
                        return currentElement;
                    case 20:
                        currentElement = ChoiceContainer.Create<RippleTransitionSerializer>(TextLineFormatCollection.GetString("", key), new RippleTransitionSerializer());
                        return currentElement;
                    case 21:
                        currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer());
                        return currentElement;
                    case 22:
                        currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer());
                        return currentElement;
                    case 23:
                        currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer());
                        return currentElement;
                    case 24:
                        currentElement = ChoiceContainer.Create<ZoomTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ZoomTransitionSerializer());
                        return currentElement;
                    case 25:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 26:
                        currentElement = ChoiceContainer.Create<TransitionSideDirectionSerializer>(TextLineFormatCollection.GetString("", key), new TransitionSideDirectionSerializer());
                        return currentElement;
                    case 27:
                        currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer());
                        return currentElement;
                    case 28:
                        currentElement = ChoiceContainer.Create<EmptyTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EmptyTransitionSerializer());
                        return currentElement;
                    case 29:
                        currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer());
                        return currentElement;
                    case 30:
                        currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer());
                        return currentElement;
                    case 31:
                        currentElement = ChoiceContainer.Create<EightDirectionTransitionSerializer>(TextLineFormatCollection.GetString("", key), new EightDirectionTransitionSerializer());
                        return currentElement;
                    case 32:
                        currentElement = ChoiceContainer.Create<ShapeTransitionSerializer>(TextLineFormatCollection.GetString("", key), new ShapeTransitionSerializer());
                        return currentElement;
                    case 33:
                        currentElement = ChoiceContainer.Create<GlitterTransitionSerializer>(TextLineFormatCollection.GetString("", key), new GlitterTransitionSerializer());
                        return currentElement;
                    case 34:
                        currentElement = ChoiceContainer.Create<RippleTransitionSerializer>(TextLineFormatCollection.GetString("", key), new RippleTransitionSerializer());
                        return currentElement;
                    case 35:
                        currentElement = ChoiceContainer.Create<FlyThroughTransitionSerializer>(TextLineFormatCollection.GetString("", key), new FlyThroughTransitionSerializer());
                        return currentElement;
                    case 36:
                        currentElement = ChoiceContainer.Create<OrientationTransitionSerializer>(TextLineFormatCollection.GetString("", key), new OrientationTransitionSerializer());
                        return currentElement;
                    case 37:
                        currentElement = ChoiceContainer.Create<VortexTransitionSerializer>(TextLineFormatCollection.GetString("", key), new VortexTransitionSerializer());
                        return currentElement;
                    case 38:
                        currentElement = ChoiceContainer.Create<StripsTransitionSerializer>(TextLineFormatCollection.GetString("", key), new StripsTransitionSerializer());
                        return currentElement;
                    case 39:
                        currentElement = ChoiceContainer.Create<PrismTransitionSerializer>(TextLineFormatCollection.GetString("", key), new PrismTransitionSerializer());
                        return currentElement;
                    case 40:
                        currentElement = ChoiceContainer.Create<RevealTransitionSerializer>(TextLineFormatCollection.GetString("", key), new RevealTransitionSerializer());
                        return currentElement;
                }
            }
        }

        // The message is a looked-up string followed by the rejected name; a null name adds
        // nothing to the message.
        throw new Exception(string.Concat(TextLineFormatCollection.GetString("", key), name));
    }
}
