/*
 * Reads the child elements of one shape XML element into the shape held by the context. Each
 * child's name is matched in order against a list of element names. A match can save the child's
 * XML text into a field of an optional format object, pass the child to a reader, or set the fill
 * kind on the fill object from ftr(). When the loop ends, defaults are applied for a missing fill
 * or a missing properties element, and two flags are stored in fields. ReadDocumentProperties
 * handles one of those children: it reads flags and a rotation, and for folders it also reads
 * extra metadata.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeLoader
{
    #region 读取属性
    private void ReadChildElements2(XmlElement element, ShapeContext2 context)
    {
        // format stays null when anlo.kqm is null. In that case every XML capture below is
        // skipped, but the child readers and fill updates still run.
        CellFormat5 format = null;
        if (context.ahmy.Anchor.anlo.kqm != null)
        {
            format = context.ahmy.Anchor.anlo.kqm.ykp;
        }
        // One fill object is shared by all branches. Each fill branch calls bbfb again, so the
        // kind set by the last matching fill child is the one set last.
        ArrayDecoder fill = context.ahmy.ftr();
        // These two flags decide the defaults applied after the loop and are copied into fields at
        // the end.
        bool fillRead = false;
        bool propertiesRead = false;
        XmlNodeList children = element.ChildNodes;
        if (format != null)
        {
            format.abtb = CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b("", 4));
        }

        for (int index = 0; index < children.Count; index++)
        {
            // Nodes that are not elements, such as text or comments, are skipped.
            XmlElement child = children[index] as XmlElement;
            if (child == null)
                continue;
            string name = child.LocalName;
            // Names are tested in this order, and only the first branch that matches handles a
            // child.
            if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtc = XmlSerializationHelper.ToXmlString(child);
                ReadDocumentProperties(child, context);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtd = XmlSerializationHelper.ToXmlString(child);
                ReadShapeElement(child, context);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abte = XmlSerializationHelper.ToXmlString(child);
                ReadStyleList(child, context);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtf = XmlSerializationHelper.ToXmlString(child);
                fill.bbfb(BitFormat.NoFill);
                fillRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtg = XmlSerializationHelper.ToXmlString(child);
                // When bayz returns true, the child's XML is still captured, but it does not
                // change the fill or set fillRead.
                if (XmlHelper2.bayz(child))
                    continue;
                EntryList5 entries = new EntryList5();
                // entries collects extra values parsed along with the color. The alpha value is
                // looked up there after the color is applied.
                ColorValue color = ColorConverter3.bbnq(CreateXmlReader(child), entries);
                fill.bbfb(BitFormat.Solid);
                // The parsed color is turned into an ARGB integer through colorResolver before it
                // is stored as a Color.
                fill.bbfh().auia(Color.FromArgb(color.GetArgbValue(colorResolver)));
                object alpha = entries.riz(ValueKind5.Alpha);
                if (alpha != null)
                {
                    // The stored alpha must be a boxed int, or this unboxing cast throws
                    // InvalidCastException.
                    fill.bbfh().auic((int)alpha);
                }
                fillRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abth = XmlSerializationHelper.ToXmlString(child);
                fill.bbfb(BitFormat.Gradient);
                GradientFill gradient = fill.bbff();
                ColorConverter3.bbnr(CreateXmlReader(child), gradient);
                fillRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abti = XmlSerializationHelper.ToXmlString(child);
                // A new converter built from avir and avim is made for each such child and writes
                // straight into the shared fill.
                ColorConverter3 converter = new ColorConverter3(avir, avim);
                converter.bbns(CreateXmlReader(child), fill);
                fillRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtj = XmlSerializationHelper.ToXmlString(child);
                ColorConverter3 converter = new ColorConverter3(avir, avim);
                converter.bbnq(CreateXmlReader(child), fill);
                fillRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtk = XmlSerializationHelper.ToXmlString(child);
                // Only an empty element sets NoFill. A non-empty one still counts as read but
                // keeps whatever kind was set before.
                XmlReader reader = CreateXmlReader(child);
                if (reader.IsEmptyElement)
                {
                    fill.bbfb(BitFormat.NoFill);
                }
                fillRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                // This branch and the three after it only save the child's XML text and parse
                // nothing.
                if (format != null)
                    format.abtl = XmlSerializationHelper.ToXmlString(child);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtm = XmlSerializationHelper.ToXmlString(child);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtn = XmlSerializationHelper.ToXmlString(child);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abto = XmlSerializationHelper.ToXmlString(child);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                // This branch stores a new HeaderStrings instead of XML text, then parses the
                // child through ReadElementProperties.
                if (format != null)
                    format.abtp = new HeaderStrings();
                ReadElementProperties(child, context);
                propertiesRead = true;
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                if (format != null)
                    format.abtq = XmlSerializationHelper.ToXmlString(child);
            }
        }

        // A shape with no properties child gets adhp(false) so it does not keep an earlier value.
        if (context.ahmz() == NodeKind.Shape && !propertiesRead)
        {
            context.ahmy.ftm().adhp(false);
        }
        // With no fill child, the fill falls back to Default and bbez is cleared.
        if (!fillRead)
        {
            fill.bbfb(BitFormat.Default);
            fill.bbez = false;
        }
        hasPendingRun = fillRead;
        avix = propertiesRead;
    }

    /// <summary>
    /// Reads two flag attributes and a rotation for any node kind. For a folder, it also reads up
    /// to two values from each of two child elements into the folder's Metadata. Any attribute or
    /// child that is missing leaves the matching value unchanged.
    /// </summary>
    private void ReadDocumentProperties(XmlElement element, ShapeContext2 context)
    {
        // Each flag string is converted by ankq before it is passed to the command object.
        string firstFlag = CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b("", 8));
        if (firstFlag != null)
        {
            context.ahmy.Commands().awyf().aonb(CodeTranslator.ankq(firstFlag));
        }
        string secondFlag = CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b("", 8));
        if (secondFlag != null)
        {
            context.ahmy.Commands().awyf().aomz(CodeTranslator.ankq(secondFlag));
        }
        string rotation = CodeTranslator.GetAttributeValue(element, RecordTableEnumerator.b("", 8));
        // An empty rotation string is ignored as well as a missing one.
        if (rotation != null && rotation.Length > 0)
        {
            // The raw value is divided by 60000, so "5400000" gives 90 and "-2700000" gives -45.
            double angle = CodeTranslator.anim(rotation) / 60000d;
            context.ahmy.StoreRotation(angle);
        }
        // The cast to Folder2 below depends on this check, because only folder nodes go past it.
        if (context.ahmz() != NodeKind.Folder)
            return;

        Folder2 folder = (Folder2)context.ahmy;
        // Each value is converted by anin before it is stored. Without this first child, the code
        // still goes on to the second one.
        XmlElement firstChild = CodeTranslator.FindChildElement(element, RecordTableEnumerator.b("", 8));
        if (firstChild != null)
        {
            string firstValue = CodeTranslator.GetAttributeValue(firstChild, RecordTableEnumerator.b("", 8));
            if (firstValue != null)
            {
                folder.Metadata.adgp = CodeTranslator.anin(firstValue);
            }
            string secondValue = CodeTranslator.GetAttributeValue(firstChild, RecordTableEnumerator.b("", 8));
            if (secondValue != null)
            {
                folder.Metadata.adgr = CodeTranslator.anin(secondValue);
            }
        }
        XmlElement secondChild = CodeTranslator.FindChildElement(element, RecordTableEnumerator.b("", 8));
        // Without the second child, only the first child's values are stored.
        if (secondChild == null)
            return;
        string thirdValue = CodeTranslator.GetAttributeValue(secondChild, RecordTableEnumerator.b("", 8));
        if (thirdValue != null)
        {
            folder.Metadata.adgq = CodeTranslator.anin(thirdValue);
        }
        string fourthValue = CodeTranslator.GetAttributeValue(secondChild, RecordTableEnumerator.b("", 8));
        if (fourthValue != null)
        {
            folder.Metadata.adgs = CodeTranslator.anin(fourthValue);
        }
    }
    #endregion;
}
