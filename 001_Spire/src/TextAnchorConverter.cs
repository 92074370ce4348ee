/*
 * Reads and writes the XML elements for text bodies, text styles and runs, and maps text anchor
 * values to and from their labels. Each element class parses with the same pull loop: attributes
 * first, then each child element whose local name matches a known label goes to that child's
 * reader-taking constructor, and any other child is skipped. Writing does the reverse, emitting a
 * start element, the children in a fixed order, then the end element. TextBodyElement and
 * RunElement also hand out factory and setter delegates, bound in RegisterDelegates, for creating
 * or replacing optional children; the factories refuse to create a child that already exists.
 */
using System;
using System.Xml;

using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TextAnchorConverter
{
    /// <summary>
    /// Shared by both conversion methods; a label's position in this map is the integer value of
    /// its TextAnchorType, so the label order set in the static constructor has to follow the
    /// enum's order.
    /// </summary>
    internal static readonly StringIndexMap Labels;

    public static TextAnchorType ParseTextAnchor(string text)
    {
        // Casts the label's index straight to the enum, so the result only means something when
        // the text is one of the five labels; how an unknown label is reported depends on
        // StringIndexMap.GetIndex.
        return (TextAnchorType)Labels.GetIndex(text);
    }

    public static string FormatTextAnchor(TextAnchorType anchor)
    {
        // Inverse of ParseTextAnchor: the enum's integer value is used as the index into the same
        // label list.
        return Labels.GetName((int)anchor);
    }

    static TextAnchorConverter()
    {
        int num = 15;
        // Five labels, one per anchor value, in index order; the map is built once, when the class
        // is first used.
        string[] array = new string[5]
        {
            TextLineFormatCollection.GetString("", num),
            TextLineFormatCollection.GetString("", num),
            TextLineFormatCollection.GetString("", num),
            TextLineFormatCollection.GetString("", num),
            TextLineFormatCollection.GetString("", num)
        };
        Labels = new StringIndexMap(array);
    }
}

/// <summary>
/// Adds no fields or parsing of its own; both constructors defer to AutoFitBase.
/// </summary>
internal class AutoFitElement : AutoFitBase
{
    public AutoFitElement(XmlReader reader)
        : base(reader)
    {
    }

    public AutoFitElement()
    {
    }

    internal void ResetState()
    {
    }
}

internal class TextStyleSerializer : ObjectSerializerBase
{
    public delegate void PartHandler(TextStyleSerializer serializer);

    /// <summary>
    /// The three children are replaced by ReadXml when their label appears and given empty
    /// instances by CreateChildren; WriteXml writes all three without a null check, so each must be
    /// set before writing.
    /// </summary>
    private StyleListElement styleList;

    private ParagraphListElement paragraphList;

    private ExtensionSerializer runList;

    protected override void ReadXml(XmlReader reader)
    {
        // Set after reader.Skip(), which already leaves the reader on the node after the skipped
        // element, so the next pass must not call Read again or that node would be lost.
        bool skipped = false;
        int num = 12;
        string text = null;
        string localName = reader.LocalName;
        // Attributes are read while the reader still sits on the start element, before any Read
        // moves it away.
        ReadAttributes(reader);
        // An empty element such as <x/> has no end tag, so waiting for one would run past this
        // element.
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (true)
        {
            // When a skip lands at end of input, the EOF check still lets Read report false and
            // end the loop.
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            // Only the local name is compared, so the end tag is matched whatever prefix the
            // element used.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            text = reader.LocalName;
            // Each known label is read by the child's reader-taking constructor; if a label
            // repeats, the later element replaces the earlier one in the field.
            if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                styleList = new StyleListElement(reader);
            }
            else if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                paragraphList = new ParagraphListElement(reader);
            }
            else if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                runList = new ExtensionSerializer(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    public TextStyleSerializer(XmlReader reader)
        : base(reader)
    {
    }

    public TextStyleSerializer()
    {
    }

    protected override void ClearState()
    {
    }

    protected override void RegisterDelegates()
    {
    }

    protected override void CreateChildren()
    {
        // Gives every child an empty instance so WriteXml can write all three unconditionally.
        styleList = new StyleListElement();
        paragraphList = new ParagraphListElement();
        runList = new ExtensionSerializer();
    }

    public override void WriteXml(string prefix, XmlWriter writer, string name)
    {
        int num = 10;
        writer.WriteStartElement(prefix, name, null);
        // Children are always written in this order: style list, paragraph list, run list, each
        // with its own prefix and name label.
        styleList.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        paragraphList.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        runList.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        writer.WriteEndElement();
    }

    public override StyleListElement StyleList()
    {
        return styleList;
    }

    public override ParagraphListElement ParagraphList()
    {
        return paragraphList;
    }

    public override ExtensionSerializer RunList()
    {
        return runList;
    }
}

internal class TextBodyElement : XmlElementBase2
{
    public delegate TextBodyElement TextBodyFactory();

    public delegate void TextBodyChanged(TextBodyElement element);

    public delegate void TextBodyRemoved(TextBodyElement element);

    /// <summary>
    /// properties and listStyle are written unconditionally, so they need to be set; extension and
    /// paragraphs are optional and left out of the output when null.
    /// </summary>
    private TextPropertiesElement properties;

    private ListStyleElement listStyle;

    private TextExtensionElement extension;

    private ParagraphList2 paragraphs;

    /// <summary>
    /// Delegate pairs bound to this instance by RegisterDelegates and handed out so other code can
    /// create or replace the optional extension and paragraphs children.
    /// </summary>
    private TextExtensionElement.TextExtensionFactory extensionFactoryDelegate;

    private TextExtensionElement.TextExtensionSetter extensionSetterDelegate;

    private StyleBase3.StyleCreator paragraphsFactoryDelegate;

    private StyleBase3.StyleSetter paragraphsSetterDelegate;

    protected override void ReadXml(XmlReader reader)
    {
        // Same pull loop as TextStyleSerializer.ReadXml: the skipped flag avoids an extra Read
        // after reader.Skip(), and the loop ends at the end tag with this element's local name.
        bool skipped = false;
        int num = 3;
        string text = null;
        string localName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            text = reader.LocalName;
            // Four child labels are recognised; any other child element is skipped as a whole.
            if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                properties = new TextPropertiesElement(reader);
            }
            else if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                listStyle = new ListStyleElement(reader);
            }
            else if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                extension = new TextExtensionElement(reader);
            }
            else if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                paragraphs = new ParagraphList2(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    public TextBodyElement(XmlReader reader)
        : base(reader)
    {
    }

    public TextBodyElement()
    {
    }

    protected override void ResetFlags()
    {
    }

    protected override void RegisterDelegates()
    {
        extensionFactoryDelegate = new TextExtensionElement.TextExtensionFactory(CreateExtension);
        extensionSetterDelegate = new TextExtensionElement.TextExtensionSetter(SetExtension);
        paragraphsFactoryDelegate = new StyleBase3.StyleCreator(CreateParagraphs);
        paragraphsSetterDelegate = new StyleBase3.StyleSetter(SetParagraphs);
    }

    protected override void ClearChildren()
    {
        // Only the two unconditionally written children get fresh instances; extension and
        // paragraphs are not touched.
        properties = new TextPropertiesElement();
        listStyle = new ListStyleElement();
    }

    public override void WriteXml(string prefix, XmlWriter writer, string name)
    {
        int num = 7;
        writer.WriteStartElement(prefix, name, null);
        // Required children come first, then the optional extension, then the paragraphs, which
        // are written through WriteContent rather than WriteXml.
        properties.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        listStyle.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        if (extension != null)
        {
            extension.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        }
        if (paragraphs != null)
        {
            paragraphs.WriteContent(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        }
        writer.WriteEndElement();
    }

    public TextExtensionElement.TextExtensionFactory ExtensionFactoryDelegate()
    {
        return extensionFactoryDelegate;
    }

    public TextExtensionElement.TextExtensionSetter ExtensionSetterDelegate()
    {
        return extensionSetterDelegate;
    }

    private TextExtensionElement CreateExtension()
    {
        int num = 8;
        // The factory creates the child only once: calling it while an extension exists throws
        // instead of discarding the current one, and replacing it has to go through the setter.
        if (this.extension != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("", num));
        }
        this.extension = new TextExtensionElement();
        return this.extension;
    }

    private void SetExtension(TextExtensionElement value)
    {
        // No check here, so this can overwrite an existing extension or clear it with null.
        extension = value;
    }

    public StyleBase3.StyleCreator ParagraphsFactoryDelegate()
    {
        return paragraphsFactoryDelegate;
    }

    public StyleBase3.StyleSetter ParagraphsSetterDelegate()
    {
        return paragraphsSetterDelegate;
    }

    private StyleBase3 CreateParagraphs()
    {
        int num = 3;
        // Like CreateExtension, this throws rather than replace paragraphs that already exist.
        if (paragraphs != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("", num));
        }
        paragraphs = new ParagraphList2();
        return paragraphs;
    }

    private void SetParagraphs(StyleBase3 value)
    {
        // The cast throws InvalidCastException for a StyleBase3 that is not a ParagraphList2; a
        // null value passes the cast and clears the paragraphs.
        paragraphs = (ParagraphList2)value;
    }

    public TextPropertiesElement Properties()
    {
        return properties;
    }

    public ListStyleElement ListStyle()
    {
        return listStyle;
    }

    public TextExtensionElement Extension()
    {
        return extension;
    }

    public StyleBase3 Paragraphs()
    {
        return paragraphs;
    }
}

internal class RunElement : XmlElementBase2
{
    /// <summary>
    /// Default for enabled; ResetFlags restores it, and WriteXml leaves the attribute out while
    /// enabled is false.
    /// </summary>
    public const bool DefaultFlag = false;

    public delegate RunElement RunFactory();

    public delegate void RunChanged(RunElement element);

    public delegate void RunRemoved(RunElement element);

    private bool enabled;

    private RunPropertiesSerializer run;

    private ParagraphList2 variant;

    private RunPropertiesSerializer.RunPropertiesFactory runFactoryDelegate;

    private RunPropertiesSerializer.RunPropertiesSetter runSetterDelegate;

    private StyleBase3.StyleCreator variantFactoryDelegate;

    private StyleBase3.StyleSetter variantSetterDelegate;

    protected override void ReadXml(XmlReader reader)
    {
        bool skipped = false;
        // Same pull loop as the other ReadXml methods here; only the run properties and variant
        // children are kept, and any other child is skipped.
        int num = 7;
        string text = null;
        string localName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            text = reader.LocalName;
            if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                run = new RunPropertiesSerializer(reader);
            }
            else if (text != null && text == TextLineFormatCollection.GetString("", num))
            {
                variant = new ParagraphList2(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        string text;
        int num = 16;
        // Walks every attribute of the start element; attributes with the excluded prefix, and
        // those GetAttributeName returns null for, are ignored.
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == TextLineFormatCollection.GetString("", num))
            {
                continue;
            }
            if ((text = GetAttributeName(reader)) == null)
            {
                continue;
            }
            if (text == TextLineFormatCollection.GetString("", num))
            {
                // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws FormatException for
                // any other value, so a malformed attribute stops parsing.
                enabled = XmlConvert.ToBoolean(reader.Value);
            }
        }
        // Moves the reader from the last attribute back to the element itself, which ReadXml needs
        // for its IsEmptyElement check and the following Read.
        reader.MoveToElement();
    }

    public RunElement(XmlReader reader)
        : base(reader)
    {
    }

    public RunElement()
    {
    }

    protected override void ResetFlags()
    {
        // Puts enabled back to the same value as DefaultFlag.
        enabled = false;
    }

    protected override void RegisterDelegates()
    {
        runFactoryDelegate = new RunPropertiesSerializer.RunPropertiesFactory(CreateRun);
        runSetterDelegate = new RunPropertiesSerializer.RunPropertiesSetter(SetRun);
        variantFactoryDelegate = new StyleBase3.StyleCreator(CreateVariant);
        variantSetterDelegate = new StyleBase3.StyleSetter(SetVariant);
    }

    protected override void ClearChildren()
    {
    }

    public override void WriteXml(string prefix, XmlWriter writer, string name)
    {
        int num = 16;
        writer.WriteStartElement(prefix, name, null);
        // The attribute is written only when enabled is true, so false round-trips as an absent
        // attribute, which reads back as the field's default false.
        if (enabled)
        {
            writer.WriteAttributeString(TextLineFormatCollection.GetString("", num), enabled ? TextLineFormatCollection.GetString("", num) : TextLineFormatCollection.GetString("", num));
        }
        if (run != null)
        {
            // Optional children follow the attribute in a fixed order, run properties then
            // variant, each left out when null.
            run.WriteXml(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        }
        if (variant != null)
        {
            variant.WriteContent(TextLineFormatCollection.GetString("", num), writer, TextLineFormatCollection.GetString("", num));
        }
        writer.WriteEndElement();
    }

    public RunPropertiesSerializer.RunPropertiesFactory RunFactoryDelegate()
    {
        return runFactoryDelegate;
    }

    public RunPropertiesSerializer.RunPropertiesSetter RunSetterDelegate()
    {
        return runSetterDelegate;
    }

    private RunPropertiesSerializer CreateRun()
    {
        int num = 14;
        // Like TextBodyElement.CreateExtension, this factory throws rather than replace an
        // existing run properties child.
        if (this.run != null)
        {
            throw new Exception(TextLineFormatCollection.GetString("", num));
        }
        this.run = new RunPropertiesSerializer();
        return this.run;
    }

    private void SetRun(RunPropertiesSerializer value)
    {
        // Replaces without any check; passing null removes the run properties from the output.
        run = value;
    }

    public StyleBase3.StyleCreator VariantFactoryDelegate()
    {
        return variantFactoryDelegate;
    }

    public StyleBase3.StyleSetter VariantSetterDelegate()
    {
        return variantSetterDelegate;
    }

    private StyleBase3 CreateVariant()
    {
        int num = 2;
        if (this.variant != null)
        {
            // Throws if a variant already exists, so the factory never silently drops the current
            // one.
            throw new Exception(TextLineFormatCollection.GetString("", num));
        }
        this.variant = new ParagraphList2();
        return this.variant;
    }

    private void SetVariant(StyleBase3 value)
    {
        // The cast throws InvalidCastException unless the value is a ParagraphList2 or null.
        variant = (ParagraphList2)value;
    }

    public bool Enabled()
    {
        return enabled;
    }

    /// <summary>
    /// Setter overload of Enabled; WriteXml writes the value out only when it is true.
    /// </summary>
    public void Enabled(bool value)
    {
        enabled = value;
    }

    public RunPropertiesSerializer Run()
    {
        return run;
    }

    public StyleBase3 Variant()
    {
        return variant;
    }
}
