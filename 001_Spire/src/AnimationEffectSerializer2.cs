/*
 * Loads six space-separated attribute lists from an element node into parallel ArrayLists and
 * writes them back in the same token form. Shape and category tokens become enum codes through
 * their position in two static name tables built once per type. Numeric tokens become ints and
 * flag tokens become booleans. WriteTo fills the lists from the node and SaveTo rebuilds each
 * attribute string from them. Both hand the node to the base class only after their own attributes
 * are done.
 */
using System.Collections;

using Spire.Presentation.Collections;

class AnimationEffectSerializer2 : EffectSerializerBase {
    static readonly NamedIndexList CategoryNames;
    static readonly NamedIndexList ShapeNames;
    /// <summary>
    /// Each list holds boxed values of one type (ShapeCode, EffectCategory2, int or bool) as
    /// WriteTo fills them, and SaveTo casts every item back, so an item of another type throws
    /// InvalidCastException there.
    /// </summary>
    internal ArrayList ShapeCodes = new ArrayList(); internal ArrayList ScaleValues = new ArrayList();
    internal ArrayList FlagStates = new ArrayList(); internal ArrayList KeyCodes = new ArrayList();
    internal ArrayList OffsetValues = new ArrayList(); internal ArrayList IndexValues = new ArrayList();

    /// <summary>
    /// Runs once before the type is first used; a name's position in each table is the numeric
    /// value of its enum code, with 10 category names and 13 shape names.
    /// </summary>
    static AnimationEffectSerializer2() {
        CategoryNames = new NamedIndexList(new string[] {
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3) });
        ShapeNames = new NamedIndexList(new string[] {
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3), AnimationEffectCollection.GetString("", 3),
            AnimationEffectCollection.GetString("", 3) });
    }

    internal AnimationEffectSerializer2() { }
    /// <summary>
    /// Fills every list from the node at construction, while the parameterless constructor leaves
    /// them empty for callers that add values and then save.
    /// </summary>
    internal AnimationEffectSerializer2(ElementNode node) {
        WriteTo(node); }

    /// <summary>
    /// Loads rather than writes: each list is cleared and then refilled from its attribute, so
    /// repeated calls replace the contents instead of appending.
    /// </summary>
    internal override void WriteTo(ElementNode node) {
        ShapeCodes.Clear();
        string text = node.GetAttribute(AnimationEffectCollection.GetString("", 7), "", "");
        foreach (string part in text.Split(' ')) {
            // Splitting on single spaces leaves empty parts where spaces repeat or lead, so "a  b"
            // gives "a", "" and "b"; skipping empties keeps just the two tokens.
            if (part.Length != 0)
                ShapeCodes.Add((ShapeCode)ShapeNames.IndexOf(part));
        }

        KeyCodes.Clear();
        text = node.GetAttribute(AnimationEffectCollection.GetString("", 7), "", "");
        foreach (string part in text.Split(' ')) {
            if (part.Length != 0)
                KeyCodes.Add((EffectCategory2)CategoryNames.IndexOf(part));
        }

        ScaleValues.Clear();
        text = node.GetAttribute(AnimationEffectCollection.GetString("", 7), "", "");
        foreach (string part in text.Split(' ')) {
            if (part.Length != 0)
                ScaleValues.Add(int.Parse(part));
        }

        OffsetValues.Clear();
        text = node.GetAttribute(AnimationEffectCollection.GetString("", 7), "", "");
        foreach (string part in text.Split(' ')) {
            if (part.Length != 0)
                OffsetValues.Add(int.Parse(part));
        }

        IndexValues.Clear();
        text = node.GetAttribute(AnimationEffectCollection.GetString("", 7), "", "");
        foreach (string part in text.Split(' ')) {
            if (part.Length != 0)
                IndexValues.Add(int.Parse(part));
        }

        FlagStates.Clear();
        text = node.GetAttribute(AnimationEffectCollection.GetString("", 7), "", "");
        foreach (string part in text.Split(' ')) {
            if (part.Length == 0)
                continue;
            // A token is true unless it equals one of the four strings below, so any unrecognised
            // token counts as true.
            bool flag = true;
            if (part == AnimationEffectCollection.GetString("", 7)
                || part == AnimationEffectCollection.GetString("", 7)
                || part == AnimationEffectCollection.GetString("", 7)
                || part == AnimationEffectCollection.GetString("", 7))
                flag = false;
            FlagStates.Add(flag);
        }

        base.WriteTo(node);
    }

    /// <summary>
    /// Builds each attribute by appending every token plus a space and then trimming, so an empty
    /// list writes an empty string; offsets are written before scales, the reverse of the load
    /// order.
    /// </summary>
    internal override void SaveTo(ElementNode node) {
        string shapes = "";
        foreach (ShapeCode code in ShapeCodes)
            shapes += ShapeNames.NameAt((int)code) + " ";
        shapes = shapes.Trim();
        node.SetAttribute(AnimationEffectCollection.GetString("", 14), "", shapes, "");

        string categories = "";
        foreach (EffectCategory2 category in KeyCodes) {
            // A category of -1 is left out and adds neither a token nor a space, so codes 2, -1, 0
            // write two names.
            if ((int)category != -1)
                categories += CategoryNames.NameAt((int)category) + " ";
        }
        categories = categories.Trim();
        node.SetAttribute(AnimationEffectCollection.GetString("", 14), "", categories, "");

        string offsets = "";
        foreach (int value in OffsetValues)
            offsets += value.ToString() + " ";
        offsets = offsets.Trim();
        node.SetAttribute(AnimationEffectCollection.GetString("", 14), "", offsets, "");

        string scales = "";
        foreach (int value in ScaleValues)
            scales += value.ToString() + " ";
        scales = scales.Trim();
        node.SetAttribute(AnimationEffectCollection.GetString("", 14), "", scales, "");

        string indexes = "";
        foreach (int value in IndexValues)
            indexes += value.ToString() + " ";
        indexes = indexes.Trim();
        node.SetAttribute(AnimationEffectCollection.GetString("", 14), "", indexes, "");

        string flags = "";
        foreach (bool flag in FlagStates)
            flags += (flag ? AnimationEffectCollection.GetString("", 14)
                : AnimationEffectCollection.GetString("", 14)) + " ";
        flags = flags.Trim();
        node.SetAttribute(AnimationEffectCollection.GetString("", 14), "", flags, "");

        base.SaveTo(node);
    }
}
