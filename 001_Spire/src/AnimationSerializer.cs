/*
 * Reads and writes one nested element of a document tree. ReadAnimation moves into the element
 * that bbg returns for AnimationRootName. For each part that bbg finds there, it creates the
 * matching serializer and lets that serializer read the same element; fields for absent parts stay
 * null. WriteAnimation appends a fresh element of that name and asks each non-null serializer to
 * write into it, in a fixed order that differs from the read order. TimingContainer is never
 * parsed; it is kept as a node and appended last.
 */
using Spire.Presentation.Collections;

internal class AnimationSerializer
{
  /// <summary>
  /// Every field stays null until ReadAnimation finds its part, and WriteAnimation skips null
  /// fields, so a read followed by a write emits only the parts that were found.
  /// </summary>
  internal AutoTitleDeletedHolder TransitionElementWriter;
  internal NamedElementReader EntranceBehavior;
  internal NamedElementReader EmphasisBehavior;
  internal NamedElementReader ExitBehavior;
  internal DisplayState ParameterListWriter;
  internal ElementNode TimingContainer;
  internal MotionSerializer MotionWriter;
  internal EffectCollectionSerializer ChildTimelineWriter;
  internal BooleanFlagSerializer ColorEffectWriter;
  internal TargetSerializer TargetWriter;
  internal CommandSerializer CommandWriter;
  internal EffectSerializer ConditionListWriter;
  internal TimeNodeSerializer TimeNodeWriter;
  /// <summary>
  /// Computed once when the type initializes and shared by read and write, so both sides use the
  /// same element name.
  /// </summary>
  internal static string AnimationRootName = AnimationEffectCollection.b("", 9);

  internal void ReadAnimation(ElementNode element)
  {
    // Reassigns the parameter so every later lookup runs inside the returned element. The element
    // must exist: if bbg returns null, the next line's element.NamespaceURI throws
    // NullReferenceException.
    element = element.bbg(AnimationSerializer.AnimationRootName, element.NamespaceURI);
    if (element.bbg(AnimationEffectCollection.b("", 15), element.NamespaceURI) != null)
    {
      // Each serializer receives the outer element rather than the found child, so it repeats the
      // lookup itself.
      this.TransitionElementWriter = new AutoTitleDeletedHolder();
      this.TransitionElementWriter.ReadAutoTitleDeleted(element);
    }
    if (element.bbg(AnimationEffectCollection.b("", 15), element.NamespaceURI) != null)
    {
      // NamedElementReader takes its element name through the constructor, so one type backs
      // EntranceBehavior, ExitBehavior and EmphasisBehavior.
      this.EntranceBehavior = new NamedElementReader(AnimationEffectCollection.b("", 15));
      this.EntranceBehavior.ReadElement(element);
    }
    if (element.bbg(DisplayState.nsa, element.NamespaceURI) != null)
    {
      this.ParameterListWriter = new DisplayState();
      this.ParameterListWriter.nsc(element);
    }
    // Stored without parsing and without a null check; WriteAnimation appends it only when it is
    // non-null.
    this.TimingContainer = element.bbg(AnimationEffectCollection.b("", 15), element.NamespaceURI);
    if (element.bbg(AnimationEffectCollection.b("", 15), element.NamespaceURI) != null)
    {
      this.ExitBehavior = new NamedElementReader(AnimationEffectCollection.b("", 15));
      this.ExitBehavior.ReadElement(element);
    }
    if (element.bbg(MotionSerializer.ipe, element.NamespaceURI) != null)
    {
      this.MotionWriter = new MotionSerializer();
      this.MotionWriter.ipf(element);
    }
    if (element.bbg(EffectCollectionSerializer.RootName, element.NamespaceURI) != null)
    {
      this.ChildTimelineWriter = new EffectCollectionSerializer();
      this.ChildTimelineWriter.ReadXml(element);
    }
    if (element.bbg(BooleanFlagSerializer.ValueName, element.NamespaceURI) != null)
    {
      this.ColorEffectWriter = new BooleanFlagSerializer();
      this.ColorEffectWriter.ReadValue(element);
    }
    if (element.bbg(TargetSerializer.vbb, element.NamespaceURI) != null)
    {
      this.TargetWriter = new TargetSerializer();
      this.TargetWriter.vbc(element);
    }
    if (element.bbg(AnimationEffectCollection.b("", 15), element.NamespaceURI) != null)
    {
      this.EmphasisBehavior = new NamedElementReader(AnimationEffectCollection.b("", 15));
      this.EmphasisBehavior.ReadElement(element);
    }
    if (element.bbg(CommandSerializer.qkz, element.NamespaceURI) != null)
    {
      this.CommandWriter = new CommandSerializer();
      this.CommandWriter.qla(element);
    }
    if (element.bbg(EffectSerializer.RootName, element.NamespaceURI) != null)
    {
      this.ConditionListWriter = new EffectSerializer();
      this.ConditionListWriter.ReadXml(element);
    }
    // The inverted test returns early, which has the same effect as the guarded blocks above.
    if (element.bbg(TimeNodeSerializer.TimeNodeName, element.NamespaceURI) == null)
      return;
    this.TimeNodeWriter = new TimeNodeSerializer();
    this.TimeNodeWriter.ReadTimeNode(element);
  }

  internal void WriteAnimation(ElementNode element)
  {
    // Later writes go into this newly appended element, not into the caller's element.
    element = element.AppendElement(AnimationSerializer.AnimationRootName, element.NamespaceURI);
    // This write order decides the child order of the output no matter what order the input had.
    if (this.CommandWriter != null)
      this.CommandWriter.qlb(element);
    if (this.TransitionElementWriter != null)
      this.TransitionElementWriter.WriteAutoTitleDeleted(element);
    if (this.MotionWriter != null)
      this.MotionWriter.ipg(element);
    if (this.ConditionListWriter != null)
      this.ConditionListWriter.WriteXml(element);
    if (this.ExitBehavior != null)
      this.ExitBehavior.WriteElement(element);
    if (this.EmphasisBehavior != null)
      this.EmphasisBehavior.WriteElement(element);
    if (this.EntranceBehavior != null)
      this.EntranceBehavior.WriteElement(element);
    if (this.ChildTimelineWriter != null)
      this.ChildTimelineWriter.WriteXml(element);
    if (this.TimeNodeWriter != null)
      this.TimeNodeWriter.WriteTimeNode(element);
    if (this.ColorEffectWriter != null)
      this.ColorEffectWriter.WriteValue(element);
    if (this.ParameterListWriter != null)
      this.ParameterListWriter.nsd(element);
    if (this.TargetWriter != null)
      this.TargetWriter.vbd(element);
    // The raw node is appended after all serializer output, making it the last child.
    if (this.TimingContainer == null)
      return;
    element.AppendChild((System.Xml.XmlNode) this.TimingContainer);
  }
}
