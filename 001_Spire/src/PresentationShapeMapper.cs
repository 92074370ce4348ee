/*
 * Builds and queries an XML part whose elements come back as typed node classes. The static
 * constructor fills a set of namespace strings and registers element types in a NodeTypeRegistry,
 * which ElementRegistry hands to the base class. Find methods search the whole tree by tag name
 * and namespace and return the first node whose property equals the argument, or null. Append
 * methods create a node through one of three factory nodes and set its properties.
 * ApplyShapeBounds stores one of two new shape nodes in awaj, and each later AppendParagraph
 * passes it to the new paragraph, so that call must come first for the link to be made.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class PresentationShapeMapper : PresentationXmlPartBase
{
    static PresentationShapeMapper()
    {
        // Every field below comes from the same call with the same argument of 4. The awar and
        // awau fields serve as namespace URIs in GetElementsByTagName calls and NamespaceURI
        // checks.
        int A_ = 4;
        awal = TextLineFormatCollection.b("", A_);
        awam = TextLineFormatCollection.b("", A_);
        awan = TextLineFormatCollection.b("", A_);
        awao = TextLineFormatCollection.b("", A_);
        awap = TextLineFormatCollection.b("", A_);
        awaq = TextLineFormatCollection.b("", A_);
        awar = TextLineFormatCollection.b("", A_);
        awas = TextLineFormatCollection.b("", A_);
        awat = TextLineFormatCollection.b("", A_);
        awau = TextLineFormatCollection.b("", A_);
        awav = TextLineFormatCollection.b("", A_);
        awaw = TextLineFormatCollection.b("", A_);
        awax = TextLineFormatCollection.b("", A_);
        away = TextLineFormatCollection.b("", A_);
        awaz = TextLineFormatCollection.b("", A_);
        awba = TextLineFormatCollection.b("", A_);
        awbb = TextLineFormatCollection.b("", A_);
        awbc = TextLineFormatCollection.b("", A_);
        awbd = TextLineFormatCollection.b("", A_);
        awbe = TextLineFormatCollection.b("", A_);
        awbf = TextLineFormatCollection.b("", A_);
        awbg = TextLineFormatCollection.b("", A_);
        awbh = TextLineFormatCollection.b("", A_);
        // Each aqdz call pairs one namespace field and a static name member of a type with that
        // type. The casts in the methods below depend on these entries: an element found under a
        // registered namespace and name is expected to be an instance of the paired type.
        awak = new NodeTypeRegistry(awal);
        awak.aqdz(awal, BulletListElement.BulletMarkers, typeof(BulletListElement));
        awak.aqdz(awar, ItemRef.anfd, typeof(ItemRef));
        awak.aqdz(awar, spr3668.atte, typeof(spr3668));
        awak.aqdz(awar, spr9470.aeyh, typeof(spr9470));
        awak.aqdz(awar, ShapeStyle3.DefaultName, typeof(ShapeStyle3));
        awak.aqdz(awar, belsarel773.awab, typeof(belsarel773));
        awak.aqdz(awar, spr9113.afcb, typeof(spr9113));
        awak.aqdz(awar, spr1139.afbu, typeof(spr1139));
        awak.aqdz(awar, spr4085.anfr, typeof(spr4085));
        awak.aqdz(awar, spr13507.ailg, typeof(spr13507));
        awak.aqdz(awar, ShapeAttributeSet.aner, typeof(ShapeAttributeSet));
        awak.aqdz(awar, spr9330.atuy, typeof(spr9330));
        awak.aqdz(awar, spr5620.anjg, typeof(spr5620));
        awak.aqdz(awar, NumericElement.keyName, typeof(NumericElement));
        awak.aqdz(awar, spr10883.agxv, typeof(spr10883));
        awak.aqdz(awar, BulletFormat3.atqw, typeof(BulletFormat3));
        awak.aqdz(awar, spr3175.asdn, typeof(spr3175));
        awak.aqdz(awar, spr1567.dst, typeof(spr1567));
        awak.aqdz(awas, BulletElement.aimh, typeof(BulletElement));
        awak.aqdz(awas, BulletCharElement.atvl, typeof(BulletCharElement));
        awak.aqdz(awar, MarginElement.aimn, typeof(MarginElement));
        awak.aqdz(awau, RunNode.aina, typeof(RunNode));
        awak.aqdz(awau, HeadingNode.aims, typeof(HeadingNode));
        awak.aqdz(awau, TextNode2.psg, typeof(TextNode2));
        awak.aqdz(awau, ShapeLayout.DefaultKey, typeof(ShapeLayout));
        awak.aqdz(awar, spr10581.dup, typeof(spr10581));
        awak.aqdz(awat, spr13664.aexu, typeof(spr13664));
        awak.aqdz(awat, spr4975.adjq, typeof(spr4975));
        awak.aqdz(awat, ReferenceElement.ShapeAttributeName, typeof(ReferenceElement));
        awak.aqdz(awat, spr7888.ailm, typeof(spr7888));
        awak.aqdz(awat, belsarel810.prg, typeof(belsarel810));
        awak.aqdz(awat, TextAttributes.AltNamespace, typeof(TextAttributes));
        awak.aqdz(awat, spr5777.aili, typeof(spr5777));
        awak.aqdz(awat, spr117.avzw, typeof(spr117));
        awak.aqdz(awat, RunElement.TypeAttributeName, typeof(RunElement));
        awak.aqdz(awat, spr13700.aqdk, typeof(spr13700));
        awak.aqdz(awau, spr3969.dug, typeof(spr3969));
        awak.aqdz(awau, ShapeRootNode.aino, typeof(ShapeRootNode));
        awak.aqdz(awar, ChildListElement.ailv, typeof(ChildListElement));
        awak.aqdz(awan, ListItem.trj, typeof(ListItem));
        awak.aqdz(awar, spr8865.adld, typeof(spr8865));
        awak.aqdz(awar, Paragraph.aezu, typeof(Paragraph));
        awak.aqdz(awar, ShapeNode3.aksi, typeof(ShapeNode3));
        awak.aqdz(awar, PointNode.aygj, typeof(PointNode));
        awak.aqdz(awau, spr8039.psf, typeof(spr8039));
        awak.aqdz(awau, spr8165.asij, typeof(spr8165));
        awak.aqdz(awau, spr687.anho, typeof(spr687));
        awak.aqdz(awas, TextNode.tqr, typeof(TextNode));
        awak.aqdz(awan, spr3365.trg, typeof(spr3365));
        awak.aqdz(awan, spr11397.angp, typeof(spr11397));
        awak.aqdz(awan, spr6327.tre, typeof(spr6327));
        awak.aqdz(awas, spr5111.atvd, typeof(spr5111));
        awak.aqdz(awau, spr13371.fxj, typeof(spr13371));
        awak.aqdz(awas, ItemReference.bbir, typeof(ItemReference));
        awak.aqdz(awau, ShapeNode2.fyp, typeof(ShapeNode2));
        awak.aqdz(awau, XmlContainer.awct, typeof(XmlContainer));
        awak.aqdz(awau, XmlElement.trs, typeof(XmlElement));
        awak.aqdz(awau, StyleAttributeElement.DefaultNamespace, typeof(StyleAttributeElement));
        awak.aqdz(awau, spr11353.aqez, typeof(spr11353));
        awak.aqdz(awau, spr2342.fws, typeof(spr2342));
        awak.aqdz(awau, belsarel5.adjx, typeof(belsarel5));
        awak.aqdz(awau, spr13534.akso, typeof(spr13534));
        awak.aqdz(awau, spr4829.aqfo, typeof(spr4829));
        awak.aqdz(awau, spr5449.angv, typeof(spr5449));
        awak.aqdz(awau, ShapeFrame.awbv, typeof(ShapeFrame));
        awak.aqdz(awau, TextShape.adkh, typeof(TextShape));
        awak.aqdz(awau, spr11047.atvu, typeof(spr11047));
        awak.aqdz(awas, PrettyXmlElement.prefixName, typeof(PrettyXmlElement));
        awak.aqdz(awas, PropertyElement.attributeKey, typeof(PropertyElement));
        awak.aqdz(awas, IndentedNode.ayfv, typeof(IndentedNode));
    }

    /// <summary>
    /// The mapper keeps no state of its own beyond the static registry, so the context goes
    /// straight to the base class.
    /// </summary>
    public PresentationShapeMapper(BulletContext A_0) : base(A_0)
    {
    }

    /// <summary>
    /// Copies the matching elements in document order into an array, which is empty when none
    /// match. A matched node that is not a Paragraph makes the cast throw InvalidCastException.
    /// </summary>
    internal Paragraph[] GetParagraphs()
    {
        XmlNodeList nodes = GetElementsByTagName(TextLineFormatCollection.b("", 12), awar);
        Paragraph[] array = new Paragraph[nodes.Count];
        for (int num = 0; num < nodes.Count; num++)
        {
            array[num] = (Paragraph)nodes.Item(num);
        }
        return array;
    }

    /// <summary>
    /// Finds the point element whose parent shape's aksj() value equals aezy() of the first
    /// paragraph, and returns its two coordinates plus a hidden flag.
    /// </summary>
    internal float[] GetShapeBounds()
    {
        // Slot 0 and slot 1 hold the two values read from the point, and slot 2 is 1 when that
        // point is Hidden and 0 otherwise.
        float[] result = new float[3];
        result[2] = 0f;
        XmlNodeList nodes = GetElementsByTagName(TextLineFormatCollection.b("", 19), awar);
        string reference = "";
        Paragraph[] paragraphs = GetParagraphs();
        // With no paragraphs, the reference keeps its initial value and the loop still compares
        // every point's parent against it.
        Paragraph paragraph = paragraphs.Length > 0 ? paragraphs[0] : null;
        if (paragraph != null)
        {
            reference = paragraph.aezy();
        }
        foreach (PointNode point in nodes)
        {
            // The parent is expected to be a ShapeNode3, as ApplyShapeBounds creates it; the point
            // elements themselves are cast by the foreach.
            string text = (point.ParentNode as ShapeNode3).aksj();
            if (text != reference)
                continue;
            result[0] = (float)point.ayhq();
            result[1] = (float)point.ayhp();
            // Only Visibility.Hidden sets the flag; any other value leaves slot 2 at 0.
            if (point.ayih() == Visibility.Hidden)
            {
                result[2] = 1f;
            }
            // The first matching point wins, and any later matches are ignored.
            return result;
        }
        // Reached when no point's parent matches, including when there are no points at all; the
        // result is then 793.75, 595.25 and 0.
        result[0] = 793.75f;
        result[1] = 595.25f;
        result[2] = 0f;
        return result;
    }

    /// <summary>
    /// Linear search over all matching elements in document order; it returns the first node whose
    /// psi() equals A_0, or null.
    /// </summary>
    internal TextNode2 FindByName(string A_0)
    {
        XmlNodeList elementsByTagName = GetElementsByTagName(TextLineFormatCollection.b("", 5), awau);
        foreach (TextNode2 node in elementsByTagName)
        {
            if (node.psi() == A_0)
                return node;
        }
        return null;
    }

    /// <summary>
    /// The new node is not returned, so a caller can reach it later only by searching the tree.
    /// </summary>
    internal void AppendTextNode(string A_0, string A_1)
    {
        TextNode2 node = (TextNode2)TertiaryNodeFactory().dru(TextLineFormatCollection.b("", 11), awau);
        node.psj(A_0);
        node.psm(A_1);
    }

    /// <summary>
    /// Creates the node under the tertiary factory and sets ainc from A_0 before returning it.
    /// </summary>
    internal RunNode AppendNodeWithId(string A_0)
    {
        RunNode node = (RunNode)TertiaryNodeFactory().dru(TextLineFormatCollection.b("", 5), awau);
        node.ainc(A_0);
        return node;
    }

    /// <summary>
    /// Returns the first node whose ainb() equals A_0, or null when none does.
    /// </summary>
    internal RunNode FindNodeById(string A_0)
    {
        XmlNodeList elementsByTagName = GetElementsByTagName(TextLineFormatCollection.b("", 13), awau);
        foreach (RunNode node in elementsByTagName)
        {
            if (node.ainb() == A_0)
                return node;
        }
        return null;
    }

    /// <summary>
    /// Creates the node under the tertiary factory and sets aimu from A_0.
    /// </summary>
    internal HeadingNode AppendNodeNamed(string A_0)
    {
        HeadingNode node = (HeadingNode)TertiaryNodeFactory().dru(TextLineFormatCollection.b("", 18), awau);
        node.aimu(A_0);
        return node;
    }

    /// <summary>
    /// Returns the first node whose aimt() equals A_0, or null.
    /// </summary>
    internal HeadingNode FindNodeByKey(string A_0)
    {
        XmlNodeList elementsByTagName = GetElementsByTagName(TextLineFormatCollection.b("", 6), awau);
        foreach (HeadingNode node in elementsByTagName)
        {
            if (node.aimt() == A_0)
                return node;
        }
        return null;
    }

    /// <summary>
    /// Compares Style() with A_0 and returns the first equal node, or null.
    /// </summary>
    internal StyleAttributeElement FindAttributeNode(string A_0)
    {
        XmlNodeList elementsByTagName = GetElementsByTagName(TextLineFormatCollection.b("", 19), awau);
        foreach (StyleAttributeElement node in elementsByTagName)
        {
            if (node.Style() == A_0)
                return node;
        }
        return null;
    }

    /// <summary>
    /// Creates the node under the tertiary factory and sets only its Title.
    /// </summary>
    internal StyleAttributeElement AppendAttributeNode(string A_0)
    {
        StyleAttributeElement node = (StyleAttributeElement)TertiaryNodeFactory().dru(TextLineFormatCollection.b("", 10), awau);
        node.Title(A_0);
        return node;
    }

    /// <summary>
    /// Reuses an existing element when one qualifies and otherwise creates one. A candidate must be
    /// a StyleAttributeElement among the direct children of this part, with the expected local
    /// name, namespace awau and Identifier() equal to A_0.
    /// </summary>
    internal StyleAttributeElement AppendAttributeSet(string A_0, string A_1, string A_2)
    {
        StyleAttributeElement node;
        // Only direct children are scanned, unlike the Find methods, which search the whole tree.
        foreach (XmlNode xmlNode in this.ChildNodes)
        {
            node = xmlNode as StyleAttributeElement;
            if (node == null)
                continue;
            if (node.LocalName != TextLineFormatCollection.b("", 2))
                continue;
            if (node.NamespaceURI != awau)
                continue;
            if (node.Identifier() != A_0)
                continue;
            // A candidate whose Title() equals A_1 is skipped and the scan goes on, so the first
            // qualifying candidate with a different Title is returned.
            if (node.Title() != A_1)
                return node;
        }
        // Reached when no child qualifies. The new node takes A_0 as Style, A_1 as Description and
        // A_2 as Title.
        node = (StyleAttributeElement)TertiaryNodeFactory().dru(TextLineFormatCollection.b("", 2), awau);
        node.Style(A_0);
        node.Description(A_1);
        node.Title(A_2);
        return node;
    }

    /// <summary>
    /// Returns the first node whose Description() equals A_0, or null.
    /// </summary>
    internal ShapeLayout FindSpecialNode(string A_0)
    {
        XmlNodeList elementsByTagName = GetElementsByTagName(TextLineFormatCollection.b("", 4), awau);
        foreach (ShapeLayout node in elementsByTagName)
        {
            if (node.Description() == A_0)
                return node;
        }
        return null;
    }

    internal ShapeLayout AppendSpecialNode(string A_0)
    {
        // Creates the node under the tertiary factory and sets its Description from A_0.
        ShapeLayout node = (ShapeLayout)TertiaryNodeFactory().dru(TextLineFormatCollection.b("", 17), awau);
        node.Description(A_0);
        return node;
    }

    /// <summary>
    /// The base class gets the single static registry, so every instance shares the same type
    /// mapping.
    /// </summary>
    protected override NodeTypeRegistry ElementRegistry()
    {
        return awak;
    }

    /// <summary>
    /// The three factories differ only in the name passed to fuz with awal. Each Append method
    /// picks one of them as the parent for the node it creates.
    /// </summary>
    internal DocumentNode PrimaryNodeFactory()
    {
        return fuz(TextLineFormatCollection.b("", 0), awal);
    }

    internal DocumentNode SecondaryNodeFactory()
    {
        return fuz(TextLineFormatCollection.b("", 7), awal);
    }

    internal DocumentNode TertiaryNodeFactory()
    {
        return fuz(TextLineFormatCollection.b("", 2), awal);
    }

    /// <summary>
    /// Creates a paragraph under the primary factory and sets aezy from A_0. When ApplyShapeBounds
    /// has already run, the shape it chose is passed to aezx; otherwise the paragraph gets none.
    /// </summary>
    internal Paragraph AppendParagraph(string A_0)
    {
        Paragraph paragraph = (Paragraph)PrimaryNodeFactory().dru(TextLineFormatCollection.b("", 8), awar);
        paragraph.aezy(A_0);
        if (awaj != null)
        {
            paragraph.aezx(awaj);
        }
        return paragraph;
    }

    /// <summary>
    /// Creates two shape nodes under the secondary factory, each holding one point, and writes the
    /// two values into both points in opposite order. A_2 decides which shape takes (A_0, A_1) and
    /// is stored in awaj. Example: A_0 = 10, A_1 = 20 and A_2 = 1 give the second point aygr 10 and
    /// ayhb 20, the first point aygr 20 and ayhb 10, and awaj is the second shape.
    /// </summary>
    internal void ApplyShapeBounds(float A_0, float A_1, int A_2)
    {
        ShapeNode3 first = (ShapeNode3)SecondaryNodeFactory().dru(TextLineFormatCollection.b("", 9), awar);
        first.aksj(TextLineFormatCollection.b("", 9));
        PointNode firstPoint = (PointNode)first.dru(TextLineFormatCollection.b("", 9), awar);
        ShapeNode3 second = (ShapeNode3)SecondaryNodeFactory().dru(TextLineFormatCollection.b("", 9), awar);
        second.aksj(TextLineFormatCollection.b("", 9));
        PointNode secondPoint = (PointNode)second.dru(TextLineFormatCollection.b("", 9), awar);
        // Any nonzero A_2 takes this branch, not just 1.
        if (A_2 != 0)
        {
            secondPoint.aygr(A_0);
            secondPoint.ayhb(A_1);
            firstPoint.aygr(A_1);
            firstPoint.ayhb(A_0);
            awaj = second;
        }
        else
        {
            firstPoint.aygr(A_0);
            firstPoint.ayhb(A_1);
            secondPoint.aygr(A_1);
            secondPoint.ayhb(A_0);
            awaj = first;
        }
        // Visibility does not depend on A_2: the first point is always Visible and the second
        // always Hidden. With a nonzero A_2, awaj therefore refers to the hidden shape, which
        // GetShapeBounds reports as 1 in slot 2 when it matches.
        firstPoint.ayhg(Visibility.Visible);
        secondPoint.ayhg(Visibility.Hidden);
    }
}
