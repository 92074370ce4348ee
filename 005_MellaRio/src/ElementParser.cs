internal partial class ElementParser
{
    private System.Xml.XmlDocument document;
    private System.Collections.Hashtable lookupTable;
    private bool isDeferred;
    private string lookupKey;
    private System.Collections.ArrayList cachedItems;
    private int resolution;
    private ParseContext workbookContext;
    private SheetContext2 packageRoot;
    private RecordTable packageStore;
    private Workbook3 colorPalette;
    internal ShapeCollection objectFactory;
    private bool hasChanges;
    private bool hasFlag;

    /// <summary>
    /// Workbook-level constructor: the factory and palette come from context.hvb, packageRoot stays
    /// null and isDeferred is false, so ParseElement never touches packageRoot.rlh.pex.
    /// </summary>
    internal ElementParser(ParseContext context, System.Xml.XmlDocument document, System.Collections.Hashtable lookupTable, RecordTable packageStore)
    {
        this.document = document;
        this.lookupTable = lookupTable;
        isDeferred = false;
        lookupKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);

        workbookContext = context;
        objectFactory = workbookContext.hvb.lpf();
        this.packageStore = packageStore;
        colorPalette = context.hvb.lmv();
        resolution = colorPalette.afnh().tdw();
        cachedItems = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Sheet-level constructor: the factory and palette come from packageRoot, and isDeferred is
    /// true, so ParseElement adds each kind-8 result's ahlg to packageRoot.rlh.pex.
    /// </summary>
    internal ElementParser(ParseContext context, SheetContext2 packageRoot, System.Xml.XmlDocument document, System.Collections.Hashtable lookupTable, RecordTable packageStore)
    {
        workbookContext = context;
        this.document = document;
        this.lookupTable = lookupTable;
        isDeferred = true;
        lookupKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

        this.packageRoot = packageRoot;
        objectFactory = this.packageRoot.roj();
        this.packageStore = packageStore;
        colorPalette = packageRoot.rog().tby();
        resolution = colorPalette.afnh().tdw();
        cachedItems = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Parses each element child of the document root as a top-level node, each with its own fresh
    /// ParseContext2. The index counts every child node, including text or comment nodes, so root
    /// children [text, element, element] get indexes 1 and 2.
    /// </summary>
    internal void ProcessDocument()
    {
        int index = 0;
        foreach (object node in document.DocumentElement)
        {
            if (node is System.Xml.XmlElement)
            {
                ParseContext2 context = new ParseContext2();
                ParseElement((System.Xml.XmlElement)node, context, index, false);
            }
            index++;
        }
    }

    /// <summary>
    /// If ReadElement reports the element unhandled, its children and dimensions are read and the
    /// kind from ahlo() selects one reader. Otherwise the element is treated as a wrapper: a nested
    /// item is lifted out and the element is parsed as kind 8. On both paths a non-null ahln gets
    /// index in fqq.Width and ends with fqq.ankd.kpj().
    /// </summary>
    private void ParseElement(System.Xml.XmlElement element, ParseContext2 context, int index, bool nested)
    {
        // nested is stored before any reader runs, because ParseFormatting branches on ahle.
        context.ahle = nested;
        bool handled = ReadElement(element, context);
        if (!handled)
        {
            ProcessChildElements(element, context);
            // Dimensions are read only when the child pass left ahlg unset.
            if (context.ahlg == null)
                ReadDimensions(element, context);
            // Nodes that fail IsVisibleNode keep only their raw XML and index through
            // SetPartMetadata, and no reader runs for them.
            if (!IsVisibleNode(context))
            {
                SetPartMetadata(context, element.OuterXml, index);
                return;
            }
            if (context.ahlo() == (ObjectKind)8)
            {
                ReadElement2(element, context);
                if (isDeferred)
                    packageRoot.rlh.pex.Add((object)context.ahlg);
            }
            else if (context.ahlo() == (ObjectKind)5)
            {
                ReadPartElements(element, context);
            }
            else if (context.ahlo() == (ObjectKind)6 || context.ahll != (FormatFlags2)188 || context.ahlm != (ItemType)4095)
            {
                ReadShapeChildren(element, context);
            }
            else if ((int)context.ahlo() == 0)
            {
                ParseFormatting(element, context);
            }

            // Elements that produced no ahln stop here and record nothing.
            if (context.ahln == null)
                return;
            context.ahln.fqq.Width = index;
            context.ahln.fqq.anjx = context.ahlf;
            // ahlh, ahli and ahlj are applied only when ahlg is set and ahln.ftj() returns false.
            if (context.ahlg != null && !context.ahln.ftj())
            {
                if (context.ahlh != null)
                    context.ahln.frx(context.ahlh);
                if (context.ahli != null)
                    context.ahln.frz(context.ahli);
                if (context.ahlj != null)
                    context.ahln.fsb(context.ahlj);
                // Any exception from ValueFormatter.anhc is swallowed, which leaves Position
                // unchanged.
                try
                {
                    context.ahln.fqq.Position = ValueFormatter.anhc(context.ahlg);
                }
                catch
                {
                }
            }
            context.ahln.fqq.ankd.kpj();
            return;
        }

        // The outer XML is captured before the unwrap below edits the tree, so Label and
        // CollectReferencedKeys see the element as it arrived.
        string partXml = element.OuterXml;
        bool unwrapped = false;
        // Only the first matching child, the first matching grandchild and the first matching
        // great-grandchild are examined, because each loop breaks after its first match even if
        // nothing deeper matched. A found item is moved before wrapper and the wrapper is then
        // removed with everything else it held, so the item takes the wrapper's place.
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            System.Xml.XmlElement wrapper = nodes[i] as System.Xml.XmlElement;
            if (wrapper == null || wrapper.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                continue;
            System.Xml.XmlNodeList groups = wrapper.ChildNodes;
            for (int j = 0; j < groups.Count; j++)
            {
                System.Xml.XmlElement group = groups[j] as System.Xml.XmlElement;
                if (group == null || group.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                    continue;
                System.Xml.XmlNodeList items = group.ChildNodes;
                for (int k = 0; k < items.Count; k++)
                {
                    System.Xml.XmlElement item = items[k] as System.Xml.XmlElement;
                    if (item == null || item.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                        continue;
                    element.InsertBefore(item, wrapper);
                    element.RemoveChild(wrapper);
                    unwrapped = true;
                    break;
                }
                break;
            }
            break;
        }

        // When no item was lifted, the element is kept only as raw XML.
        if (!unwrapped)
        {
            SetPartMetadata(context, partXml, index);
            return;
        }

        // The element is set to kind 8 before its children are read, so the check below passes
        // unless ProcessChildElements or ReadDimensions changes the kind.
        context.ahlp((ObjectKind)8);
        ProcessChildElements(element, context);
        ReadDimensions(element, context);
        if (context.ahlo() == (ObjectKind)8)
        {
            ReadElement2(element, context);
            if (isDeferred)
                packageRoot.rlh.pex.Add((object)context.ahlg);
        }

        if (context.ahln == null)
            return;
        // A new RecordInfo(true) replaces any fqq set while reading, so Width, Label and anjx must
        // be set after this line.
        context.ahln.fqq = new RecordInfo(true);
        context.ahln.fqq.Width = index;
        context.ahln.fqq.Label = partXml;
        // Position is computed here and again below, after ahlh, ahli and ahlj are applied. Unlike
        // the first path, this path does not check ftj().
        if (context.ahlg != null)
        {
            try
            {
                context.ahln.fqq.Position = ValueFormatter.anhc(context.ahlg);
            }
            catch
            {
            }
        }
        CollectReferencedKeys(partXml);
        context.ahln.fqq.anjx = context.ahlf;
        if (context.ahlg != null)
        {
            if (context.ahlh != null)
                context.ahln.frx(context.ahlh);
            if (context.ahli != null)
                context.ahln.frz(context.ahli);
            if (context.ahlj != null)
                context.ahln.fsb(context.ahlj);
            try
            {
                context.ahln.fqq.Position = ValueFormatter.anhc(context.ahlg);
            }
            catch
            {
            }
        }
        context.ahln.fqq.ankd.kpj();
    }

    /// <summary>
    /// Reads formatting for kind-0 elements. TryReadShape runs first, and the code then relies on
    /// context.ahln.fqq.ankd being present. A nested element gets a new BorderSet on layout.kpc and
    /// is read as a whole by ParseChildren. A top-level element is searched for matching direct
    /// children, each of which either gets a BorderSet and ParseChildren or has its XML stored in
    /// kpf.
    /// </summary>
    private void ParseFormatting(System.Xml.XmlElement element, ParseContext2 context)
    {
        TryReadShape(context);
        CellLayout layout = context.ahln.fqq.ankd;
        if (context.ahle)
        {
            // yiz is set before ParseChildren runs, and ParseChildren reads kpc straight away, so
            // kpc must be assigned first.
            layout.kpc = new BorderSet();
            layout.kpc.yiz = true;
            ParseChildren(element, context);
            return;
        }

        System.Xml.XmlNodeList list = element.ChildNodes;
        for (int i = 0; i < list.Count; i++)
        {
            if (!(list[i] is System.Xml.XmlElement))
                continue;
            System.Xml.XmlElement child = (System.Xml.XmlElement)list[i];
            string name = child.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
            {
                layout.kpc = new BorderSet();
                layout.kpc.yiz = true;
                ParseChildren(child, context);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
            {
                // The child's XML is kept as a string in kpf and is not parsed further.
                layout.kpf = XmlHelper.ElementToString(child);
            }
        }
    }

    /// <summary>
    /// Two recognised child names each get a new FillSettings or ChartLink on the BorderSet,
    /// followed by their reader. Every other child is parsed recursively as a nested node with its
    /// own context, and the resulting cells are attached under context.ahln through
    /// objectFactory.vxo. Nothing is attached when no cells resulted.
    /// </summary>
    private void ParseChildren(System.Xml.XmlElement element, ParseContext2 context)
    {
        // borders is fetched once before the loop, so the caller must have assigned ankd.kpc, as
        // both branches of ParseFormatting do.
        BorderSet borders = context.ahln.fqq.ankd.kpc;
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        int index = 0;
        foreach (object node in element)
        {
            if (!(node is System.Xml.XmlElement))
                continue;
            System.Xml.XmlElement child = (System.Xml.XmlElement)node;
            string name = child.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                borders.yje = new FillSettings();
                ReadBodyProperties(child, context);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                borders.yjf = new ChartLink();
                ReadSheetElement(child, context);
            }
            else
            {
                ParseContext2 childContext = new ParseContext2();
                // The index advances only for recursively parsed children, so children [fill, a,
                // b] give a index 0 and b index 1.
                ParseElement(child, childContext, index++, true);
                if (childContext.ahln != null)
                    list.Add((object)childContext.ahln);
            }
            // fta is called once for every element child, whichever branch handled it.
            context.ahln.fta(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }

        int count = list.Count;
        if (count <= 0)
            return;
        Cell4[] items = new Cell4[count];
        int position = 0;
        foreach (object item in list)
            items[position++] = (Cell4)item;
        objectFactory.vxo((RecordContainer2)context.ahln, items);
    }

    /// <summary>
    /// Creates a kind-0 container from objectFactory, copies one value from source through fth(),
    /// and converts four source measures into its properties. It then parses the children of the
    /// first element under the document root as nested nodes, skipping two names, and attaches the
    /// resulting cells with vxy. The group is returned even when no cells were attached.
    /// </summary>
    internal Cell4 CreateGroup(Cell4 source)
    {
        RecordContainer2 group = (RecordContainer2)objectFactory.vxo((ObjectKind)0);
        group.fth().awwl(source.fth().awwr());
        // Each measure is divided by vxu().tdw() in double, multiplied by 72 and Alignment.mib,
        // then truncated. For example, with tdw 96 and mib 1, a measure of 192 becomes 144.
        group.Properties().adfe = (int)((double)source.fvl() / (double)objectFactory.vxu().tdw() * 72d * Alignment.mib);
        group.Properties().adfg = (int)((double)source.fvk() / (double)objectFactory.vxu().tdw() * 72d * Alignment.mib);
        group.Properties().adff = (int)((double)source.fus() / (double)objectFactory.vxu().tdw() * 72d * Alignment.mib);
        group.Properties().adfh = (int)((double)source.fux() / (double)objectFactory.vxu().tdw() * 72d * Alignment.mib);

        System.Collections.ArrayList list = new System.Collections.ArrayList();
        int index = 0;
        // The document root must have an element child. Otherwise root stays null and the foreach
        // below throws.
        System.Xml.XmlNode root = null;
        foreach (object node in document.DocumentElement)
        {
            if (node is System.Xml.XmlElement)
            {
                root = (System.Xml.XmlNode)node;
                break;
            }
        }

        foreach (object node in root)
        {
            if (!(node is System.Xml.XmlElement))
                continue;
            System.Xml.XmlElement child = (System.Xml.XmlElement)node;
            string name = child.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                continue;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                continue;
            ParseContext2 context = new ParseContext2();
            // index counts only the children parsed here, not the skipped ones.
            ParseElement(child, context, index++, true);
            if (context.ahln != null)
                list.Add((object)context.ahln);
        }

        int count = list.Count;
        if (count > 0)
        {
            Cell4[] items = new Cell4[count];
            int position = 0;
            foreach (object item in list)
                items[position++] = (Cell4)item;
            objectFactory.vxy(group, items);
        }
        return group;
    }
}
