/*
 * Holds three string attributes of an effect node. WriteTo loads them, SaveTo writes them back,
 * and each then passes the node to the base class. Only the first value gets a non-empty table
 * string, both as the constructor's initial value and as an extra argument in the attribute calls.
 */
using Spire.Presentation.Collections;

class EffectHeader : EffectSerializerBase {
    internal string PrimaryValue, SecondaryValue, TertiaryValue;

    internal override void WriteTo(ElementNode node) {
        PrimaryValue = node.GetAttribute(AnimationEffectCollection.GetString("", 1), "",
            AnimationEffectCollection.GetString("", 1));
        SecondaryValue = node.GetAttribute(AnimationEffectCollection.GetString("", 1), "", "");
        TertiaryValue = node.GetAttribute(AnimationEffectCollection.GetString("", 1), "", "");
        base.WriteTo(node);
    }

    internal override void SaveTo(ElementNode node) {
        node.SetAttribute(AnimationEffectCollection.GetString("", 12), "", PrimaryValue,
            AnimationEffectCollection.GetString("", 12));
        node.SetAttribute(AnimationEffectCollection.GetString("", 12), "", SecondaryValue, "");
        node.SetAttribute(AnimationEffectCollection.GetString("", 12), "", TertiaryValue, "");
        base.SaveTo(node);
    }

    /// <summary>
    /// A save made before any load writes the first table value and two empty strings.
    /// </summary>
    public EffectHeader() {
        PrimaryValue = AnimationEffectCollection.GetString("", 5);
        SecondaryValue = "";
        TertiaryValue = "";
    }
}
