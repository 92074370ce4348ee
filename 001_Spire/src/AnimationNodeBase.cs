/// <summary>
/// Holds the parts shared by animation nodes and gives subclasses default behaviour. ReadXml and
/// WriteXml do nothing here, and most accessor pairs return null and discard assignments until a
/// subclass overrides them. SetTimingText fills TimingWriter directly from two strings without
/// reading XML.
/// </summary>
internal class AnimationNodeBase
{
    internal EffectTimingWriter TimingWriter;

    internal ChartDataWriter SequenceSettingsField;

    internal SoundEffectNode SoundEffect;

    internal IntegerAttributeWrapper ShapeTarget;

    internal ElementCollection TextRange;

    internal ChartLegendNode Delay;

    internal ExtensionElement CommonTiming;

    /// <summary>
    /// Created up front because Descriptor, PresetInfo and MainTiming read and write through it
    /// without a null check.
    /// </summary>
    internal ComponentSerializer CoreData =
        new ComponentSerializer();

    /// <summary>
    /// Holds BuildStepElement entries when filled by AnimationEffectNode.
    /// </summary>
    internal System.Collections.ArrayList ParagraphList =
        new System.Collections.ArrayList();

    internal ChartPartBase BuildListField;

    internal virtual void ReadXml(ElementNode node)
    {
    }

    internal virtual void WriteXml(ElementNode node)
    {
    }

    /// <summary>
    /// Builds a new timing structure: a header element holding headerText and an item list with
    /// exactly one cell. The cell has ibx set to 0 and an element holding cellText, and
    /// presetXml.attributeIndex is fixed at 1.
    /// </summary>
    internal virtual void SetTimingText(string cellText, string headerText, EffectRegistryRecord document)
    {
        string namespaceUri, prefix;
        CellNode cell;

        // A new writer replaces any existing TimingWriter, so timing read earlier by ReadXml is
        // lost once this runs.
        TimingWriter = new EffectTimingWriter();
        TimingWriter.TimingBuilder = new ThreeDXmlNode();

        namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
        // The same string serves as namespace URI, element name and SequenceNodeName, and both
        // created elements share this prefix.
        prefix = document.hs().GetPrefixOfNamespace(namespaceUri);

        TimingWriter.TimingBuilder.secondElement = (ElementNode)document.CreateElement(prefix,
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), namespaceUri);
        TimingWriter.TimingBuilder.secondElement.__nd4735e3a265e16eee03f5971();
        TimingWriter.TimingBuilder.secondElement.InnerText = headerText;

        TimingWriter.TimingBuilder.listXml = new EffectListXml();
        TimingWriter.TimingBuilder.listXml.presetXml = new SurfaceChartAttributes();
        TimingWriter.TimingBuilder.listXml.presetXml.attributeIndex = 1;
        TimingWriter.TimingBuilder.listXml.items = new System.Collections.ArrayList();

        cell = new CellNode();
        cell.ibx = 0;
        cell.iby = (ElementNode)document.CreateElement(prefix,
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), namespaceUri);
        cell.iby.__nd4735e3a265e16eee03f5971();
        cell.iby.InnerText = cellText;

        TimingWriter.TimingBuilder.listXml.items.Add(cell);
    }

    #region Properties

    /// <summary>
    /// Default accessors: the getter returns null and the setter ignores its value, so nothing is
    /// stored unless a subclass overrides them.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual DataLabelSerializer DataLabels()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_DataLabels(DataLabelSerializer value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual ChartElementNode EnterEffect()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_EnterEffect(ChartElementNode value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual ChartElementNode EntranceNode()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_EntranceNode(ChartElementNode value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual ChartElementNode EmphasisEffect()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_EndEffect(ChartElementNode value)
    {
    }

    /// <summary>
    /// Descriptor, PresetInfo and MainTiming forward to CoreData, so replacing CoreData changes
    /// what they return. MainTiming is not virtual and cannot be overridden.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual BarSerializer Descriptor()
    {
        return CoreData.Bar;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_Descriptor(BarSerializer value)
    {
        CoreData.Bar = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual MarkerProperties PresetInfo()
    {
        return CoreData.Plot;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_PresetInfo(MarkerProperties value)
    {
        CoreData.Plot = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ExtensionElement MainTiming()
    {
        return CoreData.Node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_MainTiming(ExtensionElement value)
    {
        CoreData.Node = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual ChartElementNode ExitEffect()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_ExitEffect(ChartElementNode value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual IntegerValueSerializer Trigger()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_Trigger(IntegerValueSerializer value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual ShapeElementReader Settings()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_Settings(ShapeElementReader value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual System.Collections.ArrayList EffectList()
    {
        return null;
    }

    /// <summary>
    /// Reports true by default while the setter discards its value, so IsEnabled stays true unless
    /// a subclass overrides both.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual bool IsEnabled()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void set_IsEnabled(bool value)
    {
    }

    #endregion
}
