/*
 * Serializes one wrapper element of an animation-style node. ReadXml builds each optional sub-part
 * only when its matching child element exists, and keeps two children as raw elements. WriteXml
 * always emits the wrapper and writes back whichever parts are non-null, in its own fixed order.
 * Besides the fields declared here, it also fills the SoundEffect, ShapeTarget, TimingWriter and
 * CommonTiming members it inherits. LabelFormat and EnterEffect expose two of the fields to code
 * that only holds the base type.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;

internal class DataLabelCollectionSerialization : AnimationNodeBase
{
    /// <summary>
    /// Stays null unless a matching child was read or a value was set through LabelFormat; WriteXml
    /// skips it while null.
    /// </summary>
    internal DataLabelSerializer FillFormat;
    /// <summary>
    /// Kept as an untouched element and re-appended as is, so its content survives a round trip
    /// without being parsed.
    /// </summary>
    internal ElementNode TitleElement;
    internal ChartElementNode ColorFormat;
    internal static System.String SlideElementName;

    internal override void ReadXml(ElementNode node)
    {
        // The node passed in may be either the wrapper's parent or the wrapper itself; when no
        // wrapper child is found, parsing continues on the node as given.
        ElementNode child = node.GetChildElement(SlideElementName, node.NamespaceURI);
        if (child != null)
        {
            node = child;
        }
        if (node.GetChildElement(DataLabelSerializer.ElementName, node.NamespaceURI) != null)
        {
            FillFormat = new DataLabelSerializer();
            FillFormat.ReadXml(node);
        }
        // Read unconditionally, so this stays null when the child is absent, which WriteXml treats
        // as nothing to write.
        TitleElement = node.GetChildElement(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 13), node.NamespaceURI);
        if (node.GetChildElement(SoundEffectNode.ElementName, node.NamespaceURI) != null)
        {
            SoundEffect = new SoundEffectNode();
            SoundEffect.ReadXml(node);
        }
        if (node.GetChildElement(IntegerAttributeWrapper.AttributeName, node.NamespaceURI) != null)
        {
            ShapeTarget = new IntegerAttributeWrapper();
            ShapeTarget.ReadValue(node);
        }
        if (node.GetChildElement(EffectTimingWriter.NodeName, node.NamespaceURI) != null)
        {
            TimingWriter = new EffectTimingWriter();
            TimingWriter.ReadTimingNode(node);
        }
        if (node.GetChildElement(ChartElementNode.DefaultElementName, node.NamespaceURI) != null)
        {
            ColorFormat = new ChartElementNode();
            ColorFormat.ReadXml(node, ChartElementNode.DefaultElementName);
        }
        // The same child lookup as TitleElement, stored cast to ExtensionElement for the inherited
        // CommonTiming member.
        CommonTiming = (ExtensionElement)node.GetChildElement(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 13), node.NamespaceURI);
    }

    internal override void WriteXml(ElementNode node)
    {
        // Unlike ReadXml, writing always creates the wrapper element, even when every part below
        // is null.
        node = node.AppendChildElement(SlideElementName, node.NamespaceURI);
        if (SoundEffect != null)
        {
            SoundEffect.WriteXml(node);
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
            node.AppendChild(CommonTiming);
        }
        if (FillFormat != null)
        {
            FillFormat.WriteXml(node);
        }
        if (ColorFormat != null)
        {
            ColorFormat.WriteXml(node, ChartElementNode.DefaultElementName);
        }
        if (TitleElement != null)
        {
            node.AppendChild(TitleElement);
        }
    }

    /// <summary>
    /// Maps the base-class label format onto FillFormat, so a value set here is the one WriteXml
    /// emits.
    /// </summary>
    internal override DataLabelSerializer LabelFormat
    {
        get
        {
            return this.FillFormat;
        }
        set
        {
            this.FillFormat = value;
        }
    }

    /// <summary>
    /// Maps the base-class member onto ColorFormat, which reads and writes under the default
    /// element name of ChartElementNode.
    /// </summary>
    internal override ChartElementNode EnterEffect
    {
        get
        {
            return this.ColorFormat;
        }
        set
        {
            this.ColorFormat = value;
        }
    }

    public DataLabelCollectionSerialization() : 
            base()
    {
    }
    static DataLabelCollectionSerialization()
    {
        // Resolved once per type; ReadXml and WriteXml both locate the wrapper by this name.
        DataLabelCollectionSerialization.SlideElementName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("Spire.Presentation.Charts.Common.Slides.CA_SCHEMA", 3);
    }
}
