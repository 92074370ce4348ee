/*
 * Reads one XML part from the package's archive, walks the direct children of its root element,
 * and turns recognised elements into drawing shapes or form controls registered under
 * fileIndex.RootNode. The constructor loads and parses the part at once. ProcessElements then
 * sends each matching child through CreateShape, ApplyShapeAttributes and ApplyChildElements. The
 * other elements, and any element no shape could be built for, are scanned for relationship keys
 * so their values can be gathered for GetCollectedValues. Geometry and stroke widths are converted
 * with ConvertUnitToPoints, using the resolution read from the owner's parent. Colours are
 * resolved by ParseColor against the workbook palette, hex text or a static table of named
 * colours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class SheetXmlLoader
{
    #region Fields

    /// <summary>
    /// Set from index.Owner in the constructor. Its Parent supplies the resolution, the workbook
    /// passed to ParseColor, and the two file-name lists that CreateOleObject fills.
    /// </summary>
    private RecordTable6 owner;

    /// <summary>
    /// Supplies the RootNode collections that shapes are created in and registered with. It also
    /// supplies Keys, the pool of CellAttributes entries that CreateOleObject matches against and
    /// removes from.
    /// </summary>
    private FileIndex fileIndex;

    /// <summary>
    /// Reset from RootNode.lqp() at the start of each ProcessElements call; the shape factories
    /// call lqp() again themselves rather than reading this field.
    /// </summary>
    private ItemList2 currentItems;

    /// <summary>
    /// Archive access used for every part read here: gok finds an entry by path, goa opens a stream
    /// on it, and gtd gives its length.
    /// </summary>
    private RecordCollection4 records;

    /// <summary>
    /// Parsed tree of the part, or null when both parse attempts in LoadXmlDocument failed; in that
    /// case ProcessElements does nothing.
    /// </summary>
    private System.Xml.XmlDocument document;

    /// <summary>
    /// Relationship table keyed by id strings. CollectReferencedParts scans its keys, and
    /// XmlEntryReader.FindEntryByKey resolves ids through it to PartInfo entries. It may be null,
    /// which makes CollectReferencedParts a no-op.
    /// </summary>
    private System.Collections.Hashtable relationships;

    /// <summary>
    /// Passed as the dpi argument of ConvertUnitToPoints for style geometry and stroke weights;
    /// text insets use the shape's own Options.tfg() instead.
    /// </summary>
    private int resolution;

    /// <summary>
    /// Distinct relationship values whose keys appeared in the XML of elements that were not turned
    /// into shapes; handed out by GetCollectedValues.
    /// </summary>
    private System.Collections.ArrayList collectedValues = new System.Collections.ArrayList();

    /// <summary>
    /// Static, so one table is shared by all instances; it is built on the first ParseColor call
    /// that reaches the name lookup.
    /// </summary>
    private static Dictionary<string, Color> namedColors;

    #endregion

    #region Constructors

    /// <summary>
    /// Sets owner before the resolution is read, because the resolution comes through owner.Parent.
    /// It parses the part here, so ProcessElements only walks a tree that has already been loaded.
    /// </summary>
    internal SheetXmlLoader(FileIndex index, System.Collections.Hashtable relationTable,
                      RecordCollection4 recordCollection, string partName)
    {
        fileIndex = index;
        owner = index.Owner;
        relationships = relationTable;
        records = recordCollection;
        resolution = owner.Parent.afos().tfg();
        document = LoadXmlDocument(recordCollection, partName);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads the whole archive entry for partName, decodes it as UTF-8 and parses it. If parsing
    /// throws, it edits the text and tries once more. Exceptions from either parse are swallowed,
    /// so a part that still fails yields null rather than an error.
    /// </summary>
    internal static XmlDocument LoadXmlDocument(RecordCollection4 recordCollection, string partName)
    {
        XmlDocument result = null;
        ArchiveEntry entry = recordCollection.gok(partName);
        // The entry length is cast to int and sizes the buffer, and the entry is read with a
        // single Read call.
        int length = (int)entry.gtd();
        System.IO.Stream stream = recordCollection.goa(entry);
        byte[] buffer = new byte[length];
        stream.Read(buffer, 0, length);
        int index = 0, count = length;
        // A leading 0xEF byte is taken as the start of a three-byte UTF-8 byte order mark, and
        // those three bytes are skipped. A part of 3 bytes or fewer is decoded whole. Example:
        // length 10 starting with 0xEF decodes bytes 3 through 9, which is 7 bytes.
        if (length > 3 && buffer[0] == 0xEF)
        {
            index = 3;
            count = length - 3;
        }
        string s = new System.Text.UTF8Encoding().GetString(buffer, index, count);
        try
        {
            result = XmlHelper2.bayz(s);
        }
        catch
        {
        }
        // Repair path, taken only when the first parse produced nothing. The whole text is first
        // rewritten with two replacements, then scanned marker by marker to cut out spans before
        // the second parse.
        if (result == null)
        {
            s = s.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            s = s.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            int start = s.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьм", 17));
            while (start != -1)
            {
                // The closing marker is searched from 8 characters past the opening one. If none
                // is found, the scan stops completely, so later occurrences are not repaired.
                int end = s.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьн", 17), start + 8);
                if (end == -1)
                {
                    break;
                }
                // An inner marker must occur after start + 8 and before end; otherwise this
                // occurrence is left as is.
                int open = s.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), start + 8);
                if (open != -1 && open < end)
                {
                    // The span to cut begins at a marker found at least 12 characters after the
                    // inner marker, and it too must lie before end.
                    int from = s.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьп", 17), open + 12);
                    if (from != -1 && from < end)
                    {
                        int to = s.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьо", 17), from + 1);
                        if (to != -1 && to < end)
                        {
                            // Keeps the text up to and including the two characters at from and
                            // resumes at to, dropping everything between them. Example: from = 20
                            // and to = 35 removes characters 22 through 34, which is 13
                            // characters.
                            s = s.Substring(0, from + 2) + s.Substring(to);
                        }
                    }
                }
                // The next search starts 8 characters past the current start in the edited string.
                // Edits only touch text after start, so this offset is still valid.
                start = s.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьм", 17), start + 8);
            }
            try
            {
                result = XmlHelper2.bayz(s);
            }
            catch
            {
            }
        }
        // The stream is closed before returning; the result is null when both parse attempts
        // failed.
        stream.Close();
        return result;
    }

    /// <summary>
    /// Entry point called after construction. Each direct child element of the root element is
    /// handled once. Non-element nodes such as whitespace or comments are skipped, and nested
    /// elements are reached only through their parent's processing.
    /// </summary>
    internal void ProcessElements()
    {
        currentItems = fileIndex.RootNode.lqp();

        if (document != null)
        {
            foreach (object obj in document.DocumentElement)
            {
                if (obj is System.Xml.XmlElement)
                {
                    System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)obj;
                    // Children whose local name matches go through the shape path. Every other
                    // element only contributes relationship references.
                    if (xmlElement.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьс", 7))
                    {
                        ProcessShape(xmlElement);
                    }
                    else
                    {
                        CollectReferencedParts(xmlElement);
                    }
                }
            }
        }
    }

    private void ProcessShape(System.Xml.XmlElement element)
    {
        DrawingShape shape;
        // When no shape could be built or found, the element is treated like a non-shape element
        // and only scanned for relationship keys.
        if ((shape = CreateShape(element)) == null)
        {
            CollectReferencedParts(element);
            return;
        }
        // Attributes must be applied before child elements. CreateShape's fresh Anchor is filled
        // here, and the fill and line state set here is what ApplyFill and ApplyStroke check
        // before doing anything.
        ApplyShapeAttributes(element, shape);
        ApplyChildElements(element, shape);
    }

    /// <summary>
    /// Records, once each, the relationship values whose keys occur anywhere in the element's
    /// serialised XML.
    /// </summary>
    private void CollectReferencedParts(System.Xml.XmlElement element)
    {
        string outerXml;
        IDictionaryEnumerator entries;

        if (relationships == null)
        {
            return;
        }
        // OuterXml covers the element, its attributes and all descendants, so a key that appears
        // only in a nested attribute still counts.
        outerXml = element.OuterXml;

        entries = relationships.GetEnumerator();
        while (entries.MoveNext())
        {
            string key = (string)entries.Key;
            // This is a plain substring test, so a key that occurs inside a longer id in the XML
            // also counts as found.
            if (outerXml.IndexOf(key) != -1)
            {
                // ArrayList.Contains compares with Equals, so a value is stored once even when
                // several keys map to it or many elements mention it.
                if (!collectedValues.Contains(entries.Value))
                {
                    collectedValues.Add(entries.Value);
                }
            }
        }
    }

    /// <summary>
    /// Applies the shape element's own attributes in one pass. It then resolves defaults that
    /// depend on which attributes were missing, and finally sets fill colour, stroke colour and
    /// stroke width.
    /// </summary>
    private void ApplyShapeAttributes(System.Xml.XmlElement element, DrawingShape shape)
    {
        // These locals keep the raw attribute texts so that, after the loop, an absent attribute
        // (null) can be told apart from one with an unrecognised value.
        string fillColor = null, strokeColor = null, strokeWeight = null, filled = null, stroked = null;

        IEnumerator attributes = element.Attributes.GetEnumerator();
        try
        {
            while (attributes.MoveNext())
            {
                System.Xml.XmlAttribute attribute = (System.Xml.XmlAttribute)attributes.Current;
                string name = attribute.LocalName;
                // Every attribute value goes through CodeTranslator.anhb before it is compared or
                // stored.
                string value = CodeTranslator.anhb(attribute.Value);
                if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьк", 7)))
                {
                    shape.fth(value);
                    // Comment and picture shapes are not added to the aypm list, although their
                    // Anchor.anle is still set.
                    if (shape.GetAlignment() != NodeKind.Comment && shape.GetAlignment() != NodeKind.Picture)
                    {
                        fileIndex.RootNode.lnd.aypm.Add(value);
                    }
                    shape.Anchor.anle = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    shape.Anchor.anlf = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    shape.ftj(value);
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    ApplyStyle(value, shape);
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    shape.AddHyperlink(value);
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    // Only two exact values switch the fill off or on; any other value leaves the
                    // current setting. Any value still marks filled as present, which turns off
                    // the check box and option button default further down.
                    if (value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                    {
                        shape.ftn().obu(false);
                    }
                    else if (value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                    {
                        shape.ftn().obu(true);
                    }
                    filled = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьх", 7)))
                {
                    fillColor = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьд", 7)))
                {
                    // The line visibility follows the same pattern: two exact values set it, and
                    // any value marks stroked as present.
                    if (value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                    {
                        shape.ftm().Visible = false;
                    }
                    else if (value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                    {
                        shape.ftm().Visible = true;
                    }
                    stroked = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьв", 7)))
                {
                    strokeColor = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    strokeWeight = value;
                }
                else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                {
                    // Dirty is only ever set to true, and only for this one exact value.
                    if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                    {
                        shape.Dirty = true;
                    }
                }
            }
        }
        finally
        {
            // The enumerator is disposed only when it implements IDisposable, the same cleanup a
            // foreach loop performs.
            IDisposable disposable;
            if ((disposable = attributes as IDisposable) != null)
            {
                disposable.Dispose();
            }
        }

        // At most one name per shape goes into aypn: Anchor.anlf when set, otherwise Anchor.anle,
        // and nothing if neither attribute was present.
        if (shape.Anchor.anlf != null)
        {
            fileIndex.RootNode.lnd.aypn.Add(shape.Anchor.anlf);
        }
        else if (shape.Anchor.anle != null)
        {
            fileIndex.RootNode.lnd.aypn.Add(shape.Anchor.anle);
        }

        // Check boxes and option buttons with no fill or stroke attribute get fill on and a
        // visible line. An explicit attribute, even with an unrecognised value, disables the
        // matching default.
        if (shape.GetAlignment() == NodeKind.CheckBox || shape.GetAlignment() == NodeKind.OptionButton)
        {
            if (filled == null)
            {
                shape.ftn().obu(true);
            }
            if (stroked == null)
            {
                shape.ftm().Visible = true;
            }
        }
        // OLE objects without a stroke attribute get a hidden line, which also makes the stroke
        // colour and width below get skipped.
        if (shape.GetAlignment() == NodeKind.OleObject && stroked == null)
        {
            shape.ftm().Visible = false;
        }

        // The fill colour is used only if the fill is on after the defaults, a colour text exists
        // and it lacks the marker substring. A colour ParseColor cannot resolve comes back as
        // Color.Empty and changes nothing; a resolved one sets the fill format to Solid first.
        if (shape.ftn().ocb() && fillColor != null && fillColor.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) == -1)
        {
            System.Drawing.Color color = ParseColor(fillColor, owner.Parent.afos());
            if (!color.IsEmpty)
            {
                shape.ftr().bbfb(BitFormat.Solid);
                shape.ftr().bbfh().auia(color);
            }
        }

        // When the line is hidden, stroke colour and weight are ignored even if they were given.
        if (!shape.ftm().Visible)
        {
            return;
        }
        if (strokeColor != null && strokeColor.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) == -1)
        {
            System.Drawing.Color color = ParseColor(strokeColor, owner.Parent.afos());
            if (!color.IsEmpty)
            {
                shape.ftm().BorderColor = color;
            }
        }
        // The stroke weight is converted with the loader's resolution and stored unrounded as
        // LineWidth.
        if (strokeWeight != null)
        {
            shape.ftm().LineWidth = ConvertUnitToPoints(strokeWeight, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), resolution);
        }
    }

    /// <summary>
    /// Builds the shape for one element from the object type attribute on its client-data child. It
    /// returns null when there is no such child or the type is not recognised. One type reuses an
    /// existing comment's shape rather than creating a new one.
    /// </summary>
    private DrawingShape CreateShape(System.Xml.XmlElement element)
    {
        DrawingShape shape = null;
        ItemList2 items = fileIndex.RootNode.lqp();
        System.Xml.XmlElement clientData = CodeTranslator.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьн", 0));
        if (clientData != null)
        {
            string objectType = CodeTranslator.GetAttributeValue(clientData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьн", 0));

            if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0).Equals(objectType))
            {
                System.Xml.XmlElement rowElement = CodeTranslator.FindChildElement(clientData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьі", 0));
                System.Xml.XmlElement columnElement = CodeTranslator.FindChildElement(clientData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьн", 0));
                if (rowElement != null && columnElement != null)
                {
                    string rowText = CodeTranslator.anhb(XmlHelper2.bayy(rowElement));
                    string columnText = CodeTranslator.anhb(XmlHelper2.bayy(columnElement));
                    // Both the row and the column text must be present; they are then parsed with
                    // CodeTranslator.anin.
                    if (rowText != null && columnText != null)
                    {
                        int row = CodeTranslator.anin(rowText);
                        int column = CodeTranslator.anin(columnText);
                        MergedRangeCollection comments = fileIndex.RootNode.loh();
                        int count = comments.Count;
                        // Linear scan of the comments collection for the first entry whose tju and
                        // tjw equal the parsed row and column. Example: row 4, column 2 picks the
                        // comment with tju 4 and tjw 2. With no match the result stays null and
                        // ProcessShape falls back to CollectReferencedParts.
                        for (int idx = 0; idx < count; ++idx)
                        {
                            CellValue4 comment = comments.oeq(idx);
                            if ((comment.tju() == row) && (comment.tjw() == column))
                            {
                                shape = comment.tjt();
                                break;
                            }
                        }
                    }
                }
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0).Equals(objectType))
            {
                // CreateOleObject runs first; CreatePicture is tried only when no OLE entry
                // matched or the OLE path gave up.
                shape = CreateOleObject(element);
                if (shape == null)
                {
                    shape = CreatePicture(element);
                }
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьс", 0).Equals(objectType))
            {
                // The remaining types are created by separate factory methods on the item list,
                // all with zero geometry. Real position and size arrive later from ApplyStyle and
                // ApplyPlacement.
                shape = items.vzc(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьа", 0).Equals(objectType))
            {
                shape = items.vzh(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьі", 0).Equals(objectType))
            {
                shape = items.vzg(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьр", 0).Equals(objectType))
            {
                shape = items.vza(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьм", 0).Equals(objectType))
            {
                shape = items.vyx(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьл", 0).Equals(objectType))
            {
                shape = items.vze(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьо", 0).Equals(objectType))
            {
                shape = items.vzb(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0).Equals(objectType))
            {
                shape = items.vzf(0, 0, 0, 0, 0, 0);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьф", 0).Equals(objectType))
            {
                shape = items.vzd(0, 0, 0, 0, 0, 0);
            }
        }
        // Every returned shape, including a reused comment shape, gets a fresh LinkInfo that
        // replaces any earlier anchor; ApplyShapeAttributes then fills it.
        if (shape != null)
        {
            shape.Anchor = new LinkInfo();
        }
        return shape;
    }

    /// <summary>
    /// Builds a free-floating picture from the image the element refers to. It returns null when
    /// the element has neither id attribute, has no image reference, or the image cannot be read.
    /// </summary>
    private DrawingShape CreatePicture(System.Xml.XmlElement element)
    {
        string firstName = null, secondName = null;
        int firstId = -1, secondId = -1;

        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.LocalName;
            string value = attribute.Value;
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                firstName = CodeTranslator.anhb(value);
                // Each id starts at -1 and changes only if its attribute is present, so the check
                // below returns null only when neither id moved off -1.
                firstId = CodeTranslator.ParseTrailingNumber(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                secondName = CodeTranslator.anhb(value);
                secondId = CodeTranslator.ParseTrailingNumber(value);
            }
        }

        if (firstId == -1 && secondId == -1)
        {
            return null;
        }

        string relationId = null;
        // Without the image child, relationId stays null and ReadImageData returns null, so no
        // picture is built.
        System.Xml.XmlElement imageData = CodeTranslator.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        if (imageData != null)
        {
            relationId = CodeTranslator.GetAttributeValue(imageData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьі", 18));
        }
        byte[] data = ReadImageData(relationId);
        if (data == null)
        {
            return null;
        }
        // The picture is created with Picture kind, FreeFloating placement, zero geometry and the
        // image bytes.
        DrawingShape picture = fileIndex.RootNode.lqp().vyy(NodeKind.Picture, CellKind7.FreeFloating, 0, 0, 0, 0, 0, 0, 0, 0, data);
        // When one name attribute is missing, it adds nothing to the joined text, because
        // concatenating a null string adds no characters.
        fileIndex.RootNode.lnd.aypo.Add(firstName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + secondName);
        return picture;
    }

    /// <summary>
    /// Resolves a relationship id to an archive entry and returns its whole content. It returns
    /// null for a null id, an unknown id or a missing entry.
    /// </summary>
    private byte[] ReadImageData(string relationId)
    {
        if (relationId == null)
        {
            return null;
        }

        PartInfo part = XmlEntryReader.FindEntryByKey(relationships, relationId);
        if (part == null)
        {
            return null;
        }

        // Drops the first two characters of the stored target and puts a fixed prefix in front. A
        // target shorter than two characters throws ArgumentOutOfRangeException.
        string path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьт", 18) + part.absv.Substring(2);
        ArchiveEntry entry = records.gok(path);
        if (entry != null)
        {
            System.IO.Stream stream = records.goa(entry);
            // The buffer is sized from the entry length and filled with one Read call.
            byte[] image = new byte[(int)entry.gtd()];
            stream.Read(image, 0, (int)entry.gtd());
            return image;
        }
        return null;
    }

    /// <summary>
    /// Matches the element to an OLE entry in fileIndex.Keys by id, builds the object with its
    /// preview image, attaches any embedded part and applies the entry's settings. The entry is
    /// then removed so no later element can claim it. A null result lets CreateShape fall back to
    /// CreatePicture.
    /// </summary>
    private CacheItem CreateOleObject(System.Xml.XmlElement element)
    {
        int primaryId = -1, secondaryId = -1;

        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.LocalName;
            string value = attribute.Value;

            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьч", 15)))
            {
                primaryId = CodeTranslator.ParseTrailingNumber(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ьщ", 15)))
            {
                secondaryId = CodeTranslator.ParseTrailingNumber(value);
            }
        }

        if (primaryId == -1 && secondaryId == -1)
        {
            return null;
        }

        string relationId = null;
        System.Xml.XmlElement imageData = CodeTranslator.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        if (imageData != null)
        {
            relationId = CodeTranslator.GetAttributeValue(imageData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }

        CellAttributes oleInfo = null;
        System.Collections.ArrayList keys = fileIndex.Keys;
        int count = keys.Count;
        for (int idx = 0; idx < count; ++idx)
        {
            CellAttributes candidate = (CellAttributes)keys[idx];
            // Each id is converted with CodeTranslator.anil before comparison. The first entry in
            // Keys that matches either id wins, so list order decides between several matches.
            if (candidate.ykt == CodeTranslator.anil(primaryId) || candidate.ykt == CodeTranslator.anil(secondaryId))
            {
                oleInfo = candidate;
                break;
            }
        }

        // No matching entry means the element is handed back to CreateShape for the picture
        // fallback.
        if (oleInfo == null)
        {
            return null;
        }

        byte[] imageBytes = null;
        string imagePath = null;
        // The image reference is optional: with no relation id or no PartInfo, the object is built
        // with null image bytes. A known part whose archive entry is missing makes the whole
        // method return null.
        if (relationId != null)
        {
            PartInfo part = XmlEntryReader.FindEntryByKey(relationships, relationId);
            if (part != null)
            {
                // The target is rewritten with a regular-expression replacement before lookup,
                // unlike the fixed two-character trim used for pictures.
                imagePath = System.Text.RegularExpressions.Regex.Replace(part.absv, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                ArchiveEntry imageEntry = records.gok(imagePath);
                if (imageEntry == null)
                {
                    return null;
                }
                System.IO.Stream imageStream = records.goa(imageEntry);
                imageBytes = new byte[(int)imageEntry.gtd()];
                imageStream.Read(imageBytes, 0, (int)imageEntry.gtd());
            }
        }

        // Building takes two steps: aokl with the bytes registers the object and returns its
        // index, and aokl with that index fetches the CacheItem.
        int imageIndex = fileIndex.RootNode.lpo().aokl(1, 1, 1, 1, imageBytes);
        CacheItem oleObject = fileIndex.RootNode.lpo().aokl(imageIndex);

        if (oleInfo.yku != null)
        {
            string embeddedPath = oleInfo.yku;
            // This uses the same two-character trim as ReadImageData but a different prefix; a yku
            // shorter than two characters throws.
            embeddedPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("тц", 15) + embeddedPath.Substring(2);
            ArchiveEntry embeddedEntry = records.gok(embeddedPath);
            // The early return skips the remaining settings, the hvw and hvx name lists and the
            // removal from Keys, so this entry can still match a later element.
            if (embeddedEntry == null)
            {
                return oleObject;
            }
            System.IO.Stream embeddedStream = records.goa(embeddedEntry);
            byte[] embeddedData = new byte[(int)embeddedEntry.gtd()];
            embeddedStream.Read(embeddedData, 0, (int)embeddedEntry.gtd());
            oleObject.akbg(embeddedData);
            // A file name is given only to objects that are not linked; the embedded file's name
            // is recorded in hvw either way.
            if (!oleObject.IsLinked)
            {
                oleObject.akat(System.IO.Path.GetFileName(embeddedPath), true, true);
            }
            owner.Parent.afnv.hvw.Add(System.IO.Path.GetFileName(embeddedPath));
        }

        // When ykw is present it is applied with akbg, and ykx chooses akbj true or false, with
        // any other value leaving it alone. Otherwise yla, ykz and, if set, ylb are applied
        // instead.
        if (oleInfo.ykw != null)
        {
            oleObject.akbg(oleInfo.ykw);
            if (oleInfo.ykx == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
            {
                oleObject.akbj(true);
            }
            else if (oleInfo.ykx == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
            {
                oleObject.akbj(false);
            }
        }
        else
        {
            oleObject.akbj(oleInfo.yla);
            oleObject.akat(oleInfo.ykz);
            if (oleInfo.ylb != null)
            {
                oleObject.akar(oleInfo.ylb);
            }
        }

        // yks is applied after both branches, so when present it overrides whatever akbj received
        // above.
        if (oleInfo.yks != null)
        {
            oleObject.akbj(oleInfo.yks);
        }
        if (oleInfo.yky == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ья", 15))
        {
            oleObject.akay(true);
        }

        // Removing the entry ensures each CellAttributes entry feeds at most one OLE object in
        // this part.
        keys.Remove(oleInfo);

        if (imagePath != null)
        {
            // Only the preview image's file name is recorded, and only when a preview path was
            // resolved.
            owner.Parent.afnv.hvx.Add(System.IO.Path.GetFileName(imagePath));
        }
        return oleObject;
    }

    /// <summary>
    /// Reads position, size and a few flags from a semicolon-separated style string. It sets either
    /// raw bounds or separate pixel width and height.
    /// </summary>
    private void ApplyStyle(string style, DrawingShape shape)
    {
        // left and top start at -1 to mark them as absent; width and height start at 0, which the
        // code below treats as not given.
        short left = -1, top = -1, width = 0, height = 0;
        string[] declarations = style.Split(';');
        for (int index = 0; index < declarations.Length; index++)
        {
            // A declaration is used only when it splits into exactly two pieces, so one with a
            // second colon in its value is skipped. Only the name is trimmed here; the value text
            // goes to the converter as is.
            string[] pair = declarations[index].Split(':');
            if (pair.Length != 2)
            {
                continue;
            }
            string name = pair[0].Trim();
            if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Equals(name))
            {
                // Casting to short drops the fractional part of the converted value.
                left = (short)ConvertUnitToPoints(pair[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), resolution);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Equals(name))
            {
                top = (short)ConvertUnitToPoints(pair[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), resolution);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Equals(name))
            {
                width = (short)ConvertUnitToPoints(pair[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), resolution);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Equals(name))
            {
                height = (short)ConvertUnitToPoints(pair[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), resolution);
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Equals(name))
            {
                // A value that CodeTranslator.anin cannot parse is ignored, leaving anlg
                // unchanged.
                try
                {
                    shape.Anchor.anlg = CodeTranslator.anin(pair[1]);
                }
                catch
                {
                }
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Equals(name))
            {
                // For comments the flag goes to the comment content through tjv; for every other
                // kind it goes to the shape through ftl. Each needs its own exact value.
                if (shape.GetAlignment() == NodeKind.Comment)
                {
                    if (pair[1].Trim().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
                    {
                        ((File2)shape).GetContent().tjv(true);
                    }
                }
                else if (pair[1].Trim().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
                {
                    shape.ftl(true);
                }
            }
        }

        // When both left and top were given, raw bounds are set with whatever width and height
        // were found, 0 if absent, and the pixel setters are skipped. Example: left 10, top 20,
        // width 100 and no height gives SetRawBounds(10, 20, 100, 0). Otherwise only the positive
        // sizes are applied.
        if (left >= 0 && top >= 0)
        {
            shape.SetRawBounds(left, top, width, height);
            return;
        }
        if (width > 0)
        {
            shape.ApplyWidthPixels(width);
        }
        if (height > 0)
        {
            shape.ApplyHeightPixels(height);
        }
    }

    /// <summary>
    /// Converts a number with an optional two-letter unit suffix. Stage one brings it to a common
    /// scale using the source unit; stage two converts that to targetUnit. An unrecognised unit at
    /// either stage leaves the number unchanged at that stage.
    /// </summary>
    internal static double ConvertUnitToPoints(string value, string targetUnit, int dpi)
    {
        string unit = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        // A suffix is split off only when the text is longer than two characters and both of its
        // last two characters are non-digits. Example: "15ab" gives unit "ab" and value "15".
        // "1.5" keeps the default unit because its last character is a digit.
        if (value.Length > 2)
        {
            string suffix = value.Substring(value.Length - 2);
            char first = suffix[0];
            char second = suffix[1];
            if ((first < '0' || first > '9') && (second < '0' || second > '9'))
            {
                unit = suffix;
                value = value.Substring(0, value.Length - 2);
            }
        }

        // Parse errors from CodeTranslator.anim are not caught here and reach the caller.
        double result = CodeTranslator.anim(value);
        if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(unit))
        {
            // First-stage example: 96 with dpi 96 becomes 96 × 72 / 96 = 72.
            result = result * 72d / dpi;
        }
        else if (!MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(unit))
        {
            if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(unit))
            {
                result *= 72d;
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(unit))
            {
                result = result / 10d / 2.54 * 72d;
            }
            else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(unit))
            {
                result = result / 2.54 * 72d;
            }
        }

        if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(targetUnit))
        {
            // Second-stage example: 72 with dpi 96 becomes 72 × 96 / 72 = 96, the inverse of the
            // first branch above. The other branches invert the three scalings from stage one.
            result = result * dpi / 72d;
        }
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(targetUnit))
        {
            result /= 72d;
        }
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(targetUnit))
        {
            result = result / 72d * 2.54 * 10d;
        }
        else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5).Equals(targetUnit))
        {
            result = result / 72d * 2.54;
        }
        return result;
    }

    /// <summary>
    /// Applies the fill child's attributes: an opacity when the fill is on, and a fill image given
    /// by relationship id.
    /// </summary>
    private void ApplyFill(System.Xml.XmlElement element, DrawingShape shape)
    {
        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.LocalName;
            string value = CodeTranslator.anhb(attribute.Value);
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
            {
                if (shape.ftn().ocb())
                {
                    double opacity = ParseOpacity(value);
                    // ParseOpacity returns -1 on failure, so only values above -1 are applied. A
                    // fill format still at None is switched to Solid before the opacity is set.
                    if (opacity > -1d)
                    {
                        if (shape.ftr().bbfa() == BitFormat.None)
                        {
                            shape.ftr().bbfb(BitFormat.Solid);
                        }
                        shape.ftn().obu(opacity);
                    }
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
            {
                // The attribute value is treated as a relationship id and resolved through
                // ReadImageData; an unresolved id leaves the fill unchanged.
                byte[] imageData = ReadImageData(value);
                if (imageData != null)
                {
                    shape.ftn().obu(imageData);
                }
            }
        }
    }

    /// <summary>
    /// Parses an opacity either as plain decimal text or, when a marker suffix ends it, as an
    /// integer divided by 65536. Example: 32768 with the suffix gives 0.5, and 65536 gives 1.0. Any
    /// exception yields -1.
    /// </summary>
    private static double ParseOpacity(string value)
    {
        double result;
        try
        {
            if (value.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
            {
                // Exactly one trailing character is removed before the integer is parsed.
                value = value.Substring(0, value.Length - 1);
                int fixedValue = CodeTranslator.anin(value);
                result = fixedValue / 65536d;
            }
            else
            {
                result = CodeTranslator.anim(value);
            }
        }
        catch
        {
            result = -1d;
        }
        return result;
    }

    /// <summary>
    /// Dispatches each child element of the shape to its handler by local name, in document order;
    /// unrecognised children are ignored.
    /// </summary>
    private void ApplyChildElements(System.Xml.XmlElement element, DrawingShape shape)
    {
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                ApplyFill(child, shape);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                ApplyStroke(child, shape);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                ApplyTextLayout(child, shape);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                ApplyClientData(child, shape);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                // The client-data child is looked up on the shape element, not on the text child,
                // so alignment is found whatever the order of the children. It may be null.
                System.Xml.XmlElement clientData = CodeTranslator.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                ApplyText(child, clientData, shape);
            }
        }
    }

    /// <summary>
    /// Compares attribute.Name, the prefixed name, rather than LocalName, so the namespace prefix
    /// is part of each match.
    /// </summary>
    private void ApplyTextLayout(System.Xml.XmlElement element, DrawingShape shape)
    {
        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string name = attribute.Name;
            string value = CodeTranslator.anhb(attribute.Value);
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
            {
                shape.ftt().fqu(StyleParser.aysq(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
            {
                shape.ftt().fqv(StyleParser.aysq(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
            {
                shape.ftt().fqq(StyleParser.aysq(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
            {
                shape.ftt().fqs(StyleParser.aysq(value));
            }
        }
    }

    private void ApplyText(System.Xml.XmlElement textBoxElement, System.Xml.XmlElement clientData, DrawingShape shape)
    {
        AttributeInfo text;
        // Only check boxes, labels, buttons, option buttons and group boxes carry text here. Each
        // is cast to its own class to get fxu(), and other kinds return before anything is read.
        NodeKind kind = shape.GetAlignment();
        if (kind == NodeKind.CheckBox)
        {
            text = ((StateTracker)shape).fxu();
        }
        else if (kind == NodeKind.Label)
        {
            text = ((CommentShape)shape).fxu();
        }
        else if (kind == NodeKind.Button)
        {
            text = ((LegendRecord)shape).fxu();
        }
        else if (kind == NodeKind.OptionButton)
        {
            text = ((ColorRecord)shape).fxu();
        }
        else if (kind == NodeKind.GroupBox)
        {
            text = ((FlagNode)shape).fxu();
        }
        else
        {
            return;
        }

        if (clientData != null)
        {
            // Horizontal and vertical alignment come from client-data children when present, each
            // parsed with CodeTranslator.ParseOperator2.
            System.Xml.XmlElement horizontal = CodeTranslator.FindChildElement(clientData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            if (horizontal != null)
            {
                string value = CodeTranslator.anhb(XmlHelper2.bayy(horizontal));
                text.vya(CodeTranslator.ParseOperator2(value));
            }
            System.Xml.XmlElement vertical = CodeTranslator.FindChildElement(clientData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            if (vertical != null)
            {
                string value = CodeTranslator.anhb(XmlHelper2.bayy(vertical));
                text.vxy(CodeTranslator.ParseOperator2(value));
            }
        }

        System.Xml.XmlElement content = CodeTranslator.FindChildElement(textBoxElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (content != null)
        {
            int position = 0;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            System.Xml.XmlNodeList nodes = content.ChildNodes;
            for (int index = 0; index < nodes.Count; index++)
            {
                if (!(nodes[index] is System.Xml.XmlElement))
                {
                    continue;
                }
                System.Xml.XmlElement runElement = (System.Xml.XmlElement)nodes[index];
                if (!runElement.LocalName.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                {
                    continue;
                }
                // Each run adds its text to the builder and gets a range starting at the running
                // position. Example: runs "ab" and "cde" give ranges (0, 2) and (2, 3) and full
                // text "abcde". hvm, when present, is applied to that range's amlu().
                RunInfo run = usb(runElement);
                builder.Append(run.hvn);
                int length = run.hvn.Length;
                TextRun2 textRun = text.vya(position, length);
                if (run.hvm != null)
                {
                    run.hvm.yre(textRun.amlu());
                }
                position += length;
            }
            // The combined text is set after all run ranges have been created.
            text.vya(builder.ToString());
        }

        // Insets are used only when the attribute splits into exactly four comma-separated values.
        // Each is converted with the shape's own Options.tfg() rather than the loader's
        // resolution, and the four values are followed by awwt(false).
        string insets = CodeTranslator.GetAttributeValue(textBoxElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (insets != null)
        {
            string[] parts = insets.Split(',');
            if (parts.Length == 4)
            {
                BorderBuilder margins = shape.fts();
                margins.awwv(ConvertUnitToPoints(parts[0], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), shape.Options.tfg()));
                margins.awws(ConvertUnitToPoints(parts[1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), shape.Options.tfg()));
                margins.awwx(ConvertUnitToPoints(parts[2], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), shape.Options.tfg()));
                margins.awwt(ConvertUnitToPoints(parts[3], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), shape.Options.tfg()));
                margins.awwt(false);
            }
        }

        // When the style attribute contains the marker substring, awws(true) is set on the same
        // margin object.
        string style = CodeTranslator.GetAttributeValue(textBoxElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (style != null && style.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) != -1)
        {
            shape.fts().awws(true);
        }
    }

    /// <summary>
    /// Appends the text content of an element tree to builder, recursing into child elements. A
    /// child element with one specific name appends a fixed string instead of being walked.
    /// </summary>
    private static void AppendText(System.Text.StringBuilder builder, System.Xml.XmlElement element)
    {
        foreach (System.Xml.XmlNode node in element)
        {
            System.Xml.XmlNodeType type = node.NodeType;
            if (type == System.Xml.XmlNodeType.Element)
            {
                if (node.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                {
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                }
                else
                {
                    AppendText(builder, (System.Xml.XmlElement)node);
                }
            }
            else if (type == System.Xml.XmlNodeType.Text || type == System.Xml.XmlNodeType.SignificantWhitespace)
            {
                string text = node.Value;
                if (text == null)
                {
                    continue;
                }
                char[] chars = text.ToCharArray();
                for (int index = 0; index < chars.Length; index++)
                {
                    char current = chars[index];
                    if (current == '\n' || current == '\r')
                    {
                        continue;
                    }
                    if (current != ' ' && current != '\u00A0')
                    {
                        builder.Append(current);
                        continue;
                    }
                    builder.Append(' ');
                    index++;
                    while (index < chars.Length && (chars[index] == ' ' || chars[index] == '\u00A0' || chars[index] == '\n' || chars[index] == '\r'))
                    {
                        index++;
                    }
                    // When whitespace runs to the end of the text, only the single space is added.
                    if (index < chars.Length)
                    {
                        builder.Append(chars[index]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Null input returns null. Two substrings are removed before two replacements are made, so
    /// text produced by the replacements is not removed again.
    /// </summary>
    private static string NormalizeText(string text)
    {
        if (text == null)
        {
            return null;
        }
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), "").Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), "");
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        return text;
    }

    private void ApplyClientData(System.Xml.XmlElement clientData, DrawingShape shape)
    {
        // Placement is applied for every kind first, including kinds with no specific handler
        // below.
        ApplyPlacement(clientData, shape);
        switch (shape.GetAlignment())
        {
            case NodeKind.Button:
                ApplyButtonData(clientData, (LegendRecord)shape);
                break;
            case NodeKind.CheckBox:
                ApplyCheckBoxData(clientData, (StateTracker)shape);
                break;
            case NodeKind.OptionButton:
                ApplyOptionButtonData(clientData, (ColorRecord)shape);
                break;
            case NodeKind.Label:
                ApplyLabelData(clientData, (CommentShape)shape);
                break;
            case NodeKind.Spinner:
                ApplySpinnerData(clientData, (AxisTitleRecord)shape);
                break;
            case NodeKind.ScrollBar:
                ApplyScrollBarData(clientData, (EllipseShape2)shape);
                break;
            case NodeKind.ListBox:
                ApplyListBoxData(clientData, (ColumnWidthHost)shape);
                break;
            case NodeKind.GroupBox:
                ApplyGroupBoxData(clientData, (FlagNode)shape);
                break;
            case NodeKind.ComboBox:
                ApplyComboBoxData(clientData, (CellRecord)shape);
                break;
            case NodeKind.OleObject:
                ApplyOleObjectData(clientData, (CacheItem)shape);
                break;
        }
    }

    /// <summary>
    /// The flag stays false when its child element is absent, becomes true for an empty element,
    /// and otherwise follows CodeTranslator.ankq. When the element occurs more than once, the last
    /// one wins.
    /// </summary>
    private void ApplyOleObjectData(System.Xml.XmlElement clientData, CacheItem oleObject)
    {
        bool flag = false;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
            {
                if (value == null || value == "")
                {
                    flag = true;
                }
                else
                {
                    flag = CodeTranslator.ankq(value);
                }
            }
        }
        oleObject.akav(flag);
    }

    /// <summary>
    /// Either of two element names can disable the group box. Once a false value is seen, enabled
    /// stays false, and it is applied after the loop.
    /// </summary>
    private void ApplyGroupBoxData(System.Xml.XmlElement clientData, FlagNode groupBox)
    {
        bool enabled = true;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            {
                groupBox.SetFormulaText(value);
            }
        }
        groupBox.adke(enabled);
    }

    /// <summary>
    /// Enabled works as in the group box. isChecked is only ever set to true, so any true-valued
    /// element checks the button; both values are applied after the loop.
    /// </summary>
    private void ApplyOptionButtonData(System.Xml.XmlElement clientData, ColorRecord optionButton)
    {
        bool enabled = true;
        bool isChecked = false;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            {
                optionButton.ApplyFormula(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            {
                if (CodeTranslator.ankq(value))
                {
                    isChecked = true;
                }
            }
        }
        optionButton.aoki(enabled);
        optionButton.aokh(isChecked);
    }

    private void ApplyListBoxData(System.Xml.XmlElement clientData, ColumnWidthHost listBox)
    {
        bool enabled = true;
        bool hasRange = false;
        int selectedIndex = -1;
        string selection = null;
        string linkedCell = null;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                linkedCell = value;
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                listBox.akcc(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                listBox.akcn(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                listBox.akcb(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                listBox.akco(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                listBox.akcf(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                // The range is accepted only when it lacks the marker substring. Only then is
                // hasRange set, which is needed for the selection and linked cell below.
                if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) == -1)
                {
                    listBox.akcc(value);
                    hasRange = true;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                selectedIndex = CodeTranslator.anin(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                selection = value;
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                listBox.akcc(CodeTranslator.ankp(value));
            }
        }

        // Enabled is always applied. Without an accepted range, selection and the linked cell are
        // ignored even if present.
        listBox.akcc(enabled);
        if (!hasRange)
        {
            return;
        }

        // The selected index in the XML is one-based, so 3 becomes akcg(2), and 0 or less is
        // ignored. Multi mode uses only the comma list, Extend uses both, and other modes use
        // neither.
        switch (listBox.akci())
        {
            case FillType3.Single:
                if (selectedIndex > 0)
                {
                    listBox.akcg(selectedIndex - 1);
                }
                break;
            case FillType3.Multi:
                if (selection != null)
                {
                    listBox.akcc(ParseSelection(selection));
                }
                break;
            case FillType3.Extend:
                if (selectedIndex > 0)
                {
                    listBox.akcg(selectedIndex - 1);
                }
                if (selection != null)
                {
                    listBox.akcc(ParseSelection(selection));
                }
                break;
        }

        // The linked cell is set only for list boxes with a range, since the return above skips it
        // otherwise.
        if (linkedCell != null)
        {
            listBox.SetFormulaText(linkedCell);
        }
    }

    /// <summary>
    /// Turns a comma-separated list of one-based indexes into zero-based ushort values. Example:
    /// "1, 3" gives [0, 2]. ushort.Parse throws on text that is not a number or is negative, and
    /// the exception reaches the caller.
    /// </summary>
    private static System.Collections.ArrayList ParseSelection(string selection)
    {
        string[] parts = selection.Split(',');
        System.Collections.ArrayList indexes = new System.Collections.ArrayList(parts.Length);
        for (int index = 0; index < parts.Length; index++)
        {
            indexes.Add((ushort)(ushort.Parse(parts[index].Trim(), System.Globalization.CultureInfo.InvariantCulture) - 1));
        }
        return indexes;
    }

    /// <summary>
    /// Enabled works as in the other controls. The five numeric settings are parsed with
    /// CodeTranslator.anin and applied as they are met, and parse failures are not caught.
    /// </summary>
    private void ApplySpinnerData(System.Xml.XmlElement clientData, AxisTitleRecord spinner)
    {
        bool enabled = true;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                spinner.SetFormulaText(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                spinner.zvx(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                spinner.zvz(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                spinner.zwa(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                spinner.zwc(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                spinner.zwb(CodeTranslator.anin(value));
            }
        }
        spinner.zvw(enabled);
    }

    private void ApplyScrollBarData(System.Xml.XmlElement clientData, EllipseShape2 scrollBar)
    {
        bool enabled = true;
        // These three settings are held back and applied after enabled, always in the order third,
        // second, first, whatever their order in the XML.
        string firstSetting = null, secondSetting = null, thirdSetting = null;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                scrollBar.SetFormulaText(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                firstSetting = value;
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                secondSetting = value;
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                thirdSetting = value;
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                scrollBar.tgq(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                scrollBar.tgp(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                // This element only has to be present to call tgo(true); its content is not read.
                // A thirdSetting found later still overrides it through the other tgo.
                scrollBar.tgo(true);
            }
        }
        scrollBar.tgk(enabled);
        if (thirdSetting != null)
        {
            scrollBar.tgo(CodeTranslator.anin(thirdSetting));
        }
        if (secondSetting != null)
        {
            scrollBar.tgn(CodeTranslator.anin(secondSetting));
        }
        if (firstSetting != null)
        {
            scrollBar.tgl(CodeTranslator.anin(firstSetting));
        }
    }

    private void ApplyComboBoxData(System.Xml.XmlElement clientData, CellRecord comboBox)
    {
        bool enabled = true;
        bool hasRange = false;
        int selectedIndex = -1;
        string linkedCell = null;
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                linkedCell = value;
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                // As for list boxes, the range is accepted only when it lacks the marker
                // substring, and hasRange records that.
                if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) == -1)
                {
                    comboBox.adkp(value);
                    hasRange = true;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                selectedIndex = CodeTranslator.anin(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                comboBox.adkq(CodeTranslator.anin(value));
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                items.Add(value);
            }
        }

        comboBox.adkp(enabled);
        // The one-based selected index is applied once the range is known.
        if (hasRange && selectedIndex > 0)
        {
            comboBox.adks(selectedIndex - 1);
        }

        int itemCount = items.Count;
        // Item texts are copied into adki in document order. The selection is applied again
        // afterwards so it refers to the newly set list.
        if (itemCount > 0)
        {
            comboBox.adki = new string[itemCount];
            for (int index = 0; index < itemCount; index++)
            {
                comboBox.adki[index] = (string)items[index];
            }
            if (selectedIndex > 0)
            {
                comboBox.adks(selectedIndex - 1);
            }
        }

        // Unlike list boxes, combo boxes get the linked cell whether or not a range was accepted.
        if (linkedCell != null)
        {
            comboBox.SetFormulaText(linkedCell);
        }
    }

    /// <summary>
    /// Only one child element is read, as the button's formula text; the last occurrence wins.
    /// </summary>
    private void ApplyButtonData(System.Xml.XmlElement clientData, LegendRecord button)
    {
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
            {
                button.SetFormulaText(value);
            }
        }
    }

    /// <summary>
    /// The label reads a single child element as its formula text.
    /// </summary>
    private void ApplyLabelData(System.Xml.XmlElement clientData, CommentShape label)
    {
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            {
                label.SetFormulaText(value);
            }
        }
    }

    /// <summary>
    /// Reads anchor, move and size behaviour, visibility, enabled state and two further values from
    /// client data. For non-comment shapes it then sets the placement mode and the geometry.
    /// </summary>
    private void ApplyPlacement(System.Xml.XmlElement clientData, DrawingShape shape)
    {
        bool moveWithCells = true;
        bool sizeWithCells = true;
        string[] anchor = null;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            // Text here is trimmed but not passed through CodeTranslator.anhb, unlike the other
            // client-data readers.
            string value = XmlHelper2.bayy(child).Trim();
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                anchor = value.Split(',');
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                // An empty element turns moving off. Otherwise the value is negated, so a
                // true-valued element means the shape does not move with cells; sizing follows the
                // same rule.
                if (value == null || value == "")
                {
                    moveWithCells = false;
                }
                else
                {
                    moveWithCells = !CodeTranslator.ankq(value);
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                if (value == null || value == "")
                {
                    sizeWithCells = false;
                }
                else
                {
                    sizeWithCells = !CodeTranslator.ankq(value);
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                // Visibility and enabled state are only ever switched off, each by one exact
                // value.
                if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17).Equals(value))
                {
                    shape.SetVisible(false);
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17).Equals(value))
                {
                    shape.SetEnabled(false);
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                shape.fsx(value);
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
            {
                shape.fud(value);
            }
        }

        // Comments keep their mode and geometry; only the settings read above apply to them.
        if (shape.GetAlignment() == NodeKind.Comment)
        {
            return;
        }

        if (moveWithCells)
        {
            // Mode table: move and size gives MoveAndSize, move only gives Move, size only also
            // gives MoveAndSize, and neither gives FreeFloating.
            shape.SetMode(sizeWithCells ? CellKind7.MoveAndSize : CellKind7.Move);
        }
        else
        {
            shape.SetMode(sizeWithCells ? CellKind7.MoveAndSize : CellKind7.FreeFloating);
        }

        // The anchor must have been found with at least eight comma-separated parts, or indexing
        // throws. The parts are reordered as pairs. Example: "1,15,0,2,3,31,5,4" gives
        // ApplyGeometry(0, 2, 1, 15, 5, 4, 3, 31).
        shape.ApplyGeometry(CodeTranslator.anin(anchor[2]), CodeTranslator.anin(anchor[3]), CodeTranslator.anin(anchor[0]), CodeTranslator.anin(anchor[1]), CodeTranslator.anin(anchor[6]), CodeTranslator.anin(anchor[7]), CodeTranslator.anin(anchor[4]), CodeTranslator.anin(anchor[5]));
    }

    private void ApplyCheckBoxData(System.Xml.XmlElement clientData, StateTracker checkBox)
    {
        bool enabled = true;
        System.Xml.XmlNodeList nodes = clientData.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            if (!(nodes[index] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)nodes[index];
            string name = child.LocalName;
            string value = CodeTranslator.anhb(XmlHelper2.bayy(child));
            if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
            {
                // Three exact values map to Checked, Unchecked and Mixed; any other value leaves
                // the state unchanged.
                if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11).Equals(value))
                {
                    checkBox.WriteState(BorderEdge.Checked);
                }
                else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11).Equals(value))
                {
                    checkBox.WriteState(BorderEdge.Unchecked);
                }
                else if (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11).Equals(value))
                {
                    checkBox.WriteState(BorderEdge.Mixed);
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
            {
                if (!CodeTranslator.ankq(value))
                {
                    enabled = false;
                }
            }
            else if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
            {
                checkBox.SetFormulaText(value);
            }
        }
        // The enabled result, true unless a false value was seen, is passed to SetIsDirty.
        checkBox.SetIsDirty(enabled);
    }

    /// <summary>
    /// Applies line style and dash pattern from the stroke child, but only while the line is
    /// visible.
    /// </summary>
    private void ApplyStroke(System.Xml.XmlElement element, DrawingShape shape)
    {
        string dashStyle = CodeTranslator.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        string lineStyle = CodeTranslator.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        ShapeProperties line = shape.ftm();
        // A hidden line makes both attributes be ignored, even though they were read above.
        if (!line.Visible)
        {
            return;
        }
        if (lineStyle != null)
        {
            line.Mode = CodeTranslator.ParseCellAlignmentName(lineStyle);
        }
        if (dashStyle == null)
        {
            return;
        }
        // A dash value with no space is parsed by name. One with spaces maps to DashDotDot or
        // DashDot only for two exact strings; anything else leaves Alignment unchanged.
        if (dashStyle.IndexOf(' ') == -1)
        {
            line.Alignment = CodeTranslator.ParsePatternTypeName(dashStyle);
        }
        else if (dashStyle == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            line.Alignment = FillType2.DashDotDot;
        }
        else if (dashStyle == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            line.Alignment = FillType2.DashDot;
        }
    }

    /// <summary>
    /// Resolves colour text in three forms, tried in order: a bracketed palette index, hex after
    /// '#', and a lowercase lookup in the named table. It returns Color.Empty when nothing matches
    /// or any step throws.
    /// </summary>
    private System.Drawing.Color ParseColor(string value, Workbook2 workbook)
    {
        System.Drawing.Color result = System.Drawing.Color.Empty;
        try
        {
            int open = value.IndexOf('[');
            int close = value.IndexOf(']');
            // The bracket form needs a workbook. Example: "x [12]" reads palette entry 12 through
            // tdh().rcy. With no workbook, the text falls through to the other forms.
            if (open != -1 && close != -1 && workbook != null)
            {
                int colorIndex = CodeTranslator.anin(value.Substring(open + 1, close - open - 1));
                result = workbook.tdh().rcy(colorIndex);
                return result;
            }
            if (value[0] == '#')
            {
                // Three-digit hex is widened by doubling each digit, so "#abc" is parsed as
                // aabbcc. Other lengths are passed to ParseHexColor unchanged, minus the '#'.
                if (value.Length == 4)
                {
                    value = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), value[1], value[1], value[2], value[2], value[3], value[3]);
                }
                result = CodeTranslator.ParseHexColor(value.Substring(1));
                return result;
            }

            string lowerName = value.ToLower();
            // The table is built once and kept in the static field, which later calls then reuse.
            if (namedColors == null)
            {
                Dictionary<string, System.Drawing.Color> colors = new Dictionary<string, System.Drawing.Color>(16);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Black);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Silver);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Gray);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.White);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Maroon);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Red);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Purple);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Fuchsia);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Green);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Lime);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Olive);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Yellow);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Navy);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Blue);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Teal);
                colors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), System.Drawing.Color.Aqua);
                namedColors = colors;
            }

            System.Drawing.Color namedColor;
            // An unknown name returns Color.Empty, which every caller treats as no colour.
            if (!namedColors.TryGetValue(lowerName, out namedColor))
            {
                return System.Drawing.Color.Empty;
            }
            return namedColor;
        }
        catch
        {
        }
        // Reached only after an exception, for example empty text failing value[0], or bracket
        // content CodeTranslator.anin cannot parse.
        return result;
    }

    /// <summary>
    /// Returns the live list, not a copy. It holds the gathered values only after ProcessElements
    /// has run, and the caller sees any later additions.
    /// </summary>
    internal System.Collections.ArrayList GetCollectedValues()
    {
        return collectedValues;
    }

    #endregion
}
