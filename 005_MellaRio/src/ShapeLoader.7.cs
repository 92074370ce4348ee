/*
 * Reads drawing XML into shape objects and records which package parts a sheet's shapes use.
 * ReadPathList turns each "twoCellAnchor" element into a ShapeInfo2 whose path segments follow
 * document order, with a running current point linking one segment to the next. LoadShape and
 * CreateLinkedShape build the DrawingShape kept in context.ahmy. The Mark methods copy matching
 * entries from the avim part table into the avip list without duplicates. ReadProtectionInfo
 * copies an algorithm setting and hash/salt pairs onto objects reached through context.ahmy.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class ShapeLoader
{
    /// <summary>
    /// Needs context.ahmy to be a GridItem, or the cast throws. Every shape read here is appended
    /// to the one collection returned by fyi().
    /// </summary>
    private void ReadPathList(XmlElement element, ShapeContext2 context)
    {
        // With no "drawing" child nothing is read and the collection is left unchanged.
        XmlElement xmlElement = CodeTranslator.FindChildElement(element, "drawing");
        if (xmlElement != null)
        {
            XmlNodeList childNodes = xmlElement.ChildNodes;
            ItemCollection2 listField = ((GridItem)(object)context.ahmy).fyi();
            for (int index = 0; index < childNodes.Count; index++)
            {
                // Text, whitespace and comment nodes are skipped, so only element children can
                // start a shape.
                if (!(childNodes[index] is XmlElement))
                {
                    continue;
                }
                XmlElement xmlElement2 = (XmlElement)childNodes[index];
                string localName = xmlElement2.LocalName;
                // Only "twoCellAnchor" children become shapes; any other element is ignored.
                if (localName != "twoCellAnchor")
                {
                    continue;
                }
                ShapeInfo2 shapeInfo = new ShapeInfo2();
                string innerText = CodeTranslator.GetAttributeValue(xmlElement2, "");
                if (innerText == "")
                {
                    shapeInfo.akcp = true;
                }
                // A present "val" attribute is parsed by CodeConverter.ParseTag; if it is absent,
                // akcq keeps its default.
                innerText = CodeTranslator.GetAttributeValue(xmlElement2, "val");
                if (innerText != null)
                {
                    shapeInfo.akcq = CodeConverter.ParseTag(innerText);
                }
                innerText = CodeTranslator.GetAttributeValue(xmlElement2, "");
                if (innerText == "")
                {
                    shapeInfo.akcr = false;
                }
                // Sizes are parsed with the invariant culture, so a non-numeric value throws
                // rather than being skipped. A missing cx or cy falls back to the context values
                // ahmm and ahml.
                innerText = CodeTranslator.GetAttributeValue(xmlElement2, "cx");
                if (innerText != null)
                {
                    shapeInfo.akcs = long.Parse(innerText, CultureInfo.InvariantCulture);
                }
                else
                {
                    shapeInfo.akcs = context.ahmm;
                }
                innerText = CodeTranslator.GetAttributeValue(xmlElement2, "cy");
                if (innerText != null)
                {
                    shapeInfo.akct = long.Parse(innerText, CultureInfo.InvariantCulture);
                }
                else
                {
                    shapeInfo.akct = context.ahml;
                }
                listField.tip();
                XmlNodeList childNodes2 = xmlElement2.ChildNodes;
                // Current pen position. It restarts at (0,0) for each shape, so a curve or line
                // that comes before any move starts from the origin.
                Point point = Point.Empty;
                for (int i = 0; i < childNodes2.Count; i++)
                {
                    if (!(childNodes2[i] is XmlElement))
                    {
                        continue;
                    }
                    XmlElement xmlElement3 = (XmlElement)childNodes2[i];
                    if (xmlElement3.LocalName == "drawing")
                    {
                        // Needs exactly one child node. The cast throws if that node is not an
                        // element, for example plain text.
                        if (xmlElement3.ChildNodes.Count == 1)
                        {
                            PointPath moveTo = new PointPath(FontScript.MoveTo);
                            point = ReadPoint((XmlElement)xmlElement3.ChildNodes[0]);
                            moveTo.qja().Add(point);
                            shapeInfo.akcv(moveTo);
                        }
                    }
                    else if (xmlElement3.LocalName == "sp")
                    {
                        // A curve holds four points: the current point, two control points and the
                        // end point, and the end becomes the new current point. Example: with
                        // point (10,10) and children (20,0), (30,0) and (40,10), the path is those
                        // four points and point becomes (40,10).
                        if (xmlElement3.ChildNodes.Count == 3)
                        {
                            PointPath curveTo = new PointPath(FontScript.CurveTo);
                            curveTo.qja().Add(point);
                            curveTo.qja().Add(ReadPoint((XmlElement)xmlElement3.ChildNodes[0]));
                            curveTo.qja().Add(ReadPoint((XmlElement)xmlElement3.ChildNodes[1]));
                            point = ReadPoint((XmlElement)xmlElement3.ChildNodes[2]);
                            curveTo.qja().Add(point);
                            shapeInfo.akcv(curveTo);
                        }
                    }
                    else if (xmlElement3.LocalName == "from")
                    {
                        // A missing attribute leaves its value at 0.
                        int col = 0;
                        int colOff = 0;
                        int row = 0;
                        int rowOff = 0;
                        innerText = CodeTranslator.GetAttributeValue(xmlElement3, "col");
                        if (innerText != null)
                        {
                            col = CodeTranslator.anin(innerText);
                        }
                        innerText = CodeTranslator.GetAttributeValue(xmlElement3, "colOff");
                        if (innerText != null)
                        {
                            colOff = CodeTranslator.anin(innerText);
                        }
                        innerText = CodeTranslator.GetAttributeValue(xmlElement3, "row");
                        if (innerText != null)
                        {
                            row = CodeTranslator.anin(innerText);
                        }
                        innerText = CodeTranslator.GetAttributeValue(xmlElement3, "rowOff");
                        if (innerText != null)
                        {
                            rowOff = CodeTranslator.anin(innerText);
                        }
                        // The three Points carry context.ahmj/ahmk, then col with colOff, then row
                        // with rowOff, not pen coordinates. The current point does not change
                        // here.
                        PointPath arcTo = new PointPath(FontScript.ArcTo);
                        arcTo.qja().Add(new Point(context.ahmj, context.ahmk));
                        arcTo.qja().Add(new Point(col, colOff));
                        arcTo.qja().Add(new Point(row, rowOff));
                        shapeInfo.akcv(arcTo);
                    }
                    else if (xmlElement3.LocalName == "off")
                    {
                        // Draws a line from the current point to the child's point, which then
                        // becomes the current point.
                        if (xmlElement3.ChildNodes.Count == 1)
                        {
                            PointPath lineTo = new PointPath(FontScript.LineTo);
                            lineTo.qja().Add(point);
                            point = ReadPoint((XmlElement)xmlElement3.ChildNodes[0]);
                            lineTo.qja().Add(point);
                            shapeInfo.akcv(lineTo);
                        }
                    }
                    else if (xmlElement3.LocalName == "to")
                    {
                        // Close adds no points and leaves the current point as it is.
                        PointPath close = new PointPath(FontScript.Close);
                        shapeInfo.akcv(close);
                    }
                }
                // The End marker is added after all children, so even a shape with no segments
                // gets one before it is stored.
                PointPath end = new PointPath(FontScript.End);
                shapeInfo.akcv(end);
                listField.tip().Add(shapeInfo);
            }
        }
    }

    /// <summary>
    /// Both "x" and "y" are required. int.Parse uses the current culture and throws on a missing
    /// (null) or non-numeric value.
    /// </summary>
    private Point ReadPoint(XmlElement element)
    {
        string innerText = CodeTranslator.GetAttributeValue(element, "x");
        string innerText2 = CodeTranslator.GetAttributeValue(element, "y");
        return new Point(int.Parse(innerText), int.Parse(innerText2));
    }

    private void ReadProtectionInfo(XmlElement element, ShapeContext2 context)
    {
        string algorithmName = CodeTranslator.GetAttributeValue(element, "algorithmName");
        if (algorithmName != null)
        {
            // The converted value is cut to short before being widened to int, so large values
            // wrap. For example, 40000 becomes -25536.
            ElementProperty property = CodeTranslator.anik(algorithmName);
            context.ahmy.GetAlignment();
            context.ahmy.Commands().awyf().aomx((int)(short)CodeTranslator.angw(property));
        }
        // Each "workbookProtection" child adds one NamedValue2, and duplicates are kept.
        // XmlElement.GetAttribute returns an empty string rather than null when the attribute is
        // missing.
        XmlElement xmlElement = CodeTranslator.FindChildElement(element, "cryptSpinCount");
        if (xmlElement != null)
        {
            XmlNodeList childNodes = xmlElement.ChildNodes;
            for (int index = 0; index < childNodes.Count; index++)
            {
                if (childNodes[index] is XmlElement)
                {
                    XmlElement xmlElement2 = (XmlElement)childNodes[index];
                    if (xmlElement2.LocalName == "workbookProtection")
                    {
                        NamedValue2 namedValue = new NamedValue2();
                        namedValue.Name = xmlElement2.GetAttribute("hashValue");
                        namedValue.Value = xmlElement2.GetAttribute("saltValue");
                        context.ahmy.ftu().tiz().Add(namedValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The reader covers only this element's outer XML and skips whitespace. The single Read
    /// positions it on the element before it is returned, and the caller owns the reader.
    /// </summary>
    private XmlTextReader CreateElementReader(XmlElement element)
    {
        XmlTextReader result = XmlHelper.CreateReaderFromParts(element.OuterXml, XmlNodeType.Element, null);
        result.WhitespaceHandling = WhitespaceHandling.None;
        result.Read();
        return result;
    }

    private void LoadShape(ShapeContext2 context)
    {
        // The part is looked up by context.ahmn. If there is no entry, partInfo is null and the
        // next access to absv throws.
        PartInfo partInfo = (PartInfo)avim[context.ahmn];
        // A linked shape is built straight from the part reference and returns without loading
        // image data or recording the file name.
        if (context.ahmo)
        {
            DrawingShape linkedShape = aviv.vyy(0, 0, 0, 0, partInfo.absv);
            context.ahmy = linkedShape;
            context.ahna();
            linkedShape.Anchor = new LinkInfo(true);
            return;
        }
        // Stays 0 when the part has no reference or its archive entry is missing, and the shape is
        // still created with that value.
        int imageIndex = 0;
        if (partInfo.absv != "")
        {
            string key = CodeTranslator.NormalizeReference(partInfo.absv);
            // Cache keyed by the normalized reference, so each image part is loaded once per
            // owner. A cached index is passed to aong after subtracting one.
            object cached = avir.Owner.ayqj[key];
            if (cached != null)
            {
                imageIndex = (int)cached;
                aviu.afos().tfo().aqmn().aong(imageIndex - 1).aqnj();
            }
            else
            {
                ArchiveEntry entry = avit.gok(key);
                if (entry != null)
                {
                    Stream stream = avit.goa(entry);
                    // The buffer size comes from the entry's gtd(). An empty entry records its
                    // file name and returns without creating a shape.
                    byte[] data = new byte[(int)entry.gtd()];
                    if (data.Length <= 0)
                    {
                        aviu.afnv.hvx.Add(Path.GetFileName(partInfo.absv));
                        return;
                    }
                    stream.Read(data, 0, (int)entry.gtd());
                    imageIndex = aviu.afos().tfo().aqml(new MemoryStream(data));
                    // The new index is cached so later shapes that use the same reference reuse
                    // it.
                    avir.Owner.ayqj.Add(key, imageIndex);
                }
            }
        }
        // Stretch is used unless context.ahlu supplies a shading mode.
        CellKind7 fillMode = CellKind7.Stretch;
        if (context.ahlu != null)
        {
            fillMode = CodeTranslator.ParseShadingMode(context.ahlu);
        }
        DrawingShape shape = null;
        if (context.ahmq == "")
        {
            shape = aviv.vyy(NodeKind.Picture, 0, 0, 0, 0, (byte[])null, false);
            context.ahmy = shape;
            context.ahna();
        }
        else if (avin)
        {
            // The fractional values are multiplied by 4000 and truncated. For example, 0.5 becomes
            // 2000 and 0.00001 becomes 0.
            shape = aviv.vyy(NodeKind.Picture, fillMode, (int)(context.ahmd * 4000d), (int)(context.ahme * 4000d), (int)(context.ahmf * 4000d), (int)(context.ahmg * 4000d));
            context.ahmy = shape;
        }
        else
        {
            shape = aviv.vyy(NodeKind.Picture, fillMode, context.ahlx, context.ahly, context.ahlv, context.ahlw, context.ahmb, context.ahmc, context.ahlz, context.ahma, (byte[])null);
            context.ahmy = shape;
            if (context.ahmq == "")
            {
                shape.ApplyWidthPixels(context.ahmh);
                shape.ApplyHeightPixels(context.ahmi);
            }
            else if (context.ahmq == "")
            {
                shape.SetRawBounds(context.ahmj, context.ahmk, context.ahmh, context.ahmi);
            }
        }
        ((PictureShape)(object)shape).SetItemCount(imageIndex);
        shape.Anchor = new LinkInfo(true);
        // The file name is recorded in the same hvx list used for the empty-data case.
        aviu.afnv.hvx.Add(Path.GetFileName(partInfo.absv));
    }

    private void CreateLinkedShape(ShapeContext2 context, string fileName, int index)
    {
        NodeKind kind = NodeKind.OleObject;
        // Captured before any shape is created, so parts are marked only for shapes made by this
        // call.
        bool isNew = context.ahmy == null;
        if (context.ahmy == null)
        {
            // An existing context.ahmy is reused as it is. Otherwise the branch is chosen by ahmp
            // first, then avin, and only the avin branch skips ahna().
            if (context.ahmp)
            {
                context.ahmy = aviv.vyy(kind);
                context.ahna();
            }
            else if (avin)
            {
                context.ahmy = aviv.vyy(kind, CellKind7.Tile, 0, 0, 0, 0);
            }
            else
            {
                context.ahmy = aviv.vyy(kind, 0, 0, 0, 0, 0, 0);
                context.ahna();
            }
        }
        // A fresh LinkInfo replaces any anchor already on a reused shape, so values set on it
        // before are lost.
        context.ahmy.Anchor = new LinkInfo(true);
        context.ahmy.Anchor.anlh = index;
        context.ahmy.Anchor.anlj = fileName;
        if (context.ahmr != null)
        {
            // Any conversion failure is swallowed, and anlk keeps whatever the new LinkInfo gave
            // it.
            try
            {
                context.ahmy.Anchor.anlk = CodeTranslator.anin(context.ahmr);
            }
            catch
            {
            }
        }
        if (isNew)
        {
            MarkReferencedParts(context.ahmy.Anchor.anlj);
        }
    }

    /// <summary>
    /// Matching is by substring, so several keys can match one reference. For example, keys
    /// "image1" and "image12" both occur in "image12.png". A null reference throws once avim has
    /// entries.
    /// </summary>
    private void MarkReferencedParts(string reference)
    {
        if (avim == null)
        {
            return;
        }
        IDictionaryEnumerator enumerator = avim.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string key = (string)enumerator.Key;
            // The Contains check keeps each part in avip at most once.
            if (reference.IndexOf(key) != -1 && !avip.Contains(enumerator.Value))
            {
                avip.Add(enumerator.Value);
            }
        }
    }

    private void MarkPart(string key)
    {
        if (avim == null)
        {
            return;
        }
        // A key whose lookup yields null is ignored, as is a part already in avip.
        object part = avim[key];
        if (part != null && !avip.Contains(part))
        {
            avip.Add(part);
        }
    }

    private void MarkChartPart(XmlElement element, string fileName)
    {
        if (avim == null)
        {
            return;
        }
        // The four attribute references are marked one at a time. Each goes through MarkPart, so
        // unknown or repeated ones add nothing.
        MarkPart(CodeTranslator.GetAttributeValue(element, ""));
        MarkPart(CodeTranslator.GetAttributeValue(element, ""));
        MarkPart(CodeTranslator.GetAttributeValue(element, ""));
        MarkPart(CodeTranslator.GetAttributeValue(element, ""));
        // Every value in avim must be a PartInfo for this cast. The scan stops at the first
        // "chart" part whose reference ends with fileName, so when several match, enumeration
        // order decides which one is marked.
        IDictionaryEnumerator enumerator = avim.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PartInfo partInfo = (PartInfo)enumerator.Value;
            if (partInfo.absu == "chart" && partInfo.absv.EndsWith(fileName))
            {
                if (!avip.Contains(enumerator.Value))
                {
                    avip.Add(enumerator.Value);
                }
                return;
            }
        }
    }
}
