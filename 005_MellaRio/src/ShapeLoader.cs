/*
 * Loads drawing shapes from the elements of an XML document into an item list, either on its own
 * through a file index or inside a workbook context. ProcessDocumentElements walks the top-level
 * nodes and gives each element a fresh ShapeContext2 and its position. ProcessElement fills that
 * context, dispatches on its NodeKind and then stamps anchor data onto the resulting shape. Group
 * elements recurse through ApplyElementStyle and CollectChildShapes, which run ProcessElement on
 * each child and attach the collected shapes to their parent. CreateShape builds a new group sized
 * from a source shape and fills it from the document's first element.
 */
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeLoader
{
    private XmlDocument document;
    private Hashtable styleTable;
    /// <summary>
    /// True only when the constructor taking a WorkbookContext2 is used, and only then is each cell
    /// context's ahmr also added to workbookContext.rmr.pgh.
    /// </summary>
    private bool hasWorkbookContext;
    private string bodyTagName = "body";
    private ArrayList pendingItems;
    private int resolution;
    private FileIndex fileIndex;
    private WorkbookContext2 workbookContext;
    private RecordCollection4 records;
    private WorkbookContext3 colorResolver;

    /// <summary>
    /// Receives every new shape and child array, and comes from the file index root or from the
    /// workbook context, depending on the constructor.
    /// </summary>
    internal ItemList2 items;

    private bool hasPendingRun;
    private bool pendingFlag;

    /// <summary>
    /// Standalone constructor: items and colorResolver come from fileIndex.RootNode and
    /// workbookContext stays null, which is why hasWorkbookContext must remain false here.
    /// </summary>
    internal ShapeLoader(FileIndex fileIndex, XmlDocument document, Hashtable styleTable, RecordCollection4 records)
    {
        this.document = document;
        this.styleTable = styleTable;
        this.hasWorkbookContext = false;
        this.fileIndex = fileIndex;
        this.items = this.fileIndex.RootNode.lqp();
        this.records = records;
        this.colorResolver = fileIndex.RootNode.lof();
        this.resolution = this.colorResolver.afos().tfg();
        this.pendingItems = new ArrayList();
    }

    /// <summary>
    /// Workbook constructor: items and colorResolver come from workbookContext, and resolution is
    /// read the same way as in the standalone constructor.
    /// </summary>
    internal ShapeLoader(FileIndex fileIndex, WorkbookContext2 workbookContext, XmlDocument document, Hashtable styleTable, RecordCollection4 records)
    {
        this.fileIndex = fileIndex;
        this.document = document;
        this.styleTable = styleTable;
        this.hasWorkbookContext = true;
        this.workbookContext = workbookContext;
        this.items = workbookContext.rpu();
        this.records = records;
        this.colorResolver = workbookContext.rpr().tdi();
        this.resolution = this.colorResolver.afos().tfg();
        this.pendingItems = new ArrayList();
    }

    internal void ProcessDocumentElements()
    {
        // The index counts every child node, including text and comment nodes, so in a
        // comment-then-element sequence the element is processed with index 1.
        int index = 0;
        foreach (XmlNode node in this.document.DocumentElement)
        {
            if (node is XmlElement)
            {
                ShapeContext2 context = new ShapeContext2();
                this.ProcessElement((XmlElement)node, context, index, false);
            }
            index++;
        }
    }

    private void ProcessElement(XmlElement element, ShapeContext2 context, int index, bool isChild)
    {
        // Records whether the element is nested; ApplyElementStyle reads this flag to choose how
        // it collects children.
        context.ahmp = isChild;
        // A false result sends the element through the dispatch below; a true result skips to the
        // unwrapping path after this block.
        bool parsed = this.ParseElement(element, context);
        if (!parsed)
        {
            this.ReadChildElements3(element, context);
            // ReadColorChildren runs only when ReadChildElements3 left ahmr null.
            if (context.ahmr == null)
            {
                this.ReadColorChildren(element, context);
            }
            // Unrecognized formats go to ApplyHyperlink with the raw markup, and no shape
            // anchoring happens.
            if (!this.IsRecognizedFormat(context))
            {
                this.ApplyHyperlink(context, element.OuterXml, index);
                return;
            }

            if (context.ahmz() == (NodeKind)8)
            {
                this.ReadCellElement(element, context);
                if (this.hasWorkbookContext)
                {
                    this.workbookContext.rmr.pgh.Add(context.ahmr);
                }
            }
            else if (context.ahmz() == (NodeKind)5)
            {
                this.avjm(element, context);
            }
            else if (context.ahmz() == (NodeKind)6 || context.ahmw != (ElementProperty)188 || context.ahmx != (FormatCode)4095)
            {
                this.LoadChildren(element, context);
            }
            else if (context.ahmz() == (NodeKind)0)
            {
                this.ApplyElementStyle(element, context);
            }

            // No shape was produced, so there is nothing to anchor.
            if (context.ahmy == null)
            {
                return;
            }
            context.ahmy.Anchor.anlh = index;
            context.ahmy.Anchor.anli = context.ahmq;
            // The three setters run only when ahmr is present and the shape is not default, and
            // each runs only for a non-null value.
            if (context.ahmr != null && !context.ahmy.IsDefault())
            {
                if (context.ahms != null)
                {
                    context.ahmy.fth(context.ahms);
                }
                if (context.ahmt != null)
                {
                    context.ahmy.ftj(context.ahmt);
                }
                if (context.ahmu != null)
                {
                    context.ahmy.ftl(context.ahmu);
                }
                // An exception from CodeTranslator.anin is swallowed, leaving anlk at its previous
                // value.
                try
                {
                    context.ahmy.Anchor.anlk = CodeTranslator.anin(context.ahmr);
                }
                catch
                {
                }
            }
            // Runs for every produced shape on this path, whether or not the setters ran.
            context.ahmy.Anchor.anlo.kqt();
            return;
        }

        // Captured before the tree is changed, so the anchor and key collection see the element's
        // original markup.
        string outerXml = element.OuterXml;
        XmlNodeList children = element.ChildNodes;
        bool moved = false;
        XmlElement container = null;
        // Looks for a first-level child with a given local name, then a matching child inside it,
        // then a matching child inside that.
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] is XmlElement && ((XmlElement)children[i]).LocalName == RecordTableEnumerator.b("", 11))
            {
                container = (XmlElement)children[i];
                break;
            }
        }
        if (container != null)
        {
            XmlElement inner = null;
            children = container.ChildNodes;
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i] is XmlElement && ((XmlElement)children[i]).LocalName == RecordTableEnumerator.b("", 11))
                {
                    inner = (XmlElement)children[i];
                    break;
                }
            }
            if (inner != null)
            {
                children = inner.ChildNodes;
                for (int i = 0; i < children.Count; i++)
                {
                    if (children[i] is XmlElement && ((XmlElement)children[i]).LocalName == RecordTableEnumerator.b("", 11))
                    {
                        // The third-level element is moved up in place of the first-level
                        // container: element > A > B > C becomes element > C, and B is dropped
                        // along with A.
                        element.InsertBefore(children[i], container);
                        element.RemoveChild(container);
                        moved = true;
                        break;
                    }
                }
            }
        }

        // Without that three-level nesting the element is treated as unrecognized.
        if (!moved)
        {
            this.ApplyHyperlink(context, outerXml, index);
            return;
        }

        // The kind is forced to 8, and unlike the other path ReadColorChildren runs
        // unconditionally.
        context.ahna((NodeKind)8);
        this.ReadChildElements3(element, context);
        this.ReadColorChildren(element, context);
        // The cell handling runs only if the kind is still 8 after both reads.
        if (context.ahmz() == (NodeKind)8)
        {
            this.ReadCellElement(element, context);
            if (this.hasWorkbookContext)
            {
                this.workbookContext.rmr.pgh.Add(context.ahmr);
            }
        }

        if (context.ahmy == null)
        {
            return;
        }
        // A new LinkInfo(true) replaces any anchor the shape already had, and anlj keeps the
        // original markup.
        context.ahmy.Anchor = new LinkInfo(true);
        context.ahmy.Anchor.anlh = index;
        context.ahmy.Anchor.anlj = outerXml;
        if (context.ahmr != null)
        {
            try
            {
                // anlk is computed here and again after the setters below; both failures are
                // ignored.
                context.ahmy.Anchor.anlk = CodeTranslator.anin(context.ahmr);
            }
            catch
            {
            }
        }
        this.CollectMatchingKeys(outerXml);
        context.ahmy.Anchor.anli = context.ahmq;
        if (context.ahmr != null)
        {
            if (context.ahms != null)
            {
                context.ahmy.fth(context.ahms);
            }
            if (context.ahmt != null)
            {
                context.ahmy.ftj(context.ahmt);
            }
            if (context.ahmu != null)
            {
                context.ahmy.ftl(context.ahmu);
            }
            try
            {
                context.ahmy.Anchor.anlk = CodeTranslator.anin(context.ahmr);
            }
            catch
            {
            }
        }
        context.ahmy.Anchor.anlo.kqt();
    }

    /// <summary>
    /// TryLoadShape is expected to set context.ahmy, because the next line dereferences its anchor.
    /// </summary>
    private void ApplyElementStyle(XmlElement element, ShapeContext2 context)
    {
        this.TryLoadShape(context);
        ShapeStyle4 style = context.ahmy.Anchor.anlo;
        // A nested element becomes the settings holder itself; a top-level element has its
        // children scanned for one that does.
        if (context.ahmp)
        {
            style.kqm = new SettingsRecord();
            style.kqm.ykj = true;
            this.CollectChildShapes(element, context);
            return;
        }

        XmlNodeList children = element.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            if (!(children[i] is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)children[i];
            string name = child.LocalName;
            if (name == RecordTableEnumerator.b("", 7))
            {
                style.kqm = new SettingsRecord();
                style.kqm.ykj = true;
                this.CollectChildShapes(child, context);
            }
            else if (name == RecordTableEnumerator.b("", 7))
            {
                style.kqp = XmlSerializationHelper.ToXmlString(child);
            }
        }
    }

    /// <summary>
    /// Requires anlo.kqm to have been set by ApplyElementStyle. Named children fill yko or ykp, and
    /// every other element is processed as a nested shape.
    /// </summary>
    private void CollectChildShapes(XmlElement element, ShapeContext2 context)
    {
        SettingsRecord settings = context.ahmy.Anchor.anlo.kqm;
        ArrayList shapes = new ArrayList();
        int index = 0;
        foreach (XmlNode node in element)
        {
            if (!(node is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)node;
            string name = child.LocalName;
            if (name == RecordTableEnumerator.b("", 2))
            {
                settings.yko = new ParagraphRecord();
                this.LoadPictureData(child, context);
            }
            else if (name == RecordTableEnumerator.b("", 2))
            {
                settings.ykp = new CellFormat5();
                this.ReadChildElements2(child, context);
            }
            else
            {
                ShapeContext2 childContext = new ShapeContext2();
                // The index advances only for children processed as shapes, so named children do
                // not shift the positions of later shapes.
                this.ProcessElement(child, childContext, index++, true);
                if (childContext.ahmy != null)
                {
                    shapes.Add(childContext.ahmy);
                }
            }
            // Called once for each child element, whatever its name.
            context.ahmy.fuk(RecordTableEnumerator.b("", 2));
        }

        int count = shapes.Count;
        // With no child shapes, nothing is attached to the parent.
        if (count <= 0)
        {
            return;
        }
        DrawingShape[] childShapes = new DrawingShape[count];
        int position = 0;
        foreach (DrawingShape shape in shapes)
        {
            childShapes[position++] = shape;
        }
        // The parent shape is cast to Folder2, so it must be a group for the child array to
        // attach.
        this.items.vyy((Folder2)context.ahmy, childShapes);
    }

    /// <summary>
    /// Creates an empty kind-0 group, copies the source's commands, converts its four layout values
    /// into the group's metadata and then fills it with shapes.
    /// </summary>
    internal DrawingShape CreateShape(DrawingShape source)
    {
        Folder2 group = (Folder2)this.items.vyy((NodeKind)0);
        group.Commands().awxy(source.Commands().awye());
        // Each value is divided by the items resolution, multiplied by 72 and by AngleUnits.mjm,
        // then truncated; a value of 96 with a resolution of 96 becomes 72 times mjm.
        group.Metadata.adgp = (int)((double)source.ResolveLayout() / (double)this.items.vze().tfg() * 72d * AngleUnits.mjm);
        group.Metadata.adgr = (int)((double)source.ComputeFillColor() / (double)this.items.vze().tfg() * 72d * AngleUnits.mjm);
        group.Metadata.adgq = (int)((double)source.ComputeWidthPixels() / (double)this.items.vze().tfg() * 72d * AngleUnits.mjm);
        group.Metadata.adgs = (int)((double)source.ComputeHeightPixels() / (double)this.items.vze().tfg() * 72d * AngleUnits.mjm);

        ArrayList shapes = new ArrayList();
        int index = 0;
        XmlNode firstElement = null;
        // Only the first element under the document element supplies child shapes.
        foreach (XmlNode node in this.document.DocumentElement)
        {
            if (node is XmlElement)
            {
                firstElement = node;
                break;
            }
        }

        foreach (XmlNode node in firstElement)
        {
            if (!(node is XmlElement))
            {
                continue;
            }
            XmlElement element = (XmlElement)node;
            string name = element.LocalName;
            // Elements with these names are skipped and do not consume an index.
            if (name == RecordTableEnumerator.b("", 17) || name == RecordTableEnumerator.b("", 17))
            {
                continue;
            }
            ShapeContext2 context = new ShapeContext2();
            this.ProcessElement(element, context, index++, true);
            if (context.ahmy != null)
            {
                shapes.Add(context.ahmy);
            }
        }

        int count = shapes.Count;
        if (count > 0)
        {
            DrawingShape[] childShapes = new DrawingShape[count];
            int position = 0;
            foreach (DrawingShape shape in shapes)
            {
                childShapes[position++] = shape;
            }
            // Children are attached with vzi here, whereas CollectChildShapes uses vyy.
            this.items.vzi(group, childShapes);
        }
        // The group is returned even when no child shapes were found.
        return group;
    }
}
