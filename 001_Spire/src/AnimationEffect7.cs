/// <summary>
/// Reads an element's attributes into a two-way Kind flag, three string values and a nested effect
/// list in WriteTo, and writes the same attributes and children back in SaveTo. Each method ends by
/// passing the same node to the base class. Attribute names and values come from
/// AnimationEffectCollection.Decode, with a fixed key in each method.
/// </summary>
internal class AnimationEffect7 : EffectSerializerBase {
    internal AlignmentMode3 Kind;
    internal override void WriteTo(ElementNode node) {
        string kindValue;
        int key = 3;
        kindValue = node.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key));
        // Only an exact match with this decoded string selects Primary; every other returned value
        // selects Secondary.
        if (kindValue == Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key)) {
            Kind = AlignmentMode3.Primary;
        } else {
            Kind = AlignmentMode3.Secondary;
        }
        // These are read with the same key as the Kind attribute, in the order SaveTo writes them.
        FirstValue = node.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", "");
        SecondValue = node.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", "");
        ThirdValue = node.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", "");
        ChildContainer.BuildEffects(node, Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key));
        base.WriteTo(node);
    }
    internal override void SaveTo(ElementNode node) {
        int key = 4;
        string localName = Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key);
        string prefix = "";
        string kindValue;
        // Secondary covers every non-Primary value of Kind.
        if (Kind == AlignmentMode3.Primary) {
            kindValue = Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key);
        } else {
            kindValue = Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key);
        }
        node.SetAttribute(localName, prefix, kindValue, Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key));
        node.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", FirstValue, "");
        node.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", SecondValue, "");
        node.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key), "", ThirdValue, "");
        // Children are written before base.SaveTo, in the same order that WriteTo reads them.
        ChildContainer.Populate(node, Spire.Presentation.Collections.AnimationEffectCollection.Decode("", key));
        base.SaveTo(node);
    }
    /// <summary>
    /// The empty-string defaults give SaveTo a non-null value to write even if WriteTo never ran.
    /// </summary>
    internal string FirstValue = "";
    internal string SecondValue = "";
    internal string ThirdValue = "";
    /// <summary>
    /// Created with the object, so BuildEffects and Populate always receive an existing list.
    /// </summary>
    internal EffectList ChildContainer = new EffectList();
}
