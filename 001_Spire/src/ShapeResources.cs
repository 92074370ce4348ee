/*
 * Maps named shape resources to shape types and copies their XML definitions into a document. The
 * constructor fills two parallel 77-slot arrays, so that index i pairs ResourceNames[i] with
 * ShapeTypes[i]. The lookups depend on that pairing: AddShapeByResourceName and HasResourceName
 * scan the names, and FindShapeNode scans the types. The lookups only read the arrays after
 * construction, and all three loop bounds assume exactly 77 entries.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System.Xml;
using System.IO;

/// <summary>
/// Holds the name-to-type table and answers lookups against it, either by resource name or by shape
/// type.
/// </summary>
internal class ShapeResources
{
    internal const string ResourcePrefix = "Spire.Presentation.resources.";
    /// <summary>
    /// Resource names indexed in step with ShapeTypes; an entry's position is its only link to its
    /// shape type.
    /// </summary>
    internal string[] ResourceNames;
    /// <summary>
    /// Shape types indexed in step with ResourceNames. A type can appear at more than one index, so
    /// one type may map to several names.
    /// </summary>
    internal ShapeType[] ShapeTypes;
    /// <summary>
    /// Namespace URI used by FindShapeNode both to find elements by tag name and to read their
    /// attribute.
    /// </summary>
    internal string ResourceNamespace;
    internal ShapeResources()
    {
        const int id = 2;
        // Both arrays must keep length 77, because every loop below hard-codes 76 or 77 as its
        // bound; a shorter array would throw IndexOutOfRangeException.
        ResourceNames = new string[77];
        ShapeTypes = new ShapeType[77];
        // Every string in the table comes from the same helper and id, so names and namespace are
        // not literal in this code.
        ResourceNamespace = AnimationEffectCollection.b("", id);
        ResourceNames[0] = AnimationEffectCollection.b("", id);
        ResourceNames[1] = AnimationEffectCollection.b("", id);
        ResourceNames[2] = AnimationEffectCollection.b("", id);
        ResourceNames[3] = AnimationEffectCollection.b("", id);
        ResourceNames[4] = AnimationEffectCollection.b("", id);
        ResourceNames[5] = AnimationEffectCollection.b("", id);
        ResourceNames[6] = AnimationEffectCollection.b("", id);
        ResourceNames[7] = AnimationEffectCollection.b("", id);
        ResourceNames[8] = AnimationEffectCollection.b("", id);
        ResourceNames[9] = AnimationEffectCollection.b("", id);
        ResourceNames[10] = AnimationEffectCollection.b("", id);
        ResourceNames[11] = AnimationEffectCollection.b("", id);
        ResourceNames[12] = AnimationEffectCollection.b("", id);
        ResourceNames[13] = AnimationEffectCollection.b("", id);
        ResourceNames[14] = AnimationEffectCollection.b("", id);
        ResourceNames[15] = AnimationEffectCollection.b("", id);
        ResourceNames[16] = AnimationEffectCollection.b("", id);
        ResourceNames[17] = AnimationEffectCollection.b("", id);
        ResourceNames[18] = AnimationEffectCollection.b("", id);
        ResourceNames[19] = AnimationEffectCollection.b("", id);
        ResourceNames[20] = AnimationEffectCollection.b("", id);
        ResourceNames[21] = AnimationEffectCollection.b("", id);
        ResourceNames[22] = AnimationEffectCollection.b("", id);
        ResourceNames[23] = AnimationEffectCollection.b("", id);
        ResourceNames[24] = AnimationEffectCollection.b("", id);
        ResourceNames[25] = AnimationEffectCollection.b("", id);
        ResourceNames[26] = AnimationEffectCollection.b("", id);
        ResourceNames[27] = AnimationEffectCollection.b("", id);
        ResourceNames[28] = AnimationEffectCollection.b("", id);
        ResourceNames[29] = AnimationEffectCollection.b("", id);
        ResourceNames[30] = AnimationEffectCollection.b("", id);
        ResourceNames[31] = AnimationEffectCollection.b("", id);
        ResourceNames[32] = AnimationEffectCollection.b("", id);
        ResourceNames[33] = AnimationEffectCollection.b("", id);
        ResourceNames[34] = AnimationEffectCollection.b("", id);
        ResourceNames[35] = AnimationEffectCollection.b("", id);
        ResourceNames[36] = AnimationEffectCollection.b("", id);
        ResourceNames[37] = AnimationEffectCollection.b("", id);
        ResourceNames[38] = AnimationEffectCollection.b("", id);
        ResourceNames[39] = AnimationEffectCollection.b("", id);
        ResourceNames[40] = AnimationEffectCollection.b("", id);
        ResourceNames[41] = AnimationEffectCollection.b("", id);
        ResourceNames[42] = AnimationEffectCollection.b("", id);
        ResourceNames[43] = AnimationEffectCollection.b("", id);
        ResourceNames[44] = AnimationEffectCollection.b("", id);
        ResourceNames[45] = AnimationEffectCollection.b("", id);
        ResourceNames[46] = AnimationEffectCollection.b("", id);
        ResourceNames[47] = AnimationEffectCollection.b("", id);
        ResourceNames[48] = AnimationEffectCollection.b("", id);
        ResourceNames[49] = AnimationEffectCollection.b("", id);
        ResourceNames[50] = AnimationEffectCollection.b("", id);
        ResourceNames[51] = AnimationEffectCollection.b("", id);
        ResourceNames[52] = AnimationEffectCollection.b("", id);
        ResourceNames[53] = AnimationEffectCollection.b("", id);
        ResourceNames[54] = AnimationEffectCollection.b("", id);
        ResourceNames[55] = AnimationEffectCollection.b("", id);
        ResourceNames[56] = AnimationEffectCollection.b("", id);
        ResourceNames[57] = AnimationEffectCollection.b("", id);
        ResourceNames[58] = AnimationEffectCollection.b("", id);
        ResourceNames[59] = AnimationEffectCollection.b("", id);
        ResourceNames[60] = AnimationEffectCollection.b("", id);
        ResourceNames[61] = AnimationEffectCollection.b("", id);
        ResourceNames[62] = AnimationEffectCollection.b("", id);
        ResourceNames[63] = AnimationEffectCollection.b("", id);
        ResourceNames[64] = AnimationEffectCollection.b("", id);
        ResourceNames[65] = AnimationEffectCollection.b("", id);
        ResourceNames[66] = AnimationEffectCollection.b("", id);
        ResourceNames[67] = AnimationEffectCollection.b("", id);
        ResourceNames[68] = AnimationEffectCollection.b("", id);
        ResourceNames[69] = AnimationEffectCollection.b("", id);
        ResourceNames[70] = AnimationEffectCollection.b("", id);
        ResourceNames[71] = AnimationEffectCollection.b("", id);
        ResourceNames[72] = AnimationEffectCollection.b("", id);
        ResourceNames[73] = AnimationEffectCollection.b("", id);
        ResourceNames[74] = AnimationEffectCollection.b("", id);
        ResourceNames[75] = AnimationEffectCollection.b("", id);
        ResourceNames[76] = AnimationEffectCollection.b("", id);
        // Each assignment below pairs with the ResourceNames entry at the same index; reordering
        // either list silently changes which name yields which shape.
        ShapeTypes[0] = ShapeType.Pie;
        ShapeTypes[1] = ShapeType.Donut;
        ShapeTypes[2] = ShapeType.SmileyFace;
        ShapeTypes[3] = ShapeType.Sun;
        ShapeTypes[4] = ShapeType.NoSmoking;
        ShapeTypes[5] = ShapeType.CircularArrow;
        ShapeTypes[6] = ShapeType.StripedRightArrow;
        ShapeTypes[7] = ShapeType.CalloutWedgeEllipse;
        ShapeTypes[8] = ShapeType.VerticalScroll;
        ShapeTypes[9] = ShapeType.TwentyFourPointedStar;
        ShapeTypes[10] = ShapeType.HorizontalScroll;
        ShapeTypes[11] = ShapeType.RoundCornerRectangle;
        ShapeTypes[12] = ShapeType.AlternateProcessFlow;
        // SummingJunctionFlow and OrFlow appear here and again at 62 and 63, and SmileyFace
        // appears at 2 and 76; for these types FindShapeNode has two candidate names, and the
        // lower index is tried first.
        ShapeTypes[13] = ShapeType.SummingJunctionFlow;
        ShapeTypes[14] = ShapeType.OrFlow;
        ShapeTypes[15] = ShapeType.OnlineStorageFlow;
        ShapeTypes[16] = ShapeType.DelayFlow;
        ShapeTypes[17] = ShapeType.MagneticDiskFlow;
        ShapeTypes[18] = ShapeType.MagneticDrumFlow;
        ShapeTypes[19] = ShapeType.DisplayFlow;
        ShapeTypes[20] = ShapeType.CalloutCloud;
        ShapeTypes[21] = ShapeType.Callout1WithBorder;
        ShapeTypes[22] = ShapeType.Callout2WithBorder;
        ShapeTypes[23] = ShapeType.Callout3WithBorder;
        ShapeTypes[24] = ShapeType.BlockArc;
        ShapeTypes[25] = ShapeType.BracketPair;
        ShapeTypes[26] = ShapeType.BracePair;
        ShapeTypes[27] = ShapeType.Triangle;
        ShapeTypes[28] = ShapeType.RightTriangle;
        ShapeTypes[29] = ShapeType.Trapezoid;
        ShapeTypes[30] = ShapeType.Diamond;
        ShapeTypes[31] = ShapeType.Parallelogram;
        ShapeTypes[32] = ShapeType.Pentagon;
        ShapeTypes[33] = ShapeType.Hexagon;
        ShapeTypes[34] = ShapeType.Octagon;
        ShapeTypes[35] = ShapeType.Plus;
        ShapeTypes[36] = ShapeType.Cube;
        ShapeTypes[37] = ShapeType.FoldedCorner;
        ShapeTypes[38] = ShapeType.Frame;
        ShapeTypes[39] = ShapeType.LeftArrow;
        ShapeTypes[40] = ShapeType.RightArrow;
        ShapeTypes[41] = ShapeType.UpArrow;
        ShapeTypes[42] = ShapeType.DownArrow;
        ShapeTypes[43] = ShapeType.LeftRightArrow;
        ShapeTypes[44] = ShapeType.UpDownArrow;
        ShapeTypes[45] = ShapeType.QuadArrow;
        ShapeTypes[46] = ShapeType.ProcessFlow;
        ShapeTypes[47] = ShapeType.Ellipse;
        ShapeTypes[48] = ShapeType.DecisionFlow;
        ShapeTypes[49] = ShapeType.InputOutputFlow;
        ShapeTypes[50] = ShapeType.PredefinedProcessFlow;
        ShapeTypes[51] = ShapeType.InternalStorageFlow;
        ShapeTypes[52] = ShapeType.DocumentFlow;
        ShapeTypes[53] = ShapeType.MultiDocumentFlow;
        ShapeTypes[54] = ShapeType.TerminatorFlow;
        ShapeTypes[55] = ShapeType.PreparationFlow;
        ShapeTypes[56] = ShapeType.ManualInputFlow;
        ShapeTypes[57] = ShapeType.ManualOperationFlow;
        ShapeTypes[58] = ShapeType.ConnectorFlow;
        ShapeTypes[59] = ShapeType.OffPageConnectorFlow;
        ShapeTypes[60] = ShapeType.PunchedCardFlow;
        ShapeTypes[61] = ShapeType.PunchedTapeFlow;
        ShapeTypes[62] = ShapeType.SummingJunctionFlow;
        ShapeTypes[63] = ShapeType.OrFlow;
        ShapeTypes[64] = ShapeType.CollateFlow;
        ShapeTypes[65] = ShapeType.SortFlow;
        ShapeTypes[66] = ShapeType.ExtractFlow;
        ShapeTypes[67] = ShapeType.MergeFlow;
        ShapeTypes[68] = ShapeType.SixPointedStar;
        ShapeTypes[69] = ShapeType.Rectangle;
        ShapeTypes[70] = ShapeType.MagneticTapeFlow;
        ShapeTypes[71] = ShapeType.IrregularSeal1;
        ShapeTypes[72] = ShapeType.FourPointedStar;
        ShapeTypes[73] = ShapeType.FivePointedStar;
        ShapeTypes[74] = ShapeType.EightPointedStar;
        ShapeTypes[75] = ShapeType.TwelvePointedStar;
        ShapeTypes[76] = ShapeType.SmileyFace;
    }


    /// <summary>
    /// Finds the first index whose name equals A_0 and adds a shape of the paired type to A_1,
    /// using four values read from A_2's Writer(). Returns -1 when no name matches; otherwise it
    /// returns whatever A_1.ajh returns.
    /// </summary>
    internal int AddShapeByResourceName(string A_0, ShapeCollection A_1, EffectTargetElement A_2)
    {
        // The -1 sentinel stays if the loop finds nothing, which produces the early return below.
        int t = -1;
        // The comparison uses the string == operator, which is ordinal and case-sensitive; if
        // duplicate names exist, the first index wins because of the break.
        for (int i = 0; i <= 76; ++i)
            if (ResourceNames[i] == A_0)
            {
                t = i;
                break;
            }
        if (t == -1) return -1;

        // Writer() is called four times, once per argument, so its result is not cached across the
        // four reads.
        return A_1.ajh(ShapeTypes[t], A_2.Writer().cxt(), A_2.Writer().cxr(), A_2.Writer().cxu(), A_2.Writer().cxs());
    }

    /// <summary>
    /// Reports whether A_0 equals any table name, using the same ordinal comparison as
    /// AddShapeByResourceName. A true result therefore means that call will not return -1 for lack
    /// of a match.
    /// </summary>
    internal bool HasResourceName(string A_0)
    {
        int t = 0;
        for (t = 0; t <= 76; t++)
        {
            // A null A_0 matches only a null entry, because == on strings handles null without
            // throwing.
            if (ResourceNames[t] == A_0)
            {
                return true;
            }
        }
        // Reached only after all 77 entries fail to match.
        return false;
    }


    /// <summary>
    /// Looks up an XML definition for shape type A_0 and imports a deep copy into A_1's owner
    /// document. The returned node is owned by that document but is not attached; the caller must
    /// insert it. Returns null if no candidate name is found.
    /// </summary>
    internal PresentationXmlElement2 FindShapeNode(ShapeType A_0, PresentationXmlElement2 A_1)
    {
        for (int i = 0; i < 77; ++i)
        {
            // Only indexes whose type equals A_0 go on to the resource lookup. A type listed twice
            // gets two attempts, in index order.
            if (ShapeTypes[i] != A_0) continue;

            // The resource is loaded and parsed anew for each matching index, so a type with two
            // entries parses it up to twice. XmlDocument.Load throws XmlException on malformed
            // content.
            XmlDocument z = new XmlDocument();
            z.Load(new MemoryStream(LicenseHelper.LoadResource(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8))));
            // Matches elements by both local name and namespace, so elements with the same local
            // name in another namespace are ignored.
            XmlNodeList x = z.GetElementsByTagName(AnimationEffectCollection.b("", 8), ResourceNamespace);
            foreach (XmlElement y in x)
            {
                // GetAttribute returns an empty string when the attribute is absent, so such
                // elements fail the comparison unless the table name is itself empty.
                if (y.GetAttribute(AnimationEffectCollection.b("", 8), ResourceNamespace) == ResourceNames[i])
                {
                    // ImportNode with deep set to true copies the element and all its descendants,
                    // leaving the loaded resource document untouched.
                    XmlNode r = A_1.OwnerDocument.ImportNode(y, true);
                    // The cast throws InvalidCastException unless A_1's owner document produces
                    // PresentationXmlElement2 nodes when importing.
                    return (PresentationXmlElement2)r;
                }
            }
        }
        // Reached when A_0 is not in the table, or when no element in the resource carries any of
        // its paired names.
        return null;
    }
}
