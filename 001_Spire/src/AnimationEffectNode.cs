/// <summary>
/// Reads and writes one animation effect element, handing each optional part to its own handler
/// object and keeping a few parts as raw nodes. ReadXml first descends into a sequence child when
/// one exists. Then, for every part it finds, it creates a new handler and has that handler read
/// it, and it clears and refills the three list parts in document order. WriteXml emits the parts
/// in its own fixed order and skips null parts. It refuses to write more than two ParagraphEffects
/// entries. The entrance and emphasis parts are also exposed through overrides of the base-class
/// accessors.
/// </summary>
internal class AnimationEffectNode : AnimationNodeBase
{
    internal override void ReadXml(ElementNode node)
    {
        // When a sequence child is present, every lookup below runs against it; otherwise the
        // given node itself is searched.
        ElementNode sequenceNode = node.bbg(SequenceNodeName, node.NamespaceURI);
        if (sequenceNode != null)
        {
            node = sequenceNode;
        }

        // Single optional parts are replaced only when their child is found, so on a missing child
        // the field keeps whatever value it held before.
        if (node.bbg(ElementCollection.RootName, node.NamespaceURI) != null)
        {
            TextRange = new ElementCollection();
            TextRange.ReadItems(node);
        }

        // Clearing before refilling makes a second ReadXml on the same instance replace the lists
        // rather than append to them.
        ParagraphList.Clear();
        ElementNode[] steps = node.bbj(BuildStepElement.rnf, node.NamespaceURI);
        foreach (ElementNode child in steps)
        {
            BuildStepElement handler = new BuildStepElement();
            handler.rng(child);
            ParagraphList.Add(handler);
        }

        ParagraphEffects.Clear();
        ElementNode[] shapes = node.bbj(ShapeSerializer.RootElementName, node.NamespaceURI);
        foreach (ElementNode child in shapes)
        {
            ShapeSerializer handler = new ShapeSerializer();
            handler.ReadChildren(child);
            ParagraphEffects.Add(handler);
        }

        // TimingNode and CommonTiming come from the same lookup and are kept unparsed; TimingNode
        // holds whatever bbg returns, null included.
        TimingNode = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8),
            node.NamespaceURI);

        if (node.bbg(SoundEffectNode.nsf, node.NamespaceURI) != null)
        {
            SoundEffect = new SoundEffectNode();
            SoundEffect.nsg(node);
        }

        // CoreData already starts non-null in the base class, so when this child is missing the
        // earlier instance stays and WriteXml still writes it.
        if (node.bbg(ComponentSerializer.ElementName, node.NamespaceURI) != null)
        {
            CoreData = new ComponentSerializer();
            CoreData.ReadComponents(node);
        }

        if (node.bbg(IntegerAttributeWrapper.AttributeName, node.NamespaceURI) != null)
        {
            ShapeTarget = new IntegerAttributeWrapper();
            ShapeTarget.ReadValue(node);
        }

        if (node.bbg(ChartLegendNode.qlh, node.NamespaceURI) != null)
        {
            Delay = new ChartLegendNode();
            Delay.qli(node);
        }

        CommonTiming = (ExtensionElement)(object)node.bbg(
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), node.NamespaceURI);

        RunEffects.Clear();
        ElementNode[] children = node.bbj(ChildElementReader.NamespaceUri, node.NamespaceURI);
        foreach (ElementNode child in children)
        {
            ChildElementReader handler = new ChildElementReader();
            handler.ReadChildElements(child);
            RunEffects.Add(handler);
        }

        if (node.bbg(EffectTimingWriter.NodeName, node.NamespaceURI) != null)
        {
            TimingWriter = new EffectTimingWriter();
            TimingWriter.ReadTimingNode(node);
        }

        if (node.bbg(ChartElementNode.qoj, node.NamespaceURI) != null)
        {
            EntranceEffect = new ChartElementNode();
            EntranceEffect.qop(node, ChartElementNode.qoj);
        }

        if (node.bbg(ChartElementNode.qok, node.NamespaceURI) != null)
        {
            EmphasisTimeline = new ChartElementNode();
            EmphasisTimeline.qop(node, ChartElementNode.qok);
        }
    }

    internal override void WriteXml(ElementNode node)
    {
        // Writing always goes through the node returned for SequenceNodeName, while ReadXml also
        // accepts content placed directly under the given node.
        node = node.__n7902699be42c8a8e46fbbb45(SequenceNodeName, node.NamespaceURI);

        // The write order differs from the read order, and an empty list writes nothing.
        if (SoundEffect != null)
        {
            SoundEffect.nsh(node);
        }

        if (ShapeTarget != null)
        {
            ShapeTarget.WriteValue(node);
        }

        if (TimingWriter != null)
        {
            TimingWriter.WriteTimingNode(node);
        }

        if (CommonTiming != null)
        {
            node.AppendChild((System.Xml.XmlNode)CommonTiming);
        }

        if (CoreData != null)
        {
            CoreData.WriteComponents(node);
        }

        foreach (BuildStepElement handler in ParagraphList)
        {
            handler.rnh(node);
        }

        if (TextRange != null)
        {
            TextRange.WriteItems(node);
        }

        foreach (ChildElementReader handler in RunEffects)
        {
            handler.WriteChildElements(node);
        }

        // The check runs after the earlier parts have already been written to node. For example,
        // three shapes read earlier make every later write throw.
        if (ParagraphEffects.Count > 2)
        {
            throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9));
        }

        foreach (ShapeSerializer handler in ParagraphEffects)
        {
            handler.WriteChildren(node);
        }

        if (EntranceEffect != null)
        {
            EntranceEffect.qoq(node, ChartElementNode.qoj);
        }

        if (EmphasisTimeline != null)
        {
            EmphasisTimeline.qoq(node, ChartElementNode.qok);
        }

        if (Delay != null)
        {
            Delay.qlj(node);
        }

        if (TimingNode != null)
        {
            node.AppendChild((System.Xml.XmlNode)TimingNode);
        }
    }

    /// <summary>
    /// These four overrides connect EntranceEffect and EmphasisTimeline to the base accessors,
    /// which otherwise return null and ignore assignments.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override ChartElementNode EntranceNode()
    {
        return EntranceEffect;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void set_EntranceNode(ChartElementNode value)
    {
        EntranceEffect = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ChartElementNode EmphasisEffect()
    {
        return EmphasisTimeline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void set_EndEffect(ChartElementNode value)
    {
        EmphasisTimeline = value;
    }

    /// <summary>
    /// Holds ShapeSerializer entries; WriteXml accepts at most two.
    /// </summary>
    internal System.Collections.ArrayList ParagraphEffects =
        new System.Collections.ArrayList();

    /// <summary>
    /// Holds ChildElementReader entries filled by ReadXml.
    /// </summary>
    internal System.Collections.ArrayList RunEffects =
        new System.Collections.ArrayList();

    internal ElementNode TimingNode;

    internal ChartElementNode EntranceEffect;

    internal ChartElementNode EmphasisTimeline;

    internal static
    string SequenceNodeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
}
