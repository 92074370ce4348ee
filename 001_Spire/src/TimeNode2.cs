/// <summary>
/// Three TimeNodeBase subclasses each read and write one kind of element. Read first calls
/// ReadCommon under a fixed name ("until", "stC" or "anim") in the root's namespace, then fills its
/// own fields through dcg overloads on root. Write follows the same order: it calls WriteCommon
/// under the same name, then emits the same keys. Enum fields start at -1, which is also the last
/// argument to every NamedIndexList overload here. Values from a source element reappear on Write
/// only after Read has run.
/// </summary>
internal class TimeNodeWithValue : TimeNodeBase
{
    /// <summary>
    /// Starts at -1, the same value Read and Write pass last to the RotationAngleNames overloads.
    /// </summary>
    internal RotationAngle Filter = (RotationAngle)(-1);
    internal string Value;
    /// <summary>
    /// Read and Write share this one list, so reordering its strings changes which string each
    /// Filter value pairs with.
    /// </summary>
    private static readonly NamedIndexList RotationAngleNames = new NamedIndexList(new string[] { "cSiE", "prevCond", "nexCond" });

    internal TimeNodeWithValue()
    {
    }

    internal override void Read(ElementNode root)
    {
        ReadCommon(root, "until", root.NamespaceURI);
        this.Filter = (RotationAngle)root.dcg(RotationAngleNames, "rer", "", -1);
        this.Value = root.dcg("curVal", "", (string)null);
    }

    internal override void Write(ElementNode element)
    {
        WriteCommon(element, "until", element.NamespaceURI);
        element.dcg(RotationAngleNames, "rer", "", (int)this.Filter, -1);
        // Unlike the dcg calls, this writes Value through SetAttribute with no default argument.
        element.SetAttribute("curVal", "", this.Value);
    }
}

internal class TimeNodeWithChild : TimeNodeBase
{
    /// <summary>
    /// Private and set only in Read, so a node never passed through Read writes no child element.
    /// </summary>
    private ElementNode childElement;
    internal SignedLevel Kind = (SignedLevel)(-1);
    internal string Key;
    internal string Name;
    private static readonly NamedIndexList SignedLevelNames = new NamedIndexList(new string[] { "calcmode", "rer", "tm" });

    internal TimeNodeWithChild()
    {
    }

    internal override void Read(ElementNode root)
    {
        string nameSpace = root.NamespaceURI;
        ReadCommon(root, "stC", nameSpace);
        // The element is kept as a whole and appended back in Write, so its content is carried
        // along rather than parsed into fields.
        childElement = root.dcg("tAV", nameSpace);
        this.Kind = (SignedLevel)root.dcg(SignedLevelNames, "tm", "", -1);
        this.Key = root.dcg("plyT", "", (string)null);
        this.Name = root.dcg("lTtH", "", (string)null);
    }

    internal override void Write(ElementNode element)
    {
        WriteCommon(element, "stC", element.NamespaceURI);
        // Null when Read never ran or found nothing under "tAV"; the element is then written
        // without that child.
        if (childElement != null)
            element.AppendChild(childElement);
        element.dcg(SignedLevelNames, "tm", "", (int)this.Kind, -1);
        element.SetAttribute("plyT", "", this.Key);
        element.SetAttribute("lTtH", "", this.Name);
    }
}

internal class TimeNodeWithChildAndValues : TimeNodeBase
{
    /// <summary>
    /// Internal, unlike childElement in TimeNodeWithChild, so other code can set or replace it
    /// before Write.
    /// </summary>
    internal ElementNode NestedElement;
    internal string Amount;
    internal string Source;
    internal string Target;
    internal MotionOrigin Origin = (MotionOrigin)(-1);
    internal SignedMode Direction = (SignedMode)(-1);
    private static readonly NamedIndexList SignedModeNames = new NamedIndexList(new string[] { "to", "from", "by" });
    private static readonly NamedIndexList MotionOriginNames = new NamedIndexList(new string[] { "calcmode", "origin", "clrSpc" });

    internal TimeNodeWithChildAndValues()
    {
    }

    internal override void Read(ElementNode root)
    {
        string NameSpaceName = root.NamespaceURI;
        ReadCommon(root, "anim", NameSpaceName);
        this.NestedElement = root.dcg("subTimeLinE", NameSpaceName);
        // The three strings are read in the order to, by, from, and Write emits them in that same
        // order.
        this.Target = root.dcg("to", "", (string)null);
        this.Amount = root.dcg("by", "", (string)null);
        this.Source = root.dcg("from", "", (string)null);
        // Direction uses the "calcmode" key with SignedModeNames, whose strings are to, from and
        // by. Origin uses "origin" with MotionOriginNames.
        this.Direction = (SignedMode)root.dcg(SignedModeNames, "calcmode", "", -1);
        this.Origin = (MotionOrigin)root.dcg(MotionOriginNames, "origin", "", -1);
    }

    internal override void Write(ElementNode element)
    {
        WriteCommon(element, "anim", element.NamespaceURI);
        if (this.NestedElement != null)
            element.AppendChild(this.NestedElement);
        // These strings go through dcg with an empty-string last argument, not through
        // SetAttribute as in the other two classes.
        element.dcg("to", "", this.Target, "");
        element.dcg("by", "", this.Amount, "");
        element.dcg("from", "", this.Source, "");
        element.dcg(SignedModeNames, "calcmode", "", (int)this.Direction, -1);
        element.dcg(MotionOriginNames, "origin", "", (int)this.Origin, -1);
    }
}
