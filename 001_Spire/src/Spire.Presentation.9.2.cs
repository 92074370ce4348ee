/*
 * Reads and writes parts of a presentation document. BuildListElement maps one XML element to
 * typed child objects and back. Two small classes each map one element carrying one enumerated
 * attribute, and an exception type carries an element payload. CodePageTable parses and rebuilds a
 * binary table of named uint entries. In the XML classes, Read methods find a named child, build a
 * member only when that child is present and fill it, while Write methods create the named child
 * and emit the non-null members in a fixed order; element names come from static fields set in
 * static constructors.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;


/// <summary>
/// Holds the optional and repeating children of one animation element; ReadXml fills fields from
/// XML and WriteXml emits them back in the same order.
/// </summary>
internal class BuildListElement : AnimationNodeBase {
    internal CommandElement TimingElement;
    internal ChartElementNode StartEffect;
    internal ElementNode ListElement;
    internal FlagSerializer2 ConditionChild;
    internal ChartElementNode ActionEffect;
    internal ChartElementNode EndEffect;
    internal static string RootElementName;
    /// <summary>
    /// Reading one effect leaves the others untouched when their child elements are absent, so a
    /// field keeps its earlier value rather than being reset to null.
    /// </summary>
    internal override void ReadXml(ElementNode element)
    {
        // When a child named RootElementName exists, reading continues inside it; otherwise the
        // passed element itself is treated as the container, so both wrapped and unwrapped input
        // are accepted.
        ElementNode root = element.bbg(RootElementName, element.NamespaceURI);
        if (root != null)
        {
            element = root;
        }
        if (element.bbg(CommandElement.kpn, element.NamespaceURI) != null)
        {
            TimingElement = new CommandElement();
            TimingElement.kpo(element);
        }
        if (element.bbg(ChartElementNode.qom, element.NamespaceURI) != null)
        {
            StartEffect = new ChartElementNode();
            StartEffect.qop(element, ChartElementNode.qom);
        }
        if (element.bbg(ElementCollection.RootName, element.NamespaceURI) != null)
        {
            TextRange = new ElementCollection();
            TextRange.ReadItems(element);
        }
        // The repeating lists are cleared before filling, so calling ReadXml twice on one instance
        // does not accumulate duplicate entries.
        ParagraphList.Clear();
        foreach (ElementNode child in element.bbj(BuildStepElement.rnf, element.NamespaceURI))
        {
            BuildStepElement step = new BuildStepElement();
            step.rng(child);
            ParagraphList.Add(step);
        }
        TargetItems.Clear();
        foreach (ElementNode child in element.bbj(ShapeSerializer.RootElementName, element.NamespaceURI))
        {
            ShapeSerializer shape = new ShapeSerializer();
            shape.ReadChildren(child);
            TargetItems.Add(shape);
        }
        // The matching node is kept as is rather than parsed, and WriteXml appends that same node
        // object to the output.
        ListElement = element.bbg(AnimationEffectCollection.b("", 6), element.NamespaceURI);
        if (element.bbg(SoundEffectNode.nsf, element.NamespaceURI) != null)
        {
            box = new SoundEffectNode();
            box.nsg(element);
        }
        if (element.bbg(FlagSerializer2.FlagName, element.NamespaceURI) != null)
        {
            ConditionChild = new FlagSerializer2();
            ConditionChild.ReadFlag(element);
        }
        if (element.bbg(IntegerAttributeWrapper.AttributeName, element.NamespaceURI) != null)
        {
            ShapeTarget = new IntegerAttributeWrapper();
            ShapeTarget.ReadValue(element);
        }
        // This looks up the same child name as ListElement, so both fields can hold the same node.
        CommonTiming = (ExtensionElement)(object)element.bbg(AnimationEffectCollection.b("", 6), element.NamespaceURI);
        BuildItems.Clear();
        foreach (ElementNode child in element.bbj(ChildElementReader.NamespaceUri, element.NamespaceURI))
        {
            ChildElementReader reader = new ChildElementReader();
            reader.ReadChildElements(child);
            BuildItems.Add(reader);
        }
        if (element.bbg(EffectTimingWriter.NodeName, element.NamespaceURI) != null)
        {
            TimingWriter = new EffectTimingWriter();
            TimingWriter.ReadTimingNode(element);
        }
        if (element.bbg(ChartElementNode.qoj, element.NamespaceURI) != null)
        {
            ActionEffect = new ChartElementNode();
            ActionEffect.qop(element, ChartElementNode.qoj);
        }
        if (element.bbg(ChartElementNode.qok, element.NamespaceURI) != null)
        {
            EndEffect = new ChartElementNode();
            EndEffect.qop(element, ChartElementNode.qok);
        }
    }
    /// <summary>
    /// Unlike ReadXml, this always creates the RootElementName wrapper, so output read from an
    /// unwrapped element comes back wrapped.
    /// </summary>
    internal override void WriteXml(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(RootElementName, element.NamespaceURI);
        if (TimingElement != null)
        {
            TimingElement.kpp(element);
        }
        if (StartEffect != null)
        {
            StartEffect.qoq(element, ChartElementNode.qom);
        }
        if (TextRange != null)
        {
            TextRange.WriteItems(element);
        }
        foreach (BuildStepElement step in ParagraphList)
        {
            step.rnh(element);
        }
        // More than two entries in TargetItems stops the write with a ProcessingException. The
        // earlier children have already been appended by then, so the output element is left
        // partly written.
        if (TargetItems.Count > 2)
        {
            throw new ProcessingException(AnimationEffectCollection.b("", 19));
        }
        foreach (ShapeSerializer shape in TargetItems)
        {
            shape.WriteChildren(element);
        }
        // ListElement and CommonTiming are appended as raw nodes, so they are written exactly as
        // they were read.
        if (ListElement != null)
        {
            element.AppendChild(ListElement);
        }
        if (box != null)
        {
            box.nsh(element);
        }
        if (ConditionChild != null)
        {
            ConditionChild.WriteFlag(element);
        }
        if (ShapeTarget != null)
        {
            ShapeTarget.WriteValue(element);
        }
        if (CommonTiming != null)
        {
            element.AppendChild(CommonTiming);
        }
        foreach (ChildElementReader reader in BuildItems)
        {
            reader.WriteChildElements(element);
        }
        if (TimingWriter != null)
        {
            TimingWriter.WriteTimingNode(element);
        }
        if (ActionEffect != null)
        {
            ActionEffect.qoq(element, ChartElementNode.qoj);
        }
        if (EndEffect != null)
        {
            EndEffect.qoq(element, ChartElementNode.qok);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override ChartElementNode GetActionEffect()
    {
        return ActionEffect;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetActionEffect(ChartElementNode value)
    {
        ActionEffect = value;
    }
    /// <summary>
    /// Despite its name, this getter returns EndEffect, the node read from and written to the qok
    /// child.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override ChartElementNode EmphasisEffect()
    {
        return EndEffect;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void set_EndEffect(ChartElementNode value)
    {
        EndEffect = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override ChartElementNode GetStartEffect()
    {
        return StartEffect;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetStartEffect(ChartElementNode value)
    {
        StartEffect = value;
    }
    internal System.Collections.ArrayList TargetItems = new System.Collections.ArrayList();
    internal System.Collections.ArrayList BuildItems = new System.Collections.ArrayList();
    /// <summary>
    /// Runs before any instance member, so ReadXml and WriteXml always see RootElementName set.
    /// </summary>
    static BuildListElement()
    {
        RootElementName = AnimationEffectCollection.b("", 8);
    }
}

/// <summary>
/// Reads and writes the ChartBaseUnit enum as one attribute of a named child element.
/// </summary>
internal class ChartUnitElement {
    internal Spire.Presentation.Charts.ChartBaseUnitType ChartBaseUnit;
    internal static string ElementName;
    internal static readonly NamedIndexList AttributeNames;
    internal void ReadChartBaseUnit(ElementNode element)
    {
        element = element.bbg(ElementName, element.NamespaceURI);
        // Unlike ColorElement.ReadColor, this never checks the looked-up child for null before
        // reading the attribute from it.
        ChartBaseUnit = (Spire.Presentation.Charts.ChartBaseUnitType)element.bbg(AttributeNames, AnimationEffectCollection.b("", 15), "", 0);
    }
    internal void WriteChartBaseUnit(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(ElementName, element.NamespaceURI);
        element.bbg(AttributeNames, AnimationEffectCollection.b("", 5), "", (int)ChartBaseUnit, 0);
    }
    static ChartUnitElement()
    {
        ElementName = AnimationEffectCollection.b("", 5);
        string[] names = new string[3];
        names[0] = AnimationEffectCollection.b("", 5);
        names[1] = AnimationEffectCollection.b("", 5);
        names[2] = AnimationEffectCollection.b("", 5);
        AttributeNames = new NamedIndexList(names);
    }
}

/// <summary>
/// Reads and writes a single ColorValue attribute on a named child element.
/// </summary>
internal class ColorElement {
    internal static string ElementName;
    internal static readonly NamedIndexList AttributeNames;
    internal void ReadColor(ElementNode element)
    {
        element = element.bbg(ElementName, element.NamespaceURI);
        // The last argument, 1, equals the field's initial value of 1.
        ColorValue = (ColorValue)element.bbg(AttributeNames, AnimationEffectCollection.b("", 19), "", 1);
    }
    internal void WriteColor(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(ElementName, element.NamespaceURI);
        element.bbi(AttributeNames, AnimationEffectCollection.b("", 4), "", (int)ColorValue);
    }
    internal ColorValue ColorValue = (ColorValue)1;
    static ColorElement()
    {
        ElementName = AnimationEffectCollection.b("", 15);
        string[] names = new string[2];
        names[0] = AnimationEffectCollection.b("", 15);
        names[1] = AnimationEffectCollection.b("", 15);
        AttributeNames = new NamedIndexList(names);
    }
}

/// <summary>
/// Carries a NamedElement3 payload in ErrorInfo; no message is passed to the base Exception.
/// </summary>
internal class ElementException : System.Exception {
    internal NamedElement3 ErrorInfo;
    internal ElementException(NamedElement3 errorInfo)
    {
        ErrorInfo = errorInfo;
    }
}

/// <summary>
/// An in-memory table from names to uint ids, built from or written to a binary blob whose strings
/// are encoded with a chosen code page. Code page 1200 means UTF-16, with two bytes per character.
/// </summary>
internal class CodePageTable : IByteSource {
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.SortedList Items()
    {
        return entries;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmpty()
    {
        return entries.Count == 0;
    }
    private readonly ushort codePage = 1252;
    /// <summary>
    /// Names are compared without regard to case, so two names differing only in case share one
    /// entry. GetBytes also emits entries in this sorted order, not in their input order.
    /// </summary>
    private readonly System.Collections.SortedList entries = System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveSortedList();
    internal CodePageTable()
    {
        // A table made with this constructor uses UTF-16 (1200), replacing the 1252 field
        // initializer.
        codePage = 1200;
    }
    /// <summary>
    /// The layout is a uint count followed by entries. Each entry holds a uint id, a uint character
    /// count, then the characters.
    /// </summary>
    internal CodePageTable(byte[] data, ushort codePage)
    {
        this.codePage = codePage;
        int count = (int)EndianBinaryCodec.ReadUInt32At(data, 0);
        int offset = 4;
        // A first limit on the count: each entry needs at least 8 header bytes. For example, 36
        // bytes of data allow a count of at most (36-4)/8 = 4.
        if (count < 0 || count > (data.Length - offset) / 8)
        {
            throw new ArgumentOutOfRangeException("data");
        }
        for (int index = 0; index < count; index++)
        {
            if (data.Length - offset < 8)
            {
                throw new ArgumentOutOfRangeException("data");
            }
            uint propertyId = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
            uint length = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
            offset += 8;
            // The check is done in long so a huge length times 2 cannot overflow int before being
            // compared with the bytes left.
            long required = codePage == 1200 ? (long)length * 2 : (long)length;
            if (required > data.Length - offset)
            {
                throw new ArgumentOutOfRangeException("data");
            }
            StringBuilder name = new StringBuilder((int)length);
            for (int i = 0; i < length; i++)
            {
                if (codePage == 1200)
                {
                    name.Append((char)EndianBinaryCodec.ReadUInt16At(data, offset + i * 2));
                }
                else
                {
                    // A single-byte code page is assumed here: each byte is decoded alone, so a
                    // multi-byte encoding would split its characters.
                    Encoding encoding = Encoding.GetEncoding((int)codePage);
                    name.Append(encoding.GetChars(new byte[] { data[offset + i] }));
                }
            }
            // Stored lengths include a terminating NUL, and trailing NULs are trimmed so the key
            // is the bare name.
            while (name.Length > 0 && name[name.Length - 1] == 0)
            {
                name.Length = name.Length - 1;
            }
            if (codePage != 1200)
            {
                offset += (int)length;
            }
            else
            {
                // UTF-16 strings are padded to an even character count. A length of 5 reads 10
                // bytes but advances the offset by 12. The Min keeps the offset at or below
                // data.Length even when the padding runs past the end.
                if (length % 2u == 1u)
                {
                    length++;
                }
                offset = (int)Math.Min((long)offset + length + length, (long)data.Length);
            }
            // A later entry with the same name (ignoring case) replaces the earlier id.
            entries[name.ToString()] = propertyId;
        }
    }
    /// <summary>
    /// Writes the layout the byte constructor reads, so a table survives a round trip except that
    /// names differing only in case share one entry.
    /// </summary>
    public byte[] GetBytes()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        int count = entries.Count;
        writer.Write((uint)count);
        foreach (DictionaryEntry entry in entries)
        {
            writer.Write((uint)entry.Value);
            string name = (string)entry.Key;
            // The stored length counts a terminating NUL. The buffer starts zeroed, so the bytes
            // after the copied name give the terminator and any padding.
            int length = name.Length + 1;
            writer.Write((uint)length);
            if (codePage == 1200)
            {
                // This matches the reader's rounding. The name "Ab" stores length 3, and in UTF-16
                // this becomes 4 characters, so 8 bytes hold 4 name bytes plus zeros; in a
                // single-byte code page it takes 3 bytes.
                if (length % 2 == 1)
                {
                    length++;
                }
                length += length;
            }
            byte[] buffer = new byte[length];
            byte[] nameBytes = Encoding.GetEncoding((int)codePage).GetBytes(name);
            Array.Copy(nameBytes, buffer, nameBytes.Length);
            writer.Write(buffer);
        }
        // The whole blob is padded with zero bytes to a multiple of 4. A 13-byte stream gets 3
        // more bytes.
        int padding = (int)stream.Length % 4;
        if (padding > 0)
        {
            writer.Write(new byte[4 - padding]);
        }
        writer.Close();
        return stream.ToArray();
    }
}
