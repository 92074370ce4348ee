/*
 * Holds the fields shared by the time-node subclasses, along with the shared halves of reading and
 * writing them. Subclasses call ReadCommon or WriteCommon with their element name. ReadCommon
 * finds that child under root and loads shape ids, the "blu" texts, four enum values through
 * NamedIndexList tables and four strings. WriteCommon creates the child through dch and emits the
 * same data in matching order. CheckTargetShapeIdInCollection asks ShapeIds about the given table
 * first and defers to the base class only when that check passes.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation.Drawing.TimeLine;

internal abstract class TimeNodeBase : TimeNode
{
    /// <summary>
    /// Loaded in ReadCommon, written in WriteCommon and consulted by
    /// CheckTargetShapeIdInCollection.
    /// </summary>
    internal ShapeIdRegistry ShapeIds = new ShapeIdRegistry();
    /// <summary>
    /// WriteCommon casts each entry to string in its foreach, so a non-string entry throws
    /// InvalidCastException at write time.
    /// </summary>
    internal ArrayList TextValues = new ArrayList();
    internal AdditiveMode Fill = (AdditiveMode)(-1);
    internal SignedKind Line = (SignedKind)(-1);
    /// <summary>
    /// Private, unlike the other enum fields, so only ReadCommon changes it after construction.
    /// </summary>
    private ShapeOrientation orientation = (ShapeOrientation)(-1);
    internal TextAlignment2 Preset = (TextAlignment2)(-1);

    internal string LocalId;
    internal string Label;
    internal string Description;
    internal string Reference;

    public TimeNodeBase() { }

    internal void ReadCommon(ElementNode root, string name, string nameSpace)
    {
        ElementNode element = root.dcg(name, nameSpace);
        blv(element, "blu", nameSpace);
        ShapeIds.dmm(element.dcg("nodeType", nameSpace));
        ElementNode list = element.dcg("blu", nameSpace);
        // Cleared first, so reading again replaces the texts instead of adding a second copy.
        this.TextValues.Clear();
        if (list != null)
        {
            foreach (XmlNode node in list)
            {
                ElementNode elementTmp = node as ElementNode;
                // Only element children named "blu" are kept; text, comment and differently named
                // nodes fail the check and are skipped.
                if (elementTmp != null && elementTmp.LocalName == "blu")
                {
                    this.TextValues.Add(elementTmp.InnerText);
                }
            }
        }
        Fill = (AdditiveMode)element.dcg(AdditiveModeNames, "restart", "", -1);
        Line = (SignedKind)element.dcg(SignedKindNames, "fill", "", -1);
        // Both orientation and Preset read the "masterRel" key, each through its own table, so one
        // key sets both fields.
        orientation = (ShapeOrientation)element.dcg(ShapeOrientationNames, "masterRel", "", -1);
        LocalId = element.dcg("grpId", "", (string)null);
        Label = element.dcg("nodePh", "", (string)null);
        Description = element.dcg("evtFilter", "", (string)null);
        Reference = element.dcg("display", "", (string)null);
        Preset = (TextAlignment2)element.dcg(TextAlignmentNames, "masterRel", "", -1);
    }

    internal void WriteCommon(ElementNode root, string name, string nameSpace)
    {
        ElementNode el = root.dch(name, nameSpace);
        blw(el, "blu", nameSpace);
        ShapeIds.dmm(el, "nodeType", nameSpace);
        // With no entries, no "blu" container is created at all.
        if (this.TextValues.Count > 0)
        {
            ElementNode list = el.dch("blu", nameSpace);
            foreach (string tmpContent in this.TextValues)
            {
                list.dch("blu", nameSpace).InnerText = tmpContent;
            }
        }
        el.dcg(AdditiveModeNames, "restart", "", (int)Fill, -1);
        el.dcg(SignedKindNames, "fill", "", (int)Line, -1);
        // "masterRel" is written twice, orientation first and Preset last, mirroring ReadCommon.
        el.dcg(ShapeOrientationNames, "masterRel", "", (int)orientation, -1);
        el.dcg("grpId", "", LocalId, "");
        el.dcg("nodePh", "", Label, "");
        el.dcg("evtFilter", "", Description, "");
        el.dcg("display", "", Reference, "");
        el.dcg(TextAlignmentNames, "masterRel", "", (int)Preset, -1);
    }

    internal override bool CheckTargetShapeIdInCollection(Hashtable shapeIdsHt)
    {
        // Returns false without calling the base when ShapeIds rejects the table; both checks must
        // pass for true.
        if (this.ShapeIds.dmm(shapeIdsHt))
        {
            return base.CheckTargetShapeIdInCollection(shapeIdsHt);
        }
        return false;
    }

    /// <summary>
    /// Each table's order fixes the integer its enum field holds, so ReadCommon and WriteCommon
    /// must use the same table for each key.
    /// </summary>
    private static readonly NamedIndexList AdditiveModeNames = new NamedIndexList(new string[] { "revTxt", "iterate", "tO", "indefinite", "prevCondTrigger" });
    private static readonly NamedIndexList SignedKindNames = new NamedIndexList(new string[] { "clickPar", "tm" });
    private static readonly NamedIndexList ShapeOrientationNames = new NamedIndexList(new string[] { "tAn", "calcmode" });
    private static readonly NamedIndexList TextAlignmentNames = new NamedIndexList(new string[] { "remove", "freeze" });
}
