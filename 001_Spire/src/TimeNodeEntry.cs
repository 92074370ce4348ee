/*
 * Serializes a data-labels element. Reading fills each optional sub-serializer only when its child
 * exists. Writing always emits the element and writes the non-null parts in a fixed order. One
 * child is handled both ways: it is kept as a raw element and also parsed into a TextFrame2.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

internal class TimeNodeEntry
{
    internal ElementNode DataLabelsElement;
    internal ContainerSerializer DataLabelsFormat;
    internal FlagSerializer DataLabelsOptions;
    internal SoundEffectNode DataLabelsList;
    internal TextFrame2 DataLabelsPlot;
    internal static System.String DataLabelsElementName;

    internal void ReadDataLabels(ElementNode node)
    {
        // Accepts either the data-labels element itself or its parent, so callers can pass
        // whichever node they hold.
        if (!node.LocalName.Equals(DataLabelsElementName))
        {
            node = node.GetChildElement(DataLabelsElementName, node.NamespaceURI);
        }
        // The raw child is kept so it can be re-appended verbatim at the end of WriteDataLabels.
        DataLabelsElement = node.GetChildElement(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 2), node.NamespaceURI);
        if (node.GetChildElement(ContainerSerializer.ContainerName, node.NamespaceURI) != null)
        {
            DataLabelsFormat = new ContainerSerializer();
            DataLabelsFormat.ReadContainer(node);
        }
        if (node.GetChildElement(FlagSerializer.FlagElementName, node.NamespaceURI) != null)
        {
            DataLabelsOptions = new FlagSerializer();
            DataLabelsOptions.ReadFlag(node);
        }
        if (node.GetChildElement(SoundEffectNode.ElementName, node.NamespaceURI) != null)
        {
            DataLabelsList = new SoundEffectNode();
            DataLabelsList.ReadXml(node);
        }
        // The same child is checked again and also parsed into a text frame, so both the raw copy
        // and the parsed properties are available.
        if (node.GetChildElement(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 2), node.NamespaceURI) != null)
        {
            // The text frame is created without a slide, because it is used here only to read and
            // write properties.
            DataLabelsPlot = new TextFrame2((Spire.Presentation.IActiveSlide)null);
            DataLabelsPlot.ReadProperties(node, Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 2), node.NamespaceURI);
        }
    }

    internal void WriteDataLabels(ElementNode node)
    {
        // The element is appended even when every part is null, so writing never drops the
        // data-labels node itself.
        node = node.AppendChildElement(DataLabelsElementName, node.NamespaceURI);
        if (DataLabelsList != null)
        {
            DataLabelsList.WriteXml(node);
        }
        if (DataLabelsOptions != null)
        {
            DataLabelsOptions.WriteFlag(node);
        }
        if (DataLabelsFormat != null)
        {
            DataLabelsFormat.WriteContainer(node);
        }
        if (DataLabelsPlot != null)
        {
            // The text frame writes its properties through Initialize, using the node's own
            // namespace.
            DataLabelsPlot.Initialize(node, Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 8), node.NamespaceURI);
        }
        if (DataLabelsElement != null)
        {
            // Appended last, after the parsed text-frame output.
            node.AppendChild(DataLabelsElement);
        }
    }

    public TimeNodeEntry() : 
            base()
    {
    }
    static TimeNodeEntry()
    {
        // Resolved once per type, before first use; reading and writing both locate the element by
        // this name.
        TimeNodeEntry.DataLabelsElementName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 3);
    }
}
