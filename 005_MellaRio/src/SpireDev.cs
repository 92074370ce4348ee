internal partial class SpreadsheetXmlWriter
{
    /// <summary>
    /// Only assigned when the builder's ahon is null, so it stays null whenever hasAlternateContext
    /// is true; every read of it below is guarded by a check of that flag.
    /// </summary>
    private WorkbookContext4 context;
    private WorkbookContext2 alternateContext;
    /// <summary>
    /// Chosen once in the constructor and never changed afterward. It selects the header form,
    /// whether the XML declaration is built, and whether the sheet-kind checks apply.
    /// </summary>
    private bool hasAlternateContext;
    private RecordTextBuilder builder;
    private System.Xml.XmlDocument document;

    /// <summary>
    /// Exactly one of context or alternateContext is set, depending on whether A_0.ahon is null.
    /// InitializeDocument runs last because it reads hasAlternateContext.
    /// </summary>
    internal SpreadsheetXmlWriter(RecordTextBuilder A_0)
    {
        builder = A_0;
        if (builder.ahon != null)
        {
            hasAlternateContext = true;
            alternateContext = A_0.ahon;
        }
        else
        {
            context = A_0.ahom;
        }

        InitializeDocument();
    }

    /// <summary>
    /// The order matters. WriteHeader opens the root element, WriteShapes writes inside it, and the
    /// WriteEndElement here closes that same root element. Skipping the header would leave this
    /// call without an element to close.
    /// </summary>
    internal void WriteDocument(System.Xml.XmlTextWriter A_0)
    {
        WriteHeader(A_0);
        WriteShapes(A_0);
        A_0.WriteEndElement();
        A_0.WriteEndDocument();
        A_0.Flush();
    }

    private void WriteShapes(System.Xml.XmlTextWriter A_0)
    {
        // On a chart sheet without an alternate context, only the first item of context.ahmh.loj()
        // is written. Returning here means builder.ahop is never read in that case.
        if (!hasAlternateContext && context.ahmh.lnr() == SheetKind.Chart)
        {
            WriteMatchedShape((ChartShape)context.ahmh.loj().amnb(0).roc(), A_0);
            return;
        }

        // A null or empty array writes nothing, so the document holds only the header's root
        // element.
        if (builder.ahop == null || builder.ahop.Length == 0)
        {
            return;
        }

        ChartShape[] shapes = builder.ahop;
        for (int i = 0; i < shapes.Length; i++)
        {
            ChartShape shape = shapes[i];
            if (shape == null)
            {
                continue;
            }

            // The checks run in order and the first match wins.
            if (ValueFormatter.angb(shape))
            {
                WriteShape(shape, A_0);
                continue;
            }

            // A nonzero Dock with zero Flags goes straight to WriteShape. Such shapes never reach
            // the Dock-specific branches below, even if Dock is Chart or Picture.
            if (shape.Dock != 0 && shape.Flags == 0)
            {
                WriteShape(shape, A_0);
                continue;
            }

            ElementKind4 kind = shape.Dock;
            if (kind == ElementKind4.Chart)
            {
                WriteMatchedShape(shape, A_0);
            }
            else if (kind == ElementKind4.Picture)
            {
                // A Picture with no raw text on its owning workbook goes through the worksheet
                // path, which may write nothing. Otherwise the stored text is copied out
                // unchanged.
                if (shape.OwningWorkbook == null || shape.OwningWorkbook.anko == null)
                {
                    WriteWorksheetShape(shape, A_0);
                }
                else
                {
                    WriteRawContent(shape, A_0);
                }
            }
            else if (kind == ElementKind4.Control || kind == ElementKind4.Drawing)
            {
                // For Control and Drawing, a false result from ValueFormatter.angb on Flags copies
                // the raw text. A true result uses the serializer's apst path instead of apss.
                if (!ValueFormatter.angb(shape.Flags))
                {
                    WriteRawContent(shape, A_0);
                }
                else
                {
                    WriteShapeAlternate(shape, A_0);
                }
            }
            else
            {
                // Every other Dock value falls back to the default serializer path.
                WriteShape(shape, A_0);
            }
        }
    }

    /// <summary>
    /// WriteRaw emits the string without escaping, so anko must already be well-formed XML for the
    /// output to stay valid. A missing owner or missing text writes nothing and raises no error.
    /// </summary>
    private void WriteRawContent(ChartShape A_0, System.Xml.XmlTextWriter A_1)
    {
        if (A_0.OwningWorkbook == null)
        {
            return;
        }

        if (A_0.OwningWorkbook.anko == null)
        {
            return;
        }

        A_1.WriteRaw(A_0.OwningWorkbook.anko);
    }

    private void InitializeDocument()
    {
        System.Xml.XmlElement root;
        string namespaceUri;
        System.Xml.XmlAttribute attribute;
        // The same key is passed to every RecordTableEnumerator.b call in this method.
        int key = 8;

        document = new System.Xml.XmlDocument();
        root = null;
        // The XML declaration is only added when there is no alternate context. Both branches then
        // create a root element the same way.
        if (!hasAlternateContext)
        {
            document.AppendChild(document.CreateXmlDeclaration(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null));
            root = document.CreateElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            document.AppendChild(root);
        }
        else
        {
            root = document.CreateElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            document.AppendChild(root);
        }

        namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // This uses the prefix, local name and namespace URI overload, so the attribute carries
        // the namespace computed just above.
        attribute = document.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), namespaceUri);
        attribute.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        root.Attributes.Append(attribute);
    }

    /// <summary>
    /// Each call wraps the shared builder and this one shape in a new ItemContext and serializer,
    /// so no serializer state carries over between shapes.
    /// </summary>
    private void WriteShape(ChartShape A_0, System.Xml.XmlTextWriter A_1)
    {
        ItemContext a = new ItemContext(builder, A_0);
        ItemSerializer b = new ItemSerializer(a);
        b.apss(A_1);
    }

    private void WriteShapeAlternate(ChartShape A_0, System.Xml.XmlTextWriter A_1)
    {
        ItemContext a = new ItemContext(builder, A_0);
        ItemSerializer b = new ItemSerializer(a);
        b.apst(A_1);
    }

    /// <summary>
    /// Without an alternate context, output happens only on a Worksheet sheet, and any other sheet
    /// kind silently writes nothing. With an alternate context it always writes.
    /// </summary>
    private void WriteWorksheetShape(ChartShape A_0, System.Xml.XmlTextWriter A_1)
    {
        ItemContext a;
        ItemSerializer b;
        if (!hasAlternateContext && context.ahmh.lnr() != SheetKind.Worksheet)
        {
            return;
        }

        a = new ItemContext(builder, A_0);
        b = new ItemSerializer(a);
        b.apss(A_1);
    }

    /// <summary>
    /// The item written is the matched entry's ahov.roc(), not A_0 itself. Nothing is written when
    /// FindEntry finds no match.
    /// </summary>
    private void WriteMatchedShape(ChartShape A_0, System.Xml.XmlTextWriter A_1)
    {
        MatchedEntry a = FindEntry(A_0);
        if (a == null)
        {
            return;
        }

        ItemContext b = new ItemContext(builder, a.ahov.roc());
        ItemSerializer c = new ItemSerializer(b);
        c.apss(A_1);
    }

    private MatchedEntry FindEntry(ChartShape A_0)
    {
        // The shape is cast through object so it can be compared with the entries' roc() results.
        CellValue2 target = (CellValue2)(object)A_0;
        System.Collections.ArrayList entries = builder.ahok;
        int count = entries.Count;
        if (!hasAlternateContext && context.ahmh.lnr() == SheetKind.Chart)
        {
            // On a chart sheet, only the first entry is searched. For example, 5 entries give a
            // count of 1, while 0 entries stays 0 and the result is null.
            count = System.Math.Min(1, count);
        }

        for (int i = 0; i < count; i++)
        {
            MatchedEntry entry = (MatchedEntry)entries[i];
            // This is an identity comparison, so an equal but distinct object does not match.
            // Entries whose ahov is null are skipped.
            if (entry.ahov != null && ReferenceEquals(entry.ahov.roc(), target))
            {
                return entry;
            }
        }

        return null;
    }

    private void WriteHeader(System.Xml.XmlTextWriter A_0)
    {
        // This key differs from the one InitializeDocument uses.
        int key = 6;
        if (hasAlternateContext)
        {
            // The argument sets the standalone value in the declaration: false with an alternate
            // context, true otherwise.
            A_0.WriteStartDocument(false);
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
                null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        else
        {
            A_0.WriteStartDocument(true);
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // Both branches add these two attributes after their own. The null namespace argument
        // leaves resolution to the prefix and the writer's namespace scope.
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }
}

internal partial class ItemComparer : System.Collections.IComparer
{
    /// <summary>
    /// Two nulls are equal, and a null sorts before any shape. Otherwise shapes order by get_Index,
    /// so indexes 3 and 7 give a negative result. A non-null argument that is not a ChartShape
    /// throws InvalidCastException.
    /// </summary>
    int System.Collections.IComparer.Compare(object A_0, object A_1)
    {
        ChartShape a, b;
        int c;
        if (A_0 == null && A_1 == null)
        {
            return 0;
        }

        if (A_0 == null)
        {
            return -1;
        }

        if (A_1 == null)
        {
            return 1;
        }

        a = (ChartShape)A_0;
        b = (ChartShape)A_1;
        c = a.get_Index();
        return c.CompareTo(b.get_Index());
    }

    public ItemComparer()
    {
    }
}

/// <summary>
/// A plain holder. Nothing here checks that StartIndex or Length are non-negative or in range.
/// </summary>
internal class EntryInfo
{
    internal int StartIndex;
    internal int Length;
    internal string Tag;

    public EntryInfo()
    {
    }
}

/// <summary>
/// A property bag with no validation. Every member stays null until a caller assigns it.
/// </summary>
internal class ContentDescriptor
{
    private string title;
    private string summary;
    private string code;
    private StyleInfo style;
    private LayoutInfo layout;

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    internal string Summary
    {
        get { return summary; }
        set { summary = value; }
    }

    internal string Code
    {
        get { return code; }
        set { code = value; }
    }

    internal StyleInfo Style
    {
        get { return style; }
        set { style = value; }
    }

    internal LayoutInfo Layout
    {
        get { return layout; }
        set { layout = value; }
    }

    public ContentDescriptor()
    {
    }
}

internal partial class LookupTables
{
    internal System.Collections.Hashtable PrimaryTable;
    internal System.Collections.Hashtable SecondaryTable;

    /// <summary>
    /// Both tables are created here, so neither is null after construction. Like any Hashtable,
    /// they reject null keys.
    /// </summary>
    internal LookupTables()
    {
        PrimaryTable = new System.Collections.Hashtable();
        SecondaryTable = new System.Collections.Hashtable();
    }
}
