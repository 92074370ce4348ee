/*
 * Reads drawing-related XML into shape objects: custom geometry paths for chart shapes, name/value
 * entries with a preset index, pictures loaded from package parts, and text on shapes.
 * ReadChartElements walks the path elements and builds one SeriesItem2 per path out of PointGroup
 * commands, carrying a current point so each line or curve starts where the previous one ended.
 * LoadObject finds the image's part through partsById, then either reuses a picture index cached
 * in LoadContext.Owner.ImageIndexes or adds the part's bytes as a new picture, and places the
 * shape in one of three ways. RegisterKey, RegisterMatchingKeys and CollectReferencedParts copy
 * partsById values into pendingItems, and never add the same value twice.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
    /// <summary>
    /// Finds the path list child of A_0 and appends one SeriesItem2 per matching path element to
    /// the options of A_1's shape. That shape must be a ChartHolder or the cast throws. When the
    /// list child is absent, nothing changes.
    /// </summary>
    private void ReadChartElements(XmlElement A_0, ImageInfo A_1)
    {
        XmlElement pathList;
        XmlNodeList paths;
        CacheOptions options;
        pathList = ValueFormatter.GetChildElement(A_0, RecordTableEnumerator.b(
            "", 3));
        if (pathList == null)
        {
            return;
        }
        paths = pathList.ChildNodes;
        options = ((ChartHolder)A_1.Shape).GetOptions();
        for (int d = 0; d < paths.Count; d++)
        {
            // Text, comment and whitespace nodes are skipped. Only elements with the matching
            // local name are read as paths.
            if (!(paths[d] is XmlElement))
            {
                continue;
            }
            XmlElement element = (XmlElement)paths[d];
            if (element.LocalName != RecordTableEnumerator.b("", 3))
            {
                continue;
            }
            SeriesItem2 item = new SeriesItem2();
            string value;
            value = ValueFormatter.GetAttributeValue(element,
                RecordTableEnumerator.b("", 3));
            // The flag is set only when the attribute equals one specific value. Any other value,
            // or no attribute at all, leaves the SeriesItem2 default.
            if (value != null && value == RecordTableEnumerator.b("", 3))
            {
                item.IsExtrusionOk = true;
            }
            value = ValueFormatter.GetAttributeValue(element,
                RecordTableEnumerator.b("", 3));
            if (value != null)
            {
                item.FillPattern = RecordCodeLookup.NameToPatternKind(value);
            }
            value = ValueFormatter.GetAttributeValue(element,
                RecordTableEnumerator.b("", 3));
            // IsStroked is only ever cleared here and never set to true.
            if (value != null && value == RecordTableEnumerator.b("", 3))
            {
                item.IsStroked = false;
            }
            value = ValueFormatter.GetAttributeValue(element,
                RecordTableEnumerator.b("", 3));
            if (value != null)
            {
                // Width and height fall back to A_1's coordinate size when the attribute is
                // missing. long.Parse with the invariant culture throws on non-numeric text, which
                // ends the whole read.
                item.Width = long.Parse(value, CultureInfo.InvariantCulture);
            }
            else
            {
                item.Width = A_1.CoordWidth;
            }
            value = ValueFormatter.GetAttributeValue(element,
                RecordTableEnumerator.b("", 3));
            if (value != null)
            {
                item.Height = long.Parse(value, CultureInfo.InvariantCulture);
            }
            else
            {
                item.Height = A_1.CoordHeight;
            }
            options.GetPaths();
            XmlNodeList commands = element.ChildNodes;
            // current holds the end point of the last move, curve or line, so the next segment can
            // start from it. A path whose first drawing command is not a move starts from (0,0).
            Point current = Point.Empty;
            PointGroup group;
            for (int s = 0; s < commands.Count; s++)
            {
                if (!(commands[s] is XmlElement))
                {
                    continue;
                }
                XmlElement command = (XmlElement)commands[s];
                if (command.LocalName == RecordTableEnumerator.b("", 3))
                {
                    // A move needs exactly one point child. A command with any other child count
                    // is dropped without notice. The casts assume the children are elements.
                    if (command.ChildNodes.Count != 1)
                    {
                        continue;
                    }
                    group = new PointGroup(PointGroupKind.MoveTo);
                    current = ReadPoint((XmlElement)command.ChildNodes[0]);
                    group.GetPoints().Add(current);
                    item.AddGroup(group);
                }
                else if (command.LocalName == RecordTableEnumerator.b("", 3))
                {
                    if (command.ChildNodes.Count != 3)
                    {
                        continue;
                    }
                    group = new PointGroup(PointGroupKind.CubicBezierTo);
                    // The cubic group holds four points: the start taken from current, two control
                    // points, and the end point, which then becomes current. For example, after a
                    // move to (0,0), children (1,2),(3,4),(5,6) store (0,0),(1,2),(3,4),(5,6) and
                    // leave current at (5,6).
                    group.GetPoints().Add(current);
                    group.GetPoints().Add(ReadPoint(
                        (XmlElement)command.ChildNodes[0]));
                    group.GetPoints().Add(ReadPoint(
                        (XmlElement)command.ChildNodes[1]));
                    current = ReadPoint((XmlElement)command.ChildNodes[2]);
                    group.GetPoints().Add(current);
                    item.AddGroup(group);
                }
                else if (command.LocalName == RecordTableEnumerator.b("", 3))
                {
                    // Each of the four arc attributes defaults to zero when missing. The arc does
                    // not update current, so a line after an arc still starts from the point
                    // before it.
                    int w = 0;
                    int x = 0;
                    int y = 0;
                    int z = 0;
                    value = ValueFormatter.GetAttributeValue(command,
                        RecordTableEnumerator.b("", 3));
                    if (value != null)
                    {
                        w = ValueFormatter.ParseInt(value);
                    }
                    value = ValueFormatter.GetAttributeValue(command,
                        RecordTableEnumerator.b("", 3));
                    if (value != null)
                    {
                        x = ValueFormatter.ParseInt(value);
                    }
                    value = ValueFormatter.GetAttributeValue(command,
                        RecordTableEnumerator.b("", 3));
                    if (value != null)
                    {
                        y = ValueFormatter.ParseInt(value);
                    }
                    value = ValueFormatter.GetAttributeValue(command,
                        RecordTableEnumerator.b("", 3));
                    if (value != null)
                    {
                        z = ValueFormatter.ParseInt(value);
                    }
                    group = new PointGroup(PointGroupKind.ArcTo);
                    // The arc group stores A_1's left/top position first, then the points built
                    // from the attribute pairs (w,x) and (y,z).
                    group.GetPoints().Add(new Point(A_1.Left, A_1.Top));
                    group.GetPoints().Add(new Point(w, x));
                    group.GetPoints().Add(new Point(y, z));
                    item.AddGroup(group);
                }
                else if (command.LocalName == RecordTableEnumerator.b("", 3))
                {
                    if (command.ChildNodes.Count != 1)
                    {
                        continue;
                    }
                    group = new PointGroup(PointGroupKind.LineTo);
                    // A line group has two points: the old current as its start and the parsed
                    // point, which becomes the new current.
                    group.GetPoints().Add(current);
                    current = ReadPoint((XmlElement)command.ChildNodes[0]);
                    group.GetPoints().Add(current);
                    item.AddGroup(group);
                }
                else if (command.LocalName == RecordTableEnumerator.b("", 3))
                {
                    // Close adds a group with no points and leaves current unchanged.
                    group = new PointGroup(PointGroupKind.Close);
                    item.AddGroup(group);
                }
            }
            // Every path ends with an End group, even one with no commands, so each appended item
            // has at least one group.
            group = new PointGroup(PointGroupKind.End);
            item.AddGroup(group);
            options.GetPaths().Add(item);
        }
    }

    /// <summary>
    /// Builds a Point from two integer attributes of e. int.Parse uses the current culture and
    /// throws when an attribute is missing or not numeric.
    /// </summary>
    private Point ReadPoint(XmlElement e)
    {
        string str1;
        string str2;
        str1 = ValueFormatter.GetAttributeValue(e, RecordTableEnumerator.b(
            @"夘憻愳悩愭怶", 6));
        str2 = ValueFormatter.GetAttributeValue(e, RecordTableEnumerator.b(
            @"夘憻愳悩愭怶", 6));
        return new Point(int.Parse(str1), int.Parse(str2));
    }

    /// <summary>
    /// Applies an optional preset kind from e1 to e2's shape format, then appends one ChartEntry
    /// per matching child of a list element. When the list element is absent it returns after the
    /// preset step.
    /// </summary>
    private void ReadNameItems(XmlElement e1, ImageInfo e2)
    {
        XmlElement element1;
        XmlNodeList ls;
        int num1;
        XmlElement element3;
        string str6;
        ChartEntry entry;
        str6 = ValueFormatter.GetAttributeValue(e1, RecordTableEnumerator.b(
            @"墐梎娞妿媅孮嬬宧崽", 18));
        if (str6 != null)
        {
            // The attribute text is parsed to an ElementKind, mapped to a preset code, narrowed to
            // short and stored as the format's preset index. Dock is called on the shape first.
            ElementKind kind = ValueFormatter.ParseElementKind(str6);
            e2.Shape.Dock();
            e2.Shape.GetProperties().GetFormat().SetPresetIndex(
                (short)ValueFormatter.ToPresetCode(kind));
        }
        element1 = ValueFormatter.GetChildElement(e1, RecordTableEnumerator.b(
            @"墊梃娦妹媞孶嬯实崫敃", 18));
        if (element1 == null)
        {
            return;
        }
        ls = element1.ChildNodes;
        for (num1 = 0; num1 < ls.Count; num1++)
        {
            if (ls[num1] is XmlElement)
            {
                element3 = (XmlElement)ls[num1];
                // Non-element children and elements with other local names are skipped. Entries
                // are appended in document order. XmlElement.GetAttribute gives empty text, not
                // null, for a missing attribute.
                if (element3.LocalName != RecordTableEnumerator.b(@"夘憻愳悩愭怶",
                    18))
                {
                    continue;
                }
                entry = new ChartEntry();
                entry.Name = element3.GetAttribute(RecordTableEnumerator.b(
                    @"夘憻愳悩愭怶", 18));
                entry.Value = element3.GetAttribute(
                    RecordTableEnumerator.b(@"夘憻愳悩愭怶", 18));
                e2.Shape.FormatRules.GetEntries().Add(entry);
            }
        }
    }

    /// <summary>
    /// Re-parses e's outer XML into a new XmlTextReader that skips whitespace. Read has already
    /// been called once, so the caller starts on the first node of the fragment. The caller owns
    /// the reader.
    /// </summary>
    private XmlTextReader CreateElementReader(XmlElement e)
    {
        string left = e.OuterXml;
        XmlTextReader reader = XmlReaderFactory.Create(left, System.Xml
            .XmlNodeType.Element, null);
        reader.WhitespaceHandling = WhitespaceHandling.None;
        reader.Read();
        return reader;
    }

    /// <summary>
    /// Creates the picture shape for A_0 from the relationship part registered under its ImageId,
    /// loading the image bytes only once per part name. It also records the target's file name in
    /// the settings.
    /// </summary>
    private void LoadObject(ImageInfo A_0)
    {
        CellInfo3 part;
        int index;
        AnchorKind2 anchor;
        ChartShape shape;
        // partsById must hold a CellInfo3 under A_0.ImageId; a missing id leaves part null and
        // part.Target throws.
        part = (CellInfo3)partsById[A_0.ImageId];
        // A linked image gets a zero-size shape that points at the target. Picture loading,
        // placement and name recording are skipped.
        if (A_0.IsLinked)
        {
            ChartShape linked = avia.AddShape(0, 0, 0, 0, part.Target);
            A_0.Shape = linked;
            A_0.AttachShape();
            linked.OwningWorkbook = new ChangeHost(true);
            return;
        }
        index = 0;
        if (part.Target != RecordTableEnumerator.b("", 18))
        {
            string partName = ValueFormatter.GetPartName(part.Target);
            // ImageIndexes caches the picture index per part name, so a part shared by several
            // images is added to the picture collection once. Later uses add a reference to the
            // existing item. The stored index is treated as one-based, hence index - 1.
            object cached = LoadContext.Owner.ImageIndexes[partName];
            if (cached != null)
            {
                index = (int)cached;
                themeColors.GetWorkbook().GetPictures().GetItems()
                    .GetItem(index - 1).AddReference();
            }
            else
            {
                PackagePart packagePart = importOptions.GetPart(partName);
                if (packagePart != null)
                {
                    Stream stream = importOptions.GetStream(packagePart);
                    byte[] buffer = new byte[(int)packagePart.GetLength()];
                    // A zero-length part records the file name and returns without creating any
                    // shape.
                    if (buffer.Length <= 0)
                    {
                        themeColors.Settings.ImageNames.Add(
                            Path.GetFileName(part.Target));
                        return;
                    }
                    stream.Read(buffer, 0, (int)packagePart.GetLength());
                    index = themeColors.GetWorkbook().GetPictures().Add(
                        new MemoryStream(buffer));
                    LoadContext.Owner.ImageIndexes.Add(partName, index);
                }
            }
        }
        // The anchor is two-cell unless an anchor type was read.
        anchor = AnchorKind2.TwoCell;
        if (A_0.AnchorType != null)
        {
            anchor = ValueFormatter.ParseAnchorKind(A_0.AnchorType);
        }
        shape = null;
        // There are three placement paths. One specific shape type gets a picture with no
        // position, which is then attached. When isLoaded is set, position and extent are
        // multiplied by 4000 and truncated, so 1.5 becomes 6000. Otherwise the from/to cells and
        // offsets are used.
        if (A_0.ShapeType == RecordTableEnumerator.b("", 18))
        {
            shape = avia.AddShape(ElementKind4.Picture, 0, 0, 0, 0, null, false);
            A_0.Shape = shape;
            A_0.AttachShape();
        }
        else if (isLoaded)
        {
            shape = avia.AddShape(ElementKind4.Picture, anchor,
                (int)(A_0.PositionX * 4000d), (int)(A_0.PositionY * 4000d),
                (int)(A_0.ExtentWidth * 4000d), (int)(A_0.ExtentHeight * 4000d));
            A_0.Shape = shape;
        }
        else
        {
            shape = avia.AddShape(ElementKind4.Picture, anchor, A_0.FromColumn,
                A_0.FromColumnOffset, A_0.FromRow, A_0.FromRowOffset,
                A_0.ToColumn, A_0.ToColumnOffset, A_0.ToRow, A_0.ToRowOffset,
                null);
            A_0.Shape = shape;
            // In cell placement the shape type then decides whether size and offset or full bounds
            // are applied.
            if (A_0.ShapeType == RecordTableEnumerator.b("", 18))
            {
                shape.Size(A_0.Width);
                shape.Offset(A_0.Height);
            }
            else if (A_0.ShapeType == RecordTableEnumerator.b("", 18))
            {
                shape.ApplyBounds(A_0.Left, A_0.Top, A_0.Width, A_0.Height);
            }
        }
        ((PictureShape)shape).ItemIndex(index);
        shape.OwningWorkbook = new ChangeHost(true);
        themeColors.Settings.ImageNames.Add(Path.GetFileName(part.Target));
    }

    /// <summary>
    /// Makes sure A_0 has a shape, creating a text box placed by inline, isLoaded or default rules
    /// when there is none. It then replaces OwningWorkbook with a new ChangeHost holding index A_2
    /// and text A_1.
    /// </summary>
    private void ApplyTextProperties(ImageInfo A_0, string A_1, int A_2)
    {
        ElementKind4 kind = ElementKind4.TextBox;
        bool created = A_0.Shape == null;
        if (A_0.Shape == null)
        {
            if (A_0.IsInline)
            {
                A_0.Shape = avia.AddShape(kind);
                A_0.AttachShape();
            }
            else if (isLoaded)
            {
                A_0.Shape = avia.AddShape(kind, AnchorKind2.OneCell, 0, 0, 0, 0);
            }
            else
            {
                A_0.Shape = avia.AddShape(kind, 0, 0, 0, 0, 0, 0);
                A_0.AttachShape();
            }
        }
        A_0.Shape.OwningWorkbook = new ChangeHost(true);
        A_0.Shape.OwningWorkbook.Index = A_2;
        A_0.Shape.OwningWorkbook.Text = A_1;
        if (A_0.ZOrder != null)
        {
            try
            {
                // A ZOrder that fails to parse is ignored, so Order keeps the value the new
                // ChangeHost starts with.
                A_0.Shape.OwningWorkbook.Order = ValueFormatter.ParseInt(A_0.ZOrder);
            }
            catch
            {
            }
        }
        // Keys are matched against the text only for shapes created by this call, not for shapes
        // that already existed.
        if (created)
        {
            RegisterMatchingKeys(A_0.Shape.OwningWorkbook.Text);
        }
    }

    /// <summary>
    /// Adds to pendingItems each partsById value whose key appears anywhere inside A_0. For
    /// example, text containing a key anywhere matches it. string.IndexOf(string) compares in a
    /// culture-sensitive way, and a null A_0 throws.
    /// </summary>
    private void RegisterMatchingKeys(string A_0)
    {
        if (partsById == null)
        {
            return;
        }
        IDictionaryEnumerator enumerator = partsById.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string key = (string)enumerator.Key;
            if (A_0.IndexOf(key) == -1)
            {
                continue;
            }
            if (!pendingItems.Contains(enumerator.Value))
            {
                pendingItems.Add(enumerator.Value);
            }
        }
    }

    /// <summary>
    /// Adds the partsById value stored under A_0 to pendingItems once. A missing table, a null key
    /// or an unknown key does nothing.
    /// </summary>
    private void RegisterKey(string A_0)
    {
        if (partsById == null || A_0 == null)
        {
            return;
        }
        object item = partsById[A_0];
        if (item == null)
        {
            return;
        }
        if (!pendingItems.Contains(item))
        {
            pendingItems.Add(item);
        }
    }

    /// <summary>
    /// Registers up to four keys taken from attributes of A_0. It then adds the first part of one
    /// specific type whose target ends with A_1. "First" follows the enumeration order of
    /// partsById.
    /// </summary>
    private void CollectReferencedParts(XmlElement A_0, string A_1)
    {
        if (partsById == null)
        {
            return;
        }
        RegisterKey(ValueFormatter.GetAttributeValue(A_0,
            RecordTableEnumerator.b("", 19)));
        RegisterKey(ValueFormatter.GetAttributeValue(A_0,
            RecordTableEnumerator.b("", 19)));
        RegisterKey(ValueFormatter.GetAttributeValue(A_0,
            RecordTableEnumerator.b("", 19)));
        RegisterKey(ValueFormatter.GetAttributeValue(A_0,
            RecordTableEnumerator.b("", 19)));
        IDictionaryEnumerator enumerator = partsById.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellInfo3 info = (CellInfo3)enumerator.Value;
            if (info.Type != RecordTableEnumerator.b("", 19))
            {
                continue;
            }
            if (!info.Target.EndsWith(A_1))
            {
                continue;
            }
            if (!pendingItems.Contains(enumerator.Value))
            {
                pendingItems.Add(enumerator.Value);
            }
            // Stops after the first matching part, even when that part was already pending.
            return;
        }
    }
}
