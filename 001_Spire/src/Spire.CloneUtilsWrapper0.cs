/*
 * Reads and writes the XML of two animation effect elements. In each class the read method takes
 * the wrapper child of the given node, keeps some children as raw elements, and builds a
 * sub-object only when its matching child element is present. The write method creates the wrapper
 * child and emits only the parts that are non-null. Writing follows its own fixed order, which is
 * not the order of reading, so reordering the write calls changes the XML produced. EffectNode6
 * stores some parts in base-class members and exposes two of its own fields through accessor
 * overrides.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class EffectNodeSerializer
{
internal ElementNode PayloadElement;

internal ContainerSerializer StartCondition;

internal DelayNode EndCondition;

internal ExtensionElement ExtensionList;

internal TimingElementReader BuildList;

internal TextFrame2 PresetHandler;

internal static string ElementName;

static EffectNodeSerializer()
{
ElementName = AnimationEffectCollection.b("", 13);
}

internal void ReadEffect(ElementNode node)
{
int key = 1;
// From here on, node is the wrapper child, and every later lookup is relative to it. The node
// passed in must contain that child, because NamespaceURI is read from the result.
node = node.bbg(ElementName, node.NamespaceURI);
// Kept as a raw element. WriteEffect appends it last, unchanged.
PayloadElement = node.bbg(AnimationEffectCollection.b("", key), node.NamespaceURI);
if (node.bbg(ContainerSerializer.ContainerName, node.NamespaceURI) != null)
{
StartCondition = new ContainerSerializer();
StartCondition.ReadContainer(node);
}
if (node.bbg(DelayNode.qme, node.NamespaceURI) != null)
{
EndCondition = new DelayNode();
EndCondition.qmf(node);
}
// A lookup result cast straight to ExtensionElement, so the found element is expected to already
// be of that type.
ExtensionList = (ExtensionElement)node.bbg(AnimationEffectCollection.b("", key), node.NamespaceURI);
if (node.bbg(TimingElementReader.SlideNamespace, node.NamespaceURI) != null)
{
BuildList = new TimingElementReader();
BuildList.ReadTiming(node);
}
if (node.bbg(AnimationEffectCollection.b("", key), node.NamespaceURI) != null)
{
// Built without a slide. Its properties come only from the named child.
PresetHandler = new TextFrame2((IActiveSlide)null);
PresetHandler.ReadProperties(node, AnimationEffectCollection.b("", key), node.NamespaceURI);
}
}

internal void WriteEffect(ElementNode node)
{
int key = 8;
// The wrapper is created under the node passed in, and every part is written into it in the order
// below.
node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);
if (StartCondition != null)
{
StartCondition.WriteContainer(node);
}
if (BuildList != null)
{
BuildList.WriteTiming(node);
}
if (EndCondition != null)
{
EndCondition.qmg(node);
}
if (ExtensionList != null)
{
node.AppendChild(ExtensionList);
}
if (PresetHandler != null)
{
PresetHandler.Initialize(node, AnimationEffectCollection.b("", key), node.NamespaceURI);
}
if (PayloadElement != null)
{
node.AppendChild(PayloadElement);
}
}
}
internal class EffectNode6 : AnimationNodeBase
{
internal static string ElementTag;

internal DataLabelSerializer BehaviorStore;

internal ElementNode ReplacementElement;

internal ChartElementNode TargetStore;

static EffectNode6()
{
ElementTag = AnimationEffectCollection.b("", 10);
}

internal override void ReadXml(ElementNode node)
{
int key = 2;
// Fallback: if the wrapper child is absent, the parts are read straight from the given node.
ElementNode inner = node.bbg(ElementTag, node.NamespaceURI);
if (inner != null)
{
node = inner;
}
if (node.bbg(DataLabelSerializer.ElementName, node.NamespaceURI) != null)
{
BehaviorStore = new DataLabelSerializer();
BehaviorStore.ReadXml(node);
}
if (node.bbg(ElementCollection.RootName, node.NamespaceURI) != null)
{
TextRange = new ElementCollection();
TextRange.ReadItems(node);
}
// Cleared first so that reading again replaces the steps instead of adding to them. Each matching
// child becomes one step, in document order.
ParagraphList.Clear();
foreach (ElementNode child in node.bbj(BuildStepElement.rnf, node.NamespaceURI))
{
BuildStepElement step = new BuildStepElement();
step.rng(child);
ParagraphList.Add(step);
}
if (node.bbg(SoundEffectNode.nsf, node.NamespaceURI) != null)
{
box = new SoundEffectNode();
box.nsg(node);
}
// Raw child kept as is. The writer re-appends it as the last child.
ReplacementElement = node.bbg(AnimationEffectCollection.b("", key), node.NamespaceURI);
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
CommonTiming = (ExtensionElement)node.bbg(AnimationEffectCollection.b("", key), node.NamespaceURI);
if (node.bbg(EffectTimingWriter.NodeName, node.NamespaceURI) != null)
{
TimingWriter = new EffectTimingWriter();
TimingWriter.ReadTimingNode(node);
}
if (node.bbg(ChartElementNode.qol, node.NamespaceURI) != null)
{
TargetStore = new ChartElementNode();
TargetStore.qop(node, ChartElementNode.qol);
}
}

/// <summary>
/// Mirror of ReadXml. It always writes inside a new wrapper child, even when the read used the
/// fallback.
/// </summary>
internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
{
node = node.__n7902699be42c8a8e46fbbb45(ElementTag, node.NamespaceURI);
if (box != null)
{
box.nsh(node);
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
if (CoreData != null)
{
CoreData.WriteComponents(node);
}
foreach (BuildStepElement step in ParagraphList)
{
step.rnh(node);
}
if (TextRange != null)
{
TextRange.WriteItems(node);
}
if (BehaviorStore != null)
{
BehaviorStore.WriteXml(node);
}
if (TargetStore != null)
{
TargetStore.qoq(node, ChartElementNode.qol);
}
if (ReplacementElement != null)
{
node.AppendChild(ReplacementElement);
}
}

/// <summary>
/// Accessor overrides let the base class get and set BehaviorStore and TargetStore without knowing
/// these field names.
/// </summary>
internal override DataLabelSerializer __n5feceb66ffc86f38d952786c()
{
return BehaviorStore;
}

internal override void __n5feceb66ffc86f38d952786c(DataLabelSerializer value)
{
BehaviorStore = value;
}

internal override ChartElementNode EnterEffect()
{
return TargetStore;
}

internal override void __n5feceb66ffc86f38d952786c(ChartElementNode value)
{
TargetStore = value;
}
}
